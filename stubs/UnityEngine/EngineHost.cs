// Stand-in for Unity's engine: the player loop. Not a Unity API: the host program and the tests
// drive the engine through this class (frames, input, resources folder, restart).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs frames as Unity's player loop does: scene loads, Start, Update, coroutines, LateUpdate,
    /// end-of-frame coroutines, then the destroy queue. Exceptions from callbacks are logged and the
    /// loop goes on.
    /// </summary>
    public static class EngineHost
    {
        private const BindingFlags DeclaredInstance =
            BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<Object, double>> _delayedDestroy = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        private static string _resourcesPath;

        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        /// <summary>While above zero, new GameObjects are assets (prefab loading, copying).</summary>
        internal static int Constructing;
        internal static int Frame;
        internal static double TimeNow;
        internal static bool InFrame;
        internal static bool PastEndOfFrame;

        #region Host API

        /// <summary>Length of one frame in seconds: Time.deltaTime.</summary>
        public static float FrameStep { get; set; } = 1f / 30f;

        /// <summary>Folder Resources.Load reads; by default Resources/ beside the binaries.</summary>
        public static string ResourcesPath
        {
            get => _resourcesPath ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            set => _resourcesPath = value;
        }

        public static void RunFrame()
        {
            InFrame = true;
            PastEndOfFrame = false;
            Frame++;
            // Time moves on by exactly FrameStep each frame, however long the frame really took,
            // unlike Unity, where Time.deltaTime follows the real time elapsed.
            TimeNow += FrameStep;
            Input.NextFrame();
            SceneManager.ProcessPending();

            MonoBehaviour[] starting = _pendingStart.ToArray();
            _pendingStart.Clear();
            foreach (MonoBehaviour b in starting)
            {
                if (b._destroyed || b._started)
                    continue;
                if (!b._onEnableCalled)
                {
                    _pendingStart.Add(b);
                    continue;
                }
                b._started = true;
                if (Call(b, "Start") is IEnumerator routine)
                    b.StartCoroutine(routine);
            }

            // RunFrame never calls FixedUpdate and runs no physics step, unlike Unity, whose
            // player loop calls FixedUpdate at a fixed rate before Update.
            CallAll("Update");
            foreach (Coroutine c in Coroutines.ToArray())
                if (c.IsReady(false))
                    c.Step();
            CallAll("LateUpdate");
            PastEndOfFrame = true;
            foreach (Coroutine c in Coroutines.ToArray())
                if (c.IsReady(true))
                    c.Step();
            ProcessDestroyQueue();
            InFrame = false;
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
                RunFrame();
        }

        /// <summary>
        /// Holds or releases a key from the next frame on.
        /// </summary>
        public static void SetKey(KeyCode key, bool held) => Input.SetHeld(key, held);

        /// <summary>
        /// Moves the pointer (the mouse, or the finger that Mouse0 holds down) to a screen point.
        /// </summary>
        public static void SetPointer(Vector2 screenPosition) => Input.mousePosition = screenPosition;

        /// <summary>
        /// Leaving the game, as Unity does: OnApplicationPause(true), then OnApplicationQuit, to the
        /// scripts of every active object.
        /// </summary>
        public static void Quit()
        {
            foreach (GameObject go in LiveObjects())
                SendMessage(go, "OnApplicationPause", true, SendMessageOptions.DontRequireReceiver);
            // Objects stay alive after this, so no OnDisable or OnDestroy follows, unlike Unity,
            // which destroys every object after OnApplicationQuit when the application quits.
            foreach (GameObject go in LiveObjects())
                SendMessage(go, "OnApplicationQuit", null, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Restart: destroys every object (kept ones too) with OnDisable/OnDestroy, and clears input,
        /// the screen size, time, coroutines and the cached Resources and PlayerPrefs.
        /// </summary>
        public static void Reset()
        {
            InFrame = false;
            foreach (GameObject go in LiveObjects().Where(go => go.transform.parent == null))
                DestroyNow(go);
            _objects.Clear();
            _behaviours.Clear();
            _pendingStart.Clear();
            _destroyQueue.Clear();
            _delayedDestroy.Clear();
            Coroutines.Clear();
            Frame = 0;
            TimeNow = 0;
            Input.Clear();
            Screen.Reset();
            Random.Reseed();
            Resources.ClearCache();
            PlayerPrefs.Unload();
            SceneManager.ResetState();
        }

        #endregion

        #region Lifecycle

        internal static GameObject[] LiveObjects() => _objects.Where(go => !go._destroyed).ToArray();

        internal static void AddObject(GameObject go) => _objects.Add(go);

        internal static void AddBehaviour(MonoBehaviour b)
        {
            _behaviours.Add(b);
            _pendingStart.Add(b);
        }

        /// <summary>
        /// Makes a copied or loaded hierarchy part of the scene and runs Awake/OnEnable where active.
        /// </summary>
        internal static void GoLive(GameObject root)
        {
            foreach (GameObject go in root.SelfAndDescendants().ToList())
            {
                go._isAsset = false;
                AddObject(go);
                foreach (Component c in go._components)
                    if (c is MonoBehaviour b)
                        AddBehaviour(b);
            }
            Refresh(root);
        }

        /// <summary>
        /// Brings the callbacks of every behaviour under root in line with its activity.
        /// </summary>
        internal static void Refresh(GameObject root)
        {
            foreach (GameObject go in root.SelfAndDescendants().ToList())
                foreach (Component c in go._components.ToArray())
                    if (c is MonoBehaviour b)
                        RefreshBehaviour(b);
        }

        /// <summary>
        /// Awake when first active; OnEnable/OnDisable when "enabled and active" changes; coroutines
        /// stop when the object is inactive.
        /// </summary>
        internal static void RefreshBehaviour(MonoBehaviour b)
        {
            GameObject go = b._gameObject;
            if (b._destroyed || b._destroying || go == null || go._isAsset)
                return;
            if (!b._awoken && go.activeInHierarchy)
            {
                b._awoken = true;
                Call(b, "Awake");
            }
            bool wanted = !b._destroyed && b._awoken && b._enabled && go.activeInHierarchy;
            if (wanted && !b._onEnableCalled)
            {
                b._onEnableCalled = true;
                Call(b, "OnEnable");
            }
            else if (!wanted && b._onEnableCalled)
            {
                b._onEnableCalled = false;
                Call(b, "OnDisable");
            }
            if (!go.activeInHierarchy)
                StopCoroutines(b);
        }

        internal static void StopCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine c in Coroutines.ToArray())
                if (ReferenceEquals(c.Owner, b))
                    c.Stop();
        }

        private static void CallAll(string message)
        {
            foreach (MonoBehaviour b in _behaviours.ToArray())
                if (b._started && b._onEnableCalled && !b._destroyed)
                    Call(b, message);
        }

        private static object Call(MonoBehaviour b, string message)
        {
            Type type = b.GetType();
            if (!_messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, DeclaredInstance, null, Type.EmptyTypes, null);
                _messages[(type, message)] = method;
            }
            if (method == null)
                return null;
            try
            {
                return method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Calls the named method, taking no argument or one that fits value, on every script of an
        /// active object. Returns whether one received it.
        /// </summary>
        internal static bool SendMessage(GameObject go, string methodName, object value, SendMessageOptions options)
        {
            if (Object.IsNull(go) || !go.activeInHierarchy)
                return false;
            bool received = false;
            foreach (Component c in go._components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b._destroyed)
                    continue;
                MethodInfo method = null;
                for (Type t = b.GetType(); method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(DeclaredInstance)
                        .Where(m => m.Name == methodName && m.GetParameters().Length <= 1)
                        .Where(m => m.GetParameters().Length == 0 || (value == null
                            ? !m.GetParameters()[0].ParameterType.IsValueType
                            : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                        .OrderBy(m => m.GetParameters().Length == (value == null ? 0 : 1) ? 0 : 1)
                        .FirstOrDefault();
                if (method == null)
                    continue;
                received = true;
                try
                {
                    method.Invoke(b, BindingFlags.DoNotWrapExceptions, null,
                        method.GetParameters().Length == 0 ? null : new[] { value }, null);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
            return received;
        }

        #endregion

        #region Destroying

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay > 0f)
                _delayedDestroy.Add(new KeyValuePair<Object, double>(obj, TimeNow + delay));
            else if (!_destroyQueue.Contains(obj))
                _destroyQueue.Add(obj);
        }

        private static void ProcessDestroyQueue()
        {
            foreach (var pair in _delayedDestroy.Where(p => p.Value <= TimeNow + 1e-6).ToList())
            {
                _delayedDestroy.Remove(pair);
                QueueDestroy(pair.Key, 0f);
            }
            while (_destroyQueue.Count > 0)
            {
                Object[] batch = _destroyQueue.ToArray();
                _destroyQueue.Clear();
                foreach (Object obj in batch)
                    DestroyNow(obj);
            }
            _objects.RemoveAll(go => go._destroyed);
            _behaviours.RemoveAll(b => b._destroyed);
        }

        /// <summary>
        /// Destroys at once: OnDisable, then OnDestroy for scripts that were awoken; a GameObject
        /// takes its children and components with it.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed || obj._destroying)
                return;
            obj._destroying = true;
            switch (obj)
            {
                case GameObject go:
                    List<GameObject> all = go.SelfAndDescendants().ToList();
                    List<MonoBehaviour> scripts = all.SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList();
                    foreach (MonoBehaviour b in scripts)
                        if (b._onEnableCalled)
                        {
                            b._onEnableCalled = false;
                            Call(b, "OnDisable");
                        }
                    foreach (MonoBehaviour b in scripts)
                    {
                        StopCoroutines(b);
                        if (b._awoken && !b._destroying)
                        {
                            b._destroying = true;
                            Call(b, "OnDestroy");
                        }
                    }
                    go.transform.Detach();
                    foreach (GameObject g in all)
                    {
                        g._destroyed = true;
                        foreach (Component c in g._components)
                            c._destroyed = true;
                    }
                    break;
                case Transform _:
                    Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
                    break;
                case Component component:
                    if (component is MonoBehaviour script)
                    {
                        if (script._onEnableCalled)
                        {
                            script._onEnableCalled = false;
                            Call(script, "OnDisable");
                        }
                        StopCoroutines(script);
                        if (script._awoken)
                            Call(script, "OnDestroy");
                    }
                    component._gameObject._components.Remove(component);
                    component._destroyed = true;
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        /// <summary>
        /// Destroys the root objects of the scene, keeping those marked DontDestroyOnLoad unless all.
        /// </summary>
        internal static void DestroyScene(bool all)
        {
            foreach (GameObject go in LiveObjects().Where(go => go.transform.parent == null && (all || !go._dontDestroyOnLoad)))
                DestroyNow(go);
            _objects.RemoveAll(go => go._destroyed);
            _behaviours.RemoveAll(b => b._destroyed);
        }

        #endregion
    }
}
