/*
 * Drives a tile-laying tool held in the player's hands through three states: a half-second enter
 * delay, idle, and action. Activation switches the HUD to melee controls, subscribes to player
 * events, registers this controller with the hands controller, takes the in-hand model from the
 * pool or creates it under the weapon placer, and enters the enter state. Player events go from
 * ReceiveMessage to the current state. StartUse moves idle to action only when the tool can
 * interact and has enough money, and StopUse moves action back to idle. Animation events grow and
 * hide the putty on the tool.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.SoundManagement;
using DG.Tweening;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
using static GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers.ActionFSM.ItemControllerFsm;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD;
using UnityEngine;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers
{
    public class TileItemController : BaseItemController, ISubscriber
    {
        #region States

        /// <summary>
        /// The states are created once in OnInitialize and reused. The enter state resets its own
        /// timer in Enter, so each activation gets a fresh delay.
        /// </summary>
        private BaseTileWeaponState _enterState;
        private BaseTileWeaponState _idleState;
        private BaseTileWeaponState _actionState;

        #endregion

        #region Fields

        /// <summary>
        /// Non-null only between activation and deactivation. The idle and action states and
        /// OnAnimationEvent dereference it without checking.
        /// </summary>
        protected TileToolController ToolController;

        #endregion

        #region Methods

        protected override void OnInitialize()
        {
            _enterState = new TileEnterState(this);
            _idleState = new TileIdleState(this);
            _actionState = new TileActionState(this);
        }

        protected override void OnActivate()
        {
            UiEventsBroadcaster.Instance.Publish(UiEventType.UiModeChange,
                new UiModeChangeMessage("PlayerControlsMode", PlayerControlsMode.MeleeItem));
            EventBus.Instance.Subscribe(Topic.PlayerEvents, this);
            HandsController.ItemController = this;
            SpawnToolInHand();
            // The FSM starts after the tool is spawned, so the tool exists by the time idle, whose
            // Update uses it, is reached.
            ActionFsm.GoTo(_enterState);
        }

        protected override void OnDeactivate()
        {
            // Unsubscribing before the push means no event reaches a state after ToolController is
            // cleared.
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
            PushModelToPull();
        }

        public override void ManualDestroy()
        {
            EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
        }

        public override void OnAnimationEvent(string data)
        {
            // Plays the plastering sound, then scales the putty's z to 0.14 over 0.9 seconds with
            // InQuad easing. The putty object is activated only when the tween starts. Event names
            // other than the two handled here are ignored.
            if (data == "TilePuttyScale")
            {
                SoundManager.Instance.PlayGameFxForced("plastering", 0, 1);
                ToolController.TilePuttyTransform.DOScaleZ(0.14f, 0.9f)
                    .OnStart(() => { ToolController.TilePuttyTransform.gameObject.SetActive(true); })
                    .SetEase(Ease.InQuad);
            }
            else if (data == "DisablePutty")
            {
                // Shrinks z to 0.001 almost at once and hides the object when the tween completes,
                // so the next TilePuttyScale grows from a nearly flat putty.
                ToolController.TilePuttyTransform.DOScaleZ(0.001f, 0.0001f)
                    .OnComplete(() => { ToolController.TilePuttyTransform.gameObject.SetActive(false); });
            }
        }

        private void SpawnToolInHand()
        {
            ToolController = GetToolModel();
            // The selected item is set on every activation, whether the model came from the pool
            // or was just created.
            ToolController.SetSelectedItem(SelectedItem.Item);
        }

        private TileToolController GetToolModel()
        {
            // The pool is keyed by InHandPrefab, the same key PushModelToPull uses. A null result,
            // whether the pool was empty or returned another type, leads to creating a model.
            var toolModel = PoolController.Pop(SelectedItem.Item.PrefabsProperties.InHandPrefab) as TileToolController;
            if (toolModel == null)
            {
                // The new model is parented to the hands' weapon placer, and any "(Clone)" text is
                // removed from its name. Initialize then runs before OnObjectGetFromPull.
                var toolGo = AssetResourcesManager.InstantiateFromReferenceScaleAndPositionSaving(SelectedItem.Item.PrefabsProperties.InHandPrefab, HandsController.WeaponPlacer);
                toolGo.name = toolGo.name.Replace("(Clone)", string.Empty);
                toolModel = toolGo.GetComponent<TileToolController>();
                toolModel.Initialize();
                toolModel.OnObjectGetFromPull();
            }

            return toolModel;
        }

        private void PushModelToPull()
        {
            // Returned under the InHandPrefab key it was taken with, then cleared so no stale
            // reference remains.
            PoolController.Push(SelectedItem.Item.PrefabsProperties.InHandPrefab, ToolController);
            ToolController = null;
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.PlayerEvents)
            {
                // Only the event name is forwarded. The data argument is null here, so none of
                // these states can use an event payload.
                ActionFsm.CurrentState.ReceiveNewEvent(baseMessage.MessageName, null);
            }
        }

        #endregion

        #region State Classes

        public class BaseTileWeaponState : ItemControllerState
        {
            protected TileItemController _itemController;

            /// <summary>
            /// Registers the state with the controller's ActionFsm and keeps the controller so
            /// states can reach its private states and tool.
            /// </summary>
            public BaseTileWeaponState(TileItemController itemController)
                : base(itemController.ActionFsm)
            {
                _itemController = itemController;
            }
        }

        public class TileEnterState : BaseTileWeaponState
        {
            private float _animationTime;

            public TileEnterState(TileItemController itemController) : base(itemController)
            {
            }

            public override void Enter()
            {
                // Reset on each Enter, so the delay restarts whenever this state is re-entered.
                _animationTime = 0.5f;
            }

            public override void Update(float delta)
            {
                // Counts down by frame time. With a delta of 0.016, the timer is 0.004 after 31
                // updates and -0.012 after the 32nd, which moves to idle.
                _animationTime -= delta;
                if (_animationTime <= 0)
                {
                    // Only the timer leaves this state; it defines no event handling of its own.
                    GoTo(_itemController._idleState);
                }
            }
        }

        public class TileIdleState : BaseTileWeaponState
        {
            public TileIdleState(TileItemController itemController) : base(itemController)
            {
            }

            public override void Enter()
            {
                // Set on Enter and reset in Exit, so the Idle trigger does not stay armed once the
                // action starts.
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
                // StartUse is ignored unless the tool can interact and also has enough money. When
                // either check fails, the state stays idle and a new StartUse is needed.
                if (name == "StartUse" && _itemController.ToolController.CanInteract &&
                    _itemController.ToolController.IsEnoughMoney)
                {
                    GoTo(_itemController._actionState);
                }
            }
        }

        public class TileActionState : BaseTileWeaponState
        {
            public TileActionState(TileItemController itemController) : base(itemController)
            {
            }

            public override void Enter()
            {
                _itemController.HandsController.SetAnimationTrigger("Action");
                // Interaction is on only while in this state. Enter turns it on and Exit turns it
                // off, so any transition out of action disables it.
                _itemController.ToolController.SetInteractState(true);
            }

            public override void Exit()
            {
                _itemController.HandsController.ResetAnimationTrigger("Action");
                _itemController.ToolController.SetInteractState(false);
            }

            public override void Update(float delta)
            {
                // The tool keeps updating during action just as in idle.
                _itemController.ToolController.ManualUpdate(delta);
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
