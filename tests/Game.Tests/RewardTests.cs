using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Rewards: the daily award cards and streak, the timely chests, the video-ad award, free coins.
public class RewardTests : IDisposable
{
    // Signed in to the game server stand-in, which gives the time.
    readonly ServerRun run = new ServerRun("Rider");

    public void Dispose()
    {
        run.Dispose();
    }

    // Sets a saved time back, as if that much time had passed since it was saved.
    static void SetBack(string file, string field, TimeSpan span)
    {
        var saved = FileHelper.ReadFromMasterFile<object>(file);
        var f = saved.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
        f.SetValue(saved, (DateTime)f.GetValue(saved) - span);
    }

    // One reward card as the prefab holds it: name, count and icon labels, the highlight, tick and effects.
    static GameObject RewardCard()
    {
        var card = Prefab("RewardCard", typeof(UISprite), typeof(UIButton), typeof(UIDragScrollView), typeof(TweenScale), typeof(CenterOnScrollView));
        var item = card.AddComponent<DailyRewardItem>();
        SceneHost.Wire(item);
        item.ClaimSoundEffect = card.AddComponent<InvokeJob>();
        item.ClaimParticleEffect = card.AddComponent<InvokeJob>();
        new GameObject("NameLabel", typeof(UILabel)).transform.SetParent(card.transform, false);
        new GameObject("MulLabel", typeof(UILabel)).transform.SetParent(card.transform, false);
        new GameObject("Sprite", typeof(UISprite), typeof(TweenRotation)).transform.SetParent(card.transform, false);
        return card;
    }

    // The daily award screen as the main menu scene holds it, with the main menu's reward clock; closed until opened.
    static DailyAwardController DailyAwardPanel(params (ItemMaster.ItemType type, int count)[] cards)
    {
        var time = SceneHost.Open<RewardTime>("MainMenu");
        time.itemCardProperties = cards.Select(c => new ItemCardProperties { itemType = c.type, itemCount = c.count }).ToArray();
        time.itemColors = new[] { Color.red, Color.yellow, Color.blue, Color.green };
        var go = new GameObject("DailyAwardPanel");
        go.SetActive(false);
        var menu = go.AddComponent<DailyAwardController>();
        menu.rewardTime = time;
        SceneHost.Wire(menu);
        menu.rewardsGrid.AddComponent<UIGrid>();
        menu.rewardPrefab = RewardCard();
        menu.nextAwardTimeLabel.AddComponent<UILabel>();
        menu.selectedSprite.AddComponent<UISprite>();
        menu.selectedNumberLabel.AddComponent<UILabel>();
        menu.selectedNameLabel.AddComponent<UILabel>();
        menu.selectedDayLabel.AddComponent<UILabel>();
        menu.collectButtonLabel.gameObject.AddComponent<UILocalize>();
        return menu;
    }

    // The main menu's daily award button: the clock asks the server's time, then the panel opens.
    static void OpenFromMainMenu(DailyAwardController menu)
    {
        menu.rewardTime.SyncWithServerTime(false, ready => menu.Show(true));
        Assert.True(EngineLoop.RunUntil(() => menu.gameObject.activeSelf, 200));
    }

    static bool Ticked(DailyAwardController menu, int card)
    {
        return menu.rewardsGrid.transform.GetChild(card).GetComponent<DailyRewardItem>().tick.activeSelf;
    }

