namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents gender information that can be associated with an AdRequest.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is 0 and is the default for unassigned Gender values.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
