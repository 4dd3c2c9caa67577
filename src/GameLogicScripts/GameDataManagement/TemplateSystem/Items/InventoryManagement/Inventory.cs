/*
 * Keeps an ordered list of slots, each stacking one item up to its MaxInSlot, and tells
 * subscribers of each change. AddItemsPack tops up matching stacks before taking empty slots, and
 * CompressAndOptimizeInventory rebuilds the list with merged stacks. The save model round-trips
 * the slots in order.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.ModelViewEvent;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemHolderManagement;

namespace GameLogicScripts.GameDataManagement.TemplateSystem.Items.InventoryManagement
{
    /// <summary>
    /// A row of slots; each slot holds up to MaxInSlot of one item. Every change publishes
    /// "OnInventoryChange".
    /// </summary>
    public class Inventory : IModelViewEventBroadcaster
    {
        private readonly List<ItemHolderSlot> _slots = new List<ItemHolderSlot>();

        private readonly ModelViewEventBroadcaster _eventBroadcaster = new ModelViewEventBroadcaster();

        public Inventory(int maxSlots)
        {
            AddEmptySlots(maxSlots);
        }

        /// <summary>
        /// Rebuilds one slot per saved slot, in saved order, so the size comes from the save alone.
        /// </summary>
        public Inventory(InventorySaveModel saveModel)
        {
            foreach (var slotSaveModel in saveModel.Slots)
            {
                _slots.Add(new ItemHolderSlot(slotSaveModel));
            }
        }

        public int MaxSlotsAmount
        {
            get { return _slots.Count; }
        }

        public bool CanBeAddedItem(ItemBase item, int amount)
        {
            // Sums this item's space: a full MaxInSlot per empty slot plus the gap in each slot
            // holding the same instance. With MaxInSlot 10, one slot of 7 and two empty slots give
            // 3 + 20 = 23, so 23 fits and 24 does not.
            int room = 0;
            foreach (var slot in _slots)
            {
                var itemHolder = slot.GetItem();
                if (slot.IsEmpty())
                {
                    room += item.BaseProperties.MaxInSlot;
                }
                else if (itemHolder.Item == item)
                {
                    room += item.BaseProperties.MaxInSlot - itemHolder.GetItemAmount();
                }
            }
            return room >= amount;
        }

        /// <summary>
        /// Tops up the slots that hold the item, then fills empty slots; what finds no room is
        /// not added (callers check CanBeAddedItem first).
        /// </summary>
        public void AddItemsPack(ItemBase item, int amount)
        {
            // The top-up pass runs first, so existing stacks fill before any empty slot is taken;
            // its leftover feeds the empty-slot pass.
            amount = PutInto(item, amount, false);
            PutInto(item, amount, true);
            Publish("OnInventoryChange");
        }

        public void Add(ItemHolder itemHolder)
        {
            // Only the holder's item and amount are read; the holder itself is not put into a
            // slot.
            AddItemsPack(itemHolder.Item, itemHolder.GetItemAmount());
        }

        /// <summary>
        /// The first slot holding the item of that name, or null.
        /// </summary>
        public ItemHolderSlot FindSlot(string itemName)
        {
            // Compares Names[0], the id, and skips empty slots before reading their item.
            return _slots.Find(slot => !slot.IsEmpty() && slot.GetItem().Item.Names[0] == itemName);
        }

        public int GetFreeSlotsAmount()
        {
            // Counts only empty slots, not the space left in part-filled ones.
            return _slots.FindAll(slot => slot.IsEmpty()).Count;
        }

        public void ExpandInventory(int newMaxSlotsAmount)
        {
            // A new size at or below the current count adds nothing, so the inventory never
            // shrinks here.
            AddEmptySlots(newMaxSlotsAmount - _slots.Count);
            Publish("OnInventoryChange");
        }

        /// <summary>
        /// Joins the amounts of each item into as few slots as possible, in first-seen order, then
        /// keeps the filled slots rounded up to a multiple of step, and at least minSlotsAmount.
        /// </summary>
        public void CompressAndOptimizeInventory(int step, int minSlotsAmount)
        {
            // Totals are keyed by ItemBase reference. The order list keeps first-seen order, which
            // dictionary enumeration does not promise.
            var amounts = new Dictionary<ItemBase, int>();
            var order = new List<ItemBase>();
            foreach (var slot in _slots)
            {
                if (slot.IsEmpty())
                {
                    continue;
                }
                var itemHolder = slot.GetItem();
                if (!amounts.ContainsKey(itemHolder.Item))
                {
                    amounts[itemHolder.Item] = 0;
                    order.Add(itemHolder.Item);
                }
                amounts[itemHolder.Item] += itemHolder.GetItemAmount();
            }

            _slots.Clear();
            foreach (var item in order)
            {
                int maxInSlot = item.BaseProperties.MaxInSlot;
                // Splits each total into full stacks and a last partial one: 23 with MaxInSlot 10
                // gives slots of 10, 10 and 3.
                for (int amount = amounts[item]; amount > 0; amount -= maxInSlot)
                {
                    _slots.Add(new ItemHolderSlot(
                        ItemHolderFactory.Instance.CreateItemHolder(item, amount < maxInSlot ? amount : maxInSlot, 1f)));
                }
            }

            // Rounds up to a multiple of step: 5 filled slots with step 4 give (5 + 3) / 4 * 4 =
            // 8. With minSlotsAmount 12, the next line then adds 12 - 5 = 7 empty slots.
            int slotsAmount = (_slots.Count + step - 1) / step * step;
            AddEmptySlots((slotsAmount > minSlotsAmount ? slotsAmount : minSlotsAmount) - _slots.Count);
            Publish("OnInventoryChange");
        }

        public InventorySaveModel GetInventoryBaseSaveModel()
        {
            return new InventorySaveModel(_slots.ConvertAll(slot => slot.GetModel()));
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
            _eventBroadcaster.Publish(type, body, this);
        }

        /// <summary>
        /// Puts up to amount of the item into empty slots or into the slots already holding it;
        /// returns what is left.
        /// </summary>
        private int PutInto(ItemBase item, int amount, bool emptySlots)
        {
            int maxInSlot = item.BaseProperties.MaxInSlot;
            foreach (var slot in _slots)
            {
                if (amount <= 0)
                {
                    break;
                }
                int held = slot.GetItem().GetItemAmount();
                // The ternary binds loosest, so the || chain is the top-up test, which skips empty
                // slots, slots of another item and full slots. The empty-slot pass skips every
                // occupied slot.
                if (emptySlots ? !slot.IsEmpty() : slot.IsEmpty() || slot.GetItem().Item != item || held >= maxInSlot)
                {
                    continue;
                }
                // Takes the smaller of what is left and the slot's gap: with held 7, MaxInSlot 10
                // and amount 5, it adds 3 and leaves 2.
                int added = amount < maxInSlot - held ? amount : maxInSlot - held;
                slot.SetItem(ItemHolderFactory.Instance.CreateItemHolder(item, held + added, 1f));
                amount -= added;
            }
            return amount;
        }

        private void AddEmptySlots(int count)
        {
            for (int i = 0; i < count; i++)
            {
                _slots.Add(new ItemHolderSlot(ItemHolder.ItemHolderNull));
            }
        }
    }
}
