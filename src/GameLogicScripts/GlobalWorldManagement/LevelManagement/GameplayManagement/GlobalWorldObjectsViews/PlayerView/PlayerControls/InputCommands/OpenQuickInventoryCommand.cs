/*
 * Input command that publishes "ShowQuickInventory" with no payload on the player events topic.
 * Showing the quick inventory is left to subscribers.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls.InputCommands
{
	public class OpenQuickInventoryCommand : BaseCommand
	{
		public override void Run(object data = null)
		{
			EventBus.Instance.Publish(Topic.PlayerEvents, new BaseEventBusMessage(Topic.PlayerEvents, "ShowQuickInventory"));
		}
	}
}
