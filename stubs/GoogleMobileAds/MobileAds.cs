// Stands in for the Google Mobile Ads plug-in's entry point and request types (GoogleMobileAds.Api.
// MobileAds, AdRequest, Reward and the event arguments). There is no ad network behind them.

namespace GoogleMobileAds.Api
{
    using System;

    public static class MobileAds
    {
        /// <summary>Nothing to set up: the stand-in reaches no ad network.</summary>
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    /// <summary>Named by the in-tree IAdLoaderClient; no custom native ad is ever loaded.</summary>
    public class CustomNativeEventArgs : EventArgs
    {
    }
}
