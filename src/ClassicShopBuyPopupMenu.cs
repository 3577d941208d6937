/*
 * Singleton confirmation popup for buying with classic cash, premium cash or real money. A caller
 * first calls a Show overload to set pay type, price, title, icon and store id, then adds to
 * OnSuccessBuy. YesButton either checks and deducts an in-game balance and fires OnSuccessBuy, or
 * hands the store id to PaymentHelper. Close hides the popup, drops the success handlers and
 * refreshes the garage menu when that scene is loaded.
 */
using System;
using UnityEngine;

public class ClassicShopBuyPopupMenu : MonoBehaviour , IPaymentListener{
    public delegate void OnSuccessBuyDelegate();
    public enum PayTypeEnam { non, RealMoney, Coin, Cash }
    public UILabel titelLabel;
    public UILabel messageLabel;
    public UILabel priceLabel;
    public UISprite icon;
    public GameObject GameMoneySign;
    public GameObject TomanSign;
    public OnSuccessBuyDelegate OnSuccessBuy;
    public Color CashColor;

    //MY Bank
    float Price;
    PayTypeEnam PayType;
    string StoreID;
    public static ClassicShopBuyPopupMenu Instance { get; private set; }
    /// <summary>
    /// The first instance becomes Instance; a later one is closed and destroyed, and either way the
    /// popup starts hidden.
    /// </summary>
    void Awake() {
        if (Instance == null) Instance = this;
        else {
            Debug.LogWarning("There are to or more BuyCarPartsPopup in this scene");
            Close();
            Destroy(gameObject);
        }
        Close();
    }

    public void YesButton() {
        // Coin pays from the classic cash score; with too little it offers to open the coin shop
        // and closes without buying.
        if (PayType == PayTypeEnam.Coin) {

            if (ScoreManager.Instance.userTotalClassicCash < Price) {
                print(transform.root.name);
                EzMessageBox box= EzMessageBox.Show(Localization.Get("NOTENOUGHCASH"), 
                    Localization.Get("CASH"), EzMessageBox.ButtonsModes.YesNo,"icon-cash",null,null);
                    box.OnResult = (EzMessageBox.buttons buttonType) => {
                        switch (buttonType) {
                            case EzMessageBox.buttons.yesButton:
                                ShopMenu.Show("Coin");
                                break;
                            case EzMessageBox.buttons.noButton:
                                break;
                            default:
                                break;
                        }
                    };
                Close();
            }
            else {
                ScoreManager.Instance.ClassicCashWithdrawing(Price);

                //ItemWasBought
                if (OnSuccessBuy != null)
                    OnSuccessBuy();

                Close();
            }

        }
        else if (PayType == PayTypeEnam.Cash) {
            if (UserResource.Instance.CashCount < Price) {
                print(transform.root.name);
				EzMessageBox box = EzMessageBox.Show(Localization.Get("NOT_ENOUGH_ESKENAS"), 
					Localization.Get("TOTAL_CASH"), CashColor ,EzMessageBox.ButtonsModes.YesNo, "cash", null);
                box.OnResult = (EzMessageBox.buttons buttonType) => {
                    switch (buttonType) {
                        case EzMessageBox.buttons.yesButton:
                            ShopMenu.Show("Cash");
                            break;
                        case EzMessageBox.buttons.noButton:
                            break;
                        default:
                            break;
                    }
                };
                Close();
            }
            else {
                // The int cast drops the fraction, so a price of 1999.9 deducts 1999.
                UserResource.Instance.CashCount -= (int)Price;
                //ItemWasBought
                if (OnSuccessBuy != null)
                    OnSuccessBuy();

                Close();
            }
        }
        else {
            

            // Real money and unset pay types go to the store; the popup stays open here and store
            // exceptions are only logged.
            try {
                PaymentHelper.BuyItem(StoreID);
            }
            catch (Exception ex) {
                Debug.LogError(ex.Message);
            }
        }
    }
    public void Close() {
        gameObject.SetActive(false);
        // Callers add handlers with +=, so clearing here keeps one purchase's callbacks from
        // running on the next.
        OnSuccessBuy = null;
        if (LevelChange.loadedLevelName == "ClassicGarage")
            FindObjectOfType<ClassicGarageMenu>().UpdateUI();
    }
    void OnEnable() {
        PaymentHelper.RegisterPaymentListener(this);

    }
    void OnDisable() {
        OnSuccessBuy = null;
        PaymentHelper.UnregisterPaymentListener(this);
    }
    /// <summary>
    /// RealMoney`s price must be string
    /// </summary>
    public void Show(PayTypeEnam payType, string price, string Titel, string spriteName,string storeID) {
        PayType = payType;
        priceLabel.text = price;
        titelLabel.text = Titel;
        // One currency sign at most: game money for Coin, the real-money sign for RealMoney, none
        // for Cash or non.
        GameMoneySign.SetActive(payType == PayTypeEnam.Coin);
        TomanSign.SetActive(payType == PayTypeEnam.RealMoney);
        icon.spriteName = spriteName;
        StoreID = storeID;
        gameObject.SetActive(true);
    }
    /// <summary>
    /// Price must be number
    /// </summary>
    public void Show(PayTypeEnam payType, float price, string Titel, string spriteName,string storeID) {
        PayType = payType;
        // Formats with thousands separators and no decimals, so 20000 shows as 20,000.
        priceLabel.text = price.ToString("#,0");
        Price = price;
        titelLabel.text = Titel;
        GameMoneySign.SetActive(payType == PayTypeEnam.Coin);
        TomanSign.SetActive(payType == PayTypeEnam.RealMoney);
        icon.spriteName = spriteName;
        StoreID = storeID;
        gameObject.SetActive(true);
    }

    public string[] GetHandledIds() {
		// Claims the current store id only when the purchase goes through the store; otherwise
		// returns null.
		if (PayType == PayTypeEnam.RealMoney|| PayType == PayTypeEnam.non)
            return new string[] { StoreID };
        else return null;
    }
}
