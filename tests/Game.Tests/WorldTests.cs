using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GlobalWorldManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WorldTests
    {
        /// <summary>
        /// Runs frames until the loader is gone, so the world and the player's level are in.
        /// </summary>
        private static void RunUntilLoaded()
        {
            int frames = 0;
            while (GameObject.Find("LoadingBar") != null && frames++ < 300)
            {
                EngineHost.RunFrame();
            }
            Assert.Null(GameObject.Find("LoadingBar"));
        }

        [Fact]
        public void NewGame_PlayerStandsAtStartInDefaultHouseWith300()
        {
            GameBoot.NewSaveFolder();
            GameBoot.Start();
            RunUntilLoaded();

            var start = new JSONObject(ReferencesManager.Instance.GetReference(ReferencesNames.StartGameConfiguration))["player"]
                .GetVector3Field("position");
            var player = GlobalWorldController.Instance.EntityManager.PlayerController;
            var view = LevelManager.Instance.GameplayManager.Player.CachedTransform;
            Assert.Equal("default_player_house", player.CurrentLocation.Name);
            Assert.Equal("default_player_house", GlobalWorldController.Instance.GameLocationManager.CurrentLocation.Name);
            Assert.Equal(new Vector2(start.x, start.z), new Vector2(view.position.x, view.position.z));
            Assert.Equal(new Vector2(start.x, start.z), new Vector2(player.LocalPosition.x, player.LocalPosition.z));
            Assert.Equal(300, HardCurrency.Instance.GetTotalMoneyAmount());
            Assert.Equal("300", GameObject.Find("MoneyAmountLabel").GetComponent<UILabel>().text);
        }

        [Fact]
        public void Continue_BringsBackLocationPositionAndMoney()
        {
            GameBoot.NewSaveFolder();
            GameBoot.Start();
            RunUntilLoaded();
            var player = GlobalWorldController.Instance.EntityManager.PlayerController;
            LevelManager.Instance.GameplayManager.Player.CachedTransform.position = new Vector3(5f, 1f, -4f);
            EngineHost.RunFrame();
            var saved = player.LocalPosition;
            HardCurrency.Instance.WriteMoney(275, 25);
            EventBus.Instance.Publish(Topic.SaveGame, new BaseEventBusMessage(Topic.SaveGame, "SaveGameSync"));

            var before = GlobalWorldController.Instance;
            GameBoot.Start(0);
            while (ReferenceEquals(GlobalWorldController.Instance, before))
            {
                EngineHost.RunFrame();
            }
            player = GlobalWorldController.Instance.EntityManager.PlayerController;
            Assert.Equal("default_player_house", player.CurrentLocation.Name);
            Assert.Equal(saved, player.LocalPosition);
            Assert.Equal(275, HardCurrency.Instance.GetTotalMoneyAmount());
            RunUntilLoaded();
            Assert.Equal("275", GameObject.Find("MoneyAmountLabel").GetComponent<UILabel>().text);
        }
    }
}
