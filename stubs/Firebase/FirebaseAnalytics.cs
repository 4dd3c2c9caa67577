// Stands in for Firebase Analytics (Firebase.Analytics.FirebaseAnalytics): logs each event with
// Debug.Log and sends nothing.

namespace Firebase.Analytics
{
    using System.Linq;
    using UnityEngine;

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            Debug.Log("[Firebase] " + name);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("[Firebase] " + name + string.Concat(parameters.Select(p => " " + p.Name + "=" + p.Value)));
        }
    }
}
