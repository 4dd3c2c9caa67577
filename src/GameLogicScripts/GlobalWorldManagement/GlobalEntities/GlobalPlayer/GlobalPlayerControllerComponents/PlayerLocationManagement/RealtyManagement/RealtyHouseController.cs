/*
 * Wraps one house template with the player's ownership of it and its live info data, and lets the
 * player buy, sell or enter the house. Its sale price comes from the currently loaded level.
 * Comfort from placed items and room surfaces, minus a penalty for remaining dirt and garbage
 * measured against the house's first-visit baseline, is mapped into the template's price range and
 * added to the total cost of placed items. Purchases and sales go through HardCurrency, flag the
 * player's PlayerRealtyController as dirty and log analytics events.
 */
using System.Collections.Generic;
using CoreScripts;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using Firebase.Analytics;
using GameLogicScripts.GameDataManagement.TemplateSystem;
using GameLogicScripts.GlobalWorldManagement.LevelManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.RealtyManagement
{
    public class RealtyHouseController
    {
        private PlayerRealtyController _realtyController;
        private RealtyHouseTemplate _realtyHouseTemplate;
        public RealtyHouseInfoData RealtyHouseInfoData;
        private bool _playerIsOwner;
        private bool _playerCanSellIt;

        /// <summary>
        /// Scale of the dirt-and-garbage penalty: a coefficient of 1 lowers comfort by 100, and 0.5
        /// lowers it by 50.
        /// </summary>
        private const float MaxDirtDiscomfort = -100;

        /// <summary>
        /// Restores a house from save data; the sell flag still comes from the template, not the
        /// save.
        /// </summary>
        public RealtyHouseController(HouseSaveModel saveModel, PlayerRealtyController realtyController)
        {
            _realtyController = realtyController;

            _realtyHouseTemplate = saveModel.RealtyHouseData;

            RealtyHouseInfoData = new RealtyHouseInfoData(saveModel.InfoDataSaveModel);

            _playerIsOwner = saveModel.PlayerIsOwner;
            _playerCanSellIt = _realtyHouseTemplate.PlayerCanSellIt;
        }

        /// <summary>
        /// Builds a house with template defaults: info data reset to the minimum price and marked
        /// new, with ownership taken from PlayerIsOwnerByDefault.
        /// </summary>
        public RealtyHouseController(RealtyHouseTemplate realtyHouseTemplate, PlayerRealtyController realtyController)
        {
            _realtyController = realtyController;
            _realtyHouseTemplate = realtyHouseTemplate;
            RealtyHouseInfoData = new RealtyHouseInfoData();
            RealtyHouseInfoData.ResetData(realtyHouseTemplate);

            _playerIsOwner = realtyHouseTemplate.PlayerIsOwnerByDefault;
            _playerCanSellIt = _realtyHouseTemplate.PlayerCanSellIt;
        }

        public RealtyHouseTemplate GetTemplate()
        {
            return _realtyHouseTemplate;
        }

        public bool IsPlayerInside()
        {
            return _realtyController.IsPlayerInside(this);
        }

        public bool IsPlayerOwner()
        {
            return _playerIsOwner;
        }

        public bool IsPlayerCanSellIt()
        {
            return _playerCanSellIt;
        }

        public bool BuyHouse()
        {
            if (IsPlayerOwner())
            {
                return false;
            }

            // Already owned houses are rejected above; a failed payment leaves ownership unchanged
            // and returns false.
            if (HardCurrency.Instance.PayPrice(_realtyHouseTemplate.StartPrice, true))
            {
                _playerIsOwner = true;
                _realtyController.SetDirty(true);
                FirebaseAnalytics.LogEvent("BuyHouse", new Parameter("house_name", _realtyHouseTemplate.Names[0]));
                return true;
            }
            return false;
        }

        public bool SellHouse()
        {
            if (!IsPlayerOwner())
            {
                return false;
            }
            // The sale returns the last computed CurrentCost, which is refreshed only while the
            // player is inside or when level data is applied.
            int returnPrice = GetCurrentPriceForSale();

            int playerMoney = HardCurrency.Instance.GetMoneyAmount();
            playerMoney += returnPrice;
            // Passes the new balance and the gained amount; for example, 5000 held plus a 2451
            // sale writes 7451 with 2451.
            HardCurrency.Instance.WriteMoney(playerMoney, returnPrice);
            _playerIsOwner = false;
            
            // Resetting marks the house new again, so its dirt and garbage baseline is taken again
            // on the next visit.
            RealtyHouseInfoData.ResetData(_realtyHouseTemplate);
            
            //Clear all saving data from house
            GlobalWorldController.Instance.GameLocationManager.ClearLocationSaveData(_realtyHouseTemplate.GameLocationName);

            // The player's realty controller is reached through the global world controller and
            // flagged dirty, and then a SaveGame message is published on the event bus.
            GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerRealtyController.SetDirty(true);

            (CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController.EventBus.Instance).Publish(CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController.Topic.SaveGame,
                new CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController.BaseEventBusMessage(CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController.Topic.SaveGame, "SaveGameSync", null));

            FirebaseAnalytics.LogEvent("SellHouse", new Parameter("house_name", _realtyHouseTemplate.Names[0]));
            
            return true;
        }

        public int GetCurrentPriceForSale()
        {
            return RealtyHouseInfoData.CurrentCost;
        }

        public HouseSaveModel GetSaveModel()
        {
            var houseSaveModel = new HouseSaveModel();

            // Only the house the player is in can be priced from the loaded level, so only it
            // refreshes its cost before saving.
            if (_realtyController.IsPlayerInside(this))
            {
                UpdateCurrentCost();
            }

            houseSaveModel.PlayerIsOwner = _playerIsOwner;
            houseSaveModel.RealtyHouseData = _realtyHouseTemplate;
            houseSaveModel.InfoDataSaveModel = RealtyHouseInfoData.GetSaveModel();

            return houseSaveModel;
        }

        public void GoToHouse()
        {
            _realtyController.GoToHouse(this);
        }

        public void UpdateDataFromLevel(List<RoomController> houseRooms)
        {
            // On the first visit, the dirt and garbage counts across all rooms become the baseline
            // that later counts are compared against.
            if (RealtyHouseInfoData.IsNewHouse)
            {
                var startDirtCount = 0;
                var startGarbageCount = 0;

                foreach (var roomController in houseRooms)
                {
                    startDirtCount += roomController.GetDirtySpotsCountInThisRoom();
                    startGarbageCount += roomController.GetGarbageCountInThisRoom();
                }

                RealtyHouseInfoData.StartDirtCount = startDirtCount;
                RealtyHouseInfoData.StartGarbageCount = startGarbageCount;
                RealtyHouseInfoData.IsNewHouse = false;
            }

            // Runs on every visit, including the first, so the price reflects the baseline just
            // taken.
            UpdateCurrentCost();
        }

        private void UpdateCurrentCost()
        {
            var gameplayManager = LevelManager.Instance.GameplayManager;

            var houseRooms = gameplayManager.HouseManager.GetAllRooms();

            var finalDirtCount = 0;
            var finalGarbageCount = 0;

            var surfaceItemsComfort = 0f;

            var furnitureItemsComfort = 0f;
            var itemsCost = 0;

            // All five managers add into the same two ref accumulators, so both must start at
            // zero.
            gameplayManager.FurnitureItemsManager.GetItemsComfortCoefficientAndTotalCost(ref furnitureItemsComfort,
                ref itemsCost);
            gameplayManager.WallFurnitureItemsManager.GetItemsComfortCoefficientAndTotalCost(ref furnitureItemsComfort,
                ref itemsCost);
            gameplayManager.CeilingItemsManager.GetItemsComfortCoefficientAndTotalCost(ref furnitureItemsComfort,
                ref itemsCost);
            gameplayManager.SurfacePlacingItemsManager.GetItemsComfortCoefficientAndTotalCost(ref furnitureItemsComfort,
                ref itemsCost);
            gameplayManager.InteriorPlacerItemsManager.GetItemsComfortCoefficientAndTotalCost(ref furnitureItemsComfort,
                ref itemsCost);

            foreach (var roomController in houseRooms)
            {
                finalDirtCount += roomController.GetDirtySpotsCountInThisRoom();
                finalGarbageCount += roomController.GetGarbageCountInThisRoom();

                surfaceItemsComfort += roomController.GetSurfaceItemsComfort();
            }

            // Surface comfort is averaged per room; a level without rooms adds none.
            surfaceItemsComfort /= Mathf.Max(1, houseRooms.Count);

            var dirtAndGarbageCoefficient =
                RealtyHouseInfoData.GetDirtAndGarbageCoefficient(finalDirtCount, finalGarbageCount);

            // Example: a coefficient of 0.5, surface comfort 10 and furniture comfort 30 give 0.5
            // × -100 + 10 + 30 = -10.
            var totalComfort = dirtAndGarbageCoefficient * MaxDirtDiscomfort + surfaceItemsComfort + furnitureItemsComfort;

            totalComfort = Mathf.Clamp(totalComfort, _realtyHouseTemplate.MinComfortCoefficient, _realtyHouseTemplate.MaxComfortCoefficient);

            //Here we get the ratio of where the comfort coefficient lies in its range, then map it into the price range

            var coefficientAddon = Mathf.Abs(_realtyHouseTemplate.MinComfortCoefficient);

            // With MinComfortCoefficient -50 and MaxComfortCoefficient 150, comfort -10 gives (50
            // - 10) / 200 = 0.2, so a 1000 to 3000 price range yields 1400; Mathf.Lerp clamps the
            // fraction to 0..1.
            var priceCoefficient =
                Mathf.Lerp(_realtyHouseTemplate.PriceRange.Min, _realtyHouseTemplate.PriceRange.Max,
                    (coefficientAddon + totalComfort) / (Mathf.Abs(_realtyHouseTemplate.MinComfortCoefficient) +
                                                         Mathf.Abs(_realtyHouseTemplate.MaxComfortCoefficient)));

            // Rounds the house price up before adding item cost: 1400.2 becomes 1401, and 450 in
            // items gives 1851; HousePrice and ItemsPrice keep the two parts separately.
            RealtyHouseInfoData.CurrentCost = Mathf.CeilToInt(priceCoefficient) + itemsCost;

            RealtyHouseInfoData.TotalComfort = totalComfort;
            RealtyHouseInfoData.HousePrice = Mathf.CeilToInt(priceCoefficient);
            RealtyHouseInfoData.ItemsPrice = itemsCost;
        }
    }
}
