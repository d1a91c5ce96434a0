/*
 * Holds one planet's list of required crew types and counts as complete once that list is empty.
 * On Start it fills the list with random types, more the farther it is from the PlayerActor, and
 * finds its two child sprites by name. Once complete, it swaps the sprites, replaces each Crew
 * beneath it through the CrewSpawner, and extends the GameLogic deadline the first time only.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetPlanet : MonoBehaviour
{
    private static readonly int RequiredCrewMax = 5;
    private static readonly int RequiredCrewMin = 2;

    private static readonly float MaxDistanceDifficulty = 16.0f;

    Random rand = new Random();

    private bool TransitionedToComplete = false;

    private SpriteRenderer incompleteSprite;

    private SpriteRenderer completeSprite;

    private GameLogic gameLogic;

    private PlayerActor homePlanet;

    // The crew members that this planet requires
    public List<Crew.CrewType> RequiredCrew = new List<Crew.CrewType>();

    public List<Sprite> PlanetSprites = new List<Sprite>();

    // Start is called before the first frame update
    void Start()
    {
        gameLogic = FindObjectOfType<GameLogic>();
        homePlanet = FindObjectOfType<PlayerActor>();
        System.Array vals = System.Enum.GetValues(typeof(Crew.CrewType));

        // homePlanet and gameLogic must be found first, since the count depends on the player's
        // position and GameLogic's range.
        var maxcrew = this.GetRequiredCrewMax();
        while (RequiredCrew.Count < maxcrew)
        {
            Crew.CrewType randomCrew = (Crew.CrewType)vals.GetValue(Random.Range(0, vals.Length));
            RequiredCrew.Add(randomCrew);
        }

        // Find the sprites for the incomplete and complete states
        SpriteRenderer[] childRenderers = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
        foreach (var childRenderer in childRenderers)
        {
            if (childRenderer.gameObject.name == "Incomplete Sprite")
            {
                incompleteSprite = childRenderer;
            }
            else if (childRenderer.gameObject.name == "Complete Sprite")
            {
                completeSprite = childRenderer;
            }
        }
    }

    public int GetRequiredCrewMax()
    {
        // Without a PlayerActor, the fixed count of 5 is used.
        if (!homePlanet) return RequiredCrewMax;
        var dist = (homePlanet.transform.position - this.transform.position).magnitude;
        // Distance is scaled over 16 units. With a range of 3 to 7, a planet 8 units away needs
        // floor(0.5 × 4) + 3 = 5 crew; one 20 units away computes 8, which is clamped to 7.
        var nrequired = Mathf.FloorToInt((dist / MaxDistanceDifficulty)
            * (gameLogic.PlanetRequiredCrewMax - gameLogic.PlanetRequiredCrewMin))
            + gameLogic.PlanetRequiredCrewMin;
        return Mathf.Clamp(nrequired, gameLogic.PlanetRequiredCrewMin, gameLogic.PlanetRequiredCrewMax);
    }

    void LateUpdate()
    {
        if (IsComplete()) {
            incompleteSprite.gameObject.SetActive(false);
            completeSprite.gameObject.SetActive(true);

            CrewSpawner crewSpawner = FindObjectOfType<CrewSpawner>();
            // Runs every frame while complete, so any Crew placed under the planet later is also
            // replaced.
            foreach (Crew crew in this.gameObject.GetComponentsInChildren<Crew>())
            {
                Destroy(crew.gameObject);
                crewSpawner.SpawnCrew(crew.CType, 1);
            }

            // Extend the defeat timer once when completed
            if (!TransitionedToComplete)
            {
                TransitionedToComplete = true;
                FindObjectOfType<GameLogic>().IncDefeatTimer(30);
            }
        }else{
            incompleteSprite.gameObject.SetActive(true);
            completeSprite.gameObject.SetActive(false);
        }
    }

    public void RandomizePlanetSprite()
    {
        // Random.Range with int arguments excludes the upper bound, so any index in the list can
        // be picked.
        GetComponent<SpriteRenderer>().sprite = PlanetSprites[Random.Range(0, PlanetSprites.Count)];
    }

    public bool IsComplete(){
        if(RequiredCrew.Count > 0){
            return false;
        }
        return true;
    }
}
