/*
 * Drives the wallpaper tool held in the player's hands through a three-state machine: enter, idle
 * and action. Activation switches the UI to melee-item controls and subscribes to player events.
 * It then takes the hand model from the pool, or instantiates it, and starts the enter state.
 * Deactivation unsubscribes and returns the model to the pool. Player event names reach whichever
 * state is current through ReceiveMessage. The idle and action states call into the shared
 * ToolController on every update, so the model must exist while either of them runs.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
using static GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers.ActionFSM.ItemControllerFsm;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers
{
  public class WallpaperItemController : BaseItemController, ISubscriber
  {
    /// <summary>
    /// The three states are built once in OnInitialize and reused on every activation, so they keep
    /// their fields between uses.
    /// </summary>
    private WallpaperItemController.BaseWallpaperWeaponState _enterState;
    private WallpaperItemController.BaseWallpaperWeaponState _idleState;
    private WallpaperItemController.BaseWallpaperWeaponState _actionState;
    /// <summary>
    /// Set by SpawnToolInHand on activation and set back to null by PushModelToPull on
    /// deactivation.
    /// </summary>
    protected WallpaperToolController ToolController;

    protected override void OnInitialize()
    {
      this._enterState = (WallpaperItemController.BaseWallpaperWeaponState)new WallpaperItemController.WallpaperEnterState(this);
      this._idleState = (WallpaperItemController.BaseWallpaperWeaponState)new WallpaperItemController.WallpaperIdleState(this);
      this._actionState = (WallpaperItemController.BaseWallpaperWeaponState)new WallpaperItemController.WallpaperActionState(this);
    }

    protected override void OnActivate()
    {
      UiEventsBroadcaster.Instance.Publish(UiEventType.UiModeChange, (object) new UiModeChangeMessage("PlayerControlsMode", (object) PlayerControlsMode.MeleeItem));
      EventBus.Instance.Subscribe(Topic.PlayerEvents, (ISubscriber) this);
      // The tool is spawned before the FSM starts, because the idle and action states dereference
      // ToolController.
      this.SpawnToolInHand();
      this.ActionFsm.GoTo((ItemControllerState) this._enterState);
    }

    protected override void OnDeactivate()
    {
      EventBus.Instance.Unsubscribe(Topic.PlayerEvents, (ISubscriber) this);
      // Unsubscribing comes first, so no StartUse or StopUse event reaches a state after
      // ToolController has been set to null.
      this.PushModelToPull();
    }

    /// <summary>
    /// Only unsubscribes; the tool model is not pushed back to the pool here.
    /// </summary>
    public override void ManualDestroy() => EventBus.Instance.Unsubscribe(Topic.PlayerEvents, (ISubscriber) this);

    private void SpawnToolInHand()
    {
      this.ToolController = this.GetToolModel();
      this.ToolController.SetSelectedItem(this.SelectedItem.Item);
    }

    private WallpaperToolController GetToolModel()
    {
      // The pool is keyed by the in-hand prefab. The as-cast gives null when Pop returns nothing
      // or a non-wallpaper controller, and the Unity Object comparison below also counts a
      // destroyed object as null.
      WallpaperToolController wallpaperToolController = PoolController.Pop(this.SelectedItem.Item.PrefabsProperties.InHandPrefab) as WallpaperToolController;
      if ((Object) wallpaperToolController == (Object) null)
      {
        // Fallback when the pool gives nothing usable: instantiate under the hands' WeaponPlacer,
        // call Initialize once, then run the from-pool hook, so the new tool goes through the same
        // activation step.
        GameObject gameObject = AssetResourcesManager.InstantiateFromReferenceTransformSaving(this.SelectedItem.Item.PrefabsProperties.InHandPrefab, this.HandsController.WeaponPlacer);
        wallpaperToolController = gameObject.GetComponent<WallpaperToolController>();
        wallpaperToolController.Initialize();
        wallpaperToolController.OnObjectGetFromPull();
      }
      return wallpaperToolController;
    }

    private void PushModelToPull()
    {
      // The model is pushed under the same prefab key that Pop uses, so the next activation with
      // this item can reuse it.
      PoolController.Push(this.SelectedItem.Item.PrefabsProperties.InHandPrefab, (ToolBaseController) this.ToolController);
      this.ToolController = (WallpaperToolController) null;
    }

    public void ReceiveMessage(BaseEventBusMessage baseMessage)
    {
      // Only MessageName is passed on; the data argument of ReceiveNewEvent is left at its default
      // of null.
      if (baseMessage.MessageType != Topic.PlayerEvents)
        return;
      this.ActionFsm.CurrentState.ReceiveNewEvent(baseMessage.MessageName);
    }

    public class BaseWallpaperWeaponState : ItemControllerState
    {
      protected WallpaperItemController _itemController;

      public BaseWallpaperWeaponState(WallpaperItemController itemController) : base(itemController.ActionFsm) => this._itemController = itemController;
    }

    public class WallpaperEnterState : WallpaperItemController.BaseWallpaperWeaponState
    {
      private float _animationTime;

      public WallpaperEnterState(WallpaperItemController itemController) : base(itemController)
      {
      }

      /// <summary>
      /// Each entry restarts the 0.5 s wait. For example, with a delta of 0.02 the state moves to
      /// idle at around the 25th update. ToolController.ManualUpdate is not called while waiting.
      /// </summary>
      public override void Enter() => this._animationTime = 0.5f;

      public override void Update(float delta)
      {
        this._animationTime -= delta;
        if ((double) this._animationTime > 0.0)
          return;
        this.GoTo((ItemControllerState) this._itemController._idleState);
      }
    }

    public class WallpaperIdleState : WallpaperItemController.BaseWallpaperWeaponState
    {
      public WallpaperIdleState(WallpaperItemController itemController) : base(itemController)
      {
      }

      public override void Enter() => this._itemController.HandsController.SetAnimationTrigger("Idle");

      public override void Update(float delta) => this._itemController.ToolController.ManualUpdate(delta);

      public override void Exit() => this._itemController.HandsController.ResetAnimationTrigger("Idle");

      public override void ReceiveNewEvent(string name, object data = null)
      {
        // StartUse is ignored unless the tool reports both CanInteract and IsEnoughMoney. A
        // refused press is not stored, so a later StartUse is needed.
        if (!(name == "StartUse") || !this._itemController.ToolController.CanInteract || !this._itemController.ToolController.IsEnoughMoney)
          return;
        this.GoTo((ItemControllerState) this._itemController._actionState);
      }
    }

    public class WallpaperActionState : WallpaperItemController.BaseWallpaperWeaponState
    {
      public WallpaperActionState(WallpaperItemController itemController) : base(itemController)
      {
      }

      public override void Enter()
      {
        this._itemController.HandsController.SetAnimationTrigger("Action");
        // Exit undoes both steps, so the tool's interact state is on only while this state is
        // current.
        this._itemController.ToolController.SetInteractState(true);
      }

      public override void Exit()
      {
        this._itemController.HandsController.ResetAnimationTrigger("Action");
        this._itemController.ToolController.SetInteractState(false);
      }

      public override void Update(float delta) => this._itemController.ToolController.ManualUpdate(delta);

      public override void ReceiveNewEvent(string name, object data = null)
      {
        // Only StopUse leaves the action state; any other event, such as a repeated StartUse, is
        // ignored.
        if (!(name == "StopUse"))
          return;
        this.GoTo((ItemControllerState) this._itemController._idleState);
      }
    }
  }
}
