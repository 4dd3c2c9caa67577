using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DataManagement.NetworkManagement;
using CoreScripts.DataManagement.NetworkManagement.AnalyticsManagement;
using CoreScripts.DataManagement.ResourcesManagement;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.DataManagement.SaveLoadManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using UnityEngine;

namespace CoreScripts.DataManagement
{
    /// <summary>
    /// The data part of the game: references, assets and settings, then the services built on
    /// them.
    /// </summary>
    public class DataManager : MonoBehaviour
    {
        public GameResourcesManager ResourcesManager { get; private set; }

        public NetworkPartManager NetworkPart { get; private set; }

        public ShopManager ShopManager { get; private set; }

        public void Initialize()
        {
            new EventBus();
            new UiEventsBroadcaster();
            new FileReadWriteSaveHelper();
            new SaveLoadManager();

            ResourcesManager = gameObject.AddComponent<GameResourcesManager>();
            ResourcesManager.Initialize();

            new ItemBasePool(ResourcesManager.ReferencesManager);

            NetworkPart = gameObject.AddComponent<NetworkPartManager>();
            NetworkPart.Initialize();
            gameObject.AddComponent<TimeAnalyticsController>().Initialize(NetworkPart.Analytics);

            // The Core scene held the ad player, which ShopManager finds by type.
            AssetResourcesManager.CreateEmptyGameObject("RewardedVideoPlayer", transform)
                .AddComponent<RewardedVideoPlayer>();
            ShopManager = gameObject.AddComponent<ShopManager>();
            ShopManager.Initialize();
        }

        private void Update()
        {
            SaveLoadManager.Instance.ManualUpdate(Time.deltaTime);
            ShopManager.ManualUpdate(Time.deltaTime);
        }

        private void OnApplicationQuit()
        {
            SaveLoadManager.Instance.OnApplicationQuit();
        }
    }
}
