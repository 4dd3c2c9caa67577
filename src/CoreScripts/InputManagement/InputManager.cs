using CoreScripts.InputManagement.ConcreteInputControllers;
using UnityEngine;

namespace CoreScripts.InputManagement
{
    /// <summary>
    /// Polls the keyboard and the touch screen every frame and hands the input to the adapters
    /// connected to them.
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        private readonly KeyboardInputController _keyboardInput = new KeyboardInputController();
        private readonly TouchScreenInputController _touchScreenInput = new TouchScreenInputController();

        public static InputManager Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        public KeyboardInputController GetKeyboardInput()
        {
            return _keyboardInput;
        }

        public TouchScreenInputController GetTouchScreenInput()
        {
            return _touchScreenInput;
        }

        private void Update()
        {
            _keyboardInput.ManualUpdate();
            _touchScreenInput.ManualUpdate();
        }
    }
}
