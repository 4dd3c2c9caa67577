/*
 * Draws a floating on-screen joystick that follows ScreenJoystickMove events. The first non-zero
 * touch places the base there and shows it, later touches move the thumb relative to the base, and
 * a zero position hides it. Initialize caches the transform and game object, subscribes and hides
 * the joystick; OnDestroy unsubscribes.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
	using CoreScripts;
	using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
	using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
	using CoreScripts.DisplayManagement;
	using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
	using UnityEngine;

	public class UiJoystickController : MonoBehaviour, IUiEventSubscriber
	{
		public Transform ThumbSpriteTransform;

		Transform _cachedTransform;
		GameObject _cachedGameObject;
		/// <summary>
		/// Captured on the first touch of a drag; every later thumb offset is measured from this
		/// point.
		/// </summary>
		Vector3 _joystickInitialPosition;
		SettingsManager _settingsManager;
		/// <summary>
		/// Subtracting this moves the viewport origin to the screen centre; a touch at (0.75, 0.5)
		/// becomes (0.25, 0) before conversion to screen points and scaling by the UI pixel size
		/// adjustment.
		/// </summary>
		private static readonly Vector2 Offset = new Vector2(.5f, .5f);

		public void Initialize()
		{
			_cachedTransform = transform;
			_cachedGameObject = gameObject;
			UiEventsBroadcaster.Instance.Subscribe(UiEventType.ScreenJoystickMove, this);
			_settingsManager = GameManager.Instance.DataManager.ResourcesManager.SettingsManager;
			_cachedGameObject.SetActive(false);
		}
		
		void OnJoystickMove(Vector2? touchPosition)
		{
			// A zero position means the touch ended, so the joystick is hidden.
			if (touchPosition != Vector2.zero)
			{
				var position = UICamera.currentCamera.ViewportToScreenPoint(touchPosition.Value - Offset) 
						* DisplayManager.Instance.GetUiPixelSizeAdjustement();
				// An inactive object marks the start of a drag, so the base is placed here and the
				// thumb is centred on it.
				if (!_cachedGameObject.activeSelf)
				{
					_joystickInitialPosition = position;
					_cachedTransform.localPosition = _joystickInitialPosition;
					ThumbSpriteTransform.localPosition = Vector3.zero;
					_cachedGameObject.SetActive(true);
				}
				else
				{
					ThumbSpriteTransform.localPosition = position - _joystickInitialPosition;
				}
			}
			else
			{
				_cachedGameObject.SetActive(false);
			}
		}
		
		public void ReceiveUiEvent(UiEventBase uiEvent)
		{
			switch (uiEvent.MessageType)
			{
				case UiEventType.ScreenJoystickMove:
					var castedEvent = uiEvent as UiJoystickMoveMessage;
					OnJoystickMove(castedEvent.JoystickPos);
					break;
			}
		}

		void OnDestroy()
		{
			UiEventsBroadcaster.Instance.Unsubscribe(UiEventType.ScreenJoystickMove, this);
		}
	}
}
