using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

// Offers: each is live in its own time window from the game's saved data, shown on the main menu, in the shop's
// offers section and as pop-ups; buying one goes to the store, which answers unpaid here.
public class PromotionTests
{
    static void ReachLevelThree() { ExperienceManager.Instance.SetXp(300); }

    // A new run of the app: the once-per-run flags of the offer pop-ups start unset.
    static void NewAppRun()
    {
        foreach (var type in new[] { typeof(GasPromotionPopupController), typeof(PromotionPack) })
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                if (f.FieldType == typeof(bool)) f.SetValue(null, false);
    }

    // Sets a date the offer saved in the player's data back, as if that much time had passed.
    static void TimePasses(string file, string field, TimeSpan span)
    {
        var saved = FileHelper.ReadFromMasterFile<object>(file);
        var f = saved.GetType().GetField(field);
        f.SetValue(saved, ((DateTime?)f.GetValue(saved)).Value - span);
        FileHelper.WriteToMasterFile(saved, file);
    }

    // What the game logs while it does that.
    internal static List<string> Log(Action act)
    {
        var log = new List<string>();
        Application.LogCallback listen = (text, stack, type) => log.Add(text);
        Application.logMessageReceived += listen;
        try { act(); } finally { Application.logMessageReceived -= listen; }
        return log;
    }

    // A hidden offer pop-up of the scene.
    static T Panel<T>() where T : PromotionPanel
    {
        var panel = SceneHost.Open<T>();
        panel.gameObject.SetActive(false);
        return panel;
    }

    [Fact]
    public void TheGasOfferPopsUpForAPlayerOfLevelThreeAndItsBuyButtonGoesToTheStore()
    {
        SignedInPlayer.Start();
        NewAppRun();
        ReachLevelThree();
        var popUps = SceneHost.Open<GasPromotionPopupController>();
        popUps.gasPromotionPanel = Panel<PromotionPanel>();
        EngineLoop.Run(10);
        Assert.False(popUps.gasPromotionPanel.gameObject.activeSelf); // it waits half a second

        EngineLoop.Run(20);
        var panel = popUps.gasPromotionPanel;
        Assert.True(panel.gameObject.activeSelf);
        Assert.StartsWith("23:59'", panel.TimeLabel.text); // the first day of the window has just begun

        var gas = UserResource.Instance.GetGasCount();
        var log = Log(() => { panel.BuyButton(); EngineLoop.Run(2); });
        Assert.Contains("Myket: purchase of promotion_pack_gas not paid", log);
        Assert.Equal(gas, UserResource.Instance.GetGasCount());
    }

    // The shop's offers section with a card and a pop-up for each offer.
    static PromotionsShopController OpenOffers()
    {
        var go = new GameObject("Offers");
        go.SetActive(false);
        var offers = go.AddComponent<PromotionsShopController>();
        SceneHost.Wire(offers);
        offers.WantedPromotionCard = SceneHost.Open<PromotionCard>();
        offers.CopPromotionCard = SceneHost.Open<PromotionCard>();
        offers.GasPromotionCard = SceneHost.Open<PromotionCard>();
        offers.carPromotionCard = SceneHost.Open<PromotionCard>();
        offers.resourcesPromotionCard = SceneHost.Open<PromotionCard>();
        offers.WantedPromotionPanel = Panel<PromotionPanel>();
        offers.CopPromotionPanel = Panel<PromotionPanel>();
        offers.GasPromotionPanel = Panel<PromotionPanel>();
        offers.carPromotionPanel = Panel<CarPromotionPanel>();
        offers.resourcesPromotionPanel = Panel<ResourcesPromotionPanel>();
        go.SetActive(true);
        return offers;
    }

    [Fact]
    public void TheShopsOffersSectionShowsTheLiveOffersAndOpensTheOneClicked()
    {
        SignedInPlayer.Start();
        var offers = OpenOffers();
        EngineLoop.Run(2);
        Assert.False(offers.RootOfferObject.activeSelf); // a new player has no offer yet

        ReachLevelThree();
        offers.OnApplicationFocus(true);
        EngineLoop.Run(2);
        Assert.True(offers.RootOfferObject.activeSelf);
        Assert.True(offers.GasPromotionCard.gameObject.activeSelf);
        Assert.False(offers.resourcesPromotionCard.gameObject.activeSelf);
        Assert.False(offers.WantedPromotionCard.gameObject.activeSelf);
        Assert.False(offers.OfferTitleObject.activeSelf); // "Best offers" needs two

        UICamera.Click(offers.GasPromotionCard.gameObject);
        EngineLoop.Run(2);
        Assert.True(offers.GasPromotionPanel.gameObject.activeSelf);
    }

