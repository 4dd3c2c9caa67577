// Stand-in for Unity's Random, backed by a System.Random.
namespace UnityEngine
{
    /// <summary>Unity's random numbers: the int Range excludes its top, the float Range includes both ends.</summary>
    public static class Random
    {
        private static System.Random _random = new System.Random();

        /// <summary>A fixed sequence from here on, so that every engine reset replays the same numbers.</summary>
        internal static void Reseed() => _random = new System.Random(0);

        /// <summary>A number in 0..1.</summary>
        public static float value => (float)_random.NextDouble();

        /// <summary>An int in min..max-1; min when max is not above min.</summary>
        public static int Range(int min, int max) => max > min ? _random.Next(min, max) : min;

        /// <summary>A float in min..max.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>A rotation drawn uniformly from all rotations.</summary>
        public static Quaternion rotationUniform
        {
            get
            {
                // Shoemake's method: three uniform numbers give a uniform unit quaternion.
                float u1 = value, u2 = value * 2f * Mathf.PI, u3 = value * 2f * Mathf.PI;
                float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
                return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
            }
        }
    }
}
