using System;

/// <summary>
/// The player's own state of one car: bought, upgrade levels, paint and parts. The Bought* strings
/// are comma-separated part indices, e.g. "0,2".
/// </summary>
[Serializable]
public class UserCarData
{
    /// <summary>
    /// The car's prefab name.
    /// </summary>
    public string CarID;
    public bool IsBought;

    public int CurrentTopSpeedLevel;
    public int CurrentAccelerationLevel;
    public int CurrentBrakingLevel;
    public int CurrentHandlingLevel;
    public int CurrntNitroLevel;

    public int Color;
    public bool ColorPalleteBought;
    /// <summary>
    /// -1 means a plain colour, no vinyl; -1 for the spoiler means none.
    /// </summary>
    public int VinlyIndex = -1;
    public int BodyKitIndex = 0;
    public int SpoilerIndex = -1;
    public int RimIndex = 0;
    public string BoughtVinlys = string.Empty;
    public string BoughtBodyKit = string.Empty;
    public string BoughtSpoilers = string.Empty;
    public string BoughtRims = string.Empty;
    public float SuspensionDistancePercent = 0.5f;

    public CarClassicItems ClassicItems = new CarClassicItems();

    public UserCarData Clone()
    {
        return DeepCopyHelper.DeepClone(this);
    }
}
