/*
 * Input command that asks the UI broadcaster to show the "PlayerCraftPanel" view with no panel
 * arguments. The Run payload is ignored.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls.InputCommands
{
	public class OpenCraftCommand : BaseCommand
	{
		public override void Run(object data = null)
		{
			UiEventsBroadcaster.Instance.Publish(UiEventType.ShowUiView, new ShowUiPanelMessage("PlayerCraftPanel"));
		}
	}
}
