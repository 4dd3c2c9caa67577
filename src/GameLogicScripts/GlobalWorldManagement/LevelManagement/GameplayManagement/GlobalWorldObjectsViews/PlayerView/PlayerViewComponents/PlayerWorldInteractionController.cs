/*
 * Turns a short press of the player's use input into an interaction with whatever the screen
 * centre points at. The constructor takes the camera controller from PlayerViewController and
 * subscribes to player events. A "StartUse" message records the press time. A "StopUse" that
 * arrives within 300 ms casts a 2-unit ray from the viewport centre and calls Use on an
 * ICommonInteractiveObject on the hit collider's own GameObject. ManualDestroy drops the event
 * subscription.
 */
using System;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.CommonInteractiveObjects;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents
{
	public class PlayerWorldInteractionController : ISubscriber
    {
		private readonly PlayerCameraFxController _playerCameraFxController;
		
		private DateTime _startUseTime;
        private const int _useTresholdInMs = 300;
        
		public PlayerWorldInteractionController(PlayerViewController playerViewController)
		{
			// This is read only once, here, so PlayerViewController must create its camera
			// controller before this one. If the value is still null at this point, the failure
			// only shows up later as an exception inside RaycastInCenterCameraIgnorePlayer.
			_playerCameraFxController = playerViewController.PlayerCameraFxController;
			EventBus.Instance.Subscribe(Topic.PlayerEvents, this);
        }

		/// <summary>
		/// The default mask ~(1 &lt;&lt; 2) includes every layer except layer 2, which is Unity's
		/// built-in Ignore Raycast layer.
		/// </summary>
		public bool RaycastInCenterCameraIgnorePlayer(out RaycastHit hitInfo, float dist = 5f, int layerMask = ~(1 << 2), QueryTriggerInteraction triggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			var origCamera = _playerCameraFxController.PlayerCamera.GetCamera();
			if (origCamera != null)
			{
				Ray viewportRay = (origCamera).ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
				return RaycastIgnorePlayer(viewportRay, out hitInfo, dist, layerMask, triggerInteraction);
			}
			hitInfo = new RaycastHit();
			return false;
		}

		public bool RaycastIgnorePlayer(Ray ray, out RaycastHit hitInfo, float dist, int layerMask, QueryTriggerInteraction triggerInteraction )
		{
			return Physics.Raycast(ray, out hitInfo, dist, layerMask, triggerInteraction);
		}

		public void ManualDestroy()
		{
			EventBus.Instance.Unsubscribe(Topic.PlayerEvents, this);
		}

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageName == "StartUse")
            {
                _startUseTime = DateTime.Now;
            }
            else if (baseMessage.MessageName == "StopUse")
            {
                // Example: StartUse at t and StopUse at t + 250 ms gives 250 < 300, so the ray is
                // cast. A release at t + 400 ms does nothing.
                if (DateTime.Now.Subtract(_startUseTime).TotalMilliseconds < _useTresholdInMs)
                {
                    RaycastHit _hitInfo = new RaycastHit();
					if ( RaycastInCenterCameraIgnorePlayer(out _hitInfo, 2f))
                    {
                        var _inspectedObject = _hitInfo.collider.gameObject;
						ICommonInteractiveObject _inspectedComponent = _inspectedObject.GetComponent<ICommonInteractiveObject>();
                        if (_inspectedComponent != null)
						{
							_inspectedComponent.Use();
						}
					}
                }
                // Resetting the start time to the default keeps a second StopUse from firing another
                // tap against the old press.
                _startUseTime = default(DateTime);
            }
        }

	}

}
