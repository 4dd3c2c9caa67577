using System;
using System.IO;
using System.Linq;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using GameLogicScripts.GameDataManagement;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using GameLogicScripts.GlobalWorldManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement.WorkQuestsManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Houses and jobs, driven from the PDA's Property and Work tabs. Each location scene gets the
    /// rooms its house or quest names, built around its respawn point by RoomBuilder.
    /// </summary>
    public class RealtyAndWorkTests
    {
        #region Boot and scenes

        private static string _saves;

        private static PlayerCurrentLocationManager Location => GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager;

        private static int Money => HardCurrency.Instance.GetTotalMoneyAmount();

        private static void Boot(bool newSaveFolder = true)
        {
            if (newSaveFolder)
            {
                _saves = Path.Combine(GameBoot.NewSaveFolder(), "saves");
            }
            GameBoot.Start(0);
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                if (scene.name == "PlayerHouse")
                    RoomBuilder.BuildRoom("living_room", new Vector3(0, 0, 1));
                else if (scene.name == "SuburbHouse")
                    RoomBuilder.BuildRoom("hall", new Vector3(-1, 0, -1));
                else if (scene.name == "OldFlat")
                {
                    RoomBuilder.BuildRoom("kitchen", new Vector3(-1, 0, 0));
                    RoomBuilder.BuildRoom("bedroom", new Vector3(3.5f, 0, 0));
                }
                else if (scene.name == "CarService")
                    RoomBuilder.BuildRoom("garage", new Vector3(2, 0, 2));
            };
            WaitForLevel();
        }

        /// <summary>Runs until the level is in and the loader is gone.</summary>
        private static void WaitForLevel()
        {
            for (int frame = 0; frame < 600 && !(LevelManager.Instance != null && LevelManager.Instance.IsOnLocation() && GameObject.Find("LoadingBar") == null); frame++)
                EngineHost.RunFrame();
            Assert.True(LevelManager.Instance.IsOnLocation());
            EngineHost.RunFrames(10);
        }

        #endregion

        #region Clicks

        /// <summary>A click, then time for a dialog to open or to play its closing animation.</summary>
        private static void Click(GameObject go)
        {
            Assert.NotNull(go);
            UICamera.Click(go);
            EngineHost.RunFrames(60);
        }

        private static void Click(string name) => Click(GameObject.Find(name));

        private static void OpenPda(string tabButton)
        {
            Click("PdaButton");
            Click(tabButton);
        }

        /// <summary>The list row whose label of that name reads text.</summary>
        private static GameObject Row(string labelName, string text)
        {
            return Object.FindObjectsOfType<UILabel>().Single(label => label.name == labelName && label.text == text).transform.parent.gameObject;
        }

        private static string Label(GameObject row, string labelName)
        {
            return row.GetComponentsInChildren<UILabel>().Single(label => label.name == labelName).text;
        }

        private static string Label(string name) => GameObject.Find(name).GetComponent<UILabel>().text;

        private static void BuySuburbHouse()
        {
            OpenPda("PropertyButton");
            Click(Row("HouseNameLabel", "Suburb house"));
            Click("BuyHouseButton");
        }

        #endregion

        [Fact]
        public void HouseList_ShowsNameStateAndPrice()
        {
            Boot();
            OpenPda("PropertyButton");
            Assert.Equal("You are in this house", Label(Row("HouseNameLabel", "Starter house"), "HousePriceLabel"));
            Assert.Equal("Buy for 5000$", Label(Row("HouseNameLabel", "Suburb house"), "HousePriceLabel"));
        }

        [Fact]
        public void BuyHouse_PaysThePriceAndOwnsIt_OrWarnsWhenMoneyIsShort()
        {
            Boot();
            var suburb = Location.PlayerRealtyController.GetAllHouses()[1];
            BuySuburbHouse();
            Assert.Equal("Not enough money.", Label("WarningText"));
            Assert.Equal(300, Money);
            Assert.False(suburb.IsPlayerOwner());
            Click("CancelButton");

            HardCurrency.Instance.WriteMoney(6000, 5700);
            Click(Row("HouseNameLabel", "Suburb house"));
            Click("BuyHouseButton");
            Assert.Equal(1000, Money);
            Assert.True(suburb.IsPlayerOwner());
            Assert.Equal("Your property", Label(Row("HouseNameLabel", "Suburb house"), "HousePriceLabel"));
            Assert.Equal("1000", Label("MoneyBalanceLabel"));

            // Left before the next autosave, the game is saved as it goes.
            EngineHost.Quit();
            Boot(false);
            Assert.True(Location.PlayerRealtyController.GetAllHouses()[1].IsPlayerOwner());
        }

        [Fact]
        public void GoToHouse_SwitchesTheLevelAndStandsThePlayerInThatHouse()
        {
            Boot();
            HardCurrency.Instance.WriteMoney(6000, 5700);
            BuySuburbHouse();
            Click(Row("HouseNameLabel", "Suburb house"));
            Click("GoToHouseOnSellButton");
            WaitForLevel();

            var suburb = Location.PlayerRealtyController.GetAllHouses()[1];
            Assert.Equal("SuburbHouse", SceneManager.GetActiveScene().name);
            Assert.Equal("suburb_house", GlobalWorldController.Instance.GetCurrentPlayerLocation().Name);
            Assert.Same(suburb, Location.PlayerRealtyController.GetCurrentPlayerHouse());
            var player = LevelManager.Instance.GameplayManager.Player;
            Assert.Equal(new Vector2(1, 1), new Vector2(player.CachedTransform.position.x, player.CachedTransform.position.z));
            Assert.Equal("hall", player.PlayerRoomController.CurrentRoomController.UniqueId);
        }

        [Fact]
        public void SellHouse_PaysItsCurrentPriceAndClearsItsLocation()
        {
            Boot();
            HardCurrency.Instance.WriteMoney(6000, 5700);
            BuySuburbHouse();
            Click(Row("HouseNameLabel", "Suburb house"));
            Click("GoToHouseOnSellButton");
            WaitForLevel();
            var suburb = Location.PlayerRealtyController.GetAllHouses()[1];
            // Cleaned after an autosave, the house is measured again as it is left.
            EventBus.Instance.Publish(Topic.SaveGame, new BaseEventBusMessage(Topic.SaveGame, "SaveGameSync"));
            int dirtyPrice = suburb.GetCurrentPriceForSale();
            foreach (var spot in Object.FindObjectsOfType<DirtySpotInteractive>())
                spot.FinishInteract();
            EngineHost.RunFrames(2);
            OpenPda("PropertyButton");
            Click(Row("HouseNameLabel", "Starter house"));
            Click("GoToHouseButton");
            WaitForLevel();
            var location = Path.Combine(_saves, "location_suburb_house.json");
            Assert.True(File.Exists(location));

            int price = suburb.GetCurrentPriceForSale();
            Assert.InRange(price, dirtyPrice + 1, 9000);
            OpenPda("PropertyButton");
            Click(Row("HouseNameLabel", "Suburb house"));
            Assert.Equal(price.ToString(), Label("SellHousePriceLabel").Trim('$'));
            Click("SellHouseButton");
            Assert.Equal(1000 + price, Money);
            Assert.False(suburb.IsPlayerOwner());
            Assert.False(File.Exists(location));
            Assert.Equal("Buy for 5000$", Label(Row("HouseNameLabel", "Suburb house"), "HousePriceLabel"));
        }

        [Fact]
        public void JobOffers_ListTheBatch_OrCountDownToTheNextOneEveryFourHours()
        {
            Boot();
            OpenPda("WorkButton");
            var offers = Location.PlayerWorkController.GetAvailableWorkLocations();
            Assert.NotEmpty(offers);
            Assert.InRange(offers.Sum(offer => ModelsData.QuestTemplates[offer.GetTemplate().WorkQuest].FullRewardPrice), 800, 2199);
            foreach (var offer in offers)
            {
                var row = Row("LocationNameLabel", Localization.Get(offer.GetTemplate().LocalizedName));
                Assert.Equal($"+{ModelsData.QuestTemplates[offer.GetTemplate().WorkQuest].FullRewardPrice}$", Label(row, "MaxRewardLabel"));
                Assert.Equal(offer.GetOwnerLocalizedName(), Label(row, "OwnerNameLabel"));
            }

            // A batch used up an hour ago: none left, the next comes in three hours.
            Directory.CreateDirectory(_saves = Path.Combine(GameBoot.NewSaveFolder(), "saves"));
            WriteWorkSave(DateTime.UtcNow.AddHours(-1));
            Boot(false);
            OpenPda("WorkButton");
            Assert.Empty(Location.PlayerWorkController.GetAvailableWorkLocations());
            Assert.Null(GameObject.Find("WorkQuestItemView(Clone)"));
            Assert.Matches(@"^02:59:\d\d$", Label("WorkCooldownLabel"));

            // Four hours on, a new batch.
            WriteWorkSave(DateTime.UtcNow.AddHours(-4).AddMinutes(-1));
            Boot(false);
            OpenPda("WorkButton");
            Assert.NotEmpty(Location.PlayerWorkController.GetAvailableWorkLocations());
            Assert.NotNull(GameObject.Find("WorkQuestItemView(Clone)"));
        }

        private static void WriteWorkSave(DateTime generated)
        {
            var work = "{\"last_work_generation_date\":" + generated.ToBinary() + "}";
            File.WriteAllText(Path.Combine(_saves, "common.json"), System.Text.Json.JsonSerializer.Serialize(new { work_controller = work }));
        }

        [Fact]
        public void TakeJob_ShowsTheQuest_RestoresItAfterARestart_AndLeavingPaysTheProgress()
        {
            Boot();
            OpenPda("WorkButton");
            var offer = Location.PlayerWorkController.GetAvailableWorkLocations()[0];
            Click(Row("LocationNameLabel", Localization.Get(offer.GetTemplate().LocalizedName)));
            Click("GoToWorkButton");
            WaitForLevel();

            Assert.Equal(offer.GetTemplate().GameLocationName, GlobalWorldController.Instance.GetCurrentPlayerLocation().Name);
            var quest = Location.PlayerQuestManager.CurrentQuest;
            Assert.Equal(offer.GetTemplate().WorkQuest, quest.QuestId);
            var rooms = quest.GetAllQuestRoomControllers();
            Assert.Equal($"0 / {rooms.Count}", Label("RoomsProgressLabel"));
            var widgets = GameObject.Find("RoomsTasks").GetComponentsInChildren<UILabel>(true);
            foreach (var questRoom in rooms)
            {
                Assert.Contains(widgets, label => label.name == "RoomNameLabel" && label.text == Localization.Get(questRoom.GetParentRoomName()));
                var room = LevelManager.Instance.GameplayManager.HouseManager.GetRoom(questRoom.GetParentRoomId());
                var garbage = questRoom.GetTaskByType(WorkQuestTaskType.RemoveGarbage);
                if (garbage != null)
                    Assert.Equal(room.GetGarbageCountInThisRoom(), garbage.StartTaskAmount);
            }
            foreach (var task in new[] { "Remove garbage", "Clean dirt", "Place" })
                Assert.Contains(widgets, label => label.name == "TaskNameLabel" && label.text.StartsWith(task));
            Assert.Contains(widgets, label => label.name == "TaskAmountLabel" && label.text == "0/1");
            // The player stands in the first room: its panel is open.
            Assert.Equal(Localization.Get(rooms[0].GetParentRoomName()), Label("RoomNameLabel"));

            // Nothing done yet: leaving would pay nothing.
            Click("LeaveWorkButton");
            Assert.EndsWith(" 0$", Label("WorkResultsLabel"));
            Click("LeavingWorkCloseButton");

            // Clean every room and finish every surface task; the items stay unplaced.
            foreach (var spot in Object.FindObjectsOfType<DirtySpotInteractive>())
                spot.FinishInteract();
            foreach (var garbage in Object.FindObjectsOfType<GarbageInteractive>())
                garbage.FinishInteract();
            foreach (var questRoom in rooms)
            {
                var task = questRoom.GetTaskByType(WorkQuestTaskType.ChangeRoomSurfaceItem);
                if (task == null)
                    continue;
                var room = LevelManager.Instance.GameplayManager.HouseManager.GetRoom(questRoom.GetParentRoomId());
                var surfaces = room.Walls.Select(wall => wall.InteractiveSurface).Concat(room.Floors.Select(floor => floor.InteractiveSurface))
                    .Where(surface => task.RequiredItem.SurfaceProperties.BuildingParts.Contains(surface.BuildingPart));
                foreach (var surface in surfaces.Take(task.StartTaskAmount))
                {
                    surface.StartInteract(1, 0, task.RequiredItem);
                    surface.FinishInteract();
                }
            }
            EngineHost.RunFrames(5);
            float progress = quest.GetTotalProgress();
            Assert.InRange(progress, 0.7f, 0.99f);
            var saved = quest.GetSerializedJson();

            // Save and restart mid-job.
            EventBus.Instance.Publish(Topic.SaveGame, new BaseEventBusMessage(Topic.SaveGame, "SaveGameSync"));
            Boot(false);
            quest = Location.PlayerQuestManager.CurrentQuest;
            Assert.Equal(saved, quest.GetSerializedJson());
            Assert.Equal(progress, quest.GetTotalProgress());

            int reward = Mathf.FloorToInt(quest.QuestTemplate.FullRewardPrice * (0.6f + 0.4f * Mathf.Pow((progress - 0.7f) / 0.3f, 3)));
            Click("LeaveWorkButton");
            Assert.EndsWith($" {reward}$", Label("WorkResultsLabel"));
            Click("LeaveWorkConfirmButton");
            WaitForLevel();
            Assert.Equal(300 + reward, Money);
            Assert.Equal("default_player_house", GlobalWorldController.Instance.GetCurrentPlayerLocation().Name);
            Assert.Null(Location.PlayerQuestManager.CurrentQuest);
            Assert.Null(Location.PlayerWorkController.GetCurrentWorkLocation());
            Assert.DoesNotContain(Location.PlayerWorkController.GetAvailableWorkLocations(), left => left.GetTemplate() == offer.GetTemplate());
        }
    }
}
