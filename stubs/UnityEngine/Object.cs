// A plain stand-in for the Unity engine, not the engine itself: objects, components and the
// transform hierarchy, with only the members that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return o != null && !o.destroyed;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = Clone(original, null);
            (clone as GameObject ?? ((Component)clone).gameObject).transform.SetPositionAndRotation(position, rotation);
            return (T)clone;
        }

        // Copies the whole hierarchy. Each component is a new instance whose public fields are
        // copied from the original, lists into new lists. Returns the clone of original itself.
        static Object Clone(Object original, Transform parent)
        {
            var component = original as Component;
            var source = component ? component.gameObject : (GameObject)original;
            var copy = new GameObject(parent ? source.name : source.name + "(Clone)");
            for (int i = 1; i < source.components.Count; i++)
                copy.AddComponent(source.components[i].GetType());
            for (int i = 0; i < source.components.Count; i++)
            {
                // Only public fields are copied, and references to objects inside the cloned
                // hierarchy still point at the originals. Unity also copies serialized private
                // fields and remaps such references to the clones.
                foreach (var field in source.components[i].GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    var value = field.GetValue(source.components[i]);
                    if (value is IList && !(value is Array))
                        value = Activator.CreateInstance(value.GetType(), value);
                    field.SetValue(copy.components[i], value);
                }
            }
            copy.transform.SetParent(parent, false);
            foreach (var child in source.transform.children)
                Clone(child.gameObject, copy.transform);
            copy.SetActive(source.activeSelf);
            return component ? copy.components[source.components.IndexOf(component)] : copy;
        }

        // Takes effect at the end of the frame, children included.
        public static void Destroy(GameObject obj)
        {
            // Only a GameObject can be destroyed here; Unity's Destroy also takes a component.
            Engine.toDestroy.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live().SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get; private set; } = true;

        internal bool activeInHierarchy
        {
            get { return activeSelf && (!transform.parentT || transform.parentT.gameObject.activeInHierarchy); }
        }

        // Prefabs are assets: neither they nor their children are in the scene.
        internal bool inScene
        {
            get { return !destroyed && (transform.parentT ? transform.parentT.gameObject.inScene : !asset); }
        }

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is sent, unlike Unity.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            // Awake is not called here but on the next Engine.Frame, unlike Unity, which calls it
            // inside AddComponent on an active object.
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            if (component is UI.Graphic && !(transform is RectTransform))
            {
                // A UI graphic takes a RectTransform in the place of the plain one.
                var old = transform;
                var rect = new RectTransform { gameObject = this, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
                components[0] = rect;
                rect.children.AddRange(old.children);
                old.children.ForEach(c => c.parentT = rect);
                rect.parentT = old.parentT;
                if (old.parentT)
                    old.parentT.children[old.parentT.children.IndexOf(old)] = rect;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        // Self first, then children depth first, active ones only.
        public T[] GetComponentsInChildren<T>()
        {
            return Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        internal IEnumerable<GameObject> Tree()
        {
            return new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        public T GetComponentInParent<T>() where T : class
        {
            for (var t = transform; t; t = t.parentT)
            {
                var found = t.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>
        /// parent has no setter here, unlike Unity; use SetParent.
        /// </summary>
        public Transform parent { get { return parentT; } }

        public Vector3 position
        {
            get { return parentT ? parentT.TransformPoint(localPosition) : localPosition; }
            set { localPosition = parentT ? parentT.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return parentT ? parentT.rotation * localRotation : localRotation; }
            set { localRotation = parentT ? Quaternion.Inverse(parentT.rotation) * value : value; }
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            var q = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentT ? parentT.TransformPoint(q) : q;
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = Quaternion.Inverse(localRotation) * ((parentT ? parentT.InverseTransformPoint(p) : p) - localPosition);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var pos = position;
            var rot = rotation;
            if (parentT)
                parentT.children.Remove(this);
            parentT = newParent;
            if (newParent)
                newParent.children.Add(this);
            if (worldPositionStays)
                SetPositionAndRotation(pos, rot);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public Transform Find(string name)
        {
            // Only direct children with this exact name match, and a path with '/' finds nothing,
            // unlike Unity.
            return children.FirstOrDefault(c => c.name == name);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
