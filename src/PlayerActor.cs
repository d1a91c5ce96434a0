/*
 * Runs one player's launcher. It reads the player's Controller, turns the aiming reticle, lets the
 * player toggle crew in the ShipCrewLoadout, and fires ships. Holding A starts a charge. Releasing
 * it spawns ShipPrefab in the player's colour, puts the loaded crew on it through the scene's
 * CrewSpawner, and hands the ship the charge, the aim and the reticle's position before clearing
 * the loadout. Update finds ReticleContainer, which FixedUpdate needs before the first launch.
 */
using UnityEngine;

public class PlayerActor : MonoBehaviour {
    public enum PlayerState
    {
        Normal,
    }
    public PlayerState PState;

    public GameObject ShipPrefab;

    float StartChargeTime = 0.0f;
    /// <summary>
    /// Starting at -5 makes CanFire true from the very start of play.
    /// </summary>
    private float LastFireTime = -5.0f;
    private float TimeBetweenFire = 1.0f;

    private float LastTimeCrewLoaded = 0.0f;
    private float TimeBetweenCrewLoad = 0.25f;

    public bool CanFire {
        get {
            return (Time.time - LastFireTime) > TimeBetweenFire;
        }
    }

    public bool IsCharging { get; private set; }

    public int PlayerNum {
        get {
            var controller = GetComponent<Controller>();
            if (controller) {
                return controller.playernum;
            }
            // Returns -1 when no Controller is attached.
            return -1;
        }
    }
    public float MaxChargeTime;
    public float CurrentCharge {
        get {
            // Gives the share of MaxChargeTime that A has been held so far, from 0 to 1. Example:
            // with MaxChargeTime 2, holding for 1 s gives 0.5, and anything past 2 s stays at 1;
            // it is 0 when not charging.
            return IsCharging ? Mathf.Clamp(Time.time - StartChargeTime, 0, MaxChargeTime) / MaxChargeTime : 0.0f;
        }
    }

    public Color PlayerColor {
        get {
            // PlayerNum starts at 1, so player 1 uses GameLogic.PlayerColors[0].
            return GameLogic.PlayerColors[PlayerNum - 1];
        }
    }

    private GameObject ReticleContainer;
    public float charge = 0;
    public float FiringAngle = 0;

    Vector3 GetFiringAngle()
    {
        Controller controller = GetComponent<Controller>();
        if (controller)
        {
            float hAxis = controller.h_axis;
            float vAxis = controller.v_axis;
            Vector3 target = new Vector3(hAxis, vAxis, 0);

            return target.normalized;
        }
        else
        {
            return Vector3.zero;
        }
    }

    public Controller controller
    {
        get
        {
            return GetComponent<Controller>();
        }
    }

    // Called once after instantiated
    void Start () {
        IsCharging = false;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
    }
    void OnTriggerExit2D(Collider2D collision)
    {
    }

    // Update is called once per frame
    void Update () {
        // Set ReticleContainer
        foreach (var item in GetComponentsInChildren<Transform>()) {
            // Every descendant is checked by name each frame, and the match is recoloured. Find
            // needs a direct child named ChargeMeter, whose fill is set to CurrentCharge.
            if (item.name == "ReticleContainer") {
                ReticleContainer = item.gameObject;
                foreach (var renderer in ReticleContainer.GetComponentsInChildren<SpriteRenderer>()) {
                    renderer.color = PlayerColor;
                }
                var ChargeMeter = item.Find("ChargeMeter").gameObject.GetComponent<UnityEngine.UI.Image>();
                ChargeMeter.color = PlayerColor;
                ChargeMeter.fillAmount = CurrentCharge;
                
            }
        }
    }
    // Update is called once per physics tick
    void FixedUpdate() {
        charge = CurrentCharge;
        Controller controller = GetComponent<Controller>();
        // The horizontal stick turns the aim: full right lowers FiringAngle by 2 degrees on each
        // physics tick.
        FiringAngle -= controller.h_axis * 2;

        var CrewLoadout = GetComponentInChildren<ShipCrewLoadout>();
        // Crew can be toggled only while not charging and off cooldown, and at most once every
        // 0.25 s.
        if (CanFire && !IsCharging) {
            if ((Time.time - LastTimeCrewLoaded) > TimeBetweenCrewLoad) {
                if (controller.y_button || controller.x_button || controller.b_button) {
                    Crew.CrewType type = Crew.CrewType.Dog;
                    // If several buttons are held, Y wins over X, and X wins over B.
                    if (controller.y_button)
                    {
                        type = Crew.CrewType.Dog;
                    } else
                    if (controller.x_button)
                    {
                        type = Crew.CrewType.Cat;
                    } else
                    if (controller.b_button)
                    {
                        type = Crew.CrewType.Frog;
                    }
                    CrewLoadout.ToggleCrewType(type);
                    LastTimeCrewLoaded = Time.time;
                }
            }
        }

        // The launch happens on the first tick after charging began on which A is no longer held.
        if (IsCharging) {
            if (!controller.a_button) {
                GameObject ship = Instantiate(ShipPrefab);
                var renderers = ship.gameObject.GetComponentsInChildren<SpriteRenderer>();
                foreach (var renderer in renderers)
                {
                    renderer.color = PlayerColor;
                }

                ShipController shipController = ship.GetComponent<ShipController>();

                CrewSpawner spawner = FindObjectOfType<CrewSpawner>();
                var loadedCrew = CrewLoadout.LoadedCrewTypes;
                foreach (var item in loadedCrew)
                {
                    // Each loaded type gives one newly spawned crew member, which is moved onto
                    // the ship.
                    var crew = spawner.SpawnCrew(item, PlayerNum);
                    crew.TransferTo(shipController.gameObject);
                }

                // CurrentCharge must be read before IsCharging is cleared below, because it
                // returns 0 when not charging.
                shipController.percentPower = CurrentCharge;
                shipController.tiltAngle = FiringAngle;
                shipController.Owner = this;
                // ReticleContainer is found in Update and needs a SpriteRenderer child.
                var reticlePosition = ReticleContainer.GetComponentInChildren<SpriteRenderer>().transform.position;
                // ShipController negates X and Y inside its path formula, so the orbit's alpha-0
                // point ends up at the reticle's x and at 0.8 times its y.
                shipController.X = reticlePosition.x * -1.0f;
                shipController.Y = reticlePosition.y * -0.8f;
                LastFireTime = Time.time;

                CrewLoadout.ClearLoadedCrew();
                IsCharging = false;
            }
        }else if(!IsCharging && CanFire){
            if(controller.a_button){
                IsCharging = true;
                StartChargeTime = Time.time;
            }
        }
    }
    private float VectorToAngle(Vector2 vec) {
        return Mathf.Atan2(vec.y, vec.x) * 180f / Mathf.PI;
    }
    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles) {
        return Quaternion.Euler(angles) * (point - pivot) + pivot;
    }
    void LateUpdate() {
        if (ReticleContainer) {
            // Turning by 90 - FiringAngle about -z is the same as turning by FiringAngle - 90
            // about +z. Running in LateUpdate picks up this frame's changes to FiringAngle.
            ReticleContainer.transform.rotation = Quaternion.AngleAxis(-FiringAngle+90, -Vector3.forward * 3);
        }
    }
}
