using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// News from the game server stand-in: fetched and kept on the device, opened by themselves in the main
// menu at the next launch, newest unseen first; Sara plays on this device.
public class NewsTests : IDisposable
{
    readonly ServerRun run = new ServerRun("Sara");

    public void Dispose() { run.Dispose(); }

    static void Until(Func<bool> condition, int frames) { ServerRun.Until(condition, frames); }

    // The next launch of the game: what it held in memory is gone.
    static void NextLaunch()
    {
        EngineLoop.Run(2);
        GameRun.NextRun();
        GetNewsUpdate.LastNews = null;
    }

    // The main menu scene: the news loader, the main menu (shown, as the sign-in shows it) under the root that opens
    // the news, the news button and the news panel it opens, whose items lie side by side in a clipped scroll view.
    class MainScene
    {
        public NewMainMenu Menu;
        public MenuControlBase NewsPanel;
        public NewsMaster News;
    }

    static MainScene OpenMainScene()
    {
        SceneHost.Open<GetNewsUpdate>();
        var s = new MainScene();
        var root = new GameObject("UI Root");
        root.SetActive(false);
        var opener = root.AddComponent<NewsAutoOpener>();
        SceneHost.Wire(opener);

        s.NewsPanel = ServerRun.Menu<MenuControlBase>("NewsPanel");
        s.News = s.NewsPanel.gameObject.AddComponent<NewsMaster>();
        SceneHost.Wire(s.News);
        s.News.scrollView.gameObject.AddComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
        s.News.Grid.transform.SetParent(s.News.scrollView.transform, false);
        s.News.Grid.cellWidth = 500;
        var unit = Resources.Load<NewsUnitScript>("Prefabs/NewsUnit");
        unit.gameObject.AddComponent<UIWidget>();
        s.News.NewsUnitPrefab = unit.gameObject;
        opener.newsMaster = s.News;
        opener.NewsButton.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => s.NewsPanel.Show(false)));

        s.Menu = SceneHost.Open<NewMainMenu>("MainMenu");
        s.Menu.EditProfile = ServerRun.Menu<MenuControlBase>("EditProfile");
        s.Menu.DailyAwardPanel = ServerRun.Menu<MenuControlBase>("DailyAward");
        s.Menu.rewardTime = SceneHost.Open<RewardTime>("RewardTime");
        var arenas = SceneHost.Open<ArenaDB>("Arenas");
        arenas.arenas = new[] { new ArenaDB.Data { MinTrophy = 0 } };
        typeof(NewMainMenu).GetField("arenaDb", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(s.Menu, arenas);
        s.Menu.transform.SetParent(root.transform, false);
        root.SetActive(true);
        s.Menu.Show(true);
        return s;
    }

    static NewsUnitScript[] Items(MainScene s) { return s.News.Grid.GetComponentsInChildren<NewsUnitScript>(); }

    static long Id(int index) { return GetNewsUpdate.LastNews.NEWS[index].id; }

    [Fact]
    public void NewsAreKeptAndOpenAtTheNextLaunchNewestUnseenFirst()
    {
        run.Server.AddNews("", "Summer cup", "Race the coast#Win a car");
        run.Server.AddNews("other-market", "Elsewhere", "Not for this store");
        run.Server.AddNews(VersionCheck.marketName, "New car", "Faster than ever");
        run.Server.News.Last()["intent"] = "market://details";

        // First launch: the news come after the menu looked for them; they are kept.
        var s = OpenMainScene();
        Until(() => GetNewsUpdate.LastNews?.NEWS != null, 300);
        Assert.Equal(new[] { "Summer cup", "New car" }, GetNewsUpdate.LastNews.NEWS.Select(n => n.title));
        EngineLoop.Run(5);
        Assert.False(s.NewsPanel.gameObject.activeSelf);

        // Next launch: read back at once; the panel opens on the newer, which is then seen.
        NextLaunch();
        s = OpenMainScene();
        EngineLoop.Step();
        Assert.Equal(2, GetNewsUpdate.LastNews.NEWS.Length);
        Until(() => s.NewsPanel.gameObject.activeSelf && Items(s).Length == 2, 10);
        Assert.Equal(Id(1), s.News.centerId);
        NewsUnitScript[] items = Items(s);
        Assert.Equal("Summer cup", items[0].TitleLabel.text);
        Assert.Equal("Race the coast\n- Win a car", items[0].content.text);
        Assert.False(items[0].okButton.gameObject.activeSelf);
        Assert.True(items[1].okButton.gameObject.activeSelf);
        items[1].OnMoreButton(); // the device opens the news' link
        Until(() => GetNewsUpdate.LastNews.seenIds.Count > 0, 300);
        EngineLoop.Run(5);
        Assert.Equal(new[] { Id(1) }, GetNewsUpdate.LastNews.seenIds);

        // The launch after: the older one, still unseen, is the one the panel opens on.
        NextLaunch();
        s = OpenMainScene();
        Until(() => s.NewsPanel.gameObject.activeSelf, 10);
        Assert.Equal(Id(0), s.News.centerId);
        Until(() => GetNewsUpdate.LastNews.seenIds.Count == 2, 300);

        // All seen: the menu opens without them.
        NextLaunch();
        s = OpenMainScene();
        EngineLoop.Run(10);
        Assert.False(s.NewsPanel.gameObject.activeSelf);
    }

    [Fact]
    public void NewsDoNotOpenForAPlayerWithoutANameOrOverAnotherMenu()
    {
        run.Server.AddNews("", "Summer cup", "Race the coast");
        var s = OpenMainScene();
        Until(() => GetNewsUpdate.LastNews?.NEWS != null, 300);

        // Over the daily award, which has the focus.
        NextLaunch();
        s = OpenMainScene();
        s.Menu.DailyAwardPanel.Show(true);
        EngineLoop.Run(10);
        Assert.False(s.NewsPanel.gameObject.activeSelf);

        // A player who has not named himself yet goes to his profile first.
        NextLaunch();
        UserManager.Instance.userProfile.NickName = "";
        s = OpenMainScene();
        EngineLoop.Run(10);
        Assert.False(s.NewsPanel.gameObject.activeSelf);
        Assert.Empty(GetNewsUpdate.LastNews.seenIds);
    }
}
