/*
 * Drives the friends screens against a game server run by ServerRun, where the local player is
 * signed in on this device and the other players act through direct server calls. Each test gets
 * its own ServerRun, disposed after it. Helpers build the friend menu, its search view, list rows
 * and request badges from prefabs, then wait frame by frame until the server's answers reach the
 * UI. Other players' actions go straight to the server through run.Other, so the menu only sees
 * them after it lists again, which Reopen forces by toggling the menu object.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

// Friends against the game server stand-in; Sara plays on this device.
public class FriendTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new class instance for every test, so each test gets its own run; Dispose
    /// releases it.
    /// </summary>
    readonly ServerRun run = new ServerRun("Sara");

    public FriendTests()
    {
        // The field is static, so a value set in one test would carry into the next; the
        // challenge-card test shows a menu opening straight into a search, and each test here
        // starts from -1.
        FriendMenu.UserIdToSearch = -1;
    }

    public void Dispose() { run.Dispose(); }

    /// <summary>
    /// Short form of ServerRun.Until, used for every wait on server answers below.
    /// </summary>
    static void Until(Func<bool> condition, int frames) { ServerRun.Until(condition, frames); }

    // Two players become friends: one asks, the other accepts.
    void Befriend(string from, string to)
    {
        // The requester names the other player by id; the request then appears in the receiver's
        // friend list with a request_id.
        run.Other(from, "friends/sendRequest", "friendUserId=" + run.IdOf(to));
        // Among the receiver's entries, the one whose id is the requester's carries the request_id
        // that acceptRequest needs.
        long request = (long)run.Other(to, "friends/getFriends", "x=1")["data"].First(f => (long)f["id"] == run.IdOf(from))["request_id"];
        run.Other(to, "friends/acceptRequest", "requestId=" + request);
    }

    // The friends scene: the menu with its search view, its list and its popup.
    static FriendMenu OpenFriendMenu()
    {
        var avatars = ServerRun.Avatars();
        // The popup's localize object gets a UILabel so its message can be read as text, as the
        // duplicate-request test does.
        var popup = SceneHost.Open<InformivePopUp>();
        popup.LocalizeProperty.gameObject.AddComponent<UILabel>();
        var search = SceneHost.Open<SearchFriendManager>();
        search.UIUnitPrefab = Resources.Load<FriendAddUnit>("Prefabs/FriendAddUnit").gameObject;
        var go = new GameObject("FriendMenu");
        // The menu object stays inactive while it is wired and its fields are set, because Unity
        // runs Awake and OnEnable only on activation; by then the search manager, popup, avatars
        // and row prefab are in place.
        go.SetActive(false);
        var menu = go.AddComponent<FriendMenu>();
        SceneHost.Wire(menu);
        menu.SearchManager = search;
        menu.informivePopup = popup;
        menu.avatarDB = avatars;
        menu.FriendUnitPrefab = Resources.Load<GetFriendUnitScipt>("Prefabs/GetFriendUnit").gameObject;
        // Hidden before activation, so the search view shows only if the menu switches to it.
        menu.SearchStateRoot.SetActive(false);
        go.SetActive(true);
        return menu;
    }

    /// <summary>
    /// The rows are the list entries under the menu's grid, in child order.
    /// </summary>
    static GetFriendUnitScipt[] Rows(FriendMenu menu) { return menu.Grid.GetComponentsInChildren<GetFriendUnitScipt>(); }

    // The menu opened again: it lists anew.
    static void Reopen(FriendMenu menu, int rows)
    {
        // The old rows are kept so they can be told apart from the new listing.
        var before = Rows(menu);
        menu.gameObject.SetActive(false);
        menu.gameObject.SetActive(true);
        // Waits for the expected count made up only of new rows, so rows left over from the last
        // listing cannot satisfy the check.
        Until(() => Rows(menu).Length == rows && !Rows(menu).Intersect(before).Any(), 200);
    }

    [Fact]
    public void AFoundPlayerIsAskedAndBecomesAFriend()
    {
        long reza = run.Player("Reza");
        run.Player("Rezvan");
        run.Player("Ali");
        var menu = OpenFriendMenu();
        // One getFriends call on opening shows the menu lists when enabled; two more frames let it
        // draw, and with no friends the list stays empty.
        Until(() => run.Server.Hits("friends/getFriends") == 1, 200);
        EngineLoop.Run(2);
        Assert.Empty(Rows(menu));

        // "rez" matches two of the three players regardless of case; they are listed and numbered
        // from 1, and Ali is left out.
        menu.UserIdInput.value = "rez";
        menu.SearchFriends();
        // The plain view hides at once, before the search answer arrives.
        Assert.False(menu.NormalStateRoot.activeSelf);
        Until(() => menu.SearchStateRoot.activeSelf && menu.SearchManager.Grid.transform.childCount == 2, 200);
        FriendAddUnit[] found = menu.SearchManager.Grid.GetComponentsInChildren<FriendAddUnit>();
        Assert.Equal(new[] { "Reza", "Rezvan" }, found.Select(f => f.NickNameLabel.text));
        Assert.Equal(new[] { "1", "2" }, found.Select(f => f.CounterLabel.text));
        Assert.Equal(reza.ToString(), found[0].UserIDLabel.text);

        // Sending the request returns to the plain view and clears the input.
        found[0].OnAddButton();
        Until(() => menu.NormalStateRoot.activeSelf && !menu.SearchStateRoot.activeSelf, 200);
        Assert.Equal("", menu.UserIdInput.value);

        // The list: Sara waits for Reza; once he accepts, he is her friend.
        Reopen(menu, 1);
        GetFriendUnitScipt row = Rows(menu)[0];
        // The local player sent the request, so the row shows a waiting label instead of approve
        // buttons.
        Assert.True(row.PendingStateRoot.activeSelf);
        Assert.False(row.ApproveButtonsRoot.activeSelf);
        Assert.Equal(string.Format(Localization.Get("FRIEND_WAIT"), "Reza"), row.PendingLabel.text);
        // The receiver's only entry is this request; accepting it on the server is seen only after
        // Reopen lists again.
        long request = (long)run.Other("Reza", "friends/getFriends", "x=1")["data"].Single()["request_id"];
        run.Other("Reza", "friends/acceptRequest", "requestId=" + request);
        Reopen(menu, 1);
        row = Rows(menu)[0];
        Assert.True(row.FriendStateRoot.activeSelf);
        Assert.False(row.PendingStateRoot.activeSelf);
        Assert.Equal("Reza", row.NickNameLabel.text);
    }

    [Fact]
    public void ARequestToSaraIsApprovedFromTheListAndAFriendRemoved()
    {
        run.Player("Reza");
        run.Player("Ali");
        Befriend("Reza", GameManager.Instance.UserName);
        run.Other("Ali", "friends/sendRequest", "friendUserId=" + run.MyId);
        var menu = OpenFriendMenu();
        Until(() => Rows(menu).Length == 2, 200);

        // Requests first; only friends are numbered.
        GetFriendUnitScipt[] rows = Rows(menu);
        // The open request from Ali comes first, with approve buttons and a FRIEND_REQUEST label,
        // and the existing friend follows.
        Assert.Equal(new[] { "Ali", "Reza" }, rows.Select(r => r.NickNameLabel.text));
        Assert.Equal(new[] { "1", "1" }, rows.Select(r => r.CounterLabel.text));
        Assert.True(rows[0].ApproveButtonsRoot.activeSelf);
        Assert.Equal(string.Format(Localization.Get("FRIEND_REQUEST"), "Ali"), rows[0].PendingLabel.text);
        Assert.True(rows[1].FriendStateRoot.activeSelf);

        // Approving turns Ali into a friend; the list then numbers both friends 1 and 2 in the
        // same order.
        rows[0].ApproveRequest();
        Until(() => Rows(menu).Length == 2 && Rows(menu).All(r => r.FriendStateRoot.activeSelf), 200);
        Assert.Equal(new[] { "Ali", "Reza" }, Rows(menu).Select(r => r.NickNameLabel.text));
        Assert.Equal(new[] { "1", "2" }, Rows(menu).Select(r => r.CounterLabel.text));

        // Removing the second row drops that friend from the list and also from his own list on
        // the server.
        Rows(menu)[1].UnFriendButton();
        Until(() => Rows(menu).Length == 1, 200);
        Assert.Equal("Ali", Rows(menu)[0].NickNameLabel.text);
        Assert.Empty(run.Other("Reza", "friends/getFriends", "x=1")["data"]);
    }

    [Fact]
    public void ASearchThatFindsNobodyOrAPlayerAskedTwiceIsToldSo()
    {
        run.Player("Reza");
        var menu = OpenFriendMenu();
        EngineLoop.Run(2);

        // A search with no match shows the popup keyed NO_FRIEND_FOUND and hides both views;
        // closing it and going back brings the plain view.
        menu.UserIdInput.value = "nobody";
        menu.SearchFriends();
        Until(() => menu.informivePopup.gameObject.activeSelf, 200);
        Assert.Equal("NO_FRIEND_FOUND", menu.informivePopup.LocalizeProperty.key);
        Assert.False(menu.NormalStateRoot.activeSelf || menu.SearchStateRoot.activeSelf);
        menu.informivePopup.OnButton();
        menu.OnSearchBackButton();
        Assert.True(menu.NormalStateRoot.activeSelf);

        // The request is sent outside the menu, so the search still offers the player, and adding
        // him again is refused with a popup while the search view stays.
        run.Other(GameManager.Instance.UserName, "friends/sendRequest", "friendUserId=" + run.IdOf("Reza"));
        menu.UserIdInput.value = "Reza";
        menu.SearchFriends();
        Until(() => menu.SearchStateRoot.activeSelf && menu.SearchManager.Grid.transform.childCount == 1, 200);
        menu.SearchManager.Grid.GetComponentInChildren<FriendAddUnit>().OnAddButton();
        Until(() => menu.informivePopup.gameObject.activeSelf, 200);
        Assert.Equal("Request already sent", menu.informivePopup.LocalizeProperty.GetComponent<UILabel>().text);
        Assert.True(menu.SearchStateRoot.activeSelf);
    }

    // A badge on a menu button: the count of friend and challenge requests, once both have arrived.
    static GetPendings Badge(GetPendings.Type type)
    {
        var go = new GameObject("Badge");
        // Built inactive like the menu, with the badge hidden, so it shows only once the counts
        // arrive.
        go.SetActive(false);
        var badge = go.AddComponent<GetPendings>();
        SceneHost.Wire(badge);
        badge.type = type;
        badge.PendingObj.SetActive(false);
        go.SetActive(true);
        return badge;
    }

    void Challenge(string creator, params long[] invited)
    {
        // The match settings are serialized to JSON and URL-escaped into one matchData form field;
        // UserIds lists the invited players.
        string match = JsonConvert.SerializeObject(new { DayTime = "Day", Location = "City", matchDuration = 60, recordDuration = 3600, entranceFee = 100, trafficDensity = 2, istwoway = "false", open = "false", UserIds = invited });
        run.Other(creator, "matches/create", "matchData=" + Uri.EscapeDataString(match));
    }

    [Fact]
    public void TheBadgeCountsFriendAndChallengeRequests()
    {
        run.Player("Reza");
        run.Player("Ali");
        var none = Badge(GetPendings.Type.Both);
        // The badge asks for each count once; three more frames let it settle with nothing
        // pending, leaving it hidden and ObjToDeActive shown.
        Until(() => run.Server.Hits("friends/getFriendRequestsCount") == 1 && run.Server.Hits("Participants/getChallengeRequestsCount") == 1, 200);
        EngineLoop.Run(3);
        Assert.False(none.PendingObj.activeSelf);
        Assert.True(none.ObjToDeActive.activeSelf);

        // One friend request plus one challenge: the Both badge counts 2 and the FriendOnly badge
        // 1.
        run.Other("Ali", "friends/sendRequest", "friendUserId=" + run.MyId);
        Challenge("Reza", run.MyId);
        var both = Badge(GetPendings.Type.Both);
        var friends = Badge(GetPendings.Type.FriendOnly);
        Until(() => both.PendingObj.activeSelf && friends.PendingObj.activeSelf, 200);
        Assert.Equal("2", both.PendingLabel.text);
        Assert.False(both.ObjToDeActive.activeSelf);
        Assert.Equal("1", friends.PendingLabel.text);
    }

    [Fact]
    public void APlayerOnAChallengeCardIsAskedFromTheFriendsScene()
    {
        long reza = run.Player("Reza");
        Challenge("Reza", run.MyId);
        ((MenuControlBase)SceneHost.Open("Panel", typeof(MenuControlBase), typeof(UIPanel))[0]).Show(true);
        var challenges = SceneHost.Open<ChallengeMenu>();
        challenges.avatarDb = ServerRun.Avatars();
        challenges.ChallengeCardPrefab = Resources.Load<ChallengeCard>("Prefabs/ChallengeCard").gameObject;
        challenges.FriendPrefab = Resources.Load<FriendViewScripts>("Prefabs/FriendViewScripts").gameObject;
        challenges.yesNoPopUp = SceneHost.Open<YesNoPopUp>();
        challenges.informive = SceneHost.Open<InformivePopUp>();
        FriendViewScripts view = null;
        // Waits up to 300 frames for the challenge card's view of the challenger; the lambda
        // stores it in view.
        Until(() => (view = UnityEngine.Object.FindObjectsOfType<FriendViewScripts>().FirstOrDefault(v => v.UserId == reza)) != null, 300);

        // Adding asks first with ADD_FRIEND_QUESTION, and Yes loads the FriendLevel scene.
        view.OnAddButton();
        Assert.True(challenges.yesNoPopUp.gameObject.activeSelf);
        Assert.Equal(string.Format(Localization.Get("ADD_FRIEND_QUESTION"), "Reza"), challenges.yesNoPopUp.MessageLabel.text);
        challenges.yesNoPopUp.YesButton();
        Until(() => LevelChange.loadedLevelName == "FriendLevel", 300);

        // The menu opened now starts a search on its own and finds only the challenger; adding him
        // leaves a pending request on his side.
        var menu = OpenFriendMenu();
        Until(() => menu.SearchStateRoot.activeSelf && menu.SearchManager.Grid.transform.childCount == 1, 300);
        FriendAddUnit unit = menu.SearchManager.Grid.GetComponentInChildren<FriendAddUnit>();
        Assert.Equal(reza.ToString(), unit.UserIDLabel.text);
        unit.OnAddButton();
        Until(() => menu.NormalStateRoot.activeSelf, 200);
        Assert.Equal("pending", (string)run.Other("Reza", "friends/getFriends", "x=1")["data"].Single()["status"]);
    }
}
