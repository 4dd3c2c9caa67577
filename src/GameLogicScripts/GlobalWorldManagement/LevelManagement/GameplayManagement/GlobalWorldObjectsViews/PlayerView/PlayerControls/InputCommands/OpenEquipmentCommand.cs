/*
 * Input command that shows the shared "PlayerInventoryInteractionPanel" view with two arguments.
 * One sets the custom content to "PlayerEquipmentPanel", and the other sets the right button block
 * to its equipment state. Only these arguments set it apart from the inventory command, which
 * opens the same view.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.InventoryManagement.PlayerInventoryUi;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls.InputCommands
{
	public class OpenEquipmentCommand : BaseCommand
	{
		public override void Run(object data = null)
		{
			var panelArgs = new Dictionary<string, object>
			{
				{"custom_panel", "PlayerEquipmentPanel"},
				{"panel_buttons_state", PlayerInventoryRightButtonBlockState.EquipmentPanel}
			};
			UiEventsBroadcaster.Instance.Publish(UiEventType.ShowUiView, new ShowUiPanelMessage("PlayerInventoryInteractionPanel", panelArgs));
		}
	}
}
