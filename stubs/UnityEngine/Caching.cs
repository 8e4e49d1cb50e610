// Stand-in for the Unity engine: Caching; WWW.LoadFromCacheOrDownload caches nothing, so there is nothing to clear. Renders nothing.
namespace UnityEngine
{
    public static class Caching
    {
        public static bool ClearCache()
        {
            return true;
        }
    }
}
