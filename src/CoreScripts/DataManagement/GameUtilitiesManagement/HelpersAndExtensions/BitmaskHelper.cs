namespace CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions
{
    public static class BitmaskHelper
    {
        /// <summary>
        /// True when the mask has any bit of flag set.
        /// </summary>
        public static bool IsSet(this int mask, int flag)
        {
            return (mask & flag) != 0;
        }
    }
}