    [Fact]
    public void TheDaysAwardIsCollectedOnceAndTheNextCardOpensTheNextDay()
    {
        var menu = DailyAwardPanel((ItemMaster.ItemType.Coin, 500), (ItemMaster.ItemType.Gem, 3), (ItemMaster.ItemType.Cash, 200));
        OpenFromMainMenu(menu);
        Assert.Equal(3, menu.rewardsGrid.transform.childCount);
        Assert.Equal("X500", menu.selectedNumberLabel.GetComponent<UILabel>().text);
        Assert.Equal("Day 1", menu.selectedDayLabel.GetComponent<UILabel>().text);
        Assert.True(menu.collectButton.isEnabled);
        Assert.Equal("Collect", menu.collectButtonLabel.text);

        float coins = ScoreManager.Instance.userTotalClassicCash;
        menu.OnCollectButton();
        Assert.True(EngineLoop.RunUntil(() => ScoreManager.Instance.userTotalClassicCash == coins + 500, 200));
        EngineLoop.Run(70);
        Assert.True(Ticked(menu, 0));
        Assert.False(menu.collectButton.isEnabled);
        Assert.Equal("Day 2", menu.selectedDayLabel.GetComponent<UILabel>().text);
        Assert.Equal("X3", menu.selectedNumberLabel.GetComponent<UILabel>().text);

        // Collected once: the button stays off and another press gives nothing.
        menu.OnCollectButton();
        EngineLoop.Run(60);
        Assert.Equal(coins + 500, ScoreManager.Instance.userTotalClassicCash);
        Assert.Equal(0, UserResource.Instance.GemCount);

        // Thirteen hours on, the second card opens.
        SetBack("DailyAwardData", "lastRewardedTime", TimeSpan.FromHours(13));
        Assert.True(EngineLoop.RunUntil(() => menu.collectButton.isEnabled, 200));
        menu.OnCollectButton();
        Assert.True(EngineLoop.RunUntil(() => UserResource.Instance.GemCount == 3, 200));
        EngineLoop.Run(70);
        Assert.True(Ticked(menu, 1));
    }

    [Fact]
    public void AMissedDayStartsTheCardsOverAndNoServerTimeGivesNothing()
    {
        var menu = DailyAwardPanel((ItemMaster.ItemType.Gem, 1), (ItemMaster.ItemType.Gem, 2));
        OpenFromMainMenu(menu);
        menu.OnCollectButton();
        Assert.True(EngineLoop.RunUntil(() => UserResource.Instance.GemCount == 1, 200));
        EngineLoop.Run(70);
        menu.Close();
        EngineLoop.Run(2);

        // A day and a half later the second card's window has passed: the first card opens again.
        SetBack("DailyAwardData", "lastRewardedTime", TimeSpan.FromHours(25));
        OpenFromMainMenu(menu);
        Assert.Equal("Day 1", menu.selectedDayLabel.GetComponent<UILabel>().text);
        Assert.True(menu.collectButton.isEnabled);
        Assert.False(Ticked(menu, 0));
        menu.OnCollectButton();
        Assert.True(EngineLoop.RunUntil(() => UserResource.Instance.GemCount == 2, 200));
        EngineLoop.Run(70);
        menu.Close();
        EngineLoop.Run(2);

        // Without the server's time the panel never opens and the clock never counts as ready.
        run.Server.Stop();
        SetBack("DailyAwardData", "lastRewardedTime", TimeSpan.FromHours(13));
        menu.rewardTime.SyncWithServerTime(false, ready => menu.Show(true));
        EngineLoop.Run(300);
        Assert.False(menu.gameObject.activeSelf);
        Assert.False(menu.rewardTime.IsRewardReady());
        Assert.Equal(2, UserResource.Instance.GemCount);
    }

    // The daily gift as the menu scene holds it: three hidden cards, each a share of the roll, all giving gems.
    static DailyAwards DailyGift()
    {
        var go = new GameObject("DailyGift");
        go.SetActive(false);
        var gift = go.AddComponent<DailyAwards>();
        SceneHost.Wire(gift);
        for (int i = 0; i < 3; i++)
        {
            var card = new GameObject("Card" + i);
            card.transform.SetParent(gift.DailyAwardUIObj.transform, false);
            card.AddComponent<UISprite>();
            var item = card.AddComponent<DailyAwardItem>();
            SceneHost.Wire(item);
            item.Manager = gift;
            item.logicType = ItemMaster.ItemType.Gem;
            item.MinProbable = i / 3f;
            item.MaxProbable = (i + 1) / 3f;
            item.MinRange = item.MaxRange = 3;
        }
        go.SetActive(true);
        return gift;
    }

