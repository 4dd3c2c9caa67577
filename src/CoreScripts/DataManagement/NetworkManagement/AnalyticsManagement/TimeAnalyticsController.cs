/*
 * Counts total play time across sessions and logs a GameTime analytics event the first time the
 * total passes each milestone from 30 seconds to 3 hours. Initialize loads the total from
 * PlayerPrefs, Update adds each frame's time to it, and the total is written back about every ten
 * seconds.
 */
using UnityEngine;

namespace CoreScripts.DataManagement.NetworkManagement.AnalyticsManagement
{
    public class TimeAnalyticsController : MonoBehaviour
    {
        #region Fields

        public float SecondsPlayed;

        private IAnalyticsAdapter _analytics;

        private bool _initialized;

        /// <summary>
        /// Countdown to the next PlayerPrefs write. The stored total can trail the live one by up
        /// to about 10 s.
        /// </summary>
        private float _timeToSave = 10f;

        #endregion

        #region Initialization

        public void Initialize(IAnalyticsAdapter analytics)
        {
            _analytics = analytics;

            // Without a saved value, the count starts from zero.
            if (PlayerPrefs.HasKey("SecondsPlayed"))
                SecondsPlayed = PlayerPrefs.GetFloat("SecondsPlayed");

            _initialized = true;
        }

        #endregion

        #region MonoBehMethods

        private void Update()
        {
            // Update does nothing until Initialize supplies the analytics adapter.
            if (!_initialized) return;

            var prev = SecondsPlayed;
            SecondsPlayed += Time.deltaTime;

            // A milestone fires on the frame that crosses it, so a restored total of 45 never logs
            // "30 sec" again. The else-if chain logs at most one event per frame: a frame that
            // jumps from 29 to 61 logs only "30 sec".
            if (prev < 30f && SecondsPlayed >= 30f)
            {
                _analytics.LogEvent("GameTime", "30 sec", "30 sec");
            }
            else if (prev < 60f && SecondsPlayed >= 60f)
            {
                _analytics.LogEvent("GameTime", "60 sec", "60 sec");
            }
            else if (prev < 120f && SecondsPlayed >= 120f)
            {
                _analytics.LogEvent("GameTime", "2 min", "2 min");
            }
            else if (prev < 180f && SecondsPlayed >= 180f)
            {
                _analytics.LogEvent("GameTime", "3 min", "3 min");
            }
            else if (prev < 300f && SecondsPlayed >= 300f)
            {
                _analytics.LogEvent("GameTime", "5 min", "5 min");
            }
            else if (prev < 420f && SecondsPlayed >= 420f)
            {
                _analytics.LogEvent("GameTime", "7 min", "7 min");
            }
            else if (prev < 600f && SecondsPlayed >= 600f)
            {
                _analytics.LogEvent("GameTime", "10 min", "10 min");
            }
            else if (prev < 900f && SecondsPlayed >= 900f)
            {
                _analytics.LogEvent("GameTime", "15 min", "15 min");
            }
            else if (prev < 1200f && SecondsPlayed >= 1200f)
            {
                _analytics.LogEvent("GameTime", "20 min", "20 min");
            }
            else if (prev < 3600f && SecondsPlayed >= 3600f)
            {
                _analytics.LogEvent("GameTime", "60 min", "60 min");
            }
            else if (prev < 7200f && SecondsPlayed >= 7200f)
            {
                _analytics.LogEvent("GameTime", "2 hours", "2 hours");
            }
            else if (prev < 10800f && SecondsPlayed >= 10800f)
            {
                _analytics.LogEvent("GameTime", "3 hours", "3 hours");
            }

            _timeToSave -= Time.deltaTime;
            // After saving, the countdown restarts at 10 s.
            if (_timeToSave < 0f)
            {
                PlayerPrefs.SetFloat("SecondsPlayed", SecondsPlayed);
                PlayerPrefs.Save();
                _timeToSave = 10f;
            }
        }
        
        #endregion
    }

}
