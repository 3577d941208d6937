/*
 * Holds a fixed, in-memory table of the items sold for real money, plus helpers that look an item
 * up by its store id and that split and parse a price string as the store shows it. Each
 * ItemPrices pairs a store id with its list price, discount percent and discounted price. Nothing
 * here works out the discounted price from Discount, so the table keeps the two in step by hand.
 * ExtractPriceInformation yields an amount string of the form ParseAmount reads, and ParseAmount
 * turns it into a decimal without regard to the device's culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// Store prices of the items sold for real money, grouped as PriceList[category][group][key].
/// Prices are the store's ready-made strings, e.g. "$4.99".
/// </summary>
public static class ShopPrices
{
    public class ItemPrices
    {
        public string SoomlaItemID;
        public string Price;
        public string PriceAfterDiscount;
        /// <summary>
        /// Percent taken off Price; 0 means no discount.
        /// </summary>
        public int Discount;

        /// <summary>
        /// priceAfterDiscount is stored as given, not derived. In the table, GTR2014 lists "$9.99"
        /// at 20 and "$7.99" after, because the table writes both strings out.
        /// </summary>
        public ItemPrices(string soomlaItemID, string price, int discount, string priceAfterDiscount)
        {
            SoomlaItemID = soomlaItemID;
            Price = price;
            Discount = discount;
            PriceAfterDiscount = priceAfterDiscount;
        }

        /// <summary>
        /// An undiscounted item gets Discount 0 and the same string for both prices, so
        /// PriceAfterDiscount can be shown for every item.
        /// </summary>
        public ItemPrices(string soomlaItemID, string price) : this(soomlaItemID, price, 0, price)
        {
        }
    }

    /// <summary>
    /// Each inner dictionary is filled through Add, so a key repeated within one group would throw
    /// as the type initializes. The same key in different groups, such as "206RC" under CarPack and
    /// Promotion, does not clash.
    /// </summary>
    public static Dictionary<string, Dictionary<string, Dictionary<string, ItemPrices>>> PriceList =
        new Dictionary<string, Dictionary<string, Dictionary<string, ItemPrices>>>
        {
            {
                "Classic", new Dictionary<string, Dictionary<string, ItemPrices>>
                {
                    {
                        "CarPack", new Dictionary<string, ItemPrices>
                        {
                            { "Jounior", new ItemPrices(PaymentItems.CLASSIC_CAR_NISSANVANET_ID, "$0.99") },
                            { "Soren", new ItemPrices(PaymentItems.CLASSIC_CAR_SOREN_ID, "$1.99") },
                            { "Xantia", new ItemPrices(PaymentItems.CLASSIC_CAR_XANTIA_ID, "$2.99") },
                            { "Intimidar", new ItemPrices(PaymentItems.CLASSIC_CAR_INTIMIDAR_ID, "$3.99") },
                            { "206RC", new ItemPrices(PaymentItems.CLASSIC_CAR_206RC_ID, "$4.99") },
                            { "GTR2014", new ItemPrices(PaymentItems.CLASSIC_CAR_NISSAN_GTR2014_ID, "$9.99", 20, "$7.99") },
                        }
                    },
                    {
                        "Item", new Dictionary<string, ItemPrices>
                        {
                            { "DoubleCoins", new ItemPrices(PaymentItems.CLASSIC_ITEM_DOUBLECOINS_ID, "$1.99") },
                            { "ExtraLife", new ItemPrices(PaymentItems.CLASSIC_ITEM_EXTRALIFE_ID, "$0.99") },
                        }
                    },
                }
            },
            {
                "Career", new Dictionary<string, Dictionary<string, ItemPrices>>
                {
                    {
                        "Slot", new Dictionary<string, ItemPrices>
                        {
                            { "characterSlot", new ItemPrices(PaymentItems.CAREER_WANTED_CHARSLOT_ID, "$1.99") },
                            { "itemSlot", new ItemPrices(PaymentItems.CAREER_WANTED_ITEMSLOT_ID, "$1.99") },
                        }
                    },
                }
            },
            {
                "Gem", new Dictionary<string, Dictionary<string, ItemPrices>>
                {
                    {
                        "GemPack", new Dictionary<string, ItemPrices>
                        {
                            { "165", new ItemPrices(PaymentItems.GEM_PACK_165_ID, "$0.99") },
                            { "500", new ItemPrices(PaymentItems.GEM_PACK_500_ID, "$2.99") },
                            { "1200", new ItemPrices(PaymentItems.GEM_PACK_1200_ID, "$4.99") },
                            { "2500", new ItemPrices(PaymentItems.GEM_PACK_2500_ID, "$9.99") },
                            { "6500", new ItemPrices(PaymentItems.GEM_PACK_6500_ID, "$19.99") },
                            { "14000", new ItemPrices(PaymentItems.GEM_PACK_14000_ID, "$39.99") },
                        }
                    },
                }
            },
            {
                "Other", new Dictionary<string, Dictionary<string, ItemPrices>>
                {
                    {
                        "Pack", new Dictionary<string, ItemPrices>
                        {
                            { "GasUpgrade", new ItemPrices(PaymentItems.GAS_UPGRADE_ID, "$1.99") },
                            { "NoAds", new ItemPrices(PaymentItems.ADS_ID, "$2.99") },
                        }
                    },
                    {
                        "Promotion", new Dictionary<string, ItemPrices>
                        {
                            { "Pack", new ItemPrices(PaymentItems.PROMOTION_ID, "$24.99", 80, "$4.99") },
                            { "Wanted", new ItemPrices(PaymentItems.PROMOTION_WANTED_ID, "$14.99", 80, "$2.99") },
                            { "Cop", new ItemPrices(PaymentItems.PROMOTION_COP_ID, "$14.99", 80, "$2.99") },
                            { "Gas", new ItemPrices(PaymentItems.PROMOTION_GAS_ID, "$9.99", 80, "$1.99") },
                            { "206RC", new ItemPrices(PaymentItems.PROMOTION_PACK_206RC_ID, "$19.99", 80, "$3.99") },
                            { "BMW2002", new ItemPrices(PaymentItems.PROMOTION_PACK_BMW2002_ID, "$19.99", 80, "$3.99") },
                            { "Ferrari458", new ItemPrices(PaymentItems.PROMOTION_PACK_FERRARI458_ID, "$29.99", 80, "$5.99") },
                            { "Pars", new ItemPrices(PaymentItems.PROMOTION_PACK_PARS_ID, "$14.99", 80, "$2.99") },
                            { "Wolf", new ItemPrices(PaymentItems.PROMOTION_PACK_WOLF_ID, "$19.99", 80, "$3.99") },
                        }
                    },
                }
            },
        };

    /// <summary>
    /// Null when no listed item has this store id.
    /// </summary>
    public static ItemPrices GetItemPriceBySoomlaItemID(string soomlaItemID)
    {
        // Flattens the three levels and takes the first item whose id matches. If two entries
        // shared an id, only the first one enumerated could be returned.
        return PriceList.Values.SelectMany(category => category.Values)
            .SelectMany(group => group.Values)
            .FirstOrDefault(item => item.SoomlaItemID == soomlaItemID);
    }

    /// <summary>
    /// Splits a store price such as "$4.99" or "4,99 €" into its number ("4.99", "4,99") and its
    /// currency ("$", "€"); false when either part is missing.
    /// </summary>
    public static bool ExtractPriceInformation(string price, out string amount, out string currency)
    {
        // Both outputs start as null, so every false return leaves them null, except the one at
        // the end.
        amount = null;
        currency = null;
        if (string.IsNullOrEmpty(price))
            return false;

        // start is the index of the first digit and end the index of the last digit in that run.
        // Separators inside the run are kept, but a trailing one is not.
        int start = -1, end = -1;
        for (int i = 0; i < price.Length; i++)
        {
            if (char.IsDigit(price[i]))
            {
                if (start == -1)
                    start = i;
                end = i;
            }
            else if (start != -1 && price[i] != '.' && price[i] != ',')
            {
                // Any other character after the first digit ends the number. In "4,99 €" the space
                // at index 4 stops the scan with start 0 and end 3.
                break;
            }
        }
        // A string with no digit at all, such as "Free", yields false.
        if (start == -1)
            return false;

        // Continuing "4,99 €", this gives "4,99". For "$1.234,56" it gives "1.234,56", from index
        // 1 to 8.
        amount = price.Substring(start, end - start + 1);
        // The currency is all text outside the digit run, joined and trimmed. For "4,99 €" that is
        // "" + " €" trimmed, giving "€".
        currency = (price.Substring(0, start) + price.Substring(end + 1)).Trim();
        if (currency.Length == 0)
            currency = null;
        // For a bare number such as "4.99", amount stays set while the method returns false.
        return currency != null;
    }

    /// <summary>
    /// The number of such an amount, whatever the device's culture: a comma is the decimal sign
    /// ("9,99", "1.234,56") unless three digits follow it ("1,299"). Throws FormatException on
    /// anything else.
    /// </summary>
    public static decimal ParseAmount(string amount)
    {
        var normalized = amount;
        // The comma counts as the decimal sign only when it comes after the last dot and is not
        // followed by exactly three characters.
        int comma = amount.LastIndexOf(',');
        // For "1.234,56", the comma is at 5 and the dot at 1, and 8-5-1 = 2, so this gives
        // "1234.56". For "1,299" three characters follow the comma, so the string is left as it
        // is.
        if (comma > amount.LastIndexOf('.') && amount.Length - comma - 1 != 3)
            normalized = amount.Replace(".", "").Replace(',', '.');
        // The invariant culture reads '.' as the decimal sign and accepts ',' as a group
        // separator. So "1,299" parses to 1299, and "1.234", which has no comma, parses to 1.234.
        return Decimal.Parse(normalized, CultureInfo.InvariantCulture);
    }
}
