// Stand-in for the Unity engine: SystemInfo of the phone stand-in. Renders nothing.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>A GUID kept in the data folder, so it is stable per data folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(EngineSettings.DataDir, "deviceUniqueIdentifier");
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(EngineSettings.DataDir);
                    File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                }

                return File.ReadAllText(path).Trim();
            }
        }

        public static int systemMemorySize => 4096;
    }
}
