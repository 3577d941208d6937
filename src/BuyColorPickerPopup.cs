/*
 * Popup for unlocking the colour palette of the selected car with gems. Show caches that car and
 * displays its price. OnBuyButton closes the popup, then either offers the gem shop when the
 * balance is short or completes the purchase. A purchase deducts the gems, marks the palette
 * bought, refreshes the garage menu, opens the colour picker and logs analytics.
 */
using UnityEngine;

public class BuyColorPickerPopup : MenuControlBase {

    public UILabel priceLabel;
    public Color GemColor;

    CarData currentCar;
	
    public void Show()
    {
        // OnBuyButton uses this cached car, so Show must run first.
        currentCar = CarsDataCollection.Instance.CarsData[CarsDataCollection.Instance.userSelectedIndex];
        priceLabel.text = currentCar.colorPalletePrice.ToString("#,0");
        Show(false);
    }

    public void OnBuyButton()
    {
        if (UserResource.Instance.GemCount < (int)currentCar.colorPalletePrice)
        {
            Close(false);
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
            return;
        }
        Close(false);
        UserResource.Instance.GemCount -= (int)currentCar.colorPalletePrice;
        currentCar.userCarData.ColorPalleteBought = true;
        // A ClassicGarageMenu must exist in the scene for the refresh and the picker to open.
        ClassicGarageMenu menu = FindObjectOfType<ClassicGarageMenu>();
        menu.UpdateUI();
        menu.ShowColorPicker();

        AnalyticsIntegration.Instance.LogInGameBuy(currentCar.CarBrandName + " " + currentCar.CarModelName, currentCar.CarBrandName + " " + currentCar.CarModelName, (int)currentCar.colorPalletePrice, "Gem", GameManager.Instance.UserName);

    }
}
