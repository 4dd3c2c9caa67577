/*
 * Shows the comfort, house price and item price of the house the player is currently inside, each
 * next to its allowed range from the house template. Values are read once on initialize and again
 * each time the refresh button is clicked; nothing updates them in between.
 */
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.RealtyManagement;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
    public class UiPlayerRealtyInfo : UiBaseWidgetView
    {
        #region Serialize Fields
        [SerializeField]
        private UILabel _currentComfortLabel;
        [SerializeField]
        private UILabel _currentHousePriceLabel;
        [SerializeField]
        private UILabel _currentItemsPriceLabel;
        [SerializeField]
        private GameObject _refreshValuesButton;
        #endregion Serialize Fields

        private PlayerRealtyController _realtyController;

        protected override void OnInitialize()
        {
            // Cached once, so the realty controller must already exist on the player's location
            // manager when this widget initializes.
            _realtyController = GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerRealtyController;

            UIEventListener.Get(_refreshValuesButton).onClick += OnRefreshClicked;

            UpdateView();
        }

        private void UpdateView()
        {
            RealtyHouseController realtyHouse = _realtyController.GetCurrentPlayerHouse();

            // All three conditions must hold. Otherwise the labels keep whatever text they last
            // had, which is their initial text if no refresh has succeeded yet.
            if (LevelManager.Instance.IsOnLocation() && realtyHouse != null && realtyHouse.IsPlayerInside())
            {
                // Recomputes the house data from the level's current rooms before reading it, so
                // the labels reflect room changes since the last refresh.
                realtyHouse.UpdateDataFromLevel(LevelManager.Instance.GameplayManager.HouseManager.GetAllRooms());

                // For example, comfort 1.234 with range 0.5 to 2 shows "Comfort = 1.23 [0.50 ;
                // 2.00]". The price labels use default number formatting.
                _currentComfortLabel.text = string.Format("Comfort = {0:0.00} [{1:0.00} ; {2:0.00}]", realtyHouse.RealtyHouseInfoData.TotalComfort,
                    realtyHouse.GetTemplate().MinComfortCoefficient, realtyHouse.GetTemplate().MaxComfortCoefficient);
                _currentHousePriceLabel.text = string.Format("HousePrice = {0} [{1} ; {2}]", realtyHouse.RealtyHouseInfoData.HousePrice,
                    realtyHouse.GetTemplate().PriceRange.Min, realtyHouse.GetTemplate().PriceRange.Max);
                _currentItemsPriceLabel.text = "ItemsPrice = " + realtyHouse.RealtyHouseInfoData.ItemsPrice;
            }
        }

        private void OnRefreshClicked(GameObject go)
        {
            UpdateView();
        }
    }
}
