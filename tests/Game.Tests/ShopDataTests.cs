using System.Linq;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using Xunit;

namespace Game.Tests
{
    public class ShopDataTests
    {
        /// <summary>
        /// After boot the shop data holds each placed product of MoneyShop.json, by category, as
        /// the pool's item with the price and controller type of Items.json, and each money slot
        /// with its amount.
        /// </summary>
        [Fact]
        public void ShopDataHoldsThePlacedProductsAndTheMoneySlots()
        {
            GameBoot.NewSaveFolder();
            var game = GameBoot.Start();

            var references = game.DataManager.ResourcesManager.ReferencesManager;
            var moneyShop = new JSONObject(references.GetReference(ReferencesNames.MoneyShop));
            var itemsData = new JSONObject(references.GetReference(ReferencesNames.Items));
            var shopData = InAppPurchasesController.ShopData;

            var categories = moneyShop["placed_products"];
            Assert.Equal(categories.keys, shopData.Items.Keys);
            var expectedItems = categories.list.SelectMany(category => category.list).Select(name => name.str).ToList();
            Assert.Equal(expectedItems, shopData.AllShopItems.Select(item => item.Names[0]));
            for (int c = 0; c < categories.keys.Count; c++)
            {
                Assert.Equal(categories.list[c].list.Select(name => name.str), shopData.Items[categories.keys[c]]);
            }
            foreach (var item in shopData.AllShopItems)
            {
                var baseData = itemsData[item.Names[0]]["base"];
                Assert.Same(ItemBasePool.Instance.GetItem(item.Names[0]), item);
                Assert.Equal((int) baseData["shop_price"].n, item.BaseProperties.ShopPrice.Value);
                Assert.Equal(baseData["item_controller_type"].str, item.BaseProperties.ItemControllerType);
            }
            Assert.Contains(shopData.AllShopItems, item => item.Names[0] == "sofa_1"
                && item.BaseProperties.ShopPrice.Value == 300
                && item.BaseProperties.ItemControllerType == "furniture_item_controller");

            var slots = moneyShop["slots"].list;
            Assert.Equal(slots.Select(slot => slot["inner_name"].str), shopData.MoneyItems.Select(slot => slot.InnerName));
            Assert.Equal(slots.Select(slot => (int) slot["money_to_add"].n), shopData.MoneyItems.Select(slot => slot.MoneyToAdd.Value));
            Assert.Equal(1000, shopData.MoneyItems[0].MoneyToAdd.Value);
        }
    }
}
