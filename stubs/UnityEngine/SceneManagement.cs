// Stand-in for Unity's scene loading (UnityEngine.SceneManagement). Scenes are not files: a load
// unloads what is not kept with DontDestroyOnLoad, makes the scene active, lets the host build its
// objects (EngineHost.SceneBuilder) and raises sceneLoaded.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName; } }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        private static string active = "";

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return new Scene(active); }

        public static void LoadScene(string sceneName)
        {
            // As in the player, a scene missing from the build's list does not load.
            if (!EngineHost.BuildScenes.Contains(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            Debug.Log("[SceneManager] loading scene " + sceneName);
            EngineHost.RequestScene(sceneName);
        }
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= EngineHost.BuildScenes.Count)
            {
                Debug.LogError("Cannot load scene: Invalid scene index " + sceneBuildIndex);
                return;
            }
            LoadScene(EngineHost.BuildScenes[sceneBuildIndex]);
        }

        internal static void SetActive(string name, int index)
        {
            active = name;
        }
        internal static void RaiseLoaded() { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }
        internal static void ResetState()
        {
            active = "";
            sceneLoaded = null;
        }
    }
}
