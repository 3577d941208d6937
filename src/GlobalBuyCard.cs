/*
 * A shop card that trades Price gems for count units of typeOfItem. The price label turns red
 * whenever the gem balance is below Price, and it is refreshed on every OnGemUpdated event while
 * the card is active. A tap with enough gems deducts them, grants the item, plays the shop
 * particle effect and logs the purchase. Without enough gems, a yes/no box offers to open the gem
 * shop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Object = UnityEngine.Object;

public class GlobalBuyCard : MonoBehaviour
{
    public UILabel PriceLabel;
    public UILabel CountLabel;
    public safeInt Price;
    public ItemMaster.ItemType typeOfItem;
    public safeInt count = 10;

    protected bool deactive;
    /// <summary>
    /// Unity calls OnEnable before the first Start, so OnEnable does nothing until Start has made
    /// the first subscription; this keeps the handler from being added twice.
    /// </summary>
    private bool started;

	void Start ()
	{
        UpdateUI();
        UserResource.Instance.OnGemUpdated += UpdateUI;
        started = true;
	}

    void OnEnable()
    {
        if (!started)
            return;
        UpdateUI();
        UserResource.Instance.OnGemUpdated += UpdateUI;
    }

    void OnDisable()
    {
        UserResource.Instance.OnGemUpdated -= UpdateUI;
    }

    /// <summary>
    /// Removing a handler that is not subscribed leaves a C# event unchanged, so unsubscribing in
    /// both OnDisable and OnDestroy does no harm.
    /// </summary>
    void OnDestroy()
    {
        UserResource.Instance.OnGemUpdated -= UpdateUI;
    }

    protected virtual void UpdateUI()
    {
        PriceLabel.text = Price.ToString();
        if (UserResource.Instance.GemCount >= Price)
        {
            PriceLabel.color = Color.white;
        }
        else
        {
            PriceLabel.color = Color.red;
        }

        if (CountLabel != null)
        {
            CountLabel.text = count.ToString("#,0");
        }
    }

    public void Deactivate()
    {
        deactive = true;
        GetComponent<UIWidget>().alpha = 0.4f;
    }

	void OnClick()
	{
        if (deactive)
            return;

		if (UserResource.Instance.GemCount >= Price)
		{
			
			UserResource.Instance.GemCount -= Price;

            ItemMaster.GiveItem(typeOfItem, count);
			ShopMenu.ShowParticleEffect(transform.position);

		    AnalyticsIntegration.Instance.LogInGameBuy(typeOfItem.ToString(), typeOfItem.ToString(), Price, "Gem", GameManager.Instance.UserName);
		}
		else
		{
            string message = string.Empty;
		    // Only cash and coin have an error text; any other item type shows the box with an
		    // empty message.
		    if (typeOfItem == ItemMaster.ItemType.Cash)
		    {
		        message = Localization.Get("GemToCashError");
            }
            else if (typeOfItem == ItemMaster.ItemType.Coin)
		    {
		        message = Localization.Get("GemToCoinError");
		    }

		    var popup = EzMessageBox.Show(message, Localization.Get("GemExchangeTitle"), ShopMenu.GemColor, EzMessageBox.ButtonsModes.YesNo, "diamond");

		    popup.OnResult = delegate(EzMessageBox.buttons Button)
		    {
		        if (Button == EzMessageBox.buttons.yesButton)
		        {
		            // The gem shop is opened one frame later by a coroutine on a new GameObject,
		            // so it does not run on this card's own object.
		            new GameObject("GotoGem").AddComponent<CoroutineAgent>().StartCoroutine(GotoGem());
		        }
		    };
		}
	}

    IEnumerator GotoGem()
    {
        yield return null;
        ShopMenu.Show("Gem");
    }
}
