/*
 * Confirmation popup for buying the car currently selected in the car collection. Show caches that
 * car and fills in its logo and price. BuyButton then either spends coins or gems locally or
 * starts a store purchase for a real-money car. While the component is enabled it is registered
 * with PaymentHelper as a payment listener, and GetHandledIds reports the cached car's store ID.
 * currentCar is assigned only in Show, so BuyButton and GetHandledIds depend on Show having run
 * first.
 */
using UnityEngine;
using DaikonForge.InApp;

public  class BuyNewCarPopup : MenuControlBase, IPaymentListener
{
    public UITexture carLogo;

    public UILabel priceLabel;
    public UISprite priceSign;

    public Color GemColor;

    /// <summary>
    /// The selected car captured by Show. Every later call reads this cached entry instead of
    /// reading the selection again.
    /// </summary>
    private CarData currentCar;

    public void Show()
    {
        currentCar = CarsDataCollection.Instance.CarsData[CarsDataCollection.Instance.userSelectedIndex];

        // The logo texture is set only for the International region; any other region clears it.
        if (CarsDataCollection.Region == ZenvoTor.Region.International)
        {
            carLogo.mainTexture = currentCar.CarLogo;
        }
        else
        {
            carLogo.mainTexture = null;
        }
        // Coin and gem prices use group separators, so 25000 is shown as "25,000" with the current
        // culture's separator.
        if (currentCar.PayType == CarData.PriceType.Coin)
        {
            priceSign.spriteName = "icon-cash";
            priceSign.enabled = true;
            priceLabel.text = currentCar.price.ToString("#,0");
        }
        else if (currentCar.PayType == CarData.PriceType.Gem)
        {
            priceSign.spriteName = "diamond";
            priceSign.enabled = true;
            priceLabel.text = currentCar.price.ToString("#,0");
        }
        else if (currentCar.PayType == CarData.PriceType.RealMoney)
        {
            priceSign.enabled = false;
            priceSign.spriteName = string.Empty;
            priceLabel.text = ShopPrices.PriceList["Classic"]["CarPack"][currentCar.MainObjectPrefab.name].PriceAfterDiscount;
        }
        else
        {
            Debug.LogErrorFormat("{0} PayType is not Supported", currentCar.PayType.ToString());
        }

        Show(false);
    }

    /// <summary>
    /// Coin and gem cars are paid from in-game balances and real-money cars go through the store.
    /// Any other pay type does nothing.
    /// </summary>
    public void BuyButton()
    {
        if (currentCar.PayType == CarData.PriceType.Coin
            || currentCar.PayType == CarData.PriceType.Gem)
        {
            BuyWithGameMoney();
        }
        else if (currentCar.PayType == CarData.PriceType.RealMoney)
        {
            BuyWithRealMoney();
        }
    }

    /// <summary>
    /// Each branch closes the popup first. If the balance is too low, it opens a Yes/No box whose
    /// Yes opens the shop on the matching tab. Otherwise it deducts the price, marks the car
    /// bought, refreshes the garage screen and logs the purchase.
    /// </summary>
    void BuyWithGameMoney()
    {
        if (currentCar.PayType == CarData.PriceType.Coin)
        {
            // A balance equal to the price is enough: 25000 cash buys a 25000 car.
            if (ScoreManager.Instance.userTotalClassicCash < currentCar.price)
            {
                Close(false);
                var msg = EzMessageBox.Show(Localization.Get("NOTENOUGHCASH"), Localization.Get("CASH"), EzMessageBox.ButtonsModes.YesNo, "icon-cash", (Texture2D)null, (Texture2D)null, string.Empty);
                msg.OnResult = delegate(EzMessageBox.buttons buttonType)
                {
                    switch (buttonType)
                    {
                        case EzMessageBox.buttons.yesButton:
                            ShopMenu.Show("Coin", null);
                            break;
                        case EzMessageBox.buttons.noButton:
                            break;
                        default:
                            break;
                    }
                };
            }
            else
            {
                Close(false);
                // The cash is withdrawn and the car flagged as bought before the garage is
                // refreshed, so its UpdateUI sees the new ownership.
                ScoreManager.Instance.ClassicCashWithdrawing(currentCar.price);
                currentCar.userCarData.IsBought = true;
                FindObjectOfType<ClassicGarageMenu>().UpdateUI();
                AnalyticsIntegration.Instance.LogInGameBuy(currentCar.CarBrandName + " " + currentCar.CarModelName,
                    currentCar.CarBrandName + " " + currentCar.CarModelName, currentCar.price, "Coin", GameManager.Instance.UserName);
            }
        }
        else if (currentCar.PayType == CarData.PriceType.Gem)
        {
            if (UserResource.Instance.GemCount < currentCar.price)
            {
                Close(false);
                var msg = EzMessageBox.Show(Localization.Get("NOTENOUGHDIAMOND"), Localization.Get("GEM"), GemColor, EzMessageBox.ButtonsModes.YesNo, "diamond", (Texture2D)null);
                msg.OnResult = delegate(EzMessageBox.buttons buttonType)
                {
                    switch (buttonType)
                    {
                        case EzMessageBox.buttons.yesButton:
                            ShopMenu.Show("Gem", null);
                            break;
                        case EzMessageBox.buttons.noButton:
                            break;
                        default:
                            break;
                    }
                };
            }
            else
            {
                Close(false);
                // GemCount is an int, so the price is cast. The check above guarantees at least
                // this many gems.
                UserResource.Instance.GemCount = UserResource.Instance.GemCount - (int)currentCar.price;
                currentCar.userCarData.IsBought = true;
                FindObjectOfType<ClassicGarageMenu>().UpdateUI();

                AnalyticsIntegration.Instance.LogInGameBuy(currentCar.CarBrandName + " " + currentCar.CarModelName,
                    currentCar.CarBrandName + " " + currentCar.CarModelName, currentCar.price, "Gem", GameManager.Instance.UserName);
            }
        }
    }

    void BuyWithRealMoney()
    {
        // Starts a store purchase for the car's StoreID.
        PaymentHelper.BuyItem(currentCar.StoreID);
    }

    /// <summary>
    /// Registration follows enable and disable, so the popup is a listener only while its object is
    /// active.
    /// </summary>
    void OnEnable()
    {
        PaymentHelper.RegisterPaymentListener(this);
    }
    void OnDisable()
    {
        PaymentHelper.UnregisterPaymentListener(this);
    }
    /// <summary>
    /// Returns the cached car's StoreID for a real-money car, and null for any other pay type.
    /// </summary>
    public string[] GetHandledIds()
    {
        if (currentCar.PayType == CarData.PriceType.RealMoney)
        {
            return new string[] { currentCar.StoreID };
        }
        return null;
    }
}
