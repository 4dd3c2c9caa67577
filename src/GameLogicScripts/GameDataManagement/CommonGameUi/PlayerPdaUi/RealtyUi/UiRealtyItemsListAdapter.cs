/*
 * Supplies the endless scroll list with one row per realty house. The list of house controllers
 * comes from the caller and is stored by reference. Each row is created by instantiating the
 * "RealtyItemView" resource under the given root and initializing its UiRealtyItemView. A row is
 * bound to a house by its position in the list, and rows are shown or hidden by toggling their
 * GameObject.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.RealtyManagement;
using ThirdParty.EndlessScroll;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi.RealtyUi
{
    public class UiRealtyItemsListAdapter : EndlessScrollListAdapter
    {
        /// <summary>
        /// The caller's list instance itself is kept, so the reported count follows any later
        /// changes to that list.
        /// </summary>
        private readonly List<RealtyHouseController> _items;

        public UiRealtyItemsListAdapter(List<RealtyHouseController> items)
        {
            _items = items;
        }

        public override int GetItemsCount()
        {
            return _items.Count;
        }

        public override Transform CreateViewHolder(UIScrollView scrollView, GameObject root)
        {
            var resPath = "RealtyItemView";
            var holder = AssetResourcesManager.AddChildFromReference(root, resPath);

            holder.GetComponent<UiRealtyItemView>().Initialize();
            return holder.transform;
        }

        public override void EnableView(Transform viewHolder)
        {
            viewHolder.gameObject.SetActive(true);
        }

        public override void UpdateView(Transform viewHolder, int position)
        {
            // position must lie between 0 and GetItemsCount() - 1, or the list indexer throws.
            viewHolder.GetComponent<UiRealtyItemView>().SetHouseModel(_items[position]);
        }

        public override void DisableView(Transform viewHolder)
        {
            viewHolder.gameObject.SetActive(false);
        }
    }
}
