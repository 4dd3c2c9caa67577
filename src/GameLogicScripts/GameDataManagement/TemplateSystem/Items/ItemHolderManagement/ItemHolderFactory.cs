using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;

namespace GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemHolderManagement
{
    /// <summary>
    /// Makes item holders; no item or no amount gives ItemHolderNull.
    /// </summary>
    public class ItemHolderFactory
    {
        public static ItemHolderFactory Instance { get; } = new ItemHolderFactory();

        /// <summary>
        /// The callers pass a condition of 1 (a new item); nothing reads it, so holders do not
        /// keep it.
        /// </summary>
        public ItemHolder CreateItemHolder(ItemBase item, int amount, float condition)
        {
            if (item == null || item == ItemBase.ItemBaseNull || amount <= 0)
            {
                return ItemHolder.ItemHolderNull;
            }
            return new ItemHolder(item, amount);
        }
    }
}
