/*
 * Implements IAnalyticsAdapter on Unity Analytics custom events. Sessions, screens and categorized
 * events each become one custom event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace CoreScripts.DataManagement.NetworkManagement.AnalyticsManagement
{
    public class UnityAnalyticsAdapter : MonoBehaviour, IAnalyticsAdapter
    {
        public bool PrepareAnalyticsSystem()
        {
            // Needs no setup, so it always reports success.
            return true;
        }

        public void StartSession()
        {
            Analytics.CustomEvent("start_session");
        }

        public void LogScreen(string screen)
        {
            var parameters = new Dictionary<string, object>
            {
                {"screen_name", screen}
            };
            
            Analytics.CustomEvent("screen_view", parameters);
        }

        public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value = 1)
        {
            var parameters = new Dictionary<string, object>
            {
                {"eventAction", eventAction},
                {"eventLabel", eventLabel},
                {"value", value}
            };
            // The category becomes the event name. Action, label and value, which is 1 by default,
            // go in as parameters.
            Analytics.CustomEvent(eventCategory, parameters);
        }
    }
}
