using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameRun;

// The career job: the mode menu, the seasons and levels of the selector, the garage, a level with its duties and enemies,
// and the result with its stars, as the scenes hold these classes.
public class CareerTests
{
    // A prefab of the scenes' lists: an asset that is only copied by Instantiate.
    static GameObject Prefab(string name, params Type[] types)
    {
        var prefab = Resources.Load<GameObject>("CareerTests/" + name + Guid.NewGuid().ToString("N"));
        foreach (var t in types) prefab.AddComponent(t);
        return prefab;
    }

    // A car prefab: the movement with its speed curve, a body, and the parts a player car carries.
    static GameObject Car(string name, bool player)
    {
        var car = Prefab(name, typeof(Rigidbody), typeof(BoxCollider), typeof(CarMove));
        car.GetComponent<CarMove>().speedCurve = AnimationCurve.Linear(0, 0, 1, 1);
        if (!player) return car;
        car.AddComponent<DistanceScoreController>();
        var overtake = new GameObject("OverTake");
        overtake.transform.SetParent(car.transform, false);
        overtake.AddComponent<OverTakeController>();
        var ziczac = new GameObject("ZicZac");
        ziczac.transform.SetParent(car.transform, false);
        ziczac.AddComponent<ZicZacController>();
        return car;
    }

