// Stand-in for the Unity engine: Analytics; custom events go to the log. Renders nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", eventData.Select(e => e.Key + "=" + e.Value)) + "}");
            return AnalyticsResult.Ok;
        }
    }
}
