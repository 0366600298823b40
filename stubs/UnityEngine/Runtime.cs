// Stand-ins for Unity's runtime services: Time, Input, Screen, Random, Debug, Application,
// PlayerPrefs (a plain text file), Resources, LayerMask and WWW (a real HTTP GET).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        private static float frameDelta;
        internal static bool inFixedStep;
        internal static float fixedTime;

        public static float time { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; internal set; }

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }

        /// <summary>
        /// Every frame lasts a fixed 0.02 s, scaled by timeScale for time. realtimeSinceStartup
        /// also grows by 0.02, where Unity measures real elapsed time.
        /// </summary>
        internal static void BeginFrame()
        {
            frameDelta = 0.02f * timeScale;
            time += frameDelta;
            realtimeSinceStartup += 0.02f;
        }

        internal static void Reset()
        {
            time = fixedTime = realtimeSinceStartup = frameDelta = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum KeyCode { None, E, L, O, P, Escape, Mouse0, UpArrow, DownArrow, LeftArrow, RightArrow }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static List<Touch> touchList = new List<Touch>();

        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        // A value the host set, else the default input manager's arrow keys.
        public static float GetAxis(string axisName)
        {
            // The keys give the raw -1, 0 or 1 at once with no smoothing, unlike Unity's keyboard
            // axes. A host value of 0 falls through to the keys.
            if (axes.TryGetValue(axisName, out float v) && v != 0f) return v;
            if (axisName == "Vertical") return (GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) ? 1f : 0f);
            if (axisName == "Horizontal") return (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
            return 0f;
        }

        public static Touch[] touches { get { return touchList.ToArray(); } }

        public static int touchCount { get { return touchList.Count; } }

        public static Touch GetTouch(int index) { return touchList[index]; }

        internal static void EndFrame() { down.Clear(); }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            axes.Clear();
            touchList.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1280x720 unless set, unlike Unity, which reports the window size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Random
    {
        /// <summary>
        /// The generator is seeded with 0, so runs repeat, where Unity seeds randomly at start.
        /// </summary>
        internal static System.Random rng = new System.Random(0);

        public static void InitState(int seed) { rng = new System.Random(seed); }

        public static float value { get { return (float)rng.NextDouble(); } }

        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        /// <summary>
        /// This never returns max because NextDouble is below 1, while Unity's float Range includes
        /// max.
        /// </summary>
        public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }
    }

    public static class Debug
    {
        public static List<string> errors = new List<string>();

        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message)
        {
            errors.Add(message?.ToString());
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception e) { LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

        public static void DrawLine(Vector3 start, Vector3 end) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static string loadedLevelName { get; internal set; } = "";
        public static List<string> openedURLs = new List<string>();

        public static void LoadLevel(string name) { Engine.RequestLevel(name); }

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }
    }

    // Kept in a text file, one "key<TAB>type<TAB>value" line each; the file is the setting
    // PLAYERPREFS_FILE, else playerprefs.txt in the working directory. Null path: memory only.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> values = new Dictionary<string, object>();
        internal static string path;

        internal static void Open(string file)
        {
            path = file;
            values.Clear();
            if (file == null || !File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] p = line.Split('\t');
                if (p.Length < 3) continue;
                values[p[0]] = p[1] == "i" ? int.Parse(p[2], CultureInfo.InvariantCulture)
                    : p[1] == "f" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)p[2];
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }

        public static void SetInt(string key, int value) { Set(key, value); }

        public static void SetFloat(string key, float value) { Set(key, value); }

        private static void Set(string key, object value)
        {
            values[key] = value;
            // Every set rewrites the whole file, whereas Unity keeps changes in memory until Save
            // or quit.
            Save();
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        public static void Save()
        {
            if (path == null) return;
            File.WriteAllLines(path, values.Select(p => p.Key + "\t" + (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t"
                + Convert.ToString(p.Value, CultureInfo.InvariantCulture).Replace('\n', ' ')));
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Engine.resources.TryGetValue(path, out Object o) ? o : null;
        }

        public static void UnloadUnusedAssets() { }
    }

    public static class LayerMask
    {
        private static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// An unknown name is added and given a new index, where Unity returns -1.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!layers.Contains(layerName)) layers.Add(layerName);
            return layers.IndexOf(layerName);
        }
    }

    // A real HTTP GET in the background. The setting WWW_SERVER (e.g. http://127.0.0.1:8080)
    // sends every request to that server instead, keeping the path.
    public sealed class WWW
    {
        private readonly Task<byte[]> task;
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public WWW(string url)
        {
            string server = Environment.GetEnvironmentVariable("WWW_SERVER");
            if (!string.IsNullOrEmpty(server)) url = server.TrimEnd('/') + new Uri(url).PathAndQuery;
            task = client.GetByteArrayAsync(url);
        }

        public bool isDone { get { return task.IsCompleted; } }

        public string error
        {
            get { return task.IsFaulted ? task.Exception.InnerException.Message : task.IsCanceled ? "timed out" : null; }
        }

        public int bytesDownloaded { get { return task.IsCompletedSuccessfully ? task.Result.Length : 0; } }

        public string text { get { return task.IsCompletedSuccessfully ? System.Text.Encoding.UTF8.GetString(task.Result) : ""; } }

        public void Dispose() { }
    }
}
