// Stands in for UnityEngine.Time, Application, Debug, PlayerPrefs, Resources, TextAsset and ScriptableObject (Unity 5
// engine API), plus the RuntimePlatform, SystemLanguage and NetworkReachability enums. Time is driven by the player
// loop; Application's data folders and device answers come from UnityEngine.StandIn.Host; Debug writes to the console;
// PlayerPrefs live in a file; Resources reads text assets and prefabs (PrefabFiles.cs) from a folder and gives blank
// placeholders for the rest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public sealed class Time
    {
        public static float time { get { return Engine.s_Time; } }
        public static float deltaTime { get { return Engine.s_DeltaTime; } }
        public static float smoothDeltaTime { get { return Engine.s_SmoothDeltaTime; } }
        public static float timeScale { get { return Engine.s_TimeScale; } set { Engine.s_TimeScale = Math.Max(0f, value); } }
        public static int frameCount { get { return Engine.s_FrameCount; } }

        // The frames' unscaled time so far plus the real time spent in the current frame.
        public static float realtimeSinceStartup { get { return (float)(Engine.s_Realtime + Engine.s_FrameClock.Elapsed.TotalSeconds); } }
    }

    public sealed class Application
    {
        internal static int s_TargetFrameRate = -1;

        public static string persistentDataPath { get { return Host.PersistentDataPath; } }
        public static string dataPath { get { return Host.DataPath; } }
        public static RuntimePlatform platform { get { return Host.Platform; } }
        /// <summary>
        /// Fixed false in this stub, unlike Unity, which reports true while running inside the
        /// Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Fixed true in this stub, unlike Unity, where it is false in the Editor outside Play
        /// mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage { get { return Host.SystemLanguage; } }
        public static NetworkReachability internetReachability { get { return Host.InternetReachability; } }
        public static int targetFrameRate { get { return s_TargetFrameRate; } set { s_TargetFrameRate = value; } }

        /// <summary>
        /// Only logs the address, unlike Unity, which opens it in the device's browser or
        /// registered handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        /// <summary>
        /// Only logs the name and writes no file, unlike Unity, which saves a PNG of the screen
        /// under that name.
        /// </summary>
        public static void CaptureScreenshot(string filename) { Debug.Log("Application.CaptureScreenshot: " + filename + " (nothing is drawn)"); }

        // Ends the player loop at the end of the frame, after OnApplicationQuit.
        public static void Quit() { Engine.s_QuitRequested = true; }
    }

    public sealed class Debug
    {
        /// <summary>
        /// The context object is ignored in this stub; in Unity it links the console entry to that
        /// object in the Editor.
        /// </summary>
        static void Write(string level, object message, Object context)
        {
            Host.Write(level, message == null ? "Null" : message.ToString());
        }

        public static void Log(object message) { Write("Log", message, null); }
        public static void Log(object message, Object context) { Write("Log", message, context); }
        public static void LogWarning(object message) { Write("Warning", message, null); }
        public static void LogWarning(object message, Object context) { Write("Warning", message, context); }
        public static void LogError(object message) { Write("Error", message, null); }
        public static void LogError(object message, Object context) { Write("Error", message, context); }
        public static void LogException(Exception exception) { Write("Exception", exception, null); }
        public static void LogException(Exception exception, Object context) { Write("Exception", exception, context); }

        /// <summary>
        /// The DrawLine and DrawRay overloads all have empty bodies, unlike Unity, which draws the
        /// lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }

    // Kept in Host.PrefsPath (one "type<TAB>key<TAB>value" line each, escaped), written on every change.
    public sealed class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        internal static string s_LoadedFrom;

        static Dictionary<string, object> Values
        {
            get
            {
                string path = Host.PrefsPath ?? "";
                if (s_LoadedFrom != path)
                {
                    s_Values.Clear();
                    s_LoadedFrom = path;
                    if (path.Length > 0 && File.Exists(path))
                        foreach (string line in File.ReadAllLines(path))
                        {
                            string[] p = line.Split('\t');
                            if (p.Length != 3) continue;
                            string key = Uri.UnescapeDataString(p[1]), value = Uri.UnescapeDataString(p[2]);
                            if (p[0] == "i") s_Values[key] = int.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                            else if (p[0] == "f") s_Values[key] = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                            else s_Values[key] = value;
                        }
                }
                return s_Values;
            }
        }

        /// <summary>
        /// Each change rewrites the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save or quitting writes them to disk.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            Dictionary<string, object> values = Values;
            // With no prefs path nothing reaches disk and values last only for this run, unlike
            // Unity, which always stores them.
            if (s_LoadedFrom.Length == 0) return;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string value = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture)
                    : Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(s_LoadedFrom)));
            File.WriteAllText(s_LoadedFrom, sb.ToString());
        }
    }

    public class TextAsset : Object
    {
        internal byte[] m_Bytes = new byte[0];

        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public byte[] bytes { get { return m_Bytes; } }

        public override string ToString() { return text; }
    }

    /// <summary>
    /// No members in this stub, so there is no ScriptableObject.CreateInstance, unlike Unity.
    /// </summary>
    public class ScriptableObject : Object
    {
    }

    public sealed class Resources
    {
        internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly string[] s_TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            string key = type.FullName + "|" + path;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && !cached.m_Destroyed) return cached;

            Object result = null;
            string file = FindTextFile(path);
            if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
                result = new TextAsset { name = Path.GetFileName(path), m_Bytes = File.ReadAllBytes(file) };
            else
            {
                if (type == typeof(Object))
                    foreach (KeyValuePair<string, Type> kv in Host.ResourceTypes)
                        if (path.StartsWith(kv.Key, StringComparison.Ordinal)) { type = kv.Value; break; }
                if (type == typeof(Object)) type = typeof(GameObject);
                GameObject prefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) ? PrefabFiles.Load(path) : null;
                string image = Path.Combine(Host.ResourcesPath ?? "", path + ".png");
                if (prefab != null) result = type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
                else if (type == typeof(Texture2D) && File.Exists(image))
                {
                    // An image that ships: a texture of its size.
                    var texture = new Texture2D(1, 1) { name = Path.GetFileName(path) };
                    texture.LoadImage(File.ReadAllBytes(image));
                    result = texture;
                }
                else result = Placeholder(path, type);
            }
            if (result != null) s_Cache[key] = result;
            return result;
        }

        static string FindTextFile(string path)
        {
            if (string.IsNullOrEmpty(Host.ResourcesPath)) return null;
            string basePath = Path.Combine(Host.ResourcesPath, path);
            foreach (string ext in s_TextExtensions)
                if (File.Exists(basePath + ext)) return basePath + ext;
            return null;
        }

        // A prefab that isn't there: a blank template outside the scene (with the requested component);
        // other assets: a blank instance. Text assets that aren't there are null, as in Unity.
        static Object Placeholder(string path, Type type)
        {
            // A missing path yields a blank object here for most types, unlike Unity, where
            // Resources.Load returns null for any asset it can't find.
            if (type == null || type == typeof(TextAsset) || type.IsAbstract) return null;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name);
                go.m_IsAsset = true;
                if (type == typeof(GameObject)) return go;
                return go.GetComponent(type) ?? Engine.AddComponent(go, type);
            }
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.ToTypedArray(Engine.FindObjects(type, true), type); }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.FindObjects(typeof(T), true).Cast<T>().ToArray(); }

        /// <summary>
        /// Empty body: nothing is unloaded, unlike Unity, which frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        /// <summary>
        /// Reported as finished at once, unlike Unity, where the operation completes over later
        /// frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_IsDone = true, m_Progress = 1f }; }
    }
}
