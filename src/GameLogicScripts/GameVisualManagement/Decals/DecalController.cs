using System.Collections.Generic;
using UnityEngine;

namespace GameLogicScripts.GameVisualManagement.Decals
{
    /// <summary>
    /// Projects a decal onto meshes. The decal's box is the unit cube of this object's own space,
    /// and its forward points away from the surface it lies on. The parts of the target triangles
    /// that face along forward and lie inside the box become this object's mesh (and its mesh
    /// collider), pushed out along their normals by PushDistance so they show over the surface.
    /// </summary>
    public class DecalController : MonoBehaviour
    {
        [SerializeField] private Material _material;

        /// <summary>
        /// How far, in world units, the decal mesh stands off the target surface.
        /// </summary>
        public float PushDistance = 0.001f;

        public Material Material
        {
            get { return _material; }
        }

        public void CreateDecal(MeshFilter[] targets)
        {
            var vertices = new List<Vector3>();
            var normals = new List<Vector3>();
            var uvs = new List<Vector2>();
            var triangles = new List<int>();

            var toLocal = transform.worldToLocalMatrix;
            var toWorld = transform.localToWorldMatrix;

            foreach (var target in targets)
            {
                var targetMesh = target != null ? target.sharedMesh : null;
                if (targetMesh == null)
                {
                    continue;
                }

                var targetToWorld = target.transform.localToWorldMatrix;
                var targetVertices = targetMesh.vertices;
                var targetTriangles = targetMesh.triangles;

                for (var i = 0; i + 2 < targetTriangles.Length; i += 3)
                {
                    var a = targetToWorld.MultiplyPoint3x4(targetVertices[targetTriangles[i]]);
                    var b = targetToWorld.MultiplyPoint3x4(targetVertices[targetTriangles[i + 1]]);
                    var c = targetToWorld.MultiplyPoint3x4(targetVertices[targetTriangles[i + 2]]);

                    // Unity winds front faces clockwise, so the face normal is (b - a) x (c - a).
                    var worldNormal = Vector3.Cross(b - a, c - a).normalized;
                    if (Vector3.Dot(worldNormal, transform.forward) <= 0f)
                    {
                        continue;
                    }

                    var polygon = ClipToBox(new List<Vector3>
                    {
                        toLocal.MultiplyPoint3x4(a),
                        toLocal.MultiplyPoint3x4(b),
                        toLocal.MultiplyPoint3x4(c)
                    });

                    if (polygon.Count < 3)
                    {
                        continue;
                    }

                    var push = worldNormal * PushDistance;
                    var localNormal = toLocal.MultiplyVector(worldNormal).normalized;
                    var first = vertices.Count;

                    foreach (var point in polygon)
                    {
                        vertices.Add(toLocal.MultiplyPoint3x4(toWorld.MultiplyPoint3x4(point) + push));
                        normals.Add(localNormal);
                        uvs.Add(new Vector2(point.x + 0.5f, point.y + 0.5f));
                    }

                    // The clipped polygon is convex, so a fan from its first point covers it.
                    for (var j = 1; j + 1 < polygon.Count; ++j)
                    {
                        triangles.Add(first);
                        triangles.Add(first + j);
                        triangles.Add(first + j + 1);
                    }
                }
            }

            var mesh = new Mesh { name = name + " Decal" };
            mesh.vertices = vertices.ToArray();
            mesh.normals = normals.ToArray();
            mesh.uv = uvs.ToArray();
            mesh.triangles = triangles.ToArray();

            var meshFilter = GetComponent<MeshFilter>();
            if (meshFilter == null)
            {
                meshFilter = gameObject.AddComponent<MeshFilter>();
            }

            meshFilter.sharedMesh = mesh;

            var meshRenderer = GetComponent<MeshRenderer>();
            if (meshRenderer != null && _material != null)
            {
                meshRenderer.sharedMaterial = _material;
            }

            var meshCollider = GetComponent<MeshCollider>();
            if (meshCollider != null)
            {
                meshCollider.sharedMesh = mesh;
            }
        }

        /// <summary>
        /// Cuts a convex polygon, given in this object's space, to the unit cube around the origin
        /// one face at a time.
        /// </summary>
        private static List<Vector3> ClipToBox(List<Vector3> polygon)
        {
            for (var axis = 0; axis < 3 && polygon.Count > 0; ++axis)
            {
                polygon = ClipToPlane(polygon, axis, 1f);
                polygon = ClipToPlane(polygon, axis, -1f);
            }

            return polygon;
        }

        /// <summary>
        /// Keeps the part of the polygon where side * point[axis] is at most 0.5.
        /// </summary>
        private static List<Vector3> ClipToPlane(List<Vector3> polygon, int axis, float side)
        {
            var result = new List<Vector3>();

            for (var i = 0; i < polygon.Count; ++i)
            {
                var current = polygon[i];
                var next = polygon[(i + 1) % polygon.Count];
                var currentDistance = side * AxisValue(current, axis) - 0.5f;
                var nextDistance = side * AxisValue(next, axis) - 0.5f;

                if (currentDistance <= 0f)
                {
                    result.Add(current);
                }

                if ((currentDistance < 0f && nextDistance > 0f) || (currentDistance > 0f && nextDistance < 0f))
                {
                    result.Add(Vector3.Lerp(current, next, currentDistance / (currentDistance - nextDistance)));
                }
            }

            return result;
        }

        private static float AxisValue(Vector3 point, int axis)
        {
            return axis == 0 ? point.x : axis == 1 ? point.y : point.z;
        }
    }
}
