using UnityEngine;

namespace CoreScripts.InputManagement.ConcreteInputControllers
{
    /// <summary>
    /// Reports the finger on the screen to the connected adapter each frame: start when it lands,
    /// move while it moves, finish when it lifts. The left mouse button is the finger (id 0) and
    /// the mouse position its position.
    /// </summary>
    public class TouchScreenInputController
    {
        private const int FingerId = 0;

        private ITouchScreenCommandsAdapter _adapter;
        private Vector2 _lastPosition;

        /// <summary>
        /// Replaces the connected adapter; null disconnects.
        /// </summary>
        public void ConnectToTouchScreen(ITouchScreenCommandsAdapter adapter)
        {
            _adapter = adapter;
        }

        public void ManualUpdate()
        {
            Vector2 position = Input.mousePosition;
            var touchInfo = new ScreenTouchInfo(FingerId, position, position - _lastPosition);
            _lastPosition = position;
            if (_adapter == null)
            {
                return;
            }

            if (Input.GetMouseButtonDown(0))
            {
                _adapter.OnTouchStart(touchInfo);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                _adapter.OnTouchFinish(touchInfo);
            }
            else if (Input.GetMouseButton(0) && touchInfo.DeltaPosition != Vector2.zero)
            {
                _adapter.OnTouchMove(touchInfo);
            }
        }
    }
}
