// Part of the Unity engine stand-in: Debug, Input, Screen, Time, Camera, Physics, Random, attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Host-driven replacements for Debug, Input, Screen, Time, Random, Camera and Physics: Debug
    /// echoes messages to the console and collects them in Lines, Input keeps host-set mouse and
    /// key state that EndFrame ages by one frame, and Physics ray-tests box colliders found through
    /// FindObjectsOfType.
    /// </summary>
    public static class Debug
    {
        public static List<string> Lines = new List<string>();

        static void Write(object message)
        {
            string s = message is null ? "Null" : message.ToString();
            lock (Lines)
            {
                Console.WriteLine(s);
                Lines.Add(s);
            }
        }
        public static void Log(object message) { Write(message); }
        /// <summary>
        /// Warnings and errors are written exactly like Log here, with no log type attached, unlike
        /// Unity, which tags each message with its severity.
        /// </summary>
        public static void LogWarning(object message) { Write(message); }
        public static void LogError(object message) { Write(message); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        static bool held, wasHeld;
        static Vector3 mouse;
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return mouse; } }
        /// <summary>
        /// Only button 0 is tracked here, so buttons 1 and 2 always read false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        // Host side: the mouse for the next frame; down/up follow from the change.
        public static void SetMouse(Vector3 screenPos, bool isHeld) { mouse = screenPos; held = isHeld; }
        // Host side: GetKeyDown is true during the next frame, GetKeyUp during the one after.
        public static void PressKey(KeyCode key) { down.Add(key); }

        internal static void EndFrame()
        {
            wasHeld = held;
            up = down;
            down = new HashSet<KeyCode>();
        }
        internal static void Clear()
        {
            held = wasHeld = false;
            mouse = Vector3.zero;
            down.Clear();
            up.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        public static void SetSize(int w, int h) { width = w; height = h; }
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.now; } }
        public static float deltaTime { get { return Host.FrameTime; } }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) { rng = new System.Random(seed); }
        public static int Range(int min, int max) { return min >= max ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    public class Camera : Behaviour
    {
        // Every camera here is orthographic (the scenes' cameras are).
        public bool orthographic;
        public float orthographicSize = 5f, nearClipPlane = 0.3f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = g.GetComponent<Camera>();
                    if (c is not null && c.enabled) return c;
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize;
            Vector3 local = new Vector3((p.x / Screen.width * 2 - 1) * h * aspect, (p.y / Screen.height * 2 - 1) * h, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = orthographicSize;
            return new Vector3((local.x / (h * aspect) + 1) / 2 * Screen.width, (local.y / h + 1) / 2 * Screen.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider is null ? null : collider.transform; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }

        // Nearest enabled BoxCollider on an active object under the ray (box in the transform's local space).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (BoxCollider b in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!b.enabled) continue;
                Transform t = b.transform;
                Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
                Vector3 min = b.size * -0.5f, max = b.size * 0.5f;
                // Starting t0 at 0 makes a ray whose origin lies inside a box hit it at distance
                // 0, while Unity's Raycast does not detect colliders that contain the ray origin.
                float t0 = 0, t1 = best;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float oi = o[i], di = d[i];
                    if (Mathf.Abs(di) < 1e-8f) { miss = oi < min[i] || oi > max[i]; continue; }
                    float a = (min[i] - oi) / di, c = (max[i] - oi) / di;
                    t0 = Mathf.Max(t0, Mathf.Min(a, c));
                    t1 = Mathf.Min(t1, Mathf.Max(a, c));
                    miss = t0 > t1;
                }
                if (miss || t0 > best) continue;
                best = t0;
                hitInfo = new RaycastHit { collider = b };
            }
            return hitInfo.collider is not null;
        }
    }

    // ---- attributes ----
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAs : Attribute
    {
        /// <summary>
        /// The old name is discarded here, while Unity's attribute stores it.
        /// </summary>
        public FormerlySerializedAs(string oldName) { }
    }
}
