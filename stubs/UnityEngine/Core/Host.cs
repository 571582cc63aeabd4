// The host's side of the Unity stand-in (in Unity this is the engine itself, not an API): where the data folders are,
// what the device answers, how each scene is built, and the player loop that the start or a test runs frame by frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.StandIn
{
    public static class Host
    {
        static string s_PersistentDataPath;

        // Application.dataPath; Resources.Load reads text assets from ResourcesPath (default: DataPath/Resources).
        public static string DataPath { get; set; } = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
        public static string ResourcesPath { get; set; }
        // The PlayerPrefs file; null keeps them in memory only.
        public static string PrefsPath { get; set; }

        // Application.persistentDataPath; the folder is made when it is first asked for.
        public static string PersistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null) s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-persistent");
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }

        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage SystemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability InternetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        // SystemInfo: the device's memory (MB) and processor count.
        public static int SystemMemorySize { get; set; } = 3072;
        public static int GraphicsMemorySize { get; set; } = 512;
        public static int ProcessorCount { get; set; } = 4;

        // OnGUI is sent once a frame unless this is false.
        public static bool CallOnGUI { get; set; } = true;

        // Serialization placeholders (see Serialization.cs): off for all, or for a class ("Name" or "Namespace.Name")
        // or one field ("ClassName.fieldName").
        public static bool Placeholders { get; set; } = true;
        public static readonly HashSet<string> NoPlaceholders = new HashSet<string>();
        // Widget classes (a button, a bar, a bubble) that each owner holds on its own: a placeholder for one is a new
        // child of the owner, never the one the scene already holds.
        public static readonly HashSet<string> OwnPlaceholders = new HashSet<string>();
        // Asset lists of a view (sprites of a bar, portraits) that a placeholder fills with blank assets, by field
        // ("ClassName.fieldName"): how many. Other lists come empty.
        public static readonly Dictionary<string, int> PlaceholderAssets = new Dictionary<string, int>();

        // For Resources.Load(path) without a type, of an asset that isn't on disk: the type by path prefix
        // (GameObject when none fits). Types are looked up by name: they are written beside this file.
        public static readonly Dictionary<string, Type> ResourceTypes = new Dictionary<string, Type>();

        static Host()
        {
            ResourcesPath = Path.Combine(DataPath, "Resources");
            foreach (KeyValuePair<string, string> kv in new Dictionary<string, string>
                { { "Materials/", "Material" }, { "Textures/", "Texture2D" }, { "BitmapFonts/", "Texture2D" }, { "Data/", "TextAsset" } })
            {
                Type t = typeof(Host).Assembly.GetType("UnityEngine." + kv.Value);
                if (t != null) ResourceTypes[kv.Key] = t;
            }
        }

        // Raised once a frame after the MonoBehaviours' Update (DOTween and FingerGestures run on it).
        public static event Action FrameUpdate { add { FrameUpdateHandlers += value; } remove { FrameUpdateHandlers -= value; } }
        internal static Action FrameUpdateHandlers;

        // Every Debug.Log* line (level: Log, Warning, Error, Exception), after it is written to the console.
        public static event Action<string, string> LogMessage;

        internal static void Write(string level, string text)
        {
            Console.WriteLine(level == "Log" ? text : level + ": " + text);
            Action<string, string> handler = LogMessage;
            if (handler != null) handler(level, text);
        }

        // Scenes in build order (index 0 = first registered); registering a name again replaces its builder.
        public static void RegisterScene(string name, Action build)
        {
            int i = Engine.SceneIndex(name);
            if (i >= 0) Engine.s_Scenes[i] = new KeyValuePair<string, Action>(name, build);
            else Engine.s_Scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static IList<string> Scenes { get { return Engine.s_Scenes.Select(s => s.Key).ToList(); } }

        // One frame of the player loop: time, scene loads, Start, FixedUpdate, Update, Invoke, coroutines,
        // FrameUpdate, LateUpdate, Destroy, OnGUI, WaitForEndOfFrame, Destroy.
        public static void Frame(float deltaTime) { Engine.Frame(deltaTime); }

        // Runs frames until Application.Quit (or until() is true); deltaTime > 0 gives fixed steps, 0 the real
        // time between frames (no sleeping). Returns the number of frames run.
        public static int Run(Func<bool> until = null, float deltaTime = 0f)
        {
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            double last = 0;
            int frames = 0;
            while (!Engine.s_HasQuit && (until == null || !until()))
            {
                float dt = deltaTime;
                if (dt <= 0f)
                {
                    double now = clock.Elapsed.TotalSeconds;
                    dt = (float)(now - last);
                    last = now;
                }
                Frame(dt);
                frames++;
            }
            return frames;
        }

        public static bool HasQuit { get { return Engine.s_HasQuit; } }

        // OnApplicationQuit now; Run stops.
        public static void Quit() { Engine.Quit(); }

        public static void Pause(bool paused) { Engine.Broadcast("OnApplicationPause", paused); }

        public static void Focus(bool focused) { Engine.Broadcast("OnApplicationFocus", focused); }

        // Forgets all objects, coroutines, pending loads, time and cached prefs/resources, without sending messages.
        // Paths, device answers, scene builders and event handlers stay; the package stand-ins drop theirs (Resetting).
        public static void Reset() { Engine.Reset(); InputFeed.Reset(); if (Resetting != null) Resetting(); }

        // Raised by Reset: the package stand-ins drop the callbacks and listeners of the forgotten game, as a new
        // process starts without them.
        internal static event Action Resetting;
    }
}
