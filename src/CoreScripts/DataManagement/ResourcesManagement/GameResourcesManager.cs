/*
 * Builds the resource services in dependency order when Initialize runs, starting with the
 * references archive, because both the asset tables and the settings read from it.
 */
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GameDataManagement;
using UnityEngine;

namespace CoreScripts.DataManagement.ResourcesManagement
{
    public class GameResourcesManager : MonoBehaviour
    {
        public ReferencesManager ReferencesManager { get; private set; }

        public AssetResourcesManager AssetManager { get; private set; }

        public SettingsManager SettingsManager { get; private set; }

        public void Initialize()
        {
            ReferencesManager = new ReferencesManager();

            var modelsHolder = new ModelsData();

            // The asset manager is attached as a component on this GameObject and filled straight
            // away.
            AssetManager = gameObject.AddComponent<AssetResourcesManager>();
            AssetManager.Initialize(ReferencesManager);

            SettingsManager = new SettingsManager(ReferencesManager);
        }
    }
}
