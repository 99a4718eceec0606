// Stand-in for the Unity engine: time, screen, input and devices (all set by Host), the log,
// PlayerPrefs (kept in a file), application and system info, audio, animator and microphone.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Screen
    {
        /// <summary>
        /// Always 720 by 1280 here, where Unity reports the real screen size.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
        internal static bool[] s_Held = new bool[3], s_Down = new bool[3], s_Up = new bool[3];

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get; internal set; }
        public static Vector3 acceleration { get; internal set; }
        public static DeviceOrientation deviceOrientation { get; internal set; } = DeviceOrientation.Portrait;

        public static bool GetMouseButton(int button) { return s_Held[button]; }
        public static bool GetMouseButtonDown(int button) { return s_Down[button]; }
        public static bool GetMouseButtonUp(int button) { return s_Up[button]; }
        public static bool GetKeyUp(KeyCode key) { return s_KeysUp.Contains(key); }

        internal static void EndFrame()
        {
            s_KeysUp.Clear();
            s_Down = new bool[3];
            s_Up = new bool[3];
        }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        class Logger : ILogger { public bool logEnabled { get; set; } = true; }

        public static ILogger unityLogger { get; } = new Logger();

        static void Write(string kind, object message)
        {
            // Errors are logged even when logEnabled is false; in Unity, turning the logger off
            // silences errors as well.
            if (unityLogger.logEnabled || kind == "error") Host.Log.Add(kind + ": " + message);
        }

        public static void Log(object message) { Write("log", message); }
        public static void LogWarning(object message) { Write("warning", message); }
        public static void LogError(object message) { Write("error", message); }
        public static void LogFormat(string format, params object[] args) { Write("log", string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write("warning", string.Format(format, args)); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values = new Dictionary<string, string>();

        /// <summary>
        /// The stored text is parsed as a number, so a key set by SetString with non-numeric text
        /// throws here, where Unity returns the default.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { return s_Values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue; }
        public static void SetInt(string key, int value) { s_Values[key] = value.ToString(); }
        public static string GetString(string key, string defaultValue = "") { return s_Values.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { s_Values[key] = value; }

        public static void Save()
        {
            File.WriteAllText(Host.SavePath, System.Text.Json.JsonSerializer.Serialize(s_Values));
        }

        internal static void Load()
        {
            s_Values = File.Exists(Host.SavePath)
                ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Host.SavePath))
                : new Dictionary<string, string>();
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        /// <summary>
        /// A fixed identifier here, where Unity returns the one set in the build.
        /// </summary>
        public static string identifier { get { return "com.valribex.sports"; } }
    }

    public enum BatteryStatus { Unknown, Charging, Discharging, NotCharging, Full }

    public static class SystemInfo
    {
        public static BatteryStatus batteryStatus { get; internal set; } = BatteryStatus.Discharging;
    }

    // Art is missing: sprites, sounds and clips are blank placeholders named after their path.
    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
        internal float[] m_Samples = new float[0];

        public bool GetData(float[] data, int offsetSamples)
        {
            for (int i = 0; i < data.Length; i++)
                data[i] = m_Samples.Length == 0 ? 0f : m_Samples[(offsetSamples + i) % m_Samples.Length];
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play and Stop only flip isPlaying here; no sound is made and the clip is not checked.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        internal string m_State = "";

        /// <summary>
        /// Only the state name is stored here; no animation runs and the layer is ignored.
        /// </summary>
        public void Play(string stateName, int layer = -1) { m_State = stateName; }

        // the clips are blank placeholders: every state lasts one second
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { length = 1f }; }
    }

    // Records the level of sound that the host gives it.
    public static class Microphone
    {
        internal static float s_Level;
        static AudioClip s_Clip;
        static float s_Position;
        static int s_Frequency;
        static bool s_Loop;

        /// <summary>
        /// One fixed device name here, where Unity lists the device's real microphones.
        /// </summary>
        public static string[] devices { get { return new[] { "Built-in Microphone" }; } }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            s_Clip = new AudioClip { name = "Microphone", m_Samples = new float[Math.Max(1, lengthSec * frequency)] };
            s_Frequency = frequency;
            s_Loop = loop;
            s_Position = 0;
            return s_Clip;
        }

        public static void End(string deviceName) { s_Clip = null; }

        public static int GetPosition(string deviceName) { return s_Clip == null ? 0 : (int)s_Position; }

        public static bool IsRecording(string deviceName) { return s_Clip != null; }

        internal static void Record(float seconds)
        {
            if (s_Clip == null) return;
            int n = (int)(seconds * s_Frequency);
            for (int i = 0; i < n; i++)
            {
                s_Clip.m_Samples[(int)s_Position] = (i % 2 == 0 ? 1 : -1) * s_Level;
                s_Position = (s_Position + 1) % s_Clip.m_Samples.Length;
                // a recording that does not loop ends when its clip is full
                if (s_Position == 0 && !s_Loop) { s_Clip = null; return; }
            }
        }

        internal static void Reset() { s_Clip = null; s_Level = 0; }
    }
}
