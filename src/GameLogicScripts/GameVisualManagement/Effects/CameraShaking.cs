using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents;
using UnityEngine;

namespace GameLogicScripts.GameVisualManagement.Effects
{
    /// <summary>
    /// Camera shake on the player's root object, bound to the movement it follows.
    /// </summary>
    public class CameraShaking : MonoBehaviour
    {
        public PlayerMovementController MovementController { get; private set; }

        public void Initialize(PlayerMovementController movementController)
        {
            MovementController = movementController;
        }
    }
}
