// Stand-in for UnityEngine (Unity 4.6 engine API): Application, Screen, Input, PlayerPrefs, Resources, Debug and other statics.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WP8Player = 20
    }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public static class Application
    {
        static string s_persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.WP8Player; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        /// <summary>Settable by the start and tests; created on first read.</summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
            set { s_persistentDataPath = value; }
        }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        public static int loadedLevel { get { return EngineHost.s_loadedLevel; } }
        public static string loadedLevelName { get { return EngineHost.LevelName(EngineHost.s_loadedLevel); } }

        public static void LoadLevel(int index) { EngineHost.LoadLevel(index); }
        public static void LoadLevel(string name) { EngineHost.LoadLevel(EngineHost.LevelIndex(name)); }
        public static AsyncOperation LoadLevelAsync(int index) { return EngineHost.LoadLevelAsync(index); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return EngineHost.LoadLevelAsync(EngineHost.LevelIndex(levelName)); }

        /// <summary>
        /// Does nothing here; Unity hands the URL to the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { }
        public static void Quit() { EngineHost.quitRequested = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are settable here and start from fixed defaults; in Unity, width and height are
        /// read-only and report the actual window or display size.
        /// </summary>
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        public static float dpi { get; set; } = 132f;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceUniqueIdentifier { get { return "standin-" + Environment.MachineName.ToLowerInvariant(); } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public sealed class Security
    {
        /// <summary>
        /// Returns true without contacting any host; Unity fetches the socket policy from the given
        /// address and port and returns whether that worked.
        /// </summary>
        public static bool PrefetchSocketPolicy(string ip, int atPort) { return true; }
        public static bool PrefetchSocketPolicy(string ip, int atPort, int timeout) { return true; }
    }

    public static class Input
    {
        /// <summary>
        /// All three key queries test the same set, so a held key reads as down, up and held at
        /// once; in Unity, GetKeyDown and GetKeyUp are true only in the frame the key was pressed
        /// or released.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return EngineHost.s_keys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return EngineHost.s_keys.Contains(key); }
        public static bool GetKey(KeyCode key) { return EngineHost.s_keys.Contains(key); }
        public static bool anyKeyDown { get { return EngineHost.s_keys.Count > 0; } }
        public static Vector3 mousePosition { get { return EngineHost.mousePosition; } }
        /// <summary>
        /// Always zero here, so touch input never appears, whatever platform is set.
        /// </summary>
        public static int touchCount { get { return 0; } }
    }

    public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

    public class TouchScreenKeyboard
    {
        public static bool visible { get; set; }
        public static bool hideInput { get; set; }
        public string text { get; set; }
        public bool active { get; set; }
        public bool done { get; set; }
        public bool wasCanceled { get; set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
            bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
        {
            // Shows no keyboard and ignores every option after the text; the returned object only
            // holds that text and stays active until code sets done or wasCanceled itself.
            return new TouchScreenKeyboard { text = text, active = true };
        }
    }

    /// <summary>Kept in memory and written to PlayerPrefs.txt under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string s_file;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                string file = FilePath;
                if (s_values != null && s_file == file) return s_values;
                s_file = file;
                s_values = new Dictionary<string, object>();
                if (File.Exists(file))
                    foreach (string line in File.ReadAllLines(file))
                    {
                        string[] parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        string key = Uri.UnescapeDataString(parts[1]), value = Uri.UnescapeDataString(parts[2]);
                        if (parts[0] == "i") s_values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                        else if (parts[0] == "f") s_values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                        else s_values[key] = value;
                    }
                return s_values;
            }
        }

        internal static void Unload() { s_values = null; }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var p in Values)
            {
                string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                string value = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Uri.EscapeDataString(p.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }
    }

    /// <summary>Loads from the folder rootPath: text files as TextAsset, images as blank Texture2D.</summary>
    public static class Resources
    {
        static readonly string[] s_images = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif" };

        public static string rootPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(rootPath, path);
            string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, stem + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(file) != stem) continue;
                bool image = Array.IndexOf(s_images, Path.GetExtension(file).ToLowerInvariant()) >= 0;
                // Images become a blank 2x2 Texture2D rather than the file's pixels, and any other
                // extension is read as UTF-8 text into a TextAsset. A requested type other than
                // these two therefore yields null, while Unity loads each asset as its imported
                // type.
                Object asset = image ? new Texture2D(2, 2) : (Object)MakeTextAsset(File.ReadAllBytes(file));
                if (asset == null || !systemTypeInstance.IsInstanceOfType(asset)) continue;
                asset.name = stem;
                return asset;
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unloads nothing and returns an operation that is already done at progress 1.
            return new AsyncOperation { m_done = true, m_progress = 1f };
        }

        // TextAsset has no public way to set its text in Unity 4: use a (string) constructor, else a writable member.
        internal static TextAsset MakeTextAsset(byte[] bytes)
        {
            string text = Encoding.UTF8.GetString(bytes);
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            ConstructorInfo ctor = typeof(TextAsset).GetConstructor(all, null, new[] { typeof(string) }, null);
            TextAsset asset = ctor != null ? (TextAsset)ctor.Invoke(new object[] { text }) : (TextAsset)Activator.CreateInstance(typeof(TextAsset), true);
            for (Type t = typeof(TextAsset); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(all | BindingFlags.DeclaredOnly))
                {
                    string n = f.Name.ToLowerInvariant();
                    if (f.FieldType == typeof(byte[]) && n.Contains("bytes")) f.SetValue(asset, bytes);
                    else if (ctor == null && f.FieldType == typeof(string) && n.Contains("text")) f.SetValue(asset, text);
                }
            return asset;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always false here; Unity reports true in development builds and in the editor.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { if (EngineHost.logEnabled) Console.WriteLine(Text(message)); }
        /// <summary>
        /// The context object is dropped; Unity uses it to highlight that object in the editor when
        /// the message is selected.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + Text(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + Text(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }

        /// <summary>
        /// The line and ray calls and Break do nothing here; Unity draws the lines in the Scene
        /// view, and Break pauses the editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
    }
}
