/*
 * Input command bound to a movement controller at construction. Each run calls the controller's
 * jump handler with the fixed value 13 and ignores any payload passed to Run.
 */
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls.InputCommands
{
	public class JumpCommand: BaseCommand
	{
		private PlayerMovementController _movementController;

		public JumpCommand(PlayerMovementController movementController)
		{
			_movementController = movementController;
		}

		public override void Run(object data = null)
		{
			_movementController.OnPlayerJump(13f);
		}
	}
}
