/*
 * Handles interaction without a tool. On a timer it raycasts from the screen centre, ignoring the
 * player, and keeps at most one object whose interactive type has bit 2 set as the target, showing
 * that object's hint. While interact state is on, it advances the target's progress on every
 * update and publishes it to the UI until it reaches 1, at which point the interaction is finished
 * and the target dropped.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers
{
  public class EmptyHandsToolController : ToolBaseController
  {
    private float _timer;
    private bool _isInteractState;
    private GameObject _lineOfSightGameObject;
    private IBaseWorldInteractiveObject _lineOfSightWorldInteractiveObject;

    protected override void OnManualUpdate(float delta)
    {
      this._timer -= delta;
      if ((double) this._timer <= 0.0)
      {
        // The raycast runs every 0.5 s normally and every 0.25 s while interacting. For example,
        // with delta 0.1 and interaction off, the check runs on every fifth update.
        this._timer = !this._isInteractState ? 0.5f : 0.25f;
        this.UpdateLineOfSightGameObject();
      }
      // The Equals(null) check catches a target whose Unity object was destroyed while still
      // referenced through the interface.
      if (!this._isInteractState || this._lineOfSightWorldInteractiveObject == null || this._lineOfSightWorldInteractiveObject.Equals((object) null))
        return;
      float a = this._lineOfSightWorldInteractiveObject.Interact(delta);
      UiEventsBroadcaster.Instance.Publish(UiEventType.InteractWithObject, new UiEventBase(UiEventType.InteractWithObject, "UpdateInteractProgress", (object) a));
      // Progress below 1 continues on the next update; at 1 or more the object is finished and
      // dropped, which also hides the hint.
      if ((double) a < 1.0)
        return;
      this._lineOfSightWorldInteractiveObject.FinishInteract();
      this.SetInteractiveObject((GameObject) null, (IBaseWorldInteractiveObject) null);
    }

    public void SetInteractState(bool interactState)
    {
      this._isInteractState = interactState;
      this.SetInteractiveObject((GameObject) null, (IBaseWorldInteractiveObject) null);
      // Zeroing the timer makes the next update raycast at once instead of waiting out the
      // interval.
      this._timer = 0.0f;
    }

    private void SetInteractiveObject(
      GameObject go,
      IBaseWorldInteractiveObject interactiveObject)
    {
      // A live previous target is cancelled before being replaced, so switching objects or
      // toggling interact state leaves no interaction half-started.
      if (this._lineOfSightWorldInteractiveObject != null && !this._lineOfSightWorldInteractiveObject.Equals((object) null))
        this._lineOfSightWorldInteractiveObject.CancelInteract();
      this._lineOfSightGameObject = go;
      this._lineOfSightWorldInteractiveObject = interactiveObject;
      if (this._lineOfSightWorldInteractiveObject != null)
      {
        if (this._isInteractState)
          this._lineOfSightWorldInteractiveObject.StartInteract(1f, 2);
        this.ShowHint(true, this._lineOfSightWorldInteractiveObject.GetHint(2));
      }
      else
        this.ShowHint(false);
    }

    private void UpdateLineOfSightGameObject()
    {
      RaycastHit hitInfo;
      if (PlayerWorldInteractionController.RaycastInCenterCameraIgnorePlayer(out hitInfo, 5f, -5) && (Object) hitInfo.collider != (Object) null)
      {
        // Looking at the same object keeps the current target and any progress on it.
        if ((Object) hitInfo.collider.gameObject == (Object) this._lineOfSightGameObject)
          return;
        IBaseWorldInteractiveObject component = hitInfo.collider.GetComponent<IBaseWorldInteractiveObject>();
        // An object without the 2 bit is handled like a miss and clears the target.
        if (component != null && (component.InteractiveType & 2) != 0)
        {
          this.SetInteractiveObject(hitInfo.collider.gameObject, component);
          return;
        }
      }
      this.SetInteractiveObject((GameObject) null, (IBaseWorldInteractiveObject) null);
    }
  }
}
