// Stands in for the Unity engine: time, screen, application, player prefs (a JSON file), logging, input, WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, WP8Player, MetroPlayerARM, MetroPlayerX86, WSAPlayerARM, WSAPlayerX86 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum KeyCode { None, Escape }
    public enum TouchPhase { Began }
    public enum LightShadows { None, Hard }
    public enum TextureFormat { ARGB32 }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Screen
    {
        public static int width = 800, height = 480;
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int loadedLevel { get; internal set; }
        public static void LoadLevel(int index) => Engine.pendingLevel = index;
        /// <summary>
        /// In this stub the URL is only added to Engine.URLs; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Engine.URLs.Add(url);
    }

    public static class PlayerPrefs
    {
        sealed class Data
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Data data;
        static string path;
        public static string FilePath
        {
            get => path ??= "playerprefs.json";
            set { path = value; data = null; }
        }
        static Data D => data ??= File.Exists(FilePath) && new FileInfo(FilePath).Length > 0 ? JsonSerializer.Deserialize<Data>(File.ReadAllText(FilePath)) ?? new Data() : new Data();
        public static int GetInt(string key) => D.ints.TryGetValue(key, out var v) ? v : 0;
        public static string GetString(string key) => D.strings.TryGetValue(key, out var v) ? v : "";
        public static void SetInt(string key, int value) => D.ints[key] = value;
        public static void SetString(string key, string value) => D.strings[key] = value;
        public static void DeleteAll() { D.ints.Clear(); D.strings.Clear(); }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(D));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        /// <summary>
        /// In this stub the body is empty, so nothing is drawn, unlike Unity, which draws the line
        /// in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        static bool clickNext, click;
        static Vector3 clickAt;
        static UnityEngine.Touch? touchNext, touch;
        static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => touch == null ? 0 : 1;
        public static UnityEngine.Touch GetTouch(int index) => touch.Value;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// In this stub only button 0 can ever be down, unlike Unity, which also reports the right
        /// and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && click;
        public static void Click(float x, float y) { clickNext = true; clickAt = new Vector3(x, y, 0); }
        public static void Touch(float x, float y) => touchNext = new UnityEngine.Touch { position = new Vector2(x, y), phase = TouchPhase.Began };
        public static void Key(KeyCode k) => keysNext.Add(k);
        internal static void Begin()
        {
            click = clickNext;
            if (click) { mousePosition = clickAt; GUI.click = new Vector2(clickAt.x, Screen.height - clickAt.y); }
            touch = touchNext;
            keys.UnionWith(keysNext);
            End(false);
        }
        internal static void End(bool now)
        {
            clickNext = false; touchNext = null; keysNext.Clear();
            if (now) { click = false; touch = null; keys.Clear(); GUI.click = null; }
        }
        internal static void Reset() { End(true); mousePosition = default; }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string text { get; }
        public string error { get; }
        /// <summary>
        /// In this stub the constructor blocks until the POST finishes or times out, so isDone is
        /// always true, unlike Unity's WWW, which downloads in the background.
        /// </summary>
        public bool isDone => true;
        public WWW(string url, WWWForm form)
        {
            try
            {
                var r = http.PostAsync(url, new FormUrlEncodedContent(form.fields)).GetAwaiter().GetResult();
                var body = r.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (r.IsSuccessStatusCode) text = body; else error = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; }
        }
    }
}
