/*
 * Drives the game's launch path, frame by frame, through scene-hosting helpers and a stepped
 * engine loop, then checks the scenes loaded, the log lines and the game's static state. Each test
 * starts with a new player and a local GameServer, whose address reaches the game through the
 * GAME_SERVER_URL environment variable. Dispose undoes every piece of static state the tests
 * change, so one test's refusals, region or flags cannot leak into the next. The Splash and
 * MainMenu helpers build those scenes' objects by hand, and later tests chain them to walk from
 * the splash to the main menu.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Device = com.zenvotor.androidhelpers.Bridge;

// The launch: the first scene's permissions and expansion check, the Splash scene bringing up the game's data, the main menu opening.
public class LaunchTests : IDisposable
{
    /// <summary>
    /// Full Android permission names; the tests add them to Device.Refused and find them again at
    /// the start of permission log lines.
    /// </summary>
    const string Storage = "android.permission.WRITE_EXTERNAL_STORAGE", Phone = "android.permission.READ_PHONE_STATE";
    readonly GameServer server = new GameServer();
    /// <summary>
    /// The text of each Unity log message received during the test; assertions match launch steps
    /// by prefix or by whole line.
    /// </summary>
    readonly List<string> log = new List<string>();

    public LaunchTests()
    {
        // The player data is reset first, and the server must be running with its URL published
        // before any scene reads GAME_SERVER_URL.
        GameRun.NewPlayer();
        Application.logMessageReceived += Log;
        server.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Log;
        // All of this is static: a refusal, the International region or a set resume flag left
        // behind would change the next test's launch.
        Device.Refused.Clear();
        CarsDataCollection.Region = ZenvoTor.Region.Iran;
        LoadingPanel.loadingPanelResumes = false;
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        server.Stop();
    }

    void Log(string text, string stackTrace, LogType type) { log.Add(text); }

    [Fact]
    public void TheFirstSceneWithPermissionsGrantedAsksForTheSplashScene()
    {
        SceneHost.Open<StartingScene>();
        // Two frames are enough for the starting scene to check permissions and ask for Splash;
        // the assertions read both the requested name and the loaded scenes.
        EngineLoop.Run(2);

        Assert.Equal("Splash", LevelChange.loadingLevelName);
        Assert.Equal(new[] { "Splash" }, SceneManager.LoadedScenes);
        // With every permission granted, no permission line reaches the log.
        Assert.DoesNotContain(log, l => l.StartsWith("Permission"));
    }

    [Fact]
    public void OfflineTheVersionCheckHoldsTheSplashOnceAndTheStoredVersionReleasesOnlyItsOwnHold()
    {
        // Offline with no stored version: each retry the player asks for holds the splash in place of the last one.
        server.Stop();
        ((MenuControlBase)SceneHost.Open("Splash", typeof(MenuControlBase), typeof(UIPanel))[0]).Show(true);
        SceneHost.Open<VersionCheck>();
        // RunUntil gives false when the condition does not hold within the frame cap, 1000 frames
        // here, and the assertion then fails.
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<EzMessageBox>() != null, 1000));
        UICamera.Click(UnityEngine.Object.FindObjectOfType<EzMessageBox>().OkButton.gameObject);
        EngineLoop.Run(2);
        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<EzMessageBox>() != null, 1000));
        // The second message box appears while the level is still 1, so the retry replaced the
        // earlier hold instead of adding one.
        Assert.Equal(1, SplashController.LockLevel);

        // Online once, the version is stored; offline again, it is used and only the check's own hold goes.
        GameRun.NewPlayer();
        // The first part stopped the server, so it is started again and its URL published afresh.
        server.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        SceneHost.Open<VersionCheck>();
        Assert.True(EngineLoop.RunUntil(() => VersionCheck.versionDetail != null, 1000));
        server.Stop();
        SplashController.LockLevel++;   // another part of the launch holds the splash
        SceneHost.Open<VersionCheck>();
        // versionDetail is still set from the online run, so RunUntil alone could succeed at once;
        // this step lets the new check run first.
        EngineLoop.Step();
        Assert.True(EngineLoop.RunUntil(() => VersionCheck.versionDetail != null, 1000));
        // The hold added by hand remains while the check releases only its own.
        Assert.Equal(1, SplashController.LockLevel);
    }

    [Fact]
    public void ARefusedPermissionIsAskedForAgainAtEachReturnAndHoldsTheSplash()
    {
        // In the International region the phone permission is asked for after storage, which the
        // later steps rely on.
        CarsDataCollection.Region = ZenvoTor.Region.International;
        Device.Refused.Add(Storage);
        Device.Refused.Add(Phone);
        var scene = SceneHost.Open<StartingScene>();
        EngineLoop.Run(2);
        // The log line carries the localized reason text shown with the request.
        Assert.Contains("Permission " + Storage + " asked (" + Localization.Get("STORAGE_PERMISSION") + "): refused", log);

        // The dialog took the focus; it comes back, still refused: asked again, no Splash.
        scene.SendMessage("OnApplicationFocus", false);
        // Losing and then regaining focus is the return from the system dialog that makes the
        // scene ask again.
        scene.SendMessage("OnApplicationFocus", true);
        EngineLoop.Run(2);
        // Two requests so far: one at launch and one at this return.
        Assert.Equal(2, log.FindAll(l => l.StartsWith("Permission " + Storage)).Count);
        Assert.Empty(SceneManager.LoadedScenes);

        // Storage granted: in the international region the phone is asked for next.
        Device.Refused.Remove(Storage);
        scene.SendMessage("OnApplicationFocus", false);
        scene.SendMessage("OnApplicationFocus", true);
        EngineLoop.Run(2);
        Assert.Contains(log, l => l.StartsWith("Permission " + Phone + " asked"));
        Assert.Empty(SceneManager.LoadedScenes);

        Device.Refused.Remove(Phone);
        scene.SendMessage("OnApplicationFocus", false);
        scene.SendMessage("OnApplicationFocus", true);
        EngineLoop.Run(2);
        // Splash loads only once both permissions are granted.
        Assert.Equal(new[] { "Splash" }, SceneManager.LoadedScenes);
    }

    // The Splash scene: its controller and the initializer on one object, run until the main menu is asked for.
    static void Splash()
    {
        SceneHost.Open("Splash", typeof(SplashController), typeof(GameInitializer));
        // The calling test fails if the main menu is not requested within 400 frames.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.LoadedScenes.Contains("MainMenu"), 400));
    }

    [Fact]
    public void TheSplashBringsUpANewPlayersDataAndMovesOnToTheMainMenuOnceNothingHoldsIt()
    {
        SplashController.LockLevel++; // as the sign-in does while it works
        var splash = SceneHost.Open("Splash", typeof(SplashController), typeof(GameInitializer))[0];
        // 300 frames are enough for the logo fade to finish, while the hold keeps the main menu
        // from loading.
        EngineLoop.Run(300);
        Assert.Equal(1f, splash.GetComponentInChildren<AnimatedAlpha>().alpha); // the logo faded in
        Assert.Empty(SceneManager.LoadedScenes);
        SplashController.LockLevel--;
        // Releasing the last hold lets the splash move on within 100 frames.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.LoadedScenes.Contains("MainMenu"), 100));

        string id = PlayerPrefs.GetString("UniqueID");
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, id);
        // The user name is the lowercase hex MD5 of the UTF-8 bytes of the stored unique ID, which
        // equals the device identifier.
        Assert.Equal(Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(id))).ToLowerInvariant(), GameManager.Instance.UserName);
        Assert.Equal(Application.persistentDataPath, FileHelper.DataPath);
        Assert.True(System.IO.Directory.Exists(FileHelper.InternalDataPath));
    }

    // The main menu scene's object with the panels its fields point at.
    static NewMainMenu MainMenu()
    {
        // Each Open makes a separate object, and the menu's fields are pointed at them by hand;
        // the panels start inactive so the menu's own logic decides which one shows.
        var menu = SceneHost.Open<NewMainMenu>("MainMenu");
        menu.EditProfile = SceneHost.Open<MenuControlBase>("EditProfile");
        menu.EditProfile.gameObject.SetActive(false);
        menu.DailyAwardPanel = SceneHost.Open<MenuControlBase>("DailyAward");
        menu.DailyAwardPanel.gameObject.SetActive(false);
        menu.rewardTime = SceneHost.Open<RewardTime>("RewardTime");
        var arenas = SceneHost.Open<ArenaDB>("Arenas");
        // Two arenas, with trophy floors of 0 and 400.
        arenas.arenas = new[] { new ArenaDB.Data { MinTrophy = 0 }, new ArenaDB.Data { MinTrophy = 400 } };
        // arenaDb is not public, so it is set through reflection.
        typeof(NewMainMenu).GetField("arenaDb", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(menu, arenas);
        return menu;
    }

    [Fact]
    public void TheMainMenuSendsANewPlayerToHisProfile()
    {
        Splash();
        var menu = MainMenu();
        EngineLoop.Run(60);
        Assert.True(menu.EditProfile.gameObject.activeSelf);
        Assert.True(menu.EditProfile.IsFoucused);
    }

    [Fact]
    public void TheNextLaunchReadsTheSaveAndTheMainMenuSyncsItWithTheServer()
    {
        var answered = new List<string>();
        // Collects the server's log entries, each a status and an endpoint, to check which calls
        // it answered.
        server.Logged += answered.Add;
        Splash();
        string userName = GameManager.Instance.UserName;
        UserManager.Instance.userProfile.NickName = "Rider"; // as the guest sign-in does
        // Saving with a nickname set makes the next launch a returning player's.
        UserManager.Instance.SaveToFile(false);
        EngineLoop.Run(2);

        // NextRun drops what was in memory, so the second Splash has to read the save from disk.
        GameRun.NextRun();
        Splash();
        Assert.Equal(userName, GameManager.Instance.UserName);
        DormevoLogin.Login(); // as the Splash scene's sign-in does
        Assert.True(EngineLoop.RunUntil(() => DormevoLogin.IsLogined, 500));
        var menu = MainMenu();
        // A 200 answer to the update and the daily award shown together mark the synced returning
        // player, and because he has a name the profile panel stays closed.
        Assert.True(EngineLoop.RunUntil(() => answered.Contains("200 highwayracerusers/updatedatabase64") && menu.DailyAwardPanel.gameObject.activeSelf, 500));
        Assert.False(menu.EditProfile.gameObject.activeSelf);
        Assert.True(UserManager.Instance.IsSignedin);
    }

    [Fact]
    public void ALoadWithAHintShowsItInTheLoadingWindowAndKeepsItForTheNextScene()
    {
        LevelChange.LoadLevelAsyncWithHint("TestLevel", "Catch the thief", null);
        var window = UnityEngine.Object.FindObjectOfType<LoadingPanel>();
        // The loading window already shows the hint in the same call, before any frame runs.
        Assert.Equal("Catch the thief", window.HintLabel.text);
        EngineLoop.Run(2);

        Assert.Equal("TestLevel", LevelChange.loadedLevelName);
        // These statics carry the window and its hint into the next scene, and Dispose clears the
        // flag.
        Assert.True(LoadingPanel.loadingPanelResumes);
        Assert.Equal("Catch the thief", LoadingPanel.TextToShow);
    }
}
