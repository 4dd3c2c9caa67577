/*
 * Contract for an interactive object with a single Use action that takes no parameters.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.CommonInteractiveObjects
{
    public interface ICommonInteractiveObject
    {
        void Use();
    }
}
