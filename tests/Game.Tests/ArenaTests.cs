/*
 * Each test gets a new player and its own local GameServer, whose Url is published in
 * GAME_SERVER_URL before sign-in so that the game's web requests during the test go to it. Dispose
 * clears that variable and stops the server. OpenArena builds the arena scene by hand from
 * singletons, an arena table and hidden panels, and the other tests build their menus the same
 * way. Frames are advanced with EngineLoop.Run, or with RunUntil up to a limit while a web reply
 * is awaited. The tests then check labels, panel visibility, the game's realtime state and how
 * often the server was hit.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The online arena's menus against the game server stand-in. The real-time match network is not in this build, so every
// connection and room attempt fails and the menus show it.
public class ArenaTests : IDisposable
{
    /// <summary>
    /// xUnit constructs this class anew for each test, so every test has its own server and its own
    /// Dispose.
    /// </summary>
    readonly GameServer server = new GameServer();

    /// <summary>
    /// Order matters: the player is reset first, and the server is listening with its Url set
    /// before ServerRun.SignIn runs.
    /// </summary>
    public ArenaTests()
    {
        GameRun.NewPlayer();
        server.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        ServerRun.SignIn();
    }

    public void Dispose()
    {
        // The variable is cleared so that later tests do not inherit the Url of a server that is
        // about to stop.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        server.Stop();
    }

    /// <summary>
    /// MinTrophy is the trophy count at which a row of the table applies; the rest is the row's
    /// location, lighting, road and winner rewards.
    /// </summary>
    static ArenaDB.Data Arena(int minTrophy, ArenaDB.LocationType location, ArenaDB.DayState day, bool twoway, int xp, int coin, int trophy)
    {
        return new ArenaDB.Data { MinTrophy = minTrophy, location = location, day = day, twoway = twoway, WinnerXp = xp, WinnerCoin = coin, WinnerTrophy = trophy };
    }

    // The arena scene: its menu manager, arena table, avatars, server list and the random-or-manual menu with its panels.
    internal static RandomOrManualMenu OpenArena()
    {
        SceneHost.Open<MatchmakingMenuManager>();
        var arenas = SceneHost.Open<ArenaDB>();
        arenas.arenas = new[]
        {
            Arena(0, ArenaDB.LocationType.Forest, ArenaDB.DayState.Day, false, 100, 1000, 30),
            Arena(400, ArenaDB.LocationType.City, ArenaDB.DayState.Night, true, 200, 2000, 40),
            Arena(1000, ArenaDB.LocationType.Beach, ArenaDB.DayState.Day, true, 300, 3000, 50),
        };
        SceneHost.Open<AvatarDB>().Avatars = new[] { new Texture2D(2, 2), new Texture2D(2, 2) };
        SceneHost.Open<NetworkingIpManager>();

        // The object stays inactive while components and fields are assigned, so the menu's engine
        // callbacks run only at SetActive(true), with every reference in place.
        var go = new GameObject("RandomOrManual");
        go.SetActive(false);
        go.AddComponent<UIPanel>();
        var menu = go.AddComponent<RandomOrManualMenu>();
        SceneHost.Wire(menu);
        menu.arenaDb = arenas;
        menu.trophyBar = SceneHost.Open<TrophyBar>();
        menu.OpponentMenu = SceneHost.Open<MenuControlBase>("OpponentMenu");
        menu.CreateMenu = SceneHost.Open<MenuControlBase>("CreateMenu");
        menu.joinedClanMenu = SceneHost.Open<MenuControlBase>("JoinedClan");
        menu.notJoinedClanMenu = SceneHost.Open<MenuControlBase>("NotJoinedClan");
        menu.leaderBoardMenu = SceneHost.Open<MenuControlBase>("LeaderBoard");
        menu.serverSelectMenu = SceneHost.Open<ServerSelectMenu>();
        // All six panels start hidden, so a test can tell whether a button opened one of them.
        foreach (var panel in new[] { menu.OpponentMenu, menu.CreateMenu, menu.joinedClanMenu, menu.notJoinedClanMenu, menu.leaderBoardMenu, menu.serverSelectMenu })
            panel.gameObject.SetActive(false);
        go.SetActive(true);
        return menu;
    }

    static ErrorPanel ErrorShown()
    {
        // SingleOrDefault returns null when no panel is active and throws when two are, so a test
        // must hide a shown error before provoking another.
        return UnityEngine.Object.FindObjectsOfType<ErrorPanel>().SingleOrDefault(p => p.gameObject.activeSelf);
    }

    [Fact]
    public void TheArenaMenuShowsTheTrophiesArenaPostsTheRecordAndReportsThatNoMatchServerAnswers()
    {
        // 450 trophies lies between 400 and 1000, so the second row (City, night, two-way) applies
        // and the arena number is 2.
        UserResource.Instance.Trophy = 450;
        UserManager.Instance.userProfile.NickName = "Rider";
        string nickname = null;
        // The callback sets the name whatever the reply holds; the wait only ensures the request
        // has finished before the arena opens.
        new ChangeNicknameRequest((c, r) => nickname = "Rider").SetData("Rider", "1").Fire(true);
        Assert.True(EngineLoop.RunUntil(() => nickname != null, 2000));

        var menu = OpenArena();
        menu.Show(true);
        EngineLoop.Run(2);
        Assert.Equal(Localization.Get("CITY"), menu.LocationLabel.text);
        Assert.Equal(Localization.Get("DAY_NIGHT"), menu.DayStateLabel.text);
        Assert.Equal(Localization.Get("TWOWAY"), menu.TwoWayLabel.text);
        Assert.Equal("200", menu.XpLabel.text);
        Assert.Equal("2000", menu.CoinLabel.text);
        Assert.Equal("40", menu.trophyLabel.text);
        Assert.Equal(string.Format(Localization.Get("ARENA_NUM"), 2), menu.ArenaLabel.text);
        Assert.Equal("1000", menu.trophyBar.NextArenaTrophyLabel.text);
        // The bar measures progress within the current arena: (450 − 400) / (1000 − 400) = 50 /
        // 600 ≈ 0.083, compared to three decimals.
        Assert.Equal(50f / 600f, menu.trophyBar.ProgressBar.value, 3);
        Assert.Equal("Rider", menu.usernameLabel.text);
        Assert.Equal(GameMode.RealtimeNetwork, GameManager.Instance.gameMode);

        // The record the menu posted at its start: the server ranks the player by it once it has it.
        Assert.True(EngineLoop.RunUntil(() => server.Hits("highwayracerusers/updateUserdataMultiplayer") > 0 && UnityEngine.Networking.WebRequests.Busy == 0, 2000));
        UsersLeadeboardRequest.PlayerResponse board = null;
        new UsersLeadeboardRequest((c, r) => board = r).SetData(0, 10).Fire();
        Assert.True(EngineLoop.RunUntil(() => board != null, 2000));
        // Single() also checks that this player is the only one ranked.
        Assert.Equal(450, board.data.Single().Highwayraceruser.trophy);
        // Without a clan the clan widgets stay hidden.
        Assert.True(EngineLoop.RunUntil(() => RandomOrManualMenu.gotClanResponse, 2000));
        Assert.False(menu.clanLabel.enabled);
        // The match servers' list is stored for the connection.
        Assert.True(EngineLoop.RunUntil(() => NetworkingIpManager.GetStoredIP() != null, 2000));

        // The mode is still Random after the failure, so it is set before the connection is tried.
        menu.OnRandomButton();
        Assert.True(EngineLoop.RunUntil(() => ErrorShown() != null, 2000));
        Assert.Equal(Localization.Get("ERROR_SERVER"), ErrorShown().MessageLabel.text);
        Assert.Null(GameObject.Find("ConnectingUI(Clone)"));   // the loading window is hidden again
        Assert.False(menu.OpponentMenu.gameObject.activeSelf);
        Assert.Equal(GameManager.RealTimeNetworkingInfo.Mode.Random, GameManager.Instance.RealtimeNetworkState.mode);

        ErrorShown().gameObject.SetActive(false);
        // Here the error is already shown without any frames run, and the mode becomes Friend
        // while the create panel stays closed.
        menu.OnMnaualButton();
        Assert.NotNull(ErrorShown());
        Assert.False(menu.CreateMenu.gameObject.activeSelf);
        Assert.Equal(GameManager.RealTimeNetworkingInfo.Mode.Friend, GameManager.Instance.RealtimeNetworkState.mode);
    }

    [Fact]
    public void WithoutTheServersTimeTheSearchEndsInAnError()
    {
        var menu = OpenArena();
        menu.Show(true);
        // The startup requests are allowed to finish first, so stopping the server affects only
        // the search's own requests.
        Assert.True(EngineLoop.RunUntil(() => RandomOrManualMenu.gotClanResponse && UnityEngine.Networking.WebRequests.Busy == 0, 2000));
        server.Stop();

        menu.OnRandomButton();
        // The limit is larger here than elsewhere, leaving room for a request to the stopped
        // server to fail.
        Assert.True(EngineLoop.RunUntil(() => ErrorShown() != null, 3000));
        Assert.Equal(Localization.Get("ERROR_SERVER"), ErrorShown().MessageLabel.text);
        Assert.Null(GameObject.Find("ConnectingUI(Clone)"));
    }

    [Fact]
    public void WithoutGasNoMatchIsLookedFor()
    {
        var menu = OpenArena();
        while (!UserResource.Instance.IsGasEmpty()) UserResource.Instance.DecreaseGas();
        EngineLoop.Run(2);
        menu.OnRandomButton();
        menu.OnMnaualButton();
        EngineLoop.Run(50);
        Assert.True(UnityEngine.Object.FindObjectOfType<GasPopUp>().gameObject.activeSelf);
        // No request for the server's time was made, so the gas check stops both buttons before
        // any network step.
        Assert.Equal(0, server.Hits("Highwayracerusers/serverTime"));
        Assert.Null(ErrorShown());
    }

    // A setting toggle of the create menu: its value labels and the tween that turns it to the next value.
    static ToggleGroupController Toggle(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var toggle = go.AddComponent<ToggleGroupController>();
        SceneHost.Wire(toggle);
        toggle.NextValAnimation = go.AddComponent<TweenScale>();
        // Left enabled, the tween would play as soon as the object became active.
        toggle.NextValAnimation.enabled = false;   // plays on a click only
        toggle.CurrentValueLable.gameObject.AddComponent<UILocalize>();
        toggle.NextValueLabel.gameObject.AddComponent<UILocalize>();
        go.SetActive(true);
        return toggle;
    }

    static void Click(ToggleGroupController toggle, int times)
    {
        for (int i = 0; i < times; i++)
        {
            UICamera.Click(toggle.gameObject);
            // Sixty frames let the tween finish, so the next click starts from the settled value.
            EngineLoop.Run(60);   // the turn takes its tween's second
        }
    }

    [Fact]
    public void AFriendlyMatchTakesTheChosenSettingsButNoRoomIsMade()
    {
        // The chosen car, as the garage's race button would set it before this menu opens.
        GameManager.Instance.RealtimeNetworkState.lastUsedData = CarsDataCollection.Instance.CarsData[0];   // the garage's race button
        SceneHost.Open<MatchmakingMenuManager>();
        var go = new GameObject("CreateMatchMenu");
        go.SetActive(false);
        var menu = go.AddComponent<CreateMatchMenu>();
        SceneHost.Wire(menu);
        menu.RoadMode = Toggle("RoadMode");
        menu.DaylightMode = Toggle("DaylightMode");
        menu.Location = Toggle("Location");
        menu.TrafficDensity = Toggle("TrafficDensity");
        menu.LocationsTextures = Enumerable.Range(0, 4).Select(i => new Texture2D(2, 2)).ToArray();
        menu.OpponentMenu = SceneHost.Open<MenuControlBase>("OpponentMenu");
        menu.OpponentMenu.gameObject.SetActive(false);
        go.SetActive(true);
        Assert.Equal(Localization.Get("CREATE_MATCH"), menu.TitleLabel.text);
        // Before any click the map is Beach and the road one-way.
        Assert.Equal("Beach", GameManager.Instance.RealtimeNetworkState.MapName);
        Assert.Equal(Localization.Get("ONEWAY"), menu.RoadMode.CurrentValueLable.text);

        // Three clicks of Location end on City with the fourth preview texture; one click each
        // turns the road to two-way and the light to night; two clicks take traffic to its highest
        // value, 15.
        Click(menu.Location, 3);
        Click(menu.RoadMode, 1);
        Click(menu.DaylightMode, 1);
        Click(menu.TrafficDensity, 2);
        Assert.Equal("City", GameManager.Instance.LocationName);
        Assert.Equal("City", GameManager.Instance.RealtimeNetworkState.MapName);
        Assert.Same(menu.LocationsTextures[3], menu.LocationPreview.mainTexture);
        Assert.Equal(Localization.Get("TWOWAY"), menu.RoadMode.CurrentValueLable.text);
        Assert.Equal("Very high traffic", menu.TrafficDensity.CurrentValueLable.text);

        menu.OnCreateMatchButton();
        EngineLoop.Run(2);
        Assert.True(GameManager.Instance.IsTowWayGame);
        Assert.Equal("Night", GameManager.Instance.DayState);
        Assert.Equal(15, GameManager.Instance.TrafficDensity);
        // A friendly match offers no coins.
        Assert.Equal(0, (int)GameManager.Instance.RealtimeNetworkState.CoinAward);
        Assert.Null(GameObject.Find("ConnectingUI(Clone)"));
        Assert.False(menu.OpponentMenu.gameObject.activeSelf);

        // Joining a named room fails the same way: no connecting window stays and the opponent
        // panel stays closed.
        menu.JoinRoom("Room7");
        EngineLoop.Run(2);
        Assert.Null(GameObject.Find("ConnectingUI(Clone)"));
        Assert.False(menu.OpponentMenu.gameObject.activeSelf);
    }

    [Fact]
    public void APasswordRoomLetsInOnlyWithItsPassword()
    {
        var popup = SceneHost.Open<JoinPasswordRoomPopUp>();
        popup.PasswordDoesNotMatch.gameObject.AddComponent<TweenAlpha>();
        EngineLoop.Run(2);
        Assert.False(popup.gameObject.activeSelf);   // hidden until a room asks for it

        int joined = 0;
        // The callback runs only on a match; 7391 has the right digits in the wrong order and must
        // still be refused, keeping the popup open with its warning.
        popup.Show(() => joined++, "7319");
        Assert.True(popup.gameObject.activeSelf);
        Assert.False(popup.PasswordDoesNotMatch.enabled);
        popup.Password.value = "7391";
        popup.JoinBut();
        Assert.Equal(0, joined);
        Assert.True(popup.PasswordDoesNotMatch.enabled);
        Assert.True(popup.gameObject.activeSelf);

        popup.Password.value = "7319";
        popup.JoinBut();
        Assert.Equal(1, joined);
        Assert.False(popup.gameObject.activeSelf);
    }

    [Fact]
    public void TheResultScreenShowsTheOutcomeAndARematchFindsTheOpponentGone()
    {
        ((MenuControlBase)SceneHost.Open("NetworkResult", typeof(UIPanel), typeof(MenuControlBase))[1]).Show(true);
        GameManager.Instance.RealtimeNetworkState.usingAI = false;
        // A won match; the second argument is 95.
        GameManager.Instance.RealtimeNetworkState.matchResult = new GameManager.MatchResult(GameManager.MatchResultType.Won, 95);
        var result = SceneHost.Open<ResultMenu>();
        EngineLoop.Run(2);
        Assert.True(result.WonRoot.activeSelf);
        Assert.False(result.LostRoot.activeSelf);
        Assert.False(result.DrawRoot.activeSelf);

        // With the opponent gone the rematch shows the message box at once and leaves neither the
        // waiting flag nor the setting-up object on.
        result.RematchButton();
        var box = UnityEngine.Object.FindObjectOfType<EzMessageBox>();
        Assert.Equal(Localization.Get("OPPONENT_LEFT"), box.messageLable.text);
        Assert.False(result.isWatingForOpponentResponce);
        Assert.False(result.SettingUpGameObj.activeSelf);
    }

    // A peer's car data comes in as bytes: the car and its upgrades are read back, and bytes that hold another of the
    // game's types are refused.
    [Fact]
    public void APeersCarDataIsReadAndBytesOfAnotherOfTheGamesTypesAreRefused()
    {
        var sent = new TinyCarData { CarPrefabName = "Soren", userData = new UserCarData { CarID = "Soren", CurrentTopSpeedLevel = 3 } };
        // A round trip through the byte form keeps the upgrade level, 3.
        var read = (TinyCarData)TinyCarData.DeserializePhoton(TinyCarData.PhotonSerialize(sent));
        Assert.Equal(3, read.userData.CurrentTopSpeedLevel);

        var stream = new System.IO.MemoryStream();
        // The bytes are a valid serialization of another game type, and DeserializePhoton throws
        // SerializationException rather than returning it.
        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, new CareerSaveDataElement { TaskDone = true });
        Assert.Throws<System.Runtime.Serialization.SerializationException>(() => TinyCarData.DeserializePhoton(stream.ToArray()));
    }
}
