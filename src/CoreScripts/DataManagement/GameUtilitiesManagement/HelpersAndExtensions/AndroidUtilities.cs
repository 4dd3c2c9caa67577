using UnityEngine;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions
{
    public static class AndroidUtilities
    {
        public static class VibratorWrapper
        {
            /// <summary>
            /// Vibrates the device once; the platform call has no length, so seconds is not used.
            /// </summary>
            public static void Vibrate(float seconds)
            {
                Handheld.Vibrate();
            }
        }
    }
}
