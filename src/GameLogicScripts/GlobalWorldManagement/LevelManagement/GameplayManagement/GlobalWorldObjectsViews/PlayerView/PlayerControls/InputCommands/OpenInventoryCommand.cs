/*
 * Input command that shows the same "PlayerInventoryInteractionPanel" view as the equipment
 * command. It passes only the custom panel argument "InboxPanel" and no button block state.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls.InputCommands
{
	public class OpenInventoryCommand : BaseCommand
	{
		public override void Run(object data = null)
		{
			var panelArgs = new Dictionary<string, object>
			{
				{"custom_panel", "InboxPanel"}
			};
			UiEventsBroadcaster.Instance.Publish(UiEventType.ShowUiView, new ShowUiPanelMessage("PlayerInventoryInteractionPanel", panelArgs));
		}
	}
}
