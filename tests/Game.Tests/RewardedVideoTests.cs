using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RewardedVideoTests
    {
        [Fact]
        public void LoadedAdPlayedToItsEnd_Pays25Coins()
        {
            GameBoot.NewSaveFolder();
            var shop = GameBoot.Start().DataManager.ShopManager;
            int before = shop.HardCurrency.GetMoneyAmount();

            RewardBasedVideoAd.Instance.StandInLoadAd(new Reward { Type = "coins", Amount = 25 });
            shop.AdPlayer.PlayAd();
            EngineHost.RunFrames(3);

            Assert.Equal(before + 25, shop.HardCurrency.GetMoneyAmount());
            Assert.False(RewardBasedVideoAd.Instance.IsLoaded());
        }
    }
}
