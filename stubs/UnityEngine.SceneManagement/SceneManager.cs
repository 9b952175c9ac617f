// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes by name. The build holds no scene files: a scene exists
// only when a test registers how to build it (StandIn.Engine.RegisterScene); loading any other one is reported as Unity does.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    internal class SceneData
    {
        public string name;
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;

        public GameObject[] GetRootGameObjects()
        {
            var list = new List<GameObject>();
            foreach (var go in Engine.objects)
                if (go && go.transform.parent == null && go.sceneData == data) list.Add(go);
            return list.ToArray();
        }
    }

    public static class SceneManager
    {
        internal static SceneData activeSceneData = new SceneData { name = "" };
        internal static readonly SceneData dontDestroyScene = new SceneData { name = "DontDestroyOnLoad" };
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene(activeSceneData); }
        public static bool SetActiveScene(Scene scene) { if (scene.data == null) return false; activeSceneData = scene.data; return true; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        /// <summary>
        /// The mode is ignored, so every load replaces the active scene. LoadSceneMode has no
        /// Additive here, unlike Unity, where Additive keeps the loaded scenes and adds the new
        /// one.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!Engine.HasScene(sceneName)) { Missing(sceneName); return; }
            Engine.pendingScene = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Engine.HasScene(sceneName)) { Missing(sceneName); return null; }
            Engine.pendingScene = sceneName;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        static AsyncOperation pendingOperation;

        static void Missing(string sceneName)
        {
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
        }

        // Unloads the objects of the active scene that are not DontDestroyOnLoad, builds the new one, fires sceneLoaded.
        internal static void DoLoad(string sceneName)
        {
            foreach (var go in GetActiveScene().GetRootGameObjects()) go.DestroyTree();
            int index = 1;
            foreach (var n in Engine.SceneNames) { if (n == sceneName) break; index++; }
            activeSceneData = new SceneData { name = sceneName };
            Engine.BuildScene(() => Engine.RunSceneBuilder(sceneName));
            if (pendingOperation != null) { pendingOperation.finished = true; pendingOperation = null; }
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
            foreach (var mb in Engine.Behaviours()) Messages.Send(mb, "OnLevelWasLoaded", index);
        }

        internal static void ResetScenes()
        {
            activeSceneData = new SceneData { name = "" };
            pendingOperation = null;
            sceneLoaded = null;
        }
    }
}
