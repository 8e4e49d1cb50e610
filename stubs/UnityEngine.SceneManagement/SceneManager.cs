// Stand-in for the Unity engine: SceneManager, building scenes from the builders the start registers. Renders nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();

        /// <summary>Registers what loading the scene builds: the builder creates the scene's objects, which then wake as a loaded scene's do.</summary>
        public static void Register(string sceneName, Action build) => _builders[sceneName] = build;

        internal static void Clear() => _builders.Clear();

        /// <summary>Builds the scene at once (Single first destroys what is not DontDestroyOnLoad).</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!_builders.TryGetValue(sceneName, out Action build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (GameObject go in EngineLoop.Objects.Where(g => g.transform.parent == null && !g._dontDestroy).ToList())
                    EngineLoop.DestroyNow(go);
            EngineLoop.Build(() => { build(); return null; }, false);
        }

        /// <summary>Loads the scene at the start of the next frame; the operation is done then.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            EngineLoop.NextFrame(() =>
            {
                LoadScene(sceneName, mode);
                op.isDone = true;
            });
            return op;
        }
    }
}
