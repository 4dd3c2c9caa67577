/*
 * Input command that publishes a "SelectEmptyHands" message with no payload on the inventory
 * events topic. Acting on the request is left to subscribers.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls.InputCommands
{
	public class CancelPlaceTemplateCommand : BaseCommand
	{
		public override void Run(object data = null)
		{
			EventBus.Instance.Publish(Topic.InventoryEvents, new BaseEventBusMessage(Topic.InventoryEvents, "SelectEmptyHands"));
		}
	}
}
