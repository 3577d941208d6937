/*
 * Displays one reward entry. Init with an item type shows the icon and tint from ItemMaster plus a
 * count. Init with no item hides the entry and its parts.
 */
using UnityEngine;

public class AwardItem : MonoBehaviour {
    public UISprite IconSprite;
    public UILabel CountLabel;
    public string CountSymbol;
    public string ZeroSymbol = "0";

    public void Init()
    {
        SetActive(false);
    }

    public void Init(ItemMaster.ItemType itemType, int count)
    {
        SetActive(true);
        IconSprite.spriteName = ItemMaster.GetIcon(itemType);
        IconSprite.color = ItemMaster.GetColor(itemType);
        UpdateUI(count);
    }

    public void UpdateUI(int count)
    {
        // Zero shows ZeroSymbol; otherwise "0,0" groups thousands, e.g. 1500 gives "1,500" and 5
        // gives "05", after CountSymbol.
        CountLabel.text = CountSymbol + (count == 0 ? ZeroSymbol : count.ToString("0,0"));
    }

    void SetActive(bool active)
    {
        gameObject.SetActive(active);
        IconSprite.gameObject.SetActive(active);
        CountLabel.gameObject.SetActive(active);
    }
}
