/*
 * Shows rewarded video ads and credits hard currency when one pays out. PlayAd starts a coroutine
 * that waits up to five seconds for a loaded ad, then either shows it or logs that none was ready
 * and requests another. The ad SDK's reward event only raises a flag. ManualUpdate, which
 * ShopManager forwards each tick, turns that flag into the currency credit and the analytics
 * events. One busy flag blocks overlapping attempts; it is cleared on close, on reward, on the
 * not-ready path and by StopAd.
 */
using System.Collections;
using Firebase.Analytics;
using GoogleMobileAds.Api;
using UnityEngine;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement
{
    public class RewardedVideoPlayer : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Hard currency added for each rewarded view: a balance of 100 becomes 125.
        /// </summary>
        private const int MoneyToWatch          = 25;
        /// <summary>
        /// Longest wait, in seconds, for an ad to finish loading before the attempt gives up.
        /// </summary>
        private const float WaitForAdTime       = 5f;

        private RewardBasedVideoAd _rewardBasedVideo;
        /// <summary>
        /// Set by PlayAd and checked first, so repeated taps while an ad is loading or showing
        /// start no second coroutine.
        /// </summary>
        private bool _tryingToStartAd;
        /// <summary>
        /// Written by the reward event and consumed by ManualUpdate, which resets it so each reward
        /// is credited once.
        /// </summary>
        private bool _rewarded;

        private Coroutine _playAdCoroutine;

        #endregion

        #region UserMethods

        /// <summary>
        /// Handlers are attached once here, and the first ad is requested right away so one may
        /// already be loaded when PlayAd runs.
        /// </summary>
        private void InitializeAds()
        {
            string appId = "ca-app-pub-XXXXXXXXXXXXXXXX~XXXXXXXXXX";

            MobileAds.Initialize(appId);
            _rewardBasedVideo       = RewardBasedVideoAd.Instance;
            _rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            _rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            RequestRewardBasedVideo();
        }
        
        public void Initialize()
        {
            InitializeAds();
            _tryingToStartAd  = false;
        }

        public void ManualUpdate(float deltaTime)
        {
            if (_rewarded)
            {
                _rewarded = false;
                _tryingToStartAd = false;
                FirebaseAnalytics.LogEvent("AdWasSuccessfullyPlayed");
                GameManager.Instance.DataManager.NetworkPart.Analytics
                    .LogEvent("AdPlay", "AdWasSuccessfullyPlayed", "AdWasSuccessfullyPlayed");
                // Reads the balance, adds the reward and writes the new total together with the
                // added amount.
                int money = HardCurrency.Instance.GetMoneyAmount();
                money += MoneyToWatch;
                HardCurrency.Instance.WriteMoney(money, MoneyToWatch);
            }
        }

        public void PlayAd()
        {
            if (_tryingToStartAd)           return;
            _tryingToStartAd = true;
            FirebaseAnalytics.LogEvent("AdTryToStart");
            GameManager.Instance.DataManager.NetworkPart.Analytics
                .LogEvent("AdPlay", "TryToStart", "TryToStart");
            // The handle is kept so StopAd can cancel the wait.
            _playAdCoroutine = StartCoroutine(PlayAdCoroutine());
        }

        public void StopAd()
        {
            if(_playAdCoroutine != null)
            {
                StopCoroutine(_playAdCoroutine);
                _tryingToStartAd = false;
            }
        }
        

        #region Callbacks
        
        /// <summary>
        /// Runs when the ad is dismissed, whether or not it paid out. It frees PlayAd and requests
        /// the next ad.
        /// </summary>
        public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
        {
            _tryingToStartAd = false;
            RequestRewardBasedVideo();
        }

        
        public void HandleRewardBasedVideoRewarded(object sender, Reward args)
        {
            _rewarded = true;
        }

        #endregion

        #region Privates
        
        private IEnumerator PlayAdCoroutine()
        {
            // Polls every 0.1 s, so there are about 50 checks in all. An ad that finishes loading
            // at 1.23 s is shown at the next check, around 1.3 s.
            for (float currentAdWaitTime = 0; !_rewardBasedVideo.IsLoaded() && currentAdWaitTime < WaitForAdTime; currentAdWaitTime += 0.1f)
            {
                yield return new WaitForSeconds(0.1f);
            }
                
            if (_rewardBasedVideo.IsLoaded())
            {
                FirebaseAnalytics.LogEvent("AdPlayStart");
                GameManager.Instance.DataManager.NetworkPart.Analytics
                    .LogEvent("AdPlay", "AdPlayStart", "AdPlayStart");
                _rewardBasedVideo.Show();    
            }
            else
            {
                // Not loaded in time: a fresh ad is requested and the busy flag is cleared so the
                // player can try again.
                FirebaseAnalytics.LogEvent("AdIsNotReady");
                GameManager.Instance.DataManager.NetworkPart.Analytics
                    .LogEvent("AdPlay", "AdIsNotReady", "AdIsNotReady");
                
                RequestRewardBasedVideo();
                _tryingToStartAd = false;
            }
        }

        private void RequestRewardBasedVideo()
        {
            string adId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

            _rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), adId);
        }


        #endregion

        #endregion   
 
    }
}
