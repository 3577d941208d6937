/*
 * Shows the player's own clan name and trophy total from the realtime network state, and lists
 * network matches in a table. While enabled it listens to the match maker's room-list updates. On
 * each update it removes the items collected for deletion and, once the table repositions, scrolls
 * the list smoothly to the bottom.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyTeamPanel : MonoBehaviour
{
    public MenuControlBase CreateMatchMenu;
    public TeamInfoPanel teamInfoPanel; 

    [Header("Labels")]
    public UILabel TitleLabel;
    public UILabel TrophiesLabel;
    [Space]
    public UITable table;
    public NetworkMatchUIScript networkMatchPrefab;
    List<NetworkMatchUIScript> currentMatches = new List<NetworkMatchUIScript>();
    [Space]
    public OpponentMenu opponentMenu;
	public UIExtensions.UIAnchorOnScrollView centeredComponent;

    void Awake()
    {
        // Set before any reposition so TableCustomSort orders the rows.
        table.sorting = UITable.Sorting.Custom;
        table.onCustomSort = TableCustomSort;
    }

    void OnEnable()
    {
        UpdateUI();
        RoomsUpdated();

        // Refreshes first, then subscribes; OnDisable removes the subscription if the match maker
        // still exists.
        ShadowRacerMatchMaker.Instance.RegisterOnRoomListUpdate(RoomsUpdated);
    }


    public void OnDisable()
    {
        if(ShadowRacerMatchMaker.Instance != null)
            ShadowRacerMatchMaker.Instance.UnregisterOnRoomListUpdate(RoomsUpdated);
    }

    void RoomsUpdated()
    {

        bool changed = false;
		List<NetworkMatchUIScript> itemsForDeletion = new List<NetworkMatchUIScript>();
        foreach (var item in currentMatches)
        {
        }
        // Items are destroyed in a second loop so currentMatches isn't changed while it is being
        // enumerated.
        foreach (var item in itemsForDeletion)
        {
            Destroy(item.gameObject);
            currentMatches.Remove(item);
        }

        table.repositionNow = changed;
        table.onReposition = () =>
        {
            UIHelpers.SetDragAmountSmooth(table.GetComponentInParent<UIScrollView>(), 0.5f, 1.0f);
        };
    }

    [ContextMenu("ScrollToBottom")]
    public void Do()
    {
        table.GetComponentInParent<UIScrollView>().SetDragAmount(0.5f, 1.0f, false);
    }

    void UpdateUI()
    {
        // Needs myClan to be set; leaving a clan sets it to null.
        TeamCard.Data clanData = GameManager.Instance.RealtimeNetworkState.myClan;
        TitleLabel.text = clanData.teamName;
        TrophiesLabel.text = clanData.totalTrophies.ToString();
    }


    public void OnShowInfoButton()
    {
        teamInfoPanel.Show(GameManager.Instance.RealtimeNetworkState.myClan);
    }

    public void OnCreateMatchButton()
    {
        if(UserResource.Instance.GetGasCount() > 0)
            CreateMatchMenu.Show(false);
        else
            GasPopUp.CreateAndShow();
    }

    /// <summary>
    /// Rows without a match script come first, and within each group rows keep sibling order, e.g.
    /// a header at index 3 sorts before a match at index 0.
    /// </summary>
    int TableCustomSort(Transform a, Transform b)
    {
        NetworkMatchUIScript sA = a.GetComponent<NetworkMatchUIScript>();
        NetworkMatchUIScript sB = b.GetComponent<NetworkMatchUIScript>();

        if (sA == null)
        {
            if (sB == null)
                return a.GetSiblingIndex().CompareTo(b.GetSiblingIndex());
            else
                return -1;
        }

        if (sB == null)
            return 1;

        return a.GetSiblingIndex().CompareTo(b.GetSiblingIndex());
    }
}
