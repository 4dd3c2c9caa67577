/*
 * Input command that forwards its payload to the movement controller's move handler. The payload
 * must be a boxed Vector2, because the unboxing cast throws on null or on any other type.
 */
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls.InputCommands
{
	public class MoveCommand : BaseCommand
	{
		private PlayerMovementController _movementController;

		public MoveCommand(PlayerMovementController movementController)
		{
			_movementController = movementController;
		}

		public override void Run(object data = null)
		{
			_movementController.OnPlayerMove((Vector2)data);
		}
	}
}
