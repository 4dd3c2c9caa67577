/*
 * Builds the PDA realty list when the widget initializes. It takes the player's realty controller
 * from the global world controller and wraps all of its houses in a UiRealtyItemsListAdapter. It
 * initializes the serialized scroll wrapper and then hands it that adapter.
 */
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using GameLogicScripts.GlobalWorldManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.RealtyManagement;
using ThirdParty.EndlessScroll;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi.RealtyUi
{
    public class UiRealtyView : UiBaseWidgetView
    {
        [SerializeField] private EndlessScrollListWrapper _scrollListWrapper;

        private UiRealtyItemsListAdapter _itemsListAdapter;
        private PlayerRealtyController _realtyController;

        protected override void OnInitialize()
        {
            _realtyController = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.
                PlayerRealtyController;
            // The house list is read once here, so the adapter shows the houses present at
            // initialization.
            _itemsListAdapter = new UiRealtyItemsListAdapter(_realtyController.GetAllHouses());
            // The wrapper is initialized before it receives the adapter.
            _scrollListWrapper.Initialize();
            _scrollListWrapper.SetAdapter(_itemsListAdapter);
        }
    }
}
