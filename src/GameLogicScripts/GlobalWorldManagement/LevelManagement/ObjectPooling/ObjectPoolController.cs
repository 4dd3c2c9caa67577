using System.Collections.Generic;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.ObjectPooling
{
    /// <summary>
    /// Objects put aside for reuse, by key (the name of the prefab they came from).
    /// </summary>
    public class ObjectPoolController
    {
        private readonly Dictionary<string, List<IPoolObject>> _pools = new Dictionary<string, List<IPoolObject>>();
        private readonly HashSet<IPoolObject> _deactivated = new HashSet<IPoolObject>();

        /// <summary>
        /// The object last pushed under the key, active again and told it is taken; null when
        /// none is pooled, and the caller makes and initializes a new one.
        /// </summary>
        public IPoolObject Pop(string key)
        {
            if (!_pools.TryGetValue(key, out var pool) || pool.Count == 0)
            {
                return null;
            }

            var poolObject = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
            if (_deactivated.Remove(poolObject))
            {
                poolObject.GetCachedTransform().gameObject.SetActive(true);
            }
            poolObject.OnObjectGetFromPull();
            return poolObject;
        }

        /// <summary>
        /// Tells the object it is put aside and keeps it; deactivate hides it until it is taken.
        /// </summary>
        public void Push(string key, IPoolObject poolObject, bool deactivate = true)
        {
            poolObject.OnObjectPulled();
            if (deactivate)
            {
                poolObject.GetCachedTransform().gameObject.SetActive(false);
                _deactivated.Add(poolObject);
            }

            if (!_pools.TryGetValue(key, out var pool))
            {
                _pools[key] = pool = new List<IPoolObject>();
            }
            pool.Add(poolObject);
        }
    }
}
