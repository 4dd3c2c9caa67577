// Stand-in for Unity's Color and ColorUtility, written from the callers in src/.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>An RGBA colour with float channels, 0..1. == compares with Unity's vector tolerance.</summary>
    public struct Color : IEquatable<Color>
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color yellow => new Color(1f, 0.921568632f, 0.0156862754f, 1f);
        public static Color cyan => new Color(0f, 1f, 1f, 1f);
        public static Color magenta => new Color(1f, 0f, 1f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color clear => new Color(0f, 0f, 0f, 0f);

        /// <summary>Linear blend, t clamped to 0..1.</summary>
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Color operator +(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
        public static Color operator -(Color a, Color b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a);
        public static Color operator *(Color a, Color b) => new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
        public static Color operator *(Color a, float d) => new Color(a.r * d, a.g * d, a.b * d, a.a * d);
        public static Color operator *(float d, Color a) => a * d;
        public static Color operator /(Color a, float d) => new Color(a.r / d, a.g / d, a.b / d, a.a / d);
        public static bool operator ==(Color a, Color b) => (Vector4)a == (Vector4)b;
        public static bool operator !=(Color a, Color b) => !(a == b);

        public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
        public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);

        public bool Equals(Color other) => r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
        public override bool Equals(object other) => other is Color c && Equals(c);
        /// <summary>
        /// HashCode.Combine is seeded anew in each process, so a colour's hash changes between
        /// runs, unlike Unity, which takes the hash of the colour's Vector4 and gives the same
        /// value every run.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    /// <summary>Reads and writes HTML colour strings.</summary>
    public static class ColorUtility
    {
        private static readonly Dictionary<string, string> Named = new Dictionary<string, string>
        {
            { "red", "#FF0000" }, { "cyan", "#00FFFF" }, { "blue", "#0000FF" }, { "darkblue", "#0000A0" },
            { "lightblue", "#ADD8E6" }, { "purple", "#800080" }, { "yellow", "#FFFF00" }, { "lime", "#00FF00" },
            { "fuchsia", "#FF00FF" }, { "white", "#FFFFFF" }, { "silver", "#C0C0C0" }, { "grey", "#808080" },
            { "black", "#000000" }, { "orange", "#FFA500" }, { "brown", "#A52A2A" }, { "maroon", "#800000" },
            { "green", "#008000" }, { "olive", "#808000" }, { "navy", "#000080" }, { "teal", "#008080" },
            { "aqua", "#00FFFF" }, { "magenta", "#FF00FF" },
        };

        /// <summary>
        /// Parses "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" or a colour name. On failure it returns false
        /// and the colour is black with zero alpha.
        /// </summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color(0f, 0f, 0f, 0f);
            if (string.IsNullOrEmpty(htmlString))
            {
                return false;
            }

            if (htmlString[0] != '#')
            {
                if (!Named.TryGetValue(htmlString.ToLowerInvariant(), out htmlString))
                {
                    return false;
                }
            }

            string hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                // Short form: each digit is doubled.
                var doubled = new char[hex.Length * 2];
                for (int i = 0; i < hex.Length; i++)
                {
                    doubled[2 * i] = doubled[2 * i + 1] = hex[i];
                }

                hex = new string(doubled);
            }

            if ((hex.Length != 6 && hex.Length != 8) ||
                !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint value))
            {
                return false;
            }

            if (hex.Length == 6)
            {
                value = (value << 8) | 0xFF;
            }

            color = new Color((value >> 24) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f,
                (value & 0xFF) / 255f);
            return true;
        }
    }
}
