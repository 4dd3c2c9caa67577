/*
 * Drives a handheld cleaning tool. On a timer it raycasts from the camera centre and keeps the hit
 * object as its target only when that object's interaction bitmask has the Dirty flag. While the
 * interact state is on, it advances the target's interaction each frame and publishes the progress
 * to the UI. Targets are switched through SetInteractiveObject, which cancels the previous
 * interaction and starts the new one only in interact state. SetInteractState clears the target
 * and the timer, which forces a fresh scan on the next update.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using InteractiveType = GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement.InteractionTypes;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers
{
    public class VacuumCleanerToolController : ToolBaseController
    {
        /// <summary>
        /// Seconds until the next raycast. It is reloaded with 0.25 while interacting and 0.5
        /// otherwise, so at 50 frames per second (delta 0.02) an interacting player rescans about
        /// every 13 frames.
        /// </summary>
        private float _timer;

        private bool _isInteractState;

        private GameObject _lineOfSightGameObject;

        private IBaseWorldInteractiveObject _lineOfSightWorldInteractiveObject;

        public bool CanInteract { get; private set; }

        protected override void OnManualUpdate(float delta)
        {
            _timer -= delta;
            if (_timer <= 0)
            {
                _timer = _isInteractState ? 0.25f : 0.5f;
                UpdateLineOfSightGameObject();
            }

            // The field is typed as an interface, so the plain reference check does not see a
            // component that Unity has destroyed; Equals(null) also catches that case.
            if (_isInteractState && (_lineOfSightWorldInteractiveObject != null) && !_lineOfSightWorldInteractiveObject.Equals(null))
            {
                var progress = _lineOfSightWorldInteractiveObject.Interact(delta);
                UiEventsBroadcaster.Instance.Publish(UiEventType.InteractWithObject, 
                    new UiEventBase(UiEventType.InteractWithObject, "UpdateInteractProgress", progress));
                // Progress at or above 1 ends the job: the target is told to finish and is then
                // cleared. Clearing also forgets the game object, so the next scan re-evaluates
                // that object instead of skipping it as already seen.
                if (progress >= 1.0f)
                {
                    _lineOfSightWorldInteractiveObject.FinishInteract();
                    SetInteractiveObject(null, null);
                }
            }
        }

        public void SetInteractState(bool interactState)
        {
            _isInteractState = interactState;
            // Clearing the target also forgets the game object, so the next scan does not skip the
            // object already in sight and calls StartInteract on it under the new state.
            SetInteractiveObject(null, null);
            _timer = 0.0f;
        }

        private void SetInteractiveObject(GameObject go, IBaseWorldInteractiveObject interactiveObject)
        {
            if (_lineOfSightWorldInteractiveObject != null && !_lineOfSightWorldInteractiveObject.Equals(null))
            {
                _lineOfSightWorldInteractiveObject.CancelInteract();
            }
            
            _lineOfSightGameObject = go;
            _lineOfSightWorldInteractiveObject = interactiveObject;

            if (_lineOfSightWorldInteractiveObject != null)
            {
                if (_isInteractState)
                {
                    CanInteract = true;
                    _lineOfSightWorldInteractiveObject.StartInteract(SelectedItem.HandyToolsProperties.InteractionCoefficient,
                        (int) InteractiveType.Dirty);
                    ShowHint(true, _lineOfSightWorldInteractiveObject.GetHint((int) InteractiveType.Dirty));
                }
                else
                {
                    CanInteract = false;
                }
            }
            else
            {
                CanInteract = false;
                ShowHint(false);
            }
        }


        private void UpdateLineOfSightGameObject()
        {
            RaycastHit hit;
            if (PlayerWorldInteractionController.RaycastInCenterCameraIgnorePlayer(out hit, 5f)
                && (hit.collider != null))
            {
                if (hit.collider.gameObject == _lineOfSightGameObject)
                {
                    return;
                }
                var interactiveObject = hit.collider.GetComponent<IBaseWorldInteractiveObject>();
                if ((interactiveObject != null) && BitmaskHelper.IsSet(interactiveObject.InteractiveType, (int) InteractiveType.Dirty))
                {
                    SetInteractiveObject(hit.collider.gameObject, interactiveObject);
                    return;
                }
            }
            SetInteractiveObject(null, null);
        }
    }
}
