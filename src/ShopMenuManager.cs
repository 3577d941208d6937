/*
 * Shop screen that works on the garage manager's item data. Start takes that data from
 * CareerGarageUIManager and shows its money. AddMoney adds to the balance, shows the bought popup,
 * refreshes the label and saves to the mode's file. BackButton copies the money back to the
 * manager when one exists, closes every popup and destroys the shop.
 */
using UnityEngine;

public class ShopMenuManager : MonoBehaviour, IEzSaver
{
    public UILabel CreditLabel;
    public PopUp BoughtPopUp;

    public BaseCareerItemsData data;

    // Use this for initialization
    void Start()
    {
        LoadData();
        UpdateUI();
    }

    public void AddMoney(int mon)
    {
        data.Money += mon;
        BoughtPopUp.Show();
        UpdateUI();
        SaveData();
    }

    public void BackButton()
    {
        CareerGarageUIManager manager = CareerGarageUIManager.GetMenager();
        if (manager != null)
        {
            manager.data.Money = data.Money;
        }

        PopUp[] popups = FindObjectsOfType<PopUp>();
        foreach (PopUp popup in popups)
        {
            popup.Close();
        }
        Destroy(gameObject);
    }

    void LoadData()
    {
        CareerGarageUIManager manager = CareerGarageUIManager.GetMenager();

        // Needs a manager to exist, unlike BackButton, which checks for null.
        data = manager.data;
    }

    void SaveData()
    {
        if (GameManager.Instance.careerGameMode == CareerGameMode.police)
        {
            string path = "CopCareerData.data";
            // The data is cast to the mode's concrete type, and the cast throws when the data is
            // of the other mode's type.
            this.WriteToFile((CopItemsData)data, path);
        }
        else
        {
            string path = "WantedCareerData.data";
            this.WriteToFile((WantedItemsData)data, path);
        }
    }

    void UpdateUI()
    {
        CreditLabel.text = data.Money.ToString();
    }
}
