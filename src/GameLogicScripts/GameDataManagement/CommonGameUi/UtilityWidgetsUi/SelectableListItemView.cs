/*
 * One row of a SelectableList: shows a label and swaps between selected and unselected child
 * objects. A click reports the label text to ParentList, which also unselects the previously
 * picked row.
 */
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.UtilityWidgetsUi
{
	[RequireComponent(typeof(UIWidget))]
	public class SelectableListItemView : MonoBehaviour
	{
		public bool Selected;
		public UILabel Label;
		public GameObject SelectedState;
		public GameObject UnSelectedState;

		public SelectableList ParentList;
		
		void Start()
		{
			UIEventListener.Get(gameObject).onClick += OnClicked;
		}

		private void OnClicked(GameObject go)
		{
			Select();
		}

		public void Select()
		{
			// Set before calling the list, so SetCurrentItem sees this row as already selected and
			// leaves it alone.
			Selected = true;
			ParentList.SelectItem(Label.text);
			UpdateState();
		}

		public void Unselect()
		{
			Selected = false;
			UpdateState();
		}

		public void SetText(string text)
		{
			Label.text = text;
		}
		
		public string GetText(string text)
		{
			return Label.text;
		}

		public void UpdateState()
		{
			if (Selected)
			{
				SelectedState.SetActive(true);
				UnSelectedState.SetActive(false);
			}
			else
			{
				SelectedState.SetActive(false);
				UnSelectedState.SetActive(true);
			}
		}
	}
}
