// A stand-in for the Unity engine, not the engine: only the members that src/, example/ and tests/ call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the few Unity members this program uses: one static scene list, parented
    /// transforms, and an Engine whose Frame drives behaviours, coroutines and Rigidbody motion.
    /// </summary>
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        internal Vector3 Plus(Vector3 b, float times = 1) => new Vector3(x + b.x * times, y + b.y * times, z + b.z * times);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Bounds
    {
        public Vector3 min, max;
    }

    public enum SendMessageOptions { DontRequireReceiver }

    public class Object
    {
        /// <summary>Clones the original's GameObject and its components into the scene at position, and
        /// returns the clone's counterpart of the original.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject clone = new GameObject(source.name);
            clone.transform.localScale = source.transform.localScale;
            clone.transform.position = position;
            // Only the object's own components are copied and the rotation argument is ignored,
            // whereas Unity also clones the child hierarchy and applies the rotation.
            foreach (Component component in source.components.Skip(1))
                clone.Attach((Component)component.MemberwiseClone());
            return (T)(original is Component part ? clone.components[source.components.IndexOf(part)] : (Object)clone);
        }

        /// <summary>Takes the object and its children out of the scene at once.</summary>
        public static void Destroy(GameObject gameObject)
        {
            // Unity defers Destroy to the end of the frame; here the former parent's childCount
            // drops at once.
            gameObject.transform.parent = null;
            Engine.Remove(gameObject);
        }
    }

    public class GameObject : Object
    {
        public string name;
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            Attach(new Transform());
            if (inScene) Engine.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(behaviour, methodName);
        }

        public static GameObject Find(string name) => Engine.scene.Find(g => g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            // Only parent positions add up; Unity also applies the parents' rotation and scale.
            get => parentTransform == null ? localPosition : parentTransform.position.Plus(localPosition);
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public abstract class Collider : Component
    {
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size;

        /// <summary>
        /// Scale and center are ignored, and size starts at zero rather than Unity's one.
        /// </summary>
        public override Bounds bounds => new Bounds { min = transform.position.Plus(size, -0.5f), max = transform.position.Plus(size, 0.5f) };
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);

        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
    }

    /// <summary>The stand-in's own frame loop: the scene, the clock and the coroutines.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, double at)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        private static double time;

        /// <summary>A prefab: an object outside the scene, which gets no frames and which Find does not see.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, false);

        /// <summary>Runs one frame: Awake, then Start, where a behaviour has not had them, Update on
        /// every live behaviour, the coroutines whose wait is over, the Rigidbodies' moves, the clock.</summary>
        public static void Frame(float seconds)
        {
            List<MonoBehaviour> fresh;
            // Unity runs Awake as soon as a component is added to an active object; here it waits
            // for the next Frame.
            while ((fresh = All<MonoBehaviour>().FindAll(b => !b.awoken)).Count > 0)
                foreach (MonoBehaviour behaviour in fresh) { behaviour.awoken = true; Call(behaviour, "Awake"); }
            foreach (MonoBehaviour behaviour in All<MonoBehaviour>().FindAll(b => !b.started)) { behaviour.started = true; Call(behaviour, "Start"); }
            foreach (MonoBehaviour behaviour in All<MonoBehaviour>())
                if (behaviour.gameObject.inScene) Call(behaviour, "Update");
            foreach (var due in routines.FindAll(r => r.at <= time))
            {
                routines.Remove(due);
                if (due.owner.gameObject.inScene) Step(due.owner, due.routine);
            }
            foreach (Rigidbody body in All<Rigidbody>())
                body.transform.position = body.transform.position.Plus(body.velocity, seconds);
            time += seconds;
        }

        private static List<T> All<T>() => scene.SelectMany(g => g.components).OfType<T>().ToList();

        internal static void Call(MonoBehaviour behaviour, string methodName) =>
            behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);

        internal static void Step(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        internal static void Add(GameObject gameObject)
        {
            gameObject.inScene = true;
            scene.Add(gameObject);
        }

        internal static void Remove(GameObject gameObject)
        {
            gameObject.inScene = false;
            scene.Remove(gameObject);
            foreach (Transform child in gameObject.transform) Remove(child.gameObject);
        }
    }
}
