using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The classic cars on sale, with the player's own data of each (bought, upgrades, paint) and the
/// selected car. The player's data is saved as a list under "UserCars.data", the selection under
/// "SelectedCar.data"; changes to a car's user data are saved in the frame they happen.
/// </summary>
public class CarsDataCollection : MonoBehaviour, IEzSaver
{
    const string UserCarsFileName = "UserCars.data";
    const string SelectionFileName = "SelectedCar.data";

    /// <summary>
    /// The region this build is made for.
    /// </summary>
    public static ZenvoTor.Region Region = ZenvoTor.Region.Iran;

    class Selection
    {
        public int index;
    }

    static CarsDataCollection instance;
    /// <summary>
    /// The collection lives on its own object kept across scene loads, made on first use.
    /// </summary>
    public static CarsDataCollection Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<CarsDataCollection>();
                if (instance == null)
                {
                    var go = new GameObject("CarsDataCollection");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<CarsDataCollection>();
                }
            }
            return instance;
        }
    }

    public List<CarData> CarsData = DefaultCars();

    List<UserCarData> userCars;
    Selection selection;
    string savedUserCars;

    void Awake()
    {
        if (instance == null)
            instance = this;
        ReadFromFile();
    }

    /// <summary>
    /// Takes the player's car data and selection from the save file. A car with no saved data
    /// starts from its default data.
    /// </summary>
    public void ReadFromFile()
    {
        userCars = this.ReadFromFile<List<UserCarData>>(UserCarsFileName);
        foreach (var car in CarsData)
        {
            if (car.DefaultData == null)
                car.DefaultData = car.userCarData.Clone();
            var userData = userCars.Find(p => p.CarID == car.MainObjectPrefab.name);
            if (userData == null)
            {
                userData = car.DefaultData.Clone();
                userData.CarID = car.MainObjectPrefab.name;
                userCars.Add(userData);
            }
            car.userCarData = userData;
        }
        savedUserCars = FileHelper.FileExists(UserCarsFileName) ? FileHelper.ConvertToJson(userCars) : null;
        selection = this.ReadFromFile<Selection>(SelectionFileName);
    }

    void LateUpdate()
    {
        SaveIfChanged();
    }

    void SaveIfChanged()
    {
        string json = FileHelper.ConvertToJson(userCars);
        if (json != savedUserCars)
        {
            this.WriteToFile(userCars, UserCarsFileName);
            savedUserCars = json;
        }
    }

    public int userSelectedIndex
    {
        get { return selection.index; }
        set
        {
            selection.index = value;
            this.WriteToFile(selection, SelectionFileName);
        }
    }

    #region Selecting

    /// <summary>
    /// A hidden car is skipped; a special tournament allows only its car and a free tournament only
    /// its class.
    /// </summary>
    bool IsSelectable(int index)
    {
        var car = CarsData[index];
        if (!car.Shown)
            return false;
        if (GameManager.Instance.IsSpecialTournamentMode)
            return car.CarBrandName + car.CarModelName == GameManager.Instance.tournamentCarName;
        if (GameManager.Instance.IsFreeTournamentMode)
            return car.carClass == GameManager.Instance.tournamentClass;
        return true;
    }

    /// <summary>
    /// -1 when no selectable car lies that way.
    /// </summary>
    int FindSelectable(int step)
    {
        for (int i = userSelectedIndex + step; i >= 0 && i < CarsData.Count; i += step)
        {
            if (IsSelectable(i))
                return i;
        }
        return -1;
    }

    public bool IsNextCarAvailable()
    {
        return FindSelectable(1) != -1;
    }

    public bool IsPreviousCarAvailable()
    {
        return FindSelectable(-1) != -1;
    }

    public bool SelectNextCar()
    {
        int index = FindSelectable(1);
        if (index == -1)
            return false;
        userSelectedIndex = index;
        return true;
    }

    public bool SelectPreviousCar()
    {
        int index = FindSelectable(-1);
        if (index == -1)
            return false;
        userSelectedIndex = index;
        return true;
    }

    /// <summary>
    /// Selects the car with this prefab name; an unknown name keeps the selection.
    /// </summary>
    public void selectCarByName(string name)
    {
        SelectFirst(p => p.MainObjectPrefab.name == name);
    }

    /// <summary>
    /// Selects the special tournament's car, named by brand and model joined with no space.
    /// </summary>
    public void GetByBrand()
    {
        SelectFirst(p => p.CarBrandName + p.CarModelName == GameManager.Instance.tournamentCarName);
    }

    /// <summary>
    /// Selects the first car of the free tournament's class.
    /// </summary>
    public void GetIndexByClass()
    {
        SelectFirst(p => p.carClass == GameManager.Instance.tournamentClass);
    }

    void SelectFirst(System.Predicate<CarData> match)
    {
        int index = CarsData.FindIndex(match);
        if (index != -1)
            userSelectedIndex = index;
    }

    #endregion

    #region Cars on sale

    /// <summary>
    /// Stats grow with the class: C cars are the slowest, A the fastest. Every stat has five
    /// upgrade levels.
    /// </summary>
    static CarData Car(string prefabName, string brand, string model, CarData.Class carClass, CarData.PriceType payType, float price, string storeId)
    {
        float tier = 2 - (int)carClass;
        var car = new CarData
        {
            MainObjectPrefab = new DynamicGameObject { name = prefabName, Address = "Cars/" + prefabName },
            CarBrandName = brand,
            CarModelName = model,
            carClass = carClass,
            PayType = payType,
            price = price,
            basePrice = price,
            StoreID = storeId,
            BaseTopSpeed = 140 + 30 * tier, MaxTopSpeed = 180 + 30 * tier, MaxTopSpeedLevel = 5,
            TopSpeedBasePrice = 1000, TopSpeedUpgradeMultiplierPrice = 0.5f,
            BaseAcceleration = 3.5f + tier, MaxAcceleration = 5 + tier, MaxAccelerationLevel = 5,
            AccelerationBasePrice = 1000, AccelerationUpgradeMultiplierPrice = 0.5f,
            BaseBraking = 40 + 10 * tier, MaxBraking = 60 + 10 * tier, MaxBrakingLevel = 5,
            BrakeBasePrice = 800, BrakeUpgradeMultiplierPrice = 0.5f,
            BaseHandling = 40 + 5 * tier, MaxHandling = 55 + 5 * tier, maxHandlingLevel = 5,
            HandlingBasePrice = 800, HandlingUpgradeMultiplierPrice = 0.5f,
            BaseNitroPower = 1.2f, MaxNitroPower = 1.5f, MaxNitroLevel = 5,
            NitroBasePrice = 1200, NitroUpgradeMultiplierPrice = 0.5f,
            ArenaMinimum = (int)tier,
            SupportedVinlys = new List<CarVinyData> { new CarVinyData { Price = 5 }, new CarVinyData { Price = 10 } },
            SupportedBodyKit = new List<BodyKitData> { new BodyKitData { Prefab = Part(prefabName, "Bodykit0") }, new BodyKitData { Price = 10, Order = 1, Prefab = Part(prefabName, "Bodykit1") } },
            SupportedSpoilers = new List<CarPartData> { new CarPartData { Price = 5, Prefab = Part(prefabName, "Spoiler0") } },
            SupportedRims = new List<CarPartData> { new CarPartData { Prefab = Part(prefabName, "Rims0") }, new CarPartData { Price = 5, Order = 1, Prefab = Part(prefabName, "Rims1") } },
            FullNitroVolumePrice = 5,
            x2NitroPowerPrice = 10,
            x2NitroVolumePrice = 10,
            x2BrakePrice = 5,
        };
        car.userCarData = new UserCarData
        {
            CarID = prefabName,
            Color = MathHelper.ColorToInt(car.Colors[0]),
            BoughtBodyKit = "0",
            BoughtRims = "0",
        };
        return car;
    }

    /// <summary>
    /// A part's prefab sits beside its car's: "Cars/Soren/Rims1".
    /// </summary>
    static DynamicGameObject Part(string car, string part)
    {
        return new DynamicGameObject { name = part, Address = "Cars/" + car + "/" + part };
    }

    /// <summary>
    /// The first car is the player's from the start.
    /// </summary>
    static List<CarData> DefaultCars()
    {
        var cars = new List<CarData>
        {
            Car("Jounior", "Nissan", "Vanet", CarData.Class.C, CarData.PriceType.Coin, 0, PaymentItems.CLASSIC_CAR_NISSANVANET_ID),
            Car("Soren", "IKCO", "Soren", CarData.Class.C, CarData.PriceType.Coin, 15000, PaymentItems.CLASSIC_CAR_SOREN_ID),
            Car("Xantia", "Citroen", "Xantia", CarData.Class.B, CarData.PriceType.Coin, 40000, PaymentItems.CLASSIC_CAR_XANTIA_ID),
            Car("Intimidar", "Intimidar", "GT", CarData.Class.B, CarData.PriceType.Gem, 150, PaymentItems.CLASSIC_CAR_INTIMIDAR_ID),
            Car("206RC", "Peugeot", "206 RC", CarData.Class.A, CarData.PriceType.RealMoney, 0, PaymentItems.CLASSIC_CAR_206RC_ID),
            Car("GTR2014", "Nissan", "GT-R 2014", CarData.Class.A, CarData.PriceType.RealMoney, 0, PaymentItems.CLASSIC_CAR_NISSAN_GTR2014_ID),
        };
        cars[0].userCarData.IsBought = true;
        return cars;
    }

    #endregion
}
