// Stand-in for the Unity engine (UnityEngine): Time, Input, Screen, Application, QualitySettings,
// Cursor, Debug, PlayerPrefs, JsonUtility and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameTime = 1f / 60f;
        static float frameTime, savedDelta;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; } = FrameTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; private set; }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Each call moves time forward by exactly 1/60 s, and deltaTime stays at that value too,
        /// unlike Unity, which measures real elapsed time between frames.
        /// </summary>
        internal static void Advance() => time += FrameTime;
        internal static void BeginFixed() { fixedTime += fixedDeltaTime; savedDelta = deltaTime; deltaTime = fixedDeltaTime; frameTime = time; time = fixedTime; }
        internal static void EndFixed() { deltaTime = savedDelta; time = frameTime; }
        internal static void Reset() { time = 0; fixedTime = 0; frameCount = 0; deltaTime = FrameTime; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2,
    }

    /// <summary>Input as the player loop sees it; the start and the tests feed it between frames.</summary>
    public static class Input
    {
        static readonly object gate = new object();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> queuedDown = new HashSet<KeyCode>(), queuedUp = new HashSet<KeyCode>(), releaseNext = new HashSet<KeyCode>();
        static float scroll, queuedScroll;
        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        public static bool GetMouseButton(int b) => held.Contains(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => down.Contains(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => up.Contains(KeyCode.Mouse0 + b);
        /// <summary>
        /// Only "Mouse ScrollWheel" gives a value here, and every other axis name reads 0. Unity
        /// instead reads axes such as Horizontal from its input settings.
        /// </summary>
        public static float GetAxis(string axis) => axis == "Mouse ScrollWheel" ? scroll : 0f;

        /// <summary>The key goes down in the next frame and up in the frame after.</summary>
        public static void Press(KeyCode k) { lock (gate) { queuedDown.Add(k); releaseNext.Add(k); } }
        public static void Hold(KeyCode k) { lock (gate) queuedDown.Add(k); }
        public static void Release(KeyCode k) { lock (gate) queuedUp.Add(k); }
        public static void Scroll(float delta) { lock (gate) queuedScroll += delta; }

        internal static void NextFrame()
        {
            lock (gate)
            {
                down.Clear(); up.Clear();
                foreach (var k in queuedUp) if (held.Remove(k)) up.Add(k);
                queuedUp.Clear();
                foreach (var k in queuedDown) { if (held.Add(k)) down.Add(k); if (releaseNext.Remove(k)) queuedUp.Add(k); }
                queuedDown.Clear();
                scroll = queuedScroll; queuedScroll = 0;
            }
        }
        internal static void Reset() { lock (gate) { held.Clear(); down.Clear(); up.Clear(); queuedDown.Clear(); queuedUp.Clear(); releaseNext.Clear(); scroll = queuedScroll = 0; } }
    }

    public struct Resolution
    {
        public int width, height;
        public override string ToString() => $"{width} x {height}";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; }
        public static Resolution[] resolutions { get; } =
        {
            new Resolution { width = 1280, height = 720 }, new Resolution { width = 1600, height = 900 }, new Resolution { width = 1920, height = 1080 },
        };
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying => true;
        public static void Quit() => Environment.Exit(0);
        /// <summary>
        /// The URL is only logged, never opened, unlike Unity, which hands it to the system
        /// browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL (not opened): " + url);
        internal static void Raise(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static class QualitySettings
    {
        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int level = 5;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = Mathf.Clamp(index, 0, names.Length - 1);
    }

    public enum CursorMode { Auto, ForceSoftware }
    public static class Cursor
    {
        public static Texture2D current { get; private set; }
        /// <summary>
        /// The texture is only recorded, and hotspot and mode are ignored, unlike Unity, which
        /// changes the cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) => current = texture;
    }

    public static class Debug
    {
        static readonly object gate = new object();
        internal static int mainThreadId = Thread.CurrentThread.ManagedThreadId;

        static void Write(string message, LogType type)
        {
            lock (gate) Console.WriteLine(message);
            string stack = Environment.StackTrace;
            if (Thread.CurrentThread.ManagedThreadId == mainThreadId) Application.Raise(message, stack, type);
            else Engine.RunOnMainThread(() => Application.Raise(message, stack, type));
        }
        public static void Log(object message) => Write(message?.ToString() ?? "Null", LogType.Log);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write(message?.ToString() ?? "Null", LogType.Warning);
        public static void LogError(object message) => Write(message?.ToString() ?? "Null", LogType.Error);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogException(Exception e) => Write(e?.ToString(), LogType.Exception);
        /// <summary>
        /// The body is empty, so nothing is drawn, unlike Unity, which draws the line in the Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
    }

    /// <summary>Kept in a file, prefs.json, in Folder.</summary>
    public static class PlayerPrefs
    {
        public static string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "SpaceGame");
        static Dictionary<string, object> Load()
        {
            string file = Path.Combine(Folder, "prefs.json");
            return File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) : new Dictionary<string, object>();
        }
        static void Set(string key, object value)
        {
            var all = Load();
            all[key] = value;
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "prefs.json"), JsonConvert.SerializeObject(all));
        }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Load().TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Load().TryGetValue(key, out var v) && (v is double || v is long) ? Convert.ToSingle(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Load().TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        /// <summary>
        /// This does nothing because every SetInt or SetFloat already rewrites prefs.json. In
        /// Unity, Save is what writes pending prefs to disk.
        /// </summary>
        public static void Save() { }
    }

    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.Name.Contains("k__BackingField"))
                            list.Add(f);
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly(), ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
            => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, settings);
    }

    /// <summary>Finds files under Resources/ beside the game's assembly (copied from src/Resources).</summary>
    public static class Resources
    {
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static T Load<T>(string path) where T : Object
        {
            string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            if (file == null) return null;
            // The file is never read: the result is an empty new instance of T with only its name
            // set, unlike Unity, which returns the asset loaded from the file.
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = Path.GetFileName(path);
            return asset;
        }
    }
}
