/*
 * Runs the putty knife while it is the held item. Activation sets the HUD to melee-item controls,
 * subscribes to player events, pops the in-hand knife from the pool or builds one under the weapon
 * placer, and starts a three-state machine. ReceiveMessage passes each player event name to the
 * current state, so StartUse and StopUse move it between idle and action. Both of those states
 * tick the knife through the shared ToolController field, so the knife must exist before the
 * machine reaches them. Deactivation unsubscribes and returns the knife to the pool.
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
    /// Item controller for the putty knife: enter, idle and action states drive the hand animation
    /// and the knife's interact mode.
    /// </summary>
    public class PuttyKnifeItemController : BaseItemController, ISubscriber
    {
        #region States

        /// <summary>
        /// Created once in OnInitialize and reused on every activation; states switch by reading
        /// these fields.
        /// </summary>
        private BasePuttyKnifeState _enterState;
        private BasePuttyKnifeState _idleState;
        private BasePuttyKnifeState _actionState;

        #endregion

        #region Fields

        /// <summary>
        /// Holds the pooled in-hand knife only between OnActivate and OnDeactivate.
        /// </summary>
        protected PuttyKnifeToolController ToolController;

        #endregion

        #region Methods

        protected override void OnInitialize()
        {
            // Each state holds this controller to reach the hands, the knife and the other states.
            _enterState = new PuttyKnifeEnterState(this);
            _idleState = new PuttyKnifeIdleState(this);
            _actionState = new PuttyKnifeActionState(this);
        }

        protected override void OnActivate()
        {
            // Published on every activation, so the HUD switches to melee-item controls whenever
            // the knife is drawn.
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiModeChange,
                new UiModeChangeMessage("PlayerControlsMode", PlayerControlsMode.MeleeItem));
            EventBus.Instance.Subscribe(Topic.PlayerEvents, this);
            // The knife is spawned before the machine starts, because idle and action call
            // ToolController on every update.
            SpawnToolInHand();
            // Each activation begins in the enter state, whose Enter restarts the 0.5 s wait.
            ActionFsm.GoTo(_enterState);
        }

        protected override void OnDeactivate()
        {
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
            // The knife is pushed under the prefab key it was popped with, so it can be reused on
            // the next activation.
            PushModelToPull();
        }

        /// <summary>
        /// Only removes the event subscription; the knife and the pool are left as they are.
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

        private PuttyKnifeToolController GetToolModel()
        {
            // The as cast returns null when the pool is empty for this prefab or holds another
            // controller type, and a new knife is built in both cases.
            var toolModel = PoolController.Pop(SelectedItem.Item.PrefabsProperties.InHandPrefab) as PuttyKnifeToolController;
            if (toolModel == null)
            {
                var toolGo = AssetResourcesManager.InstantiateFromReferenceScaleAndPositionSaving(SelectedItem.Item.PrefabsProperties.InHandPrefab, HandsController.WeaponPlacer);
                // Strips the (Clone) suffix Unity adds, so the name matches the prefab.
                toolGo.name = toolGo.name.Replace("(Clone)", string.Empty);
                toolModel = toolGo.GetComponent<PuttyKnifeToolController>();
                toolModel.Initialize();
                // Initialize runs only for a new knife, followed by OnObjectGetFromPull so it also
                // gets the step for an object taken from the pool.
                toolModel.OnObjectGetFromPull();
            }

            return toolModel;
        }

        private void PushModelToPull()
        {
            PoolController.Push(SelectedItem.Item.PrefabsProperties.InHandPrefab, ToolController);
            // Cleared so no reference remains to a knife that now belongs to the pool.
            ToolController = null;
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.PlayerEvents)
            {
                // Only the name is forwarded, with null data, so states react to StartUse and
                // StopUse by name alone.
                ActionFsm.CurrentState.ReceiveNewEvent(baseMessage.MessageName, null);
            }
        }

        #endregion

        #region State Classes

        /// <summary>
        /// Binds each state to the controller's ActionFsm and keeps the controller for its hands,
        /// knife and sibling states.
        /// </summary>
        public class BasePuttyKnifeState : ItemControllerState
        {
            protected PuttyKnifeItemController _itemController;

            public BasePuttyKnifeState(PuttyKnifeItemController itemController)
                : base(itemController.ActionFsm)
            {
                _itemController = itemController;
            }
        }

        public class PuttyKnifeEnterState : BasePuttyKnifeState
        {
            /// <summary>
            /// Starts at 0.5 and drops by each delta; with deltas of 0.1, idle is reached on the
            /// fifth update.
            /// </summary>
            private float _animationTime;

            public PuttyKnifeEnterState(PuttyKnifeItemController itemController) : base(itemController)
            {
            }

            public override void Enter()
            {
                _animationTime = 0.5f;
            }

            public override void Update(float delta)
            {
                // The knife gets no ManualUpdate during this wait.
                _animationTime -= delta;
                if (_animationTime <= 0)
                {
                    GoTo(_itemController._idleState);
                }
            }
        }

        public class PuttyKnifeIdleState : BasePuttyKnifeState
        {
            public PuttyKnifeIdleState(PuttyKnifeItemController itemController) : base(itemController)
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
                // Each state resets on Exit the trigger it set on Enter, so only the current
                // state's trigger stays set.
                _itemController.HandsController.ResetAnimationTrigger("Idle");
            }

            /// <summary>
            /// Without CanInteract a StartUse is dropped, as are all other names, so the player
            /// must press again once a target is in sight.
            /// </summary>
            public override void ReceiveNewEvent(string name, object data = null)
            {
                // A putty bucket, a hole or a bare wall in sight allows the stroke.
                if (name == "StartUse" && _itemController.ToolController.CanInteract)
                {
                    GoTo(_itemController._actionState);
                }
            }
        }

        public class PuttyKnifeActionState : BasePuttyKnifeState
        {
            public PuttyKnifeActionState(PuttyKnifeItemController itemController) : base(itemController)
            {
            }

            public override void Enter()
            {
                _itemController.HandsController.SetAnimationTrigger("Action");
                _itemController.ToolController.SetInteractState(true);
            }

            public override void Exit()
            {
                _itemController.HandsController.ResetAnimationTrigger("Action");
                // Ends the interact mode set in Enter, so the stroke lasts only while this state
                // is current.
                _itemController.ToolController.SetInteractState(false);
            }

            public override void Update(float delta)
            {
                _itemController.ToolController.ManualUpdate(delta);
            }

            public override void ReceiveNewEvent(string name, object data = null)
            {
                // StopUse goes back to idle, where the next stroke needs StartUse with CanInteract
                // true again.
                if (name == "StopUse")
                {
                    GoTo(_itemController._idleState);
                }
            }
        }

        #endregion
    }
}
