using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
using UnityEngine;

namespace CoreScripts.InputManagement.ConcreteInputControllers
{
    /// <summary>
    /// Turns screen touches into two sticks. A touch that starts on the left half of the screen
    /// drives the left (move) stick by its offset from where it started, a full stick at
    /// MoveStickRadius of the screen height; one that starts on the right half drives the right
    /// (look) stick by its move since the last frame, in screen heights. The HUD's joystick shows
    /// the move finger: where it landed, its thumb where it is.
    /// </summary>
    public class ScreenMovementJoystick : ITouchScreenCommandsAdapter
    {
        private const float MoveStickRadius = 0.1f;
        private const int NoFinger = -1;

        private IScreenMovementJoystickCommandsAdapter _adapter;
        private int _moveFingerId = NoFinger;
        private int _lookFingerId = NoFinger;
        private Vector2 _moveStartPosition;

        public void ConnectToScreenMovementJoystick(IScreenMovementJoystickCommandsAdapter adapter)
        {
            _adapter = adapter;
        }

        public void OnTouchStart(ScreenTouchInfo touchInfo)
        {
            if (touchInfo.Position.x < Screen.width * 0.5f)
            {
                if (_moveFingerId == NoFinger)
                {
                    _moveFingerId = touchInfo.FingerId;
                    _moveStartPosition = touchInfo.Position;
                    PublishJoystickMove(touchInfo.Position);
                }
            }
            else if (_lookFingerId == NoFinger)
            {
                _lookFingerId = touchInfo.FingerId;
            }
        }

        public void OnTouchMove(ScreenTouchInfo touchInfo)
        {
            if (_adapter == null)
            {
                return;
            }

            if (touchInfo.FingerId == _moveFingerId)
            {
                PublishJoystickMove(touchInfo.Position);
                Vector2 stick = (touchInfo.Position - _moveStartPosition) / (Screen.height * MoveStickRadius);
                _adapter.OnJoystickLeftInputChanged(stick.magnitude > 1f ? stick.normalized : stick);
            }
            else if (touchInfo.FingerId == _lookFingerId)
            {
                _adapter.OnJoystickRightInputChanged(touchInfo.DeltaPosition / Screen.height);
            }
        }

        /// <summary>
        /// Lifting the move finger stops the movement; the look stick needs no reset, since each
        /// of its values turns the view once.
        /// </summary>
        public void OnTouchFinish(ScreenTouchInfo touchInfo)
        {
            if (touchInfo.FingerId == _moveFingerId)
            {
                _moveFingerId = NoFinger;
                PublishJoystickMove(Vector2.zero);
                if (_adapter != null)
                {
                    _adapter.OnJoystickLeftInputChanged(Vector2.zero);
                }
            }
            else if (touchInfo.FingerId == _lookFingerId)
            {
                _lookFingerId = NoFinger;
            }
        }

        /// <summary>
        /// The finger's screen position as a viewport point; zero hides the joystick.
        /// </summary>
        private static void PublishJoystickMove(Vector2 screenPosition)
        {
            var viewportPosition = new Vector2(screenPosition.x / Screen.width, screenPosition.y / Screen.height);
            UiEventsBroadcaster.Instance.Publish(UiEventType.ScreenJoystickMove, new UiJoystickMoveMessage(viewportPosition));
        }
    }
}
