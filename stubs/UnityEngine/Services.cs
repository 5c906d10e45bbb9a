// Stand-in for Unity's static services: Input, Time, Screen, Application, SystemInfo, Debug, Random,
// PlayerPrefs (a file under Engine.DataPath), TouchScreenKeyboard, Resources and AssetBundle (files of
// this stand-in's own plain formats, see Assets).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319 }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }

    public sealed class Input
    {
        public static Vector3 mousePosition { get { return Engine.mouse; } }
        /// <summary>
        /// Only button 0 is ever reported, from Engine's single pointer, and other buttons always
        /// give false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && Engine.held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.up; }
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
        /// <summary>
        /// A held mouse counts as one touch when no fingers are tracked, unlike Unity, where
        /// touchCount does not include the mouse.
        /// </summary>
        public static int touchCount { get { return Engine.Fingers.Count > 0 ? Engine.Fingers.Count : Engine.held ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
            // fingerId is the index in the current list, not an id that follows a finger across
            // frames as in Unity.
            return new Touch { fingerId = index, position = Engine.Fingers.Count > 0 ? Engine.Fingers[index].pos : (Vector2)Engine.mouse };
        }
    }

    public sealed class Time
    {
        public static float deltaTime { get { return Engine.FrameTime * Engine.timeScale; } }
        public static float time { get { return (float)Engine.time; } }
        public static float realtimeSinceStartup { get { return (float)Engine.realTime; } }
        public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
    }

    public sealed class Screen
    {
        public static int width { get { return Engine.ScreenWidth; } }
        public static int height { get { return Engine.ScreenHeight; } }
    }

    public sealed class Application
    {
        public static string persistentDataPath { get { return Engine.DataPath; } }
        public static string dataPath { get { return Path.GetDirectoryName(Engine.ResourcesPath.TrimEnd('/', '\\')); } }
        public static RuntimePlatform platform { get { return Engine.Platform; } }
        public static string loadedLevelName { get { return Engine.levelName; } }
        /// <summary>The level is built at the end of the current frame (Engine.SceneLoader).</summary>
        public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.QueueLoad(levelName, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.QueueLoad(levelName, true); }
        /// <summary>
        /// The URL is only logged, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { Engine.Quit(); }
    }

    public sealed class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            // The identifier comes from an environment variable or a fixed text, unlike Unity,
            // which derives it from the device.
            get { var id = Environment.GetEnvironmentVariable("GAME_DEVICE_ID"); return string.IsNullOrEmpty(id) ? "stand-in-device" : id; }
        }
    }

    public sealed class Debug
    {
        public static void Log(object message) { Engine.Write("", message); }
        public static void LogWarning(object message) { Engine.Write("Warning: ", message); }
        public static void LogError(object message) { Engine.Write("Error: ", message); }
        public static void LogException(Exception exception) { Engine.Write("Error: ", exception); }
    }

    public sealed class Random
    {
        static System.Random rng = new System.Random();
        static int seedValue;
        public static int seed { get { return seedValue; } set { seedValue = value; rng = new System.Random(value); } }
        public static float value { get { return (float)rng.NextDouble(); } }
        /// <summary>Integer range: max excluded (min when max &lt;= min).</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        /// <summary>
        /// Max is never returned because NextDouble stays below 1, unlike Unity, whose float Range
        /// can return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }

    /// <summary>The on-screen keyboard: opened active with Engine.KeyboardText (if set) as its text.</summary>
    public sealed class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard current;
        public string text { get; set; }
        public bool active { get; set; }
        public static TouchScreenKeyboard Open(string text)
        {
            current = new TouchScreenKeyboard { text = Engine.KeyboardText ?? text, active = true };
            return current;
        }
    }

    /// <summary>Values kept in PlayerPrefs.txt under Engine.DataPath (JSON: key to "i:" or "s:" + value), rewritten on each change.</summary>
    public sealed class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static readonly object sync = new object();
        static string FilePath { get { return Path.Combine(Engine.DataPath, "PlayerPrefs.txt"); } }

        internal static void Forget() { lock (sync) data = null; }

        static Dictionary<string, string> D
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, string>();
                try { if (File.Exists(FilePath)) data = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? data; }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
                return data;
            }
        }

        static string Get(string key, string kind)
        {
            lock (sync) return key != null && D.TryGetValue(key, out var v) && v.StartsWith(kind) ? v.Substring(2) : null;
        }
        /// <summary>
        /// Every change is written to the file at once, unlike Unity, which keeps changes in memory
        /// until Save or quit.
        /// </summary>
        static void Put(string key, string value)
        {
            lock (sync) { D[key] = value; Save(); }
        }

        public static int GetInt(string key) { var v = Get(key, "i:"); return v == null ? 0 : int.Parse(v, CultureInfo.InvariantCulture); }
        public static void SetInt(string key, int value) { Put(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
        public static string GetString(string key) { return Get(key, "s:") ?? ""; }
        public static void SetString(string key, string value) { Put(key, "s:" + value); }
        public static void DeleteKey(string key) { lock (sync) { D.Remove(key); Save(); } }
        public static void Save() { lock (sync) File.WriteAllText(FilePath, JsonSerializer.Serialize(D, new JsonSerializerOptions { WriteIndented = true })); }
    }

    public class TextAsset : Object
    {
        byte[] content = new byte[0];
        TextAsset() { }
        internal TextAsset(byte[] bytes, string name) { content = bytes; this.name = name; }
        public string text { get { return Encoding.UTF8.GetString(content); } }
    }

    public static class Resources
    {
        /// <summary>ScriptableObject: &lt;path&gt;.asset (JSON of public fields) or null; TextAsset: &lt;path&gt;.txt/.json/.bytes/.xml;
        /// anything else (art, prefabs): a blank placeholder of the type.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(Engine.ResourcesPath, path);
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
                return File.Exists(file + ".asset") ? Assets.FromJson(systemTypeInstance, File.ReadAllText(file + ".asset"), last) : null;
            if (systemTypeInstance == typeof(TextAsset))
                foreach (var ext in new[] { ".txt", ".json", ".bytes", ".xml" })
                    if (File.Exists(file + ext)) return new TextAsset(File.ReadAllBytes(file + ext), last);
            // Any type other than ScriptableObject whose file is missing gives a blank placeholder
            // here instead of null as in Unity.
            return Assets.Placeholder(systemTypeInstance, last);
        }
    }

    static class Assets
    {
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowReadingFromString };

        /// <summary>Creates a ScriptableObject and fills its public fields from a JSON object keyed by field name (byte[] as Base64).</summary>
        internal static Object FromJson(Type type, string json, string name)
        {
            var o = ScriptableObject.CreateInstance(type);
            o.name = name;
            using (var doc = JsonDocument.Parse(json))
                foreach (var p in doc.RootElement.EnumerateObject())
                {
                    var f = type.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
                    if (f != null) f.SetValue(o, JsonSerializer.Deserialize(p.Value.GetRawText(), f.FieldType, opts));
                }
            return o;
        }

        /// <summary>A blank object of the requested type; a GameObject (or component) placeholder is a prefab outside the scene.</summary>
        internal static Object Placeholder(Type type, string name)
        {
            if (type == typeof(GameObject) || type == typeof(Object)) return new GameObject(name, false);
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, false);
                return go.GetComponent(type) ?? go.AddComponent(type);
            }
            Object o;
            if (type.IsAssignableFrom(typeof(Texture2D))) o = new Texture2D(1, 1);
            else if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            else if (type.IsAbstract) return null;
            else o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }

    /// <summary>
    /// Bundle file format of this stand-in (not Unity's): UTF-8 text, first line "BUNDLE", then one asset per line
    /// "name&lt;TAB&gt;type&lt;TAB&gt;base64(content)". Content is the .asset JSON for ScriptableObjects, the text for
    /// TextAssets, and is ignored for art (a blank placeholder is returned).
    /// </summary>
    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public static AssetBundle CreateFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            var lines = File.ReadAllLines(path, Encoding.UTF8);
            if (lines.Length == 0 || lines[0].Trim() != "BUNDLE") { Debug.LogError("Invalid asset bundle: " + path); return null; }
            var b = new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
            for (int i = 1; i < lines.Length; i++)
            {
                var parts = lines[i].Split('\t');
                if (parts.Length < 3) continue;
                b.entries[parts[0]] = Convert.FromBase64String(parts[2].Trim());
            }
            return b;
        }

        public Object Load(string name, Type type)
        {
            if (name == null || !entries.TryGetValue(name, out var content)) return null;
            string last = name.Substring(name.LastIndexOf('/') + 1);
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return Assets.FromJson(type, Encoding.UTF8.GetString(content), last);
            if (type == typeof(TextAsset)) return new TextAsset(content, last);
            return Assets.Placeholder(type, last);
        }
        /// <summary>
        /// The argument is ignored, and only the entry table is cleared.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { entries.Clear(); }
    }
}
