/*
 * Input command that publishes "StopAttack" with no payload on the player events topic. It ends
 * what the start-attack command began.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls.InputCommands
{
	public class StopAttackCommand : BaseCommand
	{
		public override void Run(object data = null)
		{
			EventBus.Instance.Publish(Topic.PlayerEvents, new BaseEventBusMessage(Topic.PlayerEvents, "StopAttack"));
		}
	}
}
