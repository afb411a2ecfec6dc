// Stand-in for the Unity engine's Application, Debug, Screen, Input and SceneManager (UnityEngine): the player
// plays an Android phone (portrait 720x1280 unless set otherwise); logs and events go through PlayerRuntime.Print.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum ScreenOrientation
    {
        Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5,
        Landscape = 3
    }

    public enum DeviceOrientation
    {
        Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get { return "1.0"; } }
        public static string unityVersion { get { return "5.3.5f1"; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName { get { return PlayerRuntime.CurrentScene; } }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(PlayerRuntime.DataPath);
                return PlayerRuntime.DataPath;
            }
        }

        /// <summary>
        /// Sets a flag and prints, whereas Unity's Quit on a phone closes the application.
        /// </summary>
        public static void Quit()
        {
            PlayerRuntime.QuitRequested = true;
            PlayerRuntime.Print("Application.Quit");
        }

        // The scene is loaded after the current frame.
        public static void LoadLevel(string name) { Engine.mPendingScene = name; }

        public static void OpenURL(string url) { PlayerRuntime.Print("OpenURL: " + url); }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return PlayerRuntime.DebugBuild; } }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { PlayerRuntime.Print(Text(message)); }
        /// <summary>
        /// The context object is dropped here. In Unity it lets the editor's console select that
        /// object.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { PlayerRuntime.Print("Warning: " + Text(message)); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { PlayerRuntime.Print("Error: " + Text(message)); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { PlayerRuntime.LogException(exception); }

        public static void Assert(bool condition) { Assert(condition, null); }

        /// <summary>
        /// Prints in every build, while Unity's Debug.Assert calls are removed unless assertions
        /// are enabled, as in development builds.
        /// </summary>
        public static void Assert(bool condition, object message)
        {
            if (!condition)
                PlayerRuntime.Print("Error: Assertion failed" + (message == null ? "" : ": " + message));
        }
    }

    public static class Screen
    {
        const int kShortSide = 720, kLongSide = 1280;

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static float dpi { get { return 320f; } }

        static bool Landscape
        {
            get
            {
                ScreenOrientation o = orientation;
                if (o == ScreenOrientation.AutoRotation)
                    return Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight;
                return o == ScreenOrientation.LandscapeLeft || o == ScreenOrientation.LandscapeRight;
            }
        }

        /// <summary>
        /// The sizes are fixed and follow the held orientation: AutoRotation with the phone in
        /// LandscapeLeft gives 1280x720. Unity reports the device's real resolution.
        /// </summary>
        public static int width { get { return Landscape ? kLongSide : kShortSide; } }
        public static int height { get { return Landscape ? kShortSide : kLongSide; } }

        internal static void Reset()
        {
            orientation = ScreenOrientation.Portrait;
            sleepTimeout = SleepTimeout.SystemSetting;
            Input.deviceOrientation = DeviceOrientation.Portrait;
        }
    }

    public static class Input
    {
        // How the phone is held; the player may set it.
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.Portrait;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = PlayerRuntime.CurrentScene }; }
    }
}
