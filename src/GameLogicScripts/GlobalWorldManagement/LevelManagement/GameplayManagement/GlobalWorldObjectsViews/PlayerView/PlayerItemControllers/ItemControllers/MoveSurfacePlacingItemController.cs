/*
 * Runs the move mode for a surface-placing item that is already in the world: a template
 * controller is given the placed item's data, updated through the action FSM each frame, and told
 * to place or rotate as player events come in. OnActivate publishes the construction-item controls
 * mode, subscribes to player events, gets a template from the pool or instantiates one, and enters
 * the idle state. ReceiveMessage forwards player events to the current state. OnDeactivate
 * unsubscribes, calls CancelMove on the placed item when one is set, and returns the template to
 * the pool. SetSurfacePlacingItem must come before activation, because both the pool key and the
 * template data come from the placed item.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
using static GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers.ActionFSM.ItemControllerFsm;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.SurfacePlacingItems;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers
{
    /// <summary>
    /// Subscribes to player events in OnActivate and unsubscribes in both OnDeactivate and
    /// ManualDestroy.
    /// </summary>
    public class MoveSurfacePlacingItemController : BaseItemController, ISubscriber
    {
        #region  States

        /// <summary>
        /// Ties a state to the owning controller's ActionFsm and stores the controller, so states
        /// can call the protected template.
        /// </summary>
        public class BaseMoveSurfacePlacingItemState : ItemControllerState
        {
            protected MoveSurfacePlacingItemController MoveSurfacePlacingItemController;

            public BaseMoveSurfacePlacingItemState(MoveSurfacePlacingItemController moveSurfacePlacingItemController)
                : base(moveSurfacePlacingItemController.ActionFsm)
            {
                MoveSurfacePlacingItemController = moveSurfacePlacingItemController;
            }
        }

        /// <summary>
        /// Issues no GoTo, so it stays current from activation until deactivation.
        /// </summary>
        public class MoveSurfacePlacingItemIdleState : BaseMoveSurfacePlacingItemState
        {
            public MoveSurfacePlacingItemIdleState(MoveSurfacePlacingItemController moveSurfacePlacingItemController)
                : base(moveSurfacePlacingItemController)
            {
            }

            public override void Update(float delta)
            {
                // Advancing the template is done only through this call in this class, so it stops
                // whenever this state is not current.
                MoveSurfacePlacingItemController.SurfacePlacingItemTemplate.ManualUpdate(delta);
            }

            /// <summary>
            /// Gets the message name and CustomData from ReceiveMessage; unlisted names do nothing.
            /// </summary>
            public override void ReceiveNewEvent(string name, object data = null)
            {
                switch (name)
                {
                    case "StartUse":
                        // StartUse only asks the template to place the item; this controller stays
                        // active and in the same state afterwards.
                        MoveSurfacePlacingItemController.SurfacePlacingItemTemplate.PlaceItem();
                        break;
                    case "RotateTemplate":
                        // The payload must be a boxed bool; null or another type throws when it is
                        // unboxed.
                        MoveSurfacePlacingItemController.SurfacePlacingItemTemplate.RotateClampedToMainCardinals((bool)data);
                        break;
                    case "RotateTemplateByAngle":
                        // The payload must be a boxed float, for example 30f is passed to Rotate
                        // as 30; boxed ints or doubles throw here.
                        MoveSurfacePlacingItemController.SurfacePlacingItemTemplate.Rotate((float)data);
                        break;
                }
            }
        }

        #endregion

        #region ItemControllerLogic

        /// <summary>
        /// Created once in OnInitialize and reused across activations.
        /// </summary>
        protected BaseMoveSurfacePlacingItemState IdleState;

        /// <summary>
        /// Holds a template only between SpawnFurnitureTemplate and PushModelToPull; the idle state
        /// uses it without a null check.
        /// </summary>
        protected SurfacePlacingItemTemplateController SurfacePlacingItemTemplate;
        /// <summary>
        /// Assigned through SetSurfacePlacingItem and never cleared in this class, so it persists
        /// across activations.
        /// </summary>
        protected SurfacePlacingItemPlacedController SurfacePlacingItemPlacedController;

        protected override void OnInitialize()
        {
            IdleState = new MoveSurfacePlacingItemIdleState(this);
        }

        public void SetSurfacePlacingItem(SurfacePlacingItemPlacedController surfacePlacingItemPlacedController)
        {
            SurfacePlacingItemPlacedController = surfacePlacingItemPlacedController;
        }

        protected override void OnActivate()
        {
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiModeChange,
                new UiModeChangeMessage("PlayerControlsMode", PlayerControlsMode.ConstructionItem));

            EventBus.Instance.Subscribe(Topic.PlayerEvents, this);
			
            // The template must be in place before the idle state is entered, since its Update
            // reads it immediately.
            SpawnFurnitureTemplate();
            ActionFsm.GoTo(IdleState);
        }

        protected override void OnDeactivate()
        {
            // Unsubscribing before the template is pooled stops late events from reaching a
            // cleared field.
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
            
            if (SurfacePlacingItemPlacedController != null)
            {
                // Happens on every deactivation, independent of any placement requested by
                // StartUse.
                SurfacePlacingItemPlacedController.CancelMove();
            }
            
            // Reads the placed item's MainItem, so the placed item must still be set at this
            // point.
            PushModelToPull();
        }

        public override void ManualDestroy()
        {
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
        }

        #endregion
        
        #region FurnitureTemplate
        
        private void SpawnFurnitureTemplate()
        {
            SurfacePlacingItemTemplate = GetFurnitureTemplate();
            // Gives the template the placed item's data before the idle state begins updating it.
            SurfacePlacingItemTemplate.SetMoveSurfacePlacingData(SurfacePlacingItemPlacedController);
        }

        private SurfacePlacingItemTemplateController GetFurnitureTemplate()
        {
            SurfacePlacingItemTemplateController furniture =
                PoolController.Pop(SurfacePlacingItemPlacedController.MainItem.PrefabsProperties.TemplatePrefab) as SurfacePlacingItemTemplateController;

            if (furniture == null)
            {
                var go = CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers.AssetResourcesManager.InstantiateFromReferenceScaleSaving(SurfacePlacingItemPlacedController.MainItem.PrefabsProperties.TemplatePrefab);
				
                furniture = go.GetComponent<SurfacePlacingItemTemplateController>();
				
                // Only a new instance gets Initialize followed by OnObjectGetFromPull; a pooled
                // one is returned without further calls.
                furniture.Initialize();
                furniture.OnObjectGetFromPull();
            }

            return furniture;
        }
        
        public void ReceiveMessage(CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController.BaseEventBusMessage baseMessage)
        {
            // Messages of other types are ignored.
            if (baseMessage.MessageType == CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController.Topic.PlayerEvents)
            {
                // The current state decides what each event name does, so this method stays the
                // same if states change.
                ActionFsm.CurrentState.ReceiveNewEvent(baseMessage.MessageName, baseMessage.CustomData);
            }
        }
        
        private void PushModelToPull()
        {
            // Stored under the same prefab key that Pop uses, so the template can be reused for
            // any item sharing that prefab.
            PoolController.Push(SurfacePlacingItemPlacedController.MainItem.PrefabsProperties.TemplatePrefab, SurfacePlacingItemTemplate);
            SurfacePlacingItemTemplate = null;
        }

        #endregion
    }
}
