// Stand-in for Unity's engine: Application, Screen, QualitySettings and Handheld, with the enums
// their callers name.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// The GAME_DATA_DIR environment variable if set, else userdata/ in the working folder;
        /// created if missing.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Directory.GetCurrentDirectory(), "userdata");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>A desktop player: WindowsPlayer on Windows, else LinuxPlayer.</summary>
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;

        public static SystemLanguage systemLanguage => SystemLanguage.English;

        public static int targetFrameRate { get; set; } = -1;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum SystemLanguage
    {
        English,
        French,
        German,
        Indonesian,
        Italian,
        Japanese,
        Korean,
        Polish,
        Portuguese,
        Russian,
        Spanish,
        Thai,
        Turkish,
        Unknown
    }

    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }
    }

    /// <summary>
    /// The window: 1280x720 until SetResolution changes it.
    /// </summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1280;

        public static int height { get; private set; } = 720;

        public static Resolution currentResolution => new Resolution { width = width, height = height };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        /// <summary>A restart: the screen is back at its start size.</summary>
        internal static void Reset() => SetResolution(1280, 720, true);
    }

    /// <summary>
    /// Holds the quality values set on it; nothing is rendered.
    /// </summary>
    public static class QualitySettings
    {
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;

        public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;

        public static float shadowDistance { get; set; } = 150f;

        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;

        public static float shadowNearPlaneOffset { get; set; } = 3f;

        public static int shadowCascades { get; set; } = 4;

        public static int masterTextureLimit { get; set; }
    }

    public enum ShadowQuality
    {
        Disable = 0,
        HardOnly = 1,
        All = 2
    }

    public enum ShadowProjection
    {
        CloseFit = 0,
        StableFit = 1
    }

    public enum ShadowResolution
    {
        Low = 0,
        Medium = 1,
        High = 2,
        VeryHigh = 3
    }

    public static class Handheld
    {
        /// <summary>There is no vibrator: the call is logged.</summary>
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }
}
