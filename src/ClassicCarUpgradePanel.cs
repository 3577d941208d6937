/*
 * Confirms or cancels one stat upgrade for the car selected in the classic garage. Show is called
 * first with the upgrade type and price. It stores both in fields, fills the title, icon, price
 * label and three progress bars from the garage menu's bars, then opens the panel. YesButton reads
 * those same fields later. If classic cash falls short it closes and offers the shop; otherwise it
 * charges the cash, raises the matching level on the car's user data, plays that stat's sound,
 * logs the purchase, refreshes the garage menu and closes.
 */
using UnityEngine;

public class ClassicCarUpgradePanel : MenuControlBase
{
    public UILabel titleLabel;
    public UISprite iconSprite;
    public UILabel priceLabel;

    public UIProgressBar currentProgress, upgradeProgress, maxUpgradeProgress;

    [Header("Sounds")]
    public AudioClip SpeedSound;
    public AudioClip AcclerationSound;
    public AudioClip BrakeSound;
    public AudioClip HandlingSound;
    public AudioClip NitroSound;

    public float volume = 1;

    /// <summary>
    /// Price of the pending upgrade. Show stores it, and YesButton reads it for the cash check and
    /// the analytics entry.
    /// </summary>
    private safeFloat price;

    /// <summary>
    /// Stat chosen in Show. YesButton switches on it to pick which level to raise and which clip to
    /// play.
    /// </summary>
    UpgardeType currentType;

    public void YesButton()
    {
        // The test is strictly less than, so a balance exactly equal to the price is enough to
        // buy.
        if (ScoreManager.Instance.userTotalClassicCash < (float)price)
        {
            // The panel closes before the message box opens, so neither answer returns to this
            // panel.
            Close();

            EzMessageBox box = EzMessageBox.Show(Localization.Get("NOTENOUGHCASH"), Localization.Get("CASH"),
               EzMessageBox.ButtonsModes.YesNo, "icon-cash");

            // Yes opens the shop on its coin page; No only dismisses the box.
            box.OnResult = delegate (EzMessageBox.buttons buttonType)
            {
                switch (buttonType)
                {
                    case EzMessageBox.buttons.yesButton:
                        ShopMenu.Show("Coin");
                        break;
                    case EzMessageBox.buttons.noButton:
                        break;
                }
            };
        }
        else
        {
            var genralCarData = CarsDataCollection.Instance.CarsData[CarsDataCollection.Instance.userSelectedIndex];
            var carData = genralCarData.userCarData;
            // The amount withdrawn is parsed back from the label text that Show filled with
            // price.ToString().
            ScoreManager.Instance.ClassicCashWithdrawing(float.Parse(priceLabel.text));

            // Holds the level reached after the increment, so a brake level going from 2 to 3 is
            // logged as "Level 3".
            int upgardeLevel = 0;

            switch (currentType)
            {
                case UpgardeType.topSpeed:
                    carData.CurrentTopSpeedLevel++;
                    upgardeLevel = carData.CurrentTopSpeedLevel;
                    PlaySound(SpeedSound);
                    break;
                case UpgardeType.Acceleration:
                    carData.CurrentAccelerationLevel++;
                    upgardeLevel = carData.CurrentAccelerationLevel;
                    PlaySound(AcclerationSound);
                    break;
                case UpgardeType.brake:
                    carData.CurrentBrakingLevel++;
                    upgardeLevel = carData.CurrentBrakingLevel;
                    PlaySound(BrakeSound);
                    break;
                case UpgardeType.handling:
                    carData.CurrentHandlingLevel++;
                    upgardeLevel = carData.CurrentHandlingLevel;
                    PlaySound(HandlingSound);
                    break;
                case UpgardeType.nitro:
                    carData.CurrntNitroLevel++;
                    upgardeLevel = carData.CurrntNitroLevel;
                    PlaySound(NitroSound);
                    break;
                default:
                    break;
            }

            // Item id and item name are the same string, built from brand, model, stat and new
            // level.
            AnalyticsIntegration.Instance.LogInGameBuy(
                genralCarData.CarBrandName + " " + genralCarData.CarModelName + " - " + currentType.ToString() + " Level " + upgardeLevel,
                genralCarData.CarBrandName + " " + genralCarData.CarModelName + " - " + currentType.ToString() + " Level " + upgardeLevel,
                (float)price, genralCarData.PayType.ToString(), GameManager.Instance.UserName);

            // The garage menu is found in the scene and told to update its UI after the level has
            // changed.
            FindObjectOfType<ClassicGarageMenu>().UpdateUI();
            Close();
        }
    }

