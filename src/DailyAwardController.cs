/*
 * Builds and runs a daily-reward menu. InitializeGrid creates one card per entry in
 * rewardTime.itemCardProperties, styles it by item type, and makes it select itself when clicked.
 * Each time the menu is enabled, it selects the day that can be collected now and calls SetUI,
 * which refreshes the collect button, the claimed ticks and the large preview of the selected
 * card. A coroutine then updates a countdown once per second. Collecting plays a delayed claim
 * animation on the current card around rewardTime.GetReward. The selection lives in
 * selectedRewardIndex. gridList must be filled by InitializeGrid, which Awake calls, before SetUI
 * or SelectCard run.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class DailyAwardController : MenuControlBase, ILocalizeKeys, IEzSaver
{
    /// <summary>
    /// Taken from rewardsGrid the first time InitializeGrid runs, and then reused.
    /// </summary>
    UIGrid grid;
    /// <summary>
    /// A snapshot of the grid's children, taken after the cards are built. SelectCard, SetUI and
    /// UpdateAfterAward all index into it with reward-day indices.
    /// </summary>
    List<Transform> gridList;
    /// <summary>
    /// Read in parallel with itemSpritesName: the switch in InitializeGrid takes the same index
    /// from both. For example, Gas uses entry 1 of each.
    /// </summary>
    string[] itemNamesKeys = new string[]
    {
        "EXTRAHEALTH",
        "FUEL",
        "WANTED_ENERGY",
        "COP_ENERGY",
        "TOTAL_CASH",
        "CASH",
        "GEM"
    };

    /// <summary>
    /// Sprite names that line up index for index with itemNamesKeys. Both energy types use the same
    /// icon.
    /// </summary>
    string[] itemSpritesName = new string[]
    {
        "life",
        "Benzin_Icon",
        "Energy_Icon",
        "Energy_Icon",
        "cash",
        "icon-cash",
        "diamond"
    };
    UILabel timeLabelUIlabel;
    public GameObject rewardsGrid;
    public GameObject rewardPrefab;
    public RewardTime rewardTime;
    public UIScrollView rewardsScrollView;
    public UIButton collectButton;
    public UILabel collectButtonLabel;
    public GameObject nextAwardTimeLabel;

    //for selected card
    public GameObject selectedSprite;
    public GameObject selectedNumberLabel;
    public GameObject selectedNameLabel;
    public GameObject selectedDayLabel;

    Coroutine TimerCoroutine;
    /// <summary>
    /// The card that is highlighted and shown in the preview. It can differ from
    /// rewardTime.currentRewardIndex while the player browses other days, and then collecting is
    /// turned off.
    /// </summary>
    int selectedRewardIndex = 0;

    void Awake()
    {
        // Looked up once because ShowTimer writes this label every second.
        timeLabelUIlabel = nextAwardTimeLabel.GetComponent<UILabel>();
        // Cards are built only here, so later changes to rewardTime.itemCardProperties show up
        // only if InitializeGrid runs again.
        InitializeGrid();
    }

    void OnEnable()
    {
        // Every time the menu opens, the selection goes back to the day that can be collected.
        selectedRewardIndex = rewardTime.currentRewardIndex;
        SetUI();
        // Only indices above 6 are scrolled to the centre. SetUI applies the same rule to the
        // selected card.
        if (rewardTime.currentRewardIndex > 6)
        {
            grid.GetChildList()[rewardTime.currentRewardIndex].GetComponent<CenterOnScrollView>().SetToCenter();
        }
        TimerCoroutine = StartCoroutine(ShowTimer());
    }
    IEnumerator ShowTimer()
    {
        while (true)
        {
            // The countdown uses rewardTime's server time, not the device clock. Example:
            // NextRewardTime 10:00:00 minus ServerTime 08:30:15 gives 01:29:45.
            TimeSpan nextRemaining = rewardTime.NextRewardTime - rewardTime.ServerTime;
            // Once the reward time has passed, the label is hidden and SetUI runs every second, so
            // the collect button can turn on.
            if (nextRemaining.TotalSeconds < 0)
            {
                timeLabelUIlabel.enabled = false;
                SetUI();
            }
            else
            {
                timeLabelUIlabel.enabled = true;
                // Only the Hours, Minutes and Seconds parts are shown, so whole days drop out. For
                // example, 25 h 3 min shows as 01:03:00.
                timeLabelUIlabel.text = string.Format("{0:00}:{1:00}:{2:00}", nextRemaining.Hours, nextRemaining.Minutes, nextRemaining.Seconds);
            }
            yield return new WaitForSeconds(1);
        }
    }
    /// <summary>
    /// Turns off the backlight and scale tween of the old card, then turns them on for the new one.
    /// The old index has to be read before it is overwritten. index must lie inside gridList.
    /// </summary>
    void SelectCard(int index)
    {
        gridList[selectedRewardIndex].GetComponent<DailyRewardItem>().backLight.SetActive(false);
        gridList[selectedRewardIndex].GetComponent<TweenScale>().enabled = false;
        selectedRewardIndex = index;
        gridList[index].GetComponent<DailyRewardItem>().backLight.SetActive(true);
        gridList[index].GetComponent<TweenScale>().enabled = true;
    }
    void itemCardClicked(int index)
    {
        // The selection is updated first so that SetUI compares the clicked day with the
        // collectable day.
        SelectCard(index);
        SetUI();
    }

    public void InitializeGrid()
    {
        if (grid == null)
        {
            grid = rewardsGrid.GetComponent<UIGrid>();
        }
        // Old cards are removed with DestroyImmediate so they are already gone when GetChildList
        // runs at the end. A deferred Destroy would leave them in that list for this frame.
        List<Transform> list = grid.GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            DestroyImmediate(list[i].gameObject);
        }
        for (int i = 0; i < rewardTime.itemCardProperties.Length; i++)
        {
            GameObject obj = Instantiate(rewardPrefab, grid.transform) as GameObject;

            // Each button needs its own copy of the index, because a lambda in a C# for loop
            // shares one loop variable, and every button would report the last value.
            int index = i;
            EventDelegate.Set(obj.GetComponent<UIButton>().onClick, delegate ()
            {
                itemCardClicked(index);
            });
            obj.transform.localScale = new Vector3(1, 1, 1);

            // Lets a drag that starts on a card scroll the reward list.
            obj.GetComponent<UIDragScrollView>().scrollView = rewardsScrollView;

            // An item type not handled by the switch keeps these defaults: red, with an empty name
            // key and an empty sprite.
            RewardTime.CustomColor itemCardColor = RewardTime.CustomColor.RED;
            string itemNameKey = string.Empty;
            string itemSpriteName = string.Empty;
            switch (rewardTime.itemCardProperties[i].itemType)
            {
                case ItemMaster.ItemType.Heart:
                    itemCardColor = RewardTime.CustomColor.RED;
                    itemNameKey = itemNamesKeys[0];
                    itemSpriteName = itemSpritesName[0];
                    break;
                case ItemMaster.ItemType.Gas:
                    itemCardColor = RewardTime.CustomColor.YELLOW;
                    itemNameKey = itemNamesKeys[1];
                    itemSpriteName = itemSpritesName[1];
                    break;
                case ItemMaster.ItemType.WantedEnergy:
                    itemCardColor = RewardTime.CustomColor.RED;
                    itemNameKey = itemNamesKeys[2];
                    itemSpriteName = itemSpritesName[2];
                    break;
                case ItemMaster.ItemType.CopEnergy:
                    itemCardColor = RewardTime.CustomColor.BlUE;
                    itemNameKey = itemNamesKeys[3];
                    itemSpriteName = itemSpritesName[3];
                    break;
                case ItemMaster.ItemType.Cash:
                    itemCardColor = RewardTime.CustomColor.BlUE;
                    itemNameKey = itemNamesKeys[4];
                    itemSpriteName = itemSpritesName[4];
                    break;
                case ItemMaster.ItemType.Coin:
                    itemCardColor = RewardTime.CustomColor.YELLOW;
                    itemNameKey = itemNamesKeys[5];
                    itemSpriteName = itemSpritesName[5];
                    break;
                case ItemMaster.ItemType.Gem:
                    itemCardColor = RewardTime.CustomColor.GREEN;
                    itemNameKey = itemNamesKeys[6];
                    itemSpriteName = itemSpritesName[6];
                    break;
            }
            // itemColors is indexed by the integer value of CustomColor, so its order must follow
            // that enum.
            obj.GetComponent<UISprite>().color = rewardTime.itemColors[(int)itemCardColor];
            // Child labels are found by GameObject name, so the prefab needs children named
            // NameLabel and MulLabel. The count is written as "X" plus the number, e.g. X3.
            UILabel[] uilabels = obj.GetComponentsInChildren<UILabel>();
            foreach(var label in uilabels)
            {
                if(label.name == "NameLabel")
                {
                      label.text = Localization.Get(itemNameKey);
                }
                if(label.name == "MulLabel")
                {
                    label.text ="X"+ rewardTime.itemCardProperties[i].itemCount;
                }
            }
            UISprite[] sprites = obj.GetComponentsInChildren<UISprite>();
            foreach(var sprite in sprites)
            {
                // Only the child named Sprite gets the item icon and the card's tint.
                if (sprite.name == "Sprite")
                {
                    sprite.spriteName = itemSpriteName;
                    sprite.color = obj.GetComponent<UISprite>().color;
                }
            }
        }
        // The new cards are laid out before the child list is captured.
        grid.Reposition();
        gridList = grid.GetChildList();
    }

    public void SetUI()
    {
        // Collecting is allowed only when the selected card is the current reward day and
        // rewardTime reports it ready. Any other selection shows NOT_AVAILABLE.
        if (rewardTime.currentRewardIndex == selectedRewardIndex)
        {
            collectButton.isEnabled = rewardTime.IsRewardReady();
            if (rewardTime.IsRewardReady())
            {
                collectButtonLabel.text = Localization.Get("COLLECT");
            }
            else
            {
                collectButtonLabel.text = Localization.Get("NOT_AVAILABLE");
            }
        }
        else
        {
            collectButton.isEnabled = false;
            collectButtonLabel.text = Localization.Get("NOT_AVAILABLE");
        }
        if (selectedRewardIndex > 6)
        {
            grid.GetChildList()[selectedRewardIndex].GetComponent<CenterOnScrollView>().SetToCenter();
        }
        // The day label counts from 1: index 0 shows as day 1.
        selectedDayLabel.GetComponent<UILabel>().text = string.Format(Localization.Get("DAY_NUMBER"), selectedRewardIndex + 1);

        for (int i = 0; i < gridList.Count; i++)
        {
            // Cards up to and including lastRewardedInedx get a tick and alpha 0.3. With
            // lastRewardedInedx at 2, cards 0 to 2 are dimmed and card 3 onward stay fully
            // visible.
            if (i <= rewardTime.lastRewardedInedx)
            {
                gridList[i].GetComponent<DailyRewardItem>().tick.SetActive(true);
                gridList[i].GetComponent<UISprite>().alpha = 0.3f;
            }
            else
            {
                gridList[i].GetComponent<DailyRewardItem>().tick.SetActive(false);
                gridList[i].GetComponent<UISprite>().alpha = 1f;
            }

            // Every backlight is cleared here, and the SelectCard call below lights only the
            // selected card again.
            gridList[i].GetComponent<DailyRewardItem>().backLight.SetActive(false);
        }
        SelectCard(selectedRewardIndex);
        // The preview copies the icon, tint, name and count from the selected card's children,
        // exactly as InitializeGrid wrote them.
        UISprite[] uigridlist = gridList[selectedRewardIndex].GetComponentsInChildren<UISprite>();
        foreach (var item in uigridlist)
        {
            if(item.name == "Sprite")
            {
                selectedSprite.GetComponent<UISprite>().spriteName = item.spriteName;
                selectedSprite.GetComponent<UISprite>().color = item.color;
            }
        }

        UILabel[] uilabelgridlist = gridList[selectedRewardIndex].GetComponentsInChildren<UILabel>();
        foreach (var item in uilabelgridlist)
        {
            if (item.name == "NameLabel")
            {
                selectedNameLabel.GetComponent<UILabel>().text = item.text;
            }
            if (item.name == "MulLabel")
            {
                selectedNumberLabel.GetComponent<UILabel>().text = item.text;
            }
        }
        selectedDayLabel.GetComponent<UILabel>().text = string.Format(Localization.Get("DAY_NUMBER"), selectedRewardIndex + 1);
    }
    public void OnCollectButton()
    {
        // The button is turned off right away so repeated taps do nothing while the claim plays.
        // SetUI turns it back on later.
        collectButton.isEnabled = false;
        collectButtonLabel.GetComponent<UILocalize>().key = "NOT_AVAILABLE";

        if (rewardTime.IsRewardReady())
        {
            // The current index is captured before GetReward runs. The coroutine runs up to its
            // first yield straight away, so the tick, spin, selection and sound happen before
            // GetReward is called.
            StartCoroutine(UpdateAfterAward(1.2f, rewardTime.currentRewardIndex));
            rewardTime.GetReward();
        }
    }

    IEnumerator UpdateAfterAward(float delay, int index)
    {
        gridList[index].GetComponent<DailyRewardItem>().tick.SetActive(true);
        gridList[index].GetComponentInChildren<TweenRotation>().enabled = true;
        SelectCard(index);
        
        gridList[index].GetComponent<DailyRewardItem>().ClaimSoundEffect.invoke();
        yield return new WaitForSeconds(delay);
        gridList[index].GetComponent<DailyRewardItem>().ClaimParticleEffect.invoke();
        // After the delay, the selection moves to rewardTime's current index as GetReward left it,
        // and the whole UI is refreshed.
        SelectCard(rewardTime.currentRewardIndex);
        this.SetUI();
    }

    /// <summary>
    /// Returns the localization keys this menu reports: ON, OFF, and the names of three enums, each
    /// in upper case.
    /// </summary>
    public string[] GetKeys()
    {
        var ret = new List<string>();

        ret.Add("ON");
        ret.Add("OFF");

		ret.AddRange(Enum.GetNames(typeof(SteeringType)).Select(x => x.ToUpper() ));
		ret.AddRange(Enum.GetNames(typeof(QualityType)).Select(x => x.ToUpper() ));
		ret.AddRange(Enum.GetNames(typeof(AccelerationType)).Select(x => x.ToUpper() ));
        return ret.ToArray();
    }
}
