/*
 * Input command that turns run mode on in the movement controller it was built with. The stop-run
 * command turns it off again, and the payload is ignored.
 */
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls.InputCommands
{
	public class RunCommand : BaseCommand
	{
		private PlayerMovementController _movementController;

		public RunCommand(PlayerMovementController movementController)
		{
			_movementController = movementController;
		}

		public override void Run(object data = null)
		{
			_movementController.SetRunMode(true);
		}
	}
}
