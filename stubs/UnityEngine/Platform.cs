// Stand-in for the Unity engine (UnityEngine): Debug to the console, Application, Input (keys the host presses), Screen, SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Engine services are replaced here by console output and settable values. Logs go to standard
    /// output with a prefix, and Application, Screen and SystemInfo start at fixed defaults. Input
    /// comes only from keys and taps the host queues, never from touches or a mouse position.
    /// </summary>
    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { LogFormat(format, args); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.Out.WriteLine("Exception: " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        private static string _persistentDataPath;

        /// <summary>Env var GAME_VERSION, else "1.0.0"; settable.</summary>
        public static string version { get; set; } = Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0.0";

        /// <summary>Env var GAME_DATA_PATH, else a folder under the temp dir; settable.</summary>
        public static string persistentDataPath
        {
            get { return _persistentDataPath ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "game-data"); }
            set { _persistentDataPath = value; }
        }

        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string identifier { get; set; } = "com.game.client";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "Company";

        /// <summary>The URLs asked to be opened, in order.</summary>
        public static readonly List<string> openedURLs = new List<string>();

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        /// <summary>Sends OnApplicationQuit, saves PlayerPrefs and sets EngineLoop.quitRequested.</summary>
        public static void Quit()
        {
            foreach (GameObject go in EngineLoop._objects.ToArray())
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb._destroyed) EngineLoop.Call(mb, "OnApplicationQuit");
                }
            }
            PlayerPrefs.Save();
            EngineLoop.quitRequested = true;
        }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    // Nothing is touched; a key pressed by the host (PressKey) is down for the next frame.
    public static class Input
    {
        private static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>();
        private static bool _tapped, _mouseDown;

        /// <summary>The player presses a key (e.g. Escape, the device's back key): down during the next frame.</summary>
        public static void PressKey(KeyCode key) { _pressed.Add(key); }

        /// <summary>The player taps the screen: the mouse button is down during the next frame.</summary>
        public static void Tap() { _tapped = true; }

        // EngineLoop.Step: keys pressed (and a tap) since the last frame are down during this one.
        internal static void NextFrame() { _down.Clear(); _down.UnionWith(_pressed); _pressed.Clear(); _mouseDown = _tapped; _tapped = false; }

        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static Touch GetTouch(int index) { return new Touch(); }
        /// <summary>
        /// GetKey answers the same as GetKeyDown here: true only during the single frame after
        /// PressKey. In Unity, GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return _down.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }
        public static bool GetMouseButton(int button) { return false; }
        /// <summary>
        /// Only button 0 reports a press, and only in the frame after Tap. GetMouseButton is false
        /// even then, unlike Unity, where it is true in the same frame as the press.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && _mouseDown; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static float GetAxis(string name) { return 0f; }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        /// <summary>A stable string; settable.</summary>
        public static string deviceUniqueIdentifier { get; set; } = "0123456789abcdef0123456789abcdef";
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
