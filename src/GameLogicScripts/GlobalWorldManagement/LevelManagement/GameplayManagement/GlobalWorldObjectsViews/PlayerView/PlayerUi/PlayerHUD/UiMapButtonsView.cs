/*
 * Shows a map button only in boat mode and publishes "MapButtonClicked" when it is clicked. The
 * click is hooked through UIEventListener on the raw GameObject rather than through a button
 * controller.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
	using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.UiEvents;
	using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
	using UnityEngine;

	public class UiMapButtonsView: UiBaseWidgetView
	{
		public GameObject InBoatMapButton;

		protected override void OnInitialize()
		{
			UIEventListener.Get(InBoatMapButton).onClick += OnMapButtonClicked;
		}

		void OnMapButtonClicked(GameObject go)
		{
			UiEventsBroadcaster.Instance.Publish(UiEventType.UiButtonClicked, new UiEventBase(UiEventType.UiButtonClicked, "MapButtonClicked"));
		}

		/// <summary>
		/// Turns the button's GameObject on in boat mode and off otherwise.
		/// </summary>
		public void SetMode(bool inBoatMode)
		{
			InBoatMapButton.SetActive(inBoatMode);
		}
	}
}
