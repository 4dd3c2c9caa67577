/*
 * Packs a text and a display time into a ShowNotification UI event. Every instance has the same
 * name, "ShowPlayerNotification", so only the text and time tell notices apart.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents
{
    /// <summary>
    /// A timed notice for the player, shown for ShowTime seconds.
    /// </summary>
    public class UiShowNotificationMessage : UiEventBase
    {
        public UiShowNotificationMessage(string messageText, float showTime)
            : base(UiEventType.ShowNotification, "ShowPlayerNotification")
        {
            MessageText = messageText;
            // The time is not checked, so zero or negative values pass through.
            ShowTime = showTime;
        }

        public string MessageText { get; private set; }
        public float ShowTime { get; private set; }
    }
}
