using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Gas: the online races take a unit each and the bar shows it, the tank refills over time, an empty tank stays empty
// (the arena's menus then refuse a race: ArenaTests; the career crew's energy: GarageTests).
public class GasTests
{
    // The gas bar as the menu scene holds it: four chunks in the grid of the first tank, then the end chunk, each with its shine.
    static GasPanel OpenGasPanel()
    {
        var go = new GameObject("GasPanel");
        go.SetActive(false);
        var panel = go.AddComponent<GasPanel>();
        SceneHost.Wire(panel);
        for (int i = 0; i < 4; i++)
            Sprite("chunk" + i, panel.bigChunksGrid.transform);
        new GameObject("shine").AddComponent<UISprite>().transform.SetParent(panel.endChunk.transform, false);
        go.SetActive(true);
        return panel;
    }

    static void Sprite(string name, Transform parent)
    {
        var chunk = new GameObject(name).AddComponent<UISprite>();
        chunk.transform.SetParent(parent, false);
        new GameObject("shine").AddComponent<UISprite>().transform.SetParent(chunk.transform, false);
    }

    static int Filled(GasPanel panel)
    {
        var chunks = Enumerable.Range(0, 4).Select(i => panel.bigChunksGrid.transform.GetChild(i).GetComponent<UISprite>()).Append(panel.endChunk);
        return chunks.Count(c => c.color == panel.FilledColor);
    }

    // An arena race as the match maker starts it once a rematch is accepted.
    static void Race()
    {
        GameManager.Instance.gameMode = GameMode.RealtimeNetwork;
        GameManager.Instance.realTimeMode = RealTimeMode.Arena;
        ShadowRacerMatchMaker.Instance.Rematch();
    }

    // Sets the saved start of the running refill period back, as if that much time had passed.
    static void TimePasses(TimeSpan span)
    {
        var saved = FileHelper.ReadFromMasterFile<object>("UserResource.data");
        var field = saved.GetType().GetField("LastGasFillTime");
        field.SetValue(saved, (DateTime)field.GetValue(saved) - span);
        FileHelper.WriteToMasterFile(saved, "UserResource.data");
        FileHelper.WriteToDisk();
    }

    [Fact]
    public void ARaceTakesAUnitOfGasAndTheBarShowsIt()
    {
        SignedInPlayer.Start();
        var panel = OpenGasPanel();
        EngineLoop.Run(2);
        Assert.Equal(5, Filled(panel));

        Race();
        EngineLoop.Run(40); // the bar flashes three times before it redraws
        Assert.Equal(4, UserResource.Instance.GetGasCount());
        Assert.Equal(4, Filled(panel));
        Assert.Equal(panel.EmptyColor, panel.endChunk.color);

        GameRun.NextRun();
        Assert.Equal(4, UserResource.Instance.GetGasCount());
    }

    [Fact]
    public void GasComesBackOneUnitPerHalfHourUpToAFullTank()
    {
        SignedInPlayer.Start();
        Race(); Race(); Race();
        Assert.Equal(2, UserResource.Instance.GetGasCount());

        // 70 minutes later: two half hours have passed, so two units are back.
        TimePasses(TimeSpan.FromMinutes(70));
        GameRun.NextRun();
        Assert.Equal(4, UserResource.Instance.GetGasCount());
        var panel = OpenGasPanel();
        EngineLoop.Run(2);
        Assert.Equal(4, Filled(panel));

        // Hours later the tank is full and stays at its size.
        TimePasses(TimeSpan.FromHours(5));
        GameRun.NextRun();
        Assert.Equal(5, UserResource.Instance.GetGasCount());
    }

    [Fact]
    public void AnEmptyTankStaysEmptyAndTheGasBarOpensTheGasPopUp()
    {
        SignedInPlayer.Start();
        UserResource.Instance.Trophy = 1000; // each race stakes some trophies up front
        var panel = OpenGasPanel();
        for (int i = 0; i < 6; i++) Race();
        EngineLoop.Run(40);
        Assert.Equal(0, UserResource.Instance.GetGasCount());
        Assert.True(UserResource.Instance.IsGasEmpty());
        Assert.Equal(0, Filled(panel));

        UICamera.Click(panel.gameObject);
        Assert.True(UnityEngine.Object.FindObjectOfType<GasPopUp>().gameObject.activeSelf);
    }
}

// A new signed-in player in a launched game: the launch scene's analytics object is up, and the save reaches the disk
// (it does once the profile has a nickname).
static class SignedInPlayer
{
    public static void Start()
    {
        GameRun.NewPlayer();
        UserManager.Instance.userProfile.NickName = "Rider";
        UserManager.Instance.SaveToFile(false);
        var launch = new GameObject("Analytics");
        UnityEngine.Object.DontDestroyOnLoad(launch);
        launch.AddComponent<AnalyticsIntegration>();
    }
}
