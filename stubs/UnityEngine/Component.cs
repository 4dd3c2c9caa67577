// Stand-in for Unity's engine: Component, Behaviour and MonoBehaviour (component lookups,
// enabled, coroutines, SendMessage).
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Something attached to a GameObject; its name is the GameObject's name.
    /// </summary>
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject?.transform;

        internal override string Name
        {
            get => _gameObject != null ? _gameObject.name : base.Name;
            set
            {
                if (_gameObject != null)
                    _gameObject.name = value;
                else
                    base.Name = value;
            }
        }

        #region Component lookups

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => _gameObject.GetComponent(type);

        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);

        public Component GetComponentInChildren(Type type, bool includeInactive = false) =>
            _gameObject.GetComponentInChildren(type, includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();

        #endregion

        #region Messages

        public void SendMessage(string methodName) => _gameObject.SendMessage(methodName);

        public void SendMessage(string methodName, object value) => _gameObject.SendMessage(methodName, value);

        public void SendMessage(string methodName, SendMessageOptions options) => _gameObject.SendMessage(methodName, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options) =>
            _gameObject.SendMessage(methodName, value, options);

        #endregion
    }

    /// <summary>
    /// A component that can be enabled and disabled.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (this is MonoBehaviour mb)
                    EngineHost.RefreshBehaviour(mb);
            }
        }

        public bool isActiveAndEnabled => _enabled && _gameObject != null && _gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Base of scripts: the player loop calls its Awake, OnEnable, Start, Update, LateUpdate,
    /// OnDisable and OnDestroy, and runs its coroutines.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;
        internal bool _onEnableCalled;

        /// <summary>
        /// Runs the routine up to its first yield now; it is resumed by the player loop. Fails, as in
        /// Unity, on an inactive object.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (_destroyed || _gameObject == null || !_gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            EngineHost.Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.Owner, this))
                routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in EngineHost.Coroutines.ToArray())
                if (ReferenceEquals(c.Owner, this) && c.Root == routine)
                    c.Stop();
        }

        public void StopAllCoroutines() => EngineHost.StopCoroutines(this);
    }
}
