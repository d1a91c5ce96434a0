// A plain stand-in for the Unity engine, not the engine itself: the player loop, scenes, time,
// typed input and 2D triggers. Engine is the host's side: the host registers the scenes, says
// what is held and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> toDestroy = new List<GameObject>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static List<(MonoBehaviour owner, IEnumerator routine, int frame, float until)> routines = new List<(MonoBehaviour, IEnumerator, int, float)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static int frame, levelFrame;
        internal static int? sceneToLoad;

        public static int LoadedScene { get; private set; } = -1;

        public static void AddScene(int index, Action build)
        {
            scenes[index] = build;
        }

        // Makes a prefab: an asset in no scene, which neither runs nor is found; its clones do.
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { asset = true };
        }

        // Starts afresh: no scenes, no objects, time 0.
        public static void Reset()
        {
            scenes.Clear();
            Load(-1);
            frame = levelFrame = 0;
            Input.Hold(new string[0]);
        }

        public static void Load(int index)
        {
            foreach (var g in objects)
                g.destroyed = true;
            objects = new List<GameObject>();
            toDestroy.Clear();
            routines.Clear();
            touching.Clear();
            sceneToLoad = null;
            LoadedScene = index;
            levelFrame = frame;
            if (scenes.TryGetValue(index, out var build))
                build();
        }

        internal static IEnumerable<GameObject> Live()
        {
            return objects.Where(Alive).ToList();
        }

        static List<MonoBehaviour> Behaviours(bool started)
        {
            return Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.started == started).ToList();
        }

        static bool Alive(GameObject g)
        {
            return g.inScene && g.activeInHierarchy;
        }

        // One frame of 1/60 s.
        public static void Frame()
        {
            for (var fresh = Behaviours(false); fresh.Count > 0; fresh = Behaviours(false))
            {
                foreach (var b in fresh.Where(b => !b.awoken))
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                foreach (var b in fresh.Where(b => Alive(b.gameObject)))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // FixedUpdate runs once per frame here, and every frame is 1/60 s, unlike Unity, where
            // it runs on its own fixed step, 0.02 s by default, zero or more times a frame.
            Call("FixedUpdate");
            Triggers();
            Call("Update");
            foreach (var r in routines.ToList())
            {
                if (!Alive(r.owner.gameObject))
                    routines.Remove(r);
                else if (frame > r.frame && Time.time >= r.until)
                {
                    routines.Remove(r);
                    StartCoroutine(r.owner, r.routine);
                }
            }
            Call("LateUpdate");
            foreach (var g in toDestroy.ToList())
                Kill(g);
            toDestroy.Clear();
            frame++;
            Input.EndFrame();
            if (sceneToLoad.HasValue)
                Load(sceneToLoad.Value);
        }

        static void Call(string message)
        {
            foreach (var b in Behaviours(true))
                if (Alive(b.gameObject))
                    Send(b, message);
        }

        static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                // A script's exception stops the frame and reaches the host, unlike Unity, which
                // logs it and goes on to the next script.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>
        /// No OnDisable or OnDestroy is sent, unlike Unity.
        /// </summary>
        static void Kill(GameObject g)
        {
            foreach (var child in g.transform.children.ToList())
                Kill(child.gameObject);
            g.transform.SetParent(null, false);
            g.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
            objects.Remove(g);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, frame, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        // Colliders that begin to overlap each get OnTriggerEnter2D, and OnTriggerExit2D when they
        // part, sent to every MonoBehaviour on their object.
        static void Triggers()
        {
            // Every collider here acts as a trigger circle and needs no Rigidbody2D, unlike Unity,
            // where a trigger pair needs an isTrigger collider and a Rigidbody2D.
            var colliders = Live().SelectMany(g => g.components.OfType<Collider2D>()).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Vector2 offset = colliders[i].transform.position - colliders[j].transform.position;
                    if (offset.magnitude < colliders[i].radius + colliders[j].radius)
                        now.Add((colliders[i], colliders[j]));
                }
            foreach (var (a, b) in now.Except(touching))
            {
                Trigger(a, "OnTriggerEnter2D", b);
                Trigger(b, "OnTriggerEnter2D", a);
            }
            foreach (var (a, b) in touching.Except(now))
            {
                Trigger(a, "OnTriggerExit2D", b);
                Trigger(b, "OnTriggerExit2D", a);
            }
            touching = now;
        }

        static void Trigger(Collider2D self, string message, Collider2D other)
        {
            if (Alive(self.gameObject))
                foreach (var b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Send(b, message, other);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Time follows the frame count, not the clock, unlike Unity.
        /// </summary>
        public static float time { get { return Engine.frame / 60f; } }
        public static float timeSinceLevelLoad { get { return (Engine.frame - Engine.levelFrame) / 60f; } }
    }

    public enum KeyCode { Return, LeftArrow, RightArrow }

    public enum TouchPhase { Began, Stationary }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static int touchCount { get { return held.Contains("touch") ? 1 : 0; } }

        // The host says what is held from this frame on: axes as "name=value", buttons and keys
        // by name, "touch" for a touch. Keys held here go down anew on the next frame.
        public static void Hold(IEnumerable<string> names)
        {
            held = new HashSet<string>(names.Where(n => !n.Contains('=')));
            axes = names.Where(n => n.Contains('=')).ToDictionary(n => n.Split('=')[0], n => float.Parse(n.Split('=')[1], System.Globalization.CultureInfo.InvariantCulture));
            before.Clear();
        }

        internal static void EndFrame()
        {
            before = new HashSet<string>(held);
        }

        // A touch begins on the first frame that it is held.
        public static Touch GetTouch(int index)
        {
            // The index is ignored, unlike Unity, which returns the touch at that index.
            return new Touch { phase = before.Contains("touch") ? TouchPhase.Stationary : TouchPhase.Began };
        }

        public static float GetAxisRaw(string axisName)
        {
            return axes.TryGetValue(axisName, out var value) ? value : 0;
        }

        public static bool GetButton(string buttonName)
        {
            return held.Contains(buttonName);
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key.ToString());
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return GetKey(key) && !before.Contains(key.ToString());
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Writes to standard output instead of Unity's log, so logged lines mix with Print's
            // lines.
            Console.WriteLine(message);
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, LinuxPlayer }

    public static class Application
    {
        // This machine counts as the Linux player.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.sceneToLoad = sceneBuildIndex;
        }
    }
}
