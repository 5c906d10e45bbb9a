// Stand-in for Unity's player loop (not a Unity API): Engine runs frames (Start, Update, coroutines, Invoke
// timers, LateUpdate, OnGUI), keeps time and input, loads scenes through SceneLoader, records GUI controls
// and holds the settings (data folder, Resources folder, platform, screen size).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>One control drawn in the last OnGUI pass; Rect is in GUI coordinates (origin top-left).</summary>
    public class GuiControl
    {
        public string Text;
        public Rect Rect;
        public string Kind;
        public string Owner;
        public bool Enabled = true;
        public override string ToString() { return Kind + " '" + Text + "' " + Rect + " (" + Owner + ")"; }
    }

    public static class Engine
    {
        // ---- settings ----
        public static float FrameTime = 0.1f;
        public static int ScreenWidth = 640, ScreenHeight = 1136;
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        static string dataPath;
        public static string DataPath
        {
            get
            {
                if (dataPath == null)
                    dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") is string e && e != ""
                        ? e : Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; PlayerPrefs.Forget(); }
        }

        // ---- hooks and records ----
        public static Action<string> SceneLoader;
        /// <summary>Set by the start: while it answers true, a frame takes its real length (a thread of the game, such as a download, needs the time).</summary>
        public static Func<bool> RealTimeFrame;
        public static readonly List<string> Log = new List<string>();
        public static List<GuiControl> LastGuiControls = new List<GuiControl>();
        /// <summary>What Physics.Raycast hits (sprites and colliders are not simulated); null = nothing.</summary>
        public static Transform RaycastTarget;
        /// <summary>Fingers held on the screen at once (multi-touch): where each is and what a ray from there hits.</summary>
        public static readonly List<(Vector2 pos, Transform hit)> Fingers = new List<(Vector2, Transform)>();
        static string keyboardText;
        /// <summary>Text the next (and the open) TouchScreenKeyboard holds.</summary>
        public static string KeyboardText
        {
            get { return keyboardText; }
            set { keyboardText = value; if (value != null && TouchScreenKeyboard.current != null) TouchScreenKeyboard.current.text = value; }
        }
        public static void CloseKeyboard() { if (TouchScreenKeyboard.current != null) TouchScreenKeyboard.current.active = false; }
        /// <summary>Value the next GUI.TextField returns (once).</summary>
        public static void SetTextField(string text) { nextTextField = text; }

        // ---- state ----
        internal static readonly List<GameObject> world = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        class Timer { public Object owner; public double due; public int frame; public Action act; }
        static readonly List<Timer> timers = new List<Timer>();
        class Load { public string name; public bool additive; public AsyncOperation op; }
        static readonly List<Load> loads = new List<Load>();
        internal static double time, realTime;
        internal static float timeScale = 1f;
        internal static int frameCount;
        internal static string levelName = "";
        internal static Vector3 mouse;
        internal static bool held, down, up;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static List<GuiControl> guiNow = new List<GuiControl>();
        internal static string guiOwner = "";
        internal static bool clickUsed;
        internal static string nextTextField;

        // ---- the loop ----
        public static void Step()
        {
            var snap = behaviours.ToArray();
            foreach (var b in snap)
                if (!b.started && b.awoken && b.enabled && Live(b))
                {
                    b.started = true;
                    if (Call(b, "Start", new object[0]) is IEnumerator e) StartRoutine(b, e, "Start");
                }
            foreach (var b in snap) if (b.started && b.enabled && Live(b)) Call(b, "Update", new object[0]);
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!Live(c.owner)) { c.done = true; continue; }
                if (c.Ready()) c.Advance();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var t in timers.ToArray())
            {
                // Timers stand in for Invoke; a timer is skipped while its owner has been
                // destroyed, and it is dropped either way once due.
                if (frameCount <= t.frame || time + 1e-6 < t.due) continue;
                timers.Remove(t);
                if (!t.owner.destroyed) t.act();
            }
            foreach (var b in snap) if (b.started && b.enabled && Live(b)) Call(b, "LateUpdate", new object[0]);
            GuiPass(snap);
            while (loads.Count > 0)
            {
                var l = loads[0];
                loads.RemoveAt(0);
                DoLoad(l);
            }
            down = up = false;
            keysDown.Clear();
            // Game time moves a fixed FrameTime times timeScale each frame, unlike Unity, which
            // measures the real length of each frame. realTime likewise grows by FrameTime, and
            // only the optional sleep below makes a frame take wall-clock time.
            time += FrameTime * timeScale;
            realTime += FrameTime;
            frameCount++;
            behaviours.RemoveAll(b => b.destroyed);
            if (RealTimeFrame != null && RealTimeFrame()) System.Threading.Thread.Sleep((int)(FrameTime * 1000));
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (cond()) return true;
                Step();
            }
            return cond();
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && !ReferenceEquals(b.gameObject, null) && b.gameObject.activeInHierarchy; }

        /// <summary>
        /// OnGUI runs once per frame for each behaviour, unlike Unity, which calls it several times
        /// a frame: at least a layout and a repaint pass, plus one call for each input event.
        /// </summary>
        static void GuiPass(MonoBehaviour[] snap)
        {
            guiNow = new List<GuiControl>();
            clickUsed = false;
            foreach (var b in snap)
            {
                if (!b.started || !b.enabled || !Live(b) || FindMethod(b.GetType(), "OnGUI", 0) == null) continue;
                GUI.BeginPass();
                guiOwner = b.GetType().Name;
                Call(b, "OnGUI", new object[0]);
            }
            LastGuiControls = guiNow;
        }

        public static void Reset()
        {
            foreach (var go in world.ToArray()) go.DestroyNow();
            world.Clear(); behaviours.Clear(); coroutines.Clear(); timers.Clear(); loads.Clear();
            held = down = up = false; mouse = Vector3.zero; keysDown.Clear();
            LastGuiControls = new List<GuiControl>(); guiNow = new List<GuiControl>(); nextTextField = null;
            lock (Log) Log.Clear();
            time = realTime = 0; timeScale = 1f; frameCount = 0;
            levelName = ""; RaycastTarget = null; Fingers.Clear();
            keyboardText = null; TouchScreenKeyboard.current = null;
            PlayerPrefs.Forget();
            GUI.BeginPass();
            GUI.skin = null;
        }

        // ---- application events ----
        /// <summary>Leaving the app, as on a phone: focus goes and the app pauses, then OnApplicationQuit.</summary>
        public static void Quit()
        {
            Pause(true);
            foreach (var b in behaviours.ToArray()) if (!b.destroyed && b.awoken) Call(b, "OnApplicationQuit", new object[0]);
        }

        public static void Pause(bool paused)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.destroyed || !b.awoken) continue;
                Call(b, "OnApplicationPause", new object[] { paused });
                Call(b, "OnApplicationFocus", new object[] { !paused });
            }
        }

        // ---- input ----
        public static void MouseDown(float x, float y) { mouse = new Vector3(x, y, 0); held = true; down = true; }
        public static void MouseUp(float x, float y) { mouse = new Vector3(x, y, 0); held = false; up = true; }
        public static void MouseMove(float x, float y) { mouse = new Vector3(x, y, 0); }
        public static void ClickAt(float x, float y) { MouseDown(x, y); Step(); MouseUp(x, y); Step(); }
        public static void PressKey(KeyCode k) { keysDown.Add(k); }

        public static GuiControl FindGui(string text)
        {
            return Last(LastGuiControls, c => c.Text == text) ?? Last(LastGuiControls, c => c.Text != null && c.Text.Contains(text));
        }

        public static bool ClickGui(string text)
        {
            var c = Last(LastGuiControls, x => x.Kind == "Button" && x.Enabled && x.Text == text)
                 ?? Last(LastGuiControls, x => x.Kind == "Button" && x.Enabled && x.Text != null && x.Text.Contains(text));
            if (c == null) return false;
            ClickAt(c.Rect.x + c.Rect.width / 2, ScreenHeight - (c.Rect.y + c.Rect.height / 2));
            return true;
        }

        static GuiControl Last(List<GuiControl> list, Predicate<GuiControl> p)
        {
            for (int i = list.Count - 1; i >= 0; i--) if (p(list[i])) return list[i];
            return null;
        }

        internal static GuiControl RecordGui(string kind, string text, Rect r)
        {
            var c = new GuiControl { Kind = kind, Text = text, Rect = r, Owner = guiOwner, Enabled = GUI.enabled };
            guiNow.Add(c);
            return c;
        }

        // ---- objects and messages ----
        public static GameObject FindAny(string name)
        {
            foreach (var go in world) if (go.name == name) return go;
            return null;
        }

        /// <summary>The texts shown now: each GUIText, TextMesh and UI.Text with text on an active object, with its object's name.</summary>
        public static IEnumerable<string> ShownTexts()
        {
            foreach (var go in world.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                    {
                        string text = c.destroyed ? null : c is GUIText g && g.enabled ? g.text : c is TextMesh m ? m.text : c is UI.Text t && t.enabled ? t.text : null;
                        if (!string.IsNullOrEmpty(text)) yield return c.GetType().Name + " '" + text + "' (" + go.name + ")";
                    }
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Finds a method by name (any visibility, base classes too), preferring argc parameters, else 0 or 1.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methods.TryGetValue(key, out var found)) return found;
            MethodInfo best = null;
            const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && best == null; t = t.BaseType)
                foreach (var m in t.GetMethods(f))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argc) { best = m; break; }
                    if (n <= 1 && best == null) best = m;
                }
            methods[key] = best;
            return best;
        }

        internal static object[] Args(MethodInfo m, object[] args)
        {
            var ps = m.GetParameters();
            if (ps.Length == args.Length) return args;
            var a = new object[ps.Length];
            for (int i = 0; i < a.Length; i++)
                a[i] = i < args.Length ? args[i] : ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
            return a;
        }

        /// <summary>Calls a message on a behaviour; a missing method is ignored, an exception is logged.</summary>
        internal static object Call(MonoBehaviour target, string name, object[] args)
        {
            var m = FindMethod(target.GetType(), name, args.Length);
            if (m == null) return null;
            try { return m.Invoke(target, Args(m, args)); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!Live(owner))
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, methodName = name };
            c.stack.Push(routine);
            c.Advance();
            if (!c.done) coroutines.Add(c);
            return c;
        }

        internal static void AddTimer(Object owner, float delay, Action act)
        {
            timers.Add(new Timer { owner = owner, due = time + delay, frame = frameCount, act = act });
        }

        internal static void Write(string prefix, object message)
        {
            string line = prefix + (message == null ? "Null" : message.ToString());
            lock (Log) Log.Add(line);
            Console.Out.WriteLine(line);
        }

        // ---- scenes ----
        internal static AsyncOperation QueueLoad(string name, bool additive)
        {
            var op = new AsyncOperation();
            loads.Add(new Load { name = name, additive = additive, op = op });
            return op;
        }

        /// <summary>
        /// A load runs in one step at the end of the frame that asked for it. A non-additive load
        /// destroys every root object not kept on load, then SceneLoader builds the scene, so the
        /// AsyncOperation is done at once rather than progressing over frames as in Unity.
        /// </summary>
        static void DoLoad(Load l)
        {
            if (!l.additive)
            {
                foreach (var go in world.ToArray())
                    if (!go.destroyed && ReferenceEquals(go.transform.parent, null) && !go.keepOnLoad) go.DestroyNow();
                levelName = l.name;
            }
            try { SceneLoader?.Invoke(l.name); }
            catch (Exception e) { Debug.LogException(e); }
            l.op.progress = 1f;
            l.op.isDone = true;
        }
    }
}
