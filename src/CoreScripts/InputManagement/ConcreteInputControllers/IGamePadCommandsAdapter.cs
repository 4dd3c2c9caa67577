/*
 * Contract for receiving gamepad input: stick changes arrive as GamepadStickInfo and face-button
 * press states arrive as bools.
 */
namespace CoreScripts.InputManagement.ConcreteInputControllers
{
    /// <summary>
    /// None is 0, so a default GamepadStickType means no stick.
    /// </summary>
    public enum GamepadStickType {
        None,
        Left,
        Right,
    }

    public interface IGamePadCommandsAdapter
    {
        void OnLeftStickValueChanged(GamepadStickInfo stickInfo);
        void OnRightStickValueChanged(GamepadStickInfo stickInfo);

        void OnAButtonPressed(bool pressed);
        void OnBButtonPressed(bool pressed);
        void OnXButtonPressed(bool pressed);
        void OnYButtonPressed(bool pressed);
    }
}
