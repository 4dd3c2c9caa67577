/*
 * Drives the HUD and the PDA through button clicks on a freshly booted game that starts with 300
 * money. The tabs, the items shop, the in-app shop, the settings and the tutorial dialog are each
 * covered. BootAndOpenPda waits for the HUD's PdaButton and opens the PDA. Click runs frames after
 * each click so the UI can settle. Shop items go into hands and are paid for only on use. In-app
 * money arrives only through a completed store purchase. Settings persist to PlayerPrefs on Apply.
 */
using System.Linq;
using CoreScripts;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement.ShopUi;
using CoreScripts.DisplayManagement;
using GameLogicScripts.GameDataManagement.CommonGameUi;
using GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi;
using GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi.RealtyUi;
using GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi.WorkUi;
using GameLogicScripts.GlobalWorldManagement.LevelManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.FurnitureItems;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class PdaTests
    {
        private class SaveListener : ISubscriber
        {
            /// <summary>
            /// Only the name of the last message is kept.
            /// </summary>
            public string Received;
            public void ReceiveMessage(BaseEventBusMessage baseMessage) => Received = baseMessage.MessageName;
        }

        /// <summary>
        /// Boots on a fresh save, waits for the HUD and opens the PDA from its button.
        /// </summary>
        private static UiPlayerPdaPanel BootAndOpenPda()
        {
            GameBoot.NewSaveFolder();
            GameBoot.Start();
            WaitForHud();
            Click("PdaButton", 3);
            return Object.FindObjectOfType<UiPlayerPdaPanel>();
        }

        private static void WaitForHud()
        {
            // Waits up to 600 frames for the HUD. If the button never appears, the caller's later
            // lookups find nothing.
            for (int i = 0; i < 600 && GameObject.Find("PdaButton") == null; i++)
                EngineHost.RunFrame();
        }

        private static void Click(string name, int frames = 10)
        {
            UICamera.Click(GameObject.Find(name));
            EngineHost.RunFrames(frames);
        }

        private static string Text(string name) => GameObject.Find(name).GetComponent<UILabel>().text;

        [Fact]
        public void OpenPda_SwitchEachTab_CloseBackToHud()
        {
            var pda = BootAndOpenPda();
            Assert.True(pda.IsShowing);
            Assert.NotNull(Object.FindObjectOfType<UiItemsShopView>());
            // A new game starts with 300 money.
            Assert.Equal("300", Text("MoneyBalanceLabel"));

            Click("InappShopButton");
            Assert.NotNull(Object.FindObjectOfType<UiInappShopView>());
            Assert.Null(Object.FindObjectOfType<UiItemsShopView>());
            Click("SettingsButton");
            Assert.NotNull(Object.FindObjectOfType<UiSettingsView>());
            Click("PropertyButton");
            Assert.NotNull(Object.FindObjectOfType<UiRealtyView>());
            Assert.Contains("Buy for 5000$", Object.FindObjectsOfType<UILabel>().Select(l => l.text));
            Click("WorkButton");
            Assert.NotNull(Object.FindObjectOfType<UiWorkLocationsView>());
            Assert.Contains(Object.FindObjectsOfType<UILabel>(), l => l.name == "MaxRewardLabel" && l.text.StartsWith("+"));
            Click("ItemsShopButton");
            Assert.NotNull(Object.FindObjectOfType<UiItemsShopView>());

            Click("ClosePdaButton");
            Assert.False(pda.IsShowing);
            Assert.Null(GameObject.Find("ClosePdaButton"));
            Assert.NotNull(GameObject.Find("PdaButton"));
        }

        [Fact]
        public void ItemsShop_PickItem_TemplateInHands_PaidOnlyWhenPlaced()
        {
            var pda = BootAndOpenPda();
            Click("RoomFurnitureCategoryButton", 2);
            var slots = Object.FindObjectsOfType<ShopSlotView>();
            // The furniture category lists these three items, in the order FindObjectsOfType
            // returns the slots.
            Assert.Equal(new[] { "sofa_1", "bed_1", "armchair_1" }, slots.Select(s => s.SlotItem.Names[0]));

            UICamera.Click(slots[2].gameObject);
            EngineHost.RunFrames(5);
            Assert.False(pda.IsShowing);
            var template = Object.FindObjectOfType<FurnitureItemTemplateController>();
            Assert.StartsWith("Armchair1Template", template.name);
            // Taking an item from the shop charges nothing yet.
            Assert.Equal(300, HardCurrency.Instance.GetTotalMoneyAmount());

            // A floor under the player, who looks down at it: the template can be placed there.
            var player = LevelManager.Instance.GameplayManager.Player;
            var floor = new GameObject("Floor");
            // A 20 by 20 floor 1.3 below the player. With a look 45 degrees down, the aim ray
            // lands on it.
            floor.transform.position = player.transform.position + Vector3.down * 1.3f;
            floor.AddComponent<BoxCollider>().size = new Vector3(20f, 0.2f, 20f);
            floor.AddComponent<FloorController>();
            player.PlayerMovementController.RotationVertical = -45f;
            EngineHost.RunFrames(10);
            Assert.Equal(300, HardCurrency.Instance.GetTotalMoneyAmount());

            // Using places the armchair and charges its price, 300 - 150 = 150.
            Click("UseButton", 5);
            Assert.Equal(150, HardCurrency.Instance.GetTotalMoneyAmount());
            Assert.Single(Object.FindObjectsOfType<FurnitureItemPlacedController>());

            // A tool comes into hands from the shop the same way.
            Click("PdaButton", 3);
            Click("OtherCategoryButton", 2);
            UICamera.Click(Object.FindObjectsOfType<ShopSlotView>().Single(s => s.NameLabel.text == "VACUUM CLEANER").gameObject);
            EngineHost.RunFrames(5);
            Assert.NotNull(Object.FindObjectOfType<VacuumCleanerToolController>());
        }

        [Fact]
        public void InappShop_ListsThePacks_TheUnpaidBuyFails_ACompletedPurchaseAddsMoney()
        {
            BootAndOpenPda();
            Click("InappShopButton");
            string[] Labels(string name) => Object.FindObjectsOfType<UILabel>().Where(l => l.name == name).Select(l => l.text).ToArray();
            Assert.Equal(new[] { "1000", "6000", "15000" }, Labels("AmountLabel"));
            Assert.Equal(new[] { "$0.99 USD", "$4.99 USD", "$9.99 USD" }, Labels("BuyButtonLabel"));

            // The store takes no payment: the buy button buys nothing.
            UICamera.Click(GameObject.Find("slot_0").transform.Find("BuyButton").gameObject);
            EngineHost.RunFrames(2);
            Assert.Equal(300, HardCurrency.Instance.GetTotalMoneyAmount());

            // A completed purchase of the first pack adds its 1000, so 300 becomes 1300. The
            // balance label and the shop's amount label both update.
            StandInStore.CompletePurchase("money_pack_1");
            EngineHost.RunFrames(2);
            Assert.Equal(1300, HardCurrency.Instance.GetTotalMoneyAmount());
            Assert.Equal("1300", Text("MoneyBalanceLabel"));
            Assert.Equal("1300", Text("MoneyAmountLabel"));
        }

        [Fact]
        public void Settings_TogglesRelabel_ApplySaves_SaveAndExit_LanguageCycles()
        {
            BootAndOpenPda();
            var player = LevelManager.Instance.GameplayManager.Player;
            // The saved settings (a new game's preset here) are applied as the level comes in.
            Assert.Equal(GameManager.Instance.DataManager.ResourcesManager.SettingsManager.CurrentPreset.ControlSensivity, player.PlayerMovementController.SensivityMult);
            Click("SettingsButton");
            Assert.Equal("Music:On", Text("MusicButtonLabel"));
            Click("MusicButton", 1);
            Assert.Equal("Music:Off", Text("MusicButtonLabel"));
            Assert.Equal("FPS limit:30", Text("FpsLimitButtonLabel"));
            Click("FpsLimitButton", 1);
            Assert.Equal("FPS limit:60", Text("FpsLimitButtonLabel"));
            Assert.Equal("Texture quality:High", Text("TextureResButtonLabel"));
            Click("TextureResButton", 1);
            Assert.Equal("Texture quality:Medium", Text("TextureResButtonLabel"));
            // Sensitivity has no label to check, so its new value is read from the saved settings
            // below.
            Click("SensitivityButton", 1);

            Click("ApplyButton", 2);
            var saved = new JSONObject(PlayerPrefs.GetString("SavedGameSettings"));
            Assert.True(saved["mute_music"].b);
            // Texture resolution 1 is saved after switching from High to Medium.
            Assert.Equal(1, (int) saved["graphics_settings"]["texture_resolution"].n);
            Assert.Equal(60, Application.targetFrameRate);
            var sensitivity = saved["control_sensivity"].n;
            // Apply pushes the saved sensitivity onto the player at once.
            Assert.Equal(sensitivity, player.PlayerMovementController.SensivityMult, 3);

            var listener = new SaveListener();
            EventBus.Instance.Subscribe(Topic.SaveGame, listener);
            Click("SaveAndExitButton", 1);
            Assert.Equal("SaveGameSync", listener.Received);

            var names = new System.Collections.Generic.List<string>();
            // Thirteen clicks visit 13 distinct languages and end on English again, so the cycle
            // holds 13 and starts from English.
            for (int i = 0; i < 13; i++)
            {
                Click("NextLanguageButton", 1);
                names.Add(Text("LanguageLabel"));
            }
            Assert.Equal(13, names.Distinct().Count());
            Assert.Equal("English", names[12]);

            Click("NextLanguageButton", 1);
            // The next language shows on the Apply label before it is applied.
            Assert.Equal("ПРИМЕНИТЬ НАСТРОЙКИ", Text("ApplyButtonLabel"));
            Click("ApplyButton");
            Assert.Equal("Russian", Localization.language);
            // After applying, the settings view stays open, and the music label, still Off, shows
            // in the new language.
            Assert.NotNull(Object.FindObjectOfType<UiSettingsView>());
            Assert.Equal("Музыка:Выкл", Text("MusicButtonLabel"));
        }

        [Fact]
        public void Help_TutorialDialogCountsDown_ThenClosesOnClick()
        {
            GameBoot.NewSaveFolder();
            GameBoot.Start();
            WaitForHud();
            Click("HelpButton", 2);
            // Opened from the Help button, the dialog shows plain OK and closes on the first
            // click.
            Assert.Equal("OK", Text("TutorialCloseLabel"));
            Click("TutorialCloseButton", 30);
            Assert.Null(GameObject.Find("TutorialCloseButton"));

            // Opened with its own timer, the dialog counts down before a click can close it.
            DisplayManager.Instance.ShowDialogView("TutorialDialogView", null);
            EngineHost.RunFrames(1);
            Assert.Equal("OK 5 sec.", Text("TutorialCloseLabel"));
            Click("TutorialCloseButton", 30);
            // A click during the countdown does not close the dialog, which still shows the count.
            Assert.Equal("OK 4 sec.", Text("TutorialCloseLabel"));
            EngineHost.RunFrames(120);
            Assert.Equal("OK", Text("TutorialCloseLabel"));
            // Once the label is back to plain OK, a click closes the dialog.
            Click("TutorialCloseButton", 30);
            Assert.Null(GameObject.Find("TutorialCloseButton"));
        }
    }
}
