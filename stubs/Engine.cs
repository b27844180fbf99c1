// Stand-in for the game engine's object model and player loop (UnityEngine): objects, components,
// messages, activation, frames, game time, coroutines, Invoke, Destroy and scene loads. Written
// from the scripts' own calls; Engine is the host that the example and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Runs frames and scene loads, and tells objects that they met.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Coroutine> coroutines = new();
        static readonly List<(MonoBehaviour owner, string name, double at)> invokes = new();
        static readonly List<(GameObject obj, double at)> destroys = new();
        static readonly Dictionary<string, Action> builders = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        internal static bool loading;
        internal static int frame;
        internal static double now;
        static string pending;

        public static void AddScene(string name, Action build) => builders[name] = build;

        /// <summary>The scene's object of that name, active or not.</summary>
        public static GameObject Find(string name) => objects.Find(o => o.name == name);

        internal static void Queue(string name) => pending = name;

        /// <summary>Loads a scene now: the old objects go, the builder runs, then Awake and
        /// OnEnable on the active objects' enabled components.</summary>
        public static void LoadScene(string name)
        {
            pending = null;
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            objects.Clear();
            loading = true;
            builders[name]();
            loading = false;
            var live = Live();
            foreach (var c in live.Where(c => !c.awoken))
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            foreach (var c in live)
                Send(c, "OnEnable");
        }

        /// <summary>One frame of dt real seconds: Start, Update, coroutines, Invokes, Destroys,
        /// then a queued scene load.</summary>
        public static void Frame(float dt = 0.02f)
        {
            frame++;
            Time.deltaTime = dt * Time.timeScale;
            now += Time.deltaTime;
            var live = Live();
            foreach (var c in live.Where(c => !c.started))
            {
                c.started = true;
                Send(c, "Start");
            }
            foreach (var c in live.Where(Runs))
                Send(c, "Update");
            foreach (var c in coroutines.ToList())
                if (!c.done && c.Ready)
                    c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (var i in invokes.Where(i => i.at <= now + 1e-6).ToList())
            {
                invokes.Remove(i);
                Send(i.owner, i.name);
            }
            foreach (var d in destroys.Where(d => d.at <= now + 1e-6).ToList())
            {
                destroys.Remove(d);
                objects.RemoveAll(o => o.transform.IsChildOf(d.obj.transform));
            }
            if (pending != null)
                LoadScene(pending);
        }

        /// <summary>Runs frames for that many real seconds.</summary>
        public static void Run(float seconds, float dt = 0.02f)
        {
            for (int i = 0; i < Math.Round(seconds / dt); i++)
                Frame(dt);
        }

        public static void Enter(GameObject zone, GameObject other) => Meet(zone, "OnTriggerEnter", other.GetComponent<Collider>());

        public static void Exit(GameObject zone, GameObject other) => Meet(zone, "OnTriggerExit", other.GetComponent<Collider>());

        public static void Collide(GameObject obj, GameObject other) => Meet(obj, "OnCollisionEnter", new Collision { gameObject = other });

        static void Meet(GameObject receiver, string message, object what)
        {
            if (receiver.activeInHierarchy && receiver.GetComponent<Collider>() is { enabled: true })
                foreach (var c in receiver.components.Where(Runs).ToList())
                    Send(c, message, what);
        }

        static List<Component> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(Runs).ToList();

        static bool Runs(Component c) => c.gameObject.activeInHierarchy && Enabled(c);

        static bool Enabled(Component c) => c is not Behaviour b || b.enabled;

        internal static object Send(object target, string name, params object[] args)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = key.Item1.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m?.Invoke(target, args);
        }

        internal static void Invoke(MonoBehaviour owner, string name, float seconds) => invokes.Add((owner, name, now + seconds));

        internal static void Destroy(GameObject obj, float seconds) => destroys.Add((obj, now + seconds));

        /// <summary>A component that comes alive: Awake the first time, then OnEnable.</summary>
        internal static void Wake(Component c)
        {
            if (loading || !Runs(c))
                return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            Send(c, "OnEnable");
        }

        internal static void Activate(GameObject obj, bool on)
        {
            foreach (var c in obj.components.ToList())
            {
                if (on)
                    Wake(c);
                else if (c.awoken && Enabled(c))
                    Send(c, "OnDisable");
            }
            if (!on)
                coroutines.ForEach(c => c.done |= c.owner.gameObject == obj);
            foreach (var child in obj.transform.children.Where(t => t.gameObject.activeSelf).ToList())
                Activate(child.gameObject, on);
        }
    }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // Copies only the name plus "(Clone)", the tag, position, rotation and active state,
            // with no components, children or parent. Unity's Instantiate, unlike this, copies the
            // object's components and children.
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.SetActive(original.activeSelf);
            return copy;
        }

        /// <summary>
        /// The object and its descendants are removed in the frame where the delay ends, with no
        /// OnDisable or OnDestroy sent, unlike Unity, which sends both.
        /// </summary>
        public static void Destroy(GameObject obj, float seconds) => Engine.Destroy(obj, seconds);

        /// <summary>The first such component on an active object, or null.</summary>
        public static T FindObjectOfType<T>() where T : Component => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy && !Engine.loading)
                Engine.Activate(this, value);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (activeInHierarchy)
                Engine.Wake(c);
            return c;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        Vector3 local;
        internal readonly List<Transform> children = new();
        /// <summary>
        /// A plain field that parents do not affect, unlike Unity's world rotation.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get; private set; }

        public Vector3 position
        {
            // World position is the parent's position plus the offset, ignoring the parent's
            // rotation and scale, unlike Unity, where a child's position follows both.
            get => parent == null ? local : parent.position + local;
            set => local = parent == null ? value : value - parent.position;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Transform FindChild(string name) => children.Find(c => c.gameObject.name == name);

        public bool IsChildOf(Transform t) => this == t || (parent != null && parent.IsChildOf(t));

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform p)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = world;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Send(this, methodName));

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);

        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        Coroutine inner;
        double until;
        int frame;

        internal bool Ready => inner != null ? inner.done : Engine.frame >= frame && Engine.now + 1e-6 >= until;

        internal void Step()
        {
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            inner = routine.Current as Coroutine;
            until = routine.Current is WaitForSeconds w ? Engine.now + w.seconds : 0;
            frame = Engine.frame + 1;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime { get; internal set; }
    }
}
