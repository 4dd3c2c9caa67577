namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Adapter initialization states.
    /// </summary>
    public enum AdapterState
    {
        /// <summary>
        /// NotReady is 0, so an uninitialized AdapterState reads as NotReady.
        /// </summary>
        NotReady,
        Ready
    }
}
