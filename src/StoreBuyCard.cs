/*
 * A shop card for one store item. It fills its price labels from ShopPrices by StoreID, listens
 * for payments while it exists, and starts a purchase on click unless the card is deactivated.
 */
using UnityEngine;

public class StoreBuyCard : GlobalBuyCard, IPaymentListener
{
	public GameObject DiscountObj;
	public UILabel DiscountPercent;
	public UILabel OriginalPrice;

	[Header("StoreID")]

    public string StoreID;
    private static int lastClickedItem;

    string GetStoreId(){
        return StoreID;
	}



	protected override void UpdateUI ()
	{
		ShopPrices.ItemPrices itemPrices = ShopPrices.GetItemPriceBySoomlaItemID(GetStoreId());

		if (CountLabel != null) {
			CountLabel.text = count.ToString ();
		}

		// With no price entry, the card falls back to the inherited Price value and hides the
		// discount badge.
		if (itemPrices == null) {
			Debug.LogError("Did not found with storeId:" + GetStoreId());
			DiscountObj.SetActive (false);
			PriceLabel.text = Price.ToString ();
		} else {
			// With a discount of 20, for example, the badge reads "20%", the main label shows the
			// discounted price and OriginalPrice shows the full price.
			if (itemPrices.Discount > 0) {
				if (DiscountObj != null) {
					DiscountObj.SetActive (true);
				} else {
					Debug.LogError("DiscountObj is null for " + gameObject.name);
				}
				DiscountPercent.text = itemPrices.Discount + "%";
				PriceLabel.text = itemPrices.PriceAfterDiscount;
				OriginalPrice.text = itemPrices.Price;
			} else {
				if (DiscountObj != null) {
					DiscountObj.SetActive (false);
				} else {
					Debug.LogError("DiscountObj is null for " + gameObject.name);
				}
				PriceLabel.text = itemPrices.Price;
			}
		}
	}

    void Awake(){
        PaymentHelper.RegisterPaymentListener(this);
    }
    void OnDestroy(){
        PaymentHelper.UnregisterPaymentListener(this);
    }

    void OnClick(){
		if (deactive) {
			return;
		}
        // This static field records which card started the latest purchase.
        lastClickedItem = GetInstanceID();
		PaymentHelper.BuyItem(GetStoreId());
    }

    public string[] GetHandledIds()
    {
        return null;
    }
}
