using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.ObjectPooling;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement
{
    /// <summary>
    /// The loaded location's level: its gameplay (player view and scene managers) and its pool of
    /// reusable objects, both made when the level is in and dropped when it goes.
    /// </summary>
    public class LevelManager : MonoBehaviour
    {
        public static LevelManager Instance { get; private set; }

        public ObjectPoolController ObjectPoolController { get; private set; }

        public GameplayManager GameplayManager { get; private set; }

        public void Initialize()
        {
            Instance = this;
        }

        public bool IsOnLocation()
        {
            return GameplayManager != null;
        }

        /// <summary>
        /// The pool and the gameplay manager are published before the manager is initialized,
        /// since what it builds reaches them through Instance.
        /// </summary>
        public void OnLocationLoad()
        {
            Instance = this;
            ObjectPoolController = new ObjectPoolController();
            GameplayManager = new GameplayManager();
            GameplayManager.Initialize();
        }

        public void ManualUpdate(float deltaTime)
        {
            if (GameplayManager != null)
            {
                GameplayManager.ManualUpdate(deltaTime);
            }
        }

        public void OnLocationUnload()
        {
            GameplayManager.ManualDestroy();
            GameplayManager = null;
            ObjectPoolController = null;
        }
    }
}
