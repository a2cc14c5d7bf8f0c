// Stand-in for the Unity engine (a host that is not rebuilt): the frame loop, waking, destroying,
// prefabs and Instantiate, coroutines and timers, async continuations, and the host-facing calls.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Host-facing: builds, runs and resets the game world.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static long nextOrder;
        static List<(MonoBehaviour owner, float at, Action action)> timers = new List<(MonoBehaviour, float, Action)>();
        static List<Component> pendingWake = new List<Component>();
        static List<Object> pendingDestroy = new List<Object>();
        static bool building;
        static FrameContext context = new FrameContext();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double pacedFrom;
        static long pacedFrames;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> Live() => objects.Where(go => !go.destroyed && !go.prefab).ToList();

        /// <summary>Forgets every object and all engine state, as a fresh start (for tests).</summary>
        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            coroutines = new List<Coroutine>();
            timers.Clear();
            pendingWake.Clear();
            pendingDestroy.Clear();
            context = new FrameContext();
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            SceneManager.Reset();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Application.Reset();
            pacedFrames = 0;
            pacedFrom = clock.Elapsed.TotalMilliseconds;
        }

        /// <summary>Runs a scene builder; the objects it creates wake after it returns.</summary>
        public static void Build(string sceneName, Action builder)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            SceneManager.active = sceneName;
            building = true;
            try { builder(); }
            finally { building = false; }
            WakePending();
        }

        /// <summary>Takes a built object out of the scene: it is never woken, updated or unloaded.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.prefab = true;
                pendingWake.RemoveAll(c => c.gameObject == t.gameObject);
                behaviours.RemoveAll(b => b.gameObject == t.gameObject);
            }
            return go;
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void RunSeconds(float seconds) => RunFrames((int)Math.Round(seconds * 60));

        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Pace();
            Time.Step();
            WakePending();
            foreach (var b in Ready())
                if (!b.started) { b.started = true; Send(b, "Start"); }
            Physics.Step();
            foreach (var b in Ready()) if (b.started) Send(b, "Update");
            RunCoroutines();
            foreach (var timer in timers.Where(t => Time.time >= t.at).ToList())
            {
                timers.Remove(timer);
                if (timer.owner is null || Object.Alive(timer.owner)) timer.action();
            }
            foreach (var b in Ready()) if (b.started) Send(b, "LateUpdate");
            context.Drain();
            foreach (var obj in pendingDestroy.ToList()) DestroyNow(obj);
            pendingDestroy.Clear();
            SceneManager.EndOfFrame();
            Input.EndFrame();
        }

        static void Pace()
        {
            pacedFrames++;
            double due = pacedFrom + pacedFrames * 1000.0 / 60;
            double now = clock.Elapsed.TotalMilliseconds;
            if (due > now) Thread.Sleep(TimeSpan.FromMilliseconds(due - now));
            else if (now - due > 100) { pacedFrom = now; pacedFrames = 0; }
        }

        static List<MonoBehaviour> Ready() => behaviours.Where(b => b.awoken && b.enabled && b.gameObject.activeInHierarchy).ToList();

        internal static void Send(MonoBehaviour target, string method, params object[] args)
        {
            if (!Object.Alive(target)) return;
            var key = (target.GetType(), method + args.Length);
            if (!methods.TryGetValue(key, out var info))
            {
                for (var type = target.GetType(); info == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    info = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == method && m.GetParameters().Length == args.Length);
                methods[key] = info;
            }
            if (info == null) return;
            try { info.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Added(Component c)
        {
            if (c.gameObject.prefab) return;
            if (building) pendingWake.Add(c);
            else Wake(c);
        }

        static void WakePending()
        {
            var list = pendingWake.OrderBy(c => c.order).ToList();
            pendingWake.Clear();
            foreach (var c in list) Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.awoken || c.destroyed || c.gameObject.prefab || !c.gameObject.activeInHierarchy) return;
            c.awoken = true;
            if (c is not MonoBehaviour b) return;
            Send(b, "Awake");
            if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (building || go.prefab) return;
            bool Affected(GameObject g)
            {
                for (var t = g.transform; t != go.transform; t = t.parent)
                    if (!t.gameObject.activeSelf) return false;
                return true;
            }
            var all = go.GetComponentsInChildren<Component>(true).Where(c => Affected(c.gameObject)).OrderBy(c => c.order).ToList();
            foreach (var c in all)
            {
                if (nowActive) { if (!c.awoken) Wake(c); else if (c is MonoBehaviour b && b.enabled) Send(b, "OnEnable"); }
                else if (c is MonoBehaviour b && c.awoken)
                {
                    if (b.enabled) Send(b, "OnDisable");
                    b.StopAllCoroutines();
                }
            }
        }

        internal static void AddTimer(MonoBehaviour owner, float delay, Action action) => timers.Add((owner, Time.time + delay, action));

        internal static void Advance(Coroutine c)
        {
            c.frame = Time.frameCount;
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { c.done = true; Debug.LogException(e); return; }
            // Only WaitForSeconds delays the next step in this stub. Any other yielded value,
            // including a nested Coroutine, resumes on the next frame, whereas Unity waits for a
            // yielded Coroutine to finish.
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        static void RunCoroutines()
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || !Object.Alive(c.owner) || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.frame != Time.frameCount && Time.time >= c.resumeAt) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (!Object.Alive(obj)) return;
            if (delay > 0) AddTimer(null, delay, () => DestroyNow(obj));
            else pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is Component c && c is not Transform) { DestroyComponent(c); return; }
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            foreach (Transform child in go.transform) DestroyNow(child.gameObject);
            foreach (var comp in go.components.ToList()) DestroyComponent(comp);
            go.transform.parent?.children.Remove(go.transform);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b && c.awoken)
            {
                if (b.enabled && b.gameObject.activeInHierarchy) Send(b, "OnDisable");
                Send(b, "OnDestroy");
                b.StopAllCoroutines();
            }
            c.destroyed = true;
            if (c is Transform) return;
            c.gameObject.components.Remove(c);
            if (c is MonoBehaviour mb) behaviours.Remove(mb);
        }

        /// <summary>Serialized kinds that the engine fills in when a component is deserialized.</summary>
        internal static void FillDefaults(Component c)
        {
            if (c.GetType().Assembly == typeof(Engine).Assembly) return;
            foreach (var f in Serialized(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                var t = f.FieldType;
                // Only strings, arrays, UnityEvents, Gradients, AnimationCurves and generic Lists
                // are filled. A field of a custom Serializable class stays null here, whereas
                // Unity's serializer creates an instance for it.
                if (t == typeof(string)) f.SetValue(c, "");
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (typeof(UnityEventBase).IsAssignableFrom(t) || t == typeof(Gradient) || t == typeof(AnimationCurve)
                         || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (; type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (type.Assembly == typeof(Engine).Assembly || (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute))) || f.IsDefined(typeof(SerializeField)))
                        yield return f;
        }

        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position ?? source.transform.position;
            copy.transform.rotation = rotation ?? source.transform.rotation;
            object Remap(object v) => v is not null && map.TryGetValue(v, out var m) ? m : v;
            foreach (var (from, to) in map.Where(p => p.Key is Component && p.Key is not Transform).Select(p => ((Component)p.Key, (Component)p.Value)))
            {
                if (from is Behaviour b) ((Behaviour)to).SetEnabledQuietly(b.enabled);
                foreach (var f in Serialized(from.GetType()))
                {
                    object v = f.GetValue(from);
                    if (v is UnityEventBase e) v = e.CloneWith(Remap);
                    else if (v is Array a)
                    {
                        var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i)), i);
                        v = na;
                    }
                    else if (v is IDictionary dict)
                    {
                        var nd = (IDictionary)Activator.CreateInstance(v.GetType());
                        // Dictionary entries are copied into a new instance of the same type, with
                        // keys and values not remapped. Unity does not serialize dictionaries, so
                        // its copy keeps only what the field initializer builds.
                        foreach (DictionaryEntry entry in dict) nd[entry.Key] = entry.Value;
                        v = nd;
                    }
                    else if (v is IList list && v.GetType().IsGenericType)
                    {
                        var nl = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var item in list) nl.Add(Remap(item));
                        v = nl;
                    }
                    else v = Remap(v);
                    f.SetValue(to, v);
                }
            }
            foreach (var c in map.Values.OfType<Component>().OrderBy(c => c.order)) Added(c);
            return (T)Remap(original);
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            foreach (var c in source.components.Where(c => c is not Transform))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(nc);
                nc.order = c.order;
                map[c] = nc;
            }
            foreach (Transform child in source.transform) CopyTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        sealed class FrameContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback call, object state)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;

            public void Drain()
            {
                for (int n = queue.Count; n > 0 && queue.TryDequeue(out var work); n--)
                {
                    try { work.call(work.state); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Step()
        {
            frameCount++;
            // Each frame moves time on by exactly one sixtieth of a second, however much real time
            // passed, so deltaTime is always 1/60 times timeScale. In Unity it is the measured
            // length of the frame.
            unscaledDeltaTime = 1f / 60f;
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = 0;
            timeScale = 1;
            frameCount = 0;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        /// <summary>
        /// The context object is ignored here and in the LogError overload. Unity uses it to link
        /// the message to that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogError(object message, Object context) => Write(message, LogType.Error);
        public static void LogException(Exception exception) => Write(exception, LogType.Exception);
        /// <summary>
        /// Draws nothing in this stub. Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        static void Write(object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Log(text, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event Action quitting;
        /// <summary>
        /// Only raises quitting, and the frame loop goes on running, unlike Unity, which shuts the
        /// player down.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
        /// <summary>
        /// The stack trace handed to listeners is always empty here, where Unity passes the trace
        /// of the logged call.
        /// </summary>
        internal static void Log(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);
        internal static void Reset() { logMessageReceived = null; quitting = null; }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        /// <summary>
        /// NextDouble never returns 1, so the result never reaches maxInclusive, unlike Unity,
        /// whose float Range can return the maximum.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        /// <summary>
        /// These only store the values, while Unity also locks and hides the system cursor.
        /// </summary>
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, LeftShift,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static Vector2 mouse;
        public static Vector2 mouseScrollDelta { get; private set; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool anyKeyDown => down.Count > 0;
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        /// <summary>
        /// Only "Jump" is mapped, to Space, and any other name gives false. Unity throws an
        /// ArgumentException for a button that is not set up in its input settings.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttonName == "Jump" && GetKeyDown(KeyCode.Space);
        /// <summary>
        /// Returns the raw value with no smoothing, while Unity's GetAxis eases toward the raw
        /// value over several frames.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);

        /// <summary>
        /// An unknown axis name gives 0 here, where Unity throws an ArgumentException.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axisName switch
        {
            "Horizontal" => Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow),
            "Vertical" => Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow),
            "Mouse X" => mouse.x,
            "Mouse Y" => mouse.y,
            _ => 0f
        };

        static float Axis(KeyCode a, KeyCode b) => held.Contains(a) || held.Contains(b) ? 1f : 0f;

        /// <summary>Host-facing: holds a key or mouse button (Mouse0 is the left button).</summary>
        public static void Hold(KeyCode key)
        {
            if (held.Add(key)) down.Add(key);
        }

        public static void Release(KeyCode key) => held.Remove(key);

        /// <summary>Host-facing: mouse motion and scrolling for the next frame.</summary>
        public static void MoveMouse(float dx, float dy) => mouse = new Vector2(dx, dy);
        public static void Scroll(float notches) => mouseScrollDelta = new Vector2(0, notches);

        internal static void EndFrame()
        {
            down.Clear();
            mouse = Vector2.zero;
            mouseScrollDelta = Vector2.zero;
        }

        internal static void Reset()
        {
            held.Clear();
            EndFrame();
        }
    }

    /// <summary>Kept in one file in the folder the program runs from, so saves outlast a run.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values => values ??= System.IO.File.Exists(FileName)
            ? System.IO.File.ReadAllLines(FileName).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            System.IO.File.Delete(FileName);
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Every Set rewrites the whole file at once, while Unity writes preferences to disk on
            // Save or when the application quits.
            System.IO.File.WriteAllLines(FileName, values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public sealed class AsyncOperation
    {
        internal string scene;
        internal int frame;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string active = "";
        static string pending;
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();

        /// <summary>Host-facing: the builder that makes a scene of that name.</summary>
        public static void Register(string sceneName, Action builder) => builders[sceneName] = builder;

        public static Scene GetActiveScene() => new Scene { name = active };

        public static void LoadScene(string sceneName)
        {
            if (Known(sceneName)) pending = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Known(sceneName)) return null;
            var op = new AsyncOperation { scene = sceneName, frame = Time.frameCount };
            operations.Add(op);
            return op;
        }

        static bool Known(string sceneName)
        {
            if (builders.ContainsKey(sceneName)) return true;
            Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
            return false;
        }

        internal static void EndOfFrame()
        {
            foreach (var op in operations.Where(o => o.frame < Time.frameCount).ToList())
            {
                // An asynchronous load reaches 0.9 and, when activation is allowed, completes at
                // the end of the first frame after it was requested. Unity spends as many frames
                // as the loading takes.
                op.progress = Math.Max(op.progress, 0.9f);
                if (!op.allowSceneActivation) continue;
                operations.Remove(op);
                Switch(op.scene);
                op.progress = 1;
                op.isDone = true;
            }
            if (pending == null) return;
            var name = pending;
            pending = null;
            Switch(name);
        }

        static void Switch(string sceneName)
        {
            foreach (var go in Engine.Live().Where(go => go.transform.parent is null && !go.keep)) Engine.DestroyNow(go);
            Engine.Build(sceneName, builders[sceneName]);
        }

        internal static void Reset()
        {
            active = "";
            pending = null;
            builders.Clear();
            operations.Clear();
        }
    }
}
