/*
 * Minimal state machine for item actions. It starts in a zero state that does nothing. GoTo exits
 * the current state before entering the new one, and ManualUpdate ticks only the current state.
 * Each state holds a reference to its machine so it can switch states itself.
 */
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ItemControllers.ActionFSM
{
	public class ItemControllerFsm
	{
		public ItemControllerState CurrentState { get; private set; }
		private readonly ItemControllerState _zeroState;

		public ItemControllerFsm()
		{
			_zeroState = new ItemControllerState(this);
			CurrentState = _zeroState;
		}

		/// <summary>
		/// Passing the current state exits and then re-enters it, because no check skips a
		/// transition to the same state.
		/// </summary>
		public void GoTo(ItemControllerState newState)
		{
			CurrentState.Exit();
			CurrentState = newState;
			CurrentState.Enter();
		}

		public void ManualUpdate(float deltaTime)
		{
			CurrentState.Update(deltaTime);
		}

		public void GoToZeroState()
		{
			GoTo(_zeroState);
		}

		public class ItemControllerState
		{
			protected readonly ItemControllerFsm _fsm;

			public ItemControllerState(ItemControllerFsm fsm)
			{
				_fsm = fsm;
			}

			public virtual void Enter()
			{
			}

			public virtual void Update(float delta)
			{
			}

			public virtual void Exit()
			{
			}

			public void GoTo(ItemControllerState state)
			{
				_fsm.GoTo(state);
			}

			public virtual void ReceiveNewEvent(string name, object data = null)
			{
			}
		}
	}
}
