// Stand-in for the Unity engine: Time (a fixed step per frame), Debug (stdout), Application, PlayerPrefs, Resources, Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Time advances by a scaled fixed step on each Advance; Debug adds each line to Lines under a
    /// lock and prints it; Application reads its data folder and platform from environment
    /// settings. PlayerPrefs keeps one JSON dictionary under the persistent data path and reloads
    /// it when that path changes, and Resources tries Player.LoadPrefab before loading PNG files as
    /// cached sprites.
    /// </summary>
    public static class Time
    {
        /// <summary>The game time that one frame advances.</summary>
        public const float Step = 1f / 30f;
        static float _time;

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get { return Step * timeScale; } }
        public static float time { get { return _time; } }

        internal static void Advance()
        {
            _time += deltaTime;
        }

        internal static void Reset()
        {
            _time = 0f;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        /// <summary>Every line logged, for the host to read.</summary>
        public static readonly List<string> Lines = new List<string>();

        static void Write(string kind, object message)
        {
            var line = kind + (message == null ? "Null" : message.ToString());
            lock (Lines) Lines.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }

        public static void LogException(Exception exception)
        {
            Player.LogException(exception);
            Write("Exception: ", exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, IPhonePlayer = 8, Android = 11,
        WebGLPlayer = 17
    }

    public static class Application
    {
        /// <summary>Environment setting that names the folder of Application.persistentDataPath.</summary>
        public const string PersistentDataPathSetting = "UNITY_PERSISTENT_DATA_PATH";
        /// <summary>Environment setting that names the RuntimePlatform the player reports (Android when unset).</summary>
        public const string PlatformSetting = "UNITY_PLATFORM";

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable(PersistentDataPathSetting);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-player");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// This is the running program's base folder, not the project's Assets folder as in the
        /// Unity editor.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }

        public static RuntimePlatform platform
        {
            get
            {
                var value = Environment.GetEnvironmentVariable(PlatformSetting);
                return !string.IsNullOrEmpty(value) && Enum.TryParse(value, out RuntimePlatform p) ? p : RuntimePlatform.Android;
            }
        }

        /// <summary>
        /// This is a fixed value in this stub, where Unity returns the version set for the project.
        /// </summary>
        public static string version { get { return "1.0.0"; } }
        public static string identifier { get { return "com.example.dressup"; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }

        /// <summary>The stand-in opens no browser: it logs the address.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string _file;

        static Dictionary<string, string> Values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (_values == null || _file != file)
                {
                    _file = file;
                    _values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        internal static void Reload() { _values = null; }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Every set writes the whole file at once here; Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void Save() { File.WriteAllText(_file ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values)); }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) ? v : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out var v) && int.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

        /// <summary>Sprites are the PNG files under the game's Resources folder; prefabs come from the host's builders.</summary>
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(Object) || typeof(GameObject).IsAssignableFrom(systemTypeInstance) || typeof(Component).IsAssignableFrom(systemTypeInstance))
            {
                var prefab = Player.LoadPrefab(path);
                if (prefab != null)
                    return typeof(Component).IsAssignableFrom(systemTypeInstance) ? prefab.GetComponent(systemTypeInstance) : prefab;
            }
            var sprite = LoadSprite(path);
            if (sprite == null) return null;
            if (systemTypeInstance.IsAssignableFrom(typeof(Sprite))) return sprite;
            if (systemTypeInstance.IsAssignableFrom(typeof(Texture2D))) return sprite.texture;
            return null;
        }

        static Sprite LoadSprite(string path)
        {
            lock (_sprites)
            {
                if (_sprites.TryGetValue(path, out var cached)) return cached;
                var file = Path.Combine(Application.dataPath, "Resources", path + ".png");
                Sprite sprite = null;
                if (File.Exists(file))
                {
                    var texture = new Texture2D(2, 2) { name = Path.GetFileName(path) };
                    texture.LoadImage(File.ReadAllBytes(file));
                    sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                    sprite.name = Path.GetFileName(path);
                }
                return _sprites[path] = sprite;
            }
        }

        /// <summary>The asset at the path, or every sprite in the folder at the path and its subfolders.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var single = Load<T>(path);
            if (single != null) return new[] { single };
            var folder = Path.Combine(Application.dataPath, "Resources", path);
            if (!Directory.Exists(folder)) return new T[0];
            return Directory.GetFiles(folder, "*.png", SearchOption.AllDirectories).OrderBy(f => f)
                .Select(f => Load<T>(Path.GetRelativePath(Path.Combine(Application.dataPath, "Resources"), f).Replace('\\', '/').Replace(".png", "")))
                .Where(a => a != null).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This finishes at once here, and the returned operation is already done, while
            // Unity's unloads over later frames.
            GC.Collect();
            return new AsyncOperation { isDone = true };
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are settable here with fixed defaults; in Unity they are read-only and report the
        /// actual screen.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope { get { return true; } }
    }
}
