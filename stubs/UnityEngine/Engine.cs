// Stand-in for the Unity engine (not Unity's code). Engine plays the host's part: it runs frames
// (Engine.Tick) the way the engine calls the scripts, and Engine.Reset clears everything between
// runs. Time, Input (with the stand-in's SetKey/SetMouseButton/SetAxis), Application, Debug,
// Cursor and the inspector attributes live here too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Runs one frame: awake, start, triggers, update, render, audio, end of frame.</summary>
        public static void Tick(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            MonoBehaviour[] frame = behaviours.ToArray();
            // Awake runs here, on the first frame after a behaviour is listed; Unity calls it when
            // the object is created, so code right after creation sees it not yet awake.
            foreach (MonoBehaviour b in frame)
                if (!b.destroyed && !b.awoken && b.gameObject.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
            foreach (AudioSource source in Live<AudioSource>()) source.Awaken();
            foreach (MonoBehaviour b in frame)
                if (Runs(b) && b.awoken && !b.started) { b.started = true; Call(b, "Start"); }
            Physics.Step();
            foreach (MonoBehaviour b in frame)
                if (Runs(b) && b.started) Call(b, "Update");
            // OnRenderImage gets null for both its source and destination textures here; Unity
            // passes the camera's real render textures.
            foreach (Camera cam in Live<Camera>())
                if (cam.enabled && cam.gameObject.activeInHierarchy)
                    foreach (MonoBehaviour b in cam.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        if (b.enabled && !b.destroyed) Call(b, "OnRenderImage", null, null);
            // OnDrawGizmos runs every frame in this stub; Unity calls it only for the editor's
            // Scene view.
            foreach (MonoBehaviour b in frame)
                if (!b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnDrawGizmos");
            foreach (AudioSource source in Live<AudioSource>()) source.Advance(deltaTime);
            // Queued destruction happens after the render and audio steps; Unity destroys queued
            // objects after the Update loop and before rendering.
            foreach (Object o in destroyQueue.ToArray()) Remove(o);
            destroyQueue.Clear();
            SceneManager.EndOfFrame();
            Input.EndOfFrame();
        }

        /// <summary>Destroys every object and resets time, input, scene and platform.</summary>
        public static void Reset()
        {
            DestroyAll();
            Time.time = Time.deltaTime = 0f;
            Input.Clear();
            SceneManager.Clear();
            Application.platform = RuntimePlatform.LinuxPlayer;
        }

        internal static void DestroyAll()
        {
            foreach (GameObject go in objects.ToArray()) Remove(go);
            objects.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            Physics.Clear();
        }

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        internal static IEnumerable<T> Live<T>() where T : Component =>
            objects.ToArray().Where(o => !o.destroyed).SelectMany(o => o.components.OfType<T>()).Where(c => !c.destroyed).ToArray();

        static void Remove(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) Remove(child.gameObject);
                go.transform.parentRef?.children.Remove(go.transform);
                foreach (Component c in go.components) { c.destroyed = true; if (c is MonoBehaviour b) behaviours.Remove(b); }
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour b) behaviours.Remove(b);
            }
        }

        // Copies a whole hierarchy: every component is copied field by field, as it is.
        internal static GameObject Clone(Transform source, Transform parent)
        {
            GameObject src = source.gameObject;
            var copy = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            copy.SetActive(src.activeSelf);
            if (source is RectTransform) copy.transform.BecomeRect();
            Transform t = copy.transform;
            if (parent == null) { t.localPosition = source.position; t.localRotation = source.rotation; }
            else { t.localPosition = source.localPosition; t.localRotation = source.localRotation; t.parent = parent; }
            t.localScale = source.localScale;
            foreach (Component c in src.components.Skip(1))
            {
                // References from a copied component to objects inside the source hierarchy keep
                // pointing at the source; Unity's Instantiate redirects them to the matching
                // copies.
                var dup = (Component)c.RawCopy();
                dup.destroyed = false;
                if (dup is MonoBehaviour b) b.awoken = b.started = false;
                if (dup is Renderer r) r.CopyState();
                if (dup is Animator an) an.CopyState();
                if (dup is AudioSource audio) audio.wasActive = false;
                copy.Attach(dup);
            }
            foreach (Transform child in source.children.ToArray()) Clone(child, t);
            return copy;
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name);
                if (found != null) break;
            }
            return methods[(type, name)] = found;
        }

        /// <summary>
        /// Calls a message method by name on the most derived class that declares it. As in the
        /// engine, an exception in one script is logged and the frame goes on.
        /// </summary>
        internal static void Call(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m == null) return;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    /// <summary>
    /// Members take the values 0 upward in this order, unlike Unity's KeyCode numbers, so a cast to
    /// or from int gives other results.
    /// </summary>
    public enum KeyCode
    {
        None, Space, Return, Escape,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<int> mouseHeld = new HashSet<int>(), mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Stand-in only: holds or releases a key, as a player would.</summary>
        public static void SetKey(KeyCode key, bool isHeld) => Set(held, down, up, key, isHeld);
        /// <summary>Stand-in only: holds or releases a mouse button.</summary>
        public static void SetMouseButton(int button, bool isHeld) => Set(mouseHeld, mouseDown, mouseUp, button, isHeld);
        /// <summary>Stand-in only: sets an axis value, such as "Mouse X".</summary>
        public static void SetAxis(string axis, float value) => axes[axis] = value;

        static void Set<T>(HashSet<T> h, HashSet<T> d, HashSet<T> u, T k, bool on)
        {
            if (on && h.Add(k)) d.Add(k);
            if (!on && h.Remove(k)) u.Add(k);
        }

        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        public static bool GetMouseButton(int b) => mouseHeld.Contains(b);
        public static bool GetMouseButtonDown(int b) => mouseDown.Contains(b);
        public static bool GetMouseButtonUp(int b) => mouseUp.Contains(b);
        /// <summary>
        /// An axis never set reads 0 and a set value stays until set again; Unity throws for an
        /// axis its input settings do not define, and its mouse axes give only the current frame's
        /// movement.
        /// </summary>
        public static float GetAxis(string axis) => axes.TryGetValue(axis, out float v) ? v : 0f;
        public static bool anyKey => held.Count + mouseHeld.Count > 0;
        public static bool anyKeyDown => down.Count + mouseDown.Count > 0;

        internal static void EndOfFrame() { down.Clear(); up.Clear(); mouseDown.Clear(); mouseUp.Clear(); }
        internal static void Clear() { EndOfFrame(); held.Clear(); mouseHeld.Clear(); axes.Clear(); }
    }

    public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, Android }

    public static class Application
    {
        /// <summary>Settable in the stand-in so the Android branches can be run.</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int loadedLevel => SceneManager.GetActiveScene().buildIndex;
        public static void LoadLevel(int index) => SceneManager.Load(null, index);
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Draws nothing; in Unity the ray shows in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
