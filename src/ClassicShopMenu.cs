/*
 * Classic mode shop with an items tab and, only in the garage scene, a cars tab. Other scenes set
 * the static ExpectedMenu and centerCardName before opening it; Awake selects the tab, centers the
 * named card a frame later and resets both. UpdateUI fills the cash label, the extra-life card and
 * the car cards, and reruns on each UserResource cash change while enabled. Item purchases go
 * through the buy popup with a success callback; car purchases go straight to PaymentHelper.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class ClassicShopMenu: MonoBehaviour , IPaymentListener {
    public enum Menus { Items, Cars };
    
    public static Menus ExpectedMenu;
    /// <summary>
    /// Public field name of the card to center, such as "ExtraLife"; it must name a
    /// ClassicShopItemCardLogic field.
    /// </summary>
    public static string centerCardName;

    public UILabel CashLabel;
    public UIToggle ItemToggle, CarsToggle;
    public PopUp SuccessfulBuyPopup;
    #region Items

    public ClassicShopItemCardLogic StartSpeed, NitroStarter, NitroBooster, ExteraNitro, DoubleCoins, BrakeBooster, ExtraLife;

    #endregion

    #region Cash

    public ClassicShopCoinPackCardLogic CoinPack1, CoinPack2, CoinPack3, CoinPack4, CoinPack5,CoinPack6;

    #endregion

    #region Cars Panels

    public ClassicShopCarPackCardLogic NissanCard, SorenCard, IntimidarCard, XantiaCard; 

    #endregion 

    void Awake() {

        ShowExpectedMenu();
        UpdateUI();
        // Matches SetupCarsCards, which also runs only in the garage scene.
        if (LevelChange.loadedLevelName != "ClassicGarage")
            CarsToggle.gameObject.SetActive(false);
    }

    public void ShowExpectedMenu() {

        switch (ExpectedMenu) {
            case Menus.Items:
                ItemToggle.value = true;
                break;
            case Menus.Cars:
                // Outside the garage a Cars request returns early: no tab change, no centering,
                // and ExpectedMenu stays Cars.
                if (LevelChange.loadedLevelName == "ClassicGarage")
                    CarsToggle.value = true;
                else
                    return;
                break;
            default:
                break;
        }
        StartCoroutine(CenterOnCard());
        ExpectedMenu = Menus.Items;
    }

    IEnumerator CenterOnCard() {
        // Waits one frame after the tab toggle before centering.
        yield return null;

        if (!string.IsNullOrEmpty(centerCardName)) {


            // A name that is not a public instance field makes GetField return null, and this line
            // throws.
            ClassicShopItemCardLogic card =
                GetType().GetField(centerCardName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(this)
                as ClassicShopItemCardLogic;
            card.GetComponent<CenterOnScrollView>().SetToCenter();
        }
        centerCardName = null;
    }

    public void BuyStartSpeed(ClassicShopBuyPopupMenu.PayTypeEnam payType) {

    }
    public void BuyNitroStarter(ClassicShopBuyPopupMenu.PayTypeEnam payType) {

    }
    public void BuyNitroBooster(ClassicShopBuyPopupMenu.PayTypeEnam payType) {

    }
    public void BuyExteraNitro(ClassicShopBuyPopupMenu.PayTypeEnam payType) {

    }
    public void BuyDoubleCoins(ClassicShopBuyPopupMenu.PayTypeEnam payType) {
        ClassicShopBuyPopupMenu.Instance.OnSuccessBuy += (()=> {
            ClassicItemManager.BuyItemById("classic_item_doublecoins");
            UpdateUI();
            SuccessfulBuyPopup.Show();
        });
    }
    public void BuyBrakeBooster(ClassicShopBuyPopupMenu.PayTypeEnam payType) {

    }
    public void BuyExtraLife(ClassicShopBuyPopupMenu.PayTypeEnam payType) {
        // Real money shows the store's price; game money the card's 20,000.
        if (payType == ClassicShopBuyPopupMenu.PayTypeEnam.RealMoney)
            ClassicShopBuyPopupMenu.Instance.Show(payType, ShopPrices.PriceList["Classic"]["Item"]["ExtraLife"].PriceAfterDiscount, ExtraLife.PackCountUnitLabel.text, string.Empty, PaymentItems.CLASSIC_ITEM_EXTRALIFE_ID);
        else
            ClassicShopBuyPopupMenu.Instance.Show(payType, 20000f, ExtraLife.PackCountUnitLabel.text, string.Empty, PaymentItems.CLASSIC_ITEM_EXTRALIFE_ID);

        // The popup clears its handlers on Close, so this runs for at most one completed purchase.
        ClassicShopBuyPopupMenu.Instance.OnSuccessBuy += (() => {
            ClassicItemManager.BuyItemById("classic_item_extralife");
            UpdateUI();
            SuccessfulBuyPopup.Show();
        });
    }


    public void BackButton() {

        // In the standalone shop scene Back returns to the garage; opened over another scene, the
        // shop closes itself.
        if(LevelChange.loadedLevelName=="ClassicShop")
        LevelChange.LoadLevelAsync("ClassicGarage", true);
        else Close();

    }

    /// <summary>
    /// Only use when shop opened modaly 
    /// </summary>
    void Close() {
        // Destroy takes effect at the end of the frame, so the checks below still run. In a
        // classic game level, a crashed car with spare extra lives gets the save-me screen, and
        // with none the game ends.
        Destroy(gameObject);
        if (LevelChange.loadedLevelName == "TestLevel"&&GameManager.Instance.gameMode == GameMode.Classic) {
            if (ClassicItemManager.Instance.Items.ExtraLifes > 0) {
                CarMove MyCar=FindObjectOfType<CarMove>();
                if(MyCar&&MyCar.Crashed)
                MenuManager.Instance.Show("SaveMeUI");
            }
            else GameManager.Instance.EndGame();
        }
        if (LevelChange.loadedLevelName == "ClassicGarage")
            FindObjectOfType<ClassicGarageMenu>().UpdateUI();
    }

    void UpdateUI() {
        CashLabel.text = UserResource.Instance.CashCount.ToString();
        SetupItemsCards();
        SetupCarsCards();
    }
    void SetupItemsCards() {
        ClassicItemsCollection Items=ClassicItemManager.Instance.Items;

        // Only the extra-life card is filled here; its game-money price matches the 20000 in
        // BuyExtraLife.
        ExtraLife.PackCountLabel.text = "1";
        ExtraLife.RemainingRootObj.SetActive(true);
        ExtraLife.PackCountUnitLabel.text = "Extra Life";

        ExtraLife.RemainingCountLabel.text = Items.ExtraLifes.ToString("#,0");
        ExtraLife.RemainingUnitLabel.text = "Extra Lifes";

        

        ExtraLife.GameMoneyLabel.text = 20000f.ToString("#,0");
        ExtraLife.BuyFunction = BuyExtraLife;
        ExtraLife.GameMoneyRootObj.SetActive(true);
    }

    bool ContainComponent<T>(GameObject go) where T : Component {
        return go.GetComponent<T>() != null;
    }

    void OnEnable() {
        PaymentHelper.RegisterPaymentListener(this);
        // Adding in OnEnable and removing in OnDisable keeps the labels current without leaving a
        // handler on a disabled or destroyed shop.
        UserResource.Instance.OnCashUpdated += UpdateUI;
    }

    void OnDisable() {
        PaymentHelper.UnregisterPaymentListener(this);
        UserResource.Instance.OnCashUpdated -= UpdateUI;
    }
    void SetupCarsCards() {

        if (LevelChange.loadedLevelName != "ClassicGarage") return;

        var CarsData = FindObjectOfType<CarsDataCollection>().CarsData;
        // Each card takes its price entry by key and is set up only if a car with that prefab name
        // exists; the first card uses the Jounior key but its own store id.
        var Price = ShopPrices.PriceList["Classic"]["CarPack"]["Jounior"];



        var JouniorCar = CarsData.FirstOrDefault(q => q.MainObjectPrefab.name == "Jounior");
        if (JouniorCar != null) {
            NissanCard.Initialize(Price.Price, Price.Discount, Price.PriceAfterDiscount,
                JouniorCar.userCarData.IsBought);
            NissanCard.ClickAction = () => {
                PaymentHelper.BuyItem("CLASSIC_CAR_NISSANVANET");
            };
        }


        Price = ShopPrices.PriceList["Classic"]["CarPack"]["Soren"];
        var SorenCar = CarsData.FirstOrDefault(q => q.MainObjectPrefab.name == "Soren");
        if (SorenCar != null) {
            SorenCard.Initialize(Price.Price, Price.Discount, Price.PriceAfterDiscount,
            CarsData.First(q => q.MainObjectPrefab.name == "Soren").userCarData.IsBought);
            SorenCard.ClickAction = () => {
                PaymentHelper.BuyItem("CLASSIC_CAR_SOREN");
            };
        }


        Price = ShopPrices.PriceList["Classic"]["CarPack"]["Intimidar"];
        var IntimidarCar = CarsData.FirstOrDefault(q => q.MainObjectPrefab.name == "Intimidar");
        if (IntimidarCar != null) {
            IntimidarCard.Initialize(Price.Price, Price.Discount, Price.PriceAfterDiscount,
CarsData.First(q => q.MainObjectPrefab.name == "Intimidar").userCarData.IsBought);
            IntimidarCard.ClickAction = () => {
                PaymentHelper.BuyItem("CLASSIC_CAR_INTIMIDAR");
            };
        }

        Price = ShopPrices.PriceList["Classic"]["CarPack"]["Xantia"];
        var XantiaCar = CarsData.FirstOrDefault(q => q.MainObjectPrefab.name == "Xantia");
        if (XantiaCar != null) {
            XantiaCard.Initialize(Price.Price, Price.Discount, Price.PriceAfterDiscount,
CarsData.First(q => q.MainObjectPrefab.name == "Xantia").userCarData.IsBought);
            XantiaCard.ClickAction = () => {
                PaymentHelper.BuyItem("CLASSIC_CAR_XANTIA");
            };
        }
        
        
    }

    public string[] GetHandledIds() {
        // Store ids claimed while the shop is enabled; the four car cards' ids are among these
        // six.
        return new string[] { 
            "CLASSIC_CAR_NISSANVANET", 
            "CLASSIC_CAR_SOREN",
            "CLASSIC_CAR_INTIMIDAR",
            "CLASSIC_CAR_XANTIA",
            "CLASSIC_CAR_206RC",
            "CLASSIC_CAR_GTR2014",
            
        }; 
    }
}
