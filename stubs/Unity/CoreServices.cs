// Stand-in for Unity's services: Time (simulated fixed frames), Debug, Input (keys and mouse buttons that the
// console player presses for one frame), PlayerPrefs (kept in a JSON file whose path is a setting), Resources
// (files copied beside the program under Resources/), TextAsset, Application, Cursor, Screen and SceneManager
// (the build list of scene builders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float unscaledDeltaTime => deltaTime;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        internal static void Reset() { time = 0; frameCount = 0; }
    }

    public static class Debug
    {
        public static void Log(object message) => EngineLoop.Log.Add(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Log(message);
    }

    public enum KeyCode
    {
        None, Escape, Space, Return, Tab, Backspace, UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Mouse0, Mouse1, Mouse2
    }

    /// <summary>Keys and mouse buttons: a press is down during the next frame and up during the one after.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
        static HashSet<KeyCode> current = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        /// <summary>The console player presses a key (or KeyCode.Mouse0..2) for one frame.</summary>
        public static void Press(KeyCode key) => pending.Add(key);
        /// <summary>The console player holds a key or mouse button down until Release.</summary>
        public static void Hold(KeyCode key) => held.Add(key);
        public static void Release(KeyCode key) => held.Remove(key);

        internal static void BeginFrame()
        {
            previous = current;
            current = new HashSet<KeyCode>(pending.Concat(held));
            pending.Clear();
        }
        internal static void Reset() { pending.Clear(); held.Clear(); current.Clear(); previous.Clear(); }

        public static bool GetKey(KeyCode k) => current.Contains(k);
        public static bool GetKeyDown(KeyCode k) => current.Contains(k) && !previous.Contains(k);
        public static bool GetKeyUp(KeyCode k) => previous.Contains(k) && !current.Contains(k);
        public static bool GetMouseButton(int b) => GetKey(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => GetKeyUp(KeyCode.Mouse0 + b);
    }

    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, JsonElement> prefs;

        /// <summary>The file that keeps the prefs (setting); by default CIUDAD_PREFS or playerprefs.json in the working folder.</summary>
        public static string FilePath
        {
            get => path ??= Environment.GetEnvironmentVariable("CIUDAD_PREFS") ?? Path.GetFullPath("playerprefs.json");
            set { path = value; prefs = null; }
        }

        static Dictionary<string, JsonElement> Prefs => prefs ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();

        static void Set(string key, object value)
        {
            Prefs[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0)
            => Prefs.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? (e.TryGetInt32(out var i) ? i : (int)e.GetSingle()) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0)
            => Prefs.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "")
            => Prefs.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteAll() { Prefs.Clear(); Save(); }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        /// <summary>The Resources folder copied beside the program (setting).</summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public static class Application
    {
        public static bool quitRequested;
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public enum CursorLockMode { None, Locked, Confined }
    public enum CursorMode { Auto, ForceSoftware }
    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
        public static Texture2D texture;
        public static void SetCursor(Texture2D t, Vector2 hotspot, CursorMode mode) => texture = t;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        internal int handle;
        internal Scene(string name, int buildIndex, int handle) { this.name = name; this.buildIndex = buildIndex; this.handle = handle; }
    }

    public static class SceneManager
    {
        /// <summary>The build settings: adds a scene, built by that code, at the end of the build list.</summary>
        public static void AddToBuild(string name, Action build) => EngineLoop.AddToBuild(name, build);
        public static Scene GetActiveScene() => EngineLoop.activeScene;
        public static void LoadScene(string sceneName) => EngineLoop.RequestLoad(sceneName);
        public static void LoadScene(int sceneBuildIndex) => EngineLoop.RequestLoad(sceneBuildIndex);
    }
}
