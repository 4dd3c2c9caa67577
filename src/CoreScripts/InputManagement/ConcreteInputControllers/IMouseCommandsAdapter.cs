/*
 * Receives left mouse button down, button up and pressed-position changes, each with the mouse
 * position as a Vector2.
 */
using UnityEngine;

namespace CoreScripts.InputManagement.ConcreteInputControllers
{
    public interface IMouseCommandsAdapter
    {
        void OnLeftMouseButtonDown(Vector2 mousePosition);
        void OnLeftMouseButtonUp(Vector2 mousePosition);
        void OnLeftMouseButtonPressedPositionChange(Vector2 mousePosition);
    }
}
