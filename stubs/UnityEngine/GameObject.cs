// Stand-in for Unity's engine: GameObject (components, activity, layer, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A node of the scene: a Transform plus components. Objects built while loading a prefab or
    /// copying a hierarchy are assets until the copy goes live: they get no callbacks.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal bool _dontDestroyOnLoad;
        private readonly Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform { _gameObject = this };
            _components.Add(_transform);
            _isAsset = EngineHost.Constructing > 0;
            if (!_isAsset)
                EngineHost.AddObject(this);
        }

        public Transform transform => _transform;

        public GameObject gameObject => this;

        public int layer { get; set; }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = _transform.parent;
                return _activeSelf && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            _activeSelf = value;
            if (!_isAsset)
                EngineHost.Refresh(this);
        }

        #region Components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Adds the component and the ones its [RequireComponent] names; on an active live object
        /// its Awake and OnEnable run at once.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract
                || componentType == typeof(Transform))
            {
                Debug.LogError($"AddComponent: cannot add {componentType} to '{name}'");
                return null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type required in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (required != null && !required.IsAbstract && typeof(Component).IsAssignableFrom(required)
                        && GetComponent(required) == null)
                        AddComponent(required);
            Component c = AttachNew(componentType);
            if (!_isAsset && c is MonoBehaviour mb)
            {
                EngineHost.AddBehaviour(mb);
                EngineHost.RefreshBehaviour(mb);
            }
            return c;
        }

        /// <summary>
        /// Creates the component (running its field initializers) and attaches it, with no callbacks.
        /// </summary>
        internal Component AttachNew(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c._gameObject = this;
            _components.Add(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();

        public Component[] GetComponents(Type type) => _components.Where(type.IsInstanceOfType).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        /// <summary>
        /// Searches this object, then its children depth first, skipping inactive objects unless asked.
        /// </summary>
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            foreach (GameObject go in SelfAndDescendants(includeInactive))
            {
                Component c = go.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
            SelfAndDescendants(includeInactive).SelectMany(go => go.GetComponents(type)).ToArray();

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        /// <summary>
        /// Searches this object, then its parents, among active objects.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        /// <summary>
        /// This object and its descendants in depth-first order; with includeInactive false an
        /// inactive object and its subtree are skipped.
        /// </summary>
        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive = true)
        {
            if (!includeInactive && !activeInHierarchy)
                yield break;
            yield return this;
            foreach (Transform child in _transform._children.ToArray())
                foreach (GameObject go in child.gameObject.SelfAndDescendants(includeInactive))
                    yield return go;
        }

        #endregion

        #region Messages

        public void SendMessage(string methodName) =>
            EngineHost.SendMessage(this, methodName, null, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value) =>
            EngineHost.SendMessage(this, methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, SendMessageOptions options) =>
            EngineHost.SendMessage(this, methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options) =>
            EngineHost.SendMessage(this, methodName, value, options);

        #endregion

        /// <summary>
        /// The first active live object with this name; a path with '/' starts at a root object.
        /// </summary>
        public static GameObject Find(string name)
        {
            if (name == null)
                return null;
            if (!name.Contains('/'))
                return EngineHost.LiveObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
            string[] parts = name.TrimStart('/').Split('/', 2);
            foreach (GameObject root in EngineHost.LiveObjects())
            {
                if (root.transform.parent != null || root.name != parts[0] || !root.activeInHierarchy)
                    continue;
                Transform found = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                if (found != null && found.gameObject.activeInHierarchy)
                    return found.gameObject;
            }
            return null;
        }
    }
}
