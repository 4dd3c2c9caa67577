/*
 * Scrollable list of unique string items, each drawn by an instance of ItemPrefab under the grid.
 * SetCurrentItem changes the highlighted item, raises OnUpdateView, and marks the new item's view
 * to be centered when the grid next repositions. SelectItem does the same and then raises
 * OnSelectionMade. UICenterOnChild is enabled only while a target is pending and is switched off
 * when centering finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.UtilityWidgetsUi
{
	[RequireComponent(typeof(UIScrollView))]
	[RequireComponent(typeof(UICenterOnChild))]
	public class SelectableList : MonoBehaviour
	{
		public Action<string> OnUpdateView;
		public Action<string> OnSelectionMade;
		public GameObject ItemPrefab;

		[HideInInspector]
		public UIGrid Grid;

		private string _selectedItem;

		private List<string> _items;
		public string SelectedItem { get { return _selectedItem; } }
		
		public List<string> Items
		{
			get { return _items; }
			set { UpdateItems(value); }
		}
		private Dictionary<string, SelectableListItemView> _childItems;
		private UIScrollView _scrollView;
		private UICenterOnChild _centerOnChild;
		private Transform _scrollTarget;

		void Awake()
		{
			_scrollView = GetComponent<UIScrollView>();
			_centerOnChild = GetComponent<UICenterOnChild>();
			_centerOnChild.onFinished += OnCenteringFinished;
			// Kept off until OnGridReposition has a pending target.
			_centerOnChild.enabled = false;

			Grid = GetComponentInChildren<UIGrid>();
			Grid.onReposition += OnGridReposition;

			_items = new List<string>();
			_childItems = new Dictionary<string, SelectableListItemView>();
		}

		private void OnGridReposition()
		{
			if (_scrollTarget != null)
			{
				if (!_centerOnChild.enabled)
					_centerOnChild.enabled = true;
				
				_centerOnChild.CenterOn(_scrollTarget);
			}
		}

		private void OnCenteringFinished()
		{
			_centerOnChild.enabled = false;
			_scrollTarget = null;
		}
		
		/// <summary>
		/// The old item views leave the grid before the new items are added.
		/// </summary>
		private void UpdateItems(List<string> newItems)
		{
			if (_items != null)
			{
				foreach (var childItem in _childItems.Values)
				{
					// Detached first because Destroy only takes effect later in the frame;
					// otherwise the Grid.Reposition below would still lay out the old views.
					childItem.transform.parent = null;
					Destroy(childItem.gameObject);
				}
				_childItems.Clear();
				_items.Clear();
				foreach (var newItem in newItems)
				{
					AddItem(newItem);
				}
			}
			else
			{
				_items = new List<string>();
				if (newItems.Count > 0)
				{
					foreach (var newItem in newItems)
					{
						AddItem(newItem);
					}
				}
			}
			
			Grid.Reposition();
		}

		public void AddItem(string newItem)
		{
			// Empty names are ignored. Duplicate names are logged and skipped, since names are the
			// keys of _childItems.
			if (string.IsNullOrEmpty(newItem))
				return;

			if (_childItems.ContainsKey(newItem))
			{
				Debug.LogError("Item in selectable list already exists: " + newItem);
				return;
			}

			var child = Instantiate(ItemPrefab, Grid.transform);
			var item = child.GetComponent<SelectableListItemView>();
			var dragScroll = child.GetComponent<UIDragScrollView>();
			var widget = child.GetComponent<UIWidget>();
			// Each row takes the grid's cell size.
			widget.SetDimensions((int) Grid.cellWidth, (int) Grid.cellHeight);
			dragScroll.scrollView = _scrollView;
			item.ParentList = this;
			item.SetText(newItem);

			_items.Add(newItem);
			_childItems.Add(newItem, item);
		}

		public bool SetCurrentItem(string itemToSelect)
		{
			// Returns false for a name not in Items or an empty one. OnUpdateView is raised even
			// when the item was already selected.
			if (!Items.Contains(itemToSelect) || string.IsNullOrEmpty(itemToSelect))
				return false;

			if (itemToSelect != _selectedItem)
			{
				if (!string.IsNullOrEmpty(_selectedItem) && _childItems.ContainsKey(_selectedItem))
					_childItems[_selectedItem].Unselect();
				
				_selectedItem = itemToSelect;
			
				// An item view already marked Selected is skipped. A click on the item itself sets
				// Selected before calling SelectItem, so it does not set a scroll target; only
				// selection from code does.
				if (!string.IsNullOrEmpty(_selectedItem) && _childItems.ContainsKey(_selectedItem) && !_childItems[_selectedItem].Selected)
				{
					SelectableListItemView item = _childItems[_selectedItem];
					item.Selected = true;
					item.UpdateState();

					_scrollTarget = item.transform;
				}
			}

			if (OnUpdateView != null)
			{
				OnUpdateView(itemToSelect);
			}
			
			return true;
		}
		
		public void SelectItem(string itemToSelect)
		{
			if (SetCurrentItem(itemToSelect))
			{
				if (OnSelectionMade != null)
				{
					OnSelectionMade(itemToSelect);
				}
			}
		}
	}
}
