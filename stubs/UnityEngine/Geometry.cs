// Stand-in for Unity's geometry value types: Bounds, Ray, Rect and the Space enum.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>An axis-aligned box given by its centre and half-size (extents).</summary>
    public struct Bounds : IEquatable<Bounds>
    {
        private Vector3 _center;
        private Vector3 _extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            _center = center;
            _extents = size * 0.5f;
        }

        public Vector3 center
        {
            get => _center;
            set => _center = value;
        }

        public Vector3 size
        {
            get => _extents * 2f;
            set => _extents = value * 0.5f;
        }

        public Vector3 extents
        {
            get => _extents;
            set => _extents = value;
        }

        public Vector3 min
        {
            get => _center - _extents;
            set => SetMinMax(value, max);
        }

        public Vector3 max
        {
            get => _center + _extents;
            set => SetMinMax(min, value);
        }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            _extents = (max - min) * 0.5f;
            _center = min + _extents;
        }

        /// <summary>Grows the box to include <paramref name="point"/>.</summary>
        public void Encapsulate(Vector3 point)
        {
            var lo = min;
            var hi = max;
            SetMinMax(new Vector3(Math.Min(lo.x, point.x), Math.Min(lo.y, point.y), Math.Min(lo.z, point.z)),
                new Vector3(Math.Max(hi.x, point.x), Math.Max(hi.y, point.y), Math.Max(hi.z, point.z)));
        }

        /// <summary>Grows the box to include <paramref name="bounds"/>.</summary>
        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.min);
            Encapsulate(bounds.max);
        }

        /// <summary>Grows the size by <paramref name="amount"/> along every axis.</summary>
        public void Expand(float amount) => _extents += new Vector3(amount, amount, amount) * 0.5f;

        public void Expand(Vector3 amount) => _extents += amount * 0.5f;

        /// <summary>True when the point lies inside or on the box.</summary>
        public bool Contains(Vector3 point)
        {
            var lo = min;
            var hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y &&
                   point.z >= lo.z && point.z <= hi.z;
        }

        /// <summary>True when the two boxes overlap or touch.</summary>
        public bool Intersects(Bounds other)
        {
            var lo = min;
            var hi = max;
            var olo = other.min;
            var ohi = other.max;
            return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
        }

        public static bool operator ==(Bounds a, Bounds b) => a.center == b.center && a.extents == b.extents;
        public static bool operator !=(Bounds a, Bounds b) => !(a == b);

        public bool Equals(Bounds other) => _center.Equals(other._center) && _extents.Equals(other._extents);
        public override bool Equals(object other) => other is Bounds b && Equals(b);
        public override int GetHashCode() => HashCode.Combine(_center, _extents);
        public override string ToString() => $"Center: {_center}, Extents: {_extents}";
    }

    /// <summary>A half-line; its direction is always normalized.</summary>
    public struct Ray
    {
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction
        {
            get => _direction;
            set => _direction = value.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + _direction * distance;

        public override string ToString() => $"Origin: {origin}, Dir: {_direction}";
    }

    /// <summary>A 2D rectangle from its corner (x, y) and size.</summary>
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
    }

    /// <summary>The coordinate space a transform operation works in.</summary>
    public enum Space
    {
        World = 0,
        Self = 1,
    }
}
