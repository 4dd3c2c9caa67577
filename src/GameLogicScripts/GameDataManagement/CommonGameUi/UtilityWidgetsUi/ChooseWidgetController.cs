/*
 * Dropdown-style chooser: a label and button show the current choice, and clicking them grows a
 * SelectableList panel's clip height to show several rows. When the list reports a view update,
 * the label takes the chosen text and the panel shrinks back. OnSelectionMade is forwarded to
 * OnChoose. Initialize must run before any click, since it captures the panel's original clip
 * region and the row height.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.UtilityWidgetsUi
{
	public class ChooseWidgetController : MonoBehaviour
	{
		public Action<string> OnChoose;
		[SerializeField]
		private UILabel _label;
		[SerializeField]
		private UIWidget _button;
		[SerializeField]
		private SelectableList _selectableList;

		private UIPanel _uiPanelSelectableList;

		[SerializeField]
		private int _visibleItemsCount = 5;
		private Vector4 _originalViewSize;
		private float _maxPanelHeight;

		public void Initialize()
		{
			_label.text = "None";
			_selectableList.Items.Add("None");
			_uiPanelSelectableList = _selectableList.GetComponent<UIPanel>();
			SettingUpGrid();

			_selectableList.OnUpdateView += OnUpdateView;
			_selectableList.OnSelectionMade += OnSelectionMade;

			UIEventListener.Get(_button.gameObject).onClick += OnClick;

			// Captured after SettingUpGrid; OnUpdateView tweens back to this height.
			_originalViewSize = new Vector4(_uiPanelSelectableList.baseClipRegion.x, _uiPanelSelectableList.baseClipRegion.y,
				_uiPanelSelectableList.baseClipRegion.z, _uiPanelSelectableList.baseClipRegion.w);
		}

		public void SetItems(List<string> tempList)
		{
			_selectableList.Items.Clear();
			// Inserts "None" into the caller's own list. A list that already holds "None" gets it
			// twice, and AddItem logs and skips the duplicate.
			tempList.Insert(0, "None");
			_selectableList.Items = tempList;
		}

		/// <summary>
		/// Updates the shown choice without firing OnChoose; SelectItem fires it as well.
		/// </summary>
		public void ChooseAlreadySelectedItem(string item)
		{
			_selectableList.SetCurrentItem(item);
		}

		public void SelectItem(string item)
		{
			_selectableList.SelectItem(item);
		}

		private void OnClick(GameObject go)
		{
			DOTween.To(() => _uiPanelSelectableList.baseClipRegion.w, value =>
			{
				_uiPanelSelectableList.baseClipRegion = new Vector4(_originalViewSize.x, _originalViewSize.y, _originalViewSize.z, value);
			}, _maxPanelHeight, 0.2f).SetEase(Ease.InOutCubic).OnStart(() =>
			{
				_label.alpha = 0;
				_button.alpha = 0;
				_uiPanelSelectableList.alpha = 1;
			});
		}

		private void OnUpdateView(string choosedString)
		{
			_label.text = choosedString;

			DOTween.To(() => _uiPanelSelectableList.baseClipRegion.w, value =>
			{
				_uiPanelSelectableList.baseClipRegion = new Vector4(_originalViewSize.x, _originalViewSize.y, _originalViewSize.z, value);
			}, _originalViewSize.w, 0.2f).SetEase(Ease.InOutCubic).OnComplete(() =>
			{
				_label.alpha = 1;
				_button.alpha = 1;
				_uiPanelSelectableList.alpha = 0;
			}).SetDelay(0.1f);
		}

		private void OnSelectionMade(string choosedString)
		{
			if(OnChoose != null)
			{
				OnChoose(choosedString);
			}
		}

		private void SettingUpGrid()
		{
			var grid = _uiPanelSelectableList.GetComponentInChildren<UIGrid>();
			grid.cellWidth = _button.width;
			grid.cellHeight = _button.height;

			// Rows are the size of the closed button, so the open panel shows _visibleItemsCount
			// rows: 5 rows of a 40-pixel button give 200.
			_maxPanelHeight = _visibleItemsCount * _button.height;
		}

		void OnDestroy()
		{
			// Assigning null clears every handler on these delegates, not only this controller's.
			_selectableList.OnSelectionMade = null;
			_selectableList.OnUpdateView = null;
		}
	}
}
