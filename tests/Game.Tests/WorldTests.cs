/*
 * Integration tests run a new game and a continued one through the real loading path, stepped
 * frame by frame by EngineHost. StartWithFloors boots the game and hooks scene loading so that
 * each loaded scene gets a floor collider. RunUntilLoaded then steps frames until the LoadingBar
 * object is gone. The new-game test compares the player to the start configuration and checks 300
 * in both the currency and the HUD label. The continue test saves a moved player and 275 money,
 * restarts, and checks both before and after loading finishes.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GlobalWorldManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class WorldTests
    {
        /// <summary>
        /// A start where each location scene that loads holds a floor at height 0, as the
        /// location's scene would (scene content is not written, so a loaded scene is empty).
        /// </summary>
        private static void StartWithFloors()
        {
            GameBoot.Start(0);
            // The handler is added after GameBoot.Start(0) and is not removed here, so it also
            // fires for scenes loaded after a later restart within the same test.
            SceneManager.sceneLoaded += (scene, mode) =>
            {
                var floor = new GameObject("Floor");
                // A 100 x 0.2 x 100 box centred at y = -0.1 has its top face at exactly y = 0.
                floor.AddComponent<BoxCollider>().size = new Vector3(100f, 0.2f, 100f);
                floor.transform.position = new Vector3(0f, -0.1f, 0f);
            };
        }

        /// <summary>
        /// Runs frames until the loader is gone, so the world and the player's level are in.
        /// </summary>
        private static void RunUntilLoaded()
        {
            int frames = 0;
            // Stops after 300 frames, so a loader that never finishes fails the assert below
            // instead of hanging the test.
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
            StartWithFloors();
            RunUntilLoaded();
            EngineHost.RunFrames(30);

            // The expected point is the "position" field under "player" in the
            // StartGameConfiguration reference, parsed as JSON.
            var start = new JSONObject(ReferencesManager.Instance.GetReference(ReferencesNames.StartGameConfiguration))["player"]
                .GetVector3Field("position");
            var player = GlobalWorldController.Instance.EntityManager.PlayerController;
            Assert.Equal("default_player_house", player.CurrentLocation.Name);
            Assert.Equal("default_player_house", GlobalWorldController.Instance.GameLocationManager.CurrentLocation.Name);
            // Both the scene object's transform and the controller's LocalPosition must equal the
            // start point.
            Assert.Equal(start, LevelManager.Instance.GameplayManager.Player.CachedTransform.position);
            Assert.Equal(start, player.LocalPosition);
            Assert.Equal(300, HardCurrency.Instance.GetTotalMoneyAmount());
            Assert.Equal("300", GameObject.Find("MoneyAmountLabel").GetComponent<UILabel>().text);
        }

        /// <summary>
        /// The saved pose is the player's until their level is in; the level then places them at
        /// the location's respawn point.
        /// </summary>
        [Fact]
        public void Continue_BringsBackLocationPositionAndMoney()
        {
            GameBoot.NewSaveFolder();
            StartWithFloors();
            RunUntilLoaded();
            var player = GlobalWorldController.Instance.EntityManager.PlayerController;
            LevelManager.Instance.GameplayManager.Player.CachedTransform.position = new Vector3(5f, 1f, -4f);
            // One frame is enough for the moved transform to reach the controller's LocalPosition.
            EngineHost.RunFrame();
            Assert.Equal(new Vector3(5f, 1f, -4f), player.LocalPosition);
            HardCurrency.Instance.WriteMoney(275, 25);
            // "SaveGameSync" is published so that the moved pose and 275 are written before the
            // restart reads them back.
            EventBus.Instance.Publish(Topic.SaveGame, new BaseEventBusMessage(Topic.SaveGame, "SaveGameSync"));

            var before = GlobalWorldController.Instance;
            StartWithFloors();
            // The loop waits for a new GlobalWorldController instance rather than for the loader
            // to vanish, so the saved pose is checked before the level is in and moves the player.
            while (ReferenceEquals(GlobalWorldController.Instance, before))
            {
                EngineHost.RunFrame();
            }
            player = GlobalWorldController.Instance.EntityManager.PlayerController;
            Assert.Equal("default_player_house", player.CurrentLocation.Name);
            Assert.Equal(new Vector3(5f, 1f, -4f), player.LocalPosition);
            Assert.Equal(275, HardCurrency.Instance.GetTotalMoneyAmount());

            // Once loading finishes, only the location and the HUD label are checked; the position
            // is not checked again.
            RunUntilLoaded();
            Assert.Equal("default_player_house", GlobalWorldController.Instance.GameLocationManager.CurrentLocation.Name);
            Assert.Equal("275", GameObject.Find("MoneyAmountLabel").GetComponent<UILabel>().text);
        }
    }
}
