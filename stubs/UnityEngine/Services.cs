// Stand-in for Unity's Time, Screen, Debug, Application, SystemInfo, Input, PlayerPrefs and LayerMask (Unity engine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Each frame adds a fixed step here, and Unity instead measures the real time between
        /// frames; time is the sum of those steps.
        /// </summary>
        public static float deltaTime => StandIn.FrameTime;
        public static float time => (float)StandIn.time;
    }

    public static class Screen
    {
        /// <summary>
        /// These are settable and read 1080 by 1920 until set; in Unity, Screen.width and height
        /// are read-only and give the actual display size.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    public static class Application
    {
        static string dataPath;
        /// <summary>
        /// Settable here; in Unity it is read-only and reports the device's actual connection.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        // UNITY_PERSISTENT_DATA_PATH if set, else ~/.local/share/DinoGame; created on first use.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    persistentDataPath = !string.IsNullOrEmpty(env) ? env
                        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "DinoGame");
                }
                return dataPath;
            }
            internal set { dataPath = value; Directory.CreateDirectory(value); }
        }

        /// <summary>
        /// Only logs the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        /// <summary>
        /// Always true here; Unity answers whether the user has granted that access.
        /// </summary>
        public static bool HasUserAuthorization(UserAuthorization mode) => true;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Always false here; Unity reports whether the device has one.
        /// </summary>
        public static bool supportsGyroscope => false;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        internal Gyroscope() { }
        public bool enabled { get; set; }
        /// <summary>
        /// Always the identity rotation here; Unity gives the device's measured attitude.
        /// </summary>
        public Quaternion attitude => Quaternion.identity;
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public class LocationService
    {
        internal LocationService() { }
        public LocationServiceStatus status { get; private set; }
        public void Start() => status = LocationServiceStatus.Running; // positions come from the map host
    }

    // State comes from StandIn (Tap, SetPointer, SetTouches) and changes at the start of each frame.
    public static class Input
    {
        static readonly Queue<(Vector2, bool)> pointer = new Queue<(Vector2, bool)>();
        internal static Touch[] nextTouches;
        static Touch[] touches = new Touch[0];
        static Vector3 pos;
        static bool held, wasHeld;

        public static Gyroscope gyro { get; } = new Gyroscope();
        public static LocationService location { get; } = new LocationService();
        public static Vector3 mousePosition => pos;
        /// <summary>
        /// Only button 0 can ever read as pressed here; Unity also reports the other mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        internal static void Queue(Vector2 screen, bool down) => pointer.Enqueue((screen, down));

        internal static void NextFrame()
        {
            wasHeld = held;
            if (pointer.Count > 0)
            {
                var (p, down) = pointer.Dequeue();
                pos = new Vector3(p.x, p.y, 0);
                held = down;
            }
            touches = nextTouches ?? new Touch[0];
            nextTouches = null;
        }

        internal static void Clear()
        {
            pointer.Clear();
            nextTouches = null;
            touches = new Touch[0];
            pos = Vector3.zero;
            held = wasHeld = false;
        }
    }

    // Kept in playerprefs.txt in Application.persistentDataPath, one "type<TAB>key<TAB>value" line
    // each (\\, \t, \n, \r escaped), rewritten on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, (char, string)> data;
        static Dictionary<string, (char, string)> Data { get { if (data == null) Load(); return data; } }
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        internal static void Load()
        {
            data = new Dictionary<string, (char, string)>();
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath))
            {
                var p = line.Split('\t');
                if (p.Length == 3 && p[0].Length == 1) data[Unescape(p[1])] = (p[0][0], Unescape(p[2]));
            }
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Data.TryGetValue(key, out var v) && v.Item1 == 'i' ? int.Parse(v.Item2, CultureInfo.InvariantCulture) : defaultValue;

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));

        public static string GetString(string key, string defaultValue = "") =>
            Data.TryGetValue(key, out var v) && v.Item1 == 's' ? v.Item2 : defaultValue;

        public static void SetString(string key, string value) => Set(key, 's', value ?? "");

        static void Set(string key, char type, string value) { Data[key] = (type, value); Save(); }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Data) sb.Append(kv.Value.Item1).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Item2)).Append('\n');
            File.WriteAllText(FilePath, sb.ToString());
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }

    // Built-in layers plus ProjectSettings/Layers.txt ("8 Player" a line) beside the game.
    public static class LayerMask
    {
        static Dictionary<string, int> layers;

        public static int NameToLayer(string layerName)
        {
            if (layers == null)
            {
                layers = new Dictionary<string, int> { ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5 };
                string f = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Layers.txt");
                if (File.Exists(f))
                    foreach (var line in File.ReadAllLines(f))
                    {
                        var t = line.Trim();
                        int sp = t.IndexOf(' ');
                        if (sp > 0 && int.TryParse(t.Substring(0, sp), out int n)) layers[t.Substring(sp + 1).Trim()] = n;
                    }
            }
            return layers.TryGetValue(layerName, out int l) ? l : -1;
        }
    }
}
