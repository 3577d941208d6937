/*
 * Serializable settings for one car: catalogue data, prices and pay types, and the base/max range
 * of each of five stats with its level count. The car also carries the player's own state in
 * userCarData. ConfigCarMove turns the current upgrade levels into CarMove values by linear
 * interpolation. DeepCopy gives a copy whose user data is separate from the original's.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Newtonsoft.Json;
using DataModels.JsonModels;

[Serializable]
public class CarData
{

    public enum PriceType
    {
        Coin, RealMoney, Advertis, Gem, Cash
    }
    public enum Class
    {
        A, B, C
    }

    public string CarBrandName;
    public string CarModelName;
    public Texture2D CarLogo;
    public DynamicGameObject MainObjectPrefab;
    public GameObject BrakeDiskPrefab;
    public safeFloat price;
    public safeFloat basePrice;
    public PriceType PayType = PriceType.Coin;
    public Class carClass = Class.C;
    public string StoreID;
    [Header("TopSpeed")]
    public float BaseTopSpeed;
    public float MaxTopSpeed;
    public int MaxTopSpeedLevel;
    public float TopSpeedBasePrice;
    public float TopSpeedUpgradeMultiplierPrice;
    [Header("Accleration")]
    public float BaseAcceleration;
    public float MaxAcceleration;
    public int MaxAccelerationLevel;
    public float AccelerationBasePrice;
    public float AccelerationUpgradeMultiplierPrice;
    [Header("Braking")]
    public float BaseBraking;
    public float MaxBraking;
    public int MaxBrakingLevel;
    public float BrakeBasePrice;
    public float BrakeUpgradeMultiplierPrice;
    [Header("Handling")]
    public float BaseHandling;
    public float MaxHandling;
    public int maxHandlingLevel;
    public float HandlingBasePrice;
    public float HandlingUpgradeMultiplierPrice;
    [Header("Nitro")]
    public float BaseNitroPower;
    public float MaxNitroPower;
    public int MaxNitroLevel;
    public float NitroBasePrice;
    public float NitroUpgradeMultiplierPrice;
    public int numberOfNeededPreviousCars;
    public int ArenaMinimum;
    public List<CarVinyData> SupportedVinlys;
    public List<BodyKitData> SupportedBodyKit;
    public List<CarPartData> SupportedSpoilers;
    public List<CarPartData> SupportedRims;


    /// <summary>
    /// The default palette holds one light grey. ClassicCarFactory paints this first entry when
    /// ForceFirstColor is set.
    /// </summary>
    public Color[] Colors = new Color[] { new Color(0.917f, 0.917f, 0.917f) };
    public safeInt colorPalletePrice = 50;
    public safeFloat FullNitroVolumePrice;
    public safeFloat x2NitroPowerPrice;
    public safeFloat x2NitroVolumePrice;
    public safeFloat x2BrakePrice;
    public PriceType FullNitroVolumePayType = PriceType.Gem;
    public PriceType x2NitroPowerPayType = PriceType.Gem;
    public PriceType x2NitroVolumePayType = PriceType.Gem;
    public PriceType x2BrakePayType = PriceType.Gem;
    public int numberOfAdsToUnlock = 1;
    [Header("USER DATA")]
    public UserCarData userCarData;
    /// <summary>
    /// Marked NonSerialized, so it is left out whenever this object is serialized with the rest.
    /// </summary>
    [System.NonSerialized]
    public UserCarData DefaultData;
    public bool HideUILogoInInternational;
    public float ScoreMultiplier = 1;

    /// <summary>
    ///  if the car is available
    /// </summary>
    public bool Shown = true; 
    /// <summary>
    /// Deeps copy of instance
    /// </summary>
    /// <returns>A CarInfo that set to the same value as this instance.</returns>
    public CarData DeepCopy()
    {
        // MemberwiseClone is shallow: lists, arrays, textures and prefabs stay shared between the
        // copy and the original. Only userCarData is replaced, with its own Clone, so upgrade and
        // customisation changes on the copy do not reach the original.
        CarData other = (CarData)this.MemberwiseClone();
        other.userCarData = userCarData.Clone();
        return other;
    }

    /// <summary>
    /// Configs the car move.
    /// </summary>
    /// <param name="carMove">Car move.</param>
    public void ConfigCarMove(CarMove carMove)
    {
        // The check runs before any field is written, so a null argument leaves nothing
        // half-configured.
        if (carMove == null)
        {
            throw new ArgumentNullException("carMove");
        }

        // Each stat is Lerp(base, max, level / maxLevel). For example, base 100, max 200 and level
        // 3 of 6 give t = 0.5, so the stat is 150. The float cast stops integer division, which
        // would make 3/6 equal 0. Mathf.Lerp clamps t to 0..1, so a level above the maximum still
        // yields the max value.
        carMove.maxSpeed = Mathf.Lerp(BaseTopSpeed, MaxTopSpeed, userCarData.CurrentTopSpeedLevel / ((float)MaxTopSpeedLevel));
        carMove.acceleration = Mathf.Lerp(BaseAcceleration, MaxAcceleration, userCarData.CurrentAccelerationLevel / ((float)MaxAccelerationLevel));
        carMove.BrakeReduceSpeed = Mathf.Lerp(BaseBraking, MaxBraking, userCarData.CurrentBrakingLevel / ((float)MaxBrakingLevel));
        carMove.steerSpeed = Mathf.Lerp(BaseHandling, MaxHandling, userCarData.CurrentHandlingLevel / ((float)maxHandlingLevel));
        carMove.nitroPower = Mathf.Lerp(BaseNitroPower, MaxNitroPower, userCarData.CurrntNitroLevel / ((float)MaxNitroLevel));
        // This call comes after all five fields are assigned, so Awake sees the configured values.
        carMove.Awake();
    }
}
