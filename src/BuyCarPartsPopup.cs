/*
 * Confirmation popup for buying a car part with coins or gems. Show stores the item index, the
 * name of a userCarData field listing bought items, the price and callbacks, then replays the
 * child tweens. YesButton checks the balance and deducts the price. It then appends the index to
 * that field by reflection, calls the success callback, rebuilds the garage menu and plays a sound
 * chosen by part type. When funds are short, it closes and offers the matching shop tab.
 */
using UnityEngine;

public class BuyCarPartsPopup : MenuControlBase {

    public UILabel titelLabel;
    public UITexture iconTexture;
    public UILabel priceLabel;
    public UISprite priceIcon;
    public Color GemColor;

    [HideInInspector]
    public string targetCollectionName;
    [HideInInspector]
    public int targetIndex;
    /// <summary>
    /// Called with targetIndex after a purchase.
    /// </summary>
    LandScapeCardClickLisener SuccessfulBuyEvent;
    /// <summary>
    /// Receives true when the popup closes without a purchase.
    /// </summary>
    System.Action<bool> OnClose;
    safeFloat Price;
    CarData.PriceType priceType;
    /// <summary>
    /// Cleared in Show and set in YesButton before CloseWindow, so OnClose gets false after a
    /// purchase.
    /// </summary>
    bool isSuccessfulBuy;

    [Header("Sounds")]
    public AudioClip vinylSound;
    public AudioClip rimSound;
    public AudioClip BodyKitSound;
    public AudioClip spoilerSound;
    public AudioClip DefaultSound;
    public AudioClip notEnoughMoneySound;
    public float volume = 1.0f;

    public void YesButton()
    {
        if (priceType == CarData.PriceType.Coin)
        {
            // A short balance closes the popup while isSuccessfulBuy is still false, so OnClose
            // reports no purchase.
            if (ScoreManager.Instance.userTotalClassicCash < Price)
            {
                EzMessageBox b = EzMessageBox.Show(Localization.Get("NOTENOUGHCASH"), Localization.Get("COIN"), EzMessageBox.ButtonsModes.YesNo, "icon-cash");
                b.OnResult = (EzMessageBox.buttons buttonType) =>
                {
                    switch (buttonType)
                    {
                        case EzMessageBox.buttons.yesButton:
                            ShopMenu.Show("Coin");
                            break;
                        case EzMessageBox.buttons.noButton:
                            break;
                        default:
                            break;
                    }
                };
                CloseWindow();
                NGUITools.PlaySound(notEnoughMoneySound, volume * GameSettings.Instance.data.SoundLevel);
                return;
            }
            // With an empty collection name the cash is still taken, but nothing is recorded as
            // bought.
            ScoreManager.Instance.ClassicCashWithdrawing(Price);
            
            if(!string.IsNullOrEmpty(targetCollectionName))
            {
                CarData clickedcar = CarsDataCollection.Instance.CarsData[CarsDataCollection.Instance.userSelectedIndex];
                // The name must match a public string field of userCarData; e.g. "1,3" with
                // targetIndex 5 becomes "1,3,5".
                string bought = (string)clickedcar.userCarData.GetType().GetField(targetCollectionName).GetValue(clickedcar.userCarData);
                clickedcar.userCarData.GetType().GetField(targetCollectionName).SetValue(clickedcar.userCarData, bought + "," + targetIndex);
            }
        }
        else if(priceType == CarData.PriceType.Gem)
        {
            if (UserResource.Instance.GemCount < Price)
            {
                EzMessageBox b = EzMessageBox.Show(Localization.Get("NOTENOUGHDIAMOND"), Localization.Get("GEM"), GemColor, EzMessageBox.ButtonsModes.YesNo, "diamond", null);
                b.OnResult = (EzMessageBox.buttons buttonType) =>
                {
                    switch (buttonType)
                    {
                        case EzMessageBox.buttons.yesButton:
                            ShopMenu.Show("Gem");
                            break;
                        case EzMessageBox.buttons.noButton:
                            break;
                        default:
                            break;
                    }
                };
                CloseWindow();
                NGUITools.PlaySound(notEnoughMoneySound, volume * GameSettings.Instance.data.SoundLevel);
                return;
            }
            // The gem balance is an integer, so the price is cast before subtracting.
            UserResource.Instance.GemCount -= (int)Price;

            if (!string.IsNullOrEmpty(targetCollectionName))
            {
                CarData clickedcar = CarsDataCollection.Instance.CarsData[CarsDataCollection.Instance.userSelectedIndex];
                string bought = (string)clickedcar.userCarData.GetType().GetField(targetCollectionName).GetValue(clickedcar.userCarData);
                clickedcar.userCarData.GetType().GetField(targetCollectionName).SetValue(clickedcar.userCarData, bought + "," + targetIndex);
                // Analytics is logged only on this gem path with a collection name.
                AnalyticsIntegration.Instance.LogInGameBuy(GetPartFullName(), GetPartType(), Price, "Gem", GameManager.Instance.UserName);
            }
        }

        isSuccessfulBuy = true;
        if(SuccessfulBuyEvent != null)
        {
            SuccessfulBuyEvent(targetIndex);
        }
        // Needs a ClassicGarageMenu in the scene; every button list is rebuilt so the new purchase
        // shows.
        ClassicGarageMenu menu = FindObjectOfType<ClassicGarageMenu>();
        menu.CreateColorButtons();
        menu.CreateBodyKitButtons();
        menu.CreateSpoilerButtons();
        menu.CreateRimsButtons();
        menu.CreateItemsCard();
        menu.UpdateUI();
        CloseWindow();
        PlaySound();
    }

