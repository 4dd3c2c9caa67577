using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents
{
    /// <summary>
    /// A hold button went down (Pressed true) or up (Pressed false).
    /// </summary>
    public class UiButtonPressedMessage : UiEventBase
    {
        public UiButtonPressedMessage(string buttonName, bool pressed)
            : base(UiEventType.UiButtonPressed, buttonName)
        {
            Pressed = pressed;
        }

        public bool Pressed { get; private set; }
    }
}
