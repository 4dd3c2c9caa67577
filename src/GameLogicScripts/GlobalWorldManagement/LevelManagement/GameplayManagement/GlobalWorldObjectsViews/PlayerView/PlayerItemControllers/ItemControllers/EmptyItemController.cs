/*
 * Runs the empty-hands item as a two-state machine over a hands tool component found under the
 * weapon placer. Initialization builds the idle and interact states, then finds and initializes
 * the tool once. Activation switches the HUD to empty-hands controls, subscribes to player events
 * and enters idle. "StartUse" moves to the interact state, whose Enter and Exit turn the tool's
 * interact flag on and off, and "StopUse" returns to idle. Both states tick the tool every frame.
 * Nothing is pooled, so deactivation only unsubscribes.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
using static GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers.ActionFSM.ItemControllerFsm;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers
{
    public class EmptyItemController : BaseItemController, ISubscriber
    {
        private BaseEmptyState _idleState;
        private BaseEmptyState _interactState;

        /// <summary>
        /// Found once in OnInitialize and kept for the controller's lifetime. It is never pushed to
        /// or popped from a pool.
        /// </summary>
        private EmptyHandsToolController _emptyHandsController;

        public EmptyItemController()
        {
        }

        protected override void OnInitialize()
        {
            _idleState = new EmptyIdleState(this);
            _interactState = new InteractWithObjectState(this);
            // GetComponentInChildren returns null when no such component exists, and the
            // Initialize call below then throws. The weapon placer must therefore contain one.
            _emptyHandsController = HandsController.WeaponPlacer
                .GetComponentInChildren<EmptyHandsToolController>();
            _emptyHandsController.Initialize();
        }

        protected override void OnActivate()
        {
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiModeChange,
                new UiModeChangeMessage("PlayerControlsMode", PlayerControlsMode.EmptyHands));
            EventBus.Instance.Subscribe(Topic.PlayerEvents, this);

            // Each activation starts from idle, whatever state was current at the last
            // deactivation.
            ActionFsm.GoTo(_idleState);

        }

        protected override void OnDeactivate()
        {
            // Only unsubscribes and does not change state. In this file the interact flag is
            // cleared only by the interact state's Exit.
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
        }

        public override void ManualDestroy()
        {
            // Same as deactivation, since there is no pooled model to return.
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.PlayerEvents)
            {
                // Only the event name is forwarded. CustomData is dropped because neither state
                // reads data.
                ActionFsm.CurrentState.ReceiveNewEvent(baseMessage.MessageName);
            }
        }

        public class BaseEmptyState : ItemControllerState
        {
            protected EmptyItemController EmptyItemController;

            public BaseEmptyState(EmptyItemController emptyItemController) : base(emptyItemController.ActionFsm)
            {
                EmptyItemController = emptyItemController;
            }
        }

        public class EmptyIdleState : BaseEmptyState
        {
            public EmptyIdleState(EmptyItemController emptyItemController) : base(emptyItemController)
            {
            }

            public override void Update(float delta)
            {
                EmptyItemController._emptyHandsController.ManualUpdate(delta);
            }

            public override void ReceiveNewEvent(string name, object data = null)
            {
                // Any other name, including "StopUse" while idle, is ignored.
                if (name == "StartUse")
                {
                    GoTo(EmptyItemController._interactState);
                }
            }
        }

        public class InteractWithObjectState : BaseEmptyState
        {
            public InteractWithObjectState(EmptyItemController emptyItemController) : base(emptyItemController)
            {
            }

            public override void Enter()
            {
                // Enter sets the flag and Exit clears it, so the flag follows entry into and exit
                // from this state.
                EmptyItemController._emptyHandsController.SetInteractState(true);
            }

            public override void Exit()
            {
                EmptyItemController._emptyHandsController.SetInteractState(false);
            }

            public override void Update(float delta)
            {
                EmptyItemController._emptyHandsController.ManualUpdate(delta);
            }

            public override void ReceiveNewEvent(string name, object data = null)
            {
                // A repeated "StartUse" while interacting is ignored, so the flag stays on until
                // "StopUse".
                if (name == "StopUse")
                {
                    GoTo(EmptyItemController._idleState);
                }
            }
        }
    }
}
