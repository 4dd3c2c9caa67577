/*
 * Receives keyboard key down, key up and key held events by Unity KeyCode, plus a separate
 * AllDataSent call that takes no arguments.
 */
using UnityEngine;

namespace CoreScripts.InputManagement.ConcreteInputControllers
{
    public interface IKeyboardCommandsAdapter
    {
        void OnKeyboardKeyDown(KeyCode keyCode);
        void OnKeyboardKeyUp(KeyCode keyCode);
        void OnKeyboardKeyStayPressed(KeyCode keyCode);

        void AllDataSent();
    }
}
