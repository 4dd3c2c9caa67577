/*
 * Runs the mop while it is held, as three states over an in-hand tool model. Activation switches
 * the HUD to melee controls, subscribes to player events, takes the model from the pool by its
 * in-hand prefab, or instantiates one under the weapon placer, and enters the enter state. That
 * state waits half a second and hands over to idle. Idle ticks the tool and moves to action on
 * "StartUse", and action sets the "Action" animation trigger and the tool's interact flag until
 * "StopUse" returns to idle. Deactivation unsubscribes and pushes the model back to the pool.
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
    public class MopItemController : BaseItemController, ISubscriber
    {
        /// <summary>
        /// All three states are created once in OnInitialize and reused on every activation.
        /// </summary>
        protected BaseMopState EnterState;
        protected BaseMopState IdleState;
        protected BaseMopState ActionState;

        /// <summary>
        /// Set in SpawnToolInHand and nulled in PushModelToPull. The idle and action states use it
        /// without a null check.
        /// </summary>
        protected MopToolController MopToolController;

        public MopItemController()
        {
        }

        protected override void OnInitialize()
        {
            EnterState = new MopEnterState(this);
            IdleState = new MopIdleState(this);
            ActionState = new MopActionState(this);
        }

        protected override void OnActivate()
        {
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiModeChange,
                new UiModeChangeMessage("PlayerControlsMode", PlayerControlsMode.MeleeItem));
            EventBus.Instance.Subscribe(Topic.PlayerEvents, this);
            // The model must exist before the FSM can reach idle or action, whose Update and Enter
            // use it.
            SpawnToolInHand();
            ActionFsm.GoTo(EnterState);
        }

        protected override void OnDeactivate()
        {
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
            // Runs after unsubscribing, so no event can move the FSM into a state that touches the
            // nulled model.
            PushModelToPull();
        }

        public override void ManualDestroy()
        {
            // Only unsubscribes. The model is not returned to the pool here.
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.PlayerEvents)
            {
                // Only the name is forwarded. No mop state reads event data.
                ActionFsm.CurrentState.ReceiveNewEvent(baseMessage.MessageName);
            }
        }

        private void SpawnToolInHand()
        {
            MopToolController = GetToolModel();
            // Applied to pooled and new models alike, so a reused model is rebound to the current
            // item.
            MopToolController.SetSelectedItem(SelectedItem.Item);
        }

        private MopToolController GetToolModel()
        {
            var weaponModelController =
                PoolController.Pop(SelectedItem.Item.PrefabsProperties.InHandPrefab) as MopToolController;

            if (weaponModelController == null)
            {
                var model =
                    AssetResourcesManager.InstantiateFromReferenceScaleSaving(
                        SelectedItem.Item.PrefabsProperties.InHandPrefab, HandsController.WeaponPlacer);

                weaponModelController = model.GetComponent<MopToolController>();

                // Only fresh instances are initialized and notified here.
                weaponModelController.Initialize();
                weaponModelController.OnObjectGetFromPull();
            }

            return weaponModelController;
        }

        private void PushModelToPull()
        {
            // The key is read from SelectedItem now, so it must be the same item that was popped
            // at activation.
            PoolController.Push(SelectedItem.Item.PrefabsProperties.InHandPrefab,
                MopToolController);
            MopToolController = null;
        }

        public class BaseMopState : ItemControllerState
        {
            protected MopItemController MopItemController;

            public BaseMopState(MopItemController mopItemController) : base(mopItemController.ActionFsm)
            {
                MopItemController = mopItemController;
            }
        }

        public class MopEnterState : BaseMopState
        {
            /// <summary>
            /// Remaining wait in seconds before the switch to idle.
            /// </summary>
            private float _animationTime;

            public MopEnterState(MopItemController mopItemController) : base(mopItemController)
            {
            }

            public override void Enter()
            {
                // Reset on each Enter, so every activation waits the full half second. At a delta
                // of about 0.0167 s this takes roughly 30 updates. A single delta of 0.7 s leaves
                // after one update.
                _animationTime = 0.5f;
            }

            /// <summary>
            /// This state does not tick the tool, and it has no ReceiveNewEvent override, so events
            /// go to the base state's handler during the wait.
            /// </summary>
            public override void Update(float delta)
            {
                _animationTime -= delta;

                if (_animationTime <= 0f)
                {
                    GoTo(MopItemController.IdleState);
                }
            }
        }

        public class MopIdleState : BaseMopState
        {
            public MopIdleState(MopItemController mopItemController) : base(mopItemController)
            {
            }

            public override void Enter()
            {
                // The trigger is reset in Exit so a set but unconsumed Animator trigger does not
                // fire after leaving idle.
                MopItemController.HandsController.SetAnimationTrigger("Idle");
            }

            public override void Update(float delta)
            {
                MopItemController.MopToolController.ManualUpdate(delta);
            }

            public override void Exit()
            {
                MopItemController.HandsController.ResetAnimationTrigger("Idle");
            }

            public override void ReceiveNewEvent(string name, object data = null)
            {
                // Other names, including "StopUse" while idle, are ignored.
                if (name == "StartUse")
                {
                    GoTo(MopItemController.ActionState);
                }
            }
        }

        public class MopActionState : BaseMopState
        {
            public MopActionState(MopItemController mopItemController) : base(mopItemController)
            {
            }

            public override void Enter()
            {
                // The animation trigger and the interact flag are both switched on entry and both
                // undone in Exit, so they last only while this state is current.
                MopItemController.HandsController.SetAnimationTrigger("Action");
                MopItemController.MopToolController.SetInteractState(true);
            }

            public override void Exit()
            {
                MopItemController.HandsController.ResetAnimationTrigger("Action");
                MopItemController.MopToolController.SetInteractState(false);
            }

            public override void Update(float delta)
            {
                MopItemController.MopToolController.ManualUpdate(delta);
            }

            public override void ReceiveNewEvent(string name, object data = null)
            {
                // Only "StopUse" leaves this state. A repeated "StartUse" is ignored.
                if (name == "StopUse")
                {
                    GoTo(MopItemController.IdleState);
                }
            }
        }
    }
}
