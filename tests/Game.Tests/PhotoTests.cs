using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The show-off panel of the garage: the main menu car, and the picture of the car saved and shown.
public class PhotoTests
{
    static void NewPlayer()
    {
        GameRun.NewPlayer();
        UserManager.Instance.userProfile.NickName = "Rider";
        UserManager.Instance.SaveToFile(false);
    }

    // The garage's show-off panel, closed until the garage opens it, with its screenshot button and the HUD the picture leaves out.
    static ShowoffCarPanel ShowoffPanel(GameObject hud)
    {
        var go = new GameObject("ShowoffCarPanel");
        go.SetActive(false);
        go.AddComponent<UIPanel>();
        var panel = go.AddComponent<ShowoffCarPanel>();
        SceneHost.Wire(panel);
        panel.ScreenshotButton.AddComponent<BoxCollider>();
        var take = panel.ScreenshotButton.AddComponent<TakePicture>();
        SceneHost.Wire(take);
        take.WhiteFlash.AddComponent<TweenAlpha>().duration = 0.2f;
        take.HideInShot = new[] { hud };
        return panel;
    }

    [Fact]
    public void TheShowOffPanelTakesAPictureOfTheCarSavesItAndSaysSo()
    {
        NewPlayer();
        var hud = new GameObject("Hud");
        var panel = ShowoffPanel(hud);
        panel.Show(true);
        EngineLoop.Run(2);
        Assert.True(panel.IsFoucused, "focus"); Assert.NotEmpty(panel.GetComponentsInChildren<UIPanel>());
        // The first car is the player's and the main menu's.
        Assert.True(panel.IsMainMenuCar.enabled);
        Assert.True(panel.ScreenshotButton.activeSelf);

        var take = panel.ScreenshotButton.GetComponent<TakePicture>();
        UICamera.Click(take.gameObject);
        Assert.False(take.GetComponent<Collider>().enabled);
        Assert.True(take.LoadingSprite.enabled);
        Assert.False(hud.activeSelf);
        var f = typeof(MenuControlBase).GetField("CurrentFocusedMenu", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        Assert.True(EngineLoop.RunUntil(() => hud.activeSelf, 100), "" + f.GetValue(null) + " " + panel.gameObject.activeSelf);

        // The picture is in the game's album, a PNG of the screen's size; the panel says it is saved.
        string album = Path.Combine(Application.persistentDataPath, Application.productName);
        string shot = Directory.GetFiles(album, "Shot_*.png").Single();
        var picture = new Texture2D(2, 2);
        Assert.True(picture.LoadImage(File.ReadAllBytes(shot)));
        Assert.Equal(Screen.width, picture.width);
        Assert.Equal(Screen.height, picture.height);
        Assert.True(take.GetComponent<Collider>().enabled);
        Assert.False(take.LoadingSprite.enabled);
        var box = Object.FindObjectOfType<EzMessageBox>();
        Assert.Contains(box.GetComponentsInChildren<UILabel>(), l => l.text == "Picture saved!");
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ACarNotBoughtHasNoPictureButCanBeTheMainMenuCar()
    {
        NewPlayer();
        CarsDataCollection.Instance.userSelectedIndex = 2;
        var panel = ShowoffPanel(new GameObject("Hud"));
        panel.Show(true);
        EngineLoop.Run(2);
        Assert.False(panel.IsMainMenuCar.enabled);
        Assert.False(panel.ScreenshotButton.activeSelf);

        panel.MakeMainMenuCar();
        Assert.True(panel.IsMainMenuCar.enabled);
        EngineLoop.Run(1);
        GameRun.NextRun();
        panel = ShowoffPanel(new GameObject("Hud"));
        panel.Show(true);
        EngineLoop.Run(1);
        Assert.True(panel.IsMainMenuCar.enabled);
        Assert.Empty(EngineLoop.Errors);
    }
}
