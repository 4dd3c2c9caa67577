/*
 * Owns the analytics adapter. Initialize adds a Unity Analytics adapter to this object and starts
 * a session if it prepares successfully.
 */
using CoreScripts.DataManagement.NetworkManagement.AnalyticsManagement;
using UnityEngine;

namespace CoreScripts.DataManagement.NetworkManagement
{
    public class NetworkPartManager : MonoBehaviour
    {
        /// <summary>
        /// Null until Initialize runs, so logging through it needs Initialize first. Each
        /// Initialize call adds another adapter component.
        /// </summary>
        public IAnalyticsAdapter Analytics { get; private set; }



        public void Initialize()
        {
            StartAnalytics();
        }

        private void StartAnalytics()
        {
            Analytics = gameObject.AddComponent<UnityAnalyticsAdapter>();
            bool analyticsStarted = Analytics.PrepareAnalyticsSystem();
            if (analyticsStarted)
            {
                Analytics.StartSession();
            }
        }
    }
}
