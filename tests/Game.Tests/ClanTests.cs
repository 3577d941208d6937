/*
 * Drives the clan screens of the multiplayer menu against a game server that a ServerRun starts
 * for each test, with one player signed in on the device. The constructor loads the flag textures,
 * avatars and analytics the screens read. OpenScene builds and wires the menus, and Other lets
 * further players act on the server directly. Each test works the UI, waits frame by frame with
 * Until for the server's answers, and then checks the profile, the labels and the server's own
 * records or hit counts. xUnit makes a new instance for each test and calls Dispose after it, so
 * every test gets a fresh server.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// Clans against the game server stand-in, started here on a free port; Sara plays on this device.
public class ClanTests : IDisposable
{
    /// <summary>
    /// A field initializer, so the server and the signed-in player exist before the constructor
    /// body opens any scene part.
    /// </summary>
    readonly ServerRun run = new ServerRun("Sara");
    /// <summary>
    /// Reads through the run on each use, so hit counts and the chat domain come from this test's
    /// server.
    /// </summary>
    GameServer server { get { return run.Server; } }

    public ClanTests()
    {
        // Three 2x2 textures, so the flag picker's grid in CreateClan gets three children, and
        // index 2, the third, is the flag the profile expects.
        var flags = SceneHost.Open<ClanFlagDB>();
        flags.Flags = new[] { new Texture2D(2, 2), new Texture2D(2, 2), new Texture2D(2, 2) };
        ServerRun.Avatars();
        SceneHost.Open<AnalyticsIntegration>();
    }

    /// <summary>
    /// Stops this test's server. It runs after every test, including one whose assertion failed.
    /// </summary>
    public void Dispose() { run.Dispose(); }

    /// <summary>
    /// Sends a form to a route as the named player and answers the parsed JSON. The tests read its
    /// "data" and "ok" fields.
    /// </summary>
    JToken Other(string username, string route, string form) { return run.Other(username, route, form); }

    /// <summary>
    /// Steps the engine until the condition holds, with frames as the cap on how long to wait for a
    /// server answer.
    /// </summary>
    static void Until(Func<bool> condition, int frames) { ServerRun.Until(condition, frames); }

    /// <summary>
    /// Finds a menu under the shown multiplayer menu, by name when one is given.
    /// </summary>
    static T Menu<T>(string name = null) where T : MenuControlBase { return ServerRun.Menu<T>(name); }

    // A player with trophies who leads a clan of that name, asking that many trophies of those who join; answers the clan's id.
    long Leader(string name, int trophy, string clan, int requireTrophy = 0)
    {
        // The player is registered with those trophies before creating the clan. The clan's id is
        // read from data.clan_id, and the cast throws if the server answered without it.
        run.Player(name, trophy);
        return (long)Other(name, "Clans/createClan", "name=" + clan + "&flag=1&requireTrophy=" + requireTrophy)["data"]["clan_id"];
    }

    /// <summary>
    /// Asked as user "x", because listing members does not depend on who asks. The count of rows is
    /// the member count that the join, leave and full-clan tests compare.
    /// </summary>
    JToken Members(long clanId) { return Other("x", "Userclans/getUserclans", "clanId=" + clanId)["data"]; }

    // A part of a menu: an inactive child until its menu is shown, wired as the scene wires it.
    static T Part<T>(Component parent) where T : MonoBehaviour
    {
        // Kept inactive until SceneHost.Wire has set its fields, so the component's Awake and
        // OnEnable, which Unity runs on activation, already see them.
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.SetParent(parent.transform, false);
        var part = go.AddComponent<T>();
        SceneHost.Wire(part);
        go.SetActive(true);
        return part;
    }

    // A button whose label a UILocalize sets.
    static void Localized(GameObject button) { button.AddComponent<UILabel>(); button.AddComponent<UILocalize>(); }

    static string Label(GameObject button) { return button.GetComponent<UILabel>().text; }

    // The multiplayer menu's clan screens: the clans' list (with the create tab) for a player without a clan, the
    // joined clan's menu, and the clan's info panel with its sub-panels.
    class Scene
    {
        /// <summary>
        /// The menu shown to a player without a clan. The create tab and the clans' board are
        /// children of it.
        /// </summary>
        public ClanMenu NotJoined;
        public MenuControlBase Joined;
        public clanLeaderBoardTab Board;
        public CreateClanTab Create;
        public TeamInfoPanel Info;
    }

    static Scene OpenScene()
    {
        ((MenuControlBase)SceneHost.Open("MultiplayerMenu", typeof(MenuControlBase), typeof(UIPanel))[0]).Show(true);
        var s = new Scene { NotJoined = Menu<ClanMenu>("NotJoinedClanMenu"), Joined = Menu<MenuControlBase>("JoinedClanMenu") };
        s.Board = Part<clanLeaderBoardTab>(s.NotJoined);
        s.Board.TeamCardPrefab = Resources.Load<TeamCard>("Prefabs/TeamCard").gameObject;
        s.Create = Part<CreateClanTab>(s.NotJoined);
        s.Create.JoinedAClanMenu = s.Joined;
        // Each flag in the picker is a copy of this object. It needs a UITexture to show its flag.
        var flagButton = new GameObject("FlagButton");
        flagButton.AddComponent<UITexture>();
        s.Create.flagPrefab = flagButton;
        // With five steps, the slider value 0.5 is the middle step, which CreateClan expects to
        // read as 1000 trophies.
        s.Create.requiredSlider.numberOfSteps = 5;
        // Hidden, so the test can see OnFlagButton open the picker and a flag click close it.
        s.Create.chooseFlagPopUp.SetActive(false);

        var info = s.Info = Menu<TeamInfoPanel>();
        // The info panel holds both clan menus, so joining or leaving can switch from one to the
        // other.
        s.NotJoined.teamInfoPanel = info;
        info.joinedMenu = s.Joined;
        info.notJoinedMenu = s.NotJoined;
        Localized(info.JoinOrLeaveButton);
        // The shared member card prefab gets a label and a UILocalize on its kick button, and the
        // button starts hidden. Label() reads that text, for example the unblock text on the
        // blocked list.
        var card = Resources.Load<PlayerCard>("Prefabs/PlayerCard");
        Localized(card.kickButton);
        card.kickButton.SetActive(false);
        info.PlayerCardPrefab = card.gameObject;
        info.editClanMenu = Menu<EditClanMenu>();
        info.editClanMenu.editTab = Part<EditClanTab>(info.editClanMenu);
        info.editClanMenu.editTab.requiredSlider.numberOfSteps = 5;
        info.eidtPlayerPanel = Menu<EditPlayerPanel>();
        info.blockedUsers = Menu<BlockedUsersPanel>();
        // The blocked list reuses the same card prefab as the member grid.
        info.blockedUsers.cardPrefab = card;
        info.promotePopup = SceneHost.Open<PromoteClanPopUp>();
        // The promote popup starts hidden until OnPromoteClanButton shows it.
        info.promotePopup.gameObject.SetActive(false);
        return s;
    }

    /// <summary>
    /// Single throws if no box or more than one box is open, so every box must be answered before
    /// the next one is expected.
    /// </summary>
    static EzMessageBox MessageBox() { return UnityEngine.Object.FindObjectsOfType<EzMessageBox>().Single(); }

    // Yes, no, or the one button of a message, once it has opened.
    static void Answer(EzMessageBox box, bool? yes = null)
    {
        // Two frames let the box finish opening before its button is clicked.
        EngineLoop.Run(2);
        UICamera.Click((yes == true ? box.YesButton : yes == false ? box.NoButton : box.OkButton).gameObject);
        // Unity's overloaded equality makes a destroyed box compare equal to null, so this waits
        // until the box is gone.
        Until(() => box == null, 50);
    }

    /// <summary>
    /// GetComponentsInChildren without includeInactive skips inactive cards, so hidden cards are
    /// not counted.
    /// </summary>
    static PlayerCard[] Cards(UIGrid grid) { return grid.GetComponentsInChildren<PlayerCard>(); }

    // Sara names her clan, picks the third flag and asks 1000 trophies of those who join (the slider's middle step).
    static void CreateClan(Scene s, string name)
    {
        s.NotJoined.Show(true);
        // One frame after Show, so the create tab has enabled before its fields are set.
        EngineLoop.Step();
        s.Create.EditName.value = name;
        s.Create.EditDesc.value = "Night riders";
        s.Create.OnFlagButton();
        Assert.True(s.Create.chooseFlagPopUp.activeSelf);
        Assert.Equal(3, s.Create.grid.transform.childCount);
        // Child 2 is the third flag, and the profile later records it as clanFlag 2.
        UICamera.Click(s.Create.grid.transform.GetChild(2).gameObject);
        Assert.False(s.Create.chooseFlagPopUp.activeSelf);
        s.Create.requiredSlider.value = 0.5f;
        Assert.Equal("1000", s.Create.requiredLabel.text);
        s.Create.OnCreateButton();
        // Creating is a server round trip. It ends when the joined menu replaces the not-joined
        // one.
        Until(() => s.Joined.gameObject.activeSelf && !s.NotJoined.gameObject.activeSelf, 500);
    }

    [Fact]
    public void AClanIsCreatedForItsPriceWithTheChosenFlagAndEditedByItsLeader()
    {
        var s = OpenScene();
        UserResource.Instance.GemCount = 30;
        CreateClan(s, "Hawks");

        // 30 gems before and 10 after, so creating a clan costs 20.
        Assert.Equal(10, UserResource.Instance.GemCount);
        var profile = UserManager.Instance.userProfile;
        Assert.Equal("Hawks", profile.clanName);
        Assert.Equal("superadmin", profile.clanRole);
        Assert.Equal(2, profile.clanFlag);
        TeamCard.Data mine = GameManager.Instance.RealtimeNetworkState.myClan;
        Assert.Equal(profile.clanId, mine.clanId);
        Assert.Equal(1000, (int)mine.requiredThrophies);
        Assert.Equal("Night riders", mine.teamDesc);

        // The leader's info panel: the clan, its one member, the leader's buttons.
        s.Info.Show(mine);
        // Members load from the server. The grid holds only the leader.
        Until(() => Cards(s.Info.grid).Length == 1, 100);
        Assert.Equal("Hawks", s.Info.teamLabel.text);
        Assert.Equal("1/50", s.Info.memberLabel.text);
        Assert.Same(ClanFlagDB.Instance.Flags[2], s.Info.flagTexture.mainTexture);
        Assert.Equal(Localization.Get("LEAVE_TEAM"), Label(s.Info.JoinOrLeaveButton));
        Assert.True(s.Info.EditButton.activeSelf && s.Info.PromoteButton.activeSelf && s.Info.blockedButton.activeSelf);
        Assert.False(Cards(s.Info.grid)[0].kickButton.activeSelf); // no edit button on her own card

        s.Info.OnEditClan();
        EditClanTab edit = s.Info.editClanMenu.editTab;
        Assert.Equal("Hawks", edit.EditName.value);
        Assert.Equal("1000", edit.requiredLabel.text);
        edit.EditName.value = "Hawks Nest";
        edit.OnCreateButton();
        // The edit menu closes and the info panel takes focus again once the server accepts the
        // new name.
        Until(() => !s.Info.editClanMenu.gameObject.activeSelf && s.Info.IsFoucused, 500);
        Assert.Equal("Hawks Nest", s.Info.teamLabel.text);
        Assert.Equal("Hawks Nest", profile.clanName);
        // The ranking is read from the server as another user. Single holds because this clan is
        // the only one on the server.
        JToken row = Other("x", "Clans/clanRanking", "start=0&length=10")["data"].Single();
        Assert.Equal("Hawks Nest", (string)row["name"]);
        Assert.Equal(2, (int)row["flag"]);
        Assert.Equal(1000, (int)row["require_trophy"]);
    }

    [Fact]
    public void AClanNameWithAnAmpersandIsKeptWhole()
    {
        var s = OpenScene();
        UserResource.Instance.GemCount = 30;
        CreateClan(s, "Rock & Roll");

        // The name goes to the server in a URL-encoded form, where an unescaped ampersand would
        // split the field.
        Assert.Equal("Rock & Roll", UserManager.Instance.userProfile.clanName);
    }

    [Fact]
    public void AClanNeedsAFreeNameOfThreeLettersAndTwentyGems()
    {
        var s = OpenScene();
        // One gem short of the price of 20.
        UserResource.Instance.GemCount = 19;
        s.NotJoined.Show(true);
        EngineLoop.Step();
        // Three cases: blanks only, two letters followed by a blank, and a valid name without
        // enough gems. Only the gem message has yes and no buttons, and it is answered no; the
        // others close with their one button.
        foreach (var (name, message) in new[] { ("   ", "TEAM_NAME_ERROR"), ("Ab ", "TEAM_NAME_ERROR2"), ("Hawks", "NOTENOUGHDIAMOND") })
        {
            s.Create.EditName.value = name;
            s.Create.OnCreateButton();
            EngineLoop.Step();
            var box = MessageBox();
            Assert.Equal(Localization.Get(message), box.messageLable.text);
            Answer(box, message == "NOTENOUGHDIAMOND" ? false : null);
        }
        // None of the refused attempts reached the server, and no gems were spent.
        Assert.Equal(0, server.Hits("Clans/createClan"));
        Assert.Equal(19, UserResource.Instance.GemCount);

        // A name another clan holds: the server refuses it, and the gems stay.
        Leader("Reza", 0, "Hawks");
        UserResource.Instance.GemCount = 20;
        // The case differs from the other clan's name, yet the server still refuses it as a
        // duplicate.
        s.Create.EditName.value = "hawks";
        s.Create.OnCreateButton();
        Until(() => UnityEngine.Object.FindObjectOfType<EzMessageBox>() != null, 500);
        Assert.Equal(string.Format(Localization.Get("INTERNAL_ERROR"), "duplicate name"), MessageBox().messageLable.text);
        Assert.Equal(20, UserResource.Instance.GemCount);
        // -1 is the profile's clanId for a player without a clan.
        Assert.Equal(-1, UserManager.Instance.userProfile.clanId);
    }

    [Fact]
    public void AClanMadeInTheGameChats()
    {
        var s = OpenScene();
        UserResource.Instance.GemCount = 20;
        CreateClan(s, "Hawks");
        long hawks = UserManager.Instance.userProfile.clanId;
        string me = UserManager.Instance.userProfile.UserID.ToString();
        long reza = run.Player("Reza", 1500);
        // Joining answers the chat password that the other player's chat login uses.
        string password = (string)Other("Reza", "Userclans/joinUserclan", "clanId=" + hawks)["data"]["password"];
        CarsDataCollection.Region = ZenvoTor.Region.Iran;
        ChatTests.Player other = null;
        // The other chat login leaves in the finally block even if an assertion fails.
        try
        {
            // The chat user is "n" plus the player's id. The room is "n" plus the clan id, on the
            // server's conference domain.
            other = ChatTests.Join("n" + reza, password, reza.ToString(), "n" + hawks + "@conference." + server.XmppDomain);
            Assert.True(ChatTests.Frames(() => other.joined.Contains(reza.ToString())), "Reza's chat login joined the room");
            ChatMenu menu = ChatTests.NewChatMenu();
            Assert.True(ChatTests.Frames(() => menu.chatButton.isEnabled && other.joined.Contains(me)), "Sara's chat login joined the room");
            menu.chatButton.SendMessage("OnClick");
            menu.chatEditorInput.value = "salam";
            menu.chatEditorInput.Submit();
            Assert.True(ChatTests.Frames(() => other.messages.Exists(m => m.User == me && m.message == "salam")));
            other.client.Muc.SendMessage("salam Sara");
            Assert.True(ChatTests.Frames(() => ChatTests.Rows(menu).Any(r => r.messageText.text == "salam Sara" && r.senderLabel.text == "Reza" && r.roleLabel.text == "user")));
        }
        finally { ChatTests.Leave(other); }
    }

    [Fact]
    public void AClanFromTheBoardIsJoinedAndLeft()
    {
        // Wolves ask nothing; Eagles ask 500 trophies.
        long wolves = Leader("Reza", 900, "Wolves");
        Leader("Ali", 400, "Eagles", 500);
        var s = OpenScene();
        UserResource.Instance.Trophy = 300;
        // A leftover leader role, so the buttons checked after joining must follow the role in the
        // joined clan.
        UserManager.Instance.userProfile.clanRole = "superadmin"; // she led a clan before, and left it

        s.NotJoined.Show(true);
        Until(() => s.Board.grid.GetComponentsInChildren<TeamCard>().Length == 2, 200);
        TeamCard[] teams = s.Board.grid.GetComponentsInChildren<TeamCard>();
        // The board lists Wolves, at 900 trophies, above Eagles, at 400.
        Assert.Equal(new[] { "Wolves", "Eagles" }, teams.Select(t => t.teamLabel.text));
        Assert.Equal("900", teams[0].trophyLabel.text);

        // Eagles ask 500 trophies: Sara has 300.
        UICamera.Click(teams[1].gameObject);
        Until(() => s.Info.IsFoucused, 50);
        Assert.Equal("Eagles", s.Info.teamLabel.text);
        Assert.Equal(Localization.Get("JOIN_TEAM"), Label(s.Info.JoinOrLeaveButton));
        s.Info.OnButton();
        EngineLoop.Step();
        var box = MessageBox();
        Assert.Equal(Localization.Get("LACK_TROPHY"), box.messageLable.text);
        Answer(box);
        // The trophy check happens before any request, so the server never sees a join.
        Assert.Equal(0, server.Hits("Userclans/joinUserclan"));
        s.Info.Close();
        EngineLoop.Run(2);

        UICamera.Click(teams[0].gameObject);
        // Wolves' members: the grid holds Eagles' card until their answer comes.
        Until(() => Cards(s.Info.grid).Length == 1 && Cards(s.Info.grid)[0].usernameLabel.text == "Reza", 100);
        PlayerCard reza = Cards(s.Info.grid)[0];
        Assert.Equal("Reza", reza.usernameLabel.text);
        Assert.Equal("superadmin", reza.roleLabel.text);
        Assert.False(reza.kickButton.activeSelf);
        s.Info.OnButton();
        Until(() => s.Joined.gameObject.activeSelf && !s.Info.gameObject.activeSelf && !s.NotJoined.gameObject.activeSelf, 500);
        Assert.Equal("Wolves", UserManager.Instance.userProfile.clanName);
        Assert.Equal(wolves, GameManager.Instance.RealtimeNetworkState.myClan.clanId);
        // The joining player and the leader make two members.
        Assert.Equal(2, GameManager.Instance.RealtimeNetworkState.myClan.members);
        Assert.Equal(2, Members(wolves).Count());

        s.Info.Show(GameManager.Instance.RealtimeNetworkState.myClan);
        Until(() => Cards(s.Info.grid).Length == 2, 100);
        Assert.Equal(Localization.Get("LEAVE_TEAM"), Label(s.Info.JoinOrLeaveButton));
        // The role of a member who joined: none of the leader's buttons.
        Assert.False(s.Info.EditButton.activeSelf || s.Info.PromoteButton.activeSelf || s.Info.blockedButton.activeSelf);
        s.Info.OnButton();
        EngineLoop.Step();
        box = MessageBox();
        Assert.Equal(Localization.Get("LEAVE_CONFIRM"), box.messageLable.text);
        // Leaving happens only after the confirmation is answered yes.
        Answer(box, true);
        Until(() => s.NotJoined.gameObject.activeSelf && !s.Joined.gameObject.activeSelf && !s.Info.gameObject.activeSelf, 500);
        Assert.False(UserManager.Instance.joinedClan);
        Assert.Null(GameManager.Instance.RealtimeNetworkState.myClan);
        Assert.Single(Members(wolves));
    }

    [Fact]
    public void AFullClanTurnsAPlayerAway()
    {
        long wolves = Leader("Reza", 900, "Wolves");
        // Forty-nine riders plus the leader fill the clan to its fifty places.
        for (int i = 1; i < 50; i++) Other("Rider" + i, "Userclans/joinUserclan", "clanId=" + wolves);
        var s = OpenScene();
        s.NotJoined.Show(true);
        Until(() => s.Board.grid.GetComponentsInChildren<TeamCard>().Length == 1, 200);
        TeamCard team = s.Board.grid.GetComponentInChildren<TeamCard>();
        Assert.Equal("50/50", team.membersLabel.text);
        UICamera.Click(team.gameObject);
        Until(() => s.Info.IsFoucused, 50);
        s.Info.OnButton();
        Until(() => UnityEngine.Object.FindObjectOfType<EzMessageBox>() != null, 500);
        Assert.Equal(Localization.Get("FULL_MES"), MessageBox().messageLable.text);
        Assert.False(UserManager.Instance.joinedClan);
        // The refused join left the clan at fifty members.
        Assert.Equal(50, Members(wolves).Count());
    }

    [Fact]
    public void TheLeaderPromotesDemotesKicksAndUnblocksAMember()
    {
        var s = OpenScene();
        UserResource.Instance.GemCount = 20;
        CreateClan(s, "Hawks");
        long hawks = UserManager.Instance.userProfile.clanId;
        run.Player("Reza", 1500);
        Other("Reza", "Userclans/joinUserclan", "clanId=" + hawks);

        s.Info.Show(GameManager.Instance.RealtimeNetworkState.myClan);
        Until(() => Cards(s.Info.grid).Length == 2, 100);
        EditPlayerPanel panel = s.Info.eidtPlayerPanel;
        // The query runs again on each call, because the grid is rebuilt after every action and
        // old cards are gone.
        Func<PlayerCard> reza = () => Cards(s.Info.grid).Single(c => c.usernameLabel.text == "Reza");
        Assert.True(reza().kickButton.activeSelf);

        // A user can be promoted and kicked, not demoted.
        reza().OnKickButton();
        Until(() => panel.IsFoucused, 50);
        Assert.Equal("Reza", panel.nicknameLabel.text);
        Assert.True(panel.promoteButton.isEnabled && panel.kickButton.isEnabled);
        Assert.False(panel.demoteButton.isEnabled);
        panel.OnPromoteButton();
        // Waits for the rebuilt grid to show the new role.
        Until(() => s.Info.IsFoucused && Cards(s.Info.grid).Length == 2 && reza().roleLabel.text == "admin", 500);

        reza().OnKickButton();
        Until(() => panel.IsFoucused, 50);
        Assert.True(panel.demoteButton.isEnabled);
        panel.OnDemoeButton();
        Until(() => s.Info.IsFoucused && Cards(s.Info.grid).Length == 2 && reza().roleLabel.text == "user", 500);

        reza().OnKickButton();
        Until(() => panel.IsFoucused, 50);
        panel.OnKickUserButton();
        EngineLoop.Step();
        Assert.Equal(Localization.Get("KICK_DES"), MessageBox().messageLable.text);
        Answer(MessageBox(), true);
        Until(() => s.Info.IsFoucused && Cards(s.Info.grid).Length == 1, 500);
        // After the kick, an "ok" of "0" means the server refuses that player's join.
        Assert.Equal("0", (string)Other("Reza", "Userclans/joinUserclan", "clanId=" + hawks)["ok"]);

        // The blocked list: Reza, with an unblock button; unblocked, he may join again.
        s.Info.OnBlockedButton();
        BlockedUsersPanel blocked = s.Info.blockedUsers;
        Until(() => Cards(blocked.grid).Length == 1, 200);
        PlayerCard card = Cards(blocked.grid)[0];
        Assert.Equal("Reza", card.usernameLabel.text);
        Assert.Equal(Localization.Get("UNBLOCK"), Label(card.kickButton));
        Assert.False(card.rankLabel.enabled);
        card.OnKickButton();
        // The blocked list is fetched once on opening and again after the unblock, when it comes
        // back empty.
        Until(() => server.Hits("Userclankickeds/getUserclankickeds") == 2 && Cards(blocked.grid).Length == 0, 500);
        // A few more frames, so that a late refresh could not bring the card back unnoticed.
        EngineLoop.Run(5);
        Assert.Empty(Cards(blocked.grid));
        Assert.Equal("1", (string)Other("Reza", "Userclans/joinUserclan", "clanId=" + hawks)["ok"]);
    }

    [Fact]
    public void APromotedClanHeadsTheBoardForItsPriceInGems()
    {
        Leader("Reza", 900, "Wolves");
        var s = OpenScene();
        UserResource.Instance.GemCount = 20;
        CreateClan(s, "Hawks");
        // 150 gems: too few for the 8-hour promotion, enough for the 4-hour one, which costs 100
        // and leaves 50.
        UserResource.Instance.GemCount = 150;

        s.Info.Show(GameManager.Instance.RealtimeNetworkState.myClan);
        EngineLoop.Run(2);
        s.Info.OnPromoteClanButton();
        Assert.True(s.Info.promotePopup.gameObject.activeSelf);
        s.Info.promotePopup.On8HourClick();
        EngineLoop.Step();
        Assert.Equal(Localization.Get("NOTENOUGHDIAMOND"), MessageBox().messageLable.text);
        Answer(MessageBox(), false);
        // The refused promotion sent no request.
        Assert.Equal(0, server.Hits("clans/promoteClan"));

        s.Info.promotePopup.On4HourClick();
        Until(() => !s.Info.promotePopup.gameObject.activeSelf, 500);
        Assert.Equal(50, UserResource.Instance.GemCount);
        Assert.Equal(Localization.Get("PROMOTE_CLAN_SUCCESS"), MessageBox().messageLable.text);
        Answer(MessageBox());

        // The clans' board: Hawks (no trophies, promoted) above Wolves (900).
        s.Info.Close();
        // Both clan menus are closed so the board is shown again and fetches the clans anew.
        s.Joined.Close();
        EngineLoop.Run(2);
        s.NotJoined.Show(true);
        Until(() => s.Board.grid.GetComponentsInChildren<TeamCard>().Length == 2, 200);
        Assert.Equal(new[] { "Hawks", "Wolves" }, s.Board.grid.GetComponentsInChildren<TeamCard>().Select(t => t.teamLabel.text));
    }
}