    static void Enter(string scene)
    {
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == scene, 50), "scene " + scene);
    }

    // The levels of a season: level 0 asks to wreck the suspect's car within a minute (or, as a chase, to follow
    // the suspect for 500 m), the rest are blank levels.
    static CareerData[] Levels(bool chase)
    {
        var levels = Enumerable.Range(0, 20).Select(i => new CareerData { Enemies = new EnemyVehichleData[0] }).ToArray();
        levels[0].Enemies = new[] { new EnemyVehichleData { ID = "suspect", type = EnemyVehichleData.Type.Car } };
        levels[0].DesiredTime = 1;
        if (chase) levels[0].Dist = 500;
        else levels[0].Cars = 1;
        return levels;
    }

    // What every career scene holds: the levels and the car factory, kept from the selector to the race.
    static void CareerWin(CareerData[] levels)
    {
        Add<CareerJobs>(null, j => { j.gameObject.name = "CareerWin"; j.datas = levels; }, typeof(CarFactory));
        var factory = UnityEngine.Object.FindObjectOfType<CarFactory>();
        factory.CarDatas = new[] { new CareerCarData { Prefab = Car("PlayerCar", true) } };
        factory.EnemyCarDatas = new[] { new CareerEnemyCarData { ID = "suspect", Prefab = Car("SuspectCar", false), type = DozdMoveMentAI.Type.Car } };
        var keep = factory.gameObject.AddComponent<DontDestroyMe>();
        keep.DestroyInScenes = new System.Collections.Generic.List<string> { "MainMenu", "CareerCopLevelSelector", "CareerWantedLevelSelector" };
    }

    // The level selector scene: four season buttons, five level cards, the totals.
    static CareerLevelsMenu Selector(CareerData[] levels)
    {
        CareerWin(levels);
        Add<CareerLevelSelectorMenu>(null);
        var seasons = Enumerable.Range(0, 4).Select(i => Add<SeasonButton>(null, null, typeof(UIButton))).ToArray();
        var cards = Enumerable.Range(0, 5).Select(i => Add<CopLevelCard>(null, c => c.StarSprites = Enumerable.Range(0, 3)
            .Select(s => { var g = new GameObject("Star"); g.transform.SetParent(c.transform); return g.AddComponent<UISprite>(); }).ToArray())).ToArray();
        return Add<CareerLevelsMenu>(null, m => { m.seasons = seasons; m.cards = cards; });
    }

    // The garage scene: its item slot, the character slots and the race button.
    static RaceButton Garage()
    {
        var slot = Add<ItemSlot>(null);
        var race = Add<RaceButton>(null);
        Add<CareerGarageUIManager>(null, g =>
        {
            g.itemSlots = new[] { slot };
            g.ItemsMenu = Add<MenuControlBase>(g.transform);
            g.CharactersMenu = Add<MenuControlBase>(g.transform);
            g.LastCharSlot = Add<CharacterSlot>(g.transform, null, typeof(UITexture));
            g.raceButton = race;
            race.Manager = g;
        });
        return race;
    }

    class Level
    {
        public CareerResultMenu result;
        public StoryPanel story;
        public InGameUIController ui;
    }

    // The race scene (TestLevel): the menus under their roots, camera, countdown, traffic, the HUD and the agent that
    // sets the career race up.
    static Level Race()
    {
        var level = new Level();
        Add<MenuManager>(null, m => m.defaultMenu = "InGameUI");
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        Add<CountdownAnimation>(null);
        Add<TrafficManager>(null, t => t.numberOfCarsInPool = 0);
        new GameObject("LeftTopAnchor");
        // The position marker prefab's distance label is its first child.
        var marker = (GameObject)Resources.Load("Sprite_Pos");
        if (marker.transform.childCount == 0 || marker.transform.GetChild(0).GetComponent<UILabel>() == null)
        {
            var distance = new GameObject("Distance");
            distance.AddComponent<UILabel>();
            distance.transform.SetParent(marker.transform);
            distance.transform.SetAsFirstSibling();
        }

        var inGame = new GameObject("InGameUI");
        inGame.AddComponent<UIRoot>();
        level.story = Add<StoryPanel>(inGame.transform, s => s.ResumeGameOnClose = true);
        level.ui = Add<InGameUIController>(inGame.transform, ui =>
        {
            var label = new GameObject("Score");
            label.transform.SetParent(ui.middleScreenScoreObject.transform);
            label.AddComponent<UILabel>();
            // The speed and opposite-lane popups sit in tweened panels.
            foreach (var popup in new[] { ui.highSpeedLabel, ui.oppositLabel })
            {
                var panel = new GameObject("Popup");
                panel.transform.SetParent(ui.transform);
                panel.AddComponent<UIWidget>();
                panel.AddComponent<UIPlayTween>();
                popup.transform.SetParent(panel.transform);
            }
            ui.TutorialPopUp = Add<TutorialPopUp>(ui.transform);
            ui.WarningPopUp = Add<PopUp>(ui.transform);
            ui.networkCard = Add<NetworkedStatuesCard>(ui.transform);
            ui.LifeUIController = Add<LifeUIController>(ui.transform);
            ui.storyPanel = level.story;
        });

        var resultRoot = new GameObject("CareerResultUI");
        resultRoot.AddComponent<UIRoot>();
        level.result = Add<CareerResultMenu>(resultRoot.transform, r =>
        {
            r.ReasonTexts = new[] { new CareerResultMenu.KeyValue { Reason = CareerModeStats.LoseReason.LostTarget, LocalizationKey = "COP_LOSING" } };
            r.RestartButton.AddComponent<UISprite>();
            r.RestartButton.AddComponent<RestartButton>();
            r.NextRoundButton.AddComponent<NextRound>();
            r.starsEnabledSprites = Enumerable.Range(0, 3).Select(i => Add<UISprite>(r.WonRoot.transform, null, typeof(AudioSource))).ToArray();
            Add<SaveWonData>(r.WonRoot.transform, s => s.CashParticlePrefab = Prefab("Cash", typeof(ParticleAttractor)), typeof(AudioSource));
            Add<CheckStar>(r.WonRoot.transform, c => c.StarIndex = 2);
            Add<TimeLabel>(r.WonRoot.transform, null, typeof(UILabel));
            r.WonRoot.SetActive(false);
            r.LostRoot.SetActive(false);
        });
        Add<GameManagerAgent>(null);
        return level;
    }

    // From the main menu's police or wanted button to the level selector.
    static CareerLevelsMenu OpenSeasons(CareerData[] levels, bool police = true)
    {
        var modes = Add<CareerGameModeMenu>(null);
        if (police) modes.CopButton(); else modes.WantedButton();
        Enter(police ? "CareerCopLevelSelector" : "CareerWantedLevelSelector");
        var menu = Selector(levels);
        EngineLoop.Run(2);
        return menu;
    }

    // Picks the card, takes the garage's race button, and closes the story the level opens with.
    static Level StartLevel(CopLevelCard card)
    {
        UICamera.Click(card.gameObject);
        Enter("CareerGarage");
        var race = Garage();
        EngineLoop.Run(2);
        race.OnClick();
        Enter("TestLevel");
        var level = Race();
        EngineLoop.Run(2);
        level.story.Close();
        EngineLoop.Run(1);
        return level;
    }

    static GameObject Enemy() { return GameObject.FindGameObjectWithTag("Enemy"); }
    static GameObject Player() { return GameObject.FindGameObjectWithTag("Player"); }

    [Fact]
    public void WreckingTheSuspectWinsTheLevelWithItsStarsAndOpensTheNextLevel()
    {
        GameRun.NewPlayer();
        UserManager.Instance.userProfile.CareerTrained = true;

        var seasons = OpenSeasons(Levels(false));
        Assert.False(seasons.cards[0].LockObj.activeSelf);
        Assert.True(seasons.cards[1].LockObj.activeSelf);
        Assert.Equal("0/60", seasons.Stars.text);

        var level = StartLevel(seasons.cards[0]);
        Assert.Equal(0, GameManager.Instance.CareerModeWaveIndex);
        Assert.False(GameManager.Instance.Paused);

        // The suspect joins the road ahead of the player; the player rams it until it is wrecked.
        Assert.True(EngineLoop.RunUntil(() => Enemy().GetComponent<CarMove>().enabled, 20));
        Assert.True(Enemy().transform.position.z > Player().transform.position.z);
        var cash = UserResource.Instance.CashCount;
        for (int i = 0; i < 20 && Enemy().GetComponent<EnemyHealth>().GetHealth() > 0; i++)
            Enemy().GetComponent<EnemyHealth>().ModifyHealth(10);
        Assert.True(EngineLoop.RunUntil(() => level.result.gameObject.activeInHierarchy, 20));
        EngineLoop.Run(3);

        // Task, time (under a minute) and full health: three stars, shown one by one, paid and saved.
        Assert.True(level.result.WonRoot.activeSelf);
        Assert.Equal(new[] { true, true, true }, CareerModeStats.Instance.Checks);
        Assert.Equal(cash + 900, UserResource.Instance.CashCount);
        EngineLoop.Run(250);
        Assert.All(level.result.starsEnabledSprites, star => Assert.True(star.gameObject.activeSelf));

        level.result.MainMenuBut();
        Enter("MainMenu");
        seasons = OpenSeasons(Levels(false));
        Assert.False(seasons.cards[1].LockObj.activeSelf);
        Assert.True(seasons.cards[2].LockObj.activeSelf);
        Assert.Equal("3/60", seasons.Stars.text);
    }

    // The cars drive on until the race ends (the stand-in has no physics to move them): metres a frame for the
    // player and the enemy.
    static void Drive(int frames, float player, float enemy)
    {
        for (int i = 0; i < frames && GameManager.Instance.GameStarted; i++)
        {
            Player().transform.position += Vector3.forward * player;
            Enemy().transform.position += Vector3.forward * enemy;
            EngineLoop.Step();
        }
    }

    [Fact]
    public void LettingTheSuspectGetAwayLosesTheChase()
    {
        GameRun.NewPlayer();
        UserManager.Instance.userProfile.CareerTrained = true;
        var level = StartLevel(OpenSeasons(Levels(true)).cards[0]);
        Assert.True(EngineLoop.RunUntil(() => Enemy().GetComponent<CarMove>().enabled, 20));
        var gauge = level.ui.BustingProgress;

        // The suspect pulls away from 60 m ahead: past 150 m the gauge fills; closing in drains it.
        Drive(40, 1, 3);
        Assert.False(level.ui.BustingObj.activeSelf);
        Drive(6, 1, 3);
        Drive(100, 2, 2);
        Assert.True(level.ui.BustingObj.activeSelf);
        Assert.Equal("COP_LOSING", level.ui.BustingLocalize.key);
        var filled = gauge.value;
        Assert.InRange(filled, 0.3f, 0.45f);
        Drive(50, 3, 1);
        Assert.True(gauge.value < filled);

        // Away for good: the chase is lost for that reason, with no star and nothing saved.
        Drive(400, 0, 3);
        Assert.True(level.result.gameObject.activeInHierarchy);
        EngineLoop.Run(3);
        Assert.True(level.result.LostRoot.activeSelf);
        Assert.False(level.result.WonRoot.activeSelf);
        Assert.Equal(CareerModeStats.LoseReason.LostTarget, CareerModeStats.Instance.Reason);
        Assert.Equal(Localization.Get("COP_LOSING"), level.result.ReasonForLostLabel.text);
        Assert.DoesNotContain(true, CareerModeStats.Instance.Checks);

        level.result.MainMenuBut();
        Enter("MainMenu");
        Assert.True(OpenSeasons(Levels(true)).cards[1].LockObj.activeSelf);
    }

    [Fact]
    public void AChaseIsWonOnceItsDistanceIsDrivenAndTheTimeAndHealthStarsNeedTheirMarks()
    {
        GameRun.NewPlayer();
        UserManager.Instance.userProfile.CareerTrained = true;
        var levels = Levels(true);
        levels[0].DesiredTime = 0.01f;
        var level = StartLevel(OpenSeasons(levels).cards[0]);
        Assert.True(EngineLoop.RunUntil(() => Enemy().GetComponent<CarMove>().enabled, 20));
        Player().GetComponent<Health>().ModifyHealth(60);
        var cash = UserResource.Instance.CashCount;

        // Keeping up, 5 m a frame: short of 500 m the level goes on.
        Drive(90, 5, 5);
        Assert.False(level.result.gameObject.activeInHierarchy);
        Drive(20, 5, 5);
        Assert.True(EngineLoop.RunUntil(() => level.result.gameObject.activeInHierarchy, 20));
        EngineLoop.Run(3);

        // Done, but slower than 0.6 s and with 40 health left: one star, paid the first star's prize.
        Assert.True(level.result.WonRoot.activeSelf);
        Assert.Equal(new[] { true, false, false }, CareerModeStats.Instance.Checks);
        Assert.Equal(cash + 300, UserResource.Instance.CashCount);
        EngineLoop.Run(250);
        Assert.Equal(1, level.result.starsEnabledSprites.Count(star => star.gameObject.activeSelf));
    }

    [Fact]
    public void InAWantedLevelThePoliceComeFromBehindAndAWreckedCarLosesTheRace()
    {
        GameRun.NewPlayer();
        UserManager.Instance.userProfile.CareerTrained = true;
        var level = StartLevel(OpenSeasons(Levels(false), police: false).cards[0]);
        Assert.Equal(CareerGameMode.wanted, GameManager.Instance.careerGameMode);
        var police = Enemy();
        Assert.True(EngineLoop.RunUntil(() => police.GetComponent<CarMove>().enabled, 20));
        Assert.True(police.transform.position.z < Player().transform.position.z);
        Assert.Equal(Player().transform, police.GetComponent<DozdMoveMentAI>().Target);

        // Police far behind do not end the race: there is no chase gauge on this side.
        Drive(300, 5, 0);
        Assert.False(level.result.gameObject.activeInHierarchy);
        Assert.False(level.ui.BustingObj.activeSelf);

        Player().GetComponent<Health>().ModifyHealth(150);
        Assert.True(EngineLoop.RunUntil(() => level.result.gameObject.activeInHierarchy, 20));
        EngineLoop.Run(3);
        Assert.True(level.result.LostRoot.activeSelf);
        Assert.Equal(CareerModeStats.LoseReason.None, CareerModeStats.Instance.Reason);
        Assert.False(level.result.ReasonForLostLabel.enabled);
    }
}