    [Fact]
    public void TheDailyGiftGrowsWithEachDayInARowAndIsGivenOnceADay()
    {
        // The version check brings the server's time.
        DailyAwards.GotFromServer = false;
        SceneHost.Open<VersionCheck>();
        Assert.True(EngineLoop.RunUntil(() => DailyAwards.GotFromServer, 200));

        // The first day only starts the count.
        Assert.False(DailyGift().DailyAwardUIObj.activeSelf);

        // The next day: a gift times one. A card opens once; the other cards fade.
        SetBack("DailyData", "LastGottenDailyAwardTime", TimeSpan.FromDays(1));
        var gift = DailyGift();
        Assert.True(gift.DailyAwardUIObj.activeSelf);
        Assert.Equal("1", gift.MultiplierLabel.text);
        EngineLoop.Run(1);
        var cards = gift.GetComponentsInChildren<DailyAwardItem>();
        UICamera.Click(cards[0].gameObject);
        UICamera.Click(cards[1].gameObject);
        Assert.Equal(3, UserResource.Instance.GemCount);
        EngineLoop.Run(300);
        Assert.Equal(" 1 X 3", cards.Single(c => c.GottenCountLabel.enabled).GottenCountLabel.text);
        Assert.Equal(2, cards.Count(c => c.GetComponent<UISprite>().alpha == 0));

        // The same day again: nothing.
        UnityEngine.Object.Destroy(gift.gameObject);
        EngineLoop.Run(1);
        Assert.False(DailyGift().DailyAwardUIObj.activeSelf);

        // Each further day in a row adds one, up to five.
        for (int day = 2; day <= 6; day++)
        {
            SetBack("DailyData", "LastGottenDailyAwardTime", TimeSpan.FromDays(1));
            gift = DailyGift();
            Assert.Equal(Math.Min(day, 5).ToString(), gift.MultiplierLabel.text);
            UnityEngine.Object.Destroy(gift.gameObject);
            EngineLoop.Run(1);
        }

        // A day missed starts over at one.
        SetBack("DailyData", "LastGottenDailyAwardTime", TimeSpan.FromDays(2));
        gift = DailyGift();
        EngineLoop.Run(1);
        UICamera.Click(gift.GetComponentInChildren<DailyAwardItem>().gameObject);
        Assert.Equal("1", gift.MultiplierLabel.text);
        Assert.Equal(6, UserResource.Instance.GemCount);
    }

    // A prefab kept out of the scene, with the given parts.
    static GameObject Prefab(string name, params Type[] parts)
    {
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        var prefab = new GameObject(name, parts);
        prefab.transform.SetParent(holder.transform, false);
        return prefab;
    }

    // A chest of the main menu, with its claim effects, the camera that shakes and the gem counter it flies to.
    static T Chest<T>() where T : TimelyAward
    {
        if (UnityEngine.Object.FindObjectOfType<EzShakeCamera>() == null)
            SceneHost.Open<EzShakeCamera>("Main Camera");
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var chest = go.AddComponent<T>();
        SceneHost.Wire(chest);
        chest.clamingTween = go.AddComponent<TweenScale>();
        chest.ClaimSoundEffect = go.AddComponent<InvokeJob>();
        chest.ClaimParticleEffect = go.AddComponent<InvokeJob>();
        chest.GemTotal = SceneHost.Open<OpenShopMenu>("GemTotal");
        chest.GemTotal.type = OpenShopMenu.MenuType.gem;
        chest.GemTotalTweener = chest.GemTotal.gameObject.AddComponent<TweenScale>();
        chest.GemParticlePrefab = Prefab("GemParticles", typeof(ParticleAttractor));
        go.SetActive(true);
        return chest;
    }

    // The player leaves the menu and comes back to it.
    static T Reopen<T>(T chest, Func<T> open) where T : TimelyAward
    {
        UnityEngine.Object.Destroy(chest.gameObject);
        UnityEngine.Object.Destroy(chest.GemTotal.gameObject);
        EngineLoop.Run(1);
        return open();
    }

    // The chest starts locked and asks the server's time: the reply opens it or starts the count.
    static void ServerAnswers(TimelyAward chest)
    {
        EngineLoop.Run(1);
        Assert.True(EngineLoop.RunUntil(() => chest.button.isEnabled || chest.timeLabel.enabled, 200));
    }

    // A full wait of some hours just started: shown in hours and minutes, the minutes never below one.
    static void FullWait(TimelyAward chest, int hours)
    {
        Assert.Contains(chest.timeLabel.text, new[] { (hours - 1).ToString("00") + ":59'", hours.ToString("00") + ":01'" });
    }

