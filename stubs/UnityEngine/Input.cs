// Stand-in for Unity's engine: Input (keys and mouse buttons fed by EngineHost.SetKey) and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Key state per frame: what the host holds is sampled at the start of each frame; a key is
    /// "down" on the first frame it is held and "up" on the first frame after release. Mouse buttons
    /// are the keys Mouse0..Mouse6; there is no pointer.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _thisFrame = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _lastFrame = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => _thisFrame.Contains(key);

        public static bool GetKeyDown(KeyCode key) => _thisFrame.Contains(key) && !_lastFrame.Contains(key);

        public static bool GetKeyUp(KeyCode key) => !_thisFrame.Contains(key) && _lastFrame.Contains(key);

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>The pointer in screen pixels, as the host last set it.</summary>
        public static Vector3 mousePosition { get; internal set; }

        internal static void SetHeld(KeyCode key, bool held)
        {
            if (held)
                _held.Add(key);
            else
                _held.Remove(key);
        }

        internal static void NextFrame()
        {
            _lastFrame = _thisFrame;
            _thisFrame = new HashSet<KeyCode>(_held);
        }

        internal static void Clear()
        {
            mousePosition = Vector3.zero;
            _held.Clear();
            _thisFrame = new HashSet<KeyCode>();
            _lastFrame = new HashSet<KeyCode>();
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        CapsLock = 301, RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
