/*
 * Lists the current wave's required items and recommended character count before a race, each with
 * a check mark and a have/need count. Show stores the manager and then activates the object, and
 * activation runs UpdateUI, which reads that manager. OkButton closes the panel, CancelButton
 * forces the race through RaceButton, and the ignore button appears only when recommendations are
 * not mandatory.
 */
using UnityEngine;


public class RecommendPanel : MonoBehaviour 
{
    CareerGarageUIManager Manager;
    public GameObject[] Items;
    public GameObject Character;
    public GameObject ItemsRootMetaData;
    public GameObject IgnoreButton;

    public UILabel characterTitle;
    public UILabel ItemsTitle;

    void OnEnable()
    {
        UpdateUI();
    }

    /// <summary>
    /// Manager must be assigned before SetActive(true), because OnEnable calls UpdateUI, which
    /// reads it.
    /// </summary>
    public void Show(CareerGarageUIManager manager)
    {
        Manager = manager;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void OkButton()
    {
        Close();
    }


    public void CancelButton()
    {
        RaceButton button = FindObjectOfType<RaceButton>();
        button.ForceLevelLoad();
    }


    /// <summary>
    /// Searches all ItemUI components under ItemsRootMetaData, inactive ones included, and returns
    /// the first whose type matches, or null.
    /// </summary>
    Transform FindItemRefrenceObject(ItemUI.Type type)
    {
        ItemUI[] items = ItemsRootMetaData.GetComponentsInChildren<ItemUI>(true);
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].type == type)
            {
                return items[i].transform;
            }
        }
        return null;
    }

    void UpdateUI()
    {
        CareerJobs jobs = FindObjectOfType<CareerJobs>();
        CareerData data = jobs.datas[GameManager.Instance.CareerModeWaveIndex];
        // The title stays hidden unless at least one required item is shown.
        ItemsTitle.enabled = false;
        for (int i = 0; i < Items.Length; i++)
        {
            // Display entry i is shown only when the data has a requirement at index i. With 2
            // requirements and 4 entries, entries 2 and 3 are hidden. Requirements beyond
            // Items.Length are not shown.
            if (data.RequiredItems != null && data.RequiredItems.Length > i )
            {
                Items[i].SetActive(true);
                ItemsTitle.enabled = true;
                Transform itemRef =  FindItemRefrenceObject(data.RequiredItems[i].itemType);
                if (itemRef != null)
                {
                    // Copies the texture and the localized title from the matching ItemUI's
                    // Texture and TitleBox/Title children.
                    Items[i].GetComponentInChildren<UITexture>().mainTexture = itemRef.Find("Texture").GetComponent<UITexture>().mainTexture;
                    Items[i].GetComponentInChildren<UILabel>().text = Localization.Get(itemRef.Find("TitleBox/Title").GetComponent<UILocalize>().key);
                   
                    //Cehck availablility
                    Items[i].transform.Find("check").gameObject.SetActive(Manager.HasItem(data.RequiredItems[i]));
                     // Shows filled over required, for example 1/3. With no slot for that item
                     // type it shows 0/3.
                     UILabel countLabel = Items[i].transform.Find("countLabel").GetComponent<UILabel>();
                     int itemCount = (int)data.RequiredItems[i].count;
                     ItemSlot slot = Manager.GetItemSlot(data.RequiredItems[i].itemType);
                     if (slot == null)
                         countLabel.text = string.Format("{0}/{1}", 0, itemCount);
                     else
                         countLabel.text = string.Format("{0}/{1}", slot.Filled, itemCount);
                   
                }
                else
                {
                    // Logs the missing reference and leaves that entry with whatever it already
                    // shows.
                    Debug.LogErrorFormat("Could not find Reference for :{0}  , RecommendPanel Career", data.RequiredItems[i].ToString());
                }
            }
            else
            {
                Items[i].SetActive(false);
            }
        }

        if (data.CharacterRecommended)
        {
            characterTitle.enabled = true;
            Character.SetActive(true);
            // The check appears when borrowed is at least required. For example, 2 borrowed
            // against 2 required shows a check and 2/2.
            Character.transform.Find("check").gameObject.SetActive(data.CharactersCountRequired <= Manager.charactersBorrowed);
            Character.GetComponentInChildren<UILabel>().enabled = true;
            Character.GetComponentInChildren<UILabel>().text = string.Format("{0}/{1}", Manager.charactersBorrowed, data.CharactersCountRequired);
        }
        else
        {
            characterTitle.enabled = false;
            Character.SetActive(false);
        }

        IgnoreButton.SetActive(!data.RecommendationsMandatory);
    }
}
