// Stand-in for the Unity engine (UnityEngine): the host's only way to drive the engine stand-in.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static string DataFolder = Path.Combine(Path.GetTempPath(), "GameData");
        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static int ScreenWidth = 1080, ScreenHeight = 1920;
        public static List<Touch> Touches = new List<Touch>();
        public static DeviceOrientation Orientation = DeviceOrientation.Portrait;
        public static bool PointerOverUI;
        public static string ClickedLabel;
        public static bool QuitRequested;
        public static Dictionary<string, string> UrlMap = new Dictionary<string, string>();

        public static string CurrentScene
        {
            get { return Engine.s_currentScene; }
        }

        public static void RegisterScene(string name, Action build)
        {
            Engine.s_scenes[name] = build;
        }

        public static T MakeAsset<T>(Func<T> build) where T : Object
        {
            bool previous = Engine.s_asset;
            Engine.s_asset = true;
            try
            {
                return build();
            }
            finally
            {
                Engine.s_asset = previous;
            }
        }

        public static void RegisterResource(string path, Object asset)
        {
            Resources.s_registered[path] = asset;
        }

        public static void LoadScene(string name)
        {
            Engine.LoadScene(name);
        }

        public static void Frame()
        {
            Engine.Frame();
        }

        public static void PressKey(KeyCode key)
        {
            Input.s_keys.Add(key);
        }

        public static IEnumerable<GameObject> AllSceneObjects()
        {
            return Engine.s_objects.ToArray();
        }

        // Forgets every object, scene, resource and input, and restarts time (for several runs in one process).
        public static void Reset()
        {
            Engine.Reset();
            Resources.s_registered.Clear();
            Resources.s_loaded.Clear();
            Input.EndFrame();
            QuitRequested = false;
        }
    }
}
