/*
 * Four independent xUnit facts test core rules against the game's services. The event bus test
 * builds its own EventBus with a recording subscriber. The money and language tests call
 * GameBoot.NewSaveFolder and then GameBoot.Start, in that order, and reach the managers through
 * DataManager. The colour test only parses a JSON literal.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules the jobs rest on: message dispatch, paying from both balances, language cycling,
    /// the UI colours' fallback.
    /// </summary>
    public class RulesTests
    {
        /// <summary>
        /// Records each message name in arrival order and then runs an optional callback, so a test
        /// can act from inside a dispatch.
        /// </summary>
        private class Subscriber : ISubscriber
        {
            public readonly List<string> Received = new List<string>();
            public System.Action OnReceive;

            public void ReceiveMessage(BaseEventBusMessage baseMessage)
            {
                Received.Add(baseMessage.MessageName);
                // The callback runs after the name is recorded, so a subscriber that unsubscribes
                // here still keeps the message that triggered it.
                OnReceive?.Invoke();
            }
        }

        [Fact]
        public void EventBus_SubscribersMayLeaveDuringDispatch_AndLeavingTwiceIsHarmless()
        {
            var bus = new EventBus();
            var first = new Subscriber();
            var second = new Subscriber();
            first.OnReceive = () =>
            {
                // The first subscriber removes itself twice while "a" is being delivered to it.
                // The test expects no exception, and the second subscriber still gets "a" in that
                // same publish.
                bus.Unsubscribe(Topic.MoneyEvents, first);
                bus.Unsubscribe(Topic.MoneyEvents, first);
            };
            bus.Subscribe(Topic.MoneyEvents, first);
            bus.Subscribe(Topic.MoneyEvents, second);

            bus.Publish(Topic.MoneyEvents, new BaseEventBusMessage(Topic.MoneyEvents, "a"));
            bus.Publish(Topic.MoneyEvents, new BaseEventBusMessage(Topic.MoneyEvents, "b"));
            // "c" goes to SaveGame, so neither subscriber receives it; both subscribed only to
            // MoneyEvents.
            bus.Publish(Topic.SaveGame, new BaseEventBusMessage(Topic.SaveGame, "c"));

            // The first subscriber only has "a" because it left during that dispatch, so "b"
            // missed it.
            Assert.Equal(new[] { "a" }, first.Received);
            Assert.Equal(new[] { "a", "b" }, second.Received);
        }

        [Fact]
        public void PayPrice_TakesTheEarnedMoneyFirstThenThePurchasedMoney_AndRefusesNegativePrices()
        {
            GameBoot.NewSaveFolder();
            var money = GameBoot.Start().DataManager.ShopManager.HardCurrency;
            money.WriteMoney(100, 0);
            money.WritePurchaseMoney(50, 0);

            Assert.False(money.PayPrice(-1));
            // 120 against 100 earned plus 50 purchased: the earned balance drops to 0 and the
            // remaining 20 comes from the purchased balance, leaving 30.
            Assert.True(money.PayPrice(120));
            Assert.Equal(0, money.GetMoneyAmount());
            Assert.Equal(30, money.GetPurchaseMoneyAmount());
            Assert.False(money.PayPrice(31, false));
            Assert.Equal(30, money.GetTotalMoneyAmount());
        }

        [Fact]
        public void Languages_WrapAtBothEnds_AndAnUnknownOneStartsTheCycleAgain()
        {
            GameBoot.NewSaveFolder();
            var settings = GameBoot.Start().DataManager.ResourcesManager.SettingsManager;
            settings.CurrentPreset.CurrentLanguage = "English";

            // Going back from English wraps to Japanese, and going forward from Japanese wraps to
            // English, so these two are the ends of the cycle.
            Assert.Equal("Japanese", settings.SetAndReturnPrevLanguage());
            Assert.Equal("English", settings.SetAndReturnNextLanguage());

            settings.CurrentPreset.CurrentLanguage = "Klingon";
            // A language not in the list counts as no position, so the next language is the first
            // one, English.
            Assert.Equal("English", settings.SetAndReturnNextLanguage());
        }

        [Fact]
        public void ColourSchemes_AColourThatDoesNotParseIsWhite()
        {
            var colors = new JSONObject("{\"selected_tool_icon\": \"rgb(255, 0, 0)\"}");
            // "rgb(...)" is not a hex value, so the field comes back white instead of red, and
            // nothing throws.
            Assert.Equal(Color.white, MyJsonHelper.GetColorHexField(colors, "selected_tool_icon"));
        }
    }
}
