namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Specifies the screen location for an AdView object.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// The AdView is centered at the top of the screen.
        /// </summary>
        Top,

        /// <summary>
        /// The AdView is centered at the bottom of the screen.
        /// </summary>
        Bottom,

        /// <summary>
        /// The AdView is positioned the top-left corner of the screen.
        /// </summary>
        TopLeft,

        /// <summary>
        /// The AdView is positioned at the top-right corner of the screen.
        /// </summary>
        TopRight,

        /// <summary>
        /// The AdView is positioned the bottom-left corner of the screen.
        /// </summary>
        BottomLeft,

        /// <summary>
        /// The AdView is positioned the bottom-right corner of the screen.
        /// </summary>
        BottomRight,

        /// <summary>
        /// The AdView is positioned center of the screen.
        /// </summary>
        Center
    }
}
