/*
 * Shows one classic upgrade for the currently selected car and starts buying it on click. UpdateUI
 * reads the car's owned flag and price by reflection, using the enum value's name as the field
 * name, then sets the icon, localized title and price. OnClick relies on the Price and bought icon
 * that UpdateUI set, so UpdateUI must run first. OnClick opens the garage menu's buy panel priced
 * in gems, passing the item index and the menu's SetClassicItemToCUrrentCar as the callback.
 */
using UnityEngine;

public class ClassicItemCard : MonoBehaviour {
    /// <summary>
    /// Each value's name must match a bool field on CarClassicItems and, with "Price" appended, a
    /// field on CarData; for example x2Brake reads x2Brake and x2BrakePrice.
    /// </summary>
    public enum Type { FullNitroVolume, x2NitroPower,x2NitroVolume,x2Brake }
    public UISprite Icon;
    public UILabel Title;
    public UILabel PriceLabel;
    public UISprite PriceIcon;
    public UISprite BoughtIcon;
    public Type myType;

    [HideInInspector]
    public ClassicGarageMenu Menu;

    public System.Action SuccessfulBuy;
	safeFloat Price;
    void OnClick()
    {
        
        if (GameManager.Instance.IsCarUpgradeAvailable)
        {
            // The enabled bought icon is the owned flag, so clicks on owned items do nothing.
            if (!BoughtIcon.enabled)
            {
                Menu.BuyCarPartsPanel.titelLabel.text = Title.text; 
                Menu.BuyCarPartsPanel.Show(
                    (int)myType, 
                    null, 
                    (float)Price, 
                    Menu.SetClassicItemToCUrrentCar, 
                    null, 
                    CarData.PriceType.Gem);
            }
        }
        else
        {
            EzMessageBox.Show(Localization.Get("CLASSIC_ITEM_NOT_AVAILABLE"));
        }
    }
    public void UpdateUI() {
        CarData CurrentCar = CarsDataCollection.Instance.CarsData[CarsDataCollection.Instance.userSelectedIndex];
        CarClassicItems Items=CurrentCar.userCarData.ClassicItems;
        BoughtIcon.enabled = (bool)Items.GetType().GetField(myType.ToString()).GetValue(Items);
       Price = (safeFloat)CurrentCar.GetType().GetField(myType.ToString()+"Price").GetValue(CurrentCar);

		PriceLabel.text = Price.ToString("#,0");
        switch (myType) {
            case Type.FullNitroVolume:
			Icon.spriteName = "nitro-full";
			Title.text = Localization.Get ("NITROSTARTER");
				
                break;
            case Type.x2NitroPower:
			Icon.spriteName = "nitro-2x-power";
				Title.text = Localization.Get ("BOOST");
                break;
            case Type.x2NitroVolume:
			Icon.spriteName = "nitro-extra";
				Title.text = Localization.Get ("EXTRANITRO");
                break;
            case Type.x2Brake:
			Icon.spriteName = "icon-brake";
				Title.text = Localization.Get ("BRAKEBOOSTER");
                break;
            default:
                break;
        }
    }
}
