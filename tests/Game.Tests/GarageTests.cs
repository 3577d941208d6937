/*
 * Builds the classic and career garage scenes by hand and drives them through button methods and
 * UICamera clicks, pumping EngineLoop between steps. Objects are made inactive, have components
 * added and are wired with SceneHost.Wire, and only then are activated. Components added to
 * Resources prefabs carry over to the copies the garage makes. Purchases are checked against
 * ScoreManager's classic coins, UserResource's gems and cash, the car and character data, and the
 * message boxes that refusals open. GameRun.NextRun between phases reloads the save, so assertions
 * after it check what was stored.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameRun;

// The garage: cars bought with coins or gems, parts upgraded, paint and vinyls, and the career garage's items and
// characters; what is bought is saved, and too little money takes the garage's not-enough path.
public class GarageTests
{
    /// <summary>
    /// Prefab names under Resources/Cars. The labels the tests read are display names: the first
    /// car, "Jounior", shows "Vanet", and "Intimidar" shows "GT".
    /// </summary>
    static readonly string[] Cars = { "Jounior", "Soren", "Xantia", "Intimidar", "206RC", "GTR2014" };
    /// <summary>
    /// One empty child for each wheel, added under every body kit.
    /// </summary>
    static readonly string[] WheelPlaces = { "RimsDummyFL", "RimsDummyFR", "RimsDummyRL", "RimsDummyRR" };

    /// <summary>
    /// worldPositionStays is false, so the child takes the parent's local frame.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    // The cars' art in the Resources folder: a car with its body and the spoiler's place, body kits with the wheels'
    // places, rims and spoilers.
    static void CarArt()
    {
        foreach (var name in Cars)
        {
            // Resources.Load returns the asset itself, so everything added here is on each copy
            // the garage instantiates during the test.
            var car = Resources.Load<GameObject>("Cars/" + name);
            car.AddComponent<Rigidbody>();
            // A linear curve from (0,0) to (1,1) gives CarMove a speed curve to evaluate.
            car.AddComponent<CarMove>().speedCurve = AnimationCurve.Linear(0, 0, 1, 1);
            car.AddComponent<WheelsRotator>();
            car.AddComponent<CarMotionVisualEffect>();
            Child(Child(car, "Body"), "SpoilerDummy");
            foreach (var kit in new[] { "Bodykit0", "Bodykit1" })
            {
                var prefab = Resources.Load<GameObject>("Cars/" + name + "/" + kit);
                // Both kits of every car get all four wheel places.
                foreach (var place in WheelPlaces) Child(prefab, place);
            }
            foreach (var rims in new[] { "Rims0", "Rims1" })
                Resources.Load<GameObject>("Cars/" + name + "/" + rims).AddComponent<MeshRenderer>();
        }
    }

    // A pop-up of the garage: a menu on its own UI panel, hidden until shown.
    static T Panel<T>(Component parent) where T : MenuControlBase
    {
        // The cast expects the first component that Open returns to be the T. The panel is put
        // under the menu in its local frame and hidden until a test or the menu shows it.
        var panel = (T)SceneHost.Open(typeof(T).Name, typeof(T), typeof(UIPanel))[0];
        panel.transform.SetParent(parent.transform, false);
        panel.gameObject.SetActive(false);
        return panel;
    }

    // The upgrade card of one stat, with its five level pips.
    static UpgradeCardLogics UpgradeCard(UpgardeType type)
    {
        // The card stays inactive until its type and pips are set, so it never wakes up without
        // them.
        var go = new GameObject(type + "Card");
        go.SetActive(false);
        go.AddComponent<BoxCollider>();
        var card = go.AddComponent<UpgradeCardLogics>();
        SceneHost.Wire(card);
        card.type = type;
        // The card shows its stat's level by colouring these pips. After one upgrade the upgrade
        // test sees one coloured pip and four gray ones.
        card.levelSprites = Enumerable.Range(0, 5).Select(i => Child(go, "Pip" + i).AddComponent<UISprite>()).ToArray();
        go.SetActive(true);
        return card;
    }

    // A prefab the garage scene's fields point at: an asset only copied by Instantiate, its fields filled like a scene's.
    static GameObject Prefab(string name, params Type[] types)
    {
        var prefab = Resources.Load<GameObject>("GarageScene/" + name);
        foreach (var t in types) prefab.AddComponent(t);
        // Wire runs over every MonoBehaviour on the prefab, including the ones just added.
        foreach (var c in prefab.GetComponents<MonoBehaviour>()) SceneHost.Wire(c);
        return prefab;
    }

    // The upgrade tabs (one toggle group), each telling the garage when it turns on.
    static void Tabs(ClassicGarageMenu menu)
    {
        // The six tabs share toggle group 5, so one tab is on at a time. Only TuneupTab starts on,
        // so the garage opens on the upgrade cards.
        foreach (var name in new[] { "TuneupTab", "ColorTab", "ItemsTab", "BodykitTab", "SpoilerTab", "RimsTab" })
        {
            var tab = Child(menu.Tabs.gameObject, name).AddComponent<UIToggle>();
            tab.group = 5;
            tab.startsActive = name == "TuneupTab";
            tab.onChange.Add(new EventDelegate(menu.OnUpgradeTabsChanged));
        }
    }

    // The classic garage scene: the turning platform and its camera, the arenas, the garage menu with its pop-ups
    // and the upgrade cards.
    internal static ClassicGarageMenu OpenGarage()
    {
        GameManager.Instance.gameMode = GameMode.Classic; // as the main menu's classic button leaves it
        SceneManager.LoadScene("ClassicGarage");
        EngineLoop.Step();
        CarArt();
        SceneHost.Open<GaragePlatform>();
        SceneHost.Open<GarageCamera>();
        // Arenas need 0, 400 and 1000 trophies. The GT car belongs to the second arena, so raising
        // Trophy to 400 enables its buy button.
        SceneHost.Open<ArenaDB>().arenas = new[] { new ArenaDB.Data { MinTrophy = 0 }, new ArenaDB.Data { MinTrophy = 400 }, new ArenaDB.Data { MinTrophy = 1000 } };
        // One upgrade card is made for every UpgardeType value, so the tests can find a card by
        // its type.
        foreach (UpgardeType type in Enum.GetValues(typeof(UpgardeType))) UpgradeCard(type);

        var go = new GameObject("ClassicGarageMenu");
        go.SetActive(false);
        go.AddComponent<UIPanel>();
        // The menu's object is still inactive here, so every field below is set before the menu
        // runs its Awake.
        var menu = go.AddComponent<ClassicGarageMenu>();
        SceneHost.Wire(menu);
        menu.BodyMaterial = new Material((Shader)null);
        menu.ExtraLifeTweener = menu.gameObject.AddComponent<TweenScale>();
        menu.CarUpgradePanel = Panel<ClassicCarUpgradePanel>(menu);
        menu.CarUpgradePanel.titleLabel.gameObject.AddComponent<UILocalize>();
        menu.CarLockUIs = Panel<CarLockMenu>(menu);
        menu.CarLockUIs.needPreviousCarsTweener = menu.CarLockUIs.needPreviousCarsLabel.gameObject.AddComponent<TweenAlpha>();
        menu.BuyCarPartsPanel = Panel<BuyCarPartsPopup>(menu);
        menu.BuyNewCarPopup = Panel<BuyNewCarPopup>(menu);
        menu.ColorPickerPopUp = Panel<BuyColorPickerPopup>(menu);
        menu.ShowoffCarPanel = Panel<MenuControlBase>(menu);
        menu.TournamentRacePanel = Panel<MenuControlBase>(menu);
        // Grid() reads the first child of GeneralUpgradeObject, so this Grid must be that first
        // child.
        Child(menu.GeneralUpgradeObject, "Grid").AddComponent<UIExtensions.Grid>();
        menu.ColorCardPrefab = Prefab("ColorCard", typeof(UISprite), typeof(ColorButton), typeof(UIExtensions.UIPlaySoundWithVolume));
        menu.ColorPickerCardPrefab = Prefab("ColorPickerCard");
        // The palette card's "lock" child is what the colour test checks to see that the palette
        // is still locked.
        Child(menu.ColorPickerCardPrefab, "lock");
        menu.LandscapeCardPrefab = Prefab("LandscapeCard", typeof(LandScapeCardLogic), typeof(UIToggle));
        Tabs(menu);
        foreach (var button in new[] { menu.nextCarButton, menu.previousCarButton, menu.GoButton }) button.gameObject.AddComponent<BoxCollider>();
        go.SetActive(true);
        // The menu is shown once it is active, and three steps let the first car and its labels
        // settle.
        menu.Show(true);
        EngineLoop.Run(3);
        return menu;
    }

    /// <summary>
    /// Single() fails if no message box is open or if more than one is. The gem test uses Contains
    /// instead because an earlier box is still open there.
    /// </summary>
    static EzMessageBox MessageBox() { return UnityEngine.Object.FindObjectsOfType<EzMessageBox>().Single(); }

    /// <summary>
    /// Finds a car by prefab name, not by its label. First() throws if no car has that name.
    /// </summary>
    static CarData Car(string name) { return CarsDataCollection.Instance.CarsData.First(c => c.MainObjectPrefab.name == name); }

    [Fact]
    public void ACarIsBoughtWithCoinsAndIsStillOwnedAfterARestart()
    {
        SignedInPlayer.Start();
        var garage = OpenGarage();
        Assert.Equal("Vanet", garage.CarModelLabel.text);
        Assert.True(garage.GoButton.isEnabled);

        garage.NextCarButton();
        EngineLoop.Run(2);
        Assert.Equal("Soren", garage.CarModelLabel.text);
        Assert.False(garage.GoButton.isEnabled);
        Assert.True(garage.CarLockUIs.gameObject.activeSelf);
        // The price is shown with a thousands separator.
        Assert.Equal("15,000", garage.CarLockUIs.CarPriceLabel.text);

        garage.BuyCarButton();
        EngineLoop.Run(2);
        Assert.Equal("15,000", garage.BuyNewCarPopup.priceLabel.text);
        garage.BuyNewCarPopup.BuyButton();
        EngineLoop.Run(5);
        // The 20,000 starting coins less the 15,000 price leave 5,000.
        Assert.Equal(5000f, ScoreManager.Instance.userTotalClassicCash);
        Assert.True(garage.GoButton.isEnabled);

        // After the restart, ownership and the coin balance come back from the save.
        GameRun.NextRun();
        Assert.True(Car("Soren").userCarData.IsBought);
        Assert.False(Car("Xantia").userCarData.IsBought);
        Assert.Equal(5000f, ScoreManager.Instance.userTotalClassicCash);
    }

    [Fact]
    public void TooFewCoinsOrGemsBuyNoCarAndOfferTheShop()
    {
        SignedInPlayer.Start();
        var garage = OpenGarage();
        garage.NextCarButton();
        garage.NextCarButton();
        EngineLoop.Run(2);
        Assert.Equal("Xantia", garage.CarModelLabel.text);
        garage.BuyCarButton();
        garage.BuyNewCarPopup.BuyButton();
        EngineLoop.Run(2);
        Assert.False(Car("Xantia").userCarData.IsBought);
        // Xantia costs more than the 20,000 coins held, so nothing is spent.
        Assert.Equal(20000f, ScoreManager.Instance.userTotalClassicCash);
        var box = MessageBox();
        Assert.Equal(Localization.Get("NOTENOUGHCASH"), box.messageLable.text);
        // Yes on the not-enough box loads the Shop scene.
        UICamera.Click(box.YesButton.gameObject);
        EngineLoop.Run(2);
        Assert.Contains("Shop", SceneManager.LoadedScenes);

        // A gem car of the second arena: its buy button waits for the trophies; then the gems are short.
        garage.NextCarButton();
        EngineLoop.Run(2);
        Assert.Equal("GT", garage.CarModelLabel.text);
        Assert.False(garage.CarLockUIs.BuyButton.isEnabled);
        // The arena number is 2: GT's arena is the second one set in OpenGarage.
        Assert.Equal(string.Format(Localization.Get("ARENA_LESS"), 2), garage.CarLockUIs.needPreviousCarsLabel.text);
        UserResource.Instance.Trophy = 400;
        garage.CarLockUIs.UpdateUI();
        Assert.True(garage.CarLockUIs.BuyButton.isEnabled);
        // 100 gems are refused here, and the buy at 200 gems leaves 50, so GT costs 150 gems.
        UserResource.Instance.GemCount = 100;
        garage.BuyCarButton();
        garage.BuyNewCarPopup.BuyButton();
        EngineLoop.Run(2);
        Assert.False(Car("Intimidar").userCarData.IsBought);
        Assert.Equal(100, UserResource.Instance.GemCount);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<EzMessageBox>(), b => b.messageLable.text == Localization.Get("NOTENOUGHDIAMOND"));

        UserResource.Instance.GemCount = 200;
        garage.BuyCarButton();
        garage.BuyNewCarPopup.BuyButton();
        EngineLoop.Run(2);
        Assert.True(Car("Intimidar").userCarData.IsBought);
        Assert.Equal(50, UserResource.Instance.GemCount);
    }

    [Fact]
    public void AnUpgradeRaisesTheStatsLevelAndTheNextOneCostsMore()
    {
        SignedInPlayer.Start();
        var garage = OpenGarage();
        var card = UnityEngine.Object.FindObjectsOfType<UpgradeCardLogics>().Single(c => c.type == UpgardeType.topSpeed);
        // Level 1 costs 1000 coins: 20,000 drops to 19,000, and the next level is priced at 1500.
        Assert.Equal("1000", card.PriceLabel.text);
        var speedBefore = garage.TopSpeedLabel.text;

        UICamera.Click(card.gameObject);
        EngineLoop.Run(2);
        Assert.True(garage.CarUpgradePanel.gameObject.activeSelf);
        garage.CarUpgradePanel.YesButton();
        EngineLoop.Run(2);
        Assert.Equal(19000f, ScoreManager.Instance.userTotalClassicCash);
        Assert.Equal(1, Car("Jounior").userCarData.CurrentTopSpeedLevel);
        Assert.Equal("1500", card.PriceLabel.text);
        Assert.Equal(1, card.levelSprites.Count(p => p.color != Color.gray));
        // The first pip takes this colour; the others stay gray.
        Assert.Equal(new Color(0xf3 / 255f, 0x81 / 255f, 0, 1), card.levelSprites[0].color);
        Assert.NotEqual(speedBefore, garage.TopSpeedLabel.text);

        GameRun.NextRun();
        Assert.Equal(1, Car("Jounior").userCarData.CurrentTopSpeedLevel);

        // With too few coins the upgrade is refused and the coin shop offered.
        garage = OpenGarage();
        // 19,000 less 18,000 leaves 1000 coins, below the 1500 the next level costs, so the
        // upgrade is refused.
        ScoreManager.Instance.ClassicCashWithdrawing(18000);
        card = UnityEngine.Object.FindObjectsOfType<UpgradeCardLogics>().Single(c => c.type == UpgardeType.topSpeed);
        UICamera.Click(card.gameObject);
        EngineLoop.Run(2);
        garage.CarUpgradePanel.YesButton();
        EngineLoop.Run(2);
        Assert.Equal(1, Car("Jounior").userCarData.CurrentTopSpeedLevel);
        Assert.Equal(1000f, ScoreManager.Instance.userTotalClassicCash);
        Assert.Equal(Localization.Get("NOTENOUGHCASH"), MessageBox().messageLable.text);
    }

    // Before the race the car's parts of one paint become one mesh, on a part that has a mesh: the number plate's text
    // (a renderer without a mesh filter) keeps its own renderer.
    [Fact]
    public void TheRaceButtonMergesTheCarsPartsOfOnePaintOntoAPartWithAMesh()
    {
        SignedInPlayer.Start();
        var garage = OpenGarage();
        // The mode menu is set before RaceButton is pressed.
        garage.GameModeMenu = ClassicRaceTests.ModeMenu();
        var paint = new Material((Shader)null);
        // The plate has a MeshRenderer but no MeshFilter.
        var plate = Child(garage.CurrentCarObject, "PlateText").AddComponent<MeshRenderer>();
        plate.sharedMaterial = paint;
        var hood = Child(garage.CurrentCarObject, "Hood");
        hood.AddComponent<MeshFilter>().mesh.vertices = new[] { Vector3.zero, Vector3.up };
        hood.AddComponent<MeshRenderer>().sharedMaterial = paint;

        garage.RaceButton();
        // The plate still has one renderer after the merge.
        Assert.Single(plate.GetComponents<MeshRenderer>());
        Assert.Equal(paint, hood.GetComponent<MeshRenderer>().sharedMaterial);
        // The hood's merged mesh has 2 vertices, only the hood's own, because the plate had no
        // mesh to add.
        Assert.Equal(2, hood.GetComponent<MeshFilter>().mesh.vertexCount);
    }

    static Transform Tab(ClassicGarageMenu garage, string name) { return garage.Tabs.Find(name); }
    /// <summary>
    /// The Grid added in OpenGarage, the first child of GeneralUpgradeObject.
    /// </summary>
    static Transform Grid(ClassicGarageMenu garage) { return garage.GeneralUpgradeObject.transform.GetChild(0); }

    [Fact]
    public void TheColourPaletteIsBoughtWithGemsAndAVinylWithCoins()
    {
        SignedInPlayer.Start();
        var garage = OpenGarage();
        UICamera.Click(Tab(garage, "ColorTab").gameObject);
        EngineLoop.Run(2);
        // One colour swatch, the palette card (locked), then the two vinyls.
        var cards = Enumerable.Range(0, Grid(garage).childCount).Select(i => Grid(garage).GetChild(i)).ToArray();
        // After the colour tab is chosen, the grid holds one swatch, the palette card and two
        // vinyls.
        Assert.Equal(4, cards.Length);
        var palette = cards[1];
        Assert.True(palette.Find("lock").gameObject.activeSelf);

        UICamera.Click(palette.gameObject);
        EngineLoop.Run(2);
        Assert.True(garage.ColorPickerPopUp.gameObject.activeSelf);
        // The palette costs 50 gems. With 60 gems the buy leaves 10.
        Assert.Equal("50", garage.ColorPickerPopUp.priceLabel.text);
        garage.ColorPickerPopUp.OnBuyButton();
        EngineLoop.Run(2);
        Assert.False(Car("Jounior").userCarData.ColorPalleteBought);
        Assert.Equal(Localization.Get("NOTENOUGHDIAMOND"), MessageBox().messageLable.text);

        UserResource.Instance.GemCount = 60;
        garage.ColorPickerPopUp.Show();
        garage.ColorPickerPopUp.OnBuyButton();
        EngineLoop.Run(2);
        Assert.True(Car("Jounior").userCarData.ColorPalleteBought);
        Assert.Equal(10, UserResource.Instance.GemCount);
        Assert.True(garage.ColorPickerRoot.activeSelf);

        // The first vinyl: 5 coins, then it is on the car.
        var vinyl = Enumerable.Range(0, Grid(garage).childCount).Select(i => Grid(garage).GetChild(i).GetComponent<LandScapeCardLogic>()).First(c => c != null && c.myIndex == 0);
        UICamera.Click(vinyl.gameObject);
        EngineLoop.Run(2);
        Assert.True(garage.BuyCarPartsPanel.gameObject.activeSelf);
        garage.BuyCarPartsPanel.YesButton();
        EngineLoop.Run(2);
        // 20,000 less 5 coins leaves 19,995.
        Assert.Equal(19995f, ScoreManager.Instance.userTotalClassicCash);
        Assert.Equal(0, Car("Jounior").userCarData.VinlyIndex);

        GameRun.NextRun();
        Assert.True(Car("Jounior").userCarData.ColorPalleteBought);
        // BoughtVinlys is stored as a comma-separated list of vinyl indexes.
        Assert.Contains("0", Car("Jounior").userCarData.BoughtVinlys.Split(','));
        Assert.Equal(0, Car("Jounior").userCarData.VinlyIndex);
    }

    // A cell of an energy bar, with its shine.
    static GameObject Cell(string name)
    {
        var cell = Prefab(name, typeof(UISprite));
        Child(cell, "shine").AddComponent<UISprite>();
        return cell;
    }

    /// <summary>
    /// Holds the pieces of the career garage that the tests click or read.
    /// </summary>
    class CareerGarage
    {
        public CareerGarageUIManager Manager;
        public ItemSlot Slot;
        public ItemUI Nitro;
        public CharacterSlot Seat;
        public CharacterCard Gunner;
        public RaceButton Race;
    }

    // The police career's garage scene for the season's first level: the levels and the car factory kept from the
    // selector, the garage with an item slot, a nitro item on sale, one gunner's seat and card, the race button.
    static CareerGarage OpenCareerGarage()
    {
        GameManager.Instance.gameMode = GameMode.Career;
        GameManager.Instance.careerGameMode = CareerGameMode.police;
        GameManager.Instance.CareerModeWaveIndex = 0;
        SceneManager.LoadScene("CareerGarage");
        EngineLoop.Step();
        var car = Prefab("CareerCar", typeof(Rigidbody), typeof(BoxCollider), typeof(CarMove));
        car.GetComponent<CarMove>().speedCurve = AnimationCurve.Linear(0, 0, 1, 1);
        // One level with no enemies, and a CarFactory on the same object.
        Add<CareerJobs>(null, j => j.datas = new[] { new CareerData { Enemies = new EnemyVehichleData[0] } }, typeof(CarFactory));
        // The factory's one car is the CareerCar prefab with Jounior's data, so the spec test
        // compares against Car("Jounior").
        UnityEngine.Object.FindObjectOfType<CarFactory>().CarDatas = new[] { new CareerCarData { Prefab = car, CarDataPrefabName = "Jounior" } };
        var energy = Prefab("EnergyUnit", typeof(EnergyUnit));
        var bar = energy.GetComponent<EnergyUnit>();
        bar.container.width = 200;
        // The energy bar is filled with these two cells, each with its shine child.
        bar.seed = Cell("EnergyCell");
        bar.seed_end = Cell("EnergyCellEnd");
        Add<CareerGarageMenu>(null, m => m.DutyPanel = Add<MenuControlBase>(m.transform));

        var g = new CareerGarage();
        // The race button is made before the manager so the manager's setup can store it in
        // raceButton. Race.Manager is set after the manager exists.
        g.Race = Add<RaceButton>(null);
        g.Manager = Add<CareerGarageUIManager>(null, m =>
        {
            g.Slot = Add<ItemSlot>(m.transform, null, typeof(BoxCollider));
            // The last slot is the extra one, sold for real money.
            var extra = Add<ItemSlot>(m.transform, x => x.LockedPopUp = Add<MenuControlBase>(x.transform, null, typeof(UIPanel)), typeof(BoxCollider));
            // The chosen slot is listed first and the extra one last.
            m.itemSlots = new[] { g.Slot, extra };
            m.ItemsMenu = Add<MenuControlBase>(m.transform, null, typeof(UIPanel));
            m.ItemsMenu.gameObject.SetActive(false); // the menus open on a click
            // A nitro costs 400, so 600 cash drops to 200 after one buy.
            g.Nitro = Add<ItemUI>(m.ItemsMenu.transform, i => { i.type = ItemUI.Type.nitroFillItem; i.Price = 400; });
            m.CharactersMenu = Add<MenuControlBase>(m.transform, null, typeof(UIPanel));
            m.CharactersMenu.gameObject.SetActive(false);
            g.Gunner = Add<CharacterCard>(m.CharactersMenu.transform, c =>
            {
                // The gunner's place matches the Seat's type, CharacterRR. LastCharSlot is the
                // other place, CharacterFR.
                c.PlaceType = CharacterPlace.CharacterRR;
                c.CharacterPrefab = new DynamicGameObject { name = "Gunner", Address = "Characters/Gunner" };
                c.energyUnitPrefab = bar;
                Child(c.BuyObj, "Label").AddComponent<UILabel>();
                c.outOfEnergyLabel.gameObject.AddComponent<TweenAlpha>();
            });
            m.CharacterCards = new[] { g.Gunner };
            // The seat is linked to the gunner's card and to the energy bar prefab it shows.
            g.Seat = Add<CharacterSlot>(m.CharactersSlotRoot.transform, c => { c.type = CharacterPlace.CharacterRR; c.Card = g.Gunner; c.EnergyPrefab = bar; }, typeof(UITexture));
            m.LastCharSlot = Add<CharacterSlot>(m.CharactersSlotRoot.transform, c => c.type = CharacterPlace.CharacterFR, typeof(UITexture));
            m.raceButton = g.Race;
        });
        g.Race.Manager = g.Manager;
        EngineLoop.Run(3);
        return g;
    }

    static CareerGarageUIManager.State State(CareerGarage g) { return g.Manager.GetState(); }

    // The career car's specs: each stat's maximum on that stat's own scale.
    [Fact]
    public void TheCareerCarsSpecsShowEachMaximumOnItsOwnScale()
    {
        SignedInPlayer.Start();
        OpenCareerGarage();
        var specs = Add<CarSpecificationCareer>(null);
        EngineLoop.Run(3);
        // Each maximum is compared with the normalised value for the factory car's data.
        Assert.Equal(CarSpecifications.GetMaxBrakeNormalized(Car("Jounior")), specs.BrakeMax.value);
        Assert.Equal(CarSpecifications.GetMaxHandlingNormalized(Car("Jounior")), specs.HandlingMax.value);
    }

    [Fact]
    public void TheCareerGarageSellsAnItemForCashIntoTheChosenSlot()
    {
        SignedInPlayer.Start();
        UserResource.Instance.CashCount = 600;
        var g = OpenCareerGarage();
        // There is no nitro in stock before anything is bought.
        Assert.Equal(0, g.Nitro.Amount);

        UICamera.Click(g.Slot.gameObject);
        EngineLoop.Run(2);
        // Clicking the empty slot opens the items menu.
        Assert.Equal(CareerGarageUIManager.State.ShowItems, State(g));
        UICamera.Click(g.Nitro.gameObject);
        EngineLoop.Run(2);
        var box = MessageBox();
        Assert.Equal(Localization.Get("DOYOUWANTTOBUY"), box.messageLable.text);
        UICamera.Click(box.YesButton.gameObject);
        EngineLoop.Run(2);
        Assert.Equal(200, UserResource.Instance.CashCount);
        Assert.Equal(1, g.Slot.Filled);
        Assert.Equal(ItemUI.Type.nitroFillItem, g.Slot.type);
        // The nitro just bought went into the slot, so none is left in stock.
        Assert.Equal(0, g.Nitro.Amount);

        // The one bought is on the player's stock for the next visit (its slot is filled anew each visit).
        GameRun.NextRun();
        // LoadDataExternal reads the saved stock for the police career: one nitro.
        Assert.Equal(1, (int)CareerGarageUIManager.LoadDataExternal(CareerGameMode.police)[ItemUI.Type.nitroFillItem]);
        Assert.Equal(200, UserResource.Instance.CashCount);

        // The stocked one goes into the slot for free; a second one costs more cash than is left.
        g = OpenCareerGarage();
        Assert.Equal(1, g.Nitro.Amount);
        UICamera.Click(g.Slot.gameObject);
        EngineLoop.Run(2);
        UICamera.Click(g.Nitro.gameObject);
        // The stocked nitro fills the slot for free, and the cash stays at 200.
        Assert.Equal(1, g.Slot.Filled);
        Assert.Equal(0, g.Nitro.Amount);
        // A second nitro would cost 400 with only 200 left, so it is refused and the slot keeps 1.
        UICamera.Click(g.Nitro.gameObject);
        EngineLoop.Run(2);
        Assert.Equal(1, g.Slot.Filled);
        Assert.Equal(200, UserResource.Instance.CashCount);
        Assert.Equal(Localization.Get("NOT_ENOUGH_ESKENAS"), MessageBox().messageLable.text);
    }

    /// <summary>
    /// Counts the bar's cells whose sprite is in FilledColor.
    /// </summary>
    static int Lit(EnergyUnit bar) { return bar.grid.GetChildList().Count(c => c.GetComponent<UISprite>().color == bar.FilledColor); }

    [Fact]
    public void AGunnerIsBoughtOnceAndEachRaceTakesAnEnergyPointThatComesBackWithinTheHour()
    {
        SignedInPlayer.Start();
        UserResource.Instance.CashCount = 6000;
        var g = OpenCareerGarage();
        UICamera.Click(g.Seat.gameObject);
        EngineLoop.Run(2);
        Assert.Equal(CareerGarageUIManager.State.ShowPeople, State(g));
        // The gunner costs 5000, so 6000 cash drops to 1000.
        Assert.Equal("5000", g.Gunner.PriceLabel.text);

        g.Gunner.Buy();
        EngineLoop.Run(2);
        Assert.Equal(1000, UserResource.Instance.CashCount);
        Assert.True(g.Manager.GetCharacterData(CharacterPlace.CharacterRR).bought);
        Assert.True(g.Seat.Purchased);
        Assert.Equal(CareerGarageUIManager.State.ShowCar, State(g));
        var bar = g.Seat.energyPlace.GetComponentInChildren<EnergyUnit>();
        // A new gunner shows 3 lit cells, the same 3 points the energy returns to an hour after a
        // race.
        Assert.Equal(3, Lit(bar));

        // The race takes a point from each seated gunner; the bar flashes, then shows it with the time to the next.
        g.Race.OnClick();
        // Forty steps let the bar's flash run out before it is read.
        EngineLoop.Run(40);
        Assert.Equal(2, g.Manager.GetCharacterData(CharacterPlace.CharacterRR).Energy);
        Assert.Equal(2, Lit(bar));
        // The label starts with the minutes left to the next point, 59 just after the race.
        Assert.StartsWith("59'", bar.timeLabel.text);
        // The race then loads TestLevel within 150 steps.
        Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "TestLevel", 150));

        GameRun.NextRun();
        var gunner = CareerGarageUIManager.LoadDataExternal(CareerGameMode.police).GetCharacterData(CharacterPlace.CharacterRR);
        Assert.True(gunner.bought);
        Assert.Equal(2, gunner.Energy);
        // An hour after the race the point is back.
        gunner.LastFillTime -= TimeSpan.FromHours(1);
        Assert.Equal(3, gunner.Energy);
    }

    [Fact]
    public void AGunnerWithoutEnergyCannotBeSeatedAndOneTooDearIsNotSold()
    {
        SignedInPlayer.Start();
        UserResource.Instance.CashCount = 4000;
        var g = OpenCareerGarage();
        UICamera.Click(g.Seat.gameObject);
        EngineLoop.Run(2);
        g.Gunner.Buy();
        EngineLoop.Run(2);
        // With 4000 cash the 5000 gunner is refused, and no cash is taken.
        Assert.False(g.Manager.GetCharacterData(CharacterPlace.CharacterRR).bought);
        Assert.Equal(4000, UserResource.Instance.CashCount);
        Assert.Equal(Localization.Get("NOT_ENOUGH_ESKENAS"), MessageBox().messageLable.text);

        // Bought before and raced out: picking the gunner is refused and its card says so.
        var gunner = g.Manager.GetCharacterData(CharacterPlace.CharacterRR);
        gunner.bought = true;
        gunner.Energy = 0;
        // The changed data is saved before the gunner is picked.
        g.Manager.SaveData();
        g.Gunner.Buy();
        EngineLoop.Run(2);
        Assert.True(g.Gunner.outOfEnergyLabel.enabled);
        Assert.False(g.Seat.Purchased);
        // The out-of-energy gunner is not seated and charactersBorrowed stays 0.
        Assert.Equal(0, (int)g.Manager.charactersBorrowed);
    }
}
