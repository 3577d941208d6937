using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Photo: the garage show-off panel (main menu car, the parts preview, the picture saved and shown) and the icon tool.
public class PhotoTests
{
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
        SignedInPlayer.Start();
        var hud = new GameObject("Hud");
        var panel = ShowoffPanel(hud);
        panel.Show(true);
        EngineLoop.Run(2);
        // The first car is the player's and the main menu's.
        Assert.True(panel.IsMainMenuCar.enabled);
        Assert.True(panel.ScreenshotButton.activeSelf);

        var take = panel.ScreenshotButton.GetComponent<TakePicture>();
        UICamera.Click(take.gameObject);
        Assert.False(take.GetComponent<Collider>().enabled);
        Assert.True(take.LoadingSprite.enabled);
        Assert.False(hud.activeSelf);
        Assert.True(EngineLoop.RunUntil(() => hud.activeSelf, 100));

        // The picture is in the game's album, a PNG of the screen's size; the panel says it is saved.
        string album = Path.Combine(Application.persistentDataPath, Application.productName);
        string shot = Directory.GetFiles(album, "Shot_*.png").Single();
        var picture = new Texture2D(2, 2);
        Assert.True(picture.LoadImage(File.ReadAllBytes(shot)));
        Assert.Equal(Screen.width, picture.width);
        Assert.Equal(Screen.height, picture.height);
        Assert.True(take.GetComponent<Collider>().enabled);
        Assert.False(take.LoadingSprite.enabled);
        var box = UnityEngine.Object.FindObjectOfType<EzMessageBox>();
        Assert.Contains(box.GetComponentsInChildren<UILabel>(), l => l.text == "Picture saved!");
    }

    [Fact]
    public void ACarNotBoughtHasNoPictureButCanBeTheMainMenuCar()
    {
        SignedInPlayer.Start();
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
    }

    [Fact]
    public void TheShowOffPreviewRunsThroughTheCarsPartsOnACopyAndTheGarageRebuildsTheCarAfter()
    {
        SignedInPlayer.Start();
        // The classic garage scene, as the garage's test builds it, with its show-off panel.
        var garage = GarageTests.OpenGarage();
        var panel = ShowoffPanel(new GameObject("Hud"));
        panel.garageMenu = garage;
        panel.transform.SetParent(garage.transform, false);
        garage.ShowoffCarPanel = panel;
        var camera = UnityEngine.Object.FindObjectOfType<GarageCamera>();
        var car = CarsDataCollection.Instance.CarsData[0];

        garage.GotoShowoffMode();
        EngineLoop.Run(2);
        Assert.True(panel.gameObject.activeSelf);
        var before = garage.CurrentCarObject;
        var view = camera.transform.position;
        panel.ShowOffButton();
        EngineLoop.Run(100);
        // Two seconds into the six: a car built from the copy, the first vinyl, the camera turning round the car.
        Assert.NotSame(before, garage.CurrentCarObject);
        Assert.NotEqual(view, camera.transform.position);
        Assert.Same(car.SupportedVinlys[0].GetUseTexture(), garage.BodyMaterial.mainTexture);
        EngineLoop.Run(150);
        Assert.Same(car.SupportedVinlys[1].GetUseTexture(), garage.BodyMaterial.mainTexture);
        EngineLoop.Run(60);
        // The player's own car is untouched; leaving the panel builds it again as it is.
        Assert.Equal(0, car.userCarData.BodyKitIndex);
        Assert.Equal(-1, car.userCarData.VinlyIndex);
        panel.Close();
        EngineLoop.Run(2);
        Assert.Null(garage.BodyMaterial.mainTexture);
    }

    [Fact]
    public void TheIconToolSavesAPictureOfEachPartOfACar()
    {
        SignedInPlayer.Start();
        var garage = GarageTests.OpenGarage();
        var car = CarsDataCollection.Instance.CarsData[0];
        // The tool frames the car by its collider.
        var art = Resources.Load<GameObject>("Cars/" + car.MainObjectPrefab.name);
        if (art.GetComponent<BoxCollider>() == null)
            art.AddComponent<BoxCollider>().size = new Vector3(1.8f, 1.4f, 4.2f);
        // An editor tool: it writes under the project's folder, which here is the save folder.
        string folder = Environment.CurrentDirectory;
        Environment.CurrentDirectory = Application.persistentDataPath;
        try
        {
            bool done = false;
            SceneHost.Open<ScreenShotAgent>().Capture(car, () => done = true);
            Assert.True(EngineLoop.RunUntil(() => done, 200));
            string icons = Path.Combine(Application.persistentDataPath, "Assets", "GUI", "Textures");
            string name = car.CarBrandName + "-" + car.CarModelName;
            Assert.Equal(new[] { "BodyKit0.png", "BodyKit1.png" }, Directory.GetFiles(Path.Combine(icons, "Bodykit icons", name)).Select(Path.GetFileName).OrderBy(f => f));
            Assert.Equal(new[] { "VinylThumb0.png", "VinylThumb1.png" }, Directory.GetFiles(Path.Combine(icons, "Vinyles", name)).Select(Path.GetFileName).OrderBy(f => f));
            Assert.Equal(new[] { "RimsIcon0.png", "RimsIcon1.png" }, Directory.GetFiles(Path.Combine(icons, "Rims", name)).Select(Path.GetFileName).OrderBy(f => f));
            Assert.Equal(new[] { "SpoilerIcon0.png" }, Directory.GetFiles(Path.Combine(icons, "Spoliler", name)).Select(Path.GetFileName));
            Assert.Equal(1f, Time.timeScale);
            Assert.NotNull(garage.CurrentCarObject);
            EngineLoop.Step();
            Assert.Null(GameObject.Find("ShotCamera"));   // the shot camera does not stay over the game view
            Assert.True(garage.CurrentCarObject != null);
        }
        finally
        {
            Environment.CurrentDirectory = folder;
        }
    }
}
