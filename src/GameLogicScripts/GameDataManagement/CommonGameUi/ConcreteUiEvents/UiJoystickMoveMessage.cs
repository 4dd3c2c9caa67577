using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents
{
    /// <summary>
    /// The on-screen joystick moved: the touch position in viewport units, zero when released.
    /// </summary>
    public class UiJoystickMoveMessage : UiEventBase
    {
        public UiJoystickMoveMessage(Vector2 joystickPos)
            : base(UiEventType.ScreenJoystickMove, "ScreenJoystickMove")
        {
            JoystickPos = joystickPos;
        }

        public Vector2 JoystickPos { get; private set; }
    }
}
