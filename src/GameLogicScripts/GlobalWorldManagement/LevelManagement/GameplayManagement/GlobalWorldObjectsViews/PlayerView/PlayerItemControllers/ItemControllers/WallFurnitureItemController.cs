/*
 * Lets the player hold a wall-mounted item as a movable template, then place or rotate it. On
 * activation it switches the HUD to construction controls, subscribes to player events, takes a
 * template from the pool or creates one, and enters its single idle state. Deactivation
 * unsubscribes and returns the template to the pool. Player events pass from ReceiveMessage to the
 * current state, which forwards them and their data to the template.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
using static GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers.ActionFSM.ItemControllerFsm;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WallFurnitureItems;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers
{
    public class WallFurnitureItemController : BaseItemController, ISubscriber
    {
        #region Fields

        /// <summary>
        /// Holds a template only between activation and deactivation, and is null otherwise. The
        /// idle state dereferences it without a check.
        /// </summary>
        protected WallFurnitureItemTemplateController WallFurnitureItemTemplateController;

        #endregion
        
        #region States
        
        /// <summary>
        /// Built once in OnInitialize and reused. It is the only state this controller enters.
        /// </summary>
        protected BaseWallPlacedItemState IdleState;

        #endregion

        #region Methods
        
        protected override void OnInitialize()
        {
            IdleState = new WallPlacedItemIdleState(this);
        }

        protected override void OnActivate()
        {
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiModeChange, 
                new UiModeChangeMessage("PlayerControlsMode", PlayerControlsMode.ConstructionItem));
            EventBus.Instance.Subscribe(Topic.PlayerEvents, this);
            SpawnFurnitureTemplate();
            // The template is spawned before GoTo, because the idle state calls into it on Update
            // and on events.
            ActionFsm.GoTo(IdleState);
        }

        private void SpawnFurnitureTemplate()
        {
            WallFurnitureItemTemplateController = GetWallPlacedTemplate();
            // The selected item is set on every activation, whether the template was pooled or
            // new.
            WallFurnitureItemTemplateController.SetSelectedItem(SelectedItem.Item);
        }
        
        private WallFurnitureItemTemplateController GetWallPlacedTemplate()
        {
            // The pool is keyed by TemplatePrefab, the same key PushModelToPull uses. A null
            // result, whether from an empty pool or an object of another type, falls through to
            // creating a template.
            var template = PoolController.Pop(SelectedItem.Item.PrefabsProperties.TemplatePrefab) as WallFurnitureItemTemplateController;
            if (template == null)
            {
                // The new template has no parent. Initialize runs before OnObjectGetFromPull.
                var templateGo = AssetResourcesManager.InstantiateFromReferenceScaleSaving(SelectedItem.Item.PrefabsProperties.TemplatePrefab, null);
                template = templateGo.GetComponent<WallFurnitureItemTemplateController>();
                template.Initialize();
                template.OnObjectGetFromPull();
            }

            return template;
        }

        protected override void OnDeactivate()
        {
            // Unsubscribing first means no player event reaches the idle state after the template
            // field is cleared.
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
            PushModelToPull();
        }

        public override void ManualDestroy()
        {
            // This only unsubscribes. Returning the template to the pool happens only in
            // OnDeactivate.
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.PlayerEvents)
            {
                // CustomData is forwarded because the rotation events carry their argument in it.
                ActionFsm.CurrentState.ReceiveNewEvent(baseMessage.MessageName, baseMessage.CustomData);
            }
        }

        private void PushModelToPull()
        {
            // Returned under the TemplatePrefab key it was taken with, then cleared so no pooled
            // object stays referenced.
            PoolController.Push(SelectedItem.Item.PrefabsProperties.TemplatePrefab, WallFurnitureItemTemplateController);
            WallFurnitureItemTemplateController = null;
        }

        #endregion

        #region State Classes

        public class BaseWallPlacedItemState : ItemControllerState
        {
            protected WallFurnitureItemController WallFurnitureItemController;

            /// <summary>
            /// Registers the state with the controller's ActionFsm and keeps the controller so
            /// subclasses can reach its template.
            /// </summary>
            public BaseWallPlacedItemState(WallFurnitureItemController wallFurnitureItemController)
                : base(wallFurnitureItemController.ActionFsm)
            {
                WallFurnitureItemController = wallFurnitureItemController;
            }
        }
        
        public class WallPlacedItemIdleState : BaseWallPlacedItemState
        {
            public WallPlacedItemIdleState(WallFurnitureItemController wallFurnitureItemController) : base(wallFurnitureItemController) {}
            
            public override void Update(float delta)
            {
                // Drives the template every frame while the item is held.
                WallFurnitureItemController.WallFurnitureItemTemplateController.ManualUpdate(delta);
            }

            /// <summary>
            /// Unknown names are ignored. "RotateTemplate" needs a boxed bool and
            /// "RotateTemplateByAngle" a boxed float. A null payload throws NullReferenceException
            /// on unboxing, and a payload of another type throws InvalidCastException.
            /// </summary>
            public override void ReceiveNewEvent(string name, object data = null)
            {
                if (name == "StartUse")
                {
                    WallFurnitureItemController.WallFurnitureItemTemplateController.PlaceWallFurnitureItem();
                }
                
                else if (name == "RotateTemplate")
                {
                    WallFurnitureItemController.WallFurnitureItemTemplateController.RotateClampedToMainCardinals((bool) data);
                }
                
                else if (name == "RotateTemplateByAngle")
                {
                    WallFurnitureItemController.WallFurnitureItemTemplateController.Rotate((float) data);
                }
            }
        }

        #endregion
    }
}
