// Stands in for Unity's physics queries (UnityEngine.Physics, RaycastHit, QueryTriggerInteraction):
// ray casts and box/capsule checks against every enabled collider on an active GameObject in the
// scene, filtered by layer mask (read at query time) and triggers. Nothing is simulated.

using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    /// <summary>
    /// Unity's RaycastHit also carries rigidbody, triangleIndex, textureCoord and
    /// barycentricCoordinate, but this stub has none of them.
    /// </summary>
    public struct RaycastHit
    {
        /// <summary>
        /// Here point, normal and distance can be set only inside this assembly, while Unity's
        /// setters for them are public.
        /// </summary>
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        /// <summary>
        /// This stub always gives the collider's transform, whereas Unity gives the transform of
        /// the attached Rigidbody when the collider has one.
        /// </summary>
        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics
    {
        /// <summary>Every layer but 2, Ignore Raycast.</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>Whether queries given <see cref="QueryTriggerInteraction.UseGlobal"/> hit triggers.</summary>
        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction, null);
        }

        /// <summary>Fills <paramref name="results"/> with the hits, one per collider, nearest first;
        /// returns how many were stored.</summary>
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            // RaycastAll sorts the hits nearest first, so the results come in that order here,
            // whereas Unity does not promise any order for RaycastNonAlloc results.
            var hits = RaycastAll(origin, direction, maxDistance, layerMask, queryTriggerInteraction, null);
            int count = System.Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, count);
            return count;
        }

        /// <summary>
        /// The orientation must be passed here, while Unity also offers CheckBox without it and
        /// then uses Quaternion.identity.
        /// </summary>
        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var box = new Shapes.Box(center, halfExtents, orientation);
            foreach (var collider in SceneColliders(layerMask, queryTriggerInteraction, null))
            {
                if (Shapes.Overlaps(collider.GetShape(), box))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Whether any collider overlaps the capsule around segment start-end.</summary>
        public static bool CheckCapsule(Vector3 start, Vector3 end, float radius,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return OverlapCapsule(start, end, radius, layerMask, queryTriggerInteraction, null).Count > 0;
        }

        #region Shared by the queries and the CharacterController

        /// <summary>The nearest hit; colliders under <paramref name="exclude"/> are left out.</summary>
        internal static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance,
            int layerMask, QueryTriggerInteraction queryTriggerInteraction, Transform exclude)
        {
            var hits = RaycastAll(origin, direction, maxDistance, layerMask, queryTriggerInteraction, exclude);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        /// <summary>One hit per collider, sorted by distance.</summary>
        internal static List<RaycastHit> RaycastAll(Vector3 origin, Vector3 direction, float maxDistance,
            int layerMask, QueryTriggerInteraction queryTriggerInteraction, Transform exclude)
        {
            var hits = new List<RaycastHit>();
            var unit = direction.normalized;
            if (unit == Vector3.zero)
            {
                return hits;
            }
            foreach (var collider in SceneColliders(layerMask, queryTriggerInteraction, exclude))
            {
                if (Shapes.Raycast(collider.GetShape(), origin, unit, out float distance, out Vector3 normal) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { point = origin + unit * distance, normal = normal, distance = distance, collider = collider });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        internal static List<Collider> OverlapCapsule(Vector3 start, Vector3 end, float radius,
            int layerMask, QueryTriggerInteraction queryTriggerInteraction, Transform exclude)
        {
            var found = new List<Collider>();
            foreach (var collider in SceneColliders(layerMask, queryTriggerInteraction, exclude))
            {
                if (Shapes.Overlaps(collider.GetShape(), start, end, radius))
                {
                    found.Add(collider);
                }
            }
            return found;
        }

        /// <summary>Enabled colliders on active scene objects whose layer is in the mask, triggers only
        /// if asked, and none on <paramref name="exclude"/> or below it.</summary>
        private static IEnumerable<Collider> SceneColliders(int layerMask, QueryTriggerInteraction queryTriggerInteraction, Transform exclude)
        {
            bool triggers = queryTriggerInteraction == QueryTriggerInteraction.Collide
                || (queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if (collider == null || !collider.enabled || !collider.gameObject.activeInHierarchy
                    || (collider.isTrigger && !triggers) || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                var t = collider.transform;
                while (exclude != null && t != null && t != exclude)
                {
                    t = t.parent;
                }
                if (exclude == null || t == null)
                {
                    yield return collider;
                }
            }
        }

        #endregion
    }
}
