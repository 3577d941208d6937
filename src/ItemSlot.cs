/*
 * ItemSlot is a garage slot holding a count of one item type. Setting Filled refreshes its count
 * label, its MinesObj and its icon. Clicking an unlocked slot makes it the manager's selected item
 * and switches the manager to the item list, while a locked slot opens LockedPopUp. ItemUI is one
 * entry in that list, with a stock amount and a price, and clicking it hands itself, its icon and
 * its text to the manager's AddItem. Both find CareerGarageUIManager in Start.
 */
using UnityEngine;
using System;

public class ItemSlot : MonoBehaviour
{
    public int Filled
    {
        get
        {
            return filled;
        }
        set
        {
            // Refreshes the UI only on a real change, so assigning the current count does nothing.
            if (filled != value)
            {
                filled = value;
                UpdateUI();
            }
        }
    }

    public ItemUI.Type type;
    public GameObject MinesObj;
    public UILabel CountLabel;
    public UISprite Icon;
    public MenuControlBase LockedPopUp;
    private CareerGarageUIManager Manager;
    private UIButton button;
    private int filled;
    string PlusIconName;
    private string StartingText;

    bool Locked;
    void Awake()
    {
        // Captures the initial sprite before anything changes it, so UnLock and an emptied slot
        // can restore it.
        PlusIconName = Icon.spriteName;
        // The text is read once for the language index current at Awake.
        StartingText = Localization.dictionary["PICKUP_ITEM"][Localization.languageIndex];
    }
    // Use this for initialization
    void Start()
    {
        // OnClick relies on Start having set Manager.
        Manager = FindObjectOfType<CareerGarageUIManager>();
        button = GetComponent<UIButton>();
        UpdateUI();
    }

    void OnClick()
    {
        if (!Locked)
        {
            Manager.SelectedItem = this;
            Manager.SetState(CareerGarageUIManager.State.ShowItems);
        }else
        {
            LockedPopUp.Show(false);
        }
    }

    public void SetActivationState(bool IsActive)
    {
        button.isEnabled = IsActive;
    }

    public void ChangeIcon(string IconName)
    {
        Icon.spriteName = IconName;
        Icon.MarkAsChanged();
    }

    public void ChangeText(string text) 
    {
    }

    public void Lock()
    {
        // While Locked is set, UpdateUI leaves the lock icon alone even at a count of zero.
        Locked = true;
        ChangeIcon("icon-lock");
        ChangeText(Localization.dictionary["LOCKED"][Localization.languageIndex]);
    }

    public void UnLock()
    {
        Locked = false;
        ChangeIcon(PlusIconName);
        ChangeText(StartingText);
    }

    private void UpdateUI()
    {
        // MinesObj is shown only while the count is positive.
        MinesObj.SetActive(Filled > 0);
        CountLabel.text = filled.ToString();

        // An empty, unlocked slot returns to the plus icon. Filled slots keep whatever icon
        // ChangeIcon last set.
        if (Filled == 0 && !Locked)
        {
            ChangeIcon(PlusIconName);
            ChangeText(StartingText);
        }
    }
}


[Serializable]
public class ItemUI : MonoBehaviour
{
    [Serializable]
    public enum Type : int
    {
        /// <summary>
        /// Explicit values keep each member's integer fixed.
        /// </summary>
        mikh = 0,
        smoke = 1,
        electric = 2,
        nitroPowerX2 = 3,
        nitroCapacityX2 = 4,
        pauseTime = 5,
        healthDozd = 6,
        Damage = 7,
        SosVenus = 8,
        BlockRoad = 9,
        SosCopter = 10,
        SosMotor = 11,
        nitroFillItem = 12,
       
    }

    public int Amount
    {
        get
        {
            return amount;
        }
        set
        {
            // Same change check as ItemSlot.Filled: equal assignments skip the UI refresh.
            if (amount != value)
            {
                amount = value;
                UpdateUI();
            }
        }
    }


    public Type type;
    public UILabel Label;
    public UISprite Icon;
    public UILabel Text;
    public UILabel PriceLable;
    private CareerGarageUIManager Manager;
    /// <summary>
    /// Shown once in Start, so later price changes do not update PriceLable.
    /// </summary>
    public safeInt Price = 500; 
    /// <summary>
    /// Starts at 5, so an item shows its stock rather than its price until its amount reaches zero.
    /// </summary>
    private int amount = 5;
    public GameObject PriceRoot;
    public GameObject AmountRoot;
   

    // Use this for initialization
    void Start()
    {
        Manager = FindObjectOfType<CareerGarageUIManager>();
        PriceLable.text = Price.ToString();
        UpdateUI();
    }


    void OnClick()
    {
        AddtoSlot();
    }

    public void AddtoSlot()
    {
        Manager.AddItem(this, Icon.spriteName, Text.text);
    }

    void UpdateUI()
    {
        // IN_STOCK is a format string that receives the amount as {0}.
        Label.text = string.Format(Localization.Get("IN_STOCK"), amount);

        // With stock the price is hidden. At zero or below, the price is shown instead of the
        // amount.
        if (Amount > 0 )
        {
            PriceRoot.SetActive(false);
            AmountRoot.SetActive(true);
        }
        else
        {
            PriceRoot.SetActive(true);
            AmountRoot.SetActive(false);
        }

    }


    void Buy()
    {
        Manager.Buy(this, string.Empty, null);
    }
}
