/*
 * Runs the sale terminal while it is the held item. Activation sets melee-item controls on the
 * HUD, subscribes to player events, pops the terminal from the pool or builds one under the weapon
 * placer, and enters a three-state machine. ReceiveMessage hands each player event name to the
 * current state. StartUse moves idle to action, whose Enter calls SaleObject once, and StopUse
 * moves back to idle. Idle and action tick the terminal through the shared ToolController field,
 * and deactivation unsubscribes and pushes the terminal back to the pool.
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
    /// <summary>
    /// Item controller for the sale terminal: enter, idle and action states drive the hand
    /// animation; the terminal shows the price of what is in sight, and each use sells it.
    /// </summary>
    public class SaleTerminalItemController : BaseItemController, ISubscriber
    {
        #region States

        /// <summary>
        /// Made once in OnInitialize and reused across activations; states switch through these
        /// fields.
        /// </summary>
        private BaseSaleTerminalState _enterState;
        private BaseSaleTerminalState _idleState;
        private BaseSaleTerminalState _actionState;

        #endregion

        #region Fields

        /// <summary>
        /// Holds the pooled in-hand terminal only between OnActivate and OnDeactivate.
        /// </summary>
        protected SaleTerminalToolController ToolController;

        #endregion

        #region Methods

        protected override void OnInitialize()
        {
            // Each state keeps this controller to reach the hands, the terminal and the other
            // states.
            _enterState = new SaleTerminalEnterState(this);
            _idleState = new SaleTerminalIdleState(this);
            _actionState = new SaleTerminalActionState(this);
        }

        protected override void OnActivate()
        {
            // Published on every activation, so the HUD shows melee-item controls whenever the
            // terminal is drawn.
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiModeChange,
                new UiModeChangeMessage("PlayerControlsMode", PlayerControlsMode.MeleeItem));
            EventBus.Instance.Subscribe(Topic.PlayerEvents, this);
            // The terminal is spawned first, because idle and action call ToolController on every
            // update.
            SpawnToolInHand();
            // Each activation starts in the enter state, whose Enter restarts the 0.5 s wait.
            ActionFsm.GoTo(_enterState);
        }

        protected override void OnDeactivate()
        {
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
            // Pushed under the prefab key it was popped with, so the next activation can reuse
            // this terminal.
            PushModelToPull();
        }

        /// <summary>
        /// Only removes the subscription; the terminal and the pool are untouched.
        /// </summary>
        public override void ManualDestroy()
        {
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
        }

        private void SpawnToolInHand()
        {
            ToolController = GetToolModel();
            ToolController.SetSelectedItem(SelectedItem.Item);
        }

        private SaleTerminalToolController GetToolModel()
        {
            // The as cast yields null if the pool is empty for this prefab or returns another
            // controller type, and a new terminal is built in either case.
            var toolModel = PoolController.Pop(SelectedItem.Item.PrefabsProperties.InHandPrefab) as SaleTerminalToolController;
            if (toolModel == null)
            {
                var toolGo = AssetResourcesManager.InstantiateFromReferenceScaleAndPositionSaving(SelectedItem.Item.PrefabsProperties.InHandPrefab, HandsController.WeaponPlacer);
                // Removes the (Clone) suffix Unity adds, so the name matches the prefab.
                toolGo.name = toolGo.name.Replace("(Clone)", string.Empty);
                toolModel = toolGo.GetComponent<SaleTerminalToolController>();
                toolModel.Initialize();
                // Initialize runs only for a new terminal, followed by OnObjectGetFromPull so it
                // also gets the step for an object taken from the pool.
                toolModel.OnObjectGetFromPull();
            }

            return toolModel;
        }

        private void PushModelToPull()
        {
            PoolController.Push(SelectedItem.Item.PrefabsProperties.InHandPrefab, ToolController);
            // Cleared so no reference remains to a terminal now owned by the pool.
            ToolController = null;
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.PlayerEvents)
            {
                // Forwards only the event name, with null data; states act on StartUse and StopUse
                // by name.
                ActionFsm.CurrentState.ReceiveNewEvent(baseMessage.MessageName, null);
            }
        }

        #endregion

        #region State Classes

        /// <summary>
        /// Ties each state to the controller's ActionFsm and keeps the controller for its hands,
        /// terminal and sibling states.
        /// </summary>
        public class BaseSaleTerminalState : ItemControllerState
        {
            protected SaleTerminalItemController _itemController;

            public BaseSaleTerminalState(SaleTerminalItemController itemController)
                : base(itemController.ActionFsm)
            {
                _itemController = itemController;
            }
        }

        public class SaleTerminalEnterState : BaseSaleTerminalState
        {
            /// <summary>
            /// Counts down from 0.5 by each update's delta; at 30 updates per second (delta about
            /// 0.033) idle comes after about 15 updates.
            /// </summary>
            private float _animationTime;

            public SaleTerminalEnterState(SaleTerminalItemController itemController) : base(itemController)
            {
            }

            public override void Enter()
            {
                _animationTime = 0.5f;
            }

            public override void Update(float delta)
            {
                // The terminal is not ticked while this wait runs.
                _animationTime -= delta;
                if (_animationTime <= 0)
                {
                    GoTo(_itemController._idleState);
                }
            }
        }

        public class SaleTerminalIdleState : BaseSaleTerminalState
        {
            public SaleTerminalIdleState(SaleTerminalItemController itemController) : base(itemController)
            {
            }

            public override void Enter()
            {
                _itemController.HandsController.SetAnimationTrigger("Idle");
            }

            public override void Update(float delta)
            {
                _itemController.ToolController.ManualUpdate(delta);
            }

            public override void Exit()
            {
                _itemController.HandsController.ResetAnimationTrigger("Idle");
            }

            public override void ReceiveNewEvent(string name, object data = null)
            {
                // Unlike the roller and knife, StartUse goes to action with no CanInteract check,
                // so every press reaches SaleObject.
                if (name == "StartUse")
                {
                    GoTo(_itemController._actionState);
                }
            }
        }

        public class SaleTerminalActionState : BaseSaleTerminalState
        {
            public SaleTerminalActionState(SaleTerminalItemController itemController) : base(itemController)
            {
            }

            /// <summary>
            /// One use sells once: holding use longer sells nothing more.
            /// </summary>
            public override void Enter()
            {
                _itemController.HandsController.SetAnimationTrigger("Action");
                _itemController.ToolController.SaleObject();
            }

            public override void Exit()
            {
                // Only the trigger is reset; this state turns on no interact mode, so there is
                // none to turn off.
                _itemController.HandsController.ResetAnimationTrigger("Action");
            }

            public override void Update(float delta)
            {
                _itemController.ToolController.ManualUpdate(delta);
            }

            public override void ReceiveNewEvent(string name, object data = null)
            {
                // StopUse returns to idle, and the next StartUse enters action again and sells
                // once more.
                if (name == "StopUse")
                {
                    GoTo(_itemController._idleState);
                }
            }
        }

        #endregion
    }
}