    [Fact]
    public void TheGemChestOpensSixHoursAfterItsLastClaim()
    {
        var chest = Chest<TimelyAward>();
        // The first time the chest is seen, the six hours start.
        ServerAnswers(chest);
        Assert.False(chest.button.isEnabled);
        FullWait(chest, 6);

        SetBack("TimelyAward.data", "lastGottenTime", TimeSpan.FromHours(4.5));
        chest = Reopen(chest, Chest<TimelyAward>);
        ServerAnswers(chest);
        Assert.Equal("01:29'", chest.timeLabel.text);
        chest.OnClaimButton();
        EngineLoop.Run(60);
        Assert.Equal(0, UserResource.Instance.GemCount);

        SetBack("TimelyAward.data", "lastGottenTime", TimeSpan.FromHours(2));
        chest = Reopen(chest, Chest<TimelyAward>);
        ServerAnswers(chest);
        Assert.True(chest.button.isEnabled);
        Assert.False(chest.timeLabel.enabled);
        chest.OnClaimButton();
        Assert.Equal("Claiming...", chest.timeLabel.text);
        Assert.True(EngineLoop.RunUntil(() => UserResource.Instance.GemCount == 2, 200));
        Assert.False(chest.button.isEnabled);
        FullWait(chest, 6);
        // The gems fly to the counter, which then shows them.
        Assert.True(EngineLoop.RunUntil(() => chest.GemTotal.countLabel.text == "2", 300));

        // Claimed once: pressing again gives nothing.
        chest.OnClaimButton();
        EngineLoop.Run(60);
        Assert.Equal(2, UserResource.Instance.GemCount);
    }

    // The random chest, giving cash, with the effect that shows what came out.
    static RandomTimelyAward RandomChest(params RandomTimelyAward.RandomItem[] items)
    {
        var chest = Chest<RandomTimelyAward>();
        chest.randomItems = items;
        chest.spriteObject.SetActive(false);
        new GameObject("Icon", typeof(UISprite)).transform.SetParent(chest.spriteObject.transform, false);
        new GameObject("Count", typeof(UILabel)).transform.SetParent(chest.spriteObject.transform, false);
        return chest;
    }

    [Fact]
    public void TheRandomChestOpensEachHourWithOneOfItsItems()
    {
        var cash300 = new RandomTimelyAward.RandomItem { itemType = ItemMaster.ItemType.Cash, count = 300 };
        var chest = RandomChest(cash300);
        ServerAnswers(chest);
        FullWait(chest, 1);

        SetBack("RandomTimelyAward.data", "lastGottenTime", TimeSpan.FromHours(1.5));
        chest = Reopen(chest, () => RandomChest(cash300));
        ServerAnswers(chest);
        Assert.True(chest.button.isEnabled);
        int cash = UserResource.Instance.CashCount;
        chest.OnClaimButton();
        Assert.True(EngineLoop.RunUntil(() => UserResource.Instance.CashCount == cash + 300, 200));
        // After the claim effect and half a second of real time, the item won is shown.
        EngineLoop.Run(70);
        System.Threading.Thread.Sleep(600);
        Assert.True(EngineLoop.RunUntil(() => chest.spriteObject.activeSelf, 60));
        Assert.Equal("300", chest.spriteObject.GetComponentInChildren<UILabel>().text);
        Assert.Equal(ItemMaster.GetIcon(ItemMaster.ItemType.Cash), chest.spriteObject.GetComponentInChildren<UISprite>().spriteName);

        // A chest set up with no items gives nothing.
        SetBack("RandomTimelyAward.data", "lastGottenTime", TimeSpan.FromHours(1.5));
        chest = Reopen(chest, () => RandomChest());
        ServerAnswers(chest);
        chest.OnClaimButton();
        Assert.True(EngineLoop.RunUntil(() => chest.timeLabel.text != "Claiming...", 200));
        Assert.Equal(cash + 300, UserResource.Instance.CashCount);
        Assert.False(chest.button.isEnabled);
    }

