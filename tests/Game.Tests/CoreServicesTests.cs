/*
 * Checks the hard-currency balance. A Listener on the money topic records each bus message. A
 * payment that fits lowers the balance and publishes the new amount as money_changed, while an
 * unaffordable one fails, changes nothing and opens a warning dialog. Finally, a saved balance is
 * read back by a new HardCurrency.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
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
            // start + 701 is exactly one above the balance of start + 700, the smallest price that
            // must be refused.
            Assert.False(money.PayPrice(start + 701));
            Assert.Equal(start + 700, money.GetMoneyAmount());
            Assert.NotNull(Object.FindObjectOfType<UiWarningDialogView>());

            money.SaveData(true);
            // A freshly constructed HardCurrency giving the same amount shows SaveData stored the
            // balance, not just the running instance.
            Assert.Equal(start + 700, new HardCurrency().GetMoneyAmount());
        }
    }
}
