/*
 * Checks each tutorial: the first classic race, the career race, the challenge hints, the garage
 * and the arena. StartPlayer, ModeMenu, ChooseAndGo, LoadRace, DriveUntil, Hit and Place come from
 * ClassicRaceTests. Each tutorial is run to its end, then checked to have removed itself and set
 * its trained flag. After GameRun.NextRun a new instance is checked to leave at once. Shows and
 * Box find a step by comparing the shown text with its key's localised text.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static ClassicRaceTests;

public class TutorialTests
{
    static bool Shows(TutorialPopUp popUp, string key)
    {
        // True only while the pop-up is visible with this key's text, so a pop-up left open on
        // another step does not count.
        return popUp.gameObject.activeSelf && popUp.MessageLabel.text == Localization.Get(key);
    }

    [Fact]
    public void TheFirstClassicRaceWalksGasBrakeAndNitroAndRecordsIt()
    {
        // trained: false gives a player without the classic tutorial, so the race brings a
        // ClassicTutorial.
        StartPlayer(trained: false);
        ChooseAndGo(ModeMenu());
        var race = LoadRace();
        var tutorial = Object.FindObjectOfType<ClassicTutorial>();
        Assert.NotNull(tutorial);
        var popUp = race.Hud.TutorialPopUp;
        var input = CarInput.Instance;

        // The gas pedal is already held (automatic gas), so the gas step passes as it shows.
        Assert.True(DriveUntil(() => Shows(popUp, "BRAKETUT"), 1000));
        // The step pauses the game until its control is used; releasing the brake closes the
        // pop-up and resumes.
        Assert.True(GameManager.Instance.Paused);
        input.CarBrakePress();
        EngineLoop.Run(1);
        input.CarBrakeRelease();
        Assert.False(popUp.gameObject.activeSelf);
        Assert.False(GameManager.Instance.Paused);

        Assert.True(DriveUntil(() => Shows(popUp, "NITROTUT"), 1000));
        input.CarNitroPress();
        EngineLoop.Run(1);
        input.CarNitroRelease();
        // The nitro press puts nitro in use, and the double-nitro step follows once some is spent.
        Assert.True(race.Car.nitroInUse);
        Assert.True(DriveUntil(() => Shows(popUp, "NITROX2TUT"), 1000)); // once some nitro is used
        input.CarNitroPress();
        EngineLoop.Run(2);
        input.CarNitroRelease();

        // Unity's == reports a destroyed object as null, so the tutorial removed itself after the
        // last step.
        Assert.True(tutorial == null);
        Assert.True(UserManager.Instance.userProfile.ClassicTrained);
        GameRun.NextRun();
        // The flag survives a restart.
        Assert.True(UserManager.Instance.userProfile.ClassicTrained);
    }

    [Fact]
    public void HittingTrafficEndsTheClassicTutorialUnseen()
    {
        StartPlayer(trained: false);
        var menu = ModeMenu();
        ChooseAndGo(menu, menu.GameMode, menu.GameMode); // free ride: a crash does not end the race
        var race = LoadRace();
        var tutorial = Object.FindObjectOfType<ClassicTutorial>();
        Assert.True(EngineLoop.RunUntil(() => GameManager.Instance.GameStarted, 300));
        Drive(100);

        // A crash with the car ahead removes the tutorial, opens the pause screen and leaves
        // ClassicTrained false.
        Hit(race, CarAhead(race));
        EngineLoop.Run(1);
        Assert.True(tutorial == null);
        Assert.True(race.Hud.PauseObject.activeSelf);
        Assert.False(UserManager.Instance.userProfile.ClassicTrained);
    }

    [Fact]
    public void TheCareerTutorialSkipsWhatClassicTaughtAndRecordsAllThree()
    {
        // A default player is trained in classic; clearing the overtake flag leaves only
        // overtaking untaught.
        StartPlayer();
        UserManager.Instance.userProfile.ClassicOvertakeTrained = false; // drove classic, never overtook
        ChooseAndGo(ModeMenu());
        var race = LoadRace();
        var popUp = race.Hud.TutorialPopUp;
        // What the career race's agent adds for a player not yet trained in career.
        new GameObject("TutorialAgent").AddComponent<CareerTutorial>();

        // Overtaking comes first, left over from classic, then the career's duty and health steps;
        // each pauses until Ok.
        foreach (var key in new[] { "CLASSIC_OVERTAKE_TUT", "DUTYTUT", "HEALTHTUT" })
        {
            Assert.True(DriveUntil(() => Shows(popUp, key), 300), key);
            Assert.True(GameManager.Instance.Paused);
            popUp.OnButton(); // its Ok button
            EngineLoop.Run(1);
            Assert.False(popUp.gameObject.activeSelf);
        }
        EngineLoop.Run(2);
        // After the last step the agent is gone and all three flags are set.
        Assert.Null(Object.FindObjectOfType<CareerTutorial>());
        var profile = UserManager.Instance.userProfile;
        Assert.True(profile.CareerTrained && profile.ClassicTrained && profile.ClassicOvertakeTrained);

        // Once overtaking is known, only the career's own steps are left.
        new GameObject("TutorialAgent").AddComponent<CareerTutorial>();
        Assert.True(DriveUntil(() => popUp.gameObject.activeSelf, 300));
        // The new agent skips overtaking and starts at DUTYTUT.
        Assert.True(Shows(popUp, "DUTYTUT"));
    }

    [Fact]
    public void TheChallengeTutorialShowsItsHintsInTurnOnlyUntilSeen()
    {
        GameRun.NewPlayer();
        UserManager.Instance.userProfile.NickName = "Rider";
        UserManager.Instance.SaveToFile(false);
        var hints = new[] { new GameObject("Hint1"), new GameObject("Hint2"), new GameObject("Hint3") };
        var tutorial = Place<ChallengeTutorial>("ChallengeTutorial", t => t.ToggleObjects = hints);
        EngineLoop.Run(1);
        // Only the first hint shows; each OnNextHint hides the current one and shows the next.
        Assert.Equal(new[] { true, false, false }, hints.Select(h => h.activeSelf));

        tutorial.OnNextHint();
        Assert.Equal(new[] { false, true, false }, hints.Select(h => h.activeSelf));
        tutorial.OnNextHint();
        tutorial.OnNextHint();
        // Past the third hint the tutorial deactivates itself.
        Assert.False(tutorial.gameObject.activeSelf);
        EngineLoop.Run(2);

        GameRun.NextRun();
        tutorial = Place<ChallengeTutorial>("ChallengeTutorial", t => t.ToggleObjects = hints);
        EngineLoop.Run(1);
        // Placed again after a restart, it deactivates at once.
        Assert.False(tutorial.gameObject.activeSelf);
    }

    // The garage menu holding the focus, as the garage scene opens it: message boxes open over it.
    static MenuControlBase Garage()
    {
        var garage = Place<MenuControlBase>("ClassicGarageUI", menu => menu.gameObject.AddComponent<UIRoot>());
        new GameObject("Panel").AddComponent<UIPanel>().transform.SetParent(garage.transform, false);
        garage.Show(true);
        EngineLoop.Run(1);
        return garage;
    }

    [Fact]
    public void TheGarageTutorialPointsAtUpgradeShopAndVinylsOnce()
    {
        GameRun.NewPlayer();
        UserManager.Instance.userProfile.NickName = "Rider";
        UserManager.Instance.SaveToFile(false);
        Garage();
        int destroyed = 0;
        // destroyed counts calls of onTutorialDestroyed.
        var tutorial = Place<ClassicGarageTutorial>("ClassicGarageTutorial", t => t.onTutorialDestroyed.AddListener(() => destroyed++));

        // For each box the select sprite is reparented under that box's widget and shown, and Ok
        // hides it before the next box.
        foreach (var (key, widget) in new[] { ("GARAGEDESC1", tutorial.UpgradeWidget), ("GARAGEDESC4", tutorial.ShopWidget), ("GARAGEDESC3", tutorial.VinylWidget) })
        {
            var box = Box(key);
            Assert.NotNull(box);
            // The text differs from the key, so the key was found in the localisation table.
            Assert.NotEqual(key, box.messageLable.text);
            Assert.Same(widget.transform, tutorial.SelectSprite.transform.parent);
            Assert.True(tutorial.SelectSprite.gameObject.activeSelf);
            UICamera.Click(box.OkButton.gameObject);
            Assert.False(tutorial.SelectSprite.gameObject.activeSelf);
        }
        EngineLoop.Run(3);
        Assert.True(tutorial == null);
        // The event fired exactly once.
        Assert.Equal(1, destroyed);

        GameRun.NextRun();
        Garage();
        tutorial = Place<ClassicGarageTutorial>("ClassicGarageTutorial", t => t.onTutorialDestroyed.AddListener(() => destroyed++));
        EngineLoop.Run(2);
        // After the restart the tutorial removes itself within two frames, fires the event again
        // and opens no message box.
        Assert.True(tutorial == null);
        Assert.Equal(2, destroyed);
        Assert.Empty(Object.FindObjectsOfType<EzMessageBox>());
    }

    static EzMessageBox Box(string key)
    {
        EzMessageBox box = null;
        // Waits up to ten frames and returns null if no box with the key's text opens, which the
        // caller asserts against.
        EngineLoop.RunUntil(() => (box = Object.FindObjectsOfType<EzMessageBox>().FirstOrDefault(b => b.messageLable.text == Localization.Get(key))) != null, 10);
        return box;
    }

    [Fact]
    public void TheArenaTutorialWalksItsHintsIntoARandomMatchOnce()
    {
        GameRun.NewPlayer();
        var server = new GameServer();
        server.Start();
        // The server's URL is published through GAME_SERVER_URL; the finally block clears it and
        // stops the server.
        System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        try
        {
            ServerRun.SignIn();
            UserManager.Instance.userProfile.NickName = "Rider";
            UserManager.Instance.SaveToFile(false);
            var menu = ArenaTests.OpenArena();
            menu.Show(true);
            while (!UserResource.Instance.IsGasEmpty()) UserResource.Instance.DecreaseGas(); // the match will ask for gas
            var highlighters = Enumerable.Range(0, 4).Select(i => new GameObject("Highlighter" + i)).ToArray();
            var panel = Place<MultiTutorialPanel>("MultiTutorialPanel", p => p.highlighters = highlighters);
            var tutorial = Place<MultiplayerTutorial>("MultiplayerTutorial", t => t.tutorialPanel = panel);
            UICamera.Click(Box("MUTIPLAYER_TUTORIAL_1").OkButton.gameObject);
            // Hints 2 to 6 each light the highlighter at their index; the -1 for the hint at i = 3
            // lights none, since no index equals -1.
            int[] marked = { 0, 1, 2, -1, 3 };
            for (int i = 0; i < marked.Length; i++)
            {
                string hint = Localization.Get("MUTIPLAYER_TUTORIAL_" + (i + 2));
                Assert.True(EngineLoop.RunUntil(() => panel.hintRoot.activeSelf && panel.hintText.text == hint, 10), hint);
                Assert.Equal(Enumerable.Range(0, 4).Select(h => h == marked[i]), highlighters.Select(h => h.activeSelf));
                panel.OnNextButton();
            }
            EngineLoop.Run(2);
            // After the last hint panel and tutorial are both destroyed, and the match they start
            // asks for gas, which was emptied.
            Assert.True(tutorial == null && panel == null);
            Assert.True(Object.FindObjectOfType<GasPopUp>().gameObject.activeSelf); // the random match it started

            GameRun.NextRun();
            // After the restart the panel needs no highlighters, since both objects remove
            // themselves within two frames.
            panel = Place<MultiTutorialPanel>("MultiTutorialPanel");
            tutorial = Place<MultiplayerTutorial>("MultiplayerTutorial", t => t.tutorialPanel = panel);
            EngineLoop.Run(2);
            Assert.True(tutorial == null && panel == null);
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            server.Stop();
        }
    }
}
