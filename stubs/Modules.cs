// Stand-in for the game engine's modules that the scripts call (UnityEngine maths, physics, input,
// audio, animation, camera, prefs; UnityEngine.UI, UnityEngine.SceneManagement, UnityEngine.AI).
// No physics simulation, rendering or sound: each keeps the state that the scripts read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    }

    /// <summary>
    /// A record struct, so == compares exactly, unlike Unity's Vector3, whose == treats very close
    /// vectors as equal.
    /// </summary>
    public record struct Vector3(float x, float y, float z)
    {
        public static readonly Vector3 zero = new(0, 0, 0);

        public float sqrMagnitude => x * x + y * y + z * z;

        public float magnitude => MathF.Sqrt(sqrMagnitude);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    }

    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static readonly Quaternion identity = new(0, 0, 0, 1);

        /// <summary>Degrees about z, then x, then y.</summary>
        public static Quaternion Euler(Vector3 e)
        {
            float r = MathF.PI / 360;
            float cx = MathF.Cos(e.x * r), sx = MathF.Sin(e.x * r), cy = MathF.Cos(e.y * r), sy = MathF.Sin(e.y * r), cz = MathF.Cos(e.z * r), sz = MathF.Sin(e.z * r);
            return new(cy * sx * cz + sy * cx * sz, sy * cx * cz - cy * sx * sz, cy * cx * sz - sy * sx * cz, cy * cx * cz + sy * sx * sz);
        }

        /// <summary>The degrees that Euler takes back.</summary>
        public Vector3 eulerAngles => new(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1)) * Mathf.Rad2Deg,
            MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y)) * Mathf.Rad2Deg, MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z)) * Mathf.Rad2Deg);

        /// <summary>Normalised linear blend along the shorter arc, t clamped to 0..1.</summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -t : t;
            var q = new Quaternion(a.x * (1 - t) + b.x * s, a.y * (1 - t) + b.y * s, a.z * (1 - t) + b.z * s, a.w * (1 - t) + b.w * s);
            float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new(q.x / n, q.y / n, q.z / n, q.w / n);
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI;

        public static float Atan2(float y, float x) => MathF.Atan2(y, x);

        public static float Min(float a, float b) => Math.Min(a, b);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new();

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.GetValueOrDefault(name);

        /// <summary>
        /// The trigger stays true until SetBool resets it and can be read through GetBool, whereas
        /// in Unity a trigger is consumed by the transition it fires.
        /// </summary>
        public void SetTrigger(string name) => bools[name] = true;
    }

    public enum RigidbodyConstraints { None, FreezeAll }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider { }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class MeshRenderer : Behaviour { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        /// <summary>
        /// isPlaying never returns to false, unlike Unity, where it does when a non-looping clip
        /// ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    /// <summary>Looks straight down on a fixed screen of 800 by 480 pixels that shows 20 by 20
    /// world units around the camera.</summary>
    public class Camera : Behaviour
    {
        public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 WorldToViewportPoint(Vector3 p) => new((p.x - transform.position.x) / 20 + 0.5f, (p.z - transform.position.z) / 20 + 0.5f, transform.position.y - p.y);

        public Vector3 ScreenToViewportPoint(Vector3 p) => new(p.x / 800, p.y / 480, p.z);
    }

    public enum KeyCode { Escape }

    /// <summary>The host sets what is held.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly HashSet<int> buttons = new();
        public static readonly HashSet<KeyCode> keys = new();

        public static bool GetMouseButton(int button) => buttons.Contains(button);

        public static bool GetKey(KeyCode key) => keys.Contains(key);
    }

    public enum RuntimePlatform { Android, WindowsPlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static bool quit;

        /// <summary>
        /// Only sets quit and logs, and the program keeps running, unlike a Unity player, which
        /// closes.
        /// </summary>
        public static void Quit()
        {
            quit = true;
            Debug.Log("Application quit");
        }

        public static void OpenURL(string url) => Debug.Log("Opening " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>In memory only.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new();

        public static int GetInt(string key) => ints.GetValueOrDefault(key);

        public static void SetInt(string key, int value) => ints[key] = value;

        public static void DeleteAll() => ints.Clear();
    }

    public class Sprite : Object { }

    public class HideInInspector : Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float alpha = 1;

        /// <summary>
        /// Sets alpha at once, ignoring duration and ignoreTimeScale, unlike Unity, which fades
        /// over the duration.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => this.alpha = alpha;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene loads at the end of the frame.</summary>
        public static void LoadSceneAsync(string name) => Engine.Queue(name);
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks straight to the destination at 3.5 units a second of game time.</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3? destination;
        /// <summary>
        /// Not read here: the agent walks to the exact destination, unlike Unity's, which stops
        /// within this distance.
        /// </summary>
        public float stoppingDistance;
        public bool pathPending => false;

        public float remainingDistance
        {
            get
            {
                float d = ((destination ?? transform.position) - transform.position).magnitude;
                return d < 1e-3f ? 0 : d;
            }
        }

        public bool hasPath => remainingDistance > 0;

        public Vector3 velocity => hasPath ? (destination.Value - transform.position) * (3.5f / remainingDistance) : Vector3.zero;

        public void SetDestination(Vector3 target) => destination = target;

        void Update()
        {
            if (hasPath)
                transform.position = remainingDistance <= 3.5f * Time.deltaTime ? destination.Value : transform.position + velocity * Time.deltaTime;
        }
    }
}