    [Fact]
    public void EachOfferIsLiveOnlyInItsOwnWindow()
    {
        SignedInPlayer.Start();
        ReachLevelThree();
        var offers = OpenOffers();
        EngineLoop.Run(2);
        Assert.True(offers.GasPromotionCard.gameObject.activeSelf);

        // 30 hours on: the gas offer's day (the first of every three) is over; 2.5 days on the resources offer's
        // last day of the week has come.
        TimePasses("promotion_gas_data", "firstTime", TimeSpan.FromHours(30));
        TimePasses("PromotionPack.data", "LastShownTime", TimeSpan.FromDays(2.5));
        offers.OnApplicationFocus(true);
        EngineLoop.Run(2);
        Assert.False(offers.GasPromotionCard.gameObject.activeSelf);
        Assert.True(offers.resourcesPromotionCard.gameObject.activeSelf);
        UICamera.Click(offers.resourcesPromotionCard.gameObject);
        Assert.True(offers.resourcesPromotionPanel.gameObject.activeSelf);

        // Three days after it began, the gas offer is back: two offers, so the "Best offers" title shows.
        TimePasses("promotion_gas_data", "firstTime", TimeSpan.FromHours(43));
        offers.OnApplicationFocus(true);
        EngineLoop.Run(2);
        Assert.True(offers.GasPromotionCard.gameObject.activeSelf);
        Assert.True(offers.OfferTitleObject.activeSelf);

        // A player above a full tank is not offered gas.
        UserResource.Instance.IncreaseGas(10);
        offers.OnApplicationFocus(true);
        Assert.False(offers.GasPromotionCard.gameObject.activeSelf);
    }

    [Fact]
    public void FromItsThirdDayTheCarOfferIsLiveAndSellsThatDaysCar()
    {
        SignedInPlayer.Start();
        var offers = OpenOffers();
        EngineLoop.Run(2);
        Assert.False(offers.RootOfferObject.activeSelf);

        // 2.5 days after the first check the third pack of the five is the day's.
        TimePasses("promotion_car_data", "firstTime", TimeSpan.FromDays(2.5));
        offers.OnApplicationFocus(true);
        EngineLoop.Run(2);
        Assert.True(offers.RootOfferObject.activeSelf);
        Assert.True(offers.carPromotionCard.gameObject.activeSelf);
        UICamera.Click(offers.carPromotionCard.gameObject);
        var log = Log(() => { offers.carPromotionPanel.BuyButton(); EngineLoop.Run(2); });
        Assert.Contains("Myket: purchase of promotion_pack_bmw2002 not paid", log);
    }

    // The main menu's weekly pack, its pop-up hidden until the offer is live.
    static PromotionPack OpenPack()
    {
        var pack = SceneHost.Open<PromotionPack>();
        pack.PromoteRoot.SetActive(false);
        return pack;
    }

    [Fact]
    public void TheMainMenuShowsTheSaleButtonAndTheWeeklyPackWhileAnOfferIsLive()
    {
        SignedInPlayer.Start();
        NewAppRun();
        var sale = SceneHost.Open<PromotionMainMenuController>();
        var pack = OpenPack();
        EngineLoop.Run(2);
        Assert.False(sale.SaleButton.activeSelf);
        Assert.False(pack.SaleButton.activeSelf);
        Assert.False(pack.PromoteRoot.activeSelf);

        // The weekly pack's last day: its pop-up opens on the next start of the menu, with the time left.
        TimePasses("PromotionPack.data", "LastShownTime", TimeSpan.FromDays(2.5));
        FileHelper.WriteToDisk();
        GameRun.NextRun();
        sale = SceneHost.Open<PromotionMainMenuController>();
        pack = OpenPack();
        EngineLoop.Run(2);
        Assert.True(sale.SaleButton.activeSelf);
        Assert.True(pack.SaleButton.activeSelf);
        Assert.True(pack.PromoteRoot.activeSelf);
        Assert.StartsWith("11:59'", pack.CounterLabel.text);
        Assert.Equal("$4.99", pack.DiscountedPriceLabel.text);

        var log = Log(() => pack.OnBuyButton());
        Assert.Contains("Myket: purchase of promotion_pack_1 not paid", log);
        sale.SendMessage("OnSaleClick");
        EngineLoop.Run(2);
        Assert.Contains("Shop", UnityEngine.SceneManagement.SceneManager.LoadedScenes);
    }
}
