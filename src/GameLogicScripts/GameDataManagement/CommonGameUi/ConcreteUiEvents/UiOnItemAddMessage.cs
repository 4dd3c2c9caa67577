/*
 * Packs an item and an amount into a UI event of type OnItemAdd named "OnItemAdd"; the constructor
 * sets both once and they are only readable afterwards.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.ConcreteUiEvents
{
    /// <summary>
    /// Amount of an item was added by the player.
    /// </summary>
    public class UiOnItemAddMessage : UiEventBase
    {
        public UiOnItemAddMessage(ItemBase item, int amount)
            : base(UiEventType.OnItemAdd, "OnItemAdd")
        {
            Item = item;
            // The amount is stored as given, with no range check.
            Amount = amount;
        }

        public ItemBase Item { get; private set; }
        public int Amount { get; private set; }
    }
}
