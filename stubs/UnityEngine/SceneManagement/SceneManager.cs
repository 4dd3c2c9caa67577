// Stand-in for Unity's engine: SceneManager, Scene and LoadSceneMode. Scene content is never
// written, so a loaded scene is empty: loading only clears the old scene and raises sceneLoaded.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        public string name { get; internal set; }

        public int buildIndex { get; internal set; }
    }

    /// <summary>
    /// Loads happen at the start of the next frame, as in Unity: a Single load destroys every root
    /// object not kept by DontDestroyOnLoad, makes the scene active and raises sceneLoaded.
    /// </summary>
    public static class SceneManager
    {
        private static readonly List<(Scene scene, LoadSceneMode mode, AsyncOperation operation)> _pending =
            new List<(Scene, LoadSceneMode, AsyncOperation)>();

        private static Scene _active = StartScene;

        private static Scene StartScene => new Scene { name = "Core", buildIndex = 0 };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            LoadSceneAsync(sceneName, mode);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            LoadSceneAsync(sceneBuildIndex, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            Queue(new Scene { name = sceneName, buildIndex = -1 }, mode);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            Queue(new Scene { name = "Scene" + sceneBuildIndex, buildIndex = sceneBuildIndex }, mode);

        private static AsyncOperation Queue(Scene scene, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            _pending.Add((scene, mode, operation));
            return operation;
        }

        /// <summary>
        /// Called by the player loop at the start of a frame: performs the queued loads.
        /// </summary>
        internal static void ProcessPending()
        {
            foreach (var load in _pending.ToArray())
            {
                _pending.Remove(load);
                if (load.mode == LoadSceneMode.Single)
                {
                    EngineHost.DestroyScene(false);
                    _active = load.scene;
                }
                load.operation.isDone = true;
                try
                {
                    sceneLoaded?.Invoke(load.scene, load.mode);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        internal static void ResetState()
        {
            _pending.Clear();
            _active = StartScene;
            sceneLoaded = null;
        }
    }
}
