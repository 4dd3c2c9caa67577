// Stands in for the shape geometry of Unity's physics engine (PhysX): world-space shapes of the
// colliders, ray casts against boxes, capsules (spheres are capsules of no length) and triangles,
// and the overlap tests of the box and capsule queries. Touching shapes do not overlap.

using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Shapes
    {
        /// <summary>Overlaps shallower than this (in world units) count as touching.</summary>
        private const float Touch = 1e-4f;

        /// <summary>An oriented box: centre, unit axes and the half extents along them.</summary>
        internal struct Box
        {
            public Vector3 Center;
            public Vector3[] Axes;
            public float[] Half;

            public Box(Vector3 center, Vector3 halfExtents, Quaternion rotation)
            {
                Center = center;
                Axes = new[] { rotation * Vector3.right, rotation * Vector3.up, rotation * Vector3.forward };
                Half = new[] { Math.Abs(halfExtents.x), Math.Abs(halfExtents.y), Math.Abs(halfExtents.z) };
            }

            public Vector3[] Corners()
            {
                var corners = new Vector3[8];
                for (int i = 0; i < 8; i++)
                {
                    corners[i] = Center + Axes[0] * ((i & 1) == 0 ? -Half[0] : Half[0])
                        + Axes[1] * ((i & 2) == 0 ? -Half[1] : Half[1]) + Axes[2] * ((i & 4) == 0 ? -Half[2] : Half[2]);
                }
                return corners;
            }
        }

        internal enum Kind
        {
            Box,
            Capsule,
            Mesh
        }

        /// <summary>A collider in world space: a box, a capsule (segment A-B, radius R) or triangles.</summary>
        internal sealed class Shape
        {
            public Kind Kind;
            public Box Box;
            public Vector3 A, B;
            public float R;
            public Vector3[] Vertices;
            public int[] Triangles;
        }

        private static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));

        private static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));

        #region Shapes

        /// <summary>The world axis-aligned box around a shape.</summary>
        public static void Aabb(Shape shape, out Vector3 min, out Vector3 max)
        {
            switch (shape.Kind)
            {
                case Kind.Box:
                    var b = shape.Box;
                    var reach = Vector3.zero;
                    for (int i = 0; i < 3; i++)
                    {
                        var a = b.Axes[i];
                        reach += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z)) * b.Half[i];
                    }
                    min = b.Center - reach;
                    max = b.Center + reach;
                    break;
                case Kind.Capsule:
                    var r = new Vector3(shape.R, shape.R, shape.R);
                    min = Min(shape.A, shape.B) - r;
                    max = Max(shape.A, shape.B) + r;
                    break;
                default:
                    min = max = Vector3.zero;
                    var used = false;
                    foreach (int index in shape.Triangles)
                    {
                        var v = shape.Vertices[index];
                        min = used ? Min(min, v) : v;
                        max = used ? Max(max, v) : v;
                        used = true;
                    }
                    break;
            }
        }

        /// <summary>Where a ray (unit direction) first enters a shape. A ray starting inside a box or
        /// capsule does not hit it, as in Unity; triangles are hit from both sides, and the normal is
        /// turned to face the ray.</summary>
        public static bool Raycast(Shape shape, Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            switch (shape.Kind)
            {
                case Kind.Box:
                    return RayBox(origin, direction, shape.Box, out distance, out normal);
                case Kind.Capsule:
                    return RayCapsule(origin, direction, shape.A, shape.B, shape.R, out distance, out normal);
                default:
                    distance = float.PositiveInfinity;
                    normal = default;
                    // Back faces of triangles are hit here, while Unity leaves them out by default
                    // because Physics.queriesHitBackfaces starts as false.
                    for (int i = 0; i + 2 < shape.Triangles.Length; i += 3)
                    {
                        if (RayTriangle(origin, direction, shape.Vertices[shape.Triangles[i]], shape.Vertices[shape.Triangles[i + 1]],
                                shape.Vertices[shape.Triangles[i + 2]], out float t, out Vector3 n) && t < distance)
                        {
                            distance = t;
                            normal = n;
                        }
                    }
                    return distance < float.PositiveInfinity;
            }
        }

        /// <summary>Whether a shape overlaps an oriented box.</summary>
        public static bool Overlaps(Shape shape, Box box)
        {
            switch (shape.Kind)
            {
                case Kind.Box:
                    var axes = new List<Vector3>(box.Axes);
                    axes.AddRange(shape.Box.Axes);
                    foreach (var a in box.Axes)
                    {
                        foreach (var b in shape.Box.Axes)
                        {
                            axes.Add(Vector3.Cross(a, b));
                        }
                    }
                    return SatOverlap(box.Corners(), shape.Box.Corners(), axes);
                case Kind.Capsule:
                    return SegmentMin(shape.A, shape.B, p => PointBox(p, box)) < shape.R - Touch;
                default:
                    var corners = box.Corners();
                    for (int i = 0; i + 2 < shape.Triangles.Length; i += 3)
                    {
                        var tri = new[] { shape.Vertices[shape.Triangles[i]], shape.Vertices[shape.Triangles[i + 1]], shape.Vertices[shape.Triangles[i + 2]] };
                        var triAxes = new List<Vector3>(box.Axes) { Vector3.Cross(tri[1] - tri[0], tri[2] - tri[0]) };
                        foreach (var a in box.Axes)
                        {
                            for (int e = 0; e < 3; e++)
                            {
                                triAxes.Add(Vector3.Cross(a, tri[(e + 1) % 3] - tri[e]));
                            }
                        }
                        if (SatOverlap(corners, tri, triAxes))
                        {
                            return true;
                        }
                    }
                    return false;
            }
        }

        /// <summary>Whether a shape overlaps the capsule around segment a-b with radius r.</summary>
        public static bool Overlaps(Shape shape, Vector3 a, Vector3 b, float r)
        {
            switch (shape.Kind)
            {
                case Kind.Box:
                    return SegmentMin(a, b, p => PointBox(p, shape.Box)) < r - Touch;
                case Kind.Capsule:
                    return SegmentMin(a, b, p => PointSegment(p, shape.A, shape.B)) < r + shape.R - Touch;
                default:
                    for (int i = 0; i + 2 < shape.Triangles.Length; i += 3)
                    {
                        var v0 = shape.Vertices[shape.Triangles[i]];
                        var v1 = shape.Vertices[shape.Triangles[i + 1]];
                        var v2 = shape.Vertices[shape.Triangles[i + 2]];
                        if (SegmentMin(a, b, p => PointTriangle(p, v0, v1, v2)) < r - Touch)
                        {
                            return true;
                        }
                    }
                    return false;
            }
        }

        #endregion

        #region Ray casts

        /// <summary>Slab test in the box's own axes.</summary>
        private static bool RayBox(Vector3 origin, Vector3 direction, Box box, out float distance, out Vector3 normal)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            distance = 0f;
            normal = default;
            var relative = origin - box.Center;
            for (int i = 0; i < 3; i++)
            {
                float o = Vector3.Dot(relative, box.Axes[i]), d = Vector3.Dot(direction, box.Axes[i]);
                if (Math.Abs(d) < 1e-9f)
                {
                    if (Math.Abs(o) > box.Half[i])
                    {
                        return false;
                    }
                    continue;
                }
                float side = Math.Sign(d);
                float enter = (-side * box.Half[i] - o) / d, leave = (side * box.Half[i] - o) / d;
                if (enter > near)
                {
                    near = enter;
                    normal = box.Axes[i] * -side;
                }
                far = Math.Min(far, leave);
            }
            if (near > far || near < 0f)
            {
                return false;
            }
            distance = near;
            return true;
        }

        private static bool RayCapsule(Vector3 origin, Vector3 direction, Vector3 a, Vector3 b, float r, out float distance, out Vector3 normal)
        {
            distance = float.PositiveInfinity;
            normal = default;
            if (r <= 0f || PointSegment(origin, a, b) <= r)
            {
                return false;
            }
            RaySphere(origin, direction, a, r, ref distance, ref normal);
            RaySphere(origin, direction, b, r, ref distance, ref normal);
            var axis = b - a;
            float length = axis.magnitude;
            if (length > 1e-9f)
            {
                axis *= 1f / length;
                var m = origin - a;
                var mPerp = m - axis * Vector3.Dot(m, axis);
                var dPerp = direction - axis * Vector3.Dot(direction, axis);
                float qa = Vector3.Dot(dPerp, dPerp), qb = Vector3.Dot(mPerp, dPerp), qc = Vector3.Dot(mPerp, mPerp) - r * r;
                float disc = qb * qb - qa * qc;
                if (qa > 1e-12f && disc >= 0f)
                {
                    float t = (-qb - MathF.Sqrt(disc)) / qa;
                    float s = Vector3.Dot(m + direction * t, axis);
                    if (t >= 0f && t < distance && s >= 0f && s <= length)
                    {
                        distance = t;
                        normal = (origin + direction * t - (a + axis * s)) * (1f / r);
                    }
                }
            }
            return distance < float.PositiveInfinity;
        }

        private static void RaySphere(Vector3 origin, Vector3 direction, Vector3 center, float r, ref float distance, ref Vector3 normal)
        {
            var m = origin - center;
            float qb = Vector3.Dot(m, direction), disc = qb * qb - (Vector3.Dot(m, m) - r * r);
            if (disc < 0f)
            {
                return;
            }
            float t = -qb - MathF.Sqrt(disc);
            if (t >= 0f && t < distance)
            {
                distance = t;
                normal = (m + direction * t) * (1f / r);
            }
        }

        /// <summary>Möller–Trumbore, both faces.</summary>
        private static bool RayTriangle(Vector3 origin, Vector3 direction, Vector3 v0, Vector3 v1, Vector3 v2, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = default;
            var e1 = v1 - v0;
            var e2 = v2 - v0;
            var p = Vector3.Cross(direction, e2);
            float det = Vector3.Dot(e1, p);
            if (Math.Abs(det) < 1e-12f)
            {
                return false;
            }
            float inv = 1f / det;
            var s = origin - v0;
            float u = Vector3.Dot(s, p) * inv;
            if (u < 0f || u > 1f)
            {
                return false;
            }
            var q = Vector3.Cross(s, e1);
            float v = Vector3.Dot(direction, q) * inv;
            if (v < 0f || u + v > 1f)
            {
                return false;
            }
            distance = Vector3.Dot(e2, q) * inv;
            if (distance < 0f)
            {
                return false;
            }
            normal = Vector3.Cross(e1, e2);
            normal /= normal.magnitude;
            if (Vector3.Dot(normal, direction) > 0f)
            {
                normal = -normal;
            }
            return true;
        }

        #endregion

        #region Distances and separating axes

        private static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            float lengthSq = Vector3.Dot(ab, ab);
            if (lengthSq < 1e-12f)
            {
                return a;
            }
            return a + ab * Math.Clamp(Vector3.Dot(p - a, ab) / lengthSq, 0f, 1f);
        }

        private static float PointSegment(Vector3 p, Vector3 a, Vector3 b) => (p - ClosestOnSegment(p, a, b)).magnitude;

        private static float PointBox(Vector3 p, Box box)
        {
            var relative = p - box.Center;
            float sum = 0f;
            for (int i = 0; i < 3; i++)
            {
                float outside = Math.Abs(Vector3.Dot(relative, box.Axes[i])) - box.Half[i];
                if (outside > 0f)
                {
                    sum += outside * outside;
                }
            }
            return MathF.Sqrt(sum);
        }

        private static float PointTriangle(Vector3 p, Vector3 v0, Vector3 v1, Vector3 v2)
        {
            var n = Vector3.Cross(v1 - v0, v2 - v0);
            float nSq = Vector3.Dot(n, n);
            if (nSq > 1e-12f)
            {
                var q = p - n * (Vector3.Dot(p - v0, n) / nSq);
                if (Vector3.Dot(Vector3.Cross(v1 - v0, q - v0), n) >= 0f && Vector3.Dot(Vector3.Cross(v2 - v1, q - v1), n) >= 0f && Vector3.Dot(Vector3.Cross(v0 - v2, q - v2), n) >= 0f)
                {
                    return Math.Abs(Vector3.Dot(p - v0, n)) / MathF.Sqrt(nSq);
                }
            }
            return Math.Min(PointSegment(p, v0, v1), Math.Min(PointSegment(p, v1, v2), PointSegment(p, v2, v0)));
        }

        /// <summary>The least value of a convex distance function along segment a-b (ternary search).</summary>
        private static float SegmentMin(Vector3 a, Vector3 b, Func<Vector3, float> distance)
        {
            var ab = b - a;
            float low = 0f, high = 1f;
            for (int i = 0; i < 40 && Vector3.Dot(ab, ab) > 0f; i++)
            {
                float m1 = low + (high - low) / 3f, m2 = high - (high - low) / 3f;
                if (distance(a + ab * m1) <= distance(a + ab * m2))
                {
                    high = m2;
                }
                else
                {
                    low = m1;
                }
            }
            return distance(a + ab * ((low + high) / 2f));
        }

        /// <summary>Two convex point sets overlap unless one of the axes separates their projections.</summary>
        private static bool SatOverlap(Vector3[] first, Vector3[] second, List<Vector3> axes)
        {
            foreach (var axis in axes)
            {
                if (Vector3.Dot(axis, axis) < 1e-10f)
                {
                    continue;
                }
                var unit = axis / axis.magnitude;
                Project(first, unit, out float min1, out float max1);
                Project(second, unit, out float min2, out float max2);
                if (max1 <= min2 + Touch || max2 <= min1 + Touch)
                {
                    return false;
                }
            }
            return true;
        }

        private static void Project(Vector3[] points, Vector3 axis, out float min, out float max)
        {
            min = float.PositiveInfinity;
            max = float.NegativeInfinity;
            foreach (var p in points)
            {
                float d = Vector3.Dot(p, axis);
                min = Math.Min(min, d);
                max = Math.Max(max, d);
            }
        }

        #endregion
    }
}
