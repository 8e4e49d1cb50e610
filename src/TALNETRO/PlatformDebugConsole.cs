/*
 * Gates logging statically: Print and PrintError pass a message to Debug.Log or Debug.LogError
 * only when _showDebug is true. When _showOnlyTestLogs is also true, only calls made with testing
 * set to true are logged. Both flags start false and nothing in the class sets them, so by default
 * nothing is written.
 */
using UnityEngine;

namespace TALNETRO
{
    public class PlatformDebugConsole : MonoBehaviour
    {
        private static bool _showDebug = false;

        private static bool _showOnlyTestLogs = false;

        public static void Print(string message, bool testing = false)
        {
            if (_showDebug)
            {
                if (_showOnlyTestLogs)
                {
                    if (testing)
                    {
                        Debug.Log(message);
                    }
                }
                else
                {
                    Debug.Log(message);
                }
            }
        }

        public static void PrintError(string message, bool testing = false)
        {
            if (_showDebug)
            {
                if (_showOnlyTestLogs)
                {
                    if (testing)
                    {
                        Debug.LogError(message);
                    }
                }
                else
                {
                    Debug.LogError(message);
                }
            }
        }
    }
}
