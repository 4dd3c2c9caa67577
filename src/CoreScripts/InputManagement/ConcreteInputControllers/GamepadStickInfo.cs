using UnityEngine;

namespace CoreScripts.InputManagement.ConcreteInputControllers
{
    /// <summary>
    /// One reading of a gamepad stick: which stick, and its two axes.
    /// </summary>
    public struct GamepadStickInfo
    {
        public GamepadStickInfo(GamepadStickType stickType, Vector2 axisData)
        {
            StickType = stickType;
            AxisData = axisData;
        }

        public GamepadStickType StickType { get; private set; }
        public Vector2 AxisData { get; private set; }
    }
}
