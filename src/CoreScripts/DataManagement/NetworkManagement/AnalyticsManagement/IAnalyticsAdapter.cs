/*
 * Contract that puts an analytics backend behind four calls: setup, session start, screen logging
 * and categorised event logging.
 */
namespace CoreScripts.DataManagement.NetworkManagement.AnalyticsManagement
{
    public interface IAnalyticsAdapter
    {
        bool PrepareAnalyticsSystem();
        void StartSession();
        void LogScreen(string screen);

        /// <summary>
        /// The value argument defaults to 1 when it is omitted.
        /// </summary>
        void LogEvent(string eventCategory, string eventAction,
            string eventLabel, long value = 1);
    }
}
