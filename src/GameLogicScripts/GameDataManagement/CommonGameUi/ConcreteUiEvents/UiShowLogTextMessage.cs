using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents
{
    /// <summary>
    /// A line of log text for the HUD.
    /// </summary>
    public class UiShowLogTextMessage : UiEventBase
    {
        public UiShowLogTextMessage(string messageName, string messageText)
            : base(UiEventType.ShowLogText, messageName)
        {
            MessageText = messageText;
        }

        public string MessageText { get; private set; }
    }
}
