/*
 * Turns per-frame keyboard callbacks into calls on an FPS controls adapter. Within a frame, held
 * movement keys add up into a direction and Left Shift sets a run flag. AllDataSent then
 * normalizes the direction, sends movement and run state, and clears both for the next frame. Key
 * down and key up events send jump, use and attack changes immediately. The P key toggles the
 * whole handler, which starts disabled, and nothing reaches the adapter until ConnectToFpsControls
 * has supplied one.
 */
using CoreScripts.InputManagement.ConcreteInputControllers;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls
{
	public class PcFpsControls : IKeyboardCommandsAdapter
	{
		private IPcFpsControlsAdapter _controlsAdapter;

		private Vector2 _moveDirection;
		private bool _runMode;
		/// <summary>
		/// Defaults to false, so P must be pressed once before any input is forwarded.
		/// </summary>
		private bool _enabled;

		public void ConnectToFpsControls(IPcFpsControlsAdapter controlsAdapter)
		{
			_controlsAdapter = controlsAdapter;
		}

		public void OnKeyboardKeyDown(KeyCode keyCode)
		{
			// P is checked before the enabled and adapter guard, so it toggles even when no
			// adapter is connected.
			if (keyCode == KeyCode.P)
			{
				_enabled = !_enabled;
				return;
			}

			if (!_enabled || _controlsAdapter == null)
			{
				return;
			}

			if (keyCode == KeyCode.Space)
			{
				OnJumpClicked();
			}

			if (keyCode == KeyCode.E)
			{
				OnUseStateChanged(true);
			}

			if (keyCode == KeyCode.Q)
			{
				OnAttackStateChanged(true);
			}
		}

		public void OnKeyboardKeyUp(KeyCode keyCode)
		{
			if (!_enabled || _controlsAdapter == null)
			{
				return;
			}

			if (keyCode == KeyCode.Q)
			{
				OnAttackStateChanged(false);
			}

			if (keyCode == KeyCode.E)
			{
				OnUseStateChanged(false);
			}
		}

		public void OnKeyboardKeyStayPressed(KeyCode keyCode)
		{
			if (!_enabled || _controlsAdapter == null)
			{
				return;
			}

			// Every key adds its direction, so the keys may come in any order and opposite keys
			// cancel.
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
			else if (keyCode == KeyCode.LeftShift)
			{
				_runMode = true;
			}
		}

		private void OnAttackStateChanged(bool pressed)
		{
			_controlsAdapter.AttackState(pressed);
		}

		private void OnJumpClicked()
		{
			_controlsAdapter.OnJumpClicked();
		}

		private void OnUseStateChanged(bool pressed)
		{
			_controlsAdapter.UseState(pressed);
		}

		public void AllDataSent()
		{
			if (!_enabled || _controlsAdapter == null)
			{
				return;
			}

			// Normalizing keeps diagonal movement at unit length. For example, W plus D gives
			// (1,1), which becomes about (0.71,0.71). A frame with no keys held stays zero.
			if (_moveDirection != Vector2.zero)
			{
				_moveDirection.Normalize();
			}

			_controlsAdapter.UpdateMovement(_moveDirection);
			// The sum is cleared after sending because stay-pressed callbacks rebuild it every
			// frame. Without the reset, the direction would keep growing from frame to frame.
			_moveDirection = Vector2.zero;
			_controlsAdapter.RunState(_runMode);
			// Run mode lasts one frame unless Shift is reported held again.
			_runMode = false;
		}
	}
}
