/*
 * Runs the tournament features against a local game server and checks what the player sees and
 * keeps. Each test builds the scene pieces it needs by hand: a TournamentLogic with fixed special
 * and class tournament data, the main menu with its tournament panel, or the garage's race panel.
 * It then presses buttons, runs engine frames and checks labels, totals, saved files and server
 * hits. The constructor gives a fresh signed-in player on a fresh server, and Dispose takes the
 * server down. ServerOn, when a test uses it, is called before the menu is built, so the server's
 * weekday and reward tournament are already in place when the panel asks for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// Tournaments: special, free and reward tournaments from the main menu, their race panel, prizes, the
// reward score sent to the game server stand-in (started here on a free port) and the player's rank.
public class TournamentTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so each test gets its own server and
    /// hit counts.
    /// </summary>
    readonly GameServer server = new GameServer();

    public TournamentTests()
    {
        GameRun.NewPlayer();
        // The server is started and its address put in GAME_SERVER_URL before the sign-in, so the
        // launch login made by ServerRun.SignIn is answered by this server.
        server.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        ServerRun.SignIn();
        CarsDataCollection.Region = ZenvoTor.Region.Iran;
        UserManager.Instance.userProfile.NickName = "Sara";
        // Saving after setting the nickname keeps the named profile on disk, so GameRun.NextRun in
        // later tests reads the same player back.
        UserManager.Instance.SaveToFile(false); // a player with a name: the save goes to disk
        // This field is static and outlives a test; clearing it means the reward tournament state
        // checked after the panel opens comes from this test's server.
        TournamentLogic.rewardTournamentData = null;
    }

    public void Dispose()
    {
        // The variable is cleared before the server stops, so nothing later is pointed at a
        // stopped server.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        server.Stop();
    }

    // The server's clock at noon of the next given weekday, and the reward tournament it holds, started an hour ago (or
    // starting in an hour).
    void ServerOn(DayOfWeek day, bool rewardStarted = true)
    {
        DateTime now = DateTime.UtcNow;
        // Moves the server clock to 12:00 UTC on the next such weekday. Example: on a Wednesday
        // (3), asking for Friday (5) gives (5 - 3 + 7) % 7 = 2 days on. On the same weekday it
        // gives 0, today at noon, even if noon has passed.
        server.ClockOffset = now.Date.AddDays(((int)day - (int)now.DayOfWeek + 7) % 7).AddHours(12) - now;
        // Reward scores 5, 10 and 20 for the first, second and third win. Three wins add up to the
        // 35 the first test expects, and two wins with a multiplier of 2 give (5 + 10) x 2 = 30.
        server.RewardTournament = JObject.FromObject(new
        {
            CardTournamentKey = "NOWRUZ_TOURNAMENT", CardName = "Nowruz", JoinPrice = 10, prizeMultiplier = 1, supportedCarIndex = new[] { 0 },
            prizes = new[] { new { rewardScore = 5 }, new { rewardScore = 10 }, new { rewardScore = 20 } }
        });
        // Read after ClockOffset is set, so the start is placed an hour before or after the
        // shifted noon.
        server.RewardTournamentStart = server.Now.AddHours(rewardStarted ? -1 : 1);
        // A three-hour end keeps the tournament open for the whole test; the ended-tournament test
        // moves it into the past afterwards.
        server.RewardTournamentEnd = server.Now.AddHours(3);
    }

    static TournamentPrizes Prize(int coin, int gem) { return new TournamentPrizes { coinCountPrize = coin, gemCountPrize = gem }; }

    // The scene's tournament data: three special tournaments (two run each weekend) and two class tournaments.
    static TournamentLogic Logic()
    {
        var go = new GameObject("TournamentLogic");
        // Left inactive while its fields are filled, so Unity runs the component's Awake and
        // OnEnable only at the activation below, with the data already set.
        go.SetActive(false);
        var logic = go.AddComponent<TournamentLogic>();
        SceneHost.Wire(logic);
        // Two wins in a special tournament pay 100 + 200 coins and 1 + 2 gems, the +300 and +3 the
        // weekday test checks.
        logic.specialTournamentData = new[] { "SPECIAL_GTR", "SPECIAL_206", "SPECIAL_XANTIA" }.Select(key => new SpecialTournamentData
        {
            CardTournamentKey = key, CardName = key, carBrandName = "Brand", carModelName = key, JoinPrice = 20,
            prizes = new[] { Prize(100, 1), Prize(200, 2), Prize(300, 3) }
        }).ToArray();
        // Class B's prizes give 300 + 600 = 900 coins and 1 + 2 = 3 gems for two wins. Class C's
        // coins with a 1.5 multiplier give 100 x 1.5 = 150 after one win.
        logic.classTournamentData = new[]
        {
            new ClassTournamentData { CardTournamentKey = "CLASS_C", CardName = "Class C", tournamentClass = CarData.Class.C, JoinPrice = 5, prizes = new[] { Prize(100, 0), Prize(200, 1), Prize(400, 2) } },
            new ClassTournamentData { CardTournamentKey = "CLASS_B", CardName = "Class B", tournamentClass = CarData.Class.B, JoinPrice = 8, prizes = new[] { Prize(300, 1), Prize(600, 2) } },
        };
        go.SetActive(true);
        return logic;
    }

    /// <summary>
    /// The component starts on an inactive object and is wired there; callers show it when the test
    /// needs it.
    /// </summary>
    static T Hidden<T>(string name = null) where T : MonoBehaviour
    {
        var go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        var part = go.AddComponent<T>();
        SceneHost.Wire(part);
        return part;
    }

    // An award label: the coin (or reward score) item and the gem item, each an icon and a count.
    static TournamentAwardLabel AwardLabel(Transform parent)
    {
        // Both items are parented under the label, so they move and hide with it.
        var label = SceneHost.Open<TournamentAwardLabel>();
        label.transform.SetParent(parent, false);
        label.AwardItem1 = SceneHost.Open<AwardItem>("Item1");
        label.AwardItem2 = SceneHost.Open<AwardItem>("Item2");
        label.AwardItem1.transform.SetParent(label.transform, false);
        label.AwardItem2.transform.SetParent(label.transform, false);
        return label;
    }

    // A tournament card prefab: its items, join button, drag area and collider, and its award label.
    static GameObject Card(string name)
    {
        // Resources.Load hands back the same asset on each call. The TournamentCardItems check
        // returns an already built prefab as it is, so building a second main menu in the same
        // test adds no parts twice.
        var card = Resources.Load<GameObject>("Tournament/" + name);
        if (card.GetComponent<TournamentCardItems>() != null) return card;
        // The collider gives the card an area to receive the clicks the tests send with
        // UICamera.Click.
        card.AddComponent<BoxCollider>().size = new Vector3(300, 400, 1);
        card.AddComponent<UIButton>();
        card.AddComponent<UIDragScrollView>();
        var items = card.AddComponent<TournamentCardItems>();
        SceneHost.Wire(items);
        items.AwardLabel = AwardLabel(card.transform);
        items.tournamentNameLabel.gameObject.AddComponent<UILocalize>();
        return card;
    }

    static TournamentPanel TournamentPanel(TournamentLogic logic)
    {
        var panel = Hidden<TournamentPanel>();
        panel.tournamentLogic = logic;
        panel.specialTournamentCardPrefab = Card("SpecialCard");
        panel.freeTournamentCardPrefab = Card("FreeCard");
        panel.RewardeTournamentCardPrefab = Card("RewardCard");
        // Each header field is set by its name through reflection, to a sprite placed under the
        // panel; the tests read whether specHeader and rewardHeader are shown.
        foreach (var header in new[] { "specHeader", "freeHeader", "rewardHeader" })
        {
            var sprite = SceneHost.Open<UISprite>(header);
            sprite.transform.SetParent(panel.transform, false);
            typeof(TournamentPanel).GetField(header).SetValue(panel, sprite.gameObject);
        }
        return panel;
    }

    // The main menu scene: the menu with its panels and the tournament data; the reward score sender.
    static NewMainMenu MainMenu(out TournamentPanel panel)
    {
        // The opened object carries both components; index 0 is the NewMainMenu.
        var menu = (NewMainMenu)SceneHost.Open("MainMenu", typeof(NewMainMenu), typeof(UIPanel))[0];
        menu.EditProfile = Hidden<MenuControlBase>("EditProfile");
        menu.EditProfile.gameObject.AddComponent<UIPanel>();
        menu.DailyAwardPanel = Hidden<MenuControlBase>("DailyAward");
        menu.DailyAwardPanel.gameObject.AddComponent<UIPanel>();
        menu.rewardTime = SceneHost.Open<RewardTime>("RewardTime");
        var arenas = SceneHost.Open<ArenaDB>("Arenas");
        arenas.arenas = new[] { new ArenaDB.Data { MinTrophy = 0 } };
        // arenaDb is private. A single arena with a minimum of 0 trophies lets a player with no
        // trophies use it.
        typeof(NewMainMenu).GetField("arenaDb", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(menu, arenas);
        menu.tournamentLogic = Logic();
        menu.TournamentPanel = panel = TournamentPanel(menu.tournamentLogic);
        menu.RewardTournamentPanel = Hidden<RealRewardTournamnetRankPanel>();
        // The sender is created with each main menu. In the first test the second menu's sender is
        // the one that submits the new record.
        SceneHost.Open<RealRewardScoreSender>();
        return menu;
    }

    // The garage scene's tournament race panel: progress bar, award labels, loss ticks, coin and gem totals with their
    // particles, and the reward score label.
    static TournamentRacePanel RacePanel(TournamentLogic logic)
    {
        var panel = Hidden<TournamentRacePanel>();
        panel.tournamentLogic = logic;
        panel.progressBar.AddComponent<UISlider>();
        panel.currentAwardLabel = AwardLabel(panel.transform);
        panel.nextAwardLabel = AwardLabel(panel.transform);
        panel.tickSprites = Enumerable.Range(0, 3).Select(i => SceneHost.Open<UISprite>("Tick" + i)).ToArray();
        foreach (var tick in panel.tickSprites) tick.gameObject.AddComponent<TweenScale>();
        panel.CoinTotal = SceneHost.Open<OpenShopMenu>("CoinTotal");
        panel.GemTotal = SceneHost.Open<OpenShopMenu>("GemTotal");
        // Coin, gem and reward-score particles share one loaded prefab.
        panel.CoinParticlePrefab = panel.GemParticlePrefab = Resources.Load<ParticleAttractor>("Tournament/Particles").gameObject;
        SceneHost.Open<UILabel>("ClassLabel").transform.SetParent(panel.classCarTexture.transform, false);
        panel.carNameLabel.gameObject.AddComponent<UILocalize>();
        panel.tournamentNameLabel.gameObject.AddComponent<UILocalize>();
        panel.RealAwardScoreLabel = SceneHost.Open<ResourceLabel>("RealAwardScore");
        panel.RealAwardScoreLabel.ShowTweener = panel.RealAwardScoreLabel.gameObject.AddComponent<TweenAlpha>();
        panel.RealAwardScoreLabel.ParticlePrefab = panel.CoinParticlePrefab;
        return panel;
    }

    // The menu in focus: message boxes open over it.
    static void Panel() { ((MenuControlBase)SceneHost.Open("Panel", typeof(MenuControlBase), typeof(UIPanel))[0]).Show(true); }

    /// <summary>
    /// Returns the cards in grid order; the tests rely on positions, such as index 0 for the reward
    /// card and 3 and 4 for the class cards.
    /// </summary>
    static Transform[] Cards(TournamentPanel panel) { return panel.grid.GetChildList().ToArray(); }

    /// <summary>
    /// The localization key on the card's name label is the tournament key, which the tests use to
    /// tell the cards apart.
    /// </summary>
    static string Key(Transform card) { return card.GetComponent<TournamentCardItems>().tournamentNameLabel.GetComponent<UILocalize>().key; }

    [Fact]
    public void AReachedLevelOpensTheTournamentsAndARewardTournamentWonEndsInScoreAndRank()
    {
        ServerOn(DayOfWeek.Friday);
        // The maximum XP of level 1 takes the player to level 2, the same as Level(2).
        ExperienceManager.Instance.SetXp(ExperienceManager.Instance.GetLevelMaxXp(1));
        var menu = MainMenu(out TournamentPanel panel);
        EngineLoop.Run(3);

        menu.TournamentButton();
        Assert.True(EngineLoop.RunUntil(() => panel.gameObject.activeSelf, 500));
        var cards = Cards(panel);
        // On a Friday the reward card comes first, the two weekend specials fill indexes 1 and 2,
        // and the class cards follow.
        Assert.Equal(new[] { "NOWRUZ_TOURNAMENT", "CLASS_C", "CLASS_B" }, new[] { Key(cards[0]), Key(cards[3]), Key(cards[4]) });
        Assert.Equal(2, cards.Count(c => Key(c).StartsWith("SPECIAL_")));
        // The reward card shows the sum of its prizes' reward scores, 5 + 10 + 20 = 35.
        Assert.Equal("35", cards[0].GetComponent<TournamentCardItems>().AwardLabel.AwardItem1.CountLabel.text);
        Assert.True(panel.rewardHeader.activeSelf && panel.specHeader.activeSelf);

        UICamera.Click(cards[0].gameObject);
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "ClassicGarage", 100));
        Assert.True(GameManager.Instance.IsRealRewardTournamentMode);

        // The garage scene. Its race button entered the tournament (the first entrance is free) and the races were run
        // (the network race, left out of these files, leaves its result in the saved tournament): three won, one lost.
        SceneHost.Open<AnalyticsIntegration>();
        var logic = Logic();
        Assert.Equal("NOWRUZ_TOURNAMENT", logic.GetTournamentDataId());
        // Three wins and one loss, with the last race's result already counted into the last
        // counts.
        logic.SetTournamentData(new TournamentData { tournamentId = "NOWRUZ_TOURNAMENT", mode = TournamentMode.RewardTournament, isFirstEntrance = false, winsCount = 3, lastWinsCount = 2, losesCount = 1, lastLosesCount = 1 });
        var race = RacePanel(logic);
        race.Show(false);
        Assert.Equal("3", race.winCountLabel.text);
        Assert.True(race.ContinueButton.activeSelf);
        Assert.Equal(35, ItemMaster.GetCount(ItemMaster.ItemType.RealRewardScore));
        // The tournament has ended, so the logic is back to a first entrance.
        Assert.True(logic.GetIsFirstEnterance());
        // Closing waits for the prize to be shown.
        race.CloseButton();
        EngineLoop.Step();
        Assert.False(LevelChange.isLoadingLevel);
        Assert.True(EngineLoop.RunUntil(() => { race.CloseButton(); return LevelChange.isLoadingLevel; }, 600));
        Assert.Equal("35", race.RealAwardScoreLabel.CountLabel.text);
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "MainMenu", 100));

        // The main menu's reward score sender sends the new record; the rank button shows the player's place.
        menu = MainMenu(out panel);
        var rankButton = SceneHost.Open("RankButton", typeof(UIButton), typeof(ChangeWidgetOrder), typeof(TweenScale))[0] as UIButton;
        rankButton.onClick.Add(new EventDelegate(menu.RealRewardTournamentButton));
        // Exactly one submission: the 35-point record goes to the server once.
        Assert.True(EngineLoop.RunUntil(() => server.Hits("Tournamentscores/submitTournamentScore") == 1, 300));
        EngineLoop.Run(5);
        UICamera.Click(rankButton.gameObject);
        Assert.True(EngineLoop.RunUntil(() => menu.RewardTournamentPanel.gameObject.activeSelf, 300));
        // The only player with a score ranks first, with the 35 sent above.
        Assert.Equal("1", menu.RewardTournamentPanel.RankLabel.text);
        Assert.Equal("35", menu.RewardTournamentPanel.ScoreLabel.text);
    }

    static TournamentCardItems Items(Transform card) { return card.GetComponent<TournamentCardItems>(); }

    /// <summary>
    /// Reads the private disableTexture; a shown texture means the card is locked.
    /// </summary>
    static bool Locked(Transform card) { return ((GameObject)typeof(TournamentCardItems).GetField("disableTexture", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Items(card))).activeSelf; }

    /// <summary>
    /// Reads the card's private price label, which shows either the FREE text or the join price.
    /// </summary>
    static string Price(Transform card) { return ((UILabel)typeof(TournamentCardItems).GetField("gemCountJoinLabel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(Items(card))).text; }

    /// <summary>
    /// Sums the maximum XP of each level below the target. Level(2) gives GetLevelMaxXp(1), and
    /// Level(1) sums an empty range to 0 XP.
    /// </summary>
    static void Level(int level) { ExperienceManager.Instance.SetXp(Enumerable.Range(1, level - 1).Sum(ExperienceManager.Instance.GetLevelMaxXp)); }

    [Fact]
    public void OnAWeekdayAHeldSpecialTournamentIsPaidOutAndOnlyClassCardsAndAWaitingRewardCardShow()
    {
        // Monday with the reward tournament starting an hour later, so its card shows but cannot
        // be entered yet.
        ServerOn(DayOfWeek.Monday, rewardStarted: false);
        Level(2);
        var menu = MainMenu(out TournamentPanel panel);
        menu.tournamentLogic.SetTournamentData(new TournamentData { tournamentId = "SPECIAL_GTR", mode = TournamentMode.Special, isFirstEntrance = false, winsCount = 2, lastWinsCount = 2 });
        // The race counts file says class C and SPECIAL_GTR have each been raced once before;
        // class C then shows its price instead of FREE.
        EzSaverExtension.WriteToFile(null, new TournamentRaceCounts { RaceData = { { "CLASS_C", 1 }, { "SPECIAL_GTR", 1 } } }, "TournamentRaceCounts");
        float cash = ScoreManager.Instance.userTotalClassicCash;
        int gems = UserResource.Instance.GemCount;
        EngineLoop.Run(3);

        menu.TournamentButton();
        Assert.True(EngineLoop.RunUntil(() => panel.gameObject.activeSelf, 500));
        // Opening the tournaments pays the held special tournament: two wins give 100 + 200 coins
        // and 1 + 2 gems. The held tournament is then cleared, as the next two asserts show.
        Assert.Equal(cash + 300, ScoreManager.Instance.userTotalClassicCash);
        Assert.Equal(gems + 3, UserResource.Instance.GemCount);
        Assert.True(menu.tournamentLogic.GetIsFirstEnterance());
        Assert.Null(menu.tournamentLogic.GetTournamentDataId());

        var cards = Cards(panel);
        // A weekday shows no special cards, only the waiting reward card and the two class cards.
        Assert.Equal(new[] { "NOWRUZ_TOURNAMENT", "CLASS_C", "CLASS_B" }, cards.Select(Key).ToArray());
        Assert.False(panel.specHeader.activeSelf);
        Assert.False(panel.rewardHeader.activeSelf);
        Assert.All(cards, c => Assert.False(Locked(c)));
        // A first entry is free; the class C tournament was entered before, so it shows its price.
        Assert.Equal(new[] { Localization.Get("FREE"), "05", Localization.Get("FREE") }, cards.Select(Price).ToArray());

        // A menu in focus is opened first, so the message box has a menu to open over.
        Panel();
        UICamera.Click(cards[0].gameObject);
        // The reward tournament has not started, so clicking its card only shows a message;
        // nothing is entered and no level loads.
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<EzMessageBox>());
        Assert.Null(menu.tournamentLogic.GetTournamentDataId());
        Assert.False(LevelChange.isLoadingLevel);
    }

    [Fact]
    public void ARunningTournamentLocksTheOtherCardsAndALowLevelKeepsThemClosed()
    {
        ServerOn(DayOfWeek.Friday);
        var menu = MainMenu(out TournamentPanel panel);
        Panel();
        EngineLoop.Run(3);
        menu.TournamentButton();
        // Below the needed level the button only shows the level message.
        Assert.Equal(Localization.Get("NOT_ENOUGH_LEVEL"), UnityEngine.Object.FindObjectOfType<EzMessageBox>().messageLable.text);
        EngineLoop.Run(20);
        // Nothing is asked of the server while the level is too low.
        Assert.Equal(0, server.Hits("Highwayracerusers/getRewardTournamentData"));
        Assert.False(panel.gameObject.activeSelf);

        Level(2);
        // A running class B tournament is saved before the panel opens.
        menu.tournamentLogic.SetTournamentData(new TournamentData { tournamentId = "CLASS_B", mode = TournamentMode.Free, isFirstEntrance = false, winsCount = 1, lastWinsCount = 1 });
        menu.TournamentButton();
        Assert.True(EngineLoop.RunUntil(() => panel.gameObject.activeSelf, 500));
        var cards = Cards(panel);
        Transform running = cards.Single(c => Key(c) == "CLASS_B");
        Assert.False(Locked(running));
        Assert.All(cards.Where(c => c != running), c => Assert.True(Locked(c)));

        // Clicking a locked card does nothing: no level loads and the running tournament stays.
        UICamera.Click(cards.Single(c => Key(c) == "CLASS_C").gameObject);
        EngineLoop.Step();
        Assert.False(LevelChange.isLoadingLevel);
        Assert.Equal("CLASS_B", menu.tournamentLogic.GetTournamentDataId());
        UICamera.Click(running.gameObject);
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "ClassicGarage", 100));
        Assert.True(GameManager.Instance.IsFreeTournamentMode);
        Assert.Equal(CarData.Class.B, GameManager.Instance.tournamentClass);
    }

    [Fact]
    public void TheRacePanelShowsWinsLossesAndTheNextPrizeAndAnAbandonedRaceCountsAsALoss()
    {
        SceneHost.Open<AnalyticsIntegration>();
        var logic = Logic();
        // One win and one loss, with prizes multiplied by 1.5.
        logic.SetTournamentData(new TournamentData { tournamentId = "CLASS_C", mode = TournamentMode.Free, isFirstEntrance = false, prizeMultiplier = 1.5f, winsCount = 1, losesCount = 1 });
        float cash = ScoreManager.Instance.userTotalClassicCash;
        var race = RacePanel(logic);
        race.Show(false);
        Assert.Equal("1", race.winCountLabel.text);
        Assert.Contains("1/3", race.challengeProgressLabel.text);
        // One tick per loss: a single loss shows only the first tick.
        Assert.Equal(new[] { true, false, false }, race.tickSprites.Select(t => t.gameObject.activeSelf).ToArray());
        Assert.Equal("200", race.nextAwardLabel.CoinAwardItem.CountLabel.text);
        Assert.False(race.ContinueButton.activeSelf);
        EngineLoop.Run(300);
        // The current award is the first prize times the multiplier, 100 x 1.5 = 150.
        Assert.Equal("150", race.currentAwardLabel.CoinAwardItem.CountLabel.text);
        // While the tournament runs nothing is paid yet.
        Assert.Equal(cash, ScoreManager.Instance.userTotalClassicCash);

        // The next race was left unfinished (the game closed during it): the next start counts it as the third loss.
        logic.SetTournamentData(new TournamentData { tournamentId = "CLASS_C", mode = TournamentMode.Free, isFirstEntrance = false, prizeMultiplier = 1.5f, winsCount = 1, lastWinsCount = 1, losesCount = 2, lastLosesCount = 2, isGameUnfinished = true });
        // One frame runs before the next run starts.
        EngineLoop.Step();
        GameRun.NextRun();
        SceneHost.Open<AnalyticsIntegration>();
        race = RacePanel(Logic());
        race.Show(false);
        Assert.All(race.tickSprites, t => Assert.True(t.gameObject.activeSelf));
        Assert.True(race.ContinueButton.activeSelf);
        Assert.Equal(cash + 150, ScoreManager.Instance.userTotalClassicCash);
        Assert.True(race.tournamentLogic.GetIsFirstEnterance());
        // A free tournament leaves nothing in the reward history.
        Assert.Empty(EzSaverExtension.ReadFromFile<ReawardTournamentHistory>(null, "ReawardTournamentHistory").history);
    }

    // The analytics services as the game's analytics hands them its events: here one that keeps them.
    sealed class KeptEvents : IAnalytic
    {
        /// <summary>
        /// Keyed by event name, so a later event of the same name replaces the earlier one.
        /// </summary>
        public readonly Dictionary<string, Dictionary<string, object>> Events = new Dictionary<string, Dictionary<string, object>>();
        public void LogCustomEvent(string EventName, Dictionary<string, object> customFields) { Events[EventName] = customFields; }
        public void LogPurchase(string itemId, decimal price, string currency, string username) { }
        public void LogPurchase(string itemId, decimal price, string currency, string username, string recieptData, string signature) { }
        public void LogScreenStart(string screenName) { }
        public void LogScreenEnd(string screenName) { }
        public void LogInGameBuy(string ItemName, string ItemType, float price, string currency, string username) { }
        public void LogUsername(string username) { }
    }

    [Fact]
    public void AWonTournamentCountsItsPrizeOntoTheTotalsOnceAndReportsItsResult()
    {
        var kept = new KeptEvents();
        // The private analytics list is replaced with only the keeping service, so the
        // TournamentEnd event can be read back.
        typeof(AnalyticsIntegration).GetField("analytics", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(SceneHost.Open<AnalyticsIntegration>(), new IAnalytic[] { kept });
        var logic = Logic();
        // Two wins, one loss and a multiplier of 1 end class B with 300 + 600 = 900 coins and 1 +
        // 2 = 3 gems.
        logic.SetTournamentData(new TournamentData { tournamentId = "CLASS_B", mode = TournamentMode.Free, isFirstEntrance = false, prizeMultiplier = 1, winsCount = 2, lastWinsCount = 1, losesCount = 1, lastLosesCount = 1 });
        int cash = (int)ScoreManager.Instance.userTotalClassicCash, gems = UserResource.Instance.GemCount;
        var race = RacePanel(logic);
        race.Show(false);
        // The totals count up over frames, so 600 frames run before the labels are read.
        EngineLoop.Run(600);
        Assert.Equal((cash + 900).ToString("#,0"), race.CoinTotal.countLabel.text);
        Assert.Equal((gems + 3).ToString("#,0"), race.GemTotal.countLabel.text);
        Assert.Equal(cash + 900, (int)ScoreManager.Instance.userTotalClassicCash);
        var end = kept.Events["TournamentEnd"];
        Assert.Equal(new object[] { "CLASS_B", 1, 2 }, new[] { end["Name"], end["Lose"], end["Win"] });
    }

    [Fact]
    public void AfterAWinTheAwardCountsUpFromTheTotalOfTheWinsBefore()
    {
        var logic = Logic();
        // Three wins with two already counted, and the reward marked as increased.
        logic.SetTournamentData(new TournamentData { tournamentId = "CLASS_C", mode = TournamentMode.Free, isFirstEntrance = false, prizeMultiplier = 1.5f, winsCount = 3, lastWinsCount = 2, isRewardIncreased = true });
        logic.SetPrizes();
        // The award counts up from the sum of the prizes before the last win; the current prize is
        // (100 + 200 + 400) x 1.5 = 1050.
        Assert.Equal(450, (int)logic.previousPrize.coinCountPrize);   // (100 + 200) x 1.5
        Assert.Equal(1050, (int)logic.currPrize.coinCountPrize);
    }

    [Fact]
    public void ALostTournamentRaceGoesBackToTheTournamentInTheGarage()
    {
        GameManager.Instance.gameMode = GameMode.RealtimeNetwork;
        GameManager.Instance.realTimeMode = RealTimeMode.Tournament;
        // The private loss handler is called as the network race would call it.
        typeof(ShadowRacerMatchMaker).GetMethod("OnlostTournament", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(ShadowRacerMatchMaker.Instance, null);
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "ClassicGarage", 100));
        // The bag entry tells the garage to open in tournament mode.
        Assert.True(LevelChange.Bag.ContainsKey("TournamentMode"));
    }

    [Fact]
    public void AHeldRewardTournamentThatHasEndedIsPaidAndItsScoreRecordedWhenTheTournamentsOpen()
    {
        ServerOn(DayOfWeek.Friday);
        // The reward tournament ended a minute ago, while the player still holds it.
        server.RewardTournamentEnd = server.Now.AddMinutes(-1);
        Level(2);
        var menu = MainMenu(out TournamentPanel panel);
        SceneHost.Open<AnalyticsIntegration>();
        // Two wins with a multiplier of 2 give (5 + 10) x 2 = 30 reward score.
        menu.tournamentLogic.SetTournamentData(new TournamentData { tournamentId = "NOWRUZ_TOURNAMENT", mode = TournamentMode.RewardTournament, isFirstEntrance = false, prizeMultiplier = 2, winsCount = 2, lastWinsCount = 2 });
        EngineLoop.Run(3);

        menu.TournamentButton();
        Assert.True(EngineLoop.RunUntil(() => panel.gameObject.activeSelf, 500));
        // An ended tournament is disabled, so its card header is hidden below.
        Assert.Equal(RewardTournamentData.State.disable, TournamentLogic.rewardTournamentData.aciveState);
        ReawardTournamentHistory.item record = History().history.Single();
        Assert.Equal(30, (int)record.tournamentDetail.score);
        Assert.Equal(2, (int)record.tournamentDetail.wins);
        Assert.Equal(30, ItemMaster.GetCount(ItemMaster.ItemType.RealRewardScore));
        Assert.Null(menu.tournamentLogic.GetTournamentDataId());
        Assert.False(panel.rewardHeader.activeSelf);
    }

    static ReawardTournamentHistory History() { return EzSaverExtension.ReadFromFile<ReawardTournamentHistory>(null, "ReawardTournamentHistory"); }

    [Fact]
    public void RewardRecordsGiveTheirScoreAtOnceAndStayPendingUntilTheServerTakesThem()
    {
        // The two diamond records add 20 and 0, the ad record 2 and the tournament record 35, as
        // the next assert checks: 57 in all.
        RealRewardScoreSender.AddRecord(ReawardTournamentHistory.itemType.diamond, null, new ReawardTournamentHistory.DiamondDetail { count = 250 });
        RealRewardScoreSender.AddRecord(ReawardTournamentHistory.itemType.diamond, null, new ReawardTournamentHistory.DiamondDetail { count = 99 });
        RealRewardScoreSender.AddRecord(ReawardTournamentHistory.itemType.ads, null, ad: new ReawardTournamentHistory.AdDetail { data = "video" });
        RealRewardScoreSender.AddRecord(ReawardTournamentHistory.itemType.tournament, new ReawardTournamentHistory.TournamentDetail { wins = 3, score = 35, multiplayer = 1 });
        Assert.Equal(20 + 0 + 2 + 35, ItemMaster.GetCount(ItemMaster.ItemType.RealRewardScore));
        // Records get ids 1 to 4 in the order they were added.
        Assert.Equal(new[] { 1, 2, 3, 4 }, History().history.Select(h => h.id).ToArray());

        // Signed out, the sender sends nothing and all four records stay pending.
        typeof(DormevoLogin).GetProperty("IsLogined").SetValue(null, false);
        SceneHost.Open<RealRewardScoreSender>();
        EngineLoop.Run(20);
        Assert.Equal(4, History().pendingIndexes.Count);

        // In the next run, signed in, the sender submits the four pending records, each as one
        // hit.
        GameRun.NextRun();
        ServerRun.SignIn();
        SceneHost.Open<RealRewardScoreSender>();
        Assert.True(EngineLoop.RunUntil(() => History().pendingIndexes.Count == 0, 300));
        Assert.Equal(4, server.Hits("Tournamentscores/submitTournamentScore"));
        // Sent records are no longer pending, so another run sends none again.
        GameRun.NextRun();
        ServerRun.SignIn();
        SceneHost.Open<RealRewardScoreSender>();
        EngineLoop.Run(20);
        Assert.Equal(4, server.Hits("Tournamentscores/submitTournamentScore"));

        RealRewardTournamentRankingData rank = null;
        HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/getTournamnetInfo", "userId=0", r => rank = Newtonsoft.Json.JsonConvert.DeserializeObject<RealRewardTournamentRankingData>(r.Response));
        Assert.True(EngineLoop.RunUntil(() => rank != null, 300));
        // The server's score equals the local total, 20 + 0 + 2 + 35 = 57.
        Assert.Equal(57, rank.score);
    }
}
