// Stand-in for the Unity player itself: the frame loop and lifecycle messages (EngineHost, the host's handle),
// and the small engine services the scripts call: Time, Debug, Application, PlayerPrefs (kept in a file),
// SceneManager (scenes are builders the host registers), GUI (buttons the host clicks by label), Input, Camera, Gizmos.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        // where every printed line goes (sounds, texts, logs, scene loads...)
        public static Action<string> Output = Console.WriteLine;
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static Vector2 ScreenSize = new Vector2(1920, 1080);
        // the label of the OnGUI button the host clicks; GUI.Button clears it when it draws that button
        public static string PendingClick;
        // the GUI point (from the top-left, y down) the host touches; GUI.Button clears it when its rectangle holds it
        public static Vector2? PendingTouch;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static bool loading, inFrame;
        internal static string activeScene = "", pendingScene;
        static readonly List<(Object obj, float at)> toDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        public static void Print(string line) => Output?.Invoke(line);

        // marks a GameObject as an asset (a prefab): kept out of the scene, only cloned
        public static GameObject Asset(GameObject go) { go.isAsset = true; version++; return go; }

        public static IEnumerable<GameObject> SceneObjects => objects.Where(o => o.InScene).ToList();
        // the components of the live objects, worked out again only after the hierarchy changed
        public static List<T> FindAll<T>() where T : Component
        {
            if (liveVersion != version)
            {
                live.Clear();
                liveVersion = version;
            }
            if (!live.TryGetValue(typeof(T), out var list))
                live[typeof(T)] = list = objects.Where(o => o.Live).SelectMany(o => o.components.OfType<T>()).ToList();
            return (List<T>)list;
        }
        internal static int version;
        static int liveVersion = -1;
        static readonly Dictionary<Type, object> live = new Dictionary<Type, object>();

        public static void LoadScene(string name)
        {
            if (!Scenes.TryGetValue(name, out var build))
            {
                Print($"scene: '{name}' couldn't be loaded, it is not in the build");
                return;
            }
            foreach (var go in objects.ToList()) if (go.Live) Deactivate(go);
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear();
            version++;
            toDestroy.Clear();
            DG.Tweening.DOTween.KillAll();
            activeScene = name;
            pendingScene = null;
            Print($"scene: {name}");
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (var go in objects.ToList()) if (go.Live) Activate(go);
        }

        public static void Frame()
        {
            inFrame = true;
            // Every frame lasts a fixed 0.02 seconds here, where Unity measures each real frame;
            // at timeScale 0.5, deltaTime is 0.01 and time gains 0.01 per frame.
            Time.unscaledDeltaTime = 0.02f;
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            foreach (var b in Behaviours())
                if (!b.started && b.enabled && b.gameObject.Live) { b.started = true; Send(b, "Start"); }
            Physics2D.Simulate(Time.deltaTime);
            foreach (var b in Behaviours())
                if (b.started && b.enabled && b.gameObject.Live) Send(b, "Update");
            foreach (var m in Behaviours().OfType<MonoBehaviour>())
                foreach (var co in m.coroutines.ToList())
                    if (!co.done && m.gameObject.Live && Time.frameCount >= co.readyFrame && Time.time >= co.waitUntil) Step(m, co);
            foreach (var b in Behaviours())
                if (b.enabled && b.gameObject.Live) Guard(() => b.EngineTick(Time.deltaTime));
            DG.Tweening.DOTween.Tick(Time.deltaTime);
            foreach (var b in Behaviours())
                if (b.started && b.enabled && b.gameObject.Live) Send(b, "LateUpdate");
            // OnGUI is sent once per frame here, while Unity calls it several times a frame, once
            // for each GUI event.
            foreach (var b in Behaviours())
                if (b.started && b.enabled && b.gameObject.Live) Send(b, "OnGUI");
            foreach (var d in toDestroy.Where(d => d.at <= Time.time).ToList())
            {
                toDestroy.Remove(d);
                DestroyNow(d.obj);
            }
            inFrame = false;
            if (pendingScene != null) LoadScene(pendingScene);
        }

        static List<Behaviour> Behaviours() => FindAll<Behaviour>();

        internal static List<(GameObject go, bool live)> Snapshot(GameObject root)
        {
            var list = new List<(GameObject, bool)>();
            void Walk(Transform t) { list.Add((t.gameObject, t.gameObject.Live)); foreach (var c in t.children) Walk(c); }
            Walk(root.transform);
            return list;
        }

        internal static void Propagate(List<(GameObject go, bool live)> before)
        {
            version++;
            if (loading) return;
            foreach (var (go, was) in before)
            {
                bool now = go.Live;
                if (now && !was) Activate(go);
                else if (was && !now) Deactivate(go);
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToList()) Activate(b);
        }

        internal static void Activate(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.onEnabled && b.gameObject.Live) { b.onEnabled = true; Send(b, "OnEnable"); }
        }

        static void Deactivate(GameObject go)
        {
            foreach (var b in go.components.OfType<Behaviour>().ToList())
            {
                if (b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
                if (b is MonoBehaviour m) m.StopAllCoroutines();
            }
        }

        // calls a message method (public or private, also a base class's) the way Unity does
        internal static void Send(Behaviour b, string message, params object[] args)
        {
            var type = b.GetType();
            if (!methods.TryGetValue((type, message, args.Length), out var mi))
            {
                for (var t = type; mi == null && t != null && t != typeof(Behaviour); t = t.BaseType)
                    mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                methods[(type, message, args.Length)] = mi;
            }
            if (mi == null) return;
            Guard(() =>
            {
                var r = mi.Invoke(b, args);
                if (r is IEnumerator e && b is MonoBehaviour m) m.StartCoroutine(e);
            });
        }

        // an exception in a script is printed and the frame goes on, as in Unity
        public static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                var at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
                Print($"exception: {e.GetType().Name}: {e.Message} {at}");
            }
        }

        internal static void Step(MonoBehaviour m, Coroutine co)
        {
            Guard(() =>
            {
                while (co.stack.Count > 0)
                {
                    var e = co.stack.Peek();
                    if (!e.MoveNext()) { co.stack.Pop(); continue; }
                    co.readyFrame = Time.frameCount + 1;
                    co.waitUntil = 0;
                    // Only WaitForSeconds waits for time. Any other yielded value resumes next
                    // frame, including a Coroutine from StartCoroutine, which Unity would wait on
                    // until it finishes.
                    if (e.Current is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                    else if (e.Current is IEnumerator inner) { co.stack.Push(inner); continue; }
                    return;
                }
                co.done = true;
                m.coroutines.Remove(co);
            });
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            toDestroy.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var before = Snapshot(go);
                foreach (var (g, live) in before)
                {
                    if (live) Deactivate(g);
                    foreach (var b in g.components.OfType<Behaviour>().ToList()) if (b.awoken) Send(b, "OnDestroy");
                }
                go.transform.parent?.children.Remove(go.transform);
                foreach (var (g, _) in before)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                    objects.Remove(g);
                    version++;
                }
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
                    if (b.awoken) Send(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                version++;
            }
        }
    }

    public sealed class Time
    {
        public static float time, deltaTime, unscaledDeltaTime;
        public static float timeScale = 1;
        public static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Print($"log: {message}");
        // editor-only lines in the scene view: nothing to draw here
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Gizmos
    {
        // editor-only drawing: nothing to draw here
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// Both only print a line, so no page opens and the program keeps running, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Print($"url: {url}");
        public static void Quit() => EngineHost.Print("quit");
    }

    public static class Input
    {
        /// <summary>
        /// Reads the host's Axes value with no smoothing, and an unknown name gives 0, unlike
        /// Unity, which throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => EngineHost.Axes.TryGetValue(axisName, out var v) ? v : 0;
    }

    public static class GUI
    {
        public static void Box(Rect position, string text) { }
        /// <summary>
        /// Clicks come from the host's touch point inside the rectangle, or its pending label
        /// starting the text, not from the mouse; "Play" matches a button labelled "Play again".
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            bool touched = EngineHost.PendingTouch is Vector2 p && position.Contains(p);
            if (!touched && (EngineHost.PendingClick == null || !text.StartsWith(EngineHost.PendingClick))) return false;
            EngineHost.PendingClick = null;
            EngineHost.PendingTouch = null;
            EngineHost.Print($"click: {text}");
            return true;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The default is 10 here, where a new Unity camera has 5.
        /// </summary>
        public float orthographicSize = 10;
        public static Camera main => EngineHost.FindAll<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        /// <summary>
        /// Treats the camera as orthographic and unrotated, ignores p.z and gives z 0; on 1920x1080
        /// with size 10, p (1920, 540) lands 17.78 right of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector2 s = EngineHost.ScreenSize;
            float h = orthographicSize, w = h * s.x / s.y;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / s.x - 0.5f) * 2 * w, c.y + (p.y / s.y - 0.5f) * 2 * h, 0);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        /// <summary>
        /// Keys are stored one per line, tab-separated, in a text file, where Unity uses the
        /// platform's own store.
        /// </summary>
        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") is string p && p.Length > 0 ? p
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Daifu", "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('\t');
                        if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
                    }
                return values;
            }
        }
        // drops what is in memory, so the next read comes from the file again
        public static void Reload() { values = null; }
        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "\t" + kv.Value));
        }
        static string Get(string key) => Values.TryGetValue(key, out var v) ? v : null;
        public static int GetInt(string key, int defaultValue = 0) => Get(key) is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Get(key) is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        /// <summary>
        /// Each SetInt, SetFloat and DeleteAll rewrites the file at once, where Unity writes on
        /// quit or on Save.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = EngineHost.activeScene };
        // Unity loads at the end of the frame
        public static void LoadScene(string sceneName)
        {
            if (EngineHost.inFrame) EngineHost.pendingScene = sceneName;
            else EngineHost.LoadScene(sceneName);
        }
    }
}
