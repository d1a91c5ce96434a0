// The start: does the engine's part for the game over the engine stand-in in stubs/. It builds the
// scenes (0 to 4 are screens, 5 is the game), reads typed input, runs frames and prints what the
// screen would show. Each input line is a frame count, then what is held during those frames.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Plays the engine host for the game: Main seeds and loads scene 0, then for each input line runs
/// the frames it asks for and prints the state once, so a line whose count is 0 only changes what
/// is held before printing.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // The seed is the first argument, or 1 without one, and a non-number there throws; the run
        // always starts on scene 0.
        Begin(0, args.Length > 0 ? int.Parse(args[0]) : 1);
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Step(line);
            Print(Console.Out);
        }
    }

    /// <summary>
    /// Reset comes first so that scenes and objects from an earlier Begin are gone. Random is
    /// seeded before any scene builds, so the same seed gives the same draws. Every scene must be
    /// registered before Load, which builds only a registered index.
    /// </summary>
    public static void Begin(int scene, int seed)
    {
        Engine.Reset();
        Random.InitState(seed);
        Engine.AddScene(0, () => new GameObject("Title").AddComponent<SceneAdvancer>());
        Engine.AddScene(1, () => new GameObject("Story").AddComponent<SceneAdvancer2>());
        Engine.AddScene(2, () => new GameObject("Controls").AddComponent<SceneAdvancer3>());
        Engine.AddScene(3, () => new GameObject("Crew").AddComponent<SceneAdvancer4>());
        Engine.AddScene(4, () => new GameObject("Ready").AddComponent<SceneAdvancer5>());
        Engine.AddScene(5, BuildGame);
        Engine.Load(scene);
    }

    // "20 lHorizontal1=-0.5 A1": 20 frames with the stick half left and A held.
    public static void Step(string line)
    {
        // A blank line holds nothing new and runs no frames, though Main still prints.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        // Whatever is not named on this line is released, because Hold replaces the whole held set
        // and all the axes.
        Input.Hold(words.Skip(1));
        // The count must be an integer; zero or a negative count runs no frames.
        for (int i = int.Parse(words[0]); i > 0; i--)
            Engine.Frame();
    }

    static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
    {
        var child = new GameObject(name);
        // With worldPositionStays false the parent's placement is not undone, so the x and y set
        // next are offsets from the parent.
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = new Vector3(x, y, 0);
        return child;
    }

    static SpriteRenderer Renderer(GameObject g, string sprite)
    {
        var renderer = g.AddComponent<SpriteRenderer>();
        renderer.sprite = new Sprite(sprite);
        return renderer;
    }

    /// <summary>
    /// Builds scene 5. Objects made with Engine.Prefab are assets that neither run nor are found;
    /// only their clones do. The objects made here with new GameObject, such as Home and GameLogic,
    /// are live from the first frame.
    /// </summary>
    static void BuildGame()
    {
        var explosion = Engine.Prefab("Explosion");
        Renderer(explosion, "explosion");
        explosion.AddComponent<ExplosionController>();

        // The explosion prefab is made first because this local function captures it for every
        // enemy it builds.
        GameObject Enemy(string name)
        {
            var enemy = Engine.Prefab(name);
            Renderer(enemy, name);
            enemy.AddComponent<Collider2D>().radius = 0.5f;
            enemy.AddComponent<EnemyController>();
            enemy.AddComponent<EnemyEncounterController>().ExplosionPrefab = explosion.GetComponent<ExplosionController>();
            return enemy;
        }

        var ship = Engine.Prefab("Ship");
        Renderer(ship, "ship");
        // Colliders touch when their centres are closer than the sum of their radii, so the ship
        // meets an enemy within 0.3 + 0.5 = 0.8 and a planet within 1.3.
        ship.AddComponent<Collider2D>().radius = 0.3f;
        ship.AddComponent<ShipController>();

        var crew = Engine.Prefab("Crew").AddComponent<Crew>();
        crew.DogSprite = new Sprite("dog");
        crew.CatSprite = new Sprite("cat");
        crew.FrogSprite = new Sprite("frog");
        crew.BunnySprite = new Sprite("bunny");
        Child(crew.gameObject, "Sprite", 0, 0.6f).AddComponent<SpriteRenderer>();

        var planet = Engine.Prefab("Planet");
        Renderer(planet, "planet1");
        planet.AddComponent<Collider2D>().radius = 1;
        planet.AddComponent<TargetPlanet>().PlanetSprites.AddRange(new[] { new Sprite("planet1"), new Sprite("planet2"), new Sprite("planet3") });
        planet.AddComponent<PlanetEncounterController>();
        // Print finds the Complete Sprite child by this exact name, so renaming it breaks the
        // planet line.
        Renderer(Child(planet, "Incomplete Sprite"), "incomplete");
        Renderer(Child(planet, "Complete Sprite"), "complete");
        // Print lists the sprite names of all active Images under the planet as what the planet
        // needs.
        var requirements = Child(planet, "Requirements", 0, 1.5f).AddComponent<PlanetRequirementDisplay>();
        requirements.DogIcon = new Sprite("dog icon");
        requirements.CatIcon = new Sprite("cat icon");
        requirements.FrogIcon = new Sprite("frog icon");

        var home = new GameObject("Home");
        Renderer(home, "home");
        home.AddComponent<Controller>().playernum = 1;
        var player = home.AddComponent<PlayerActor>();
        player.MaxChargeTime = 1;
        player.ShipPrefab = ship;
        home.AddComponent<WalkingCrew>();
        var reticle = Child(home, "ReticleContainer");
        Renderer(Child(reticle, "Reticle", 0, 1.5f), "reticle");
        Child(reticle, "ChargeMeter").AddComponent<Image>().fillAmount = 0;
        var loadout = Child(home, "Loadout", 0, -2).AddComponent<ShipCrewLoadout>();
        // The loadout shares the requirement icons, so the loadout line and a planet's needs show
        // the same sprite names.
        loadout.DogIcon = requirements.DogIcon;
        loadout.CatIcon = requirements.CatIcon;
        loadout.FrogIcon = requirements.FrogIcon;
        Child(Child(home, "CrewContainer"), "Spawner").AddComponent<CrewSpawner>().CrewObjectToSpawn = crew;

        var logic = new GameObject("GameLogic").AddComponent<GameLogic>();
        logic.NumberOfPlayers = 1;
        logic.DefeatTimerSeconds = 60;
        logic.ZoomOutSeconds = 2;
        logic.TargetPlanetMinDistanceFromOthers = 3;
        // Two spawn rings: 2 planets, 1 pirate and 1 wormhole between distances 2 and 6, then one
        // of each between 7 and 12.
        logic.SpawnConfig = new[]
        {
            Ring(2, 1, 1, 2, 6),
            Ring(1, 1, 1, 7, 12),
        };
        logic.VictoryText = new GameObject("Victory").AddComponent<Image>();
        logic.DefeatText = new GameObject("Defeat").AddComponent<Image>();
        logic.Timer = new GameObject("Timer").AddComponent<Text>();
        logic.MainCamera = new GameObject("Main Camera").AddComponent<Camera>();
        logic.FogVisCamera = new GameObject("Fog Camera").AddComponent<Camera>();
        logic.MainCamera.orthographicSize = logic.FogVisCamera.orthographicSize = 8;
        logic.SunSprite = new Sprite("sun");
        logic.TargetPlanetPrefabToSpawn = planet.GetComponent<TargetPlanet>();
        logic.WormholePrefab = Enemy("wormhole");
        logic.PiratePrefab = Enemy("pirate");
        logic.GoodPlanet = Renderer(new GameObject("Good Planet"), "good planet");
        logic.BadPlanet = Renderer(new GameObject("Bad Planet"), "bad planet");
    }

    /// <summary>
    /// Each ring uses the same minimum and the same maximum on both axes.
    /// </summary>
    static GameLogic.SpawnInfo Ring(int planets, int pirates, int wormholes, float min, float max)
    {
        return new GameLogic.SpawnInfo
        {
            PlanetsToSpawn = planets,
            PiratesToSpawn = pirates,
            WormholesToSpawn = wormholes,
            Bounds = new GameLogic.SpawnBounds { minXDistance = min, minYDistance = min, maxXDistance = max, maxYDistance = max },
        };
    }

    static string At(Component c)
    {
        var p = c.transform.position;
        // Invariant culture keeps '.' as the decimal point in any locale; a position of (2.04, -3)
        // prints as at (2.0, -3.0).
        return FormattableString.Invariant($"at ({p.x:0.0}, {p.y:0.0})");
    }

    static string Names<T>(Component c, Func<T, object> name)
    {
        // Searches c's object and its active descendants, self first and then depth first; if none
        // are found the result is an empty string.
        return string.Join(" ", c.GetComponentsInChildren<T>().Select(name));
    }

    public static void Print(TextWriter o)
    {
        o.WriteLine($"scene {Engine.LoadedScene}");
        var logic = Object.FindObjectOfType<GameLogic>();
        // Only the scene line is printed outside the game, and also inside it before any frame has
        // run since it loaded, because Load resets the level time.
        if (!logic || Time.timeSinceLevelLoad == 0)
            return;
        var player = Object.FindObjectOfType<PlayerActor>();
        o.WriteLine(FormattableString.Invariant($"timer {logic.Timer.text}  aim {player.FiringAngle:0} deg  charge {player.CurrentCharge:0.00}"));
        // A loadout Image without a sprite adds an empty word, which shows up as a doubled space.
        o.WriteLine("loadout " + Names<Image>(player.GetComponentInChildren<ShipCrewLoadout>(), i => i.sprite?.name));
        foreach (var s in Object.FindObjectsOfType<ShipController>())
            o.WriteLine($"ship {At(s)} crew {Names<Crew>(s, c => c.CType)}");
        foreach (var p in Object.FindObjectsOfType<TargetPlanet>())
            o.WriteLine($"planet {p.GetComponent<SpriteRenderer>().sprite.name} {At(p)} needs [{Names<Image>(p, i => i.sprite?.name)}]"
                + (p.GetComponent<SpriteRenderer>().color.Equals(Color.red) ? " RED" : "")
                + (p.transform.Find("Complete Sprite").gameObject.activeSelf ? " complete" : ""));
        foreach (var e in Object.FindObjectsOfType<EnemyController>())
            o.WriteLine($"{e.GetComponent<SpriteRenderer>().sprite.name} {At(e)}");
        foreach (var e in Object.FindObjectsOfType<ExplosionController>())
            o.WriteLine(FormattableString.Invariant($"explosion {At(e)} size {e.transform.localScale.x:0.00}"));
        o.WriteLine("home crew " + Names<Crew>(player, c => c.CType));
        // Crew at the root of the hierarchy, outside Home and outside any ship, count as
        // respawned.
        var respawned = Object.FindObjectsOfType<Crew>().Where(c => !c.transform.parent).Select(c => c.CType).ToList();
        if (respawned.Count > 0)
            o.WriteLine("respawned crew " + string.Join(" ", respawned));
        foreach (var shown in new Component[] { logic.VictoryText, logic.DefeatText, logic.GoodPlanet, logic.BadPlanet })
            if (shown.gameObject.activeSelf)
                o.WriteLine(shown.name.ToUpper());
        o.WriteLine(FormattableString.Invariant($"cameras main {logic.MainCamera.orthographicSize:0.00} fog {logic.FogVisCamera.orthographicSize:0.00}"));
    }
}
