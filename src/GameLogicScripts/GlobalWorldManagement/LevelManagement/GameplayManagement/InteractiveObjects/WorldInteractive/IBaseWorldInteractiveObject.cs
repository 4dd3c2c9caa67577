/*
 * Contract for a world object that the player interacts with over time. Interaction starts with a
 * coefficient (default 1), an interaction type (default 0) and an optional item. Interact is then
 * called with the elapsed time and returns a float, and the interaction ends with a finish or a
 * cancel.
 */
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive
{
    public interface IBaseWorldInteractiveObject
    {
        int InteractiveType { get; }
        
        string GetHint(int interactionType);
        void StartInteract(float coefficient = 1f, int interactionType = 0, ItemBase data = null);
        void FinishInteract();
        void CancelInteract();
        
        
        float Interact(float deltaTime);
    }
}
