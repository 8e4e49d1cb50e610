// Stand-in for the Unity engine: Application (an Android phone; data under EngineSettings.DataDir). Renders nothing.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>The phone's network: the device's `network off` makes it NotReachable, and then every WWW and Ping fails.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static bool isPlaying => true;
        public static string persistentDataPath => Directory.CreateDirectory(EngineSettings.DataDir).FullName;
        public static string temporaryCachePath => Directory.CreateDirectory(Path.Combine(EngineSettings.DataDir, "cache")).FullName;
        public static string dataPath => Path.Combine(EngineSettings.DataDir, "Assets");
        public static string streamingAssetsPath => Path.Combine(EngineSettings.DataDir, "StreamingAssets");

        /// <summary>The phone would open a browser or the store: the stand-in logs the URL.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }
}
