/*
 * Feeds the endless scroll list with shop items. It keeps the full item list and a filtered list.
 * ApplyFilter rebuilds the filtered list, which sets the row count and what each row shows. Row
 * views are ShopSlot prefab instances, and a click on one publishes a player event carrying an
 * item holder for that slot's item.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemHolderManagement;
using ThirdParty.EndlessScroll;
using UnityEngine;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement.ShopUi
{
    public class UiShopItemsListAdapter : EndlessScrollListAdapter
    {
        private readonly List<ItemBase> _allItems;

        /// <summary>
        /// Empty until the first ApplyFilter, so the list shows no rows before then.
        /// </summary>
        private readonly BetterList<ItemBase> _filteredItems = new BetterList<ItemBase>();

        public UiShopItemsListAdapter(List<ItemBase> items)
        {
            // Keeps the caller's list itself, so later changes to that list appear at the next
            // ApplyFilter.
            _allItems = items;
        }

        public override int GetItemsCount()
        {
            return _filteredItems.size;
        }

        public override Transform CreateViewHolder(UIScrollView scrollView, GameObject root)
        {
            string prefabName = "ShopSlot";
            var shopSlotGo = AssetResourcesManager.AddChildFromReference(root, prefabName);
            var shopSlot = shopSlotGo.GetComponent<ShopSlotView>();
            shopSlot.Init();
            shopSlot.OnSlotBuyClicked += OnSlotClicked;
            return shopSlotGo.transform;
        }

        public void ApplyFilter(string filter)
        {
            _filteredItems.Clear();
            // A null, empty or unknown category shows every item in the original order.
            if (string.IsNullOrEmpty(filter))
            {
                _filteredItems.AddRange(_allItems);
            }
            else
            {
                if(!InAppPurchasesController.ShopData.Items.ContainsKey(filter))
                {
                    _filteredItems.AddRange(_allItems);
                    return;
                }
                    
                var neededItems = InAppPurchasesController.ShopData.Items[filter];
                foreach (var item in _allItems)
                {
                    // Only each item's first name is matched: an item named "sofa" then "couch" is
                    // kept only if "sofa" is in the category list. Kept items stay in _allItems
                    // order.
                    if (neededItems.Contains(item.Names[0]))
                    {
                        _filteredItems.Add(item);
                    }
                }
            }
        }

        private void OnSlotClicked(ShopSlotView shopSlot)
        {
            // Published on PlayerEvents as "LeavePad" with the key "SelectShopItem". The holder is
            // built from the slot's current item.
            EventBus.Instance.Publish(Topic.PlayerEvents,
                new BaseEventBusMessage(Topic.PlayerEvents, "LeavePad",
                    new KeyValuePair<string, ItemHolder>("SelectShopItem", ItemHolderFactory.Instance.CreateItemHolder(shopSlot.SlotItem, 1, 1f))));
        }

        public override void EnableView(Transform viewHolder)
        {
            viewHolder.gameObject.SetActive(true);
        }

        public override void UpdateView(Transform viewHolder, int position)
        {
            // The position indexes the filtered list, so it must be below GetItemsCount.
            viewHolder.GetComponent<ShopSlotView>().SetItem(_filteredItems[position]);
        }

        public override void DisableView(Transform viewHolder)
        {
            viewHolder.gameObject.SetActive(false);
        }
    }
}
