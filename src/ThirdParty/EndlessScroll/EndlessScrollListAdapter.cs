using UnityEngine;

namespace ThirdParty.EndlessScroll
{
    /// <summary>
    /// Feeds an EndlessScrollListWrapper: how many items there are, how to build a view holder,
    /// and how to bind, show and hide one.
    /// </summary>
    public abstract class EndlessScrollListAdapter
    {
        public abstract int GetItemsCount();

        /// <summary>
        /// Builds one reusable row under root, the scroll view's panel object.
        /// </summary>
        public abstract Transform CreateViewHolder(UIScrollView scrollView, GameObject root);

        public abstract void EnableView(Transform viewHolder);

        /// <summary>
        /// Binds the holder to the item at position.
        /// </summary>
        public abstract void UpdateView(Transform viewHolder, int position);

        public abstract void DisableView(Transform viewHolder);
    }
}
