/*
 * Controls interior placement while a placer item is held. Activation sets the HUD to
 * interior-placer controls, announces the item's placer type on the interior placer topic,
 * subscribes to player events and obtains a template. The template is popped from the pool by the
 * template prefab, or instantiated and initialized when the pool yields none, and is then given
 * the selected item. The idle state ticks the template and places an interior item on "StartUse".
 * Deactivation announces deselection, unsubscribes and returns the template to the pool.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
using static GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers.ActionFSM.ItemControllerFsm;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.InteriorPlacerItems;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers
{
    public class InteriorPlacerItemController : BaseItemController, ISubscriber
    {
        /// <summary>
        /// Built once in OnInitialize and reused across activations.
        /// </summary>
        private BaseInteriorPlacerItemState _idleState;
        /// <summary>
        /// Private, yet read by the nested idle state through its owner reference. It is set only
        /// between activation and deactivation.
        /// </summary>
        private InteriorPlacerItemTemplateController _interiorPlacerItemTemplateController;

        public InteriorPlacerItemController()
        {
        }

        protected override void OnInitialize()
        {
            _idleState = new IdleInteriorPlacerItemState(this);
        }

        protected override void OnActivate()
        {
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiModeChange,
                new UiModeChangeMessage("PlayerControlsMode", PlayerControlsMode.InteriorPlacerItem));
            // Listeners on this topic learn the placer type before the template exists. The
            // message carries PlacerType as its payload.
            EventBus.Instance.Publish(Topic.InteriorPlacerUpdateEvents,
                new BaseEventBusMessage(Topic.InteriorPlacerUpdateEvents, "selected_placer_mode",
                    SelectedItem.Item.PlacerProperties.PlacerType));
            EventBus.Instance.Subscribe(Topic.PlayerEvents, this);
            SpawnInteriorPlacerTemplate();
            // The template is already set here, which the idle state's unchecked Update relies on.
            ActionFsm.GoTo(_idleState);
        }

        private void SpawnInteriorPlacerTemplate()
        {
            _interiorPlacerItemTemplateController = GetFurnitureTemplate();
            // Runs for pooled and new templates, so a reused one always carries the current item.
            _interiorPlacerItemTemplateController.SetSelectedItem(SelectedItem.Item);
        }

        private InteriorPlacerItemTemplateController GetFurnitureTemplate()
        {
            // The `as` cast gives null both for an empty pool and for an object of another type.
            // Either case instantiates a new template.
            var templateController =
                PoolController.Pop(SelectedItem.Item.PrefabsProperties.TemplatePrefab) as
                    InteriorPlacerItemTemplateController;

            if (templateController == null)
            {
                var template =
                    AssetResourcesManager.InstantiateFromReferenceScaleSaving(
                        SelectedItem.Item.PrefabsProperties.TemplatePrefab);

                templateController = template.GetComponent<InteriorPlacerItemTemplateController>();

                // Only new instances are initialized here. Popped ones skip both calls.
                templateController.Initialize();
                templateController.OnObjectGetFromPull();
            }

            return templateController;
        }

        protected override void OnDeactivate()
        {
            // Deselection is published first, while the template is still held, and carries no
            // payload.
            EventBus.Instance.Publish(Topic.InteriorPlacerUpdateEvents,
                new BaseEventBusMessage(Topic.InteriorPlacerUpdateEvents, "deselected_placer_mode"));
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
            // Runs after unsubscribing, so no "StartUse" can reach the idle state once the field
            // is null.
            PushModelToPull();
        }

        /// <summary>
        /// Neither publishes deselection nor pushes the template. It only removes the subscription.
        /// </summary>
        public override void ManualDestroy()
        {
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.PlayerEvents)
            {
                // Only the name is forwarded, since the one handled event needs no payload.
                ActionFsm.CurrentState.ReceiveNewEvent(baseMessage.MessageName);
            }
        }

        private void PushModelToPull()
        {
            // The key is read from SelectedItem at push time and must match the one used at pop.
            PoolController.Push(SelectedItem.Item.PrefabsProperties.TemplatePrefab,
                _interiorPlacerItemTemplateController);
            _interiorPlacerItemTemplateController = null;
        }

        public class BaseInteriorPlacerItemState : ItemControllerState
        {
            protected InteriorPlacerItemController InteriorPlacerItemController;

            public BaseInteriorPlacerItemState(InteriorPlacerItemController interiorPlacerItemController) : base(
                interiorPlacerItemController.ActionFsm)
            {
                InteriorPlacerItemController = interiorPlacerItemController;
            }
        }

        public class IdleInteriorPlacerItemState : BaseInteriorPlacerItemState
        {
            public IdleInteriorPlacerItemState(InteriorPlacerItemController interiorPlacerItemController) : base(
                interiorPlacerItemController)
            {
            }

            public override void Update(float delta)
            {
                InteriorPlacerItemController._interiorPlacerItemTemplateController.ManualUpdate(delta);
            }

            public override void ReceiveNewEvent(string name, object data = null)
            {
                // Only "StartUse" is acted on. Rotation or other events are ignored.
                if (name == "StartUse")
                {
                    InteriorPlacerItemController._interiorPlacerItemTemplateController.PlaceInteriorItem();
                }
            }
        }
    }
}
