/*
 * Builds the tournament selection screen and routes a chosen card into a race. Each time the panel
 * is enabled it reloads the saved per-tournament race counts and rebuilds the grid from scratch.
 * The grid gets an optional reward card (only in the Iran region), one card per active special
 * tournament and one per class tournament, with each card's transform kept in one of three section
 * lists. CheckTournament then enables or locks cards by comparing each card's localization key
 * with the tournament id stored in TournamentLogic, so it must run after InitializeCards. A click
 * hands the card's key to a handler that records the choice in TournamentLogic, sets GameManager
 * modes and loads the garage scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TournamentPanel : MenuControlBase, IEzSaver
{
    #region Static Variables

    #endregion


    #region Public Variables

    [SerializeField] public UIGrid grid;
    [SerializeField] public GameObject specialTournamentCardPrefab;
    [SerializeField] public GameObject freeTournamentCardPrefab;
    [SerializeField] public GameObject RewardeTournamentCardPrefab;
    [SerializeField] public UIScrollView tournamentCardScrollView;
    [SerializeField] public GameObject specHeader;
    [SerializeField] public GameObject freeHeader;
    [SerializeField] public GameObject rewardHeader;
    [SerializeField] public Color GemColor;
    /// <summary>
    /// Shown by setting alpha to 1 in OnEnable and hidden with alpha 0 in OnDisable; the GameObject
    /// itself stays active.
    /// </summary>
    [SerializeField] public UIPanel CoinGemPanel;
    /// <summary>
    /// Supplies the tournament data arrays, the id and mode of the tournament in progress, the
    /// first-entrance flag, and ChooseTournament for recording a selection.
    /// </summary>
    [SerializeField] public TournamentLogic tournamentLogic;
    [SerializeField] public UILabel DecreaseLabel;

    public AudioClip notEnoughMoneySound;
    public float volume = 1.0f;

    #endregion

    #region Private Variables

    bool isInitialized = false;
    /// <summary>
    /// Card transforms for each section, in creation order. They are cleared and refilled on every
    /// InitializeCards, and both header anchoring and CheckTournament read them.
    /// </summary>
    List<Transform> specGridList = new List<Transform>();
    List<Transform> freeGridList = new List<Transform>();
    List<Transform> rewardGridList = new List<Transform>();
    /// <summary>
    /// Reloaded from the "TournamentRaceCounts" save on every enable. A key whose count is above
    /// zero marks a tournament as played before, which makes its card show the real join price.
    /// </summary>
    TournamentRaceCounts tournamentRaceCounts;

    #endregion

    #region MonoBehaviour Methods

    void OnDisable()
    {
        CoinGemPanel.alpha = 0;
    }

    void OnEnable()
    {
        CoinGemPanel.alpha = 1;
        // Must be read before InitializeCards, because every card's join price is looked up in it.
        tournamentRaceCounts = this.ReadFromFile<TournamentRaceCounts>("TournamentRaceCounts");
        InitializeCards();
        // Runs after the cards exist, since it only touches cards held in the section lists.
        CheckTournament();
    }

    #endregion


    #region Public Functions

    /// <summary>
    /// Rebuilds every card and header from the current data. The reward card is made first, then
    /// special and class cards, each followed by grid.Reposition. Headers are anchored last,
    /// because anchoring needs the first and last card of each list.
    /// </summary>
    void InitializeCards()
    {
        isInitialized = true;

        foreach (Transform child in grid.GetChildList())
        {
            // DestroyImmediate removes old cards at once. A plain Destroy is deferred to the end
            // of the frame, so the old children would still be laid out by the Reposition calls
            // below.
            DestroyImmediate(child.gameObject);
        }

        // The lists must match the freshly emptied grid, or CheckTournament would reach for
        // destroyed cards.
        rewardGridList.Clear();
        specGridList.Clear();
        freeGridList.Clear();

        //if we are in Iran region add reward tournament card
        if (CarsDataCollection.Region == ZenvoTor.Region.Iran)
        {
            // The reward card is created before any other card and is the only entry in
            // rewardGridList.
            SetUpRewardTournamentCard();
        }

        for (int i = 0; i < tournamentLogic.specialTournamentData.Length; i++)
        {
            // Inactive special tournaments get no card, so a position in specGridList need not
            // match the same position in specialTournamentData.
            if (!tournamentLogic.specialTournamentData[i].Acive) continue;
            GameObject card = Instantiate(specialTournamentCardPrefab, grid.transform);
            // A per-iteration copy is captured by the click lambda. Capturing the loop variable i
            // would make every card read i's final value, which is past the end of the array.
            var index = i;

            var buttons = card.GetComponentsInChildren<UIButton>();
            foreach (var button in buttons)
            {
                // EventDelegate.Set replaces any existing onClick delegates, so every button
                // inside the card leads to the same handler with this card's key.
                EventDelegate.Set(button.onClick, () => OnSpecialCardClicked(tournamentLogic.specialTournamentData[index].CardTournamentKey));
            }
            card.transform.localScale = new Vector3(1f, 1f, 1f);
            card.GetComponent<UIDragScrollView>().scrollView = tournamentCardScrollView;

            int tournamentRace = 0;
            // if this is the first time the tournament gets played
            // join price will be zero
            int JoinPrice = 0;
            // Example: a stored count of 3 for this key gives the tournament's JoinPrice,
            // truncated to int. A missing key or a count of 0 leaves the price at 0.
            if (tournamentRaceCounts.RaceData.TryGetValue(tournamentLogic.specialTournamentData[i].CardTournamentKey, out tournamentRace) && tournamentRace > 0)
            {
                JoinPrice = (int)tournamentLogic.specialTournamentData[i].JoinPrice;
            }

            card.GetComponent<TournamentCardItems>().SetGemCountLabel(JoinPrice);
            card.GetComponent<TournamentCardItems>().carTextureLabel.mainTexture = tournamentLogic.specialTournamentData[i].CarTextures;
            card.GetComponent<TournamentCardItems>().tournamentNameLabel.GetComponent<UILocalize>().key = tournamentLogic.specialTournamentData[i].CardTournamentKey;
            card.GetComponent<TournamentCardItems>().carNameLabel.text = tournamentLogic.specialTournamentData[i].CardName;

            // The award label shows the summed gem and coin prizes of every stage.
            card.GetComponent<TournamentCardItems>().AwardLabel.UpdateUI(tournamentLogic.specialTournamentData[i].GetSumOfPrizes().gemCountPrize,
                                                 tournamentLogic.specialTournamentData[i].GetSumOfPrizes().coinCountPrize);

            specGridList.Add(card.transform);
        }

        grid.Reposition();

        for (int i = 0; i < tournamentLogic.classTournamentData.Length; i++)
        {
            GameObject card = Instantiate(freeTournamentCardPrefab, grid.transform);
            var index = i;

            var buttons = card.GetComponentsInChildren<UIButton>();
            foreach (var button in buttons)
            {
                // The key string is captured directly instead of an index; the effect is the same
                // per-card binding as for special cards.
                string key = tournamentLogic.classTournamentData[i].CardTournamentKey;
                EventDelegate.Set(button.onClick, () => OnFreeCardClicked(key));
            }

            card.transform.localScale = new Vector3(1f, 1f, 1f);
            card.GetComponent<UIDragScrollView>().scrollView = tournamentCardScrollView;

            int tournamentRace = 0;
            // if this is the first time the tournament gets played
            // join price will be zero
            int JoinPrice = 0;
            if (tournamentRaceCounts.RaceData.TryGetValue(tournamentLogic.classTournamentData[i].CardTournamentKey, out tournamentRace) && tournamentRace > 0)
            {
                JoinPrice = (int)tournamentLogic.classTournamentData[i].JoinPrice;
            }

            card.GetComponent<TournamentCardItems>().SetGemCountLabel(JoinPrice);
            // Class cards show the class name as text where special cards show a car texture.
            card.GetComponent<TournamentCardItems>().carTextureClassLabel.text = tournamentLogic.classTournamentData[i].tournamentClass.ToString();
            card.GetComponent<TournamentCardItems>().tournamentNameLabel.GetComponent<UILocalize>().key = tournamentLogic.classTournamentData[i].CardTournamentKey;
            card.GetComponent<TournamentCardItems>().carNameLabel.text = tournamentLogic.classTournamentData[i].CardName;

            TournamentPrizes[] tournamentPrizes = tournamentLogic.classTournamentData[i].prizes;
            card.GetComponent<TournamentCardItems>().AwardLabel.UpdateUI(tournamentLogic.classTournamentData[i].GetSumOfPrizes().gemCountPrize,
                                                 tournamentLogic.classTournamentData[i].GetSumOfPrizes().coinCountPrize);

            freeGridList.Add(card.transform);
        }

        grid.Reposition();

        // Half the special card's collider width. The float is cast to int before the integer
        // division, so a width of 301.6 gives 301 / 2 = 150. All three headers use this value to
        // extend half a card past the first and last card anchors.
        int DevideHalf = (int)specialTournamentCardPrefab.GetComponent<BoxCollider>().size.x / 2;
        // Same condition that decides card creation, so specGridList has at least one entry when
        // it is indexed here.
        if (tournamentLogic.specialTournamentData.Count(q => q.Acive == true) > 0)
        {
            specHeader.GetComponent<UISprite>().leftAnchor.target = specGridList[0].transform;
            specHeader.GetComponent<UISprite>().leftAnchor.absolute = -DevideHalf;
            specHeader.GetComponent<UISprite>().rightAnchor.target = specGridList[specGridList.Count - 1].transform;
            specHeader.GetComponent<UISprite>().rightAnchor.absolute = DevideHalf;
        }
        else
        {
            specHeader.SetActive(false);
        }

        // Every class tournament gets a card, so a non-empty array guarantees freeGridList[0]
        // exists.
        if (tournamentLogic.classTournamentData.Length > 0)
        {
            freeHeader.GetComponent<UISprite>().leftAnchor.target = freeGridList[0].transform;
            freeHeader.GetComponent<UISprite>().leftAnchor.absolute = -DevideHalf;
            freeHeader.GetComponent<UISprite>().rightAnchor.target = freeGridList[freeGridList.Count - 1].transform;
            freeHeader.GetComponent<UISprite>().rightAnchor.absolute = DevideHalf;
        }
        else
        {
            freeHeader.SetActive(false);
        }

        //if we are in Iran region add reward tournament header
        if (CarsDataCollection.Region == ZenvoTor.Region.Iran)
        {
            // The reward card was created under the same region check, so rewardGridList is
            // non-empty here. The header is shown only while the reward tournament state is
            // started.
            if (TournamentLogic.rewardTournamentData.aciveState == RewardTournamentData.State.started)
            {
                rewardHeader.gameObject.SetActive(true);
                rewardHeader.GetComponent<UISprite>().leftAnchor.target = rewardGridList[0].transform;
                rewardHeader.GetComponent<UISprite>().leftAnchor.absolute = -DevideHalf;
                rewardHeader.GetComponent<UISprite>().rightAnchor.target = rewardGridList[rewardGridList.Count - 1].transform;
                rewardHeader.GetComponent<UISprite>().rightAnchor.absolute = DevideHalf;
            }
            else
            {
                rewardHeader.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Builds the single reward tournament card from the static
    /// TournamentLogic.rewardTournamentData. Its award label shows the summed reward score instead
    /// of gems and coins.
    /// </summary>
    private void SetUpRewardTournamentCard()
    {
        GameObject card = Instantiate(RewardeTournamentCardPrefab, grid.transform);

        // Every button in the card is bound to OnRewardTornamentButton, which needs no key because
        // there is only one reward tournament.
        card.GetComponentsInChildren<UIButton>().ToList().ForEach(b => EventDelegate.Set(b.onClick, () => OnRewardTornamentButton()));

        card.transform.localScale = new Vector3(1f, 1f, 1f);
        card.GetComponent<UIDragScrollView>().scrollView = tournamentCardScrollView;


        int tournamentRace = 0;
        // if this is the first time the tournament gets played
        // join price will be zero
        int JoinPrice = 0;
        if (tournamentRaceCounts.RaceData.TryGetValue(TournamentLogic.rewardTournamentData.CardTournamentKey, out tournamentRace) && tournamentRace > 0)
        {
            JoinPrice = (int)TournamentLogic.rewardTournamentData.JoinPrice;
        }

        card.GetComponent<TournamentCardItems>().SetGemCountLabel(JoinPrice);
        card.GetComponent<TournamentCardItems>().tournamentNameLabel.GetComponent<UILocalize>().key = TournamentLogic.rewardTournamentData.CardTournamentKey;
        card.GetComponent<TournamentCardItems>().carNameLabel.text = TournamentLogic.rewardTournamentData.CardName;
        card.GetComponent<TournamentCardItems>().AwardLabel.UpdateUI(TournamentLogic.rewardTournamentData.GetSumOfPrizes().rewardScore);

        grid.Reposition();

        rewardGridList.Add(card.transform);
    }

    /// <summary>
    /// Starts or resumes the reward tournament. Outside the started state it shows a message box
    /// and does nothing else.
    /// </summary>
    public void OnRewardTornamentButton()
    {
        if (TournamentLogic.rewardTournamentData.aciveState != RewardTournamentData.State.started)
        {
            EzMessageBox.Show("تورنومنت نوروز از ساعت 18 تا 22 فعال میباشد.");
            return;
        }

        // Ignores the click while a different tournament is in progress. Example: stored id "A",
        // not a first entrance, this key "B" → return. With stored id "A" the click goes through
        // and resumes it.
        if (!string.IsNullOrEmpty(tournamentLogic.GetTournamentDataId()) && tournamentLogic.GetTournamentDataId() != TournamentLogic.rewardTournamentData.CardTournamentKey && !tournamentLogic.GetIsFirstEnterance())
        {
            return;
        }

        // The selection is recorded before the GameManager modes are set and the garage scene
        // loads, so the next scene can read it.
        tournamentLogic.ChooseTournament(TournamentLogic.rewardTournamentData.CardTournamentKey, TournamentMode.RewardTournament, TournamentLogic.rewardTournamentData.prizeMultiplier);

        GameManager.Instance.gameMode = GameMode.RealtimeNetwork;
        GameManager.Instance.realTimeMode = RealTimeMode.Tournament;
        GameManager.Instance.tournamentMode = TournamentMode.RewardTournament;
        LevelChange.LoadLevelAsync("ClassicGarage");
    }

    /// <summary>
    /// On a first entrance every card is enabled. Otherwise the section matching the stored mode
    /// enables only the card whose localization key equals the stored id and disables the rest.
    /// Cards in other sections are all disabled; reward cards are disabled with false, special and
    /// free cards with true. Matching depends on the keys set in InitializeCards.
    /// </summary>
    public void CheckTournament()
    {
        //If Player Did not well play the tournament he's first enterance will be True and only in this situation enable all TournamentCards
        if (tournamentLogic.GetIsFirstEnterance())
        {
            for (int i = 0; i < specGridList.Count; i++)
            {
                specGridList[i].GetComponent<TournamentCardItems>().EnableCard(true);
            }
            for (int i = 0; i < freeGridList.Count; i++)
            {
                freeGridList[i].GetComponent<TournamentCardItems>().EnableCard(true);
            }
            for (int i = 0; i < rewardGridList.Count; i++)
            {
                rewardGridList[i].GetComponent<TournamentCardItems>().EnableCard(true);
            }
        }
        else
        {
            string Id = tournamentLogic.GetTournamentDataId();

            if (tournamentLogic.GetMode() == TournamentMode.Special)
            {
                for (int i = 0; i < specGridList.Count; i++)
                {
                    TournamentCardItems specTournamentCardItems = specGridList[i].GetComponent<TournamentCardItems>();
                    // Card identity comes from the UILocalize key written in InitializeCards, not
                    // from the list position.
                    if (specTournamentCardItems.tournamentNameLabel.GetComponent<UILocalize>().key == Id)
                    {
                        specTournamentCardItems.EnableCard(false);
                    }
                    else
                    {
                        specTournamentCardItems.DisableCard(true);
                    }
                }
                for (int i = 0; i < freeGridList.Count; i++)
                {
                    freeGridList[i].GetComponent<TournamentCardItems>().DisableCard(true);
                }
                for (int i = 0; i < rewardGridList.Count; i++)
                {
                    rewardGridList[i].GetComponent<TournamentCardItems>().DisableCard(false);
                }
            }
            else if (tournamentLogic.GetMode() == TournamentMode.Free)
            {
                for (int i = 0; i < freeGridList.Count; i++)
                {
                    TournamentCardItems specTournamentCardItems = freeGridList[i].GetComponent<TournamentCardItems>();
                    if (specTournamentCardItems.tournamentNameLabel.GetComponent<UILocalize>().key == Id)
                    {
                        specTournamentCardItems.EnableCard(false);
                    }
                    else
                    {
                        specTournamentCardItems.DisableCard(true);
                    }
                }
                for (int i = 0; i < specGridList.Count; i++)
                {
                    specGridList[i].GetComponent<TournamentCardItems>().DisableCard(true);
                }

                for (int i = 0; i < rewardGridList.Count; i++)
                {
                    rewardGridList[i].GetComponent<TournamentCardItems>().DisableCard(false);
                }
            }
            else if (tournamentLogic.GetMode() == TournamentMode.RewardTournament)
            {
                for (int i = 0; i < rewardGridList.Count; i++)
                {
                    TournamentCardItems specTournamentCardItems = rewardGridList[i].GetComponent<TournamentCardItems>();
                    if (specTournamentCardItems.tournamentNameLabel.GetComponent<UILocalize>().key == Id)
                    {
                        specTournamentCardItems.EnableCard(false);
                    }
                    else
                    {
                        // The other reward cards are disabled with false, like reward cards in the
                        // other branches, not with true like special and free cards.
                        specTournamentCardItems.DisableCard(false);
                    }
                }

                for (int i = 0; i < specGridList.Count; i++)
                {
                    specGridList[i].GetComponent<TournamentCardItems>().DisableCard(true);
                }
                for (int i = 0; i < freeGridList.Count; i++)
                {
                    freeGridList[i].GetComponent<TournamentCardItems>().DisableCard(true);
                }
            }
        }

    }

    /// <summary>
    /// Uses the same in-progress guard as the reward button. The data is found by key with First;
    /// the key always comes from a card built from this same array.
    /// </summary>
    public void OnSpecialCardClicked(string id)
    {
        if ( !string.IsNullOrEmpty(tournamentLogic.GetTournamentDataId()) && tournamentLogic.GetTournamentDataId() != id && !tournamentLogic.GetIsFirstEnterance()) {
            return;
        }

        tournamentLogic.ChooseTournament(id, TournamentMode.Special, tournamentLogic.specialTournamentData.First(q => q.CardTournamentKey == id).prizeMultiplier);

        GameManager.Instance.gameMode = GameMode.RealtimeNetwork;
        GameManager.Instance.realTimeMode = RealTimeMode.Tournament;
        GameManager.Instance.tournamentMode = TournamentMode.Special;

        var specData = tournamentLogic.specialTournamentData.First(q => q.CardTournamentKey == id);
        // Brand and model names are joined with no separator.
        GameManager.Instance.tournamentCarName = specData.carBrandName + specData.carModelName;

        LevelChange.LoadLevelAsync("ClassicGarage");
    }

    /// <summary>
    /// Same flow as the special handler, but it records the tournament class in GameManager instead
    /// of a car name.
    /// </summary>
    public void OnFreeCardClicked(string id)
    {
        if (!string.IsNullOrEmpty(tournamentLogic.GetTournamentDataId()) && tournamentLogic.GetTournamentDataId() != id && !tournamentLogic.GetIsFirstEnterance())
        {
            return;
        }

        tournamentLogic.ChooseTournament(id, TournamentMode.Free, tournamentLogic.classTournamentData.First(q => q.CardTournamentKey == id).prizeMultiplier);

        GameManager.Instance.gameMode = GameMode.RealtimeNetwork;
        GameManager.Instance.realTimeMode = RealTimeMode.Tournament;
        GameManager.Instance.tournamentMode = TournamentMode.Free;

        var classData = tournamentLogic.classTournamentData.First(q => q.CardTournamentKey == id);
        GameManager.Instance.tournamentClass = classData.tournamentClass;

        LevelChange.LoadLevelAsync("ClassicGarage");
    }

    /// <summary>
    /// Maps 0 to class C, 1 to B and 2 to A; any other index keeps the default A. Returns true as
    /// soon as one bought car of that class is found, and false if none is.
    /// </summary>
    private bool IsCarUnlocked(int index)
    {
        CarData.Class carClass = CarData.Class.A;
        switch (index)
        {
            case 0:
                carClass = CarData.Class.C;
                break;
            case 1:
                carClass = CarData.Class.B;
                break;
            case 2:
                carClass = CarData.Class.A;
                break;
        }
        foreach (CarData car in CarsDataCollection.Instance.CarsData)
        {
            if (car.carClass != carClass) continue;
            if (car.userCarData.IsBought)
            {
                return true;
            }
        }
        return false;
    }

    #endregion


    #region Private Methods

    #endregion

}

/// <summary>
/// Serializable prize record holding gem, coin and reward-score amounts.
/// </summary>
[System.Serializable]
public class TournamentPrizes
{
    public safeInt gemCountPrize;
    public safeInt coinCountPrize;
    public safeInt rewardScore;

    /// <summary>
    /// Copies all three amounts from another record, or sets them to zero when given null.
    /// </summary>
    public void Set(TournamentPrizes tournamentPrize)
    {
        if (tournamentPrize != null)
        {
            gemCountPrize = tournamentPrize.gemCountPrize;
            coinCountPrize = tournamentPrize.coinCountPrize;
            rewardScore = tournamentPrize.rewardScore;
        }
        else
        {
            gemCountPrize = 0;
            coinCountPrize = 0;
            rewardScore = 0;
        }
    }
}
