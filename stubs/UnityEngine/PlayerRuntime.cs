// Stand-in for the Unity engine's native player (UnityEngine): the API through which the console player drives the
// stand-in engine — output of every log/event line, scene building and loading, frame stepping, settings
// (data folder, debug build, resources folder), placeholder assets, layers and a full reset between runs.
using System;
using System.IO;

namespace UnityEngine
{
    public static class PlayerRuntime
    {
        public static Action<string> Output = Console.WriteLine;
        public static Action<string> SceneBuilder;
        public static bool QuitRequested;
        public static string DataPath = Path.Combine(AppContext.BaseDirectory, "PlayerData");
        public static bool DebugBuild;
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Raised once per frame after LateUpdate.
        public static event Action LateTick;

        // Raised by Reset so that other stand-ins can clear their static state.
        internal static event Action Resetting;

        public static string CurrentScene { get; internal set; }

        public static void Print(string line) { Output?.Invoke(line); }

        // Destroys every root not kept by DontDestroyOnLoad, builds the named scene through SceneBuilder
        // (no Awake meanwhile), then awakens every active object of the scene in creation order.
        public static void LoadScene(string name) { Engine.LoadScene(name); }

        // One frame of dt seconds: Start, Update, coroutines, engine updates, LateUpdate, LateTick,
        // end-of-frame coroutines, pending Destroys, then a requested scene load.
        public static void Step(float dt) { Engine.Step(dt); }

        public static void RegisterResource(string path, Object asset) { Resources.Register(path, asset); }

        // A GameObject outside the scene (a prefab): never awoken or updated, not found by Find.
        // Parent its children to it before adding their components.
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go.mPrefab = true;
            return go;
        }

        public static void DefineLayer(int layer, string name) { LayerMask.Define(layer, name); }

        // Sends OnApplicationPause(paused) to every running script (the phone going to / coming from background).
        public static void ApplicationPause(bool paused) { Engine.Pause(paused); }

        // Destroys everything (no messages) and clears the engine's state: scene, time, player prefs cache, resources,
        // layers, screen/device orientation. Output, SceneBuilder, LateTick and the path/debug settings are kept.
        public static void Reset()
        {
            Engine.Reset();
            CurrentScene = null;
            QuitRequested = false;
            Time.Reset();
            PlayerPrefs.Unload();
            Resources.Clear();
            LayerMask.Reset();
            Screen.Reset();
            MediaStatics.Reset();
            Resetting?.Invoke();
        }

        internal static void RaiseLateTick()
        {
            try { LateTick?.Invoke(); }
            catch (Exception e) { LogException(e); }
        }

        // Logs a script's exception as Unity does: type and message, then the top of the stack (the first frame
        // outside the .NET library).
        internal static void LogException(Exception e)
        {
            Print("Exception: " + e.GetType().Name + ": " + e.Message);
            string[] frames = (e.StackTrace ?? "").Split('\n');
            string top = Array.Find(frames, f => !f.TrimStart().StartsWith("at System.")) ?? frames[0];
            if (top.Trim().Length > 0)
                Print("  " + top.Trim());
        }
    }
}
