/*
 * Holds one item holder for an inventory cell or equipment slot and tells subscribers when it
 * changes. A slot comes from a holder or from a save model, and GetModel writes it back in that
 * same save shape. Every entry path turns null into the shared ItemHolderNull, which is what
 * counts as empty.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.ModelViewEvent;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.InventoryManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;

namespace GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemHolderManagement
{
    /// <summary>
    /// One place that holds an item holder (an inventory cell, an equipment slot). Each change
    /// publishes "OnItemChange" with the new holder.
    /// </summary>
    public class ItemHolderSlot : IModelViewEventBroadcaster
    {
        private readonly ModelViewEventBroadcaster _eventBroadcaster = new ModelViewEventBroadcaster();

        private ItemHolder _itemHolder;

        public ItemHolderSlot(ItemHolder itemHolder)
        {
            // Null becomes ItemHolderNull, so IsEmpty's reference check holds; building a slot
            // publishes nothing.
            _itemHolder = itemHolder ?? ItemHolder.ItemHolderNull;
        }

        /// <summary>
        /// A null model gives an empty slot.
        /// </summary>
        public ItemHolderSlot(InventorySlotSaveModel saveModel)
            : this(saveModel == null
                ? null
                : ItemHolderFactory.Instance.CreateItemHolder(
                    ItemBasePool.Instance.GetItem(saveModel.ItemName), saveModel.Amount, 1f))
        {
        }

        public ItemHolder GetItem()
        {
            return _itemHolder;
        }

        public bool IsEmpty()
        {
            return _itemHolder == ItemHolder.ItemHolderNull;
        }

        public void SetItem(ItemHolder itemHolder)
        {
            _itemHolder = itemHolder ?? ItemHolder.ItemHolderNull;
            // This publishes even when the same holder is set again.
            Publish("OnItemChange", _itemHolder);
        }

        public InventorySlotSaveModel GetModel()
        {
            // An empty slot saves ItemBaseNull's name with amount 0; loading that finds
            // ItemBaseNull in the pool, which the factory turns back into ItemHolderNull.
            return new InventorySlotSaveModel(_itemHolder.Item.Names[0], _itemHolder.GetItemAmount());
        }

        public void Subscribe(IModelViewSubscriber subscriber)
        {
            _eventBroadcaster.Subscribe(subscriber);
        }

        public void Unsubscribe(IModelViewSubscriber subscriber)
        {
            _eventBroadcaster.Unsubscribe(subscriber);
        }

        public void Publish(string type, object body = null, IModelViewEventBroadcaster mainBroadcaster = null)
        {
            // Events always name this slot as their source; mainBroadcaster is not passed on.
            _eventBroadcaster.Publish(type, body, this);
        }
    }
}
