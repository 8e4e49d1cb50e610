// Stand-in for the Unity engine: AssetBundle, which holds nothing (no bundle can be had here). Renders nothing.
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public Object mainAsset => null;

        public Object LoadAsset(string name, Type type)
        {
            return null;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            return new AssetBundleRequest();
        }

        public string[] GetAllScenePaths()
        {
            return new string[0];
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest()
        {
            isDone = true;
        }

        public Object asset => null;
    }
}
