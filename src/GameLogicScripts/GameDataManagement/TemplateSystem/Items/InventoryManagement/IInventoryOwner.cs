/*
 * Contract for an object that holds a list of inventories. It can get and replace the whole list
 * and receives a callback for each changed inventory.
 */
using System.Collections.Generic;

namespace GameLogicScripts.GameDataManagement.TemplateSystem.Items.InventoryManagement
{
    public interface IInventoryOwner
    {
        List<Inventory> GetInventoryList();
        void SetInventoryList(List<Inventory> inventoryList);

        void OnInventoryChange(Inventory inventory);
    }
}
