/*
 * Drives furniture placement while a furniture item is held. Activation switches the HUD to
 * construction controls, subscribes to player events and obtains a placement template. The
 * template is popped from the object pool by the item's template prefab, or instantiated and
 * initialized when none comes back, and then receives the selected item. The single idle state
 * ticks that template each frame and maps "StartUse", "RotateTemplate" and "RotateTemplateByAngle"
 * to placement and rotation calls. Deactivation unsubscribes before pushing the template back and
 * nulling the field.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
using static GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers.ActionFSM.ItemControllerFsm;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.FurnitureItems;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers
{
    public class FurnitureItemController : BaseItemController, ISubscriber
    {
        /// <summary>
        /// Non-null only between SpawnFurnitureTemplate and PushModelToPull. The idle state uses it
        /// unchecked.
        /// </summary>
        protected FurnitureItemTemplateController FurnitureTemplateController;

        /// <summary>
        /// Created once in OnInitialize, so every activation reuses the same state object.
        /// </summary>
        protected BaseFurnitureItemState IdleState;

        public FurnitureItemController()
        {
        }

        protected override void OnInitialize()
        {
            IdleState = new FurnitureItemIdleState(this);
        }

        protected override void OnActivate()
        {
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiModeChange,
                new UiModeChangeMessage("PlayerControlsMode", PlayerControlsMode.ConstructionItem));
            EventBus.Instance.Subscribe(Topic.PlayerEvents, this);
            // Must come before GoTo, because the idle state's Update dereferences the template.
            SpawnFurnitureTemplate();
            ActionFsm.GoTo(IdleState);
        }

        private void SpawnFurnitureTemplate()
        {
            FurnitureTemplateController = GetFurnitureTemplate();
            // Applied to reused and new templates alike, so a pooled template is rebound to the
            // current item.
            FurnitureTemplateController.SetSelectedItem(SelectedItem.Item);
        }

        private FurnitureItemTemplateController GetFurnitureTemplate()
        {
            // A null pool result and an object of another type both fail the `as` cast and lead to
            // a fresh instantiation.
            var templateController =
                PoolController.Pop(SelectedItem.Item.PrefabsProperties.TemplatePrefab) as
                    FurnitureItemTemplateController;

            if (templateController == null)
            {
                var template =
                    AssetResourcesManager.InstantiateFromReferenceScaleSaving(
                        SelectedItem.Item.PrefabsProperties.TemplatePrefab);

                templateController = template.GetComponent<FurnitureItemTemplateController>();

                // These two calls run only for new instances. Pooled ones are returned as they
                // come.
                templateController.Initialize();
                templateController.OnObjectGetFromPull();
            }

            return templateController;
        }

        protected override void OnDeactivate()
        {
            // The subscription is dropped first so no event reaches the idle state after the
            // template is gone.
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
            PushModelToPull();
        }

        public override void ManualDestroy()
        {
            // Does not push the template. Only the subscription is removed.
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.PlayerEvents)
            {
                // CustomData travels with the name because the rotation handlers cast it to bool
                // or float.
                ActionFsm.CurrentState.ReceiveNewEvent(baseMessage.MessageName, baseMessage.CustomData);
            }
        }

        private void PushModelToPull()
        {
            // The pool key comes from SelectedItem now. It equals the pop key only if the item did
            // not change while active.
            PoolController.Push(SelectedItem.Item.PrefabsProperties.TemplatePrefab,
                FurnitureTemplateController);
            FurnitureTemplateController = null;
        }

        public class BaseFurnitureItemState : ItemControllerState
        {
            /// <summary>
            /// The owner reference lets nested states reach the protected template field.
            /// </summary>
            protected FurnitureItemController FurnitureItemController;

            public BaseFurnitureItemState(FurnitureItemController furnitureItemController) : base(
                furnitureItemController.ActionFsm)
            {
                FurnitureItemController = furnitureItemController;
            }
        }

        public class FurnitureItemIdleState : BaseFurnitureItemState
        {
            public FurnitureItemIdleState(FurnitureItemController furnitureItemController) : base(furnitureItemController)
            {
            }

            public override void Update(float delta)
            {
                FurnitureItemController.FurnitureTemplateController.ManualUpdate(delta);
            }

            public override void ReceiveNewEvent(string name, object data = null)
            {
                // Exact name matches only. Unrecognized events do nothing.
                if (name == "StartUse")
                {
                    FurnitureItemController.FurnitureTemplateController.PlaceFurnitureItem();
                }
                else if (name == "RotateTemplate")
                {
                    // Data must be a boxed bool. Null or another type makes the unboxing throw.
                    FurnitureItemController.FurnitureTemplateController.RotateClampedToMainCardinals((bool) data);
                }
                else if (name == "RotateTemplateByAngle")
                {
                    // Data must be exactly a boxed float. A boxed int or double throws on
                    // unboxing.
                    FurnitureItemController.FurnitureTemplateController.Rotate((float) data);
                }
            }
        }
    }
}
