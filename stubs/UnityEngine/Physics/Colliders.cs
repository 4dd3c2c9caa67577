// Stands in for Unity's collider components (UnityEngine.Collider, BoxCollider, SphereCollider,
// CapsuleCollider, MeshCollider): each gives its shape in world space, through its Transform
// (position, rotation and lossy scale; mesh vertices through localToWorldMatrix), for the Physics queries.

using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        /// <summary>A disabled collider is left out of every query.</summary>
        public bool enabled = true;

        /// <summary>Trigger colliders are skipped by queries given <see cref="QueryTriggerInteraction.Ignore"/>.</summary>
        public bool isTrigger;

        /// <summary>The world axis-aligned box around the collider.</summary>
        public Bounds bounds
        {
            get
            {
                Shapes.Aabb(GetShape(), out Vector3 min, out Vector3 max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal abstract Shapes.Shape GetShape();

        /// <summary>A capsule along a world axis through a local centre, scaled by the transform.</summary>
        internal Shapes.Shape CapsuleShape(Vector3 localCenter, Vector3 worldAxis, float radius, float halfHeight)
        {
            var c = transform.TransformPoint(localCenter);
            float half = Math.Max(halfHeight, radius) - radius;
            return new Shapes.Shape
            {
                Kind = Shapes.Kind.Capsule,
                A = c - worldAxis * half,
                B = c + worldAxis * half,
                R = radius
            };
        }

        internal static float Abs(float value) => Math.Abs(value);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override Shapes.Shape GetShape()
        {
            var s = transform.lossyScale;
            return new Shapes.Shape
            {
                Kind = Shapes.Kind.Box,
                Box = new Shapes.Box(transform.TransformPoint(center),
                    new Vector3(size.x * s.x, size.y * s.y, size.z * s.z) * 0.5f, transform.rotation)
            };
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Shapes.Shape GetShape()
        {
            var s = transform.lossyScale;
            float r = radius * Math.Max(Abs(s.x), Math.Max(Abs(s.y), Abs(s.z)));
            return CapsuleShape(center, Vector3.up, r, r);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        /// <summary>The axis of the capsule in local space: 0 X, 1 Y, 2 Z.</summary>
        public int direction = 1;

        internal override Shapes.Shape GetShape()
        {
            var s = transform.lossyScale;
            float[] scale = { Abs(s.x), Abs(s.y), Abs(s.z) };
            var axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float r = radius * Math.Max(scale[(direction + 1) % 3], scale[(direction + 2) % 3]);
            return CapsuleShape(center, transform.rotation * axis, r, height * scale[direction] * 0.5f);
        }
    }

    /// <summary>The triangles of <see cref="sharedMesh"/> (else of the MeshFilter's mesh, which Unity
    /// gives a new MeshCollider), hit from both sides.</summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override Shapes.Shape GetShape()
        {
            var shape = new Shapes.Shape { Kind = Shapes.Kind.Mesh, Vertices = Array.Empty<Vector3>(), Triangles = Array.Empty<int>() };
            var filter = GetComponent<MeshFilter>();
            var mesh = sharedMesh != null ? sharedMesh : filter != null ? filter.sharedMesh : null;
            if (mesh == null)
            {
                return shape;
            }
            var local = mesh.vertices;
            var toWorld = transform.localToWorldMatrix;
            shape.Vertices = new Vector3[local.Length];
            for (int i = 0; i < local.Length; i++)
            {
                shape.Vertices[i] = toWorld.MultiplyPoint3x4(local[i]);
            }
            shape.Triangles = mesh.triangles;
            return shape;
        }
    }
}
