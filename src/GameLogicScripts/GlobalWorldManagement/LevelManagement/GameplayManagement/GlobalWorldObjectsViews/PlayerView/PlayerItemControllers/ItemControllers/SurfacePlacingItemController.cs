/*
 * Lets the player hold a surface-placed item as a movable template, then place or rotate it. On
 * activation it switches the HUD to construction controls and subscribes to player events. It then
 * takes a template from the pool, or creates one, and enters its single idle state. On
 * deactivation it unsubscribes and returns the template to the pool. Player events pass from
 * ReceiveMessage to the current state, which forwards them, together with their data, to the
 * template.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
using static GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers.ActionFSM.ItemControllerFsm;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.SurfacePlacingItems;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers
{
    public class SurfacePlacingItemController : BaseItemController, ISubscriber
    {
        #region Fields

        /// <summary>
        /// Holds a template only between activation and deactivation, and is null outside that
        /// span. The idle state dereferences it without a null check.
        /// </summary>
        protected SurfacePlacingItemTemplateController SurfacePlacingItemTemplateController;

        #endregion
        
        #region States
        
        /// <summary>
        /// Created once in OnInitialize and reused on each activation. It is the only state this
        /// controller enters.
        /// </summary>
        protected BaseSurfacePlacingItemState IdleState;

        #endregion

        #region Methods
        
        protected override void OnInitialize()
        {
            IdleState = new SurfacePlacingItemIdleState(this);
        }

        protected override void OnActivate()
        {
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiModeChange, 
                new UiModeChangeMessage("PlayerControlsMode", PlayerControlsMode.ConstructionItem));
            EventBus.Instance.Subscribe(Topic.PlayerEvents, this);
            // The template must exist before GoTo, because the idle state's Update and
            // ReceiveNewEvent call into it.
            SpawnFurnitureTemplate();
            ActionFsm.GoTo(IdleState);
        }

        private void SpawnFurnitureTemplate()
        {
            SurfacePlacingItemTemplateController = GetFurnitureTemplate();
            // The selected item is set on every activation, whether the template came from the
            // pool or was just created.
            SurfacePlacingItemTemplateController.SetSelectedItem(SelectedItem.Item);
        }
        
        private SurfacePlacingItemTemplateController GetFurnitureTemplate()
        {
            // The pool is keyed by the item's TemplatePrefab, the same key PushModelToPull uses.
            // The as-cast yields null when the pool returns nothing or an object of another type,
            // and both cases fall through to creating a template.
            var template = PoolController.Pop(SelectedItem.Item.PrefabsProperties.TemplatePrefab) as SurfacePlacingItemTemplateController;
            if (template == null)
            {
                // The new template has no parent. Initialize runs first and OnObjectGetFromPull
                // second.
                var templateGo = CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers.AssetResourcesManager.InstantiateFromReferenceScaleSaving(SelectedItem.Item.PrefabsProperties.TemplatePrefab, null);
                template = templateGo.GetComponent<SurfacePlacingItemTemplateController>();
                template.Initialize();
                template.OnObjectGetFromPull();
            }

            return template;
        }

        protected override void OnDeactivate()
        {
            // Unsubscribing before the push means no player event reaches the idle state after the
            // template field is cleared.
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
            PushModelToPull();
        }

        public override void ManualDestroy()
        {
            // This only unsubscribes. The template goes back to the pool only in OnDeactivate.
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.PlayerEvents)
            {
                // Forwards both the event name and its CustomData, because the rotation events
                // carry their argument in that payload.
                ActionFsm.CurrentState.ReceiveNewEvent(baseMessage.MessageName, baseMessage.CustomData);
            }
        }

        private void PushModelToPull()
        {
            // Returned under the same TemplatePrefab key it was taken with. The field is then
            // cleared so the controller keeps no reference to a pooled object.
            PoolController.Push(SelectedItem.Item.PrefabsProperties.TemplatePrefab, SurfacePlacingItemTemplateController);
            SurfacePlacingItemTemplateController = null;
        }

        #endregion

        #region State Classes

        public class BaseSurfacePlacingItemState : ItemControllerState
        {
            protected SurfacePlacingItemController SurfacePlacingItemController;

            /// <summary>
            /// Registers the state with the controller's ActionFsm and keeps the controller so
            /// subclasses can reach its template.
            /// </summary>
            public BaseSurfacePlacingItemState(SurfacePlacingItemController surfacePlacingItemController)
                : base(surfacePlacingItemController.ActionFsm)
            {
                SurfacePlacingItemController = surfacePlacingItemController;
            }
        }
        
        public class SurfacePlacingItemIdleState : BaseSurfacePlacingItemState
        {
            public SurfacePlacingItemIdleState(SurfacePlacingItemController surfacePlacingItemController) : base(surfacePlacingItemController) {}
            
            public override void Update(float delta)
            {
                // Drives the template every frame while the item is held.
                SurfacePlacingItemController.SurfacePlacingItemTemplateController.ManualUpdate(delta);
            }

            /// <summary>
            /// Unknown names are ignored. "RotateTemplate" needs a boxed bool and
            /// "RotateTemplateByAngle" a boxed float. Unboxing a null payload throws
            /// NullReferenceException, and a payload of another type throws InvalidCastException.
            /// </summary>
            public override void ReceiveNewEvent(string name, object data = null)
            {
                if (name == "StartUse")
                {
                    SurfacePlacingItemController.SurfacePlacingItemTemplateController.PlaceItem();
                }
                
                else if (name == "RotateTemplate")
                {
                    SurfacePlacingItemController.SurfacePlacingItemTemplateController.RotateClampedToMainCardinals((bool) data);
                }
                
                else if (name == "RotateTemplateByAngle")
                {
                    SurfacePlacingItemController.SurfacePlacingItemTemplateController.Rotate((float) data);
                }
            }
        }

        #endregion
    }
}
