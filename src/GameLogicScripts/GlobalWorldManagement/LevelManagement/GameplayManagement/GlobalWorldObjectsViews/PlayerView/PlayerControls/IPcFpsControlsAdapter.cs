/*
 * Receives first-person controls: a movement direction, on and off states for run, attack and use,
 * and a jump click.
 */
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerControls
{
    public interface IPcFpsControlsAdapter
    {
        void UpdateMovement(Vector2 moveDirection);
        void RunState(bool runState);
        void AttackState(bool attackState);
        void UseState(bool useState);
        void OnJumpClicked();
    }
}
