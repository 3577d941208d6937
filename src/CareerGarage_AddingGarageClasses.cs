/*
 * Garage UI components for career mode, each working through the CareerGarageUIManager found by
 * GetMenager or FindObjectOfType. A CharacterSlot shows a locked, purchased or default texture
 * and, when clicked, selects itself and asks the manager to show its CharacterCard. The card buys
 * the character through the manager, tracks that character's energy, and refreshes whenever the
 * manager raises OnEnergyOfCharactersChanged. GarageBacButton adds each purchased slot's card
 * price back to the saved money, then loads a level selector for the current career mode.
 * ItemBuyWithMarket picks a store item id from the career mode and slot type and shows a price and
 * discount read from ShopPrices, and ItemGameUI is an in-game item button that shows a use count
 * and an in-use tween.
 */
using UnityEngine;
using System;

#region CharacterCard
public class CharacterCard : MonoBehaviour
{
    [HideInInspector]
    public DynamicGameObject CharacterPrefab;
    public int Price = 5000;
    public UILabel PriceLabel;
    public GameObject BuyObj;
    public GameObject PriceRoot;
    public GameObject boughtRoot;
    public EnergyUnit energyUnitPrefab;
    public Transform energyPlace;
    public UIButton VideoButton;
    public UIButton FillButton;
    public UILabel outOfEnergyLabel;
    public CharacterPlace PlaceType;


    /// <summary>
    /// Turns true after a successful BuyCharacter; from then on Buy and BuyFree return at once and
    /// UpdateUI shows the bought layout.
    /// </summary>
    bool borrowedOnce = false;
    /// <summary>
    /// Ensures DoBoughtJobs instantiates the EnergyUnit under energyPlace only once per card.
    /// </summary>
    bool createdEnergyUnit;


    CareerGarageUIManager Manager;

    void Start()
    {
        Manager = CareerGarageUIManager.GetMenager();
        UpdateUI();
    }
    void OnEnable()
    {
        // OnEnable runs before Start on first activation, so a missing Manager means running Start
        // here, which also calls UpdateUI.
        if(Manager==null)
        {
            Start();
        }
        else
        {
            UpdateUI();
        }


        // Removing before adding keeps the handler from being subscribed twice when OnEnable runs
        // again.
        Manager.OnEnergyOfCharactersChanged -= UpdateUI;
        Manager.OnEnergyOfCharactersChanged += UpdateUI;
    }

