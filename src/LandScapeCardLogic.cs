using UnityEngine;

/// <summary>
/// Garage card for one car part (vinyl, body kit, spoiler, rims). An owned part is fitted on
/// click; one not yet bought opens the buy pop-up with its price, and fitting follows a purchase.
/// </summary>
public class LandScapeCardLogic : MonoBehaviour
{
    public UITexture mainTexture;
    public UILabel PriceLabel;

    [HideInInspector]
    public ClassicGarageMenu Menu;
    [HideInInspector]
    public ClassicGarageMenu.UpgradeTabs type;
    [HideInInspector]
    public int myIndex;
    [HideInInspector]
    public float Price;
    /// <summary>
    /// Name of the UserCarData field listing the bought indices of this kind of part.
    /// </summary>
    [HideInInspector]
    public string ItemCollectionName;
    [HideInInspector]
    public string Titel;
    [HideInInspector]
    public AudioClip ownedClickSound;

    public LandScapeCardClickLisener ClickLisener;

    bool purchased;

    public void SetPurchased(bool purchased)
    {
        this.purchased = purchased;
        PriceLabel.gameObject.SetActive(!purchased);
    }

    void OnClick()
    {
        if (purchased)
        {
            if (ownedClickSound != null)
                NGUITools.PlaySound(ownedClickSound, GameSettings.Instance.data.SoundLevel);
            if (ClickLisener != null)
                ClickLisener(myIndex);
            return;
        }
        // The pop-up records the purchase in ItemCollectionName and then calls ClickLisener.
        Menu.BuyCarPartsPanel.titelLabel.text = Titel;
        Menu.BuyCarPartsPanel.iconTexture.mainTexture = mainTexture.mainTexture;
        Menu.BuyCarPartsPanel.Show(myIndex, ItemCollectionName, Price, ClickLisener);
    }
}
