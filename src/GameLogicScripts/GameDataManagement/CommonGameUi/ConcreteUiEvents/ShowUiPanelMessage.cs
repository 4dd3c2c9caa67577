using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using System.Collections.Generic;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents
{
    /// <summary>
    /// Asks to show a UI panel by name; the arguments travel as CustomData.
    /// </summary>
    public class ShowUiPanelMessage : UiEventBase
    {
        public ShowUiPanelMessage(string panelName, Dictionary<string, object> panelArgs = null)
            : base(UiEventType.ShowUiView, panelName, panelArgs)
        {
        }
    }
}
