/*
 * Stacks registered items vertically at a fixed spacing and always puts the chosen main item last,
 * at the bottom. Each SetMainItem call stacks the list again; AddItem alone moves nothing.
 */
using System.Collections.Generic;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkUi
{
	public class UiSwappingItemsListView : UiBaseWidgetView
	{
		[SerializeField] private int _itemHeight;


		private ISwappingListItem _mainItem;
		private List<ISwappingListItem> _items = new List<ISwappingListItem>();

		public void AddItem(ISwappingListItem listItem)
		{
			_items.Add(listItem);
		}

		public void SetMainItem(ISwappingListItem listItem)
		{
			_mainItem = listItem;
			SwapItems();
		}

		/// <summary>
		/// With items A, B, C, main B and _itemHeight 50: A goes to y 0, C to y -50 and B to y
		/// -100. A main item not in the list is still placed after all others.
		/// </summary>
		private void SwapItems()
		{
			int i = 0;
			foreach (ISwappingListItem item in _items)
			{
				if (item != _mainItem)
				{
					MoveItemToPosition(item, i);
					i ++;
				}
			}
			MoveItemToPosition(_mainItem, i);
		}

		private void MoveItemToPosition(ISwappingListItem listItem, int placeId)
		{
			Vector3 iPosition = listItem.GetTransform().localPosition;
			// Only y changes, and negative values move an item down; x and z keep their current
			// values.
			iPosition.y = placeId * - _itemHeight;
			listItem.GetTransform().localPosition = iPosition;
		}
	}
}
