using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemHolderManagement;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.InventoryManagement
{
    /// <summary>
    /// Owns the player's inventory: a new game starts with the hand tools, a loaded game gets
    /// the saved one. Receives the inventory messages (HUD tool buttons, the PDA's choice) and
    /// puts the chosen slot in the player's hands by publishing it on ItemSlotSelected.
    /// </summary>
    public class PlayerInventoryController : ISubscriber
    {
        private static readonly string[] DefaultItems =
            { "empty_hands", "pda", "mop", "vacuum_cleaner", "paint_roller", "putty_knife", "sale_terminal" };

        /// <summary>
        /// Inventory message name to the name of the carried item it selects.
        /// </summary>
        private static readonly Dictionary<string, string> ToolMessages = new Dictionary<string, string>
        {
            {"SelectEmptyHands", "empty_hands"},
            {"SelectPda", "pda"},
            {"SelectMop", "mop"},
            {"SelectPaintRoller", "paint_roller"},
            {"SelectSaleTerminal", "sale_terminal"},
            {"SelectPuttyKnife", "putty_knife"}
        };

        public PlayerInventoryController()
        {
            EventBus.Instance.Subscribe(Topic.InventoryEvents, this);
        }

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

        /// <summary>
        /// A shop item comes as its own one-item holder (not in the inventory: it is paid for
        /// when placed); a tool the inventory lacks leaves the hands empty.
        /// </summary>
        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            ItemHolderSlot slot;
            if (baseMessage.MessageName == "SelectShopItem")
            {
                slot = new ItemHolderSlot(baseMessage.CustomData as ItemHolder);
            }
            else if (ToolMessages.TryGetValue(baseMessage.MessageName, out var itemName))
            {
                slot = PlayerInventory.FindSlot(itemName) ?? new ItemHolderSlot(ItemHolder.ItemHolderNull);
            }
            else
            {
                return;
            }
            EventBus.Instance.Publish(Topic.ItemSlotSelected, new BaseEventBusMessage(Topic.ItemSlotSelected, "ItemSlotSelected", slot));
        }

        public void ManualDestroy()
        {
            EventBus.Instance.Unsubscribe(Topic.InventoryEvents, this);
        }
    }
}