    void OnDisable ()
    {
        Manager.OnEnergyOfCharactersChanged -= UpdateUI;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Buy()
    {

        if (borrowedOnce)
            return;

        var data = Manager.GetCharacterData(PlaceType);

        // A bought character with no energy can't be picked: the out-of-energy label is shown
        // instead and its alpha tween is restarted from the beginning.
        if(data.bought && data.Energy<=0)
        {
            outOfEnergyLabel.enabled = true;        
            var tween = outOfEnergyLabel.GetComponent<TweenAlpha>();
            tween.tweenFactor = 0;
            tween.PlayForward();
            return;
        }

        // On success the card is marked as used and the manager switches back to showing the car.
        if (Manager.BuyCharacter(this))
        {
            borrowedOnce = true;
            UpdateUI();
            Manager.SetState(CareerGarageUIManager.State.ShowCar);
        }

    }

    public void BuyFree()
    {
        // The manager is fetched here when Start has not yet set it.
        if(Manager==null)
        {
            Manager=CareerGarageUIManager.GetMenager();
        }


        if (borrowedOnce)
            return;


        // Selects the slot whose Card is this card, as a click on that slot would, before
        // BuyCharacter is called with true as its second argument; if no slot holds this card,
        // Array.Find gives null and null is selected.
        CharacterSlot slot = Array.Find(Manager.charSlots, p => p.Card == this);
        Manager.SelectedCharacterSlot = slot;

        if (Manager.BuyCharacter(this, true))
        {
            borrowedOnce = true;
            UpdateUI();
            Manager.SetState(CareerGarageUIManager.State.ShowCar);
        }
    }

    public void OnFillEnergy()
    {
        

        // Filling costs 10 gems; after the fill the manager saves and raises
        // OnEnergyOfCharactersChanged, so every subscribed card and EnergyUnit refreshes.
        if(UserResource.Instance.GemCount>=10)
        {

            UserResource.Instance.GemCount-=10;
            var data = Manager.GetCharacterData(PlaceType);
            data.FillEnergy();
            Manager.SaveData();
            Manager.OnEnergyOfCharactersChanged();
        }
        else
        {
            // Without 10 gems a Yes/No box is shown, and Yes opens the shop on the Gem page.
            var message = EzMessageBox.Show(Localization.Get("NOTENOUGHDIAMOND"), Localization.Get("GEM"), Color.green, EzMessageBox.ButtonsModes.YesNo, "diamond");
            message.OnResult = (buttonType) =>
            {

                switch (buttonType)
                {

                    case EzMessageBox.buttons.noButton:

                        break;
                    case EzMessageBox.buttons.yesButton:

                        ShopMenu.Show("Gem");

                        break;
                }
                
            };
        }
    }

    public void OnVideoEnergy()
    {

    }

    void UpdateUI()
    {
        PriceLabel.text = Price.ToString();
        
        var data = Manager.GetCharacterData(PlaceType);

        bool bought = data.bought;

        // Any UILocalize under BuyObj is destroyed so that the label text set below by code is
        // what stays.
        var localize = BuyObj.GetComponentInChildren<UILocalize>();
        if (localize != null)
            Destroy(localize);

        // Three layouts: used this session (buy button hidden), owned but not yet used (button
        // reads PICK_CHARACTER), and not owned (price shown, button reads BUY).
        if (borrowedOnce)
        {
            BuyObj.SetActive(false);
            PriceRoot.SetActive(false);
            boughtRoot.SetActive(true);
            DoBoughtJobs();
        }
        else if(bought)
        {
            BuyObj.GetComponentInChildren<UILabel>().text = Localization.Get("PICK_CHARACTER");
            PriceRoot.SetActive(false);
            boughtRoot.SetActive(true);
            DoBoughtJobs();

        }
        else
        {
            PriceRoot.SetActive(true);
            boughtRoot.SetActive(false);
            BuyObj.GetComponentInChildren<UILabel>().text = Localization.Get("BUY");
        }
    }

    void DoBoughtJobs()
    {
        if(!createdEnergyUnit)
        {
            var unit = Instantiate(energyUnitPrefab);
            unit.characterType = PlaceType;
            unit.transform.SetParent(energyPlace);
            unit.transform.localScale = Vector3.one;
            unit.transform.localPosition = Vector3.zero;
            createdEnergyUnit = true;
        }

        var data = Manager.GetCharacterData(PlaceType);

        // The fill and video buttons are enabled only while energy is below MaxEnergy.
        if (data.Energy < data.MaxEnergy)
        {
            FillButton.isEnabled = true;
            VideoButton.isEnabled = true;
        }
        else
        {
            FillButton.isEnabled = false;
            VideoButton.isEnabled = false;
        }

        if(data.Energy <= 0)
        {
            outOfEnergyLabel.enabled = true;        
        }
        else
        {
            outOfEnergyLabel.enabled = false;        
        }
    }

}
#endregion

#region CharacterSlot
public class CharacterSlot : MonoBehaviour
{
    public CharacterPlace type;
    public Texture STex;
    public Texture DTex;
    public Texture LockTexture;
    public CharacterCard Card;
    public MenuControlBase LockedPopUp;

    public Transform energyPlace;
    public EnergyUnit EnergyPrefab;

    [HideInInspector]
    public GameObject GunnerPrefab;



    CareerGarageUIManager Manager;
    UITexture tex;

    bool locked;
    bool purchased;

    bool createdEnergy;

    /// <summary>
    /// Both setters redraw only when the value actually changes; in UpdateTex, Locked wins over
    /// Purchased.
    /// </summary>
    public bool Locked
    {

        set
        {
            if (locked != value)
            {
                locked = value;
                UpdateTex();
            }
        }

        get
        {
            return locked;
        }
    }

    public bool Purchased
    {

        set
        {
            if (purchased != value)
            {
                purchased = value;
                UpdateTex();
            }
        }


        get
        {
            return purchased;

        }
    }


