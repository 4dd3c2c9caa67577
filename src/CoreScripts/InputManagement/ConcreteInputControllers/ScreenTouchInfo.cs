using UnityEngine;

namespace CoreScripts.InputManagement.ConcreteInputControllers
{
    /// <summary>
    /// One finger on the screen in one frame: its id, its position and its move since the last
    /// frame, in screen pixels.
    /// </summary>
    public struct ScreenTouchInfo
    {
        public ScreenTouchInfo(int fingerId, Vector2 position, Vector2 deltaPosition)
        {
            FingerId = fingerId;
            Position = position;
            DeltaPosition = deltaPosition;
        }

        public int FingerId { get; private set; }
        public Vector2 Position { get; private set; }
        public Vector2 DeltaPosition { get; private set; }
    }
}
