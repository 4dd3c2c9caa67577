using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents
{
    /// <summary>
    /// Switches a UI mode: the name says which mode (e.g. "PlayerControlsMode"), the description is
    /// that mode's enum value.
    /// </summary>
    public class UiModeChangeMessage : UiEventBase
    {
        public UiModeChangeMessage(string modeName, object modeDescription)
            : base(UiEventType.UiModeChange, modeName, modeDescription)
        {
        }

        public object ModeDescription => CustomData;
    }
}
