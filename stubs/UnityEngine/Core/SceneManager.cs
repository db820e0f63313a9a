// Stand-in for the Unity engine (UnityEngine.SceneManagement): scene loading through the host's scene builds.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal string m_name;

        public string name { get { return m_name; } }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName)
        {
            Engine.s_pendingScene = sceneName;
        }

        internal static void RaiseLoaded(string name)
        {
            Action<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler != null)
            {
                Scene scene = new Scene();
                scene.m_name = name;
                // Every load is reported with LoadSceneMode.Single here, and the Scene carries
                // only its name; Unity's Scene also has buildIndex, path and other members.
                handler(scene, LoadSceneMode.Single);
            }
        }
    }
}
