// Stand-in for Unity's engine: UnityEngine.Object, the base of every engine object (names,
// Unity's "destroyed equals null" rule, Destroy, Instantiate, DontDestroyOnLoad, FindObjectOfType).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null and converts to false.
    /// </summary>
    public class Object
    {
        private static int _nextInstanceId;

        private readonly int _instanceId = ++_nextInstanceId;
        private string _name = "";
        internal bool _destroyed;
        internal bool _destroying;

        public string name
        {
            get => Name;
            set => Name = value;
        }

        internal virtual string Name
        {
            get => _name;
            set => _name = value ?? "";
        }

        public int GetInstanceID() => _instanceId;

        public override string ToString() => _destroyed ? "null" : $"{name} ({GetType().FullName})";

        public override bool Equals(object other) => other is Object o ? this == o : other == null && _destroyed;

        public override int GetHashCode() => _instanceId;

        #region Null semantics

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        #endregion

        #region Destroy

        /// <summary>
        /// Destroys the object at the end of the current frame (or after <paramref name="t"/> seconds).
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!IsNull(obj))
                EngineHost.QueueDestroy(obj, t);
        }

        /// <summary>
        /// Keeps a root GameObject (or the one a component is on) across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go))
                return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go._dontDestroyOnLoad = true;
        }

        #endregion

        #region Instantiate

        public static Object Instantiate(Object original) =>
            ObjectCopier.Instantiate(original, null, false, null, null);

        public static Object Instantiate(Object original, Transform parent) =>
            ObjectCopier.Instantiate(original, parent, false, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            ObjectCopier.Instantiate(original, null, true, position, rotation);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
            ObjectCopier.Instantiate(original, parent, true, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)Instantiate((Object)original, parent);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Instantiate((Object)original, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Instantiate((Object)original, position, rotation, parent);

        #endregion

        #region Find

        /// <summary>
        /// Objects of the type in the scene, on active GameObjects only; assets are not included.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type) => FindAll(type).ToArray();

        public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T)).Cast<T>().ToArray();

        public static Object FindObjectOfType(Type type) => FindAll(type).FirstOrDefault();

        public static T FindObjectOfType<T>() where T : Object => (T)FindAll(typeof(T)).FirstOrDefault();

        private static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                else
                    foreach (Component c in go.GetComponents(type))
                        yield return c;
            }
        }

        #endregion
    }
}
