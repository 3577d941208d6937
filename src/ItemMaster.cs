/*
 * Gives items to the stores that keep them. GiveItem switches on the type and adds count to
 * ClassicItemManager lives, UserResource gas, cash or gems, ScoreManager classic cash, or a score
 * kept in ItemMaster.data. The two energy types ignore count and fill every character of one
 * career mode. GetCount reads the same stores back, and GetIcon and GetColor map each type to a
 * sprite name and a tint.
 */
using System;
using UnityEngine;

/// <summary>
/// Gives the reward and shop items to the player, each to the store that keeps it, and names the
/// icon and tint each item is shown with.
/// </summary>
public static class ItemMaster
{
    public enum ItemType
    {
        Heart, Gas, WantedEnergy, CopEnergy, Cash, Coin, Gem, RealRewardScore
    }

    /// <summary>
    /// A reward set in the inspector: an item and how many of it.
    /// </summary>
    [Serializable]
    public class ItemComplex
    {
        public ItemType itemType;
        /// <summary>
        /// Defaults to one, so an inspector reward with no count set gives a single item.
        /// </summary>
        public safeInt Count = 1;
    }

    class Data
    {
        public safeInt RealRewardScore = 0;
    }

    /// <summary>
    /// Holds only RealRewardScore, and each give or count reads the whole file.
    /// </summary>
    const string FileName = "ItemMaster.data";

    public static void GiveItem(ItemType type, int count)
    {
        switch (type)
        {
            case ItemType.Heart:
                // Lives are saved right away through ClassicItemManager's own SaveToFile, as
                // SaveMeMenu also does after spending one.
                ClassicItemManager.Instance.Items.ExtraLifes += count;
                ClassicItemManager.Instance.SaveToFile();
                break;
            case ItemType.Gas:
                UserResource.Instance.IncreaseGas(count);
                break;
            case ItemType.WantedEnergy:
                // Energy rewards ignore count and fill the mode's characters completely.
                FillCharactersEnergy(CareerGameMode.wanted);
                break;
            case ItemType.CopEnergy:
                FillCharactersEnergy(CareerGameMode.police);
                break;
            case ItemType.Cash:
                UserResource.Instance.CashCount += count;
                break;
            case ItemType.Coin:
                GiveCoin(count);
                break;
            case ItemType.Gem:
                GiveGem(count);
                break;
            case ItemType.RealRewardScore:
                GiveRealRewardScore(count);
                break;
        }
    }

    /// <summary>
    /// Coins are the classic money kept by ScoreManager.
    /// </summary>
    public static void GiveCoin(int count)
    {
        ScoreManager.Instance.IncUserClassicCash(count);
    }

    public static void GiveGem(int count)
    {
        UserResource.Instance.GemCount += count;
    }

    public static void GiveRealRewardScore(int count)
    {
        // Read, add and write back, so calls accumulate: a stored 10 plus count 5 writes 15.
        var data = EzSaverExtension.ReadFromFile<Data>(null, FileName);
        data.RealRewardScore += count;
        EzSaverExtension.WriteToFile(null, data, FileName);
    }

    public static int GetCount(ItemType type)
    {
        switch (type)
        {
            case ItemType.Heart:
                return ClassicItemManager.Instance.Items.ExtraLifes;
            case ItemType.Gas:
                return UserResource.Instance.GetGasCount();
            case ItemType.Cash:
                return UserResource.Instance.CashCount;
            case ItemType.Coin:
                return (int)ScoreManager.Instance.userTotalClassicCash;
            case ItemType.Gem:
                return UserResource.Instance.GemCount;
            case ItemType.RealRewardScore:
                // Read from the file on every call, so it reflects the last GiveRealRewardScore.
                return EzSaverExtension.ReadFromFile<Data>(null, FileName).RealRewardScore;
            // WantedEnergy and CopEnergy have no count here, so they throw like any unlisted
            // value.
            default:
                throw new NotImplementedException();
        }
    }

    public static string GetIcon(ItemType type)
    {
        switch (type)
        {
            case ItemType.Heart:
                return "life";
            case ItemType.Gas:
                return "Benzin_Icon";
            case ItemType.WantedEnergy:
            case ItemType.CopEnergy:
                return "Energy_Icon";
            case ItemType.Cash:
                return "cash";
            case ItemType.Coin:
                return "icon-cash";
            case ItemType.Gem:
                return "diamond";
            default:
                // RealRewardScore and any other value use the star icon.
                return "star";
        }
    }

    public static Color GetColor(ItemType type)
    {
        switch (type)
        {
            case ItemType.Heart:
            case ItemType.WantedEnergy:
                return Color.red;
            case ItemType.Gas:
            case ItemType.Coin:
                return Color.yellow;
            case ItemType.CopEnergy:
            case ItemType.Cash:
                return Color.blue;
            case ItemType.Gem:
                return Color.green;
            // RealRewardScore is tinted white.
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// An energy reward fills every character of that career mode.
    /// </summary>
    static void FillCharactersEnergy(CareerGameMode mode)
    {
        // Loads the mode's garage data once, fills the character at every CharacterPlace value,
        // then saves the whole set with a single SaveData.
        var data = CareerGarageUIManager.LoadDataExternal(mode);
        foreach (CharacterPlace place in Enum.GetValues(typeof(CharacterPlace)))
        {
            data.GetCharacterData(place).FillEnergy();
        }
        CareerGarageUIManager.SaveData(data, mode);
    }
}
