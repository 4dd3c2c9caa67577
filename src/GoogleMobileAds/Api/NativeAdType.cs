namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents a native template type to load ads for.
    /// </summary>
    public enum NativeAdType
    {
        // The native ad format loaded by this AdLoader is a custom native
        // template.
        CustomTemplate
    }
}
