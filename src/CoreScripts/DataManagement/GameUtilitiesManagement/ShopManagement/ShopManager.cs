/*
 * Sets up the shop's services in a fixed order. It creates the hard currency, finds or creates the
 * in-app purchase controller and initializes it, then finds the rewarded video player in the scene
 * and initializes that. ManualUpdate forwards each tick to the ad player, so it must not run
 * before Initialize.
 */
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement
{
    public class ShopManager : MonoBehaviour
    {
        #region Fields

        public InAppPurchasesController InAppPurchasesController { get; private set; }

        public RewardedVideoPlayer AdPlayer { get; private set; }

        #endregion

        public HardCurrency HardCurrency { get; private set; }

        public void Initialize()
        {
            HardCurrency = new HardCurrency();

            FindOrAddInAppPurchasesController();

            InAppPurchasesController.Initialize();

            // Expects a RewardedVideoPlayer already in the scene. With none, AdPlayer would be
            // null and the next line would throw.
            AdPlayer = FindObjectOfType<RewardedVideoPlayer>();
            AdPlayer.Initialize();
        }

        private void FindOrAddInAppPurchasesController()
        {
            InAppPurchasesController = FindObjectOfType<InAppPurchasesController>();
            if (InAppPurchasesController == null)
            {
                // The scene has no controller, so a new child object under this manager hosts one.
                var inAppGo = AssetResourcesManager.CreateEmptyGameObject("ShopManagerScripts", gameObject.transform);
                InAppPurchasesController = inAppGo.AddComponent<InAppPurchasesController>();
            }
        }

        public void ManualUpdate(float deltaTime)
        {
            AdPlayer.ManualUpdate(deltaTime);
        }
    }
}
