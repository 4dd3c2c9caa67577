using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;

namespace GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemHolderManagement
{
    /// <summary>
    /// An amount of one item, as a slot holds it. Holders do not change: a new amount is a new
    /// holder from ItemHolderFactory.
    /// </summary>
    public class ItemHolder
    {
        /// <summary>
        /// "Nothing held": ItemBaseNull, amount 0; callers compare with it by reference.
        /// </summary>
        public static readonly ItemHolder ItemHolderNull = new ItemHolder(ItemBase.ItemBaseNull, 0);

        private readonly int _amount;

        public ItemHolder(ItemBase item, int amount)
        {
            Item = item;
            _amount = amount;
        }

        public ItemBase Item { get; private set; }

        public int GetItemAmount()
        {
            return _amount;
        }
    }
}
