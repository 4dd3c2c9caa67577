/*
 * Works like the empty-hands controller, but for objects whose interactive type has bit 16 set.
 * StartInteract uses the selected item's InteractionCoefficient. A "broom" game sound starts when
 * a target is set during interact state, and stops whenever a target is cancelled or finished.
 * Hints are localized and published straight to the UI as Show and Hide events.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.SoundManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers
{
  public class MopToolController : ToolBaseController
  {
    private float _timer;
    private bool _isInteractState;
    private GameObject _lineOfSightGameObject;
    private IBaseWorldInteractiveObject _lineOfSightWorldInteractiveObject;
    /// <summary>
    /// Tracks whether the broom sound has been started; it is cleared every time the sound is
    /// stopped.
    /// </summary>
    private bool _isSoundPlaying;

    protected override void OnManualUpdate(float delta)
    {
      this._timer -= delta;
      if ((double) this._timer <= 0.0)
      {
        this._timer = !this._isInteractState ? 0.5f : 0.25f;
        this.UpdateLineOfSightGameObject();
      }
      // The Equals(null) check also rejects a target whose Unity object has been destroyed.
      if (!this._isInteractState || this._lineOfSightWorldInteractiveObject == null || this._lineOfSightWorldInteractiveObject.Equals((object) null))
        return;
      float a = this._lineOfSightWorldInteractiveObject.Interact(delta);
      UiEventsBroadcaster.Instance.Publish(UiEventType.InteractWithObject, new UiEventBase(UiEventType.InteractWithObject, "UpdateInteractProgress", (object) a));
      if ((double) a < 1.0)
        return;
      // The sound is stopped before FinishInteract, so it does not keep playing after the object
      // is done.
      SoundManager.Instance.StopGameFx("broom", 0.0f);
      this._isSoundPlaying = false;
      this._lineOfSightWorldInteractiveObject.FinishInteract();
      this.SetInteractiveObject((GameObject) null, (IBaseWorldInteractiveObject) null);
    }

    public void SetInteractState(bool interactState)
    {
      this._isInteractState = interactState;
      this.SetInteractiveObject((GameObject) null, (IBaseWorldInteractiveObject) null);
      // Zeroing the timer forces a raycast on the next update, after the target and any sound have
      // been dropped.
      this._timer = 0.0f;
    }

    private void SetInteractiveObject(
      GameObject go,
      IBaseWorldInteractiveObject interactiveObject)
    {
      // The sound stop and CancelInteract run only when a live target is being replaced; with no
      // previous target, the sound flag is left as it is.
      if (this._lineOfSightWorldInteractiveObject != null && !this._lineOfSightWorldInteractiveObject.Equals((object) null))
      {
        SoundManager.Instance.StopGameFx("broom", 0.0f);
        this._isSoundPlaying = false;
        this._lineOfSightWorldInteractiveObject.CancelInteract();
      }
      this._lineOfSightGameObject = go;
      this._lineOfSightWorldInteractiveObject = interactiveObject;
      if (this._lineOfSightWorldInteractiveObject != null)
      {
        if (this._isInteractState)
        {
          // When a previous target existed, the flag was just cleared above, so the sound restarts
          // for each new target reached while interacting.
          if (!this._isSoundPlaying)
          {
            SoundManager.Instance.PlayGameFxForced("broom", 0.0f, 0.5f);
            this._isSoundPlaying = true;
          }
          this._lineOfSightWorldInteractiveObject.StartInteract(this.SelectedItem.HandyToolsProperties.InteractionCoefficient, 16);
        }
        // GetHint's result is passed through Localization.Get before publishing, so the UI
        // receives translated text.
        UiEventsBroadcaster.Instance.Publish(UiEventType.InteractWithObject, new UiEventBase(UiEventType.InteractWithObject, "ShowInteractionHint", (object) Localization.Get(this._lineOfSightWorldInteractiveObject.GetHint(16))));
      }
      else
        UiEventsBroadcaster.Instance.Publish(UiEventType.InteractWithObject, new UiEventBase(UiEventType.InteractWithObject, "HideInteractionHint", (object) null));
    }

    private void UpdateLineOfSightGameObject()
    {
      RaycastHit hitInfo;
      if (PlayerWorldInteractionController.RaycastInCenterCameraIgnorePlayer(out hitInfo, 5f, -5) && (Object) hitInfo.collider != (Object) null)
      {
        if ((Object) hitInfo.collider.gameObject == (Object) this._lineOfSightGameObject)
          return;
        IBaseWorldInteractiveObject component = hitInfo.collider.GetComponent<IBaseWorldInteractiveObject>();
        // Only objects with the 16 bit become targets; anything else clears the current one.
        if (component != null && (component.InteractiveType & 16) != 0)
        {
          this.SetInteractiveObject(hitInfo.collider.gameObject, component);
          return;
        }
      }
      this.SetInteractiveObject((GameObject) null, (IBaseWorldInteractiveObject) null);
    }
  }
}
