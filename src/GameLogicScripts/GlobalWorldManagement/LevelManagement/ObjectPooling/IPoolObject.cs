/*
 * Hooks for objects kept in a pool, plus access to each object's cached Transform.
 */
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.ObjectPooling
{
    public interface IPoolObject
    {
        void OnObjectPulled();
        void OnObjectGetFromPull();

        Transform GetCachedTransform();
    }
}
