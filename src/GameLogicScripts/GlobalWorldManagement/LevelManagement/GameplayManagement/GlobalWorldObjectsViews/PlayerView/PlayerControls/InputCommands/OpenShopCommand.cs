/*
 * Internal input command that shows "IngameShopPanel" directly through the display manager, rather
 * than through the event bus or the UI broadcaster.
 */
using CoreScripts.DisplayManagement;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls.InputCommands
{
	internal class OpenShopCommand : BaseCommand
	{
		public override void Run(object data = null)
		{
			DisplayManager.Instance.ShowPanelView("IngameShopPanel");
		}
	}
}
