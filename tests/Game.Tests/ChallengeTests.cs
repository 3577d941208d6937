/*
 * Runs the friend-challenge flow against a GameServer started for each test, with this device
 * signed in under a nickname and other players' devices simulated by raw HTTP posts to the same
 * server. Each test builds the scenes it needs by opening components through SceneHost and wiring
 * in their prefabs, avatar textures and popups. It then steps EngineLoop until a condition holds
 * or a frame limit runs out. The helpers chain together: AddFriend sets up a server friendship,
 * CreateChallenge goes through the new-challenge menu to the garage, RaceScene loads TestLevel
 * with an end screen, and Race scores points and lets the race clock end the race. The constructor
 * publishes the server's URL in GAME_SERVER_URL and Dispose clears it and stops the server.
 */
using System;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// Challenge a friend against the game server stand-in, started here on a free port; Sara plays on this device.
public class ChallengeTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so each test gets its own server,
    /// and Dispose stops it after that test.
    /// </summary>
    readonly GameServer server = new GameServer();

    /// <summary>
    /// The steps run in a set order: a fresh player first, then the server, whose Url is put in the
    /// environment before the sign-in runs.
    /// </summary>
    public ChallengeTests()
    {
        GameRun.NewPlayer();
        server.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        ServerRun.SignIn();
        UserManager.Instance.userProfile.NickName = "Sara";
        UserManager.Instance.SaveToFile(false); // a player with a name: the save goes to disk
        ScoreManager.Instance.ResetClassicParams(); // a new launch has no race stats yet
    }

    public void Dispose()
    {
        // The variable is cleared before the server stops, so no later test can pick up the
        // address of a stopped server.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        server.Stop();
    }

    /// <summary>
    /// Sets the static IsLogined property to false through reflection, with a null target because
    /// the property is static; tests call this to make record submissions fail.
    /// </summary>
    static void SignOut() { typeof(DormevoLogin).GetProperty("IsLogined").SetValue(null, false); }

    // Another player's device posting to the same server (an unsealed request: its form and package).
    JToken Other(string username, string route, string form)
    {
        // The HttpClient is disposed at the end of each call, and the call blocks on .Result, so
        // the reply has arrived before Other returns.
        using var http = new HttpClient();
        // The sender is named by a URL-escaped JSON package. For example, username "Reza" with
        // form "x=1" gives the body x=1&package=%7B%22username%22%3A%22Reza%22%7D.
        string body = form + "&package=" + Uri.EscapeDataString(JsonConvert.SerializeObject(new { username }));
        string reply = http.PostAsync(server.Url + route, new StringContent(body)).Result.Content.ReadAsStringAsync().Result;
        // The reply's "data" field holds JSON text rather than an object, so it is parsed a second
        // time.
        return JToken.Parse((string)JObject.Parse(reply)["data"]);
    }

    long IdOf(string username) { return (long)Other(username, "Highwayracerusers/getUserId", "username=" + username)["userId"]; }

    // A player (the name is his device and his nickname) who is Sara's friend on the server.
    long AddFriend(string username)
    {
        // The nickname and avatar are set first, so the player shows up with a name in the local
        // player's friend lists.
        Other(username, "Highwayracerusers/changeUsername", "nickname=" + username + "&avatar=1");
        long id = IdOf(username);
        // The new player sends the request, and the local player, identified by GameManager's
        // UserName, accepts it. First throws if the friend list has no entry with this id.
        Other(username, "friends/sendRequest", "friendUserId=" + IdOf(GameManager.Instance.UserName));
        long request = (long)Other(GameManager.Instance.UserName, "friends/getFriends", "x=1")["data"].First(f => (long)f["id"] == id)["request_id"];
        Other(GameManager.Instance.UserName, "friends/acceptRequest", "requestId=" + request);
        return id;
    }

    static AvatarDB Avatars()
    {
        // Three textures cover avatar indexes 0 to 2; every simulated player here uses avatar 1.
        var db = SceneHost.Open<AvatarDB>();
        db.Avatars = new[] { new Texture2D(2, 2), new Texture2D(2, 2), new Texture2D(2, 2) };
        return db;
    }

    // The level's panel, shown: message boxes open over it.
    static void Panel() { ((MenuControlBase)SceneHost.Open("Panel", typeof(MenuControlBase), typeof(UIPanel))[0]).Show(true); }

    static NewChallengeMenu OpenNewChallengeMenu()
    {
        // The panel is shown first, so the menu's message boxes have something to open over.
        Panel();
        var menu = SceneHost.Open<NewChallengeMenu>();
        menu.avatarDB = Avatars();
        menu.FriendUIPrefab = Resources.Load<FriendChoiceUnit>("Prefabs/FriendChoiceUnit").gameObject;
        menu.SelectedAvatarsTextures = Enumerable.Range(0, 4).Select(i => SceneHost.Open<UITexture>()).ToArray();
        menu.informivePopUp = SceneHost.Open<InformivePopUp>();
        return menu;
    }

    // The scene's option toggles: each hands its first value to the menu as it starts.
    static void Options(string fee)
    {
        // Each toggle gets exactly one option, so the value passed in is the one the menu reads.
        // The step at the end lets the toggles start and hand their values over.
        Toggle(ToggleableString.Type.DayNight, "Night");
        Toggle(ToggleableString.Type.Location, "City");
        Toggle(ToggleableString.Type.MatchDuration, "20");
        Toggle(ToggleableString.Type.RecordDuration, "40");
        Toggle(ToggleableString.Type.EntranceFee, fee);
        Toggle(ToggleableString.Type.TrafficDensity, "5");
        Toggle(ToggleableString.Type.TwoWay, "true");
        Toggle(ToggleableString.Type.Open, "false");
        EngineLoop.Step();
    }

    static void Toggle(ToggleableString.Type type, string value)
    {
        // A new ToggleableString is opened for each call, and only its type tells the menu which
        // setting it carries.
        var toggle = SceneHost.Open<ToggleableString>();
        toggle.type = type;
        toggle.Options = new[] { new ToggleableString.KeyValueString { LocalizationKey = value, Value = value } };
    }

    static ChallengeMenu OpenChallengeMenu()
    {
        Panel();
        var menu = SceneHost.Open<ChallengeMenu>();
        menu.avatarDb = Avatars();
        menu.ChallengeCardPrefab = Resources.Load<ChallengeCard>("Prefabs/ChallengeCard").gameObject;
        menu.FriendPrefab = Resources.Load<FriendViewScripts>("Prefabs/FriendViewScripts").gameObject;
        menu.yesNoPopUp = SceneHost.Open<YesNoPopUp>();
        menu.informive = SceneHost.Open<InformivePopUp>();
        return menu;
    }

    // The race scene (loaded from the garage): the player's car, the end screen among the menus, the menu manager and
    // the scene's agent, which sets the race up for the mode.
    static ChallengeEndUI RaceScene()
    {
        // The scene load is asynchronous, so frames are stepped until LevelChange reports
        // TestLevel before any of the scene's objects are built.
        LevelChange.LoadLevelAsync("TestLevel");
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "TestLevel", 100));
        var car = new GameObject("PlayerCar");
        // The car stays inactive while its components are added and set up. Unity delays Awake on
        // an inactive object until it is switched on, so CarMove first wakes with its maxSpeed and
        // speed curve already in place.
        car.SetActive(false);
        car.tag = "Player";
        car.AddComponent<Rigidbody>();
        var move = car.AddComponent<CarMove>();
        move.maxSpeed = 140;
        move.speedCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        car.SetActive(true);
        new GameObject("MainCamera").AddComponent<Camera>().tag = "MainCamera";
        // The traffic is the classic race's part: here its pool is empty.
        SceneHost.Open<TrafficManager>().numberOfCarsInPool = 0;
        var endUI = SceneHost.Open<ChallengeEndUI>();
        // The end screen gets its own UIRoot, and it must still be hidden after the first step,
        // once the agent has set the race up.
        endUI.gameObject.AddComponent<UIRoot>();
        endUI.avatarDb = Avatars();
        endUI.FriendPrefab = Resources.Load<FriendViewScripts>("Prefabs/FriendViewScripts").gameObject;
        endUI.informivePopUp = SceneHost.Open<InformivePopUp>();
        endUI.EndedObj.SetActive(false); // shown once the challenge is over
        SceneHost.Open<MenuManager>().defaultMenu = "GameUI";
        SceneHost.Open<GameManagerAgent>();
        EngineLoop.Step();
        Assert.False(endUI.gameObject.activeInHierarchy);
        return endUI;
    }

    // The countdown starts the race; four close overtakes score 4 x 250; the race clock ends it.
    static void Race(ChallengeEndUI endUI)
    {
        // The multiplier is set before StartGame; with a multiplier of 1, four close overtakes
        // give the 1,000 record that the end screen shows.
        ScoreManager.Instance.ScoreMultiplier = 1; // the car picked in the garage
        GameManager.Instance.StartGame();
        for (int i = 0; i < 4; i++) ScoreManager.Instance.IncCloseOvertake();
        // This pushes the overtake score into the stat that the end screen reads. Waiting up to
        // 3100 frames leaves room for the race clock to end the race.
        ScoreManager.Instance.currentClassicStat.UpdatedScoreAndMoneyData();
        Assert.True(EngineLoop.RunUntil(() => endUI.gameObject.activeInHierarchy, 3100));
        Assert.Equal("1,000", endUI.RecordLabel.text);
    }

    // Sara invites Reza to a match through the new-challenge menu; she is in the garage after.
    long CreateChallenge(long reza)
    {
        var menu = OpenNewChallengeMenu();
        // The wait also needs a user id, since -1 means the device doesn't know its server id yet.
        Assert.True(EngineLoop.RunUntil(() => menu.FriendsGrid.transform.childCount == 1 && UserManager.Instance.userProfile.UserID != -1, 500));
        Options("400");
        // Start stays disabled until a friend is picked. After that, "2/4" counts the local player
        // and that one friend against a limit of four, and a 400 fee shows a 640 prize.
        Assert.False(menu.StartButton.isEnabled);
        FriendChoiceUnit friend = menu.FriendsGrid.GetComponentInChildren<FriendChoiceUnit>();
        Assert.Equal(reza, friend.UserID);
        friend.OnButton();
        Assert.True(menu.StartButton.isEnabled);
        Assert.Equal("2/4", menu.ParticipantsLabel.text);
        Assert.Equal("640", menu.PrizeLabel.text);
        menu.StartChallenge();
        // Starting the challenge takes the player to ClassicGarage, and the new match's id is read
        // from GameManager.
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "ClassicGarage", 500));
        return GameManager.Instance.ChallengeId;
    }

    [Fact]
    public void AChallengeIsSetRacedSentShownAndListed()
    {
        long reza = AddFriend("Reza");
        float cash = ScoreManager.Instance.userTotalClassicCash;

        long match = CreateChallenge(reza);
        // The 400 entrance fee comes out of the classic cash as the challenge is created.
        Assert.Equal(cash - 400, ScoreManager.Instance.userTotalClassicCash);
        Assert.Equal(GameMode.FriendPlay, GameManager.Instance.gameMode);
        Assert.Equal(20, GameManager.Instance.GameTime);
        Assert.True(GameManager.Instance.IsTowWayGame);

        ChallengeEndUI endUI = RaceScene();
        Race(endUI);
        // The end screen has sent the record and no record is waiting for recovery, so the
        // submission was accepted.
        Assert.True(EngineLoop.RunUntil(() => endUI.MatchRootObj.activeSelf, 200));
        Assert.False(endUI.FailedStateRoot.activeSelf);
        Assert.True(ChallengeRecordsRecovery.Instance.IsEmpty());
        var views = endUI.FriendsGrid.GetComponentsInChildren<FriendViewScripts>();
        Assert.Equal(2, views.Length);
        FriendViewScripts mine = views.Single(v => v.UserId == UserManager.Instance.userProfile.UserID);
        Assert.True(EngineLoop.RunUntil(() => mine.ScoreLabel.text == "1,000", 200));
        Assert.True(mine.MedalObj.activeSelf);
        // The challenge's clock (ChallengeTimeAgent: records close 10 s before its 40 s) runs out while the screen is
        // up: its time-over event does not end the race again, and the screen shows the challenge is over.
        endUI.OnGameEnd();
        Assert.True(EngineLoop.RunUntil(() => endUI.EndedObj.activeSelf, 2000));
        // Even after OnGameEnd, the server has taken exactly one submission, so the time-over
        // event doesn't send the record again.
        Assert.Equal(1, server.Hits("Matchrecords/submitrecord"));
        Assert.False(endUI.RematchButton.gameObject.activeSelf);
        Assert.Equal(Localization.Get("CHALLENGE_OVER"), endUI.timeLabel.text);
        Assert.Equal("1,000", endUI.RecordLabel.text);

        // The list the end screen leads to: the match, Sara's record and Reza's invitation still open.
        endUI.ListLevelButton();
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "ChallengeLevel", 100));
        var list = OpenChallengeMenu();
        Assert.True(EngineLoop.RunUntil(() => list.ChallengeGrid.transform.childCount == 1, 500));
        var card = list.ChallengeGrid.GetComponentInChildren<ChallengeCard>();
        // The card name holds long.MaxValue minus the match id, so the number in the name gets
        // smaller as the id gets larger.
        Assert.Equal("Challenge" + (long.MaxValue - match), card.name);
        Assert.True(card.PlayButton.activeSelf);
        var players = card.FriendsGrid.GetComponentsInChildren<FriendViewScripts>();
        // The list card shows the score without a thousands separator ("1000"), while the end
        // screen shows "1,000".
        Assert.Equal("1000", players.Single(p => p.UserId != reza).ScoreLabel.text);
        Assert.Equal(Localization.Get("PENDING"), players.Single(p => p.UserId == reza).StatuesLabel.text);
        Assert.False(list.NoChallengeObject.activeSelf);
    }

    // A match another player sets up: the players it invites (user ids), its fee, open or not.
    long OtherCreates(string username, int fee, bool open, params long[] invited)
    {
        // The match data is an anonymous object whose property names and casing are the keys sent
        // to the server. istwoway and open are sent as the strings "true" and "false", and UserIds
        // lists the invited players.
        var info = new { DayTime = "Day", Location = "City", matchDuration = 60, recordDuration = 3600, entranceFee = fee, trafficDensity = 3, istwoway = "false", open = open ? "true" : "false", UserIds = invited, nickname = username };
        return (long)Other(username, "matches/create", "matchData=" + Uri.EscapeDataString(JsonConvert.SerializeObject(info)))["data"]["matchId"];
    }

    [Fact]
    public void TheListShowsInvitationsAndOpenMatchesAndPlayingOneTakesItsFee()
    {
        // Only this player's nickname is set here. The open match's creator never sets one, so the
        // test doesn't depend on it.
        Other("Reza", "Highwayracerusers/changeUsername", "nickname=Reza&avatar=1");
        long sara = IdOf(GameManager.Instance.UserName);
        // The invitation's 30,000 fee is what makes playing it fail below: it only opens a message
        // box and takes no cash.
        long expensive = OtherCreates("Reza", 30000, false, sara);
        long open = OtherCreates("Ali", 300, true);
        float cash = ScoreManager.Instance.userTotalClassicCash;

        var menu = OpenChallengeMenu();
        Assert.True(EngineLoop.RunUntil(() => menu.ChallengeGrid.transform.childCount == 1, 500));
        // The first list tells the device its user id.
        Assert.Equal(sara, UserManager.Instance.userProfile.UserID);
        var invitation = menu.ChallengeGrid.GetComponentInChildren<ChallengeCard>();
        Assert.Equal("Challenge" + (long.MaxValue - expensive), invitation.name);
        Assert.Equal("30,000", invitation.EntranceFeeLabel.text);
        invitation.OnPlayButton();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<EzMessageBox>());
        Assert.Equal(cash, ScoreManager.Instance.userTotalClassicCash);

        // SetOpenState switches the list to open matches. The grid is rebuilt asynchronously, so
        // the test waits until its first card is the open match.
        menu.SetOpenState();
        Assert.True(EngineLoop.RunUntil(() => menu.ChallengeGrid.GetComponentInChildren<ChallengeCard>()?.name == "Challenge" + (long.MaxValue - open), 500));
        menu.ChallengeGrid.GetComponentInChildren<ChallengeCard>().OnPlayButton();
        // Joining the open match takes its 300 fee and copies the match's 60 duration into
        // GameTime.
        Assert.Equal(cash - 300, ScoreManager.Instance.userTotalClassicCash);
        Assert.Equal(open, GameManager.Instance.ChallengeId);
        Assert.Equal(GameMode.FriendPlay, GameManager.Instance.gameMode);
        Assert.Equal(60, GameManager.Instance.GameTime);
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "ClassicGarage", 100));
    }

    // An open match fills up while Sara races it: the server takes no record from her, a retry sends it again and the
    // record is kept for later.
    [Fact]
    public void ARecordTheServerDoesNotTakeIsSentAgainOnRetryAndKept()
    {
        Other("Ali", "Highwayracerusers/changeUsername", "nickname=Ali&avatar=1");
        long open = OtherCreates("Ali", 300, true);
        var menu = OpenChallengeMenu();
        Assert.True(EngineLoop.RunUntil(() => UserManager.Instance.userProfile.UserID != -1, 500));
        menu.SetOpenState();
        Assert.True(EngineLoop.RunUntil(() => menu.ChallengeGrid.GetComponentInChildren<ChallengeCard>()?.name == "Challenge" + (long.MaxValue - open), 500));
        menu.ChallengeGrid.GetComponentInChildren<ChallengeCard>().OnPlayButton();
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "ClassicGarage", 100));
        // With the creator plus these three players, the open match has four records before the
        // local player's arrives, and the server then refuses it.
        foreach (string name in new[] { "Reza", "Mina", "Nima" })
        {
            Other(name, "Highwayracerusers/changeUsername", "nickname=" + name + "&avatar=1");
            Other(name, "Matchrecords/submitrecord", "match_id=" + open + "&record=500");
        }
        // The hit count is taken after the other players' submissions, so the wait below counts
        // only the local player's sends.
        int sent = server.Hits("Matchrecords/submitrecord");

        ChallengeEndUI endUI = RaceScene();
        Race(endUI);
        Assert.True(EngineLoop.RunUntil(() => endUI.FailedStateRoot.activeSelf, 200));
        endUI.RetryButton();
        // Two more hits means one send at the race's end and one from the retry, and both end in
        // the failed state.
        Assert.True(EngineLoop.RunUntil(() => server.Hits("Matchrecords/submitrecord") == sent + 2 && endUI.FailedStateRoot.activeSelf, 200));
        Assert.False(endUI.MatchRootObj.activeSelf);
        // The refused 1,000 record stays stored for this match id.
        Assert.Equal(1000, ChallengeRecordsRecovery.Instance.GetUnsubmittedRecord(open));
    }

    [Fact]
    public void TheNewChallengeMenuWantsAFriendAtMostFourPlayersAndTheFee()
    {
        var menu = OpenNewChallengeMenu();
        // With no friends yet, the menu shows the NO_FRIEND popup and the choose-friend alert once
        // the empty list arrives.
        Assert.True(EngineLoop.RunUntil(() => menu.informivePopUp.LocalizeProperty.key == "NO_FRIEND", 500));
        Assert.True(menu.informivePopUp.gameObject.activeSelf);
        Assert.True(menu.ChooseFriendAlert.activeSelf);

        foreach (string name in new[] { "Reza", "Ali", "Mina", "Nima" }) AddFriend(name);
        menu.informivePopUp.Close();
        menu.RefreshFriends();
        Assert.True(EngineLoop.RunUntil(() => menu.FriendsGrid.transform.childCount == 4, 500));
        Options("30000");
        var friends = menu.FriendsGrid.GetComponentsInChildren<FriendChoiceUnit>();
        // Three friends plus the local player reach the four-player limit. A fourth pick is
        // refused with FRIENDS_ERROR and is not marked, and unpicking one drops the count to 3/4.
        for (int i = 0; i < 3; i++) friends[i].OnButton();
        Assert.Equal("4/4", menu.ParticipantsLabel.text);
        friends[3].OnButton();
        Assert.Equal("4/4", menu.ParticipantsLabel.text);
        Assert.Equal("FRIENDS_ERROR", menu.informivePopUp.LocalizeProperty.key);
        Assert.False(friends[3].SelectedSprite.enabled);
        friends[0].OnButton();
        Assert.Equal("3/4", menu.ParticipantsLabel.text);

        float cash = ScoreManager.Instance.userTotalClassicCash;
        // With a 30000 fee, starting only opens a message box: no create request reaches the
        // server and no cash is taken.
        menu.StartChallenge();
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<EzMessageBox>());
        EngineLoop.Run(5);
        Assert.Equal(0, server.Hits("matches/create"));
        Assert.Equal(cash, ScoreManager.Instance.userTotalClassicCash);
    }

    [Fact]
    public void AnEndScreenThatCannotReachTheServerKeepsTheRecordAndTheListSendsItNextRun()
    {
        long match = CreateChallenge(AddFriend("Reza"));
        ChallengeEndUI endUI = RaceScene();
        // Signing out after the race scene is built and before the race starts makes the end
        // screen's submission fail.
        SignOut();
        Race(endUI);
        Assert.True(EngineLoop.RunUntil(() => endUI.FailedStateRoot.activeSelf, 200));
        // After a failure, the buttons stay available and the match view stays hidden.
        Assert.True(endUI.ButtonsRoot.activeSelf);
        Assert.False(endUI.MatchRootObj.activeSelf);
        Assert.Equal(1000, ChallengeRecordsRecovery.Instance.GetUnsubmittedRecord(match));
        endUI.RetryButton();
        // The retry also fails while signed out, so the record stays waiting.
        Assert.True(EngineLoop.RunUntil(() => endUI.FailedStateRoot.activeSelf, 200));
        endUI.MenuButton();
        Assert.True(EngineLoop.RunUntil(() => LevelChange.loadedLevelName == "MainMenu", 100));

        // NextRun stands for a new launch of the game. The record is still stored after it, and
        // opening the challenge list sends it, which empties the recovery store.
        GameRun.NextRun();
        ServerRun.SignIn();
        Assert.Equal(1000, ChallengeRecordsRecovery.Instance.GetUnsubmittedRecord(match));
        var list = OpenChallengeMenu();
        Assert.True(EngineLoop.RunUntil(() => ChallengeRecordsRecovery.Instance.IsEmpty(), 500));
        // The match as the server now has it shows the recovered 1,000 as the local player's
        // highest record.
        var record = Other("Reza", "matches/getMatchById", "matchId=" + match)["Participants"].Single(p => (long)p["user_id"] == UserManager.Instance.userProfile.UserID)["highestrecord"];
        Assert.Equal(1000, (int)record);
    }

    [Fact]
    public void TheDataSenderReportsAFailedSendAndSendsAgainOnRetry()
    {
        long match = CreateChallenge(AddFriend("Reza"));
        ChallengeEndUI endUI = RaceScene();
        ScoreManager.Instance.ScoreMultiplier = 1;
        // Here the sender is attached and driven by hand instead of through a race.
        // OnSubmittingEnd reports true or false, and null means no answer yet.
        var sender = endUI.gameObject.AddComponent<ChallengeDataSender>();
        sender.EndUI = endUI;
        bool? sent = null;
        sender.OnSubmittingEnd = ok => sent = ok;
        // Two close overtakes at a multiplier of 1 give the 500 record.
        for (int i = 0; i < 2; i++) ScoreManager.Instance.IncCloseOvertake();
        ScoreManager.Instance.currentClassicStat.UpdatedScoreAndMoneyData();
        SignOut();

        sender.SendData();
        // SendData shows the end screen with the record at once, before the submission answers.
        Assert.True(endUI.gameObject.activeInHierarchy);
        Assert.Equal("500", endUI.RecordLabel.text);
        Assert.True(EngineLoop.RunUntil(() => sent != null, 200));
        Assert.False(sent);
        // The failed send leaves 500 stored for this match.
        Assert.Equal(500, ChallengeRecordsRecovery.Instance.GetUnsubmittedRecord(match));

        ServerRun.SignIn();
        sent = null;
        // After signing in again, RetrySending submits the stored record. On success the recovery
        // store is empty and the server holds 500 as the player's highest record.
        sender.RetrySending();
        Assert.True(EngineLoop.RunUntil(() => sent != null, 200));
        Assert.True(sent);
        Assert.True(ChallengeRecordsRecovery.Instance.IsEmpty());
        Assert.Equal(500, (int)Other("Reza", "matches/getMatchById", "matchId=" + match)["Participants"].Single(p => (long)p["user_id"] == UserManager.Instance.userProfile.UserID)["highestrecord"]);
    }
}
