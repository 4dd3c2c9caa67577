/*
 * Receives left and right on-screen joystick input as Vector2 values.
 */
using UnityEngine;

namespace CoreScripts.InputManagement.ConcreteInputControllers
{
    public interface IScreenMovementJoystickCommandsAdapter
    {
        void OnJoystickLeftInputChanged(Vector2 joystickInput);
        void OnJoystickRightInputChanged(Vector2 joystickInput);
    }
}
