using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ClassicRaceTests
{
    // What the race scene "TestLevel" holds once loaded, built as the scene file would.
    internal class Race
    {
        public CarMove Car;
        public OverTakeController OverTake;
        public GameManagerAgent Agent;
        public InGameUIController Hud;
        public FinalScoreMenu Final;
        public SaveMeMenu SaveMe;
        public PauseMenuController Pause;
    }

    // The player's car as the garage instantiated it from the car's prefab: the engine names the copy "<prefab>(Clone)".
    internal static CarMove PlayerCar(string prefab)
    {
        var car = new GameObject(prefab + "(Clone)") { tag = "Player" };
        car.SetActive(false);
        car.AddComponent<Rigidbody>();
        car.AddComponent<BoxCollider>();
        var move = car.AddComponent<CarMove>();
        move.speedCurve = AnimationCurve.Linear(0, 0, 1, 1);
        car.AddComponent<DistanceScoreController>();
        car.AddComponent<SpeedDependedScoreController>();
        var sensor = new GameObject("OverTakeSensor");
        sensor.transform.SetParent(car.transform, false);
        sensor.AddComponent<BoxCollider>().isTrigger = true;
        sensor.AddComponent<OverTakeController>();
        var zicZac = new GameObject("ZicZacSensor");
        zicZac.transform.SetParent(car.transform, false);
        zicZac.AddComponent<ZicZacController>();
        car.SetActive(true);
        return move;
    }

    // A menu root of the scene (a UIRoot the MenuManager collects by name) holding the menu class.
    static T Menu<T>(string root) where T : MonoBehaviour
    {
        return (T)SceneHost.Open(root, typeof(UIRoot), typeof(T))[1];
    }

    // A toggle of the mode menu, with the tween that turns it to its next value.
    internal static ToggleGroupController Toggle(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var toggle = go.AddComponent<ToggleGroupController>();
        SceneHost.Wire(toggle);
        toggle.NextValAnimation = go.AddComponent<TweenScale>();
        toggle.NextValAnimation.enabled = false; // plays only on a click
        toggle.CurrentValueLable.gameObject.AddComponent<UILocalize>();
        toggle.NextValueLabel.gameObject.AddComponent<UILocalize>();
        go.SetActive(true);
        return toggle;
    }

    // The classic mode menu of the main menu scene with its four toggles.
    internal static ClassicGameModeMenu ModeMenu()
    {
        var go = new GameObject("ClassicGameModeMenu");
        go.SetActive(false);
        var menu = go.AddComponent<ClassicGameModeMenu>();
        SceneHost.Wire(menu);
        menu.RoadMode = Toggle("RoadMode");
        menu.GameMode = Toggle("GameMode");
        menu.DaylightMode = Toggle("DaylightMode");
        menu.Location = Toggle("Location");
        go.SetActive(true);
        return menu;
    }

    // A traffic car's prefab as the traffic manager's list holds it.
    static GameObject TrafficPrefab()
    {
        var prefab = Resources.Load<GameObject>("Traffic/Sedan");
        if (prefab.GetComponent<TrafficAI>() == null)
        {
            prefab.tag = "Traffic";
            prefab.AddComponent<Rigidbody>();
            prefab.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4.5f);
            prefab.AddComponent<TrafficAI>();
        }
        return prefab;
    }

    // A part of the scene on its own object, its fields wired before its Awake.
    internal static T Place<T>(string name, System.Action<T> setUp = null) where T : MonoBehaviour
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var part = go.AddComponent<T>();
        SceneHost.Wire(part);
        setUp?.Invoke(part);
        go.SetActive(true);
        return part;
    }

    // The race scene's objects: the car, the camera following it, traffic, day clock, road, HUD, menus, input and the
    // agent that sets the race up for the chosen mode.
    internal static Race LoadRace(string carPrefab = "Xantia")
    {
        var race = new Race();
        race.Car = PlayerCar(carPrefab);
        race.OverTake = race.Car.GetComponentInChildren<OverTakeController>();
        Place<CameraFixed>("Main Camera", rig =>
        {
            rig.tag = "MainCamera";
            rig.gameObject.AddComponent<Camera>();
            rig.target = race.Car.transform;
            rig.transform.position = new Vector3(0, 3, -6);
        });

        // The day clock with its four bands of the day, the traffic, and the road of the four locations (it places
        // traffic on its pieces as it wakes).
        Place<ClockController>("Clock", clock => clock.timeInfos = new[]
        {
            Band(ClockController.TimeState.MorningToNoon, 6, 12), Band(ClockController.TimeState.NoonToAfterNoon, 12, 17),
            Band(ClockController.TimeState.AfterNoonToNight, 17, 22), Band(ClockController.TimeState.NightToMorning, 22, 6),
        });
        Place<TrafficManager>("Traffic", traffic =>
        {
            traffic.numberOfCarsInPool = 12;
            traffic.trafficObjects = new[] { new TrafficManager.TrafficObj { Prefab = TrafficPrefab() } };
        });

        Place<SeamlessTrackCreator>("Track", track => track.Tracks = new[] { "Beach", "Forest", "Dirt", "City" }
            .Select(place => new EnvironmentTracksData
            {
                environmentName = place,
                TracksPrefabs = new[] { new DynamicGameObject { Address = "Tracks/" + place } },
            }).ToArray());

        race.Hud = Hud();
        race.Final = FinalMenu();
        race.SaveMe = Menu<SaveMeMenu>("SaveMeUI");
        race.Pause = Menu<PauseMenuController>("PauseUI");
        var menus = new GameObject("MenuManager").AddComponent<MenuManager>();
        menus.defaultMenu = "InGameUI";
        new GameObject("CarInput").AddComponent<CarInput>();
        race.Agent = new GameObject("GameManagerAgent").AddComponent<GameManagerAgent>();
        return race;
    }

    static ClockController.TimeStateInfo Band(ClockController.TimeState state, float from, float to)
    {
        return new ClockController.TimeStateInfo { state = state, MinHour = from, MaxHour = to, Curve = AnimationCurve.Linear(0, 0, 1, 1), ColorA = Color.white, ColorB = Color.white };
    }

    // The final score menu with its cards, each counting in after its own tween.
    static FinalScoreMenu FinalMenu()
    {
        var root = new GameObject("FinalUI");
        root.SetActive(false);
        root.AddComponent<UIRoot>();
        var menu = root.AddComponent<FinalScoreMenu>();
        SceneHost.Wire(menu);
        foreach (var card in typeof(FinalScoreMenu).GetFields().Where(f => f.FieldType == typeof(ResultUnitItem)))
            card.SetValue(menu, Place<ResultUnitItem>(card.Name, item =>
            {
                item.transform.SetParent(root.transform, false);
                item.gameObject.AddComponent<TweenScale>().enabled = false;
            }));
        menu.TotalScore = Place<ResultUnitCountAnimation>("TotalScore", total =>
        {
            total.transform.SetParent(root.transform, false);
            total.gameObject.AddComponent<TweenScale>().enabled = false;
        });
        root.SetActive(true);
        return menu;
    }

    // The race HUD: the widgets its fields point at (the extra-life heart pops in with its tween, the brake pedals are
    // sprites, the timer label is the one the race clock finds by name), the countdown and the pop-ups under its UIRoot.
    static InGameUIController Hud()
    {
        var root = new GameObject("InGameUI");
        root.SetActive(false);
        root.AddComponent<UIRoot>();
        var hud = root.AddComponent<InGameUIController>();
        SceneHost.Wire(hud);
        new GameObject("Label").AddComponent<UILabel>().transform.SetParent(hud.middleScreenScoreObject.transform, false);
        var extraLife = (UISprite)typeof(InGameUIController).GetField("ExtraLifeSprite", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hud);
        extraLife.gameObject.AddComponent<TweenScale>().enabled = false;
        foreach (var brake in new[] { hud.FullScreenBrakeObject, hud.LeftBrakeObject, hud.RightBrakObject })
            brake.AddComponent<UISprite>();
        foreach (var label in new[] { hud.highSpeedLabel, hud.oppositLabel, hud.overtakeComboLabel, hud.ziczacComboLabel })
        {
            var popup = new GameObject(label.name + "Popup");
            popup.AddComponent<UIWidget>();
            popup.AddComponent<UIPlayTween>();
            popup.transform.SetParent(root.transform, false);
            label.transform.SetParent(popup.transform, false);
        }
        hud.TutorialPopUp = SceneHost.Open<TutorialPopUp>();
        hud.TutorialPopUp.transform.SetParent(root.transform, false);
        hud.WarningPopUp = SceneHost.Open<PopUp>("WarningPopUp");
        hud.WarningPopUp.transform.SetParent(root.transform, false);
        hud.networkCard = SceneHost.Open<NetworkedStatuesCard>();
        hud.networkCard.transform.SetParent(root.transform, false);
        hud.TimerLabel.name = "CountdownTimeLabel";
        var countdown = new GameObject("Countdown");
        countdown.AddComponent<UILabel>();
        countdown.AddComponent<CountdownAnimation>();
        countdown.transform.SetParent(root.transform, false);
        root.SetActive(true);
        return hud;
    }

    // Frames with the engine's physics step for the moving bodies: each frame a body moves by its velocity.
    internal static bool DriveUntil(System.Func<bool> condition, int maxFrames)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition()) return true;
            EngineLoop.Step();
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
                if (!body.isKinematic && !body.IsSleeping())
                    body.position += body.velocity * Time.deltaTime;
        }
        return condition();
    }
    internal static void Drive(int frames) { DriveUntil(() => false, frames); }

    // The traffic car passes through the car's overtake sensor, as the physics engine reports it.
    internal static void PassBy(Race race, Collider traffic)
    {
        race.OverTake.SendMessage("OnTriggerEnter", traffic);
        Drive(1);
        race.OverTake.SendMessage("OnTriggerExit", traffic);
    }

    // The nearest traffic car the traffic manager placed on the road ahead of the player.
    internal static Collider CarAhead(Race race)
    {
        return Enumerable.Range(0, 12).Select(i => TrafficManager.Instance.GetTrafficByIndex(i))
            .Where(t => t.transform.position.z > race.Car.transform.position.z)
            .OrderBy(t => t.transform.position.z).First().GetComponent<Collider>();
    }

    internal static void Hit(Race race, Collider traffic)
    {
        race.Car.SendMessage("OnCollisionEnter", new Collision(traffic, Vector3.back * 10));
    }

    internal static void StartPlayer(bool trained = true)
    {
        GameRun.NewPlayer();
        Random.InitState(7); // the same traffic every run
        UserManager.Instance.userProfile.NickName = "Rider"; // signed in: the game saves only then
        // Past the first races' tutorials unless a tutorial's test walks them.
        UserManager.Instance.userProfile.ClassicTrained = trained;
        UserManager.Instance.userProfile.ClassicCamTrained = trained;
        UserManager.Instance.userProfile.ClassicOvertakeTrained = trained;
        UserManager.Instance.SaveToFile(false);
        GameSettings.Instance.data.accerationType = AccelerationType.Auto; // the gas pedal held for the player
        GameManager.Instance.gameMode = GameMode.Classic;
    }

    // The mode menu opened, its toggles clicked as the player does, and its Go button.
    internal static void ChooseAndGo(ClassicGameModeMenu menu, params ToggleGroupController[] clicks)
    {
        foreach (var toggle in clicks)
        {
            UICamera.Click(toggle.gameObject);
            EngineLoop.Run(60);
        }
        menu.GoButton();
        EngineLoop.Run(2);
    }

    [Fact]
    public void AnEndlessRaceScoresOvertakesUntilACrashAndSavesTheHighScoreAndCoins()
    {
        StartPlayer();
        float cash = ScoreManager.Instance.userTotalClassicCash;
        var menu = ModeMenu();
        ChooseAndGo(menu, menu.Location); // Forest -> Dirt
        Assert.Equal("TestLevel", LevelChange.loadedLevelName);
        Assert.Equal(ClassicGameMode.Endless, GameManager.Instance.classicGameMode);
        Assert.Equal("Dirt", GameManager.Instance.LocationName);

        var race = LoadRace();
        Assert.Equal(2, SeamlessTrackCreator.Instance.currentEnvironmentIndex);
        Assert.NotNull(race.Car.GetComponent<UserCarLogicClassicMode>());
        Assert.True(EngineLoop.RunUntil(() => GameManager.Instance.GameStarted, 300));
        Drive(200);
        Assert.True(race.Car.FakeSpeedInKm > 100);

        PassBy(race, CarAhead(race));
        Drive(50);
        Hit(race, CarAhead(race));
        Assert.True(race.Car.Crashed);
        Assert.True(EngineLoop.RunUntil(() => race.Final.gameObject.activeSelf, 200));
        EngineLoop.Run(100);

        Assert.True(GameManager.Instance.Paused);
        Assert.Equal("1", race.Final.Overtake.ScoreLabel.text);
        Assert.Equal("15", race.Final.Overtake.MoneyLabel.text);
        float best = ScoreManager.Instance.OnewayHighScore.HighScore;
        Assert.Equal(best.ToString("0"), race.Final.TotalScore.Label.text);
        Assert.True(best > 250);
        float coins = GameManager.Instance.LastGottenClassicMoney;
        Assert.True(coins > 15);
        Assert.Equal(cash + coins, ScoreManager.Instance.userTotalClassicCash, 3);

        GameRun.NextRun();
        Assert.Equal(cash + coins, ScoreManager.Instance.userTotalClassicCash, 3);
        Assert.Equal(best, (float)ScoreManager.Instance.OnewayHighScore.HighScore);
        Assert.Equal(1, (int)ScoreManager.Instance.OnewayHighScore.MaxComboOverTake);
    }

    [Fact]
    public void ATimeTrialRaceOutlivesACrashAndEndsWhenItsMinuteIsUp()
    {
        StartPlayer();
        var menu = ModeMenu();
        ChooseAndGo(menu, menu.GameMode, menu.DaylightMode, menu.DaylightMode); // Endless -> TimeTrial, Morning -> Evening -> Night
        Assert.Equal(ClassicGameMode.TimeTrial, GameManager.Instance.classicGameMode);
        Assert.Equal(DayTimeType.Night, GameSettings.Instance.data.dayType);

        var race = LoadRace();
        Assert.False(ClockController.Instance.IsDay);
        Assert.True(EngineLoop.RunUntil(() => GameManager.Instance.GameStarted, 300));
        float start = Time.time;
        Drive(200);
        Hit(race, CarAhead(race));
        Assert.True(race.Car.Crashed);
        Drive(60);
        Assert.False(race.Car.Crashed); // set back on the road after a second
        // The last ten seconds: the clock shows them and the ending effect comes up; the game hides it at the end.
        Assert.True(DriveUntil(() => GameObject.Find("EndingTimeUI(Clone)") != null, 3000));
        Assert.Equal("10", race.Hud.TimerLabel.text);
        Assert.True(DriveUntil(() => race.Final.gameObject.activeSelf, 600));
        Assert.InRange(Time.time - start, 59.9f, 60.1f);
        EngineLoop.Run(100);

        Assert.Equal(((float)ScoreManager.Instance.TimetrialHighScore.HighScore).ToString("0"), race.Final.TotalScore.Label.text);
        Assert.True(ScoreManager.Instance.TimetrialHighScore.HighScore > 0);
        Assert.Equal(0f, (float)ScoreManager.Instance.OnewayHighScore.HighScore);
    }

    [Fact]
    public void AnExtraLifeSavesTheCrashedCarOnceAndTheHighScoreRecordsIt()
    {
        StartPlayer();
        ClassicItemManager.BuyItemById("classic_item_extralife");
        ChooseAndGo(ModeMenu());
        var race = LoadRace();
        Assert.True(EngineLoop.RunUntil(() => GameManager.Instance.GameStarted, 300));
        Drive(200);

        Hit(race, CarAhead(race));
        Assert.True(EngineLoop.RunUntil(() => race.SaveMe.gameObject.activeSelf, 200));
        Assert.True(GameManager.Instance.Paused);
        Assert.Equal("1", race.SaveMe.LifeCountLabel.text);
        race.SaveMe.SaveMeButton();
        Assert.False(race.Car.Crashed);
        Assert.True(race.Hud.gameObject.activeSelf);
        Assert.True(EngineLoop.RunUntil(() => !GameManager.Instance.Paused, 300)); // after the countdown
        Assert.Equal(0, (int)ClassicItemManager.Instance.Items.ExtraLifes);

        Drive(200);
        Hit(race, CarAhead(race));
        Assert.True(EngineLoop.RunUntil(() => race.Final.gameObject.activeSelf, 200));
        Assert.False(race.SaveMe.gameObject.activeSelf);
        Assert.True(ScoreManager.Instance.OnewayHighScore.OneExtraLife);

        GameRun.NextRun();
        Assert.Equal(0, (int)ClassicItemManager.Instance.Items.ExtraLifes);
    }

    [Fact]
    public void AnOvertakeCountsOnlyAboveAHundredOncePerCarAndNotForACarThatWasHit()
    {
        StartPlayer();
        float cash = ScoreManager.Instance.userTotalClassicCash;
        var menu = ModeMenu();
        ChooseAndGo(menu, menu.GameMode, menu.GameMode); // Endless -> TimeTrial -> FreeRide
        var race = LoadRace();
        Assert.True(EngineLoop.RunUntil(() => GameManager.Instance.GameStarted, 300));
        var stat = ScoreManager.Instance.currentClassicStat;
        var cars = Enumerable.Range(0, 12).Select(i => TrafficManager.Instance.GetTrafficByIndex(i).GetComponent<Collider>()).ToArray();

        PassBy(race, cars[0]); // too slow: no credit, and this car is done with for a while
        Assert.Equal(0, (int)stat.OverTakeAmount);
        Drive(200);
        PassBy(race, cars[0]);
        Assert.Equal(0, (int)stat.OverTakeAmount);
        PassBy(race, cars[1]);
        PassBy(race, cars[2]); // within the combo time
        Assert.Equal(2, (int)stat.OverTakeAmount);
        Assert.Equal(2, (int)stat.OverTakeComboAmount);

        race.OverTake.SendMessage("OnTriggerEnter", cars[3]);
        Hit(race, cars[3]); // free ride: the car is set back on the road
        Drive(300);
        Assert.False(race.Car.Crashed);
        Assert.True(race.Car.FakeSpeedInKm > 100);
        race.OverTake.SendMessage("OnTriggerExit", cars[3]);
        Assert.Equal(2, (int)stat.OverTakeAmount);

        // Free ride banks nothing: leaving through the pause menu keeps the coins as they were.
        race.Hud.PauseButton();
        Assert.True(GameManager.Instance.Paused);
        race.Pause.MainMenuButton();
        EngineLoop.Run(2);
        Assert.Equal("MainMenu", LevelChange.loadedLevelName);
        Assert.Equal(cash, ScoreManager.Instance.userTotalClassicCash);
        Assert.Equal(0f, (float)ScoreManager.Instance.OnewayHighScore.HighScore);
    }

    [Fact]
    public void ThePeykanGetsOneFreeResetInAnEndlessRace()
    {
        StartPlayer();
        ChooseAndGo(ModeMenu());
        var race = LoadRace("Peykan");
        var life = race.Car.GetComponent<UserCarBlinkAndResetOnCrash>();
        Assert.Equal(1, life.LifeCount);
        Assert.Null(race.Car.GetComponent<UserCarLogicClassicMode>());
        Assert.True(EngineLoop.RunUntil(() => GameManager.Instance.GameStarted, 300));
        Assert.True(race.Hud.ExtraLifeVisible);
        Drive(200);

        Hit(race, CarAhead(race));
        Assert.True(race.Car.Crashed);
        Drive(100);
        Assert.False(race.Car.Crashed);
        Assert.Null(race.Car.GetComponent<UserCarBlinkAndResetOnCrash>());
        Assert.NotNull(race.Car.GetComponent<UserCarLogicClassicMode>());
        Drive(200);
        Hit(race, CarAhead(race));
        Assert.True(EngineLoop.RunUntil(() => race.Final.gameObject.activeSelf, 200));
    }

    [Fact]
    public void TheModeMenuHidesTheBestScoreForFreeRideAndOpensOnTheLastChoices()
    {
        StartPlayer();
        var menu = ModeMenu();
        Assert.True(menu.BestScoreLabel.gameObject.activeSelf);
        Assert.Equal("0", menu.BestScoreLabel.text);
        foreach (var toggle in new[] { menu.GameMode, menu.GameMode, menu.RoadMode }) // Endless -> TimeTrial -> FreeRide, one way -> two way
        {
            UICamera.Click(toggle.gameObject);
            EngineLoop.Run(60);
        }
        Assert.False(menu.BestScoreLabel.gameObject.activeSelf);
        Assert.False(menu.BestScoreTextLabel.gameObject.activeSelf);
        menu.gameObject.SetActive(false);
        EngineLoop.Run(2);

        GameRun.NextRun();
        menu = ModeMenu();
        Assert.Equal((int)ClassicGameMode.FreeRide, menu.GameMode.Index);
        Assert.Equal((int)RoadMode.TwoWay, menu.RoadMode.Index);
        Assert.False(menu.BestScoreLabel.gameObject.activeSelf);
        Assert.Equal("Forest", menu.Location.Values[menu.Location.Index]);
    }

    [Fact]
    public void TheLocationMenuShowsTheCoinsAndLoadsTheDesertOnceAfterItsTip()
    {
        StartPlayer();
        var tips = new[] { new GameObject("Tip1"), new GameObject("Tip2") };
        foreach (var tip in tips) tip.SetActive(false);
        var menu = Place<ClassicLocationMenu>("ClassicLocationMenu", m => m.Tips = tips);
        Assert.Equal(ScoreManager.Instance.userTotalClassicCash.ToString("#,0"), menu.cashLabel.text);

        menu.DesertButton();
        menu.DesertButton(); // a second tap starts no second load
        Assert.Single(tips, tip => tip.activeSelf);
        EngineLoop.Run(150);
        Assert.Empty(SceneManager.LoadedScenes);
        EngineLoop.Run(60);
        Assert.Equal(new[] { "TestLevel" }, SceneManager.LoadedScenes);
        Assert.Equal("Dirt", GameManager.Instance.LocationName);
        Assert.Equal(-1, GameManager.Instance.locationIndex);
    }
}
