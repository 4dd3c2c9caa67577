/*
 * Feeds work locations to an endless scroll list. The adapter keeps its own copy of the locations,
 * builds each row from the WorkQuestItemView prefab, and binds a row to a location by index when
 * the list asks for it. The owning view calls SizeChanged right after SetNewItems so the list
 * picks up the new count.
 */
using System.Collections.Generic;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using ThirdParty.EndlessScroll;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi.WorkUi
{
    public class UiWorkItemsListAdapter : EndlessScrollListAdapter
    {
        /// <summary>
        /// Filled by copying references. Later changes to the caller's list do not show here until
        /// SetNewItems is called again.
        /// </summary>
        private readonly List<WorkLocationController> _items = new List<WorkLocationController>();

        public UiWorkItemsListAdapter(List<WorkLocationController> items)
        {
            SetNewItems(items);
        }

        public override int GetItemsCount()
        {
            return _items.Count;
        }

        public override Transform CreateViewHolder(UIScrollView scrollView, GameObject root)
        {
            var prefabName = "WorkQuestItemView";
            // Initialize runs once here, when a row is created; UpdateView only swaps the row's
            // model.
            var view = AssetResourcesManager.AddChildFromReference(root, prefabName);
            view.GetComponent<UiWorkLocationItemView>().Initialize();
            return view.transform;
        }

        public override void EnableView(Transform viewHolder)
        {
            viewHolder.gameObject.SetActive(true);
        }

        public override void UpdateView(Transform viewHolder, int position)
        {
            var view = viewHolder.GetComponent<UiWorkLocationItemView>();
            // position must lie in 0..GetItemsCount()-1, or the list indexer throws.
            view.SetLocationModel(_items[position]);
        }

        public override void DisableView(Transform viewHolder)
        {
            viewHolder.gameObject.SetActive(false);
        }

        public void SetNewItems(List<WorkLocationController> items)
        {
            // Clear then AddRange keeps the same list instance. A null items argument makes
            // AddRange throw after the old items are already gone.
            _items.Clear();
            _items.AddRange(items);
        }
    }
}
