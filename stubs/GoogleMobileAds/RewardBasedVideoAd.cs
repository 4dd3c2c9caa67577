// Stands in for the Google Mobile Ads plug-in's rewarded video (GoogleMobileAds.Api.RewardBasedVideoAd).
// No ad is ever loaded: LoadAd fails with "No fill", IsLoaded stays false and Show does nothing.
// Only StandInLoadAd, called by a test, loads one; nothing in the game or the host calls it.

namespace GoogleMobileAds.Api
{
    using System;

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd _instance;

        /// <summary>The reward of the loaded ad; null while no ad is loaded.</summary>
        private Reward _loadedReward;

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance => _instance ?? (_instance = new RewardBasedVideoAd());

        public event EventHandler<EventArgs> OnAdLoaded;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public event EventHandler<EventArgs> OnAdOpening;

        public event EventHandler<EventArgs> OnAdStarted;

        public event EventHandler<Reward> OnAdRewarded;

        public event EventHandler<EventArgs> OnAdClosed;

        public bool IsLoaded()
        {
            return _loadedReward != null;
        }

        /// <summary>No ad network answers: the request fails with "No fill".</summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
        }

        /// <summary>
        /// Plays the loaded ad to its end: opening, started, rewarded, closed. It is used up
        /// before the events fire. Without a loaded ad nothing happens.
        /// </summary>
        public void Show()
        {
            Reward reward = _loadedReward;
            if (reward == null) return;
            _loadedReward = null;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, reward);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Stand-in only, for tests: nothing in the game or the host calls it. Loads an ad that
        /// grants <paramref name="reward"/> when shown, and raises OnAdLoaded.
        /// </summary>
        public void StandInLoadAd(Reward reward)
        {
            _loadedReward = reward ?? throw new ArgumentNullException(nameof(reward));
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }
    }
}
