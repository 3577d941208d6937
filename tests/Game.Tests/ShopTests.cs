/*
 * Exercises both shops: gems exchanged on the main shop, a real-money pack with its restore
 * button, and the classic shop's extra life bought with cash or real money. OpenShop builds the
 * shop inactive, with four named sections under its scroll reference, three totals and the
 * particle prefabs, then activates and shows it. Card places a buy card under the Coin section.
 * Balances are set on UserResource before a shop opens, and GameRun.NextRun proves a purchase was
 * stored. The store answers every purchase as unpaid, so store buys are checked through the logged
 * message and unchanged balances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The shop: gems exchanged for coins and cash, classic items for cash, packs for real money through the store (which
// answers unpaid here).
public class ShopTests
{
    // The shop scene: its sections under the scroll view, the three totals and the particles that fly to them.
    static ShopMenu OpenShop()
    {
        var go = new GameObject("Shop");
        go.SetActive(false);
        var shop = go.AddComponent<ShopMenu>();
        go.AddComponent<UIPanel>();
        SceneHost.Wire(shop);
        foreach (var section in new[] { "Offers", "Gem", "Coin", "Cash" })
            new GameObject(section).transform.SetParent(shop.refrenceTr, false);
        shop.CoinTotal = Total(shop, OpenShopMenu.MenuType.coin);
        shop.CashTotal = Total(shop, OpenShopMenu.MenuType.cash);
        shop.GemTotal = Total(shop, OpenShopMenu.MenuType.gem);
        foreach (var particle in new[] { shop.CoinParticlePrefab, shop.CashParticlePrefab, shop.GemParticlePrefab })
            particle.AddComponent<ParticleAttractor>();
        go.SetActive(true);
        shop.Show(true);
        return shop;
    }

    static OpenShopMenu Total(ShopMenu shop, OpenShopMenu.MenuType type)
    {
        // Open returns the added components, and the OpenShopMenu is taken as the first.
        var total = (OpenShopMenu)SceneHost.Open("Total", typeof(OpenShopMenu))[0];
        total.type = type;
        total.SyncWithUserResource = false; // the shop's totals change when the particles land
        total.DecreaseLabel.gameObject.AddComponent<PlayTweenGroup>();
        total.transform.SetParent(shop.transform, false);
        return total;
    }

    static T Card<T>(ShopMenu shop) where T : GlobalBuyCard
    {
        var card = SceneHost.Open<T>();
        card.transform.SetParent(shop.refrenceTr.Find("Coin"), false);
        return card;
    }

    /// <summary>
    /// Single fails the test unless exactly one message box is open.
    /// </summary>
    static EzMessageBox MessageBox() { return UnityEngine.Object.FindObjectsOfType<EzMessageBox>().Single(); }

    [Fact]
    public void GemsBuyCoinsAndTheCoinTotalCountsThemWhenTheParticlesLand()
    {
        SignedInPlayer.Start();
        UserResource.Instance.GemCount = 100;
        var shop = OpenShop();
        var card = Card<GlobalBuyCard>(shop);
        card.Price = 20;
        card.typeOfItem = ItemMaster.ItemType.Coin;
        card.count = 5000;
        // Three frames let card and totals show their prices and balances before the asserts.
        EngineLoop.Run(3);
        Assert.Equal("20,000", shop.CoinTotal.countLabel.text); // a new player's coins

        UICamera.Click(card.gameObject);
        Assert.Equal(80, UserResource.Instance.GemCount);
        // A 20-gem card with 5000 coins: 100 gems become 80, and coins go 20,000 + 5,000 = 25,000,
        // held in userTotalClassicCash.
        Assert.Equal(25000f, ScoreManager.Instance.userTotalClassicCash);
        Assert.Equal("80", shop.GemTotal.countLabel.text); // a drop shows at once
        Assert.Equal("20,000", shop.CoinTotal.countLabel.text);
        // The coin total still reads 20,000 until the particles land; sixty frames are enough for
        // that.
        EngineLoop.Run(60);
        Assert.Equal("25,000", shop.CoinTotal.countLabel.text);

        // The reloaded save still holds both balances.
        GameRun.NextRun();
        Assert.Equal(80, UserResource.Instance.GemCount);
        Assert.Equal(25000f, ScoreManager.Instance.userTotalClassicCash);
    }

    [Fact]
    public void TooFewGemsForAnExchangeOffersTheGemSection()
    {
        SignedInPlayer.Start();
        UserResource.Instance.GemCount = 10;
        var shop = OpenShop();
        var card = Card<GlobalBuyCard>(shop);
        card.Price = 20;
        card.typeOfItem = ItemMaster.ItemType.Cash;
        card.count = 1000;
        EngineLoop.Run(3);
        // With 10 gems against a price of 20, the price label is red before any click.
        Assert.Equal(Color.red, card.PriceLabel.color);

        UICamera.Click(card.gameObject);
        // The click spends nothing and adds no cash; the exchange error opens in a message box
        // instead.
        Assert.Equal(10, UserResource.Instance.GemCount);
        Assert.Equal(0, UserResource.Instance.CashCount);
        var box = MessageBox();
        Assert.Equal(Localization.Get("GemToCashError"), box.messageLable.text);

        UICamera.Click(box.YesButton.gameObject);
        // Yes on the box leads to the Gem section, which carries a CenterOnScrollView after five
        // frames.
        EngineLoop.Run(5);
        Assert.NotNull(shop.refrenceTr.Find("Gem").GetComponent<CenterOnScrollView>());
    }

    [Fact]
    public void APackForRealMoneyGoesToTheStoreWhichAnswersUnpaid()
    {
        SignedInPlayer.Start();
        var shop = OpenShop();
        var card = Card<StoreBuyCard>(shop);
        // The store card is keyed by the store product ID of the 165-gem pack.
        card.StoreID = PaymentItems.GEM_PACK_165_ID;
        card.count = 165;
        // The App Store's restore button, in its row of the shop.
        var restoreRow = new GameObject("RestoreRow");
        var restore = new GameObject("Restore");
        // Restore is set up inactive under its row, so its start-up code runs with that parent and
        // hides the row.
        restore.SetActive(false);
        restore.transform.SetParent(restoreRow.transform, false);
        restore.AddComponent<RestorePurchasesButton>();
        restore.SetActive(true);
        EngineLoop.Run(3);
        Assert.False(restoreRow.activeSelf); // hidden on this platform
        Assert.Equal("$0.99", card.PriceLabel.text);

        // PromotionTests.Log captures log output while the action runs, so the store's unpaid
        // answer can be checked.
        var log = PromotionTests.Log(() =>
        {
            UICamera.Click(card.gameObject);
            EngineLoop.Run(3);
        });
        UICamera.Click(restore);
        Assert.Contains("Myket: purchase of " + PaymentItems.GEM_PACK_165_ID + " not paid", log);
        // An unpaid answer leaves the gem balance and its total at 0.
        Assert.Equal(0, UserResource.Instance.GemCount);
        Assert.Equal("0", shop.GemTotal.countLabel.text);
    }

    // The classic shop with its extra-life card and the one buy pop-up of the scene.
    static ClassicShopMenu OpenClassicShop(out ClassicShopBuyPopupMenu popUp)
    {
        popUp = SceneHost.Open<ClassicShopBuyPopupMenu>();
        var go = new GameObject("ClassicShop");
        go.SetActive(false);
        var shop = go.AddComponent<ClassicShopMenu>();
        SceneHost.Wire(shop);
        shop.ExtraLife = SceneHost.Open<ClassicShopItemCardLogic>();
        shop.SuccessfulBuyPopup = SceneHost.Open<PopUp>();
        go.SetActive(true);
        return shop;
    }

    [Fact]
    public void AnExtraLifeIsOfferedAtTheStorePriceAndBoughtForCashAndKeptAfterARestart()
    {
        SignedInPlayer.Start();
        UserResource.Instance.CashCount = 25000;
        var shop = OpenClassicShop(out var popUp);
        EngineLoop.Run(2);
        // An extra life costs 20,000 cash, and a new player holds none.
        Assert.Equal("20,000", shop.ExtraLife.GameMoneyLabel.text);
        Assert.Equal("0", shop.ExtraLife.RemainingCountLabel.text);

        // For real money: the store's price, and the store answers unpaid.
        shop.ExtraLife.BuyWithRealMoneyClick();
        // For real money the pop-up shows the store price with the currency sign active.
        Assert.Equal("$0.99", popUp.priceLabel.text);
        Assert.True(popUp.TomanSign.activeSelf);
        // Log runs the pop-up's Yes handler, which sends the purchase to the store.
        Assert.Contains("Myket: purchase of " + PaymentItems.CLASSIC_ITEM_EXTRALIFE_ID + " not paid", PromotionTests.Log(popUp.YesButton));
        Assert.Equal("0", shop.ExtraLife.RemainingCountLabel.text);
        popUp.Close();

        shop.ExtraLife.BuyWithGameMoneyClick();
        Assert.True(popUp.gameObject.activeSelf);
        Assert.Equal("20,000", popUp.priceLabel.text);
        popUp.YesButton();
        EngineLoop.Run(2);
        Assert.False(popUp.gameObject.activeSelf);
        Assert.True(shop.SuccessfulBuyPopup.gameObject.activeSelf);
        // Cash goes 25,000 − 20,000 = 5,000, the life count goes from 0 to 1, and the success
        // pop-up replaces the buy pop-up.
        Assert.Equal(5000, UserResource.Instance.CashCount);
        // The cash label shows 5000 with no thousands separator, unlike the price labels.
        Assert.Equal("5000", shop.CashLabel.text);
        Assert.Equal("1", shop.ExtraLife.RemainingCountLabel.text);

        GameRun.NextRun();
        // After a restart the item manager still holds the life and the cash balance is unchanged.
        Assert.Equal(1, (int)ClassicItemManager.Instance.Items.ExtraLifes);
        Assert.Equal(5000, UserResource.Instance.CashCount);
    }

    [Fact]
    public void TooLittleCashForAnExtraLifeBuysNothingAndOffersTheCashSection()
    {
        SignedInPlayer.Start();
        UserResource.Instance.CashCount = 5000;
        var shop = OpenClassicShop(out var popUp);
        // A shown panel is opened so the not-enough-cash message box has a menu to open over.
        var focused = SceneHost.Open("ClassicShopPanel", typeof(MenuControlBase), typeof(UIPanel))[0];
        ((MenuControlBase)focused).Show(true);
        EngineLoop.Run(2);

        shop.ExtraLife.BuyWithGameMoneyClick();
        popUp.YesButton();
        EngineLoop.Run(2);
        // 5,000 is below the 20,000 price, so nothing is spent, no life is added, no success
        // pop-up shows, and the not-enough-cash message appears.
        Assert.Equal(5000, UserResource.Instance.CashCount);
        Assert.Equal(0, (int)ClassicItemManager.Instance.Items.ExtraLifes);
        Assert.False(shop.SuccessfulBuyPopup.gameObject.activeSelf);
        Assert.Equal(Localization.Get("NOT_ENOUGH_ESKENAS"), MessageBox().messageLable.text);
    }
}
