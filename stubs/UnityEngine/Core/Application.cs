// Stand-in for the Unity engine (UnityEngine): Application, Time, Screen and SystemInfo.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// In this stub persistentDataPath and dataPath both give the same folder, while Unity
        /// gives two different folders.
        /// </summary>
        public static string persistentDataPath { get { return EngineHost.DataFolder; } }
        public static string dataPath { get { return EngineHost.DataFolder; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit");
            EngineHost.QuitRequested = true;
            // Quitting then disables every live component, as on a device; the objects stay findable.
            foreach (Component c in Engine.s_components.ToArray())
            {
                if (c.m_enabledSent && !c.m_destroyed)
                {
                    c.m_enabledSent = false;
                    Engine.Send(c, "OnDisable");
                }
            }
        }

        /// <summary>
        /// OpenURL only logs the URL here; Unity opens it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        public static void CaptureScreenshot(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(EngineHost.DataFolder, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllBytes(path, PngWriter.Encode(Screen.width, Screen.height, null));
        }
    }

    public static class Time
    {
        /// <summary>
        /// Each frame here advances a fixed 1/30 s, while Unity measures the real time that passed.
        /// </summary>
        private const float kFrame = 1f / 30f;
        private static double s_time;

        public static float time { get { return (float)s_time; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDeltaTime = kFrame;
            deltaTime = kFrame;
            s_time += deltaTime;
        }

        internal static void Reset()
        {
            s_time = 0;
            frameCount = 0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Screen
    {
        public static int width { get { return EngineHost.ScreenWidth; } }
        public static int height { get { return EngineHost.ScreenHeight; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            EngineHost.ScreenWidth = width;
            EngineHost.ScreenHeight = height;
        }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects { get { return true; } }

        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(EngineHost.DataFolder, "DeviceId.txt");
                if (File.Exists(file))
                {
                    return File.ReadAllText(file).Trim();
                }
                string id = Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(EngineHost.DataFolder);
                File.WriteAllText(file, id);
                return id;
            }
        }
    }
}
