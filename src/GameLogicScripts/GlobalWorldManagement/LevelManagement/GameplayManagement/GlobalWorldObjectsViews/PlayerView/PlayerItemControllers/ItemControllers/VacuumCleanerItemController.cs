/*
 * Drives a vacuum cleaner held in the player's hands through three states: a half-second enter
 * delay, idle, and action. Activation switches the HUD to melee controls, subscribes to player
 * events, takes the in-hand model from the pool or creates it under the hands' weapon placer, and
 * enters the enter state. Deactivation unsubscribes and pushes the model back to the pool. Player
 * events reach the current state through ReceiveMessage without their data. StartUse moves idle to
 * action, and StopUse moves action back to idle.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
using static GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers.ActionFSM.ItemControllerFsm;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers
{
    public class VacuumCleanerItemController : BaseItemController, ISubscriber
    {
        #region States
        
        /// <summary>
        /// Created once in OnInitialize and reused. The enter state resets its timer in Enter, so
        /// every activation gets a fresh delay.
        /// </summary>
        private BaseVacuumCleanerWeaponState _enterState;
        private BaseVacuumCleanerWeaponState _idleState;
        private BaseVacuumCleanerWeaponState _actionState;
        
        #endregion
        
        #region Fields

        /// <summary>
        /// Non-null only between activation and deactivation. The idle and action states use it
        /// without a null check.
        /// </summary>
        private VacuumCleanerToolController _toolController;

        #endregion
        
        #region Methods

        protected override void OnInitialize()
        {
            _enterState = new VacuumCleanerEnterState(this);
            _idleState = new VacuumCleanerIdleState(this);
            _actionState = new VacuumCleanerActionState(this);
        }

        protected override void OnActivate()
        {
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiModeChange, 
                new UiModeChangeMessage("PlayerControlsMode", PlayerControlsMode.MeleeItem));
            EventBus.Instance.Subscribe(Topic.PlayerEvents, this);
            SpawnToolInHand();
            // The FSM starts after the tool is spawned, so the tool exists before idle's Update
            // runs.
            ActionFsm.GoTo(_enterState);
        }

        protected override void OnDeactivate()
        {
            // Unsubscribing before the push means no event reaches a state after _toolController
            // is cleared.
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
            PushModelToPull();
        }
        
        public override void ManualDestroy()
        {
            // This only unsubscribes. The model goes back to the pool only in OnDeactivate.
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
        }

        private void SpawnToolInHand()
        {
            _toolController = GetToolModel();
            // The selected item is set on every activation, whether the model was pooled or new.
            _toolController.SetSelectedItem(SelectedItem.Item);
        }

        private VacuumCleanerToolController GetToolModel()
        {
            // The pool is keyed by InHandPrefab, the same key PushModelToPull uses. A null result
            // from the as-cast, for an empty pool or an object of another type, leads to creating
            // a model.
            var toolModel = PoolController.Pop(SelectedItem.Item.PrefabsProperties.InHandPrefab) as VacuumCleanerToolController;
            if (toolModel == null)
            {
                // The new model is parented to the hands' weapon placer. Initialize runs first and
                // OnObjectGetFromPull second.
                var toolGo = AssetResourcesManager.InstantiateFromReferenceScaleAndPositionSaving(SelectedItem.Item.PrefabsProperties.InHandPrefab, HandsController.WeaponPlacer);
                toolModel = toolGo.GetComponent<VacuumCleanerToolController>();
                toolModel.Initialize();
                toolModel.OnObjectGetFromPull();
            }

            return toolModel;
        }

        private void PushModelToPull()
        {
            // Returned under the key it was taken with, then cleared so no stale reference is
            // kept.
            PoolController.Push(SelectedItem.Item.PrefabsProperties.InHandPrefab, _toolController);
            _toolController = null;
        }
        
        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.PlayerEvents)
            {
                // Only the name is forwarded. Data is null, so no state here reads an event
                // payload.
                ActionFsm.CurrentState.ReceiveNewEvent(baseMessage.MessageName, null);
            }
        }

        #endregion
        
        #region State Classes

        public class BaseVacuumCleanerWeaponState : ItemControllerState
        {
            protected VacuumCleanerItemController _itemController;

            /// <summary>
            /// Registers the state with the controller's ActionFsm and keeps the controller so
            /// states can reach its private states and tool.
            /// </summary>
            public BaseVacuumCleanerWeaponState(VacuumCleanerItemController itemController)
                : base(itemController.ActionFsm)
            {
                _itemController = itemController;
            }
        }

        public class VacuumCleanerEnterState : BaseVacuumCleanerWeaponState
        {
            private float _animationTime;
            
            public VacuumCleanerEnterState(VacuumCleanerItemController itemController) : base(itemController) {}
            
            public override void Enter()
            {
                // Reset on each Enter, so the delay restarts whenever this state is re-entered.
                _animationTime = 0.5f;
            }
            
            public override void Update(float delta)
            {
                // Counts down by frame time. With a delta of 0.1, the timer reaches 0 after five
                // updates, and because the check is <= 0, the fifth update moves to idle.
                _animationTime -= delta;
                if (_animationTime <= 0)
                {
                    GoTo(_itemController._idleState);
                }
            }
        }
        
        public class VacuumCleanerIdleState : BaseVacuumCleanerWeaponState
        {
            public VacuumCleanerIdleState(VacuumCleanerItemController itemController) : base(itemController) {}

            public override void Enter()
            {
                // Set on Enter and reset in Exit, so the Idle trigger is cleared before the Action
                // trigger is set.
                _itemController.HandsController.SetAnimationTrigger("Idle");
            }
            
            public override void Update(float delta)
            {
                _itemController._toolController.ManualUpdate(delta);
            }

            public override void Exit()
            {
                _itemController.HandsController.ResetAnimationTrigger("Idle");
            }

            public override void ReceiveNewEvent(string name, object data = null)
            {
                // Any StartUse starts, as with the mop; no money is checked for this tool.
                if (name == "StartUse")
                {
                    GoTo(_itemController._actionState);
                }
            }
        }

        public class VacuumCleanerActionState : BaseVacuumCleanerWeaponState
        {
            public VacuumCleanerActionState(VacuumCleanerItemController itemController) : base(itemController) {}

            public override void Enter()
            {
                _itemController.HandsController.SetAnimationTrigger("Action");
                // Interaction is on only while in this state: enabled here and disabled in Exit,
                // whatever transition leaves the state.
                _itemController._toolController.SetInteractState(true);
            }

            public override void Exit()
            {
                _itemController.HandsController.ResetAnimationTrigger("Action");
                _itemController._toolController.SetInteractState(false);
            }
            
            public override void Update(float delta)
            {
                // The tool keeps updating during action just as in idle.
                _itemController._toolController.ManualUpdate(delta);
            }
            
            public override void ReceiveNewEvent(string name, object data = null)
            {
                // Only StopUse leaves this state, and any other name is ignored.
                if (name == "StopUse")
                {
                    GoTo(_itemController._idleState);
                }
            }
        }

        #endregion
    }
}
