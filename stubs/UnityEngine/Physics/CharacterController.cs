// Stands in for Unity's character controller (UnityEngine.CharacterController, CollisionFlags): an
// upright capsule that Move() slides along the ground. Sideways motion stops at non-trigger
// colliders it would newly overlap (the capsule's lowest stepOffset is left out, so floors and low
// steps do not block); downward motion stops on the highest ground found by rays from the base.

using System;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public float stepOffset = 0.3f;

        private bool _isGrounded;

        /// <summary>Whether the last Move touched the ground.</summary>
        public bool isGrounded => _isGrounded;

        internal override Shapes.Shape GetShape()
        {
            var s = transform.lossyScale;
            return CapsuleShape(center, Vector3.up, radius * Math.Max(Abs(s.x), Abs(s.z)), height * Abs(s.y) * 0.5f);
        }

        /// <summary>Moves the transform by <paramref name="motion"/> as far as the colliders around allow.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return CollisionFlags.None;
            }
            var flags = CollisionFlags.None;
            var position = transform.position;
            var shape = GetShape();
            // The capsule relative to the transform position: its segment ends and its base.
            var lowEnd = shape.A - position;
            var highEnd = shape.B - position;
            float feet = lowEnd.y - shape.R;

            if (motion.x != 0f || motion.z != 0f)
            {
                var before = Touching(position, lowEnd, highEnd, shape.R);
                var tries = new[] { new Vector3(motion.x, 0f, motion.z), new Vector3(motion.x, 0f, 0f), new Vector3(0f, 0f, motion.z) };
                int done = Array.FindIndex(tries, step => (step.x != 0f || step.z != 0f)
                    && !Blocked(position + step, lowEnd, highEnd, shape.R, before));
                if (done >= 0)
                {
                    position += tries[done];
                }
                if (done != 0)
                {
                    flags |= CollisionFlags.Sides;
                }
            }

            _isGrounded = false;
            if (motion.y <= 0f)
            {
                // Rays down from stepOffset above the base, at its centre and around it.
                float top = position.y + feet + stepOffset;
                float reach = stepOffset - motion.y + 1e-3f;
                float ground = float.NegativeInfinity;
                float spread = shape.R * 0.7f;
                var offsets = new[] { Vector3.zero, new Vector3(spread, 0f, 0f), new Vector3(-spread, 0f, 0f), new Vector3(0f, 0f, spread), new Vector3(0f, 0f, -spread) };
                foreach (var offset in offsets)
                {
                    var origin = new Vector3(position.x + lowEnd.x + offset.x, top, position.z + lowEnd.z + offset.z);
                    if (Physics.Raycast(origin, Vector3.down, out RaycastHit hit, reach, ~0, QueryTriggerInteraction.Ignore, transform))
                    {
                        ground = Math.Max(ground, hit.point.y);
                    }
                }
                if (position.y + feet + motion.y <= ground + 1e-3f)
                {
                    position.y = ground - feet;
                    _isGrounded = true;
                    flags |= CollisionFlags.Below;
                }
                else
                {
                    position.y += motion.y;
                }
            }
            else
            {
                var head = position + highEnd + Vector3.up * shape.R;
                if (Physics.Raycast(head, Vector3.up, out RaycastHit hit, motion.y, ~0, QueryTriggerInteraction.Ignore, transform))
                {
                    position.y += hit.distance;
                    flags |= CollisionFlags.Above;
                }
                else
                {
                    position.y += motion.y;
                }
            }
            transform.position = position;
            return flags;
        }

        /// <summary>Non-trigger colliders that the capsule, its base raised by stepOffset, overlaps at a position.</summary>
        private System.Collections.Generic.List<Collider> Touching(Vector3 position, Vector3 lowEnd, Vector3 highEnd, float r)
        {
            var low = position + lowEnd + Vector3.up * Math.Min(stepOffset, highEnd.y - lowEnd.y);
            return Physics.OverlapCapsule(low, position + highEnd, r, ~0, QueryTriggerInteraction.Ignore, transform);
        }

        private bool Blocked(Vector3 position, Vector3 lowEnd, Vector3 highEnd, float r, System.Collections.Generic.List<Collider> before)
        {
            foreach (var collider in Touching(position, lowEnd, highEnd, r))
            {
                if (!before.Contains(collider))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
