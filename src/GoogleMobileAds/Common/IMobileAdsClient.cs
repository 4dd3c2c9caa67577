/*
 * Platform-side contract for global ads setup: initialising with an app id, setting the volume and
 * mute state, and pausing on iOS when in the background.
 */
namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        void Initialize(string appId);

        void SetApplicationVolume(float volume);

        void SetApplicationMuted(bool muted);

        void SetiOSAppPauseOnBackground(bool pause);
    }
}
