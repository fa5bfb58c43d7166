// Stand-in for the Unity engine's player loop and runtime services (Time, Input, Application, Debug, PlayerPrefs, Resources): not the engine; Host is what a host program calls to play a scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        public static List<string> logs = new List<string>();
        public static List<string> errors = new List<string>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // 场景开始前：清空一切，运行 [RuntimeInitializeOnLoadMethod(BeforeSceneLoad)] 的方法
        public static void Reset()
        {
            foreach (var g in GameObject.all.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            GameObject.all.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            resources.Clear();
            logs.Clear();
            errors.Clear();
            PlayerPrefs.DeleteAll();
            Application.openedUrls.Clear();
            Application.quitRequested = false;
            AudioSource.played.Clear();
            AndroidJavaObject.calls.Clear();
            AndroidJavaObject.answers.Clear();
            TJReYunAPI.reports.Clear();
            VELMENEX.IAP.Api.orders.Clear();
            Random.rng = new System.Random(1);
            Input.Clear();
            Time.frameCount = 0;
            Physics2D.Clear();
            DG.Tweening.DOTween.Clear();
            foreach (var m in typeof(Host).Assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
                if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null) m.Invoke(null, null);
        }

        public static void Register(string path, Object asset) => resources[path] = asset;
        public static void Press(KeyCode key) => Input.Press(key);
        public static void Release(KeyCode key) => Input.Release(key);

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                for (var fresh = Behaviours(false); fresh.Count > 0; fresh = Behaviours(false))
                    foreach (var mb in fresh) { mb.started = true; Call(mb, "Start", null); }
                // Unity may run FixedUpdate and the physics step zero, one or several times per
                // rendered frame, but here each frame of Step runs them exactly once, after Start
                // and before Update.
                foreach (var mb in Behaviours()) Call(mb, "FixedUpdate", null);
                Physics2D.Step(Time.fixedDeltaTime);
                foreach (var mb in Behaviours()) Call(mb, "Update", null);
                foreach (var co in coroutines.ToArray()) if (Ready(co)) Advance(co);
                coroutines.RemoveAll(co => co.done);
                DG.Tweening.DOTween.Step(Time.deltaTime);
                foreach (var mb in Behaviours()) Call(mb, "LateUpdate", null);
                Input.EndFrame();
                Time.frameCount++;
                foreach (var d in destroyQueue.ToArray())
                    if (d.time <= Time.time + 0.0001f) { destroyQueue.Remove(d); DestroyNow(d.obj); }
            }
        }

        static List<MonoBehaviour> Behaviours(bool started = true)
        {
            var list = new List<MonoBehaviour>();
            foreach (var g in GameObject.all.ToArray())
                if (g.activeInHierarchy)
                    foreach (var c in g.components)
                        if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed && mb.awoken && mb.started == started) list.Add(mb);
            return list;
        }

        static bool Ready(Coroutine co)
        {
            if (co.done) return false;
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; return false; }
            if (co.waitOp != null) return co.waitOp.isDone;
            if (co.waitCo != null) return co.waitCo.done;
            return Time.frameCount >= co.resumeFrame && Time.time + 0.0001f >= co.resumeTime;
        }

        internal static void Advance(Coroutine co)
        {
            co.waitOp = null;
            co.waitCo = null;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more) { co.done = true; return; }
            co.resumeFrame = Time.frameCount + 1;
            co.resumeTime = 0;
            switch (co.routine.Current)
            {
                case WaitForSeconds w: co.resumeTime = Time.time + w.seconds; co.resumeFrame = Time.frameCount; break;
                case AsyncOperation op: co.waitOp = op; break;
                case Coroutine c: co.waitCo = c; break;
                case IEnumerator e: co.waitCo = co.owner.StartCoroutine(e); break;
            }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake", null);
            if (mb.enabled && !mb.destroyed) Call(mb, "OnEnable", null);
        }

        internal static HashSet<MonoBehaviour> ActiveBehaviours(GameObject g) =>
            new HashSet<MonoBehaviour>(g.GetComponentsInChildren<MonoBehaviour>(true).Where(mb => mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy));

        internal static void Activation(GameObject g, HashSet<MonoBehaviour> before)
        {
            foreach (var mb in g.GetComponentsInChildren<MonoBehaviour>(true))
            {
                bool active = mb.gameObject.activeInHierarchy;
                if (active && !mb.awoken) Wake(mb);
                else if (active && mb.enabled && !before.Contains(mb)) Call(mb, "OnEnable", null);
                else if (!active && before.Contains(mb))
                {
                    Call(mb, "OnDisable", null);
                    mb.StopAllCoroutines();
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (var child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in g.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                g.destroyed = g.transform.destroyed = true;
                GameObject.all.Remove(g);
                g.transform.parent?.children.Remove(g.transform);
                return;
            }
            if (obj is Transform t && !t.gameObject.destroyed) { DestroyNow(t.gameObject); return; }
            if (obj is MonoBehaviour mb && mb.awoken)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable", null);
                Call(mb, "OnDestroy", null);
                mb.StopAllCoroutines();
            }
            obj.destroyed = true;
            if (obj is Component comp && !(obj is Transform)) comp.gameObject.components.Remove(comp);
        }

        // 按名字调用脚本的方法（含私有方法），0 或 1 个参数
        internal static bool Call(MonoBehaviour mb, string name, object arg)
        {
            var type = mb.GetType();
            if (!methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                        .OrderBy(x => x.GetParameters().Length == (arg == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
                methods[(type, name)] = m;
            }
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg == null || ps[0].ParameterType.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, ps[0].ParameterType) };
            try
            {
                if (m.Invoke(mb, args) is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            return true;
        }

        internal static void LogException(Exception e)
        {
            errors.Add(e.ToString());
            Console.Error.WriteLine(e);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Unity measures deltaTime from the real frame interval, but here it is fixed, and time is
        /// derived from frameCount, so game time moves only when Host.Step runs frames: 50 steps
        /// make one second.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static int frameCount { get; internal set; }
        public static float time => frameCount * 0.02f;
    }

    public enum KeyCode
    {
        Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// Unity's axes come from the input manager, take other keys too and ease toward their
        /// target, but here only the arrow keys count and the value is -1, 0 or 1 at once; any name
        /// other than "Horizontal" reads the up and down arrows.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Horizontal"
            ? (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0)
            : (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
        internal static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
        internal static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Clear() { held.Clear(); EndFrame(); }
    }

    public enum RuntimePlatform { WindowsEditor = 7, Android = 11 }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
        public static string identifier { get; set; } = "com.velmenex.catmario";
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "catmario");
        public static List<string> openedUrls = new List<string>();
        public static bool quitRequested;
        /// <summary>
        /// Unity's OpenURL opens the address in a browser, but this stub only records it in
        /// openedUrls and logs it.
        /// </summary>
        public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Unity's Quit closes the player, but this stub only sets quitRequested and logs, so the
        /// host loop keeps running.
        /// </summary>
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
    }

    public static class Debug
    {
        public static void Log(object message) { var s = message?.ToString() ?? "Null"; Host.logs.Add(s); Console.WriteLine(s); }
        /// <summary>
        /// Unity files this message as an error, but here it is a plain log line and does not reach
        /// Host.errors.
        /// </summary>
        public static void LogError(object message) => Log(message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0) { }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity's PlayerPrefs persist to disk between runs, but these live only in memory and
        /// Host.Reset clears them.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Resources
    {
        /// <summary>
        /// Unity loads from the project's Resources folders, but here only assets passed to
        /// Host.Register can be found; any other path gives null.
        /// </summary>
        public static Object Load(string path) => Host.resources.TryGetValue(path, out var o) ? o : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
    }

    public static class Screen
    {
        /// <summary>
        /// Unity's Screen size is read-only and comes from the display, but here it has settable
        /// fields, and Camera.ScreenToWorldPoint uses them.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}
