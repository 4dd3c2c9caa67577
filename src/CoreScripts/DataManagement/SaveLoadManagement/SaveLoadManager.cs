using System.IO;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DataManagement.SaveLoadManagement.SaveSystem;
using UnityEngine;

namespace CoreScripts.DataManagement.SaveLoadManagement
{
    /// <summary>
    /// Keeps the game's progress in plain files under the persistent data path: the common
    /// components in saves/common.json, each game location's components in
    /// saves/location_&lt;name&gt;.json. Saves on SaveGame "SaveGameSync", and every
    /// AutoSaveInterval seconds between "EnableAutoSave" and "DisableAutoSave", and when the game
    /// is left in that time.
    /// </summary>
    public class SaveLoadManager : ISubscriber
    {
        private const float AutoSaveInterval = 30f;

        private bool _autoSaveEnabled;
        private float _timeToAutoSave;

        /// <summary>
        /// The manager created last; the data manager creates it at start, after the event bus.
        /// </summary>
        public static SaveLoadManager Instance { get; private set; }

        public CommonComponentSaver CommonComponentSaver { get; private set; }
        public SceneComponentSaver SceneComponentSaver { get; private set; }

        public SaveLoadManager()
        {
            string folder = Path.Combine(Application.persistentDataPath, "saves");
            CommonComponentSaver = new CommonComponentSaver(Path.Combine(folder, "common.json"));
            SceneComponentSaver = new SceneComponentSaver(folder);
            EventBus.Instance.Subscribe(Topic.SaveGame, this);
            Instance = this;
        }

        /// <summary>
        /// Runs the autosave timer; ticked every frame by the data manager.
        /// </summary>
        public void ManualUpdate(float deltaTime)
        {
            if (!_autoSaveEnabled)
            {
                return;
            }

            _timeToAutoSave -= deltaTime;
            if (_timeToAutoSave <= 0f)
            {
                SaveGame();
            }
        }

        /// <summary>
        /// Writes every dirty component and the money now, and restarts the autosave timer.
        /// </summary>
        public void SaveGame()
        {
            _timeToAutoSave = AutoSaveInterval;
            CommonComponentSaver.Save();
            SceneComponentSaver.Save();
            HardCurrency.Instance.SaveData(true);
        }

        /// <summary>
        /// Leaving the game saves it while a level is loaded, which is while autosave is on.
        /// </summary>
        public void OnApplicationQuit()
        {
            if (_autoSaveEnabled)
            {
                SaveGame();
            }
        }

        /// <summary>
        /// Deletes all saved progress, common and of every location, for a new game.
        /// </summary>
        public void ClearAllSaveData()
        {
            CommonComponentSaver.Clear();
            SceneComponentSaver.ClearAll();
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            switch (baseMessage.MessageName)
            {
                case "SaveGameSync":
                    SaveGame();
                    break;
                case "EnableAutoSave":
                    _autoSaveEnabled = true;
                    _timeToAutoSave = AutoSaveInterval;
                    break;
                case "DisableAutoSave":
                    _autoSaveEnabled = false;
                    break;
            }
        }
    }
}
