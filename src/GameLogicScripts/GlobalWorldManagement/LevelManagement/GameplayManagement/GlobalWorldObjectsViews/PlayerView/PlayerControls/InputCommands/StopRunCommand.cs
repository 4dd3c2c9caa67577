/*
 * Input command that turns run mode off in the movement controller it was built with. It undoes
 * the run command, and the payload is ignored.
 */
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls.InputCommands
{
	public class StopRunCommand : BaseCommand
	{
		private PlayerMovementController _movementController;

		public StopRunCommand(PlayerMovementController movementController)
		{
			_movementController = movementController;
		}

		public override void Run(object data = null)
		{
			_movementController.SetRunMode(false);
		}
	}
}