    public void NoButton()
    {
        Close();
    }

    /// <summary>
    /// Must run before YesButton, because it sets the price and type that YesButton uses. The final
    /// Show() call opens the panel only after every widget is filled.
    /// </summary>
    public void Show(UpgardeType type, float price)
    {
        this.price = price;
        priceLabel.text = price.ToString();

        currentType = type;

        var garage = FindObjectOfType<ClassicGarageMenu>();

        var currentCar = CarsDataCollection.Instance.CarsData[CarsDataCollection.Instance.userSelectedIndex];

        switch (type)
        {
            case UpgardeType.topSpeed:
                iconSprite.spriteName = "icon-turbo";
                SetLocalizationKey("TOPSPEED");
                currentProgress.value = garage.CurrentTopSpeedProgress.value;
                maxUpgradeProgress.value = garage.MaxTopSpeedProgress.value;
                // Each case copies the garage's current and maximum bars, then puts the upgrade
                // bar part way between them at (level + 1) / max level. The float cast keeps the
                // division from truncating. Example: current bar 0.4, max bar 1.0, level 2 of 5
                // gives t = 0.6 and an upgrade bar of 0.76. Mathf.Lerp clamps t to 0–1.
                upgradeProgress.value = Mathf.Lerp(currentProgress.value, maxUpgradeProgress.value, ((int)currentCar.userCarData.CurrentTopSpeedLevel + 1) /
                    (float)currentCar.MaxTopSpeedLevel);
                break;
            case UpgardeType.Acceleration:
                iconSprite.spriteName = "icon-gearbox";
                SetLocalizationKey("ACCELERATOR");
                currentProgress.value = garage.CurrentAccelerationProgress.value;
                maxUpgradeProgress.value = garage.MaxAccelerationProgress.value;
                upgradeProgress.value = Mathf.Lerp(currentProgress.value, maxUpgradeProgress.value, ((int)currentCar.userCarData.CurrentAccelerationLevel + 1) /
                    (float)currentCar.MaxAccelerationLevel);
                break;
            case UpgardeType.brake:
                iconSprite.spriteName = "icon-brake";
                SetLocalizationKey("BRAKE");
                currentProgress.value = garage.CurrentBrakeProgress.value;
                maxUpgradeProgress.value = garage.MaxBrakeProgress.value;
                upgradeProgress.value = Mathf.Lerp(currentProgress.value, maxUpgradeProgress.value, ((int)currentCar.userCarData.CurrentBrakingLevel + 1) /
                    (float)currentCar.MaxBrakingLevel);
                break;
            case UpgardeType.handling:
                iconSprite.spriteName = "icon-handling";
                SetLocalizationKey("HANDLING");
                currentProgress.value = garage.CurrentHandlingProgress.value;
                maxUpgradeProgress.value = garage.MaxHandlingProgress.value;
                upgradeProgress.value = Mathf.Lerp(currentProgress.value, maxUpgradeProgress.value, ((int)currentCar.userCarData.CurrentHandlingLevel + 1) /
                    (float)currentCar.maxHandlingLevel);
                break;
            case UpgardeType.nitro:
                iconSprite.spriteName = "icon-n2o";
                SetLocalizationKey("NITROPOWER");
                currentProgress.value = garage.CurrentNitroProgress.value;
                maxUpgradeProgress.value = garage.MaxNitroProgress.value;
                upgradeProgress.value = Mathf.Lerp(currentProgress.value, maxUpgradeProgress.value, ((int)currentCar.userCarData.CurrntNitroLevel + 1) /
                    (float)currentCar.MaxNitroLevel);
                break;
            // An unknown type leaves the widgets as the previous Show left them.
            default:
                break;
        }

        Show();
    }

    /// <summary>
    /// Sets the key on the title label's UILocalize component, so the title text comes from
    /// localization rather than being set directly.
    /// </summary>
    void SetLocalizationKey(string key)
    {
        var loc = titleLabel.GetComponent<UILocalize>();
        loc.key = key;
    }

    void PlaySound(AudioClip clip)
    {
        // Plays at the panel's own volume scaled by the sound level in game settings.
        NGUITools.PlaySound(clip, volume * GameSettings.Instance.data.SoundLevel);
    }
}
