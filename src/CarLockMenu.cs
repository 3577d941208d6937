/*
 * Lock screen for the selected car while it is not yet owned. It shows the price, the unlock
 * condition and whichever button applies. UpdateUI reads the selected car again and converts
 * real-money and ad-unlock prices into gem and coin prices through ChangePriceForVas. It closes
 * itself if the car is already bought, and disables buying when the user's trophy arena is below
 * the car's minimum. Watched-ad counts are loaded from a save file in Awake, and NumberHelper
 * turns a store price string into an integer.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class CarLockMenu : MenuControlBase , IEzSaver
{
    public UILabel CarPriceLabel;
    public UILabel CarPriceAfterDiscountLabel;
    public UILabel DisCountPercent;
    public UISprite PriceSprite;
    public Color GemColor = Color.green;
    public Color CoinColor = Color.yellow;
    public UIButton BuyButton;
    public UIButton SeeVideoButton;

    public UITweener needPreviousCarsTweener;
    public UILabel needPreviousCarsLabel;
    /// <summary>
    /// Maps a car prefab name to the number of ads the user has watched for it. It is loaded once
    /// in Awake.
    /// </summary>
    public AdsUnlokableCars AdsUnlokableCarsData;
    private void Awake()
    {
        SeeVideoButton.onClick.Add(new EventDelegate(SeeVideoButtonClick));
        AdsUnlokableCarsData = EzSaverExtension.ReadFromFile<AdsUnlokableCars>(this,"AdsUnlokableCars");
    }
    /// <summary>
    /// When the focus animation ends, every focus tweener that is not also in the lost-focus
    /// reverse list plays forward, and then the UI refreshes.
    /// </summary>
    protected override void OnGetFoucusAnimationEnd()
    {
        foreach (var item in parentPanel.GetFoucusForward.Where(o => !parentPanel.LostFoucusRevers.Contains(o)))
        {
            item.PlayForward();
        }
        UpdateUI();
    }

    public void UpdateUI()
    {
        // Does nothing while inactive; OnGetFoucusAnimationEnd calls it again once focus is
        // gained.
        if (!isActiveAndEnabled)
        {
            return;
        }
        CarData currCarData = CarsDataCollection.Instance.CarsData[CarsDataCollection.Instance.userSelectedIndex];
        // The price conversion runs before the branches below, so the PayType they test is the
        // converted one.
        ChangePriceForVas(ref currCarData);
        // An owned car needs no lock screen.
        if (currCarData.userCarData.IsBought)
        {
            Close(false);
            return;
        }
        UpdateButtonsState();
        // The discounted label is hidden by default. Only the real-money branch shows it again,
        // and only when the two prices differ.
        CarPriceAfterDiscountLabel.gameObject.SetActive(false);
        if (currCarData.PayType == CarData.PriceType.Advertis)
        {
            CarData carData = CarsDataCollection.Instance.CarsData[CarsDataCollection.Instance.userSelectedIndex];
            PriceSprite.enabled = false;
            // Progress is shown as watched/needed, e.g. "2/5". A car with no saved entry shows
            // "0/5".
            if (AdsUnlokableCarsData.NumberOfWatchedAds.ContainsKey(carData.MainObjectPrefab.name))
            {
                CarPriceLabel.text = string.Format("{0}{1}{2}", AdsUnlokableCarsData.NumberOfWatchedAds[carData.MainObjectPrefab.name], "/", carData.numberOfAdsToUnlock);
            }
            else
            {
                CarPriceLabel.text = string.Format("{0}{1}{2}", 0, "/", carData.numberOfAdsToUnlock);
            }
        }
        else if (currCarData.PayType == CarData.PriceType.RealMoney)
        {
            var price = ShopPrices.PriceList["Classic"]["CarPack"][currCarData.MainObjectPrefab.name].Price;
            var priceAfterDiscount = ShopPrices.PriceList["Classic"]["CarPack"][currCarData.MainObjectPrefab.name].PriceAfterDiscount;
            CarPriceLabel.text = price;
            CarPriceAfterDiscountLabel.text = priceAfterDiscount;
            DisCountPercent.text = ShopPrices.PriceList["Classic"]["CarPack"][currCarData.MainObjectPrefab.name].Discount.ToString() + "%";
            // Shown only when the discounted string differs from the list price string.
            CarPriceAfterDiscountLabel.gameObject.SetActive(price != priceAfterDiscount);
            PriceSprite.spriteName = string.Empty;
            PriceSprite.enabled = false;

        }
        else if (currCarData.PayType == CarData.PriceType.Coin)
        {
            CarPriceLabel.text = currCarData.price.ToString("#,0");
            PriceSprite.enabled = true;
            PriceSprite.spriteName = "icon-cash";
            PriceSprite.color = CoinColor;

        }
        else if (currCarData.PayType == CarData.PriceType.Gem)
        {
            CarPriceLabel.text = currCarData.price.ToString("#,0");
            PriceSprite.enabled = true;
            PriceSprite.spriteName = "diamond";
            PriceSprite.color = GemColor;
        }
        else
        {
            Debug.LogErrorFormat("{0} PayType is not supported", currCarData.PayType.ToString());
        }
        // The arena comes from the trophy count, and buying is disabled below the car's minimum
        // arena.
        var userArenaIndex = ArenaDB.Instance.GetArenaIndex(ArenaDB.Instance.GetArenaForTrophy(UserResource.Instance.Trophy));
        if (userArenaIndex < currCarData.ArenaMinimum)
        {
            // The message shows ArenaMinimum + 1, so a minimum of 2 is displayed as 3.
            var s = string.Format(Localization.Get("ARENA_LESS"), currCarData.ArenaMinimum + 1);
            needPreviousCarsLabel.text = s;
            needPreviousCarsTweener.PlayForward();
            BuyButton.isEnabled = false;
        }
        else
        {
            BuyButton.isEnabled = true;
            needPreviousCarsTweener.PlayReverse();
        }

    }

    void UpdateButtonsState()
    {
        CarData currCarData = CarsDataCollection.Instance.CarsData[CarsDataCollection.Instance.userSelectedIndex];
        
        // The video button replaces the buy button only when the car is in the comma-separated
        // UnlockWithVideo list and its pay type is Advertis. The two buttons are never visible
        // together.
        var activeVasButton = ClassicSpecialItems.UnlockWithVideo.Split(',').Contains(currCarData.MainObjectPrefab.name) && currCarData.PayType == CarData.PriceType.Advertis;
        SeeVideoButton.gameObject.SetActive(activeVasButton);
        BuyButton.gameObject.SetActive(!activeVasButton);
    }

    void SeeVideoButtonClick()
    {
    }

    /// <summary>
    /// Rewrites the pay type and price. A real-money car becomes gems at 4% of the numeric store
    /// price, rounded up: "1,299" gives 1299, then 51.96, then 52 gems. An ad-unlock car becomes
    /// coins at 10000 per required ad, so 3 ads cost 30000. Other pay types are left unchanged.
    /// </summary>
    void ChangePriceForVas(ref CarData carData)
    {
        switch (carData.PayType)
        {
            case CarData.PriceType.Coin:
                break;
            case CarData.PriceType.RealMoney:
                carData.PayType = CarData.PriceType.Gem;
                carData.price = Mathf.CeilToInt(NumberHelper.GetNumbers(ShopPrices.PriceList["Classic"]["CarPack"][carData.MainObjectPrefab.name].Price) * 0.04f);
                break;
            case CarData.PriceType.Advertis:
                carData.PayType = CarData.PriceType.Coin;
                carData.price = carData.numberOfAdsToUnlock * 10000;
                break;
            case CarData.PriceType.Gem:
                break;
            case CarData.PriceType.Cash:
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Button visibility is refreshed each time the menu is enabled.
    /// </summary>
    void OnEnable()
    {
        UpdateButtonsState();
    }

    [System.Serializable]
    public class AdsUnlokableCars
    {
        public Dictionary<string, safeInt> NumberOfWatchedAds = new Dictionary<string, safeInt>();
    }

    public static  class NumberHelper
    {
        public static char[] zeros = {'0', '٠', '۰', '߀', '०', '০', '੦', '૦', '୦', '௦', '౦', '೦', '൦', '෦', '๐', '໐', '༠', '၀', '႐', '០', '᠐', '᥆', '᧐', '᪀',
    '᪐', '᭐', '᮰', '᱀', '᱐', '꘠', '꣐', '꤀', '꧐', '꧰', '꩐', '꯰', '０'};
        /// <summary>
        /// Every character that lies between a zero in the zeros table and that zero plus 9 is
        /// turned into the ASCII digit at the same offset. All other characters are dropped, so
        /// "1,299" gives 1299. An empty result, or one too large for an int, makes TryParse leave
        /// 0.
        /// </summary>
        public static int GetNumbers(string str)
        {
            string retStr = string.Empty;
            for (int i = 0; i < str.Length; i++)
            {
                foreach (char zero in zeros)
                {
                    if (str[i] >= zero && str[i] <= zero + 9)
                    {
                        retStr += (char)(str[i] - zero + '0');
                        break;
                    }
                }
            }
            int ret = 0;
            int.TryParse(retStr, out ret);
            return ret;
        }
    }

}
