/*
 * Each test starts a scene with Program.Begin and a fixed seed, then pushes frames through
 * Program.Step, whose line gives a frame count followed by the axes and buttons held during those
 * frames. The helpers build on that: Game reaches the play scene, Press taps one button, Quiet
 * clears the field, and Launch loads crew and fires a charged shot. Every test then finds the
 * game's objects and checks their state. Because the world is shared, every test calls Begin
 * before anything else.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one global world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of ../shared/JOBS.md, through the scenes that the example builds and input as it
// takes it, then the rules those jobs rest on.
public class GameTests
{
    /// <summary>
    /// Unity's Object converts to bool, so a destroyed or absent result fails checks such as
    /// Assert.True(Find&lt;GameLogic&gt;()) and ends the while (ship) loop below.
    /// </summary>
    static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();
    static void Step(string line) => Program.Step(line);

    // The game scene after its first frame, and far enough in time for crew loading.
    static PlayerActor Game(int seed = 1)
    {
        // Scene 5 is the play scene, the one the first test reaches after walking 0 through 5.
        Program.Begin(5, seed);
        Step("20");
        return Find<PlayerActor>();
    }

    // Input reaches PlayerActor's FixedUpdate a frame after the Controller reads it.
    static void Press(string button)
    {
        // Holding for one frame and then releasing for twenty makes each call a separate press, so
        // two calls with the same button toggle twice.
        Step("1 " + button);
        Step("20");
    }

    // Takes the enemies and planets out of a ship's way.
    static void Quiet()
    {
        // Concat<Component> joins the two differently typed arrays. The objects are deactivated
        // rather than destroyed, so a test holding a reference can switch one back on.
        foreach (var c in All<EnemyController>().Concat<Component>(All<TargetPlanet>()))
            c.gameObject.SetActive(false);
    }

    static ShipController Launch(params string[] buttons)
    {
        foreach (var b in buttons)
            Press(b);
        // Holding A for 31 frames charges to about half power, because the meter shows 29/60 at
        // that point. The two released frames let the shot go and the ship appear.
        Step("31 A1");
        Step("2");
        return Find<ShipController>();
    }

    /// <summary>
    /// Sprite names come back in child order, so a loadout of Dog then Cat must read "dog icon",
    /// "cat icon".
    /// </summary>
    static string[] Icons(Component c) => c.GetComponentsInChildren<Image>().Select(i => i.sprite.name).ToArray();

    [Fact]
    public void EnterOrTouchWalksTheScreensIntoTheGame()
    {
        Program.Begin(0, 1);
        Step("3 Return");
        Assert.Equal(1, Engine.LoadedScene);
        // Each pair is an input line and the scene it must lead to, so each line advances exactly
        // one scene, whether by touch or by Return.
        foreach (var (line, scene) in new[] { ("3 touch", 2), ("1 Return", 3), ("1 Return", 4), ("1 Return", 5) })
        {
            Step(line);
            Assert.Equal(scene, Engine.LoadedScene);
        }
        // One more frame lets the play scene's objects start.
        Step("1");
        Assert.True(Find<GameLogic>());
    }

    [Fact]
    public void ControllerReadsAxesButtonsAndArrows()
    {
        Game();
        var c = Find<Controller>();
        // The vertical axis comes back negated: 0.25 in gives -0.25 out.
        Step("1 lHorizontal1=0.5 lVertical1=0.25 A1 B1 X1 Y1");
        Assert.Equal((0.5f, -0.25f), (c.h_axis, c.v_axis));
        Assert.True(c.a_button && c.b_button && c.x_button && c.y_button);
        // The arrows give -1 or 1. When both are held, the right arrow wins, and a nonzero stick
        // value overrides the arrows.
        Step("1 LeftArrow");
        Assert.Equal(-1f, c.h_axis);
        Step("1 LeftArrow RightArrow");
        Assert.Equal(1f, c.h_axis);
        Step("1 lHorizontal1=0.3 LeftArrow");
        Assert.Equal(0.3f, c.h_axis);
        // A button counts as held only in the frames whose line names it.
        Step("1");
        Assert.False(c.a_button || c.y_button);
    }

    [Fact]
    public void StickTurnsTheAimAndTheReticleTakesThePlayersColour()
    {
        var player = Game();
        // With the player at the origin, the reticle sprite's own position must lie along the same
        // 20 degrees.
        Step("11 lHorizontal1=-1");
        Assert.Equal(20f, player.FiringAngle);
        var reticle = player.transform.Find("ReticleContainer");
        var sprite = reticle.GetComponentInChildren<SpriteRenderer>().transform.position;
        Assert.Equal(20f, Mathf.Atan2(sprite.y, sprite.x) / Mathf.Deg2Rad, 3);

        // Player number 2 maps to PlayerColors[1], so the colour table is indexed by player number
        // minus one.
        Find<Controller>().playernum = 2;
        Step("1");
        Assert.Equal(GameLogic.PlayerColors[1], reticle.GetComponentInChildren<SpriteRenderer>().color);
        Assert.Equal(GameLogic.PlayerColors[1], reticle.Find("ChargeMeter").GetComponent<Image>().color);
    }

    [Fact]
    public void ButtonsToggleTheLoadoutWithOneIconPerType()
    {
        var player = Game();
        var loadout = player.GetComponentInChildren<ShipCrewLoadout>();
        // Y loads Dog and X loads Cat, in press order. B loads Frog, as the next block shows.
        Press("Y1");
        Press("X1");
        Assert.Equal(new[] { Crew.CrewType.Dog, Crew.CrewType.Cat }, loadout.LoadedCrewTypes);
        Assert.Equal(new[] { "dog icon", "cat icon" }, Icons(loadout));

        // Pressing Y again drops Dog. Holding B for ten frames adds Frog only once, after Cat.
        Press("Y1");
        Step("10 B1");
        Step("1");
        Assert.Equal(new[] { Crew.CrewType.Cat, Crew.CrewType.Frog }, loadout.LoadedCrewTypes);
        Assert.Equal(new[] { "cat icon", "frog icon" }, Icons(loadout));

        // Pressing Y while A is held leaves the loadout at two entries.
        Step("20 A1");
        Step("5 A1 Y1");
        Assert.Equal(2, loadout.LoadedCrewTypes.Count);
    }

    [Fact]
    public void ReleasingAChargedShotLaunchesALoadedShipThatComesHome()
    {
        var player = Game();
        Quiet();
        Step("10 lHorizontal1=-1");
        Press("Y1");
        Press("X1");
        Step("31 A1");
        // The meter reads 29/60 after 31 held frames.
        Assert.Equal(29 / 60f, player.transform.Find("ReticleContainer").Find("ChargeMeter").GetComponent<Image>().fillAmount, 4);
        Step("2");

        var ship = Find<ShipController>();
        Assert.Equal((20f, player), (ship.tiltAngle, ship.Owner));
        Assert.InRange(ship.percentPower, 0.45f, 0.55f);
        Assert.Equal(new[] { Crew.CrewType.Dog, Crew.CrewType.Cat }, ship.GetComponentsInChildren<Crew>().Select(c => c.CType));
        // The loaded crew move onto the ship, which empties the loadout.
        Assert.Empty(player.GetComponentInChildren<ShipCrewLoadout>().LoadedCrewTypes);

        // From the reticle the orbit reaches twice its semi-major axis, 9 at full charge, along the aim.
        var start = new Vector2(-ship.X, -ship.Y);
        var far = start;
        // The farthest point from the reticle is tracked until the ship is gone.
        do
        {
            Step("1");
            Vector2 p = ship.transform.position;
            if ((p - start).magnitude > (far - start).magnitude)
                far = p;
        } while (ship);
        var reach = far - start;
        // The reach is 2 × 9 × power, so half power gives about 9 units.
        Assert.Equal(18 * ship.percentPower, reach.magnitude, 0.05f);
        Assert.Equal(20f, Mathf.Atan2(reach.y, reach.x) / Mathf.Deg2Rad, 0.1f);
        // The two crew that flew out return, joining the three that stayed, for five in all.
        Assert.Equal(5, player.GetComponentsInChildren<Crew>().Length);
    }

    [Fact]
    public void TheFireCooldownHoldsOffTheNextChargeForASecond()
    {
        var player = Game();
        Quiet();
        Launch();
        // About half a second after the launch, holding A still starts no charge. Seventy-one
        // frames on, it does.
        Step("30 A1");
        Assert.False(player.IsCharging);
        Step("1");
        Step("40 A1");
        Assert.True(player.IsCharging);
    }

    [Fact]
    public void APlanetTakesOnlyTheCrewItStillRequiresAndCompletesOnce()
    {
        Game();
        var logic = Find<GameLogic>();
        var planet = All<TargetPlanet>()[0];
        Quiet();
        planet.gameObject.SetActive(true);
        // Replacing the requirement lets the test choose exactly Dog and Frog.
        planet.RequiredCrew.Clear();
        planet.RequiredCrew.AddRange(new[] { Crew.CrewType.Dog, Crew.CrewType.Frog });

        var ship = Launch("Y1", "X1");
        // Putting the planet on the ship makes them touch in the next frame.
        planet.transform.position = ship.transform.position;
        Step("1");
        // The planet takes Dog and still wants Frog. Cat stays aboard because the planet never
        // asked for it. The planet flashes red, and its icons show what is still required.
        Assert.Equal(new[] { Crew.CrewType.Frog }, planet.RequiredCrew);
        Assert.Equal(Crew.CrewType.Cat, ship.GetComponentInChildren<Crew>().CType);
        Assert.Equal(Color.red, planet.GetComponent<SpriteRenderer>().color);
        Assert.Equal(new[] { "frog icon" }, Icons(planet));
        // Eighty frames later the flash has ended.
        Step("80");
        Assert.Equal(Color.white, planet.GetComponent<SpriteRenderer>().color);

        ship = Launch("B1");
        planet.transform.position = ship.transform.position;
        Step("2");
        Assert.Empty(planet.RequiredCrew);
        Assert.True(planet.transform.Find("Complete Sprite").gameObject.activeSelf);
        Assert.False(planet.transform.Find("Incomplete Sprite").gameObject.activeSelf);
        Assert.Empty(planet.GetComponentsInChildren<Crew>());
        // Two Crew objects end up with no parent at all.
        Assert.Equal(2, All<Crew>().Count(c => !c.transform.parent));
        Step("10");
        Assert.Equal(90, logic.DefeatTimerSeconds);
    }

    [Fact]
    public void AnEnemyDestroysAShipWithItsCrewAndTheExplosionFades()
    {
        Program.Begin(5, 1);
        Step("1");
        // Right after the first frame, each enemy sits within 0.2 of its X, Y.
        Assert.All(All<EnemyController>(), e => Assert.InRange(((Vector2)e.transform.position - new Vector2(e.X, e.Y)).magnitude, 0, 0.2f));
        Step("19");
        var enemy = All<EnemyController>()[0];
        var ship = Launch("Y1");
        var before = enemy.transform.position;
        Step("1");
        Assert.NotEqual(before, enemy.transform.position);

        enemy.transform.position = ship.transform.position;
        Step("1");
        // The ship is destroyed together with its crew, so only the three home crew remain.
        Assert.False(ship);
        Assert.Equal(3, All<Crew>().Length);
        var explosion = Find<ExplosionController>();
        var turn = explosion.transform.rotation;
        Step("30");
        // Thirty frames in, the explosion has shrunk to about a third of its size and turned. By
        // 62 frames it is gone.
        Assert.InRange(explosion.transform.localScale.x, 0.3f, 0.4f);
        Assert.NotEqual(turn, explosion.transform.rotation);
        Step("32");
        Assert.False(explosion);
    }

    [Fact]
    public void RingsSpawnAwayFromTheAxesZoomOutAndEndInVictory()
    {
        var home = Game();
        var logic = Find<GameLogic>();
        var planets = All<TargetPlanet>();
        Assert.Equal(3, planets.Length);
        for (int i = 0; i < planets.Length; i++)
        {
            // The first two planets belong to the first ring and the third to the second ring.
            var ring = logic.SpawnConfig[i < 2 ? 0 : 1].Bounds;
            var p = planets[i].transform.position;
            Assert.InRange(Mathf.Abs(p.x), ring.minXDistance, ring.maxXDistance);
            Assert.InRange(Mathf.Abs(p.y), ring.minYDistance, ring.maxYDistance);
            // No two planets spawn closer than 3 units apart.
            Assert.All(planets.Where(o => o != planets[i]), o => Assert.True((o.transform.position - p).magnitude >= 3));
            // The required crew grows with distance from home. For example, 10 units gives
            // floor(10 / 16 × 4) + 3 = 5, and the result is clamped to 3 through 7.
            int byDistance = Mathf.FloorToInt((p - home.transform.position).magnitude / 16 * 4) + 3;
            Assert.Equal(Mathf.Clamp(byDistance, 3, 7), planets[i].RequiredCrew.Count);
        }
        // Only the planet of the last ring shows the sun sprite.
        Assert.Equal("sun", planets[2].GetComponent<SpriteRenderer>().sprite.name);
        Assert.StartsWith("planet", planets[0].GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(2, All<EnemyController>().Length);

        // Part of a ring moves nothing on.
        planets[0].RequiredCrew.Clear();
        Step("5");
        Assert.Equal((8f, 8f), (logic.MainCamera.orthographicSize, logic.FogVisCamera.orthographicSize));

        // Both cameras grow by the rings' ratio, 12 / 6, stopping a frame short of the end; the
        // next ring's enemies come, and only the last ring wins.
        planets[1].RequiredCrew.Clear();
        Step("130");
        // Two more enemies arrive with the second ring.
        Assert.Equal(4, All<EnemyController>().Length);
        Assert.InRange(logic.MainCamera.orthographicSize, 15.8f, 16f);
        Assert.InRange(logic.FogVisCamera.orthographicSize, 15.8f, 16f);
        Assert.False(logic.VictoryText.gameObject.activeSelf);

        planets[2].RequiredCrew.Clear();
        Step("1");
        Assert.True(logic.VictoryText.gameObject.activeSelf);
        Assert.True(logic.GoodPlanet.gameObject.activeSelf);
        Assert.False(logic.BadPlanet.gameObject.activeSelf);
        // After victory, both cameras return to size 8 within 130 frames.
        Step("130");
        Assert.InRange(logic.MainCamera.orthographicSize, 8f, 8.2f);
        Assert.InRange(logic.FogVisCamera.orthographicSize, 8f, 8.2f);
    }

    [Fact]
    public void TheTimerCountsDownToDefeatAndThenStops()
    {
        Game();
        var logic = Find<GameLogic>();
        Step("41");
        // Sixty-one frames into the game the timer reads 59.00, shown with two decimals.
        Assert.Equal("59.00", logic.Timer.text);
        Step("3540");
        Assert.False(logic.DefeatText.gameObject.activeSelf);
        // Defeat shows on exactly the frame after the 3540 steps.
        Step("1");
        Assert.True(logic.DefeatText.gameObject.activeSelf);
        var last = logic.Timer.text;
        Step("60");
        // After defeat the timer text no longer changes.
        Assert.Equal(last, logic.Timer.text);
    }

    [Fact]
    public void HomeCrewStartOneOfEachTypeInTheTurningContainer()
    {
        var home = Game();
        var container = home.transform.Find("CrewContainer");
        var crew = container.GetComponentsInChildren<Crew>();
        Assert.Equal(new[] { Crew.CrewType.Dog, Crew.CrewType.Cat, Crew.CrewType.Frog }, crew.Select(c => c.CType));
        Assert.All(crew, c => Assert.Equal(c.CType.ToString().ToLower(), c.GetComponentInChildren<SpriteRenderer>().sprite.name));
        Assert.All(crew, c => Assert.Equal(container, c.transform.parent));
        // Each crew member has a rotation of its own.
        Assert.Equal(3, crew.Select(c => c.transform.rotation).Distinct().Count());
        var up = container.rotation * new Vector3(0, 1, 0);
        // The container's up vector points along the home's FiringAngle, and that angle changes
        // over 180 frames.
        Assert.Equal(home.GetComponent<WalkingCrew>().FiringAngle, Mathf.Atan2(up.y, up.x) / Mathf.Deg2Rad, 3);
        var angle = home.GetComponent<WalkingCrew>().FiringAngle;
        Step("180");
        Assert.NotEqual(angle, home.GetComponent<WalkingCrew>().FiringAngle);
    }

    [Fact]
    public void VibrateRumblesTheFirstPadForItsDurationButNotOnMacOS()
    {
        Game();
        var controller = Find<Controller>();
        // The arguments are the left motor, the right motor and a half-second duration. The motors
        // hold through 29 frames and are zero by 32.
        controller.Vibrate(0.25f, 1f, 0.5f);
        Assert.Equal((0.25f, 1f), GamePad.GetVibration(PlayerIndex.One));
        Step("29");
        Assert.Equal((0.25f, 1f), GamePad.GetVibration(PlayerIndex.One));
        Step("3");
        Assert.Equal((0f, 0f), GamePad.GetVibration(PlayerIndex.One));

        Application.platform = RuntimePlatform.OSXPlayer;
        try
        {
            controller.Vibrate(1f, 1f);
            Assert.Equal((0f, 0f), GamePad.GetVibration(PlayerIndex.One));
        }
        finally
        {
            // The platform is set back to LinuxPlayer so that later tests in the shared world do
            // not run as macOS.
            Application.platform = RuntimePlatform.LinuxPlayer;
        }
    }
}
