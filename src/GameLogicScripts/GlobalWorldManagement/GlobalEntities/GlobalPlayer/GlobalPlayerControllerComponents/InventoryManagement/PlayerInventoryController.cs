using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.InventoryManagement
{
    /// <summary>
    /// Owns the player's inventory: a new game starts with the hand tools, a loaded game gets
    /// the saved one.
    /// </summary>
    public class PlayerInventoryController
    {
        private static readonly string[] DefaultItems =
            { "empty_hands", "pda", "mop", "vacuum_cleaner", "paint_roller", "putty_knife", "sale_terminal" };

        public PlayerInventory PlayerInventory { get; private set; }

        public void InitializeDefault()
        {
            PlayerInventory = new PlayerInventory(DefaultItems.Length);
            foreach (var itemName in DefaultItems)
            {
                PlayerInventory.AddItemsPack(ItemBasePool.Instance.GetItem(itemName), 1);
            }
        }

        public void RestoreFromModel(PlayerInventorySaveModel saveModel)
        {
            PlayerInventory = new PlayerInventory(saveModel);
        }
    }
}
