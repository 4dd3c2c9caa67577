/*
 * Works like the rotate command but calls the controller's constant rotation handler. The payload
 * must again be a boxed Vector2, or the cast throws before the controller is reached.
 */
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls.InputCommands
{
	public class RotateConstantCommand : BaseCommand
	{
		private PlayerMovementController _movementController;

		public RotateConstantCommand(PlayerMovementController movementController)
		{
			_movementController = movementController;
		}

		public override void Run(object data = null)
		{
			_movementController.OnConstantRotation((Vector2)data);
		}
	}
}
