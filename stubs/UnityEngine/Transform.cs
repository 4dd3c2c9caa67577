// Stand-in for Unity's engine: Transform (hierarchy, local and world position, rotation, scale,
// directions and point conversions).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation and scale of a GameObject, local to its parent; world values are computed
    /// through the parent chain.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; } = Vector3.zero;

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        #region Hierarchy

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root => _parent == null ? this : _parent.root;

        public int childCount => _children.Count;

        /// <summary>
        /// An index outside 0 to childCount - 1 throws the List's ArgumentOutOfRangeException in
        /// this stub, while Unity throws its own "Transform child out of bounds" exception.
        /// </summary>
        public Transform GetChild(int index) => _children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>
        /// With worldPositionStays the world position, rotation and scale are kept; otherwise the
        /// local values are kept. Activity of the moved subtree follows its new parent.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, _parent))
                return;
            for (Transform p = parent; p != null; p = p._parent)
                if (ReferenceEquals(p, this))
                {
                    Debug.LogError($"SetParent: '{name}' cannot be a child of itself or of its own descendant.");
                    return;
                }
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                localScale = parent == null ? worldScale : DivideScale(worldScale, parent.lossyScale);
            }
            if (!gameObject._isAsset)
                EngineHost.Refresh(gameObject);
        }

        /// <summary>
        /// Finds a descendant by a '/'-separated path of child names (inactive children included).
        /// </summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                current = current._children.Find(c => c.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        internal void Detach()
        {
            _parent?._children.Remove(this);
            _parent = null;
        }

        /// <summary>
        /// Enumerates a copy of the child list taken when the foreach starts, so every child is
        /// still visited even if children are moved or detached during the loop; Unity's enumerator
        /// reads the live children by index, where detaching children mid-loop skips some of them.
        /// </summary>
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        #endregion

        #region World values

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// The world scale, as the product of the local scales (rotation skew ignored).
        /// </summary>
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        public Vector3 right
        {
            get => rotation * Vector3.right;
            set => rotation = Quaternion.FromToRotation(Vector3.right, value);
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return _parent == null ? local : _parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        #endregion

        #region Operations

        /// <summary>
        /// Rotates by angle degrees around axis, given in local space (Self) or world space (World).
        /// </summary>
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self)
                localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
            else
                rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero)
                rotation = Quaternion.LookRotation(direction, worldUp);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return _parent == null ? p : _parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = _parent == null ? point : _parent.InverseTransformPoint(point);
            return DivideScale(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        public Vector3 TransformVector(Vector3 vector)
        {
            Vector3 v = localRotation * Vector3.Scale(localScale, vector);
            return _parent == null ? v : _parent.TransformVector(v);
        }

        #endregion

        private static Vector3 DivideScale(Vector3 v, Vector3 scale) =>
            new Vector3(scale.x == 0f ? 0f : v.x / scale.x, scale.y == 0f ? 0f : v.y / scale.y, scale.z == 0f ? 0f : v.z / scale.z);
    }
}
