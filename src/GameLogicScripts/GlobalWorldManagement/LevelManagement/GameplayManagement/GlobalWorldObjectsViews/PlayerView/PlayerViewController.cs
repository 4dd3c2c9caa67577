/*
 * Builds and drives the local player's first-person view. Initialize binds to a
 * GlobalPlayerController, copying its stored local position and rotation and subscribing to its
 * model-view messages. It then sets up movement, camera, world-interaction, equipment, controls
 * and room controllers in that order, and moves the player to the location's respawn point. After
 * that the global player drives everything through messages. "on_manual_update" ticks the
 * sub-controllers and writes the transform back to the model. "on_manual_destroy" tears them down
 * and destroys the GameObject. Several sub-controllers receive this instance and read its
 * properties, so setup order matters.
 */
using System;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.ModelViewEvent;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView
{
	/// <summary>
	/// The FPS view controller of local player
	/// </summary>
	public class PlayerViewController : MonoBehaviour, IModelViewSubscriber 
	{ 
		public GlobalPlayerController GlobalPlayer { get; private set; }
		public Transform CachedTransform { get; private set; }

		public bool Initialized { get; private set; }
		
		public PlayerCameraFxController PlayerCameraFxController { get; private set; }
		public PlayerControlsAdapter PlayerControls { get; private set; } 
		public PlayerMovementController PlayerMovementController { get; private set; }
		public PlayerWorldInteractionController WorldInteractionController { get; protected set; }
		public PlayerEquipmentViewController PlayerEquipmentViewController { get; private set; }
		public PlayerRoomController PlayerRoomController { get; private set; }

		
		#region Initialization functions
		
		/// <summary>
		/// Initialized is set only at the end. Any "on_manual_update" that arrives after
		/// LinkToGlobalPlayer subscribes, but before setup completes, is ignored by ManualUpdate
		/// instead of reaching null controllers.
		/// </summary>
		public void Initialize(GlobalPlayerController globalPlayer)
		{
			CachedTransform = transform;
			LinkToGlobalPlayer(globalPlayer);
			
			InitializeMovementController();
			InitializeCameraFxController();
			// Must follow InitializeCameraFxController, because the interaction controller's
			// constructor reads PlayerCameraFxController.
			InitializeWorldInteractionController();
			InitializeEquipmentViewController();
			InitializeControls();
			InitializeRoomController();
			
			PlaceOnDefaultPosition();

			Initialized = true;
		}

		private void LinkToGlobalPlayer(GlobalPlayerController globalPlayer)
		{
			GlobalPlayer = globalPlayer;
			CachedTransform.localPosition = GlobalPlayer.LocalPosition;
			CachedTransform.localEulerAngles = GlobalPlayer.LocalRotation;
			
			GlobalPlayer.ModelViewEventBroadcaster.Subscribe(this);
		}

		private void InitializeMovementController()
		{
			// The movement component must sit on this same GameObject. If it is absent,
			// GetComponent yields null and the Initialize call throws.
			PlayerMovementController = gameObject.GetComponent<PlayerMovementController>();
			PlayerMovementController.Initialize();
		}

		private void InitializeCameraFxController()
		{
			PlayerCameraFxController = new PlayerCameraFxController( this );
		}


		private void InitializeWorldInteractionController()
		{
			WorldInteractionController = new PlayerWorldInteractionController(this);
		}
		
		private void InitializeEquipmentViewController()
		{
			PlayerEquipmentViewController = gameObject.GetComponentInChildren<PlayerEquipmentViewController>();
			PlayerEquipmentViewController.Initialize();

		}

		private void InitializeControls()
		{
			PlayerControls = new PlayerControlsAdapter(this);
			PlayerControls.ConnectToControlsInput();
		}

		private void InitializeRoomController()
		{
			PlayerRoomController = new PlayerRoomController();
			PlayerRoomController.Initialize(this);
		}
		
		#endregion

		#region MVC_Functions
		
		/// <summary>
		/// For "on_manual_update" the body must be a boxed float; a boxed double or int makes the
		/// unboxing cast throw. Other message types are ignored.
		/// </summary>
		public void OnNewMessage(IModelViewEventBroadcaster model, string type, object body = null)
		{
			if (type == "on_manual_update")
			{
				ManualUpdate((float) body);
			}
			else if (type == "on_manual_destroy")
			{
				ManualDestroy();
			}
		}

		#endregion

		#region Public_Functions

		public void OnRespawn()
		{
			PlayerCameraFxController.ResetCameraRotation();
			LockMovement(false);
			PlaceOnDefaultPosition();
		}

		protected void ManualUpdate(float deltaTime)
		{
			if(!Initialized)
				return;
			
			// Movement runs before the sync below, so the model receives this frame's position.
			// The model gets the world position but the local Euler angles.
			PlayerMovementController.ManualUpdate(deltaTime);
			PlayerEquipmentViewController.ManualUpdate(deltaTime);
			GlobalPlayer.UpdateLocalPosition(CachedTransform.position, CachedTransform.localEulerAngles);
            PlayerRoomController.ManualUpdate(deltaTime);
        }

		public void LockMovement(bool enableLock)
		{
			// The movement state is either LockMovement when locked or NotLocked when unlocked.
			PlayerMovementController.LockState = enableLock ? PlayerLockState.LockMovement : PlayerLockState.NotLocked;
		}
		
		public void PlaceOnDefaultPosition()
		{
			// Only the world position changes here; rotation is left as it is.
			CachedTransform.position = GlobalPlayer.GetWorldController().GameLocationManager.CurrentLocation.RespawnPosition;
		}
		
		public void ManualDestroy()
		{
			// Unsubscribing first stops further update messages from reaching sub-controllers
			// while they are torn down. Unity's Destroy then removes the GameObject and its
			// components at the end of the frame.
			GlobalPlayer.ModelViewEventBroadcaster.Unsubscribe(this);
			
			PlayerEquipmentViewController.ManualDestroy();
			WorldInteractionController.ManualDestroy();
			PlayerCameraFxController.ManualDestroy();
			PlayerControls.DisconnectFromControlsInput();
            
			Destroy(gameObject);
		}

		#endregion


	}
}
