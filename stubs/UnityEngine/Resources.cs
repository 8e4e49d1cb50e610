// Stand-in for the Unity engine: Resources (TextAssets from files, prefabs from registered builders, blank placeholders for other assets). Renders nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Func<GameObject>> _builders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

        /// <summary>Registers what Resources.Load&lt;GameObject&gt;(path) returns: the builder runs once and its objects are a prefab asset.</summary>
        public static void Register(string path, Func<GameObject> builder)
        {
            _builders[path] = builder;
            _prefabs.Remove(path);
        }

        internal static void Clear()
        {
            _builders.Clear();
            _prefabs.Clear();
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path) => Load(path, _builders.ContainsKey(path) ? typeof(GameObject) : typeof(TextAsset));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(GameObject))
            {
                if (!_prefabs.TryGetValue(path, out GameObject prefab) && _builders.TryGetValue(path, out Func<GameObject> build))
                    _prefabs[path] = prefab = EngineLoop.Build(build, true);
                return prefab;
            }
            if (systemTypeInstance == typeof(TextAsset))
            {
                string dir = Path.Combine(EngineSettings.ResourcesDir, Path.GetDirectoryName(path));
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                return file == null ? null : new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
            }
            // Any other type gives a new blank asset even when nothing exists at the path, while
            // Unity returns null for a missing asset.
            var asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
            asset.name = Path.GetFileName(path);
            return asset;
        }

        public static void UnloadAsset(Object assetToUnload) { }

        /// <summary>
        /// The operation is already done when returned, while Unity's completes over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }
}
