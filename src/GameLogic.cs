/*
 * Runs a level-by-level round. At startup it places every level's target planets from SpawnConfig
 * and the first level's wormholes and pirates. Each frame it counts down the defeat timer and
 * watches the current level's planets. When a level is complete it zooms the cameras out to fit
 * the next level's bounds, advances currentLevel and spawns that level's enemies. Completing the
 * last level shows victory and zooms back to the starting sizes. The planets list, currentLevel
 * and the zoom fields are shared state that Update reads and writes in a fixed order.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class GameLogic : MonoBehaviour
{
    /// <summary>
    /// Per-level spawn rectangle. Coordinates are drawn within ±max on each axis, and a point is
    /// redrawn when its absolute x is under minXDistance or its absolute y is under minYDistance.
    /// maxYDistance also sets the camera zoom ratio between levels.
    /// </summary>
    [System.Serializable]
    public struct SpawnBounds
    {
        public float minXDistance;
        public float minYDistance;
        public float maxXDistance;
        public float maxYDistance;
    }

    /// <summary>
    /// One entry per level; its index in SpawnConfig is the level number, and the planets of the
    /// last entry get the sun sprite.
    /// </summary>
    [System.Serializable]
    public struct SpawnInfo
    {
        public int PlanetsToSpawn;
        public int PiratesToSpawn;
        public int WormholesToSpawn;
        public SpawnBounds Bounds;
    }

    public static Color[] PlayerColors = new Color[]
    {
        Color.white,
        new Color(0.49803922f, 0.7254902f, 0.3764706f),
        new Color(0.2f, 0.6f, 0.8f),
        new Color(0.6f, 0.4f, 0.8f)
    };

    public int NumberOfPlayers;
    /// <summary>
    /// An absolute deadline in seconds since the level loaded, not a countdown; IncDefeatTimer
    /// moves it later.
    /// </summary>
    public int DefeatTimerSeconds;
    /// <summary>
    /// Duration of both the zoom-out and the victory zoom-in.
    /// </summary>
    public float ZoomOutSeconds;
    public float TargetPlanetMinDistanceFromOthers;
    public SpawnInfo[] SpawnConfig;
    public Image VictoryText;
    public Image DefeatText;
    public Text Timer;
    public TargetPlanet TargetPlanetPrefabToSpawn;
    public Camera MainCamera;
    public Camera FogVisCamera;
    public Sprite SunSprite;
    public GameObject WormholePrefab;
    public GameObject PiratePrefab;
    public SpriteRenderer GoodPlanet;
    public SpriteRenderer BadPlanet;

    /// <summary>
    /// Range read by each TargetPlanet to size its crew requirement by its distance from the
    /// player.
    /// </summary>
    public int PlanetRequiredCrewMin = 3;
    public int PlanetRequiredCrewMax = 7;

    /// <summary>
    /// The outer index is the level and the inner list holds the planets spawned for it; built once
    /// in Start and indexed by currentLevel.
    /// </summary>
    private List<List<TargetPlanet>> planets;

    private bool isPlaying = true;
    private int currentLevel = 0;
    private bool isZoomingOut = false;
    private bool isZoomingIn = false;

    private float zoomStartTime;
    private float zoomStartMainCameraSize;
    private float zoomEndMainCameraSize;
    private float zoomStartFogCameraSize;
    private float zoomEndFogCameraSize;
    /// <summary>
    /// Captured in Start so the victory zoom-in can return to the first level's framing.
    /// </summary>
    private float zoomOriginalMainCameraSize;
    private float zoomOriginalFogCameraSize;

    // Start is called before the first frame update
    void Start()
    {
        // All levels' planets are placed up front, while enemies are spawned here only for level 0
        // and for later levels as each zoom-out begins.
        spawnTargetPlanets();
        spawnEnemies();
        VictoryText.gameObject.SetActive(false);
        DefeatText.gameObject.SetActive(false);
        BadPlanet.gameObject.SetActive(true);
        GoodPlanet.gameObject.SetActive(false);
        zoomOriginalMainCameraSize = MainCamera.orthographicSize;
        zoomOriginalFogCameraSize = FogVisCamera.orthographicSize;
    }

    // Update is called once per frame
    void Update()
    {
        if (isPlaying)
        {
            updateTimer();
            CheckForDefeat();
            // Victory is checked before zoom-out. On the last level, completion sets isPlaying to
            // false, so the block below skips CheckForZoomOut, which would otherwise read
            // SpawnConfig past its end.
            CheckForVictory();
        }

        if (isPlaying)
        {
            if (isZoomingOut)
            {
                updateZoomOut();
            }
            else
            {
                CheckForZoomOut();
            }
        }

        // Sits outside the isPlaying check because the zoom-in only starts after victory has
        // stopped play.
        if (isZoomingIn)
        {
            updateZoomIn();
        }
    }

    public void IncDefeatTimer(int amount = 30)
    {
        DefeatTimerSeconds += amount;
    }

    public void CheckForVictory()
    {
        // The second condition holds only when currentLevel is the last index of planets; with
        // three levels, only at currentLevel 2.
        if (IsCurrentLevelComplete() && !(currentLevel < planets.Count - 1))
        {
            TriggerVictory();
        }
    }

    /// <summary>
    /// A level with no planets counts as complete, since the loop never returns false.
    /// </summary>
    public bool IsCurrentLevelComplete()
    {
        foreach (TargetPlanet planet in planets[currentLevel])
        {
            if (!planet.IsComplete())
            {
                return false;
            }
        }
        return true;
    }

    public void CheckForZoomOut()
    {
        if (IsCurrentLevelComplete())
        {
            // This must run before currentLevel++ because it reads the bounds of both the current
            // and the next level; spawnEnemies then uses the incremented level.
            TriggerZoomOut();
            currentLevel++;
            spawnEnemies();
        }
    }

    public void TriggerZoomOut()
    {
        Debug.Log("Triggering ZoomOut");
        isZoomingOut = true;
        zoomStartTime = Time.timeSinceLevelLoad;
        zoomStartFogCameraSize = FogVisCamera.orthographicSize;
        // Scales by the ratio of maxYDistance between the two levels. With 10 for the current
        // level, 20 for the next and a size of 5, the target size is 10.
        zoomEndFogCameraSize = zoomStartFogCameraSize * SpawnConfig[currentLevel + 1].Bounds.maxYDistance / SpawnConfig[currentLevel].Bounds.maxYDistance;
        zoomStartMainCameraSize = MainCamera.orthographicSize;
        zoomEndMainCameraSize = zoomStartMainCameraSize * SpawnConfig[currentLevel + 1].Bounds.maxYDistance / SpawnConfig[currentLevel].Bounds.maxYDistance;
    }

    public void TriggerZoomIn()
    {
        Debug.Log("Triggering ZoomIn");
        isZoomingIn = true;
        // Starts from whatever size the cameras have now, so it ends at the original sizes even if
        // a zoom-out was still running.
        zoomStartTime = Time.timeSinceLevelLoad;
        zoomStartFogCameraSize = FogVisCamera.orthographicSize;
        zoomEndFogCameraSize = zoomOriginalFogCameraSize;
        zoomStartMainCameraSize = MainCamera.orthographicSize;
        zoomEndMainCameraSize = zoomOriginalMainCameraSize;
    }

    public void CheckForDefeat()
    {
        // Compares total time since load with the deadline, so any IncDefeatTimer extension delays
        // defeat directly.
        if (Time.timeSinceLevelLoad > DefeatTimerSeconds)
        {
            TriggerDefeat();
        }
    }

    public void TriggerVictory()
    {
        Debug.Log("Triggering Victory");
        isPlaying = false;
        VictoryText.gameObject.SetActive(true);
        BadPlanet.gameObject.SetActive(false);
        GoodPlanet.gameObject.SetActive(true);
        // isPlaying is already false, so Update stops driving the zoom-out and only this zoom-in
        // changes the camera sizes.
        TriggerZoomIn();
    }

    public void TriggerDefeat()
    {
        DefeatText.gameObject.SetActive(true);
        isPlaying = false;
    }

    private void spawnEnemies()
    {
        // Spawns only the current level's wormholes and pirates; nothing here removes enemies from
        // earlier levels.
        for (int i = 0; i < SpawnConfig[currentLevel].WormholesToSpawn; i++)
        {
            Vector3 position = getSuitableRandomPositionForEnemy(currentLevel);
            Instantiate(WormholePrefab, position, Quaternion.identity);
        }

        for (int i = 0; i < SpawnConfig[currentLevel].PiratesToSpawn; i++)
        {
            Vector3 position = getSuitableRandomPositionForEnemy(currentLevel);
            Instantiate(PiratePrefab, position, Quaternion.identity);
        }
    }

    private void updateZoomOut()
    {
        if (Time.timeSinceLevelLoad - zoomStartTime >= ZoomOutSeconds)
        {
            isZoomingOut = false;
        }
        else
        {
            // The elapsed fraction of ZoomOutSeconds drives the blend. With 2 seconds and 1 second
            // elapsed, the size is halfway between start and end.
            MainCamera.orthographicSize = Mathf.Lerp(zoomStartMainCameraSize, zoomEndMainCameraSize, (Time.timeSinceLevelLoad - zoomStartTime) / ZoomOutSeconds);
            FogVisCamera.orthographicSize = Mathf.Lerp(zoomStartFogCameraSize, zoomEndFogCameraSize, (Time.timeSinceLevelLoad - zoomStartTime) / ZoomOutSeconds);
        }
    }

    private void updateZoomIn()
    {
        // This reuses ZoomOutSeconds as its duration. Both cameras are changed here.
        if (Time.timeSinceLevelLoad - zoomStartTime >= ZoomOutSeconds)
        {
            isZoomingIn = false;
        }
        else
        {
            // Same interpolation as the zoom-out, from the current sizes back to the ones captured
            // in Start.
            MainCamera.orthographicSize = Mathf.Lerp(zoomStartMainCameraSize, zoomEndMainCameraSize, (Time.timeSinceLevelLoad - zoomStartTime) / ZoomOutSeconds);
            FogVisCamera.orthographicSize = Mathf.Lerp(zoomStartFogCameraSize, zoomEndFogCameraSize, (Time.timeSinceLevelLoad - zoomStartTime) / ZoomOutSeconds);
        }
    }

    private void updateTimer()
    {
        // With a deadline of 120 and 45.5 seconds elapsed, this shows 74.50.
        float remaining = DefeatTimerSeconds - Time.timeSinceLevelLoad;
        Timer.text = remaining.ToString("0.00");
    }

    private void spawnTargetPlanets()
    {
        planets = new List<List<TargetPlanet>>();
        // Planets join the shared list as they are made, so each new position is checked against
        // every planet placed so far, on any level.
        for (int level = 0; level < SpawnConfig.Length; level++)
        {
            planets.Add(new List<TargetPlanet>());
            for (int i = 0; i < SpawnConfig[level].PlanetsToSpawn; i++)
            {
                Vector3 position = getSuitableRandomPosition(level);
                TargetPlanet planet = Instantiate(TargetPlanetPrefabToSpawn, position, Quaternion.identity);
                if (level == SpawnConfig.Length - 1)
                {
                    setPlanetToSun(planet);
                }
                else
                {
                    planet.RandomizePlanetSprite();
                }
                planets[level].Add(planet);
            }
        }
    }

    private void setPlanetToSun(TargetPlanet tp)
    {
        tp.GetComponent<SpriteRenderer>().sprite = SunSprite;
    }

    private Vector3 getSuitableRandomPosition(int level)
    {
        // Redraws by recursion until the point clears both minimum axis distances and stays
        // TargetPlanetMinDistanceFromOthers from every existing planet. With minX and minY of 2,
        // the point (5, 1) is redrawn because |1| < 2.
        float x = Random.Range(-SpawnConfig[level].Bounds.maxXDistance, SpawnConfig[level].Bounds.maxXDistance);
        float y = Random.Range(-SpawnConfig[level].Bounds.maxYDistance, SpawnConfig[level].Bounds.maxYDistance);
        if (Mathf.Abs(x) < SpawnConfig[level].Bounds.minXDistance || Mathf.Abs(y) < SpawnConfig[level].Bounds.minYDistance)
        {
            return getSuitableRandomPosition(level);
        }

        // Every spawned object is given z = -1.
        Vector3 position = new Vector3(x, y, -1f);
        float minDistance = float.MaxValue;
        for (int i = 0; i < planets.Count; i++)
        {
            foreach (TargetPlanet planet in planets[i])
            {
                Vector3 offset = planet.transform.position - position;
                if (offset.magnitude < minDistance)
                {
                    minDistance = offset.magnitude;
                }
                // Retries as soon as any one planet is closer than the threshold, without scanning
                // the rest.
                if (minDistance < TargetPlanetMinDistanceFromOthers)
                {
                    return getSuitableRandomPosition(level);
                }
            }
        }
        return position;
    }

    private Vector3 getSuitableRandomPositionForEnemy(int level)
    {
        // Uses the same axis bounds as planets, but a draw that passes the bounds check is
        // returned without any spacing check.
        float x = Random.Range(-SpawnConfig[level].Bounds.maxXDistance, SpawnConfig[level].Bounds.maxXDistance);
        float y = Random.Range(-SpawnConfig[level].Bounds.maxYDistance, SpawnConfig[level].Bounds.maxYDistance);
        if (Mathf.Abs(x) < SpawnConfig[level].Bounds.minXDistance || Mathf.Abs(y) < SpawnConfig[level].Bounds.minYDistance)
        {
            return getSuitableRandomPosition(level);
        }

        Vector3 position = new Vector3(x, y, -1f);
        return position;
    }
}
