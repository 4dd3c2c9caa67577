// Stands in for Unity Analytics (UnityEngine.Analytics.Analytics): custom events are logged with
// Debug.Log and sent nowhere.

namespace UnityEngine.Analytics
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Custom events are only logged and always answer Ok, where Unity can also report failures
    /// such as NotInitialized.
    /// </summary>
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            Debug.Log("[Analytics] " + customEventName);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("[Analytics] " + customEventName + " {" +
                      string.Join(",", eventData.Select(pair => pair.Key + "=" + pair.Value)) + "}");
            return AnalyticsResult.Ok;
        }
    }
}
