using GameLogicScripts.GameDataManagement.TemplateSystem.Items.InventoryManagement;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.InventoryManagement
{
    /// <summary>
    /// The player's inventory in the "player" save ("PlayerInventory"), in the inventory shape.
    /// </summary>
    public class PlayerInventorySaveModel : InventorySaveModel
    {
        public PlayerInventorySaveModel(InventorySaveModel inventorySaveModel) : base(inventorySaveModel.Slots)
        {
        }

        public PlayerInventorySaveModel(JSONObject data) : base(data)
        {
        }
    }
}
