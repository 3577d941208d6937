using System.Linq;
using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Class for managing items that are specific to Classic Mode
/// </summary>
[Recovery]
public class ClassicItemManager : DataBasedSingleton, IEzSaver
{
    /// <summary>
    /// Loads the saved items as soon as the single instance is created.
    /// </summary>
    private ClassicItemManager()
    {
        LoadFromFile();
    }

    #region Instance

    private static ClassicItemManager m_Instance;
    public static ClassicItemManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new ClassicItemManager();
            }

            return m_Instance;
        }
    }

    #endregion

    public override void UpdateData()
    {
        LoadFromFile();
    }

    /// <summary>
    /// Available Items for classic mode
    /// </summary>
    public ClassicItemsCollection Items = new ClassicItemsCollection();

    /// <summary>
    /// Give Values to Car Object according to Available items
    /// </summary>
    /// <param name="Car">The Car Object to give values</param>
    public void ApplyAvailableItems(GameObject Car)
    {
        // Double coins sets the classic money multiplier to 2, otherwise it goes back to 1.
        if (Items.x2Coin)
            ScoreManager.Instance.ClassicMoneyMultiplier = 2f;
        else ScoreManager.Instance.ClassicMoneyMultiplier = 1;
        // Calls Awake again so CarMove picks up the current values.
        Car.GetComponent<CarMove>().Awake();
    }

    /// <summary>
    /// Save Available Item for Classic Mode to Disk
    /// </summary>
    public void SaveToFile()
    {
        this.WriteToFile<ClassicItemsCollection>(Items, "ClassicItems.data");
    }

    /// <summary>
    /// Read Available Args for ClassicMode from Disk.
    /// </summary>
    private void LoadFromFile()
    {
        Items = this.ReadFromFile<ClassicItemsCollection>("ClassicItems.data");
    }

    /// <summary>
    /// Called when a item was bought in store to save it
    /// </summary>
    public static void BuyItemById(string id)
    {
        // Unknown ids are ignored. Extra lives add up with each purchase, and double coins is a
        // flag, so buying it twice changes nothing.
        switch (id)
        {
            case "classic_item_doublecoins":
                Instance.Items.x2Coin = true;
                Instance.SaveToFile();
                break;
            case "classic_item_extralife":
                Instance.Items.ExtraLifes++;
                Instance.SaveToFile();
                break;
        }
    }
}
