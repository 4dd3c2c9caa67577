/*
 * Keyboard handler for driving a vehicle. During a frame, held W, A, S and D add up into a
 * direction, and AllDataSent sends that raw sum to the vehicle adapter and clears it. Pressing E
 * asks the adapter to exit the vehicle. Unlike the FPS handler, it has no enable toggle and does
 * not normalize, so W plus D is sent as (1,1).
 */
using CoreScripts.InputManagement.ConcreteInputControllers;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls
{
	public class VehicleKeyboardController : IKeyboardCommandsAdapter
	{
		private IVehicleKeyboardControlsAdapter _controlsAdapter;
		private Vector2 _moveDirection = Vector2.zero;

		public void Connect(IVehicleKeyboardControlsAdapter controlsAdapter)
		{
			_controlsAdapter = controlsAdapter;
		}

		public void OnKeyboardKeyDown(KeyCode keyCode)
		{
			if (_controlsAdapter == null)
			{
				return;
			}

			if (keyCode == KeyCode.E)
			{
				ExitVehicle();
			}
		}

		public void OnKeyboardKeyUp(KeyCode keyCode)
		{
			if (_controlsAdapter == null)
			{
				return;
			}
		}

		public void OnKeyboardKeyStayPressed(KeyCode keyCode)
		{
			if (_controlsAdapter == null)
			{
				return;
			}

			if (keyCode == KeyCode.W)
			{
				_moveDirection += Vector2.up;
			}
			else if (keyCode == KeyCode.S)
			{
				_moveDirection += Vector2.down;
			}
			else if (keyCode == KeyCode.A)
			{
				_moveDirection += Vector2.left;
			}
			else if (keyCode == KeyCode.D)
			{
				_moveDirection += Vector2.right;
			}
		}

		public void AllDataSent()
		{
			_controlsAdapter.ControlsDataUpdate(_moveDirection);
			_moveDirection = Vector2.zero;
		}

		private void ExitVehicle()
		{
			_controlsAdapter.ExitVehicle();
		}
	}
}
