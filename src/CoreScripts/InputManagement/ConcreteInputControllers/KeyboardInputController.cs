using UnityEngine;

namespace CoreScripts.InputManagement.ConcreteInputControllers
{
    /// <summary>
    /// Reports the keys the keyboard adapters handle to the connected adapter each frame: down,
    /// up and held per key, then AllDataSent.
    /// </summary>
    public class KeyboardInputController
    {
        private static readonly KeyCode[] Keys =
        {
            KeyCode.P, KeyCode.Space, KeyCode.E, KeyCode.Q, KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.LeftShift
        };

        private IKeyboardCommandsAdapter _adapter;

        /// <summary>
        /// Replaces the connected adapter; null disconnects.
        /// </summary>
        public void ConnectToKeyboard(IKeyboardCommandsAdapter adapter)
        {
            _adapter = adapter;
        }

        public void ManualUpdate()
        {
            IKeyboardCommandsAdapter adapter = _adapter;
            if (adapter == null)
            {
                return;
            }

            foreach (KeyCode key in Keys)
            {
                if (Input.GetKeyDown(key))
                {
                    adapter.OnKeyboardKeyDown(key);
                }
                if (Input.GetKeyUp(key))
                {
                    adapter.OnKeyboardKeyUp(key);
                }
                if (Input.GetKey(key))
                {
                    adapter.OnKeyboardKeyStayPressed(key);
                }
            }
            adapter.AllDataSent();
        }
    }
}