    void Start()
    {
        Manager = CareerGarageUIManager.GetMenager();
        tex = GetComponentInChildren<UITexture>();
        UpdateTex();

        HandleEnergy();

        // HandleEnergy runs again on each OnCharacterUnlocked; createdEnergy limits it to one
        // EnergyUnit per slot, created only once the character data says bought.
        Manager.OnCharacterUnlocked += HandleEnergy;

    }

    void OnDestroy()
    {
        if(Manager!=null)
        Manager.OnCharacterUnlocked -= HandleEnergy;
    }


    /// <summary>
    /// An unlocked slot becomes the manager's selected slot and opens its card; a locked slot shows
    /// LockedPopUp instead.
    /// </summary>
    void OnClick()
    {
        if (!Locked)
        {
            Manager.SelectedCharacterSlot = this;
            Manager.SetState(CareerGarageUIManager.State.ShowPeople);
            Manager.ShowCard(Card);
        }
        else
        {
            LockedPopUp.Show(false);
        }
    }

    void HandleEnergy()
    {

        if (Manager.GetCharacterData(type).bought && !createdEnergy)
        {
            var unit = Instantiate(EnergyPrefab);
            unit.characterType = this.type;
            unit.transform.position = energyPlace.position;
            unit.transform.SetParent(energyPlace);
            // The unit is placed at energyPlace's world position, then parented there and scaled
            // to 0.7.
            unit.transform.localScale = Vector3.one * 0.7f;
            createdEnergy = true;
        }

    }

    void UpdateTex()
    {
        // A setter can run before Start has fetched tex, so it is looked up here when missing.
        if (tex == null)
        {
            tex = GetComponentInChildren<UITexture>();
        }

        if (Locked)
        {
            tex.mainTexture = LockTexture;
        }
        else if (Purchased)
        {
         
                tex.mainTexture = STex;
          

        }
        else
        {
            tex.mainTexture = DTex;
        }
    }
}
#endregion

public class CloseButton : MonoBehaviour
{

    CareerGarageUIManager Manager;

    void Start()
    {
        Manager = FindObjectOfType(typeof(CareerGarageUIManager)) as CareerGarageUIManager;
    }

    void OnClick()
    {
        // Returns the garage to the car view.
        Manager.SetState(CareerGarageUIManager.State.ShowCar);
    }

}

public class GarageBacButton : MonoBehaviour
{

    public GarageBacButton() { }


    /// <summary>
    /// Each slot still marked Purchased refunds its card's Price into manager.data.Money, saving
    /// after each refund; e.g. two purchased slots priced 5000 and 3000 add 8000.
    /// </summary>
    void ReturnMoenyForCharacters()
    {
        var manager = CareerGarageUIManager.GetMenager();
        var slots = FindObjectsOfType<CharacterSlot>();


        foreach (var slot in slots)
        {
            if(slot.Purchased)
            {
                var data = manager.data;
                data.Money += slot.Card.Price;
                manager.SaveData();
            }
        }

    }

    void OnClick()
    {
        // The refund runs before the async level load; police mode goes to the cop selector, and
        // any other mode goes to the wanted selector.
        ReturnMoenyForCharacters();
        if (GameManager.Instance.careerGameMode == CareerGameMode.police)
            LevelChange.LoadLevelAsync("CareerCopLevelSelector");
        else
            LevelChange.LoadLevelAsync("CareerWantedLevelSelector");
    }
}
public class ItemBuyWithMarket : MonoBehaviour
{
    public enum Type
    {
        CharacterSlot,
        ItemSlot
    }

    public Type type;
    public string Price = "5000";
    public UILabel PriceLabel;
    public GameObject DiscountObj;
    public UILabel DiscountLabel;
    public CharacterCard CardToGive;
    public string ServerDataKey = "characterSlot";


    /// <summary>
    /// Set by AutoSetID in Start: wanted mode gives the wanted ids, and any other mode gives the
    /// cop ids.
    /// </summary>
    String ItemID;
    CareerGarageUIManager manager;
    float Discount;

    void Start()
    {
        AutoSetID();
        manager = CareerGarageUIManager.GetMenager();
        UpdateFromServer();
        UpdateUI();
    }

