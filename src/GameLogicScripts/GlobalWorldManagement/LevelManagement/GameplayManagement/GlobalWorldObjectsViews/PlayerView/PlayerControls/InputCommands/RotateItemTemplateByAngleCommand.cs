/*
 * Input command that publishes "RotateTemplateByAngle" on the player events topic and passes the
 * Run payload through unchanged as the message data.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls.InputCommands
{
	public class RotateItemTemplateByAngleCommand : BaseCommand
	{
		public override void Run(object data = null)
		{
			EventBus.Instance.Publish(Topic.PlayerEvents, new BaseEventBusMessage(Topic.PlayerEvents, "RotateTemplateByAngle", data));
		}
	}
}
