/*
 * Packs an item and an amount into a UI event of type OnItemDrop named "OnItemDrop"; only the
 * constructor sets them, so a handler sees fixed values.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents
{
    /// <summary>
    /// Amount of an item was dropped by the player.
    /// </summary>
    public class UiOnItemDropMessage : UiEventBase
    {
        public UiOnItemDropMessage(ItemBase item, int amount)
            : base(UiEventType.OnItemDrop, "OnItemDrop")
        {
            Item = item;
            // The amount is not checked, so zero or negative values pass through.
            Amount = amount;
        }

        public ItemBase Item { get; private set; }
        public int Amount { get; private set; }
    }
}