    void AutoSetID()
    {
        if (GameManager.Instance.careerGameMode == CareerGameMode.wanted)
        {

            if (type == Type.CharacterSlot)
            {
                ItemID = "career_wanted_char_slot";
            }
            else if(type == Type.ItemSlot)
            {
                ItemID= "career_wanted_item_slot";
            }

        }
        else
        {
            if (type == Type.CharacterSlot)
            {
                ItemID = "career_cop_char_slot";
            }
            else if (type == Type.ItemSlot)
            {
                ItemID = "career_cop_item_slot";
            }

        }

    }

    void OnEnable ()
    {
    }


    void OnDisable ()
    {
    }
	public void Buy ()
	{
		PaymentHelper.BuyItem(ItemID);
	}

    void AutoSetItemID()
    {
        if (GameManager.Instance.careerGameMode == CareerGameMode.wanted)
        {

            if (type == Type.CharacterSlot)
            {
                ItemID = "career_wanted_char_slot";
            }
            else if (type == Type.ItemSlot)
            {
                ItemID = "career_wanted_item_slot";
            }

        }
        else
        {
            if (type == Type.CharacterSlot)
            {
                ItemID = "career_cop_char_slot";
            }
            else if (type == Type.ItemSlot)
            {
                ItemID = "career_cop_item_slot";
            }

        }
    }
    /// <summary>
    /// Returns a one-element array holding the current ItemID, which is null until Start has run
    /// AutoSetID.
    /// </summary>
    public string[] GetHandledIds()
    {
        return new string[]{ItemID};
    }

    void UpdateFromServer()
    {
        try
        {
            // Reads the Career, Slot, ServerDataKey entry; if the lookup throws, the message is
            // logged and the inspector Price and the zero Discount stay.
            Price = ShopPrices.PriceList["Career"]["Slot"][ServerDataKey].PriceAfterDiscount.ToString();
            Discount = ShopPrices.PriceList["Career"]["Slot"][ServerDataKey].Discount;
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    void UpdateUI()
    {
        PriceLabel.text = Price.ToString();
        // The discount badge shows only when Discount is above zero; e.g. 20 shows "20%".
        DiscountObj.SetActive(Discount > 0);
        DiscountLabel.text = Discount.ToString() + "%";
    }
}
public class ItemGameUI : MonoBehaviour
{


    public UISprite Icon;
    private UISprite BaeSpr;
    [SerializeField]
    private TweenAlpha inUseTween;
    [SerializeField]
    private TweenScale inUseScale;
    public  Action action;
    public UISprite[] CountSprites;


    const string ENABLE_SPRITE = "Item_point_on";
    const string DISABLE_SPRITE = "Item_point_off";

    float inUseFadeSpeed = 2.0f;

    void Start()
    {
        BaeSpr = GetComponent<UISprite>();
        SetNotInUse();
    }

    void OnClick()
    {
        // The button's world position is stored before the action is invoked, so it is already set
        // while the action runs.
        CareerItemsInGameManager.ClickedWorldPos = transform.position;

        if (action != null)
            action();

    }

    public void ChangeSprite(string SpriteName)
    {
        Icon.spriteName = SpriteName;
    }

    /// <param name="count">سبز شود</param>
    public void SetCount(int count)
    {
        // Lights the first count sprites; e.g. count 2 with 4 sprites gives on, on, off, off; a
        // count above the length lights all of them, and zero or less lights none.
        for(int i=0;i<CountSprites.Length; i++)
        {
            if (i < count)
                CountSprites[i].spriteName = ENABLE_SPRITE;
            else
                CountSprites[i].spriteName = DISABLE_SPRITE;
        }
    }

    public void SetAlpha(float alpha)
    {
        // SetAlpha can come before Start, so Start runs here to fetch BaeSpr, which also resets
        // the in-use state.
        if (BaeSpr == null)
            Start();
        BaeSpr.alpha = alpha;
    }

    public void SetInUse()
    {
        // Re-enables the widget that SetNotInUse turned off, then plays both tweens forward.
        inUseTween.GetComponent<UIWidget>().enabled = true;
        inUseTween.PlayForward();
        inUseScale.PlayForward();


    }

    public void SetNotInUse()
    {
        inUseTween.enabled = false;
        inUseTween.GetComponent<UIWidget>().enabled = false;
        inUseScale.enabled = false;
        // Resets the scale that inUseScale may have changed, so the next SetInUse starts from
        // normal size.
        inUseScale.GetComponent<Transform>().localScale = Vector3.one;
    }
}
