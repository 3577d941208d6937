/*
 * Holds the string IDs of purchasable items as constants, grouped into gem packs, career slots,
 * test items, upgrades, promotion packs and classic-mode cars and items, and reports the app
 * version.
 */
using UnityEngine;


public class PaymentItems
{
    /// <summary>
    /// Changing a value changes the item ID every reference sees, since const values are compiled
    /// into the code that uses them.
    /// </summary>
    public const string GEM_MONEY_ID = "gem_money";
    public const string GEM_PACK_165_ID = "gem_pack_165";
    public const string GEM_PACK_500_ID = "gem_pack_500";
    public const string GEM_PACK_1200_ID = "gem_pack_1200";
    public const string GEM_PACK_2500_ID = "gem_pack_2500";
    public const string GEM_PACK_6500_ID = "gem_pack_6500";
    public const string GEM_PACK_14000_ID = "gem_pack_14000";
    public const string CAREER_WANTED_ITEMSLOT_ID = "career_wanted_item_slot";

    public const string CAREER_WANTED_CHARSLOT_ID = "career_wanted_char_slot";

    public const string CAREER_COP_ITEMSLOT_ID = "career_cop_item_slot";
    public const string CAREER_COP_CHARSLOT_ID = "career_cop_char_slot";

    public const string TEST_ITEM_ID = "test_item";
    public const string TEST_ITEM_ID2 = "test_item2";

    public const string GAS_UPGRADE_ID = "gas_upgrade";
    public const string ADS_ID = "ads_item";

    /// <summary>
    /// A general promotion pack plus wanted, cop and gas variants; per-car packs follow.
    /// </summary>
    public const string PROMOTION_ID = "promotion_pack_1";
    public const string PROMOTION_WANTED_ID = "promotion_pack_wanted";
    public const string PROMOTION_COP_ID = "promotion_pack_cop";
    public const string PROMOTION_GAS_ID = "promotion_pack_gas";

    public const string PROMOTION_PACK_206RC_ID = "promotion_pack_206rc";
    public const string PROMOTION_PACK_BMW2002_ID = "promotion_pack_bmw2002";
    public const string PROMOTION_PACK_FERRARI458_ID = "promotion_pack_ferrari458";
    public const string PROMOTION_PACK_PARS_ID = "promotion_pack_pars";
    public const string PROMOTION_PACK_WOLF_ID = "promotion_pack_wolf";

    /// <summary>
    /// Unlike the other IDs, classic car IDs are upper case, and the GTR constant's value omits
    /// NISSAN.
    /// </summary>
    public const string CLASSIC_CAR_NISSANVANET_ID = "CLASSIC_CAR_NISSANVANET";
    public const string CLASSIC_CAR_SOREN_ID = "CLASSIC_CAR_SOREN";
    public const string CLASSIC_CAR_INTIMIDAR_ID = "CLASSIC_CAR_INTIMIDAR";
    public const string CLASSIC_CAR_XANTIA_ID = "CLASSIC_CAR_XANTIA";
    public const string CLASSIC_CAR_206RC_ID = "CLASSIC_CAR_206RC";
    public const string CLASSIC_CAR_NISSAN_GTR2014_ID = "CLASSIC_CAR_GTR2014";

    public const string CLASSIC_ITEM_DOUBLECOINS_ID = "classic_item_doublecoins";
    public const string CLASSIC_ITEM_EXTRALIFE_ID = "classic_item_extralife";

    /// <summary>
    /// Returns the Android version code from AndroidHelper, or 1 on every other platform, such as
    /// the editor or iOS.
    /// </summary>
    public int GetVersion()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return AndroidHelper.Instance.GetVersionCode();
        }
        else
        {
            return 1;
        }
    }
}
