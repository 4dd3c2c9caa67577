/*
 * How much of the player's input is locked: none, movement, rotation, or all of it.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents
{
    public enum PlayerLockState
    {
        NotLocked,
        LockMovement,
        LockRotation,
        FullLock
    }
}
