/*
 * Plays the knockout league against a GameServer started for each test, with the game pointed at
 * it through GAME_SERVER_URL and the knockout wait cut to one second. The flow runs from mode
 * select through the garage, the league selector and the countdown scene with its sign-up and
 * online count, to the knockout tree and then a round whose end posts the score and loads the wait
 * scene. Each step is awaited by scene name over engine frames. Scenes are built by hand with
 * SceneHost.Open, whose returned components the tests index in the order of the types passed.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The knockout league (pick a league, countdown, the round, opponents' cards, level) against the game server stand-in.
public class KnockoutTests : IDisposable
{
    readonly GameServer server = new GameServer();

    public KnockoutTests()
    {
        GameRun.NewPlayer();
        // One second keeps the move from the countdown to the knockout tree short enough to wait
        // for in frames.
        server.KnockoutWaitSeconds = 1;
        server.Start();
        // Set before signing in, so the game's requests reach this server.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        ServerRun.SignIn();
    }

    public void Dispose()
    {
        // Cleared so that later tests do not call a stopped server.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        server.Stop();
    }

    // The scene's countdown: a label with the countdown script, hidden until shown.
    static CountdownAnimation Countdown()
    {
        // The cast takes the second opened component, the countdown script, not the label.
        return (CountdownAnimation)SceneHost.Open("Countdown", typeof(UILabel), typeof(CountdownAnimation))[1];
    }

    [Fact]
    public void APlayerPaysForALeagueWaitsTheCountdownAndTheRoundPostsItsScore()
    {
        // Leaves 2500 cash; league 2's sign-up takes 2000 of it, leaving the 500 checked below.
        ScoreManager.Instance.ClassicCashWithdrawing(ScoreManager.Instance.userTotalClassicCash - 2500);   // 20,000 for a new player
        ScoreManager.Instance.IncKnockoutXp(250);
        SceneHost.Open<ModeselectMenu>().KnockOutChoice();
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "ClassicGarage", 200));
        GameManager.Instance.UserFullCarName = "Peykan Javanan";   // the garage's race button sets it

        SceneHost.Open<KnockoutLeagueSelectorMenu>().LeagueType2Button();
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "KnockoutLeagueCountdown", 200));
        Assert.Equal("2", GameManager.Instance.KnockoutLeagueType);

        // The countdown scene: the countdown, the sign-up menu with its labels, the online count.
        var countdown = Countdown();
        var menu = (KnockoutXpAndLevel)SceneHost.Open("Menu", typeof(KnockoutLeagueCountdownMenu), typeof(KnockoutXpAndLevel))[1];
        // The fee leaves the cash only once the server answers the sign-up.
        Assert.True(EngineLoop.RunUntil(() => ScoreManager.Instance.userTotalClassicCash < 2500, 2000));
        // Opened once the sign-up is answered, so the count holds this player.
        var online = (GetOnlineKnockoutUsers)SceneHost.Open("Online", typeof(UILabel), typeof(GetOnlineKnockoutUsers))[1];
        Assert.Equal(500f, ScoreManager.Instance.userTotalClassicCash);
        Assert.Equal("500", menu.CashLabel.text);
        Assert.Equal("2", menu.levelLabel.text);   // 250 XP: level 1 takes 100
        Assert.Equal("150", menu.xpLable.text);
        Assert.True(countdown.gameObject.activeSelf);
        Assert.True(EngineLoop.RunUntil(() => online.Title.enabled, 2000));
        Assert.Equal("1", online.GetComponent<UILabel>().text);

        // After the one-second wait the countdown moves on to the knockout tree.
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "KnockoutTree", 200));

        // The round (the knockout tree starts it): the player's car, the countdown and the scene's agent.
        LevelChange.LoadLevelAsync("TestLevel");
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "TestLevel", 200));
        // Built inactive, so CarMove's curve is set before Awake runs on activation.
        var car = new GameObject("PlayerCar") { tag = "Player" };
        car.SetActive(false);
        car.AddComponent<Rigidbody>();
        car.AddComponent<CarMove>().speedCurve = AnimationCurve.Linear(0, 0, 1, 1);
        car.SetActive(true);
        Countdown();
        var agent = SceneHost.Open<GameManagerAgent>();
        CountdownAnimation.Instance.Show();
        // The agent gets the end timer only after the countdown has played.
        Assert.True(EngineLoop.RunUntil(() => agent.GetComponent<EndGameOnSystemTime>() != null, 300));
        var end = agent.GetComponent<EndGameOnSystemTime>();
        // endTime is private, so it is read by reflection; the 85 to 90 second window allows for
        // the frames already run.
        var endTime = (DateTime)typeof(EndGameOnSystemTime).GetField("endTime", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(end);
        Assert.InRange((endTime - DateTime.Now).TotalSeconds, 85, 90);   // league 2 races 90 seconds

        for (int i = 0; i < 4; i++) ScoreManager.Instance.IncCloseOvertake();
        ScoreManager.Instance.currentClassicStat.UpdatedScoreAndMoneyData();
        int score = (int)(float)ScoreManager.Instance.currentClassicStat.TotalScore;
        Assert.True(score >= 1000);   // four overtakes are worth 1,000
        // Counts OnGameEnded to prove the round ends exactly once; the handler is removed
        // afterwards.
        int ended = 0;
        System.Action count = () => ended++;
        GameManager.Instance.OnGameEnded += count;
        end.SetEndTimeFromNow(0);   // the 90 seconds are over
        // The posted score must equal the one computed here from the same stats.
        Assert.True(EngineLoop.RunUntil(() => server.KnockoutScoreOf(GameManager.Instance.UserName) != null, 300));
        Assert.Equal(score, server.KnockoutScoreOf(GameManager.Instance.UserName));
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "KnockoutWaitForNextRun", 200));
        GameManager.Instance.OnGameEnded -= count;
        Assert.Equal(1, ended);
    }

    [Fact]
    public void TooLittleCashOffersTheCoinShopAndAFailedSignUpCostsNothing()
    {
        ScoreManager.Instance.ClassicCashWithdrawing(16000);   // a new player starts with 20,000
        ((MenuControlBase)SceneHost.Open("KnockoutLeagueSelector", typeof(UIPanel), typeof(MenuControlBase))[1]).Show(true);
        EngineLoop.Run(2);
        string league = GameManager.Instance.KnockoutLeagueType;
        // With 4000 cash league 3 is refused: a NOTENOUGHCASH box shows and the chosen league
        // stays as it was; Yes then leaves only the Shop scene loaded.
        SceneHost.Open<KnockoutLeagueSelectorMenu>().LeagueType3Button();
        var box = UnityEngine.Object.FindObjectOfType<EzMessageBox>();
        Assert.Equal(Localization.Get("NOTENOUGHCASH"), box.messageLable.text);
        Assert.Equal(league, GameManager.Instance.KnockoutLeagueType);
        UICamera.Click(box.YesButton.gameObject);
        EngineLoop.Run(3);
        Assert.Equal(new[] { "Shop" }, UnityEngine.SceneManagement.SceneManager.LoadedScenes);

        // League 1 is within reach, but the server is gone when the countdown signs up.
        SceneHost.Open<KnockoutLeagueSelectorMenu>().LeagueType1Button();
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "KnockoutLeagueCountdown", 200));
        // Stopping the server before the countdown scene opens makes its sign-up fail; the
        // connecting overlay shows and then goes.
        server.Stop();
        var countdown = Countdown();
        var menu = (KnockoutXpAndLevel)SceneHost.Open("Menu", typeof(KnockoutLeagueCountdownMenu), typeof(KnockoutXpAndLevel))[1];
        Assert.NotNull(GameObject.Find("ConnectingUI(Clone)"));
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("ConnectingUI(Clone)") == null, 2000));   // the sender gave up
        // Nothing was charged: cash stays at 4000, shown with a group separator, the level is 1,
        // and the countdown stays hidden.
        Assert.Equal(4000f, ScoreManager.Instance.userTotalClassicCash);
        Assert.Equal("4,000", menu.CashLabel.text);
        Assert.Equal("1", menu.levelLabel.text);
        Assert.False(countdown.gameObject.activeSelf);
    }

    [Fact]
    public void AnOpponentsCardSendsAFriendRequestToPlayersButNotToBotsOrOneself()
    {
        // The player's own id, 7, is matched against the ids the card is given.
        UserManager.Instance.userProfile.UserID = 7;
        var card = SceneHost.Open<KnockoutCardLogic>();
        // Data for a finished match: the left player won, and no add button shows before friend
        // data is set.
        card.SetData(null, null, "Sara", "Bot", "12", "3", "5,400", "1,200", "Peykan", "Pride", true, false);
        Assert.Equal("Sara", card.LeftUserName.text);
        Assert.Equal("1,200", card.RightUserRecord.text);
        Assert.True(card.LeftUserWin.activeSelf);
        Assert.False(card.RightUserWin.activeSelf);
        Assert.False(card.LeftButton.activeSelf);

        // The left id is the player's own, so only the right side offers adding; the two false
        // flags mark both sides as real players.
        card.SetFriendData("7", "31", false, false);
        Assert.False(card.LeftButton.activeSelf);   // the player's own card
        Assert.True(card.RightButton.activeSelf);
        // One request reaches the server, and the button hides so it cannot be sent twice.
        card.OnRightAddButton();
        Assert.True(EngineLoop.RunUntil(() => server.Hits("friends/sendRequest") == 1, 2000));
        Assert.False(card.RightButton.activeSelf);

        // Both sides are bots now, so neither button sends anything; the hit count is still 1
        // after 100 frames.
        card.SetFriendData("31", "44");   // bots by default
        card.OnLeftAddButton();
        card.OnRightAddButton();
        EngineLoop.Run(100);
        Assert.Equal(1, server.Hits("friends/sendRequest"));
        Assert.False(card.LeftButton.activeSelf);
    }
}
