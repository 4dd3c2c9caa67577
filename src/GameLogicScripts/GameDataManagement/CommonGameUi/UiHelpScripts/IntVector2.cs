/*
 * Integer 2D vector with component-wise arithmetic, equality and a matching hash. Adding or
 * subtracting a Vector2 casts each float component to int first, which truncates toward zero.
 */
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts
{
    public struct IntVector2
    {
        public int x;
        public int y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static IntVector2 operator +(IntVector2 a, IntVector2 b)
        {
            return new IntVector2(a.x + b.x, a.y + b.y);
        }

        public static IntVector2 operator +(IntVector2 a, Vector2 b)
        {
            // Each component is truncated, not rounded: 1.7 adds 1 and -1.7 adds -1.
            return new IntVector2(a.x + (int)b.x, a.y + (int)b.y);
        }

        public static IntVector2 operator -(IntVector2 a, IntVector2 b)
        {
            return new IntVector2(a.x - b.x, a.y - b.y);
        }

        public static IntVector2 operator -(IntVector2 a, Vector2 b)
        {
            return new IntVector2(a.x - (int)b.x, a.y - (int)b.y);
        }

        public static IntVector2 operator *(IntVector2 a, int b)
        {
            return new IntVector2(a.x * b, a.y * b);
        }

        public static bool operator ==(IntVector2 a, IntVector2 b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(IntVector2 a, IntVector2 b)
        {
            return a.x != b.x || a.y != b.y;
        }

        public int SqrMagnitude
        {
            // Example: (3, 4) gives 25; no square root is taken.
            get { return x * x + y * y; }
        }

        public bool Equals(IntVector2 other)
        {
            return x == other.x && y == other.y;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            // Only a boxed IntVector2 with the same components counts as equal; any other type
            // gives false.
            return obj is IntVector2 && Equals((IntVector2)obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplication wrap instead of throwing in checked builds; (1, 2)
            // hashes to 397 ^ 2 = 399.
            unchecked
            {
                return (x * 397) ^ y;
            }
        }
    }
}
