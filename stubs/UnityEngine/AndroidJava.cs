// Stand-in for the Unity engine: the native Android bridge. Calls are recorded and answer default values. Renders nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Every call made through the bridge, as "class.member(args)".</summary>
        public static readonly List<string> Calls = new List<string>();

        private readonly string _className;

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
            Record("<init>", args);
        }

        public void Call(string methodName, params object[] args)
        {
            Record(methodName, args);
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
        }

        /// <summary>Records the call; the answer is "" for a string, a bridge object named after the member for a Java object, else default(T).</summary>
        private T Record<T>(string member, object[] args)
        {
            Record(member, args);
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