    /// <summary>
    /// Unknown or empty collection names fall back to DefaultSound.
    /// </summary>
    void PlaySound()
    {
        switch (targetCollectionName)
        {
            case "BoughtVinlys":
                NGUITools.PlaySound(vinylSound, volume * GameSettings.Instance.data.SoundLevel);
                break;
            case "BoughtSpoilers":
                NGUITools.PlaySound(spoilerSound, volume * GameSettings.Instance.data.SoundLevel);
                break;
            case "BoughtBodyKit":
                NGUITools.PlaySound(BodyKitSound, volume * GameSettings.Instance.data.SoundLevel);
                break;
            case "BoughtRims":
                NGUITools.PlaySound(rimSound, volume * GameSettings.Instance.data.SoundLevel);
                break;
            default:
                NGUITools.PlaySound(DefaultSound, volume * GameSettings.Instance.data.SoundLevel);
                break;
        }
    }

    /// <summary>
    /// Returns an empty string for names outside the four part fields.
    /// </summary>
    string GetPartType()
    {
        string t = string.Empty;
        switch (targetCollectionName)
        {
            case "BoughtVinlys":
                t = "Vinly";
                break;
            case "BoughtSpoilers":
                t = "Spoiler";
                break;
            case "BoughtBodyKit":
                t = "BodyKit";
                break;
            case "BoughtRims":
                t = "Rim";
                break;
        }
        return t;
    }
    string GetPartFullName()
    {
        string t = GetPartType();
        CarData clickedcar = CarsDataCollection.Instance.CarsData[CarsDataCollection.Instance.userSelectedIndex];
        // Yields e.g. "Brand Model - Rim 3" for analytics.
        return (clickedcar.CarBrandName + " " + clickedcar.CarModelName + " - " + t + " " + targetIndex);

    }

    public void CloseWindow()
    {
        // Acts only while the popup has focus, so the callback is not raised when it is not
        // focused.
        if (IsFoucused)
        {
            if (OnClose != null)
            {
                OnClose(!isSuccessfulBuy);
            }
            Close(false);
        }
    }


    public void Show(int itemIndex, string itemCollectionName, float price, LandScapeCardClickLisener SuccessfulMethod = null, System.Action<bool> OnClose = null, CarData.PriceType pType = CarData.PriceType.Coin)
    {
        isSuccessfulBuy = false;
        Price = price;
        priceType = pType;
        // "#,0" groups thousands, e.g. 2500 shows "2,500".
        priceLabel.text = price.ToString("#,0");
        SuccessfulBuyEvent = SuccessfulMethod;
        if(priceType == CarData.PriceType.Gem)
        {
            priceIcon.spriteName = "diamond";
        }
        else if(priceType == CarData.PriceType.Coin)
        {
            priceIcon.spriteName = "icon-cash";
        }
        targetIndex = itemIndex;
        targetCollectionName = itemCollectionName;
        this.OnClose = OnClose;
        gameObject.SetActive(true);
        UITweener[] tween = gameObject.GetComponentsInChildren<UITweener>();
        foreach (UITweener tw in tween)
        {
            // Resetting each tween to its start makes every opening animate from scratch.
            tw.tweenFactor = 0;
            tw.PlayForward();
        }
        Show(false);
    }
	
}
