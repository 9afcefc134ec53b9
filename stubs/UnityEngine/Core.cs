// Stand-in for the Unity engine (UnityEngine): value types, Time, Debug, Application, Screen,
// Input, PlayerPrefs (kept in a file), Resources, scene loading and audio as plain state.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    /// <summary>Holds Euler angles only: the scripts copy rotations and never compose them.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0, 1); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
    }

    public static class Time
    {
        static readonly Stopwatch clock = new Stopwatch();
        static float last;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        internal static void Restart() { clock.Restart(); last = time = 0; frameCount = 0; }

        internal static void Advance()
        {
            if (!clock.IsRunning) clock.Start();
            time = realtimeSinceStartup;
            deltaTime = time - last;
            last = time;
            frameCount++;
        }
    }

    public static class Debug
    {
        /// <summary>Where the log goes; the player prints it to standard error.</summary>
        public static Action<string> output = line => Console.Error.WriteLine(line);
        public static void Log(object message) { output(message?.ToString() ?? "Null"); }
        public static void LogError(object message) { output("Error: " + message); }
        public static void LogException(Exception exception, Object context = null) { output("Exception: " + exception); }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, LinuxPlayer = 13, WebGLPlayer = 17 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool runInBackground { get; set; }
        public static string loadedLevelName { get { return Engine.loadedScene; } }

        /// <summary>A setting: UNITY_PERSISTENT_DATA_PATH, else a folder beside the working directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                path = string.IsNullOrEmpty(path) ? Path.Combine(Directory.GetCurrentDirectory(), ".player-data") : path;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void LoadLevel(string name) { Engine.LoadScene(name); }
        public static void Quit() { Engine.QuitRequested = true; }
        public static void OpenURL(string url) { Debug.Log("Open URL " + url); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen { public static int sleepTimeout { get; set; } }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
    }

    public enum TouchScreenKeyboardType { NumberPad = 4 }

    public static class PlayerPrefs
    {
        static string loadedFile;
        static Dictionary<string, string> prefs;

        /// <summary>The prefs of the file in persistentDataPath, read once.</summary>
        static Dictionary<string, string> Load()
        {
            string file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
            if (file != loadedFile)
            {
                loadedFile = file;
                prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
            }
            return prefs;
        }

        static void Store(string key, string value)
        {
            if (value == null) Load().Remove(key); else Load()[key] = value;
            File.WriteAllText(loadedFile, JsonSerializer.Serialize(prefs));
        }

        public static string GetString(string key, string defaultValue = "") { return Load().TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Store(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return int.TryParse(GetString(key, null), out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Store(key, value.ToString()); }
        public static bool HasKey(string key) { return Load().ContainsKey(key); }
        public static void DeleteKey(string key) { Store(key, null); }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.LoadResource(path); }
        public static T Load<T>(string path) where T : Object { return Engine.LoadResource(path) as T; }
    }

    /// <summary>An audio clip as plain state: there is no sound device.</summary>
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public void Play() { }
        public void PlayOneShot(AudioClip sound) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}
