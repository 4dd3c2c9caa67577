/*
 * Runs the paint roller while it is the held item. Activation switches the HUD to melee-item
 * controls, subscribes to player events, takes the in-hand roller from the pool or builds it under
 * the weapon placer, and then starts a three-state machine. Player event names reach the current
 * state through ReceiveMessage, so StartUse and StopUse move it between idle and action. The idle
 * and action states tick the roller every update through the shared ToolController field, so the
 * tool has to be in place before the machine reaches them. Deactivation unsubscribes and hands the
 * roller back to the pool.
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
    /// Item controller for the paint roller: enter, idle and action states drive the hand animation
    /// and the roller's interact mode; each stroke first sets the roller's colour and scale targets.
    /// </summary>
    public class PaintRollerItemController : BaseItemController, ISubscriber
    {
        #region States

        /// <summary>
        /// Built once in OnInitialize and reused on every activation; the states reach each other
        /// through these fields.
        /// </summary>
        private BasePaintRollerState _enterState;
        private BasePaintRollerState _idleState;
        private BasePaintRollerState _actionState;

        #endregion

        #region Fields

        /// <summary>
        /// Holds the pooled in-hand roller only between OnActivate and OnDeactivate.
        /// </summary>
        protected PaintRollerToolController ToolController;

        #endregion

        #region Methods

        protected override void OnInitialize()
        {
            // Each state keeps this controller so it can reach HandsController, ToolController and
            // its sibling states.
            _enterState = new PaintRollerEnterState(this);
            _idleState = new PaintRollerIdleState(this);
            _actionState = new PaintRollerActionState(this);
        }

        protected override void OnActivate()
        {
            // Sent on every activation, so the HUD changes to melee-item controls each time the
            // roller is taken in hand.
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiModeChange,
                new UiModeChangeMessage("PlayerControlsMode", PlayerControlsMode.MeleeItem));
            EventBus.Instance.Subscribe(Topic.PlayerEvents, this);
            // The tool is set before the first GoTo, so idle and action, which call ToolController
            // on every update, find it assigned.
            SpawnToolInHand();
            // Each activation starts in the enter state, and its Enter resets the 0.5 s wait.
            ActionFsm.GoTo(_enterState);
        }

        protected override void OnDeactivate()
        {
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
            // The roller goes back under the same prefab key it was popped with, so the next
            // activation can reuse it instead of building a new one.
            PushModelToPull();
        }

        /// <summary>
        /// Only drops the event subscription; it does not touch ToolController or the pool.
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

        private PaintRollerToolController GetToolModel()
        {
            // The as cast gives null both when the pool has nothing for this prefab and when it
            // returns another controller type; either way a new roller is built.
            var toolModel = PoolController.Pop(SelectedItem.Item.PrefabsProperties.InHandPrefab) as PaintRollerToolController;
            if (toolModel == null)
            {
                var toolGo = AssetResourcesManager.InstantiateFromReferenceScaleAndPositionSaving(SelectedItem.Item.PrefabsProperties.InHandPrefab, HandsController.WeaponPlacer);
                // Unity appends (Clone) to instantiated objects, and stripping it keeps the name
                // equal to the prefab's.
                toolGo.name = toolGo.name.Replace("(Clone)", string.Empty);
                toolModel = toolGo.GetComponent<PaintRollerToolController>();
                // Initialize runs only for a freshly built roller, and OnObjectGetFromPull follows
                // it so the new roller also gets the step for an object taken from the pool.
                toolModel.Initialize();
                toolModel.OnObjectGetFromPull();
            }

            return toolModel;
        }

        private void PushModelToPull()
        {
            PoolController.Push(SelectedItem.Item.PrefabsProperties.InHandPrefab, ToolController);
            // Cleared so this controller keeps no reference to a roller that now belongs to the
            // pool.
            ToolController = null;
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.PlayerEvents)
            {
                // Only the event name is passed on, with null data, so the states branch on names
                // such as StartUse and StopUse alone.
                ActionFsm.CurrentState.ReceiveNewEvent(baseMessage.MessageName, null);
            }
        }

        #endregion

        #region State Classes

        /// <summary>
        /// Ties each state to the controller's ActionFsm and keeps the controller for access to
        /// hands, tool and sibling states.
        /// </summary>
        public class BasePaintRollerState : ItemControllerState
        {
            protected PaintRollerItemController _itemController;

            public BasePaintRollerState(PaintRollerItemController itemController)
                : base(itemController.ActionFsm)
            {
                _itemController = itemController;
            }
        }

        public class PaintRollerEnterState : BasePaintRollerState
        {
            /// <summary>
            /// Counts down from 0.5 by each update's delta. At 60 updates per second the delta is
            /// about 0.0167, so the switch to idle comes after about 30 updates.
            /// </summary>
            private float _animationTime;

            public PaintRollerEnterState(PaintRollerItemController itemController) : base(itemController)
            {
            }

            public override void Enter()
            {
                _animationTime = 0.5f;
            }

            /// <summary>
            /// The roller is not ticked during this wait; only idle and action call ManualUpdate.
            /// </summary>
            public override void Update(float delta)
            {
                _animationTime -= delta;
                if (_animationTime <= 0)
                {
                    GoTo(_itemController._idleState);
                }
            }
        }

        public class PaintRollerIdleState : BasePaintRollerState
        {
            public PaintRollerIdleState(PaintRollerItemController itemController) : base(itemController)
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
                // Idle and action each set their trigger on Enter and reset it on Exit, so only
                // the current state's trigger stays set.
                _itemController.HandsController.ResetAnimationTrigger("Idle");
            }

            /// <summary>
            /// A StartUse while CanInteract is false does nothing here, and neither does any other
            /// name, so the player has to press again once a target is in sight.
            /// </summary>
            public override void ReceiveNewEvent(string name, object data = null)
            {
                // A bucket or a paintable surface in sight allows the stroke.
                if (name == "StartUse" && _itemController.ToolController.CanInteract)
                {
                    GoTo(_itemController._actionState);
                }
            }
        }

        public class PaintRollerActionState : BasePaintRollerState
        {
            public PaintRollerActionState(PaintRollerItemController itemController) : base(itemController)
            {
            }

            /// <summary>
            /// The colour and scale targets are taken before interact mode starts the stroke.
            /// </summary>
            public override void Enter()
            {
                _itemController.HandsController.SetAnimationTrigger("Action");
                _itemController.ToolController.RecalcPaintRollerTargetScaleAndColor();
                _itemController.ToolController.SetInteractState(true);
            }

            public override void Exit()
            {
                _itemController.HandsController.ResetAnimationTrigger("Action");
                // Turns off the interact mode set in Enter, so the stroke lasts only while this
                // state is current.
                _itemController.ToolController.SetInteractState(false);
            }

            public override void Update(float delta)
            {
                _itemController.ToolController.ManualUpdate(delta);
            }

            public override void ReceiveNewEvent(string name, object data = null)
            {
                // StopUse returns to idle, where another stroke again needs StartUse with
                // CanInteract true.
                if (name == "StopUse")
                {
                    GoTo(_itemController._idleState);
                }
            }
        }

        #endregion
    }
}
