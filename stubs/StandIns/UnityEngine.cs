// Stand-in for UnityEngine, the engine core: objects, components, transforms, maths, time, input, camera, collider,
// canvas, texture/sprite, asset bundle and coroutines, with only the members that the four parts call.
// Engine runs the frames for the host: Awake, Start, FixedUpdate, Update, coroutines, LateUpdate, OnGUI for the input
// event and for the repaint, then Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new(0, 0);
        public static Vector2 one => new(1, 1);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new(0, 0, 0);
        public static Vector3 up => new(0, 1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b) { var d = a - b; return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    /// <summary>Kept as Euler angles in degrees: pitch x, yaw y, roll z.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new();
        public static Quaternion Euler(float x, float y, float z) => new() { eulerAngles = new(x, y, z) };
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new(1, 0, 0);
        public static Color white => new(1, 1, 1);
        public static Color yellow => new(1, 0.92f, 0.016f);
        public static Color green => new(0, 1, 0);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Bounds { public Vector3 size; }

    public static class Mathf
    {
        public static float Clamp01(float value) => value < 0 ? 0 : value > 1 ? 1 : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float PingPong(float t, float length)
        {
            t -= MathF.Floor(t / (length * 2)) * length * 2;
            return length - MathF.Abs(t - length);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new();
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var p = new Vector3(Next(), Next(), Next());
                    if (Vector3.Distance(p, Vector3.zero) <= 1) return p;
                }
                static float Next() => (float)random.NextDouble() * 2 - 1;
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine($"[Info   :Unity Log] {message}");
        public static void LogError(object message) => Console.WriteLine($"[Error  :Unity Log] {message}");
        /// <summary>A scene-view gizmo: nothing to draw without an editor.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public enum KeyCode { Insert }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => string.Equals(key.ToString(), Engine.key, StringComparison.OrdinalIgnoreCase);
    }

    public static class Screen
    {
        /// <summary>
        /// The width is fixed at 1920, where Unity's gives the current screen or window width in
        /// pixels.
        /// </summary>
        public static int width => 1920;
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) =>
            ReferenceEquals(a, b) || (a is null ? b.destroyed : b is null && a.destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => Engine.doomed.Add(obj);

        public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        /// <summary>Copies a GameObject and its components' field values to a new active object.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject;
            var copy = new GameObject(source.name + "(Clone)");
            copy.SetActive(false);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Only the original's own components are copied, and shallowly: children are not
            // cloned, and fields that point at the original's objects or components still point at
            // them, while Unity clones the whole hierarchy and points such references at the copy.
            // A component passed as the original throws here, where Unity copies its object and
            // returns the copy's component.
            foreach (var c in source.components.Where(c => c is not Transform))
                copy.Attach((Component)c.MemberwiseClone());
            copy.SetActive(true);
            return copy as T;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = Attach(new Transform());
            foreach (var type in components) AddComponent(type);
        }

        /// <summary>Activating an object wakes the components that have not woken yet.</summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            // Activating calls no OnEnable and deactivating no OnDisable, unlike Unity, which
            // calls both.
            if (activeInHierarchy) foreach (var c in components.ToArray()) Engine.Awake(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // UI objects get a RectTransform in place of their Transform.
            if ((type == typeof(RectTransform) || type.IsSubclassOf(typeof(UI.Graphic)) || type == typeof(Canvas)) && transform is not RectTransform)
            {
                var rect = new RectTransform { gameObject = this, localPosition = transform.localPosition };
                rect.SetParent(transform.parent, false);
                components[components.IndexOf(transform)] = rect;
                transform = rect;
            }
            if (type == typeof(RectTransform)) return transform;
            var component = Attach((Component)Activator.CreateInstance(type));
            if (activeInHierarchy) Engine.Awake(component);
            return component;
        }

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = new(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;
        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 position
        {
            // Position adds up the parents' local positions only and ignores their rotation and
            // scale, which Unity applies.
            get => (parent is null ? Vector3.zero : parent.position) + localPosition;
            set => localPosition = value - (parent is null ? Vector3.zero : parent.position);
        }

        /// <summary>Follows the rotation's yaw and pitch.</summary>
        public Vector3 forward
        {
            get
            {
                float pitch = rotation.eulerAngles.x * MathF.PI / 180, yaw = rotation.eulerAngles.y * MathF.PI / 180;
                return new(MathF.Sin(yaw) * MathF.Cos(pitch), -MathF.Sin(pitch), MathF.Cos(yaw) * MathF.Cos(pitch));
            }
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var world = position;
            this.parent = parent;
            // Only the world position is kept; Unity keeps the world rotation and scale too.
            if (worldPositionStays) position = world;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta, anchorMin, anchorMax, pivot, anchoredPosition, offsetMin, offsetMax;
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Without an enabled flag, this asks only that the component is alive and its object
        /// active in the hierarchy; Unity also requires the behaviour to be enabled.
        /// </summary>
        public bool isActiveAndEnabled => !destroyed && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Engine.Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any active camera is returned, the first one found; Unity's main is the first enabled
        /// camera tagged MainCamera, or null.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
    }

    public class Collider : Component
    {
        internal Vector3 size;
        public Bounds bounds => new() { size = size };
    }

    public enum RenderMode { ScreenSpaceOverlay, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }

    /// <summary>Pixels are not kept: there is no renderer to show them.</summary>
    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new();
    }

    /// <summary>Reads a bundle in the stand-in's format: a text file naming its assets, one a line; each loads as a blank,
    /// inactive GameObject.</summary>
    public class AssetBundle : Object
    {
        string[] names;

        public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? new() { names = File.ReadAllLines(path) } : null;

        public T LoadAsset<T>(string name) where T : Object
        {
            if (!names.Contains(name)) return null;
            var asset = new GameObject(name);
            asset.SetActive(false);
            return asset as T;
        }
    }

    /// <summary>The engine's loop, run by the host one frame at a time.</summary>
    internal static class Engine
    {
        internal class Coroutine { internal MonoBehaviour owner; internal IEnumerator routine; internal double until; }

        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Object> doomed = new();
        internal static readonly List<Coroutine> coroutines = new();
        /// <summary>The key pressed in this frame.</summary>
        internal static string key;
        internal static int frameCount;
        static double clock;

        internal static void Awake(Component component)
        {
            if (component is MonoBehaviour m && !m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake");
            }
        }

        internal static void Frame(float deltaTime = 1 / 60f)
        {
            frameCount++;
            clock += deltaTime;
            Time.deltaTime = deltaTime;
            Time.time = (float)clock;
            // FixedUpdate runs once each frame here, while Unity runs it as many times as its
            // fixed timestep fits into the elapsed time, which may be none.
            Each("FixedUpdate");
            Each("Update");
            foreach (var c in coroutines.ToArray())
            {
                // A coroutine stops only when its owner is destroyed; Unity also stops it when the
                // owner's object is deactivated.
                if (!c.owner) coroutines.Remove(c);
                else if (clock + 1e-6 >= c.until) Step(c);
            }
            Each("LateUpdate");
            Each("OnGUI");
            GUI.Repaint();
            Each("OnGUI");
            Sweep();
        }

        internal static void Step(Coroutine c)
        {
            if (!c.routine.MoveNext()) coroutines.Remove(c);
            else c.until = clock + (c.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        static void Each(string method)
        {
            foreach (var m in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray())
            {
                if (m.destroyed || !m.awoken) continue;
                if (!m.started)
                {
                    m.started = true;
                    Call(m, "Start");
                }
                Call(m, method);
            }
        }

        /// <summary>Finds a magic method by name, private ones too, and logs what it throws as the engine does.</summary>
        static void Call(MonoBehaviour m, string method)
        {
            for (var type = m.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var found = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found == null) continue;
                try { found.Invoke(m, null); }
                catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
                return;
            }
        }

        /// <summary>Destroys what was marked in this frame; a GameObject takes its components and children with it.</summary>
        static void Sweep()
        {
            while (doomed.Count > 0)
            {
                var target = doomed[0];
                doomed.RemoveAt(0);
                if (target.destroyed) continue;
                if (target is GameObject g)
                {
                    doomed.AddRange(objects.Where(o => o.transform.parent == g.transform));
                    g.destroyed = true;
                    objects.Remove(g);
                    foreach (var c in g.components) Kill(c);
                }
                else if (target is Component c)
                {
                    c.gameObject.components.Remove(c);
                    Kill(c);
                }
            }
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour m && m.awoken) Call(m, "OnDestroy");
        }
    }
}
