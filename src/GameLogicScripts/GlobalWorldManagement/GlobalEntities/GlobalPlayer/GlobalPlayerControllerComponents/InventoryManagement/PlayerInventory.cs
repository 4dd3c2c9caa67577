/*
 * Gives the player's carried items the base inventory behaviour and converts them to and from the
 * player's save model.
 */
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.InventoryManagement;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.InventoryManagement
{
    /// <summary>
    /// The items the player carries.
    /// </summary>
    public class PlayerInventory : Inventory
    {
        public PlayerInventory(int maxSlots) : base(maxSlots)
        {
        }

        public PlayerInventory(PlayerInventorySaveModel saveModel) : base(saveModel)
        {
        }

        /// <summary>
        /// Wraps the base inventory's slots in the player save shape.
        /// </summary>
        public PlayerInventorySaveModel GetModel()
        {
            return new PlayerInventorySaveModel(GetInventoryBaseSaveModel());
        }
    }
}