    // The free coin video of the awards panel.
    static WatchVideoAdsAward VideoAward()
    {
        var go = new GameObject("FreeCoinVideo");
        go.SetActive(false);
        go.AddComponent<UIButton>();
        var award = go.AddComponent<WatchVideoAdsAward>();
        SceneHost.Wire(award);
        go.SetActive(true);
        return award;
    }

    [Fact]
    public void TheFreeCoinVideoIsOfferedSixHoursAfterTheLastOne()
    {
        var award = VideoAward();
        Assert.True(award.IsAvailable());
        Assert.True(award.GetComponent<UIButton>().isEnabled);
        Assert.Equal("1000 free coins", award.awardLable.text);
        Assert.Equal("Watch a video to get a reward", award.statusLable.text);

        // Half an hour after a video, as an earlier run saved it, the button waits and counts down.
        UnityEngine.Object.Destroy(award.gameObject);
        FileHelper.WriteToMasterFile(new WatchVideoAdsAward.FreeAward { lastGottenTime = DateTime.Now.AddMinutes(-30) }, WatchVideoAdsAward.FILE_NAME);
        award = VideoAward();
        EngineLoop.Run(1);
        Assert.False(award.IsAvailable());
        Assert.False(award.GetComponent<UIButton>().isEnabled);
        Assert.False(award.awardLable.gameObject.activeSelf);
        Assert.StartsWith("5:29':", award.statusLable.text);

        SetBack(WatchVideoAdsAward.FILE_NAME, "lastGottenTime", TimeSpan.FromHours(6));
        award.gameObject.SetActive(false);
        award.gameObject.SetActive(true);
        Assert.True(award.GetComponent<UIButton>().isEnabled);
        Assert.Equal("Watch a video to get a reward", award.statusLable.text);
    }

    [Fact]
    public void DecliningTheDoubleCoinVideoEndsTheRaceWithItsCoins()
    {
        GameManager.Instance.gameMode = GameMode.Classic;
        GameManager.Instance.classicGameMode = ClassicGameMode.Endless;
        GameManager.Instance.IsTowWayGame = false;
        ScoreManager.Instance.ResetClassicParams();
        ScoreManager.Instance.currentClassicStat.TotalMoney = 1250;
        float coins = ScoreManager.Instance.userTotalClassicCash;
        var final = SceneHost.Open("FinalUI", typeof(UIRoot))[0];
        var ad = (VideoAdMenu)SceneHost.Open("VideoAdUI", typeof(UIRoot), typeof(VideoAdMenu))[1];
        SceneHost.Open<MenuManager>().defaultMenu = "VideoAdUI";
        EngineLoop.Run(1);
        Assert.Equal("1,250", ad.MoneyLabel.text);
        Assert.False(final.gameObject.activeSelf);

        ad.OnCancelButton();
        Assert.True(final.gameObject.activeSelf);
        Assert.False(ad.gameObject.activeSelf);
        Assert.Equal(coins + 1250, ScoreManager.Instance.userTotalClassicCash);
        Assert.Equal(0f, (float)ScoreManager.Instance.currentClassicStat.TotalMoney);
    }

    [Fact]
    public void TheFreeCoinMenuMovesTheVideoButtonsUpAndGoesBackToTheMainMenu()
    {
        var go = new GameObject("FreeCoinMenu");
        go.SetActive(false);
        var menu = go.AddComponent<FreeCoinMenu>();
        SceneHost.Wire(menu);
        menu.proftisAgent = SceneHost.Open<FreeProfits>();
        menu.Insta = SceneHost.Open<FreeCoinItemUnitScr>("Insta");
        menu.facebook = SceneHost.Open<FreeCoinItemUnitScr>("Facebook");
        menu.Telegram = SceneHost.Open<FreeCoinItemUnitScr>("Telegram");
        menu.VideoAdCoinButton.localPosition = new Vector3(120, 80, 0);
        go.SetActive(true);
        EngineLoop.Run(2);
        // The two video buttons move up.
        Assert.Equal(new Vector3(120, -45, 0), menu.VideoAdCoinButton.localPosition);
        Assert.Equal(-45f, menu.VideoAdCashButton.localPosition.y);

        menu.OnBackButton();
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "MainMenu", 100));
    }
}
