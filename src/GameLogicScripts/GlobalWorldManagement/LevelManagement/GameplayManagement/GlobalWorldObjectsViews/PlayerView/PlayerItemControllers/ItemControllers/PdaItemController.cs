using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemHolderManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.PlayerPda;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers
{
    /// <summary>
    /// Item controller for the phone: holding it shows the PDA panel, putting it away hides it.
    /// Leaving the PDA hands the chosen holder back to the inventory as an inventory message.
    /// </summary>
    public class PdaItemController : BaseItemController, ISubscriber
    {
        /// <summary>
        /// Kept after the phone goes back to the pool, so ManualDestroy can still destroy its panel.
        /// </summary>
        private PlayerPdaController _pdaController;

        protected override void OnActivate()
        {
            EventBus.Instance.Subscribe(Topic.PlayerEvents, this);
            _pdaController = GetToolModel();
            _pdaController.SetSelectedItem(SelectedItem.Item);
            _pdaController.ActivateUi();
        }

        protected override void OnDeactivate()
        {
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
            _pdaController.DeactivateUi();
            PoolController.Push(SelectedItem.Item.PrefabsProperties.InHandPrefab, _pdaController);
        }

        public override void ManualDestroy()
        {
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
            if (_pdaController != null)
            {
                _pdaController.DestroyUi();
            }
        }

        private PlayerPdaController GetToolModel()
        {
            var toolModel = PoolController.Pop(SelectedItem.Item.PrefabsProperties.InHandPrefab) as PlayerPdaController;
            if (toolModel == null)
            {
                var toolGo = AssetResourcesManager.InstantiateFromReferenceScaleAndPositionSaving(SelectedItem.Item.PrefabsProperties.InHandPrefab, HandsController.WeaponPlacer);
                toolGo.name = toolGo.name.Replace("(Clone)", string.Empty);
                toolModel = toolGo.GetComponent<PlayerPdaController>();
                toolModel.Initialize();
                toolModel.OnObjectGetFromPull();
            }

            return toolModel;
        }

        /// <summary>
        /// LeavePad carries the inventory message to send ("SelectEmptyHands", "SelectShopItem")
        /// with its holder; ReactivatePdaUi rebuilds the panel so changed settings such as the
        /// language show, back on the settings tab they were applied from.
        /// </summary>
        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageName == "LeavePad")
            {
                var choice = (KeyValuePair<string, ItemHolder>) baseMessage.CustomData;
                EventBus.Instance.Publish(Topic.InventoryEvents, new BaseEventBusMessage(Topic.InventoryEvents, choice.Key, choice.Value));
            }
            else if (baseMessage.MessageName == "ReactivatePdaUi")
            {
                _pdaController.DestroyUi();
                _pdaController.ActivateUi();
                _pdaController.SwitchToSettingsTab();
            }
        }
    }
}
