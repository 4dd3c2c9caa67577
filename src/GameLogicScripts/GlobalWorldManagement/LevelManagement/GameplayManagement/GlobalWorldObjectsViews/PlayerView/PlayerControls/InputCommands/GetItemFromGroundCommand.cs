/*
 * Input command that publishes "PickupObject" with no payload on the player events topic. It picks
 * up nothing itself and leaves the pickup to subscribers.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls.InputCommands
{
	public class GetItemFromGroundCommand : BaseCommand
	{
		public override void Run(object data = null)
		{
			EventBus.Instance.Publish(Topic.PlayerEvents, new BaseEventBusMessage(Topic.PlayerEvents, "PickupObject"));
		}
	}
}
