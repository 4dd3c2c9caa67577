using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DataManagement.SaveLoadManagement;
using CoreScripts.DataManagement.SaveLoadManagement.SaveSystem;
using GameLogicScripts.GameDataManagement.CommonGameUi;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CoreServicesTests
    {
        private class Listener : ISubscriber
        {
            public readonly List<BaseEventBusMessage> Messages = new List<BaseEventBusMessage>();

            public void ReceiveMessage(BaseEventBusMessage baseMessage)
            {
                Messages.Add(baseMessage);
            }
        }

        private class Component : ISavingCommonGameComponent, ISavingGameLocationComponent
        {
            public string Data;
            public bool Dirty = true;

            public string GetComponentName() => "probe";
            public string GetSaveData() => Data;
            public bool IsDirty() => Dirty;
            public void SetDirty(bool isDirty) => Dirty = isDirty;
        }

        [Fact]
        public void MoneyPersistence_BalanceChangesArePublishedSavedAndReadBack()
        {
            GameBoot.NewSaveFolder();
            var money = GameBoot.Start(200).DataManager.ShopManager.HardCurrency;
            var listener = new Listener();
            EventBus.Instance.Subscribe(Topic.MoneyEvents, listener);
            int start = money.GetMoneyAmount();

            money.WriteMoney(start + 800, 800);
            Assert.True(money.PayPrice(100));
            Assert.Equal(start + 700, money.GetMoneyAmount());
            Assert.Equal(start + 700, (int) listener.Messages[^1].CustomData);
            Assert.All(listener.Messages, message => Assert.Equal("money_changed", message.MessageName));

            Assert.Null(Object.FindObjectOfType<UiWarningDialogView>());
            Assert.False(money.PayPrice(start + 701));
            Assert.Equal(start + 700, money.GetMoneyAmount());
            Assert.NotNull(Object.FindObjectOfType<UiWarningDialogView>());

            money.SaveData(true);
            Assert.Equal(start + 700, new HardCurrency().GetMoneyAmount());
        }

        [Fact]
        public void SaveAndLoad_DirtyComponentsAreWrittenAndReadBackAfterRestart()
        {
            GameBoot.NewSaveFolder();
            GameBoot.Start(200);
            var common = new Component { Data = "common-1" };
            var location = new Component { Data = "location-1" };
            SaveLoadManager.Instance.CommonComponentSaver.AddComponentToSaveList(common);
            SaveLoadManager.Instance.SceneComponentSaver.AddComponentToSaveList(location);
            EventBus.Instance.Publish(Topic.SaveGame, new BaseEventBusMessage(Topic.SaveGame, "SaveGameSync"));
            Assert.False(common.Dirty);

            common.Data = "common-2";
            EventBus.Instance.Publish(Topic.SaveGame, new BaseEventBusMessage(Topic.SaveGame, "SaveGameSync"));

            GameBoot.Start(200);
            Assert.Equal("common-1", SaveLoadManager.Instance.CommonComponentSaver.GetCommonComponent(common));
            Assert.Equal("location-1", SaveLoadManager.Instance.SceneComponentSaver.GetGameLocationComponent(location));
        }
    }
}
