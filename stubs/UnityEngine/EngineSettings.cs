// Stand-in for the Unity engine: where the stand-in keeps its data (GAME_DATA_DIR) and reads its resources. Renders nothing.
using System;
using System.IO;

namespace UnityEngine
{
    public static class EngineSettings
    {
        /// <summary>PlayerPrefs.json, persistentDataPath and the cache live here (env GAME_DATA_DIR, default ./data).</summary>
        public static string DataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string d && d.Length > 0
            ? Path.GetFullPath(d) : Path.Combine(Environment.CurrentDirectory, "data");

        /// <summary>Where Resources.Load finds the TextAssets (copied next to the program).</summary>
        public static string ResourcesDir = Path.Combine(AppContext.BaseDirectory, "Resources");
    }
}
