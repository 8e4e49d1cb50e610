// Stand-in for the Unity engine: the native Android bridge. Calls are recorded and answer default values, but for a device
// whose user allows each permission the app asks for (remembered in the data folder), a URL check that asks the URL
// (through WWW and GAME_HOSTS) and a video ad that plays to its end and tells the app it closed. Renders nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Every call made through the bridge, as "class.member(args)".</summary>
        public static readonly List<string> Calls = new List<string>();

        /// <summary>The plugin's permission checks, each with the request that the user allows.</summary>
        private static readonly Dictionary<string, string> _permissions = new Dictionary<string, string>
        {
            { "HasContactPermissions", "AskForDeviceContactsPermission" },
            { "HasReadAndWritePermission", "AskForReadAndWritePermission" },
            { "HasLocationPermission", "AskForDeviceLocationPermission" }
        };

        private readonly string _className;

        private static string Granted => Path.Combine(EngineSettings.DataDir, "permissions");

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
            Record("<init>", args);
        }

        public void Call(string methodName, params object[] args)
        {
            Record(methodName, args);
            if (methodName == "ShowVideoAd" || methodName == "ShowVideoAdUrl")
            {
                EngineLoop.NextFrame(() => GameObject.Find("NativeManager")?.SendMessage("onTalnetroAdClose", string.Empty));
            }
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Record<T>(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Record<T>(methodName, args);
        }

        public T Get<T>(string fieldName)
        {
            return Record<T>(fieldName, null);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Record<T>(fieldName, null);
        }

        public void Dispose()
        {
        }

        private void Record(string member, object[] args)
        {
            Calls.Add(_className + "." + member + (args == null ? "" : "(" + string.Join(", ", args) + ")"));
            if (_permissions.ContainsValue(member))
            {
                Directory.CreateDirectory(EngineSettings.DataDir);
                File.AppendAllLines(Granted, new[] { member });
            }
        }

        /// <summary>The HTTP status code of a GET of the URL, 0 when nothing answers.</summary>
        private static int UrlResponse(string url)
        {
            WWW www = new WWW(url);
            SpinWait.SpinUntil(() => www.isDone, TimeSpan.FromSeconds(10));
            return www.responseHeaders.TryGetValue("STATUS", out string status) ? int.Parse(status.Split(' ')[1]) : 0;
        }

        /// <summary>
        /// Records the call; the answer is whether the user allowed it for a permission check, "" for a string, a bridge
        /// object named after the member for a Java object, else default(T).
        /// </summary>
        private T Record<T>(string member, object[] args)
        {
            Record(member, args);
            if (_permissions.TryGetValue(member, out string request))
            {
                return (T)(object)(File.Exists(Granted) && Array.IndexOf(File.ReadAllLines(Granted), request) >= 0);
            }
            if (member == "GetUrlResponse")
            {
                return (T)(object)UrlResponse((string)args[0]);
            }
            if (typeof(T) == typeof(string))
            {
                return (T)(object)"";
            }

            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(_className + "." + member) : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
