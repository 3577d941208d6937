/*
 * One upgrade card for the selected car's stat named by type. On enable, while car upgrades are
 * available, UpdateInfo colors the level sprites, shows the next upgrade price or hides it at the
 * maximum, and enables the collider only for a bought car. A click then opens the garage upgrade
 * panel with the price read back from the label, or shows a not-available message.
 */
using UnityEngine;

public class UpgradeCardLogics : MonoBehaviour
{
    public UpgardeType type;
    public UISprite[] levelSprites; // the order is the order of levels in the card's design!
    public UILabel PriceLabel;

    /// <summary>
    /// UpdateInfo clears this when the stat is at its maximum, and then OnClick does nothing while
    /// upgrades are available.
    /// </summary>
    private bool isUpgradeable = true;

    public void OnClick ()
    {
		if (GameManager.Instance.IsCarUpgradeAvailable) {
			if (isUpgradeable) {
				// The price comes from parsing PriceLabel's text, which UpdatePrice writes in the
				// current culture's float format.
				FindObjectOfType<ClassicGarageMenu> ().CarUpgradePanel.Show (type, float.Parse (PriceLabel.text));
			}
		} else {
			EzMessageBox.Show(Localization.Get("UPGRADE_NOT_AVAILABLE"));
		}
    }

    public void UpdateInfo (CarData data, UserCarData userData)
    {
		// Only the hide happens here; a stat below its maximum still calls UpdatePrice, which
		// shows the label again.
		if (!GameManager.Instance.IsCarUpgradeAvailable) {
			PriceLabel.gameObject.SetActive (false);
		}
        isUpgradeable = true;
        switch (type)
        {
            case UpgardeType.topSpeed:
                SetLevelSpriteColor((int)userData.CurrentTopSpeedLevel);
                // A stat at level 0 is always priced, even when its maximum is 0; otherwise it is
                // priced only below the maximum. Every case in this switch follows the same rule
                // for its own stat.
                if ((int)userData.CurrentTopSpeedLevel == 0 || (int)userData.CurrentTopSpeedLevel < data.MaxTopSpeedLevel)
                    UpdatePrice(data.TopSpeedBasePrice, data.TopSpeedUpgradeMultiplierPrice, (int)userData.CurrentTopSpeedLevel);
                else
                {
                    isUpgradeable = false;
                    PriceLabel.gameObject.SetActive(false);
                }
                break;

            case UpgardeType.Acceleration:
                SetLevelSpriteColor((int)userData.CurrentAccelerationLevel);
                if ((int)userData.CurrentAccelerationLevel == 0 || (int)userData.CurrentAccelerationLevel < data.MaxAccelerationLevel)
                    UpdatePrice(data.AccelerationBasePrice, data.AccelerationUpgradeMultiplierPrice, (int)userData.CurrentAccelerationLevel);
                else
                {
                    isUpgradeable = false; 
                    PriceLabel.gameObject.SetActive(false);
                }
                break;

            case UpgardeType.brake:
                SetLevelSpriteColor((int)userData.CurrentBrakingLevel);
                if ((int)userData.CurrentBrakingLevel == 0 || (int)userData.CurrentBrakingLevel < data.MaxBrakingLevel)
                    UpdatePrice(data.BrakeBasePrice, data.BrakeUpgradeMultiplierPrice, (int)userData.CurrentBrakingLevel );
                else
                {
                    isUpgradeable = false;
                    PriceLabel.gameObject.SetActive(false);
                }
                break;

            case UpgardeType.handling:
                SetLevelSpriteColor((int)userData.CurrentHandlingLevel);
                if ((int)userData.CurrentHandlingLevel == 0 || (int)userData.CurrentHandlingLevel < data.maxHandlingLevel)
                    UpdatePrice(data.HandlingBasePrice, data.HandlingUpgradeMultiplierPrice, (int)userData.CurrentHandlingLevel);
                else
                {
                    isUpgradeable = false;
                    PriceLabel.gameObject.SetActive(false);
                }
                break;

            case UpgardeType.nitro:
                SetLevelSpriteColor((int)userData.CurrntNitroLevel);
                if ((int)userData.CurrntNitroLevel == 0 || (int)userData.CurrntNitroLevel < data.MaxNitroLevel)
                    UpdatePrice(data.NitroBasePrice, data.NitroUpgradeMultiplierPrice, (int)userData.CurrntNitroLevel);
                else
                {
                    isUpgradeable = false;
                    PriceLabel.gameObject.SetActive(false);
                }
               
                break;

            default:
                break;
        }
        

        // A car that has not been bought gets a disabled collider, so the card cannot be clicked.
        GetComponent<Collider>().enabled = userData.IsBought;
    }

    void SetLevelSpriteColor(int level)
    {
        for (int i = 0; i < levelSprites.Length; i++) {
            // The first level sprites take the packed color and the rest turn gray, so level 2 on
            // five sprites colors sprites 0 and 1.
            if (i + 1 <= level)
                levelSprites[i].color = MathHelper.IntToColor32(0xf38100ff);
            else
                levelSprites[i].color = Color.gray;
        }
    }

    void UpdatePrice(float basePrice, float multiplier, int level)
    {
        PriceLabel.gameObject.SetActive(true);
        // Each level adds basePrice times multiplier, giving basePrice × (1 + multiplier × level);
        // a base of 100, a multiplier of 0.5 and level 2 give 200.
        float price = basePrice;
        for (int i = 0; i < level; i++)
        {
            price += basePrice * multiplier;
        }

        PriceLabel.text = price.ToString();
    }

    void OnEnable()
    {
		if (GameManager.Instance.IsCarUpgradeAvailable) {
			CarData selectedCar = CarsDataCollection.Instance.CarsData [CarsDataCollection.Instance.userSelectedIndex];
			UpdateInfo (selectedCar, selectedCar.userCarData);
		}
    }
}
