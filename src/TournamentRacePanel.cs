/*
 * Shows the progress of the tournament in play and pays out its prize when it ends. On enable it
 * hides the garage back button, resets tournament data on a first entrance, and calls SetUI. SetUI
 * fills the loss ticks, progress and labels from TournamentLogic and grants the prize if the
 * tournament is finished. It then starts a coroutine that animates the progress bar first and the
 * prize counters second. A gem/coin overload pair and a reward-score overload pair of
 * PlayAnimations and RewardAnimation serve the different modes. isGivingReward blocks the close
 * button from a finished payout until its reward animation ends.
 */
using System.Collections;
using System.Linq;
using UnityEngine.Events;
using UnityEngine;

public class TournamentRacePanel : MenuControlBase, IEzSaver
{
    public TournamentLogic tournamentLogic;
    #region Static Variables

    #endregion
    #region Public Variables

    [SerializeField]
    private GameObject RaceButton;

    public GameObject progressBar;
    public TournamentAwardLabel currentAwardLabel;
    public TournamentAwardLabel nextAwardLabel;
    public UITexture carTexture;
    public UILabel carNameLabel;
    public UILabel tournamentNameLabel;
    /// <summary>
    /// One tick per allowed loss; the array needs at least MaxLoses entries, because SetUI indexes
    /// it up to MaxLoses - 1.
    /// </summary>
    public UISprite[] tickSprites;
    public UILabel winCountLabel;
    public UILabel challengeProgressLabel;

    public OpenShopMenu CoinTotal;
    public Transform CoinParticleSource;
    public Transform CoinParticleTarget;
    public GameObject CoinParticlePrefab;

    public OpenShopMenu GemTotal;
    public Transform GemParticleSource;
    public Transform GemParticleTarget;
    public GameObject GemParticlePrefab;

    public AudioSource CountingAudio;
    public AudioSource ProgressAudio;

    public GameObject classCarTexture;
    public GameObject nextPrizeGameObject;
    public GameObject ContinueButton;
    public UITweener GemCoinShowTweener;

    public ResourceLabel RealAwardScoreLabel;

    #endregion

    #region Private Variables

    /// <summary>
    /// Holds the most recent particle made by ShowGiveAwardEffect; the gem particle overwrites the
    /// coin one.
    /// </summary>
    private GameObject particle;
    private GameObject GemParticle;

    /// <summary>
    /// Set when a finished tournament pays out and cleared at the end of either RewardAnimation
    /// overload. While it is set, CloseButton does nothing.
    /// </summary>
    private bool isGivingReward;

    #endregion

    #region MonoBehaviour Methods

    private void OnEnable()
    {
        tournamentLogic.garageBackButton.SetActive(false);

        // On a first entrance the counts are reset before SetUI reads them, so a new run starts
        // from zero.
        if (tournamentLogic.GetIsFirstEnterance())
        {
            tournamentLogic.ResetTournamentData();
        }

        SetUI();
    }

    void OnDisable()
    {
        tournamentLogic.garageBackButton.SetActive(true);
    }

    void Update()
    {

    }

    #endregion


    #region Public Functions

    /// <summary>
    /// Ignored while the prize animation runs. A first entrance returns to the main menu; otherwise
    /// the on-tournament main menu is loaded.
    /// </summary>
    public void CloseButton()
    {
        if (isGivingReward)
            return;

        if (tournamentLogic.GetIsFirstEnterance())
        {
            tournamentLogic.LoadMainMenu();
        }
        else
        {
            tournamentLogic.LoadMainMenuOnTournament();
        }
    }

    public void LetsGoButton()
    {
        LevelChange.LoadLevelAsync("MultiplayerMatchMaking");
    }

    public void OnInfoClick()
    {
        Debug.Log("OnInfoClick()");
    }

    #endregion


    #region Pirvate Methods

    private void SetUI() {
        // SetPrizes runs first so that previousPrize, currPrize and nextprize are current before
        // any label or payout uses them.
        tournamentLogic.SetPrizes();

        CoinTotal.UpdateValue((int)ScoreManager.Instance.userTotalClassicCash);
        GemTotal.UpdateValue(UserResource.Instance.GemCount);

        // Example: MaxLoses 3 with 1 loss shows tick 0 and hides ticks 1 and 2.
        for (int i = 0; i < tournamentLogic.MaxLoses; i++)
        {
            if (i < tournamentLogic.GetLosesCount())
            {
                tickSprites[i].gameObject.SetActive(true);
            }
            else
            {
                tickSprites[i].gameObject.SetActive(false);
            }
        }
        progressBar.GetComponent<UIProgressBar>().value = (float)tournamentLogic.GetLastWinsCount() / tournamentLogic.GetMaxWins();

        // These counts are taken before SetLastWinsToCurrent below. That way the animation starts
        // from the old count; read afterwards, both values would be equal and the bar would not
        // move.
        float winsCount = tournamentLogic.GetWinsCount();
        float lastWinsCount = tournamentLogic.GetLastWinsCount();
        int maxWins = tournamentLogic.GetMaxWins();

        if (tournamentLogic.IsWinsCountChanged())
        {
            Debug.Log("WINS COUNT IS " + winsCount);
            tournamentLogic.SetLastWinsToCurrent();
        }

        if (tournamentLogic.IsLosesCountChanged())
        {
            // Plays the scale tween on the newest loss tick: with 2 losses that is tick 1.
            TweenScale tweenScale = tickSprites[tournamentLogic.GetLosesCount() - 1].GetComponent<TweenScale>();
            tweenScale.PlayForward();
            tournamentLogic.SetLastLosesToCurrent();
        }

        if (tournamentLogic.GetMode() == TournamentMode.Special)
        {
            classCarTexture.SetActive(false);
            SpecialTournamentData specData = tournamentLogic.specialTournamentData.First(q => q.CardTournamentKey == tournamentLogic.GetTournamentDataId());
            //BIG CAR IMAGE
            carTexture.mainTexture = specData.CarTextures;
            carNameLabel.text = specData.CardName;
            tournamentNameLabel.GetComponent<UILocalize>().key = specData.CardTournamentKey;
        }
        else if (tournamentLogic.GetMode() == TournamentMode.Free)
        {
            carTexture.gameObject.SetActive(false);
            ClassTournamentData classData = tournamentLogic.classTournamentData.First(q => q.CardTournamentKey == tournamentLogic.GetTournamentDataId());
            //BIG CAR IMAGE

            classCarTexture.GetComponentInChildren<UILabel>().text = classData.tournamentClass.ToString();
            carNameLabel.text = classData.CardName;
            tournamentNameLabel.GetComponent<UILocalize>().key = classData.CardTournamentKey;
        }
        else if (tournamentLogic.GetMode() == TournamentMode.RewardTournament)
        {
            carTexture.gameObject.SetActive(false);
            classCarTexture.SetActive(false);
            var rewardData = TournamentLogic.rewardTournamentData;
            carNameLabel.text = rewardData.CardName;
            tournamentNameLabel.GetComponent<UILocalize>().key = rewardData.CardTournamentKey;
        }

        // Reward tournaments preview only the next reward score; the other modes preview gems and
        // coins.
        if (tournamentLogic.GetMode() == TournamentMode.RewardTournament)
            nextAwardLabel.UpdateUI(tournamentLogic.nextprize.rewardScore);
        else
            nextAwardLabel.UpdateUI(tournamentLogic.nextprize.gemCountPrize,
                                                tournamentLogic.nextprize.coinCountPrize);

        // show total wins count
        winCountLabel.text = tournamentLogic.GetWinsCount().ToString();

        // show progress bar status
        progressBar.GetComponent<UISlider>().value = lastWinsCount / maxWins;

        // Display last win status for progress bar
        challengeProgressLabel.text = " " + Localization.Get("CHALLENGE_PROGRESS") +
            "  " + tournamentLogic.GetWinsCount().ToString() + "/" + tournamentLogic.GetMaxWins().ToString() + " ";
            

        bool isTournamentFinished = tournamentLogic.IsTournamentFinished();

        // Coins and gems are granted here, before the coroutine below starts. It only animates the
        // totals up to these values.
        if (isTournamentFinished)
        {
            ItemMaster.GiveCoin(tournamentLogic.currPrize.coinCountPrize);
            ItemMaster.GiveGem(tournamentLogic.currPrize.gemCountPrize);

            // A history record is sent only when the prize carries a reward score above zero.
            if (tournamentLogic.currPrize.rewardScore > 0)
            {
                ReawardTournamentHistory.TournamentDetail tournamentDetail = new ReawardTournamentHistory.TournamentDetail
                {
                    losse = tournamentLogic.GetLosesCount(),
                    wins = tournamentLogic.GetWinsCount(),
                    multiplayer = tournamentLogic.GetMultiplayer(),
                    score = tournamentLogic.currPrize.rewardScore
                };
                RealRewardScoreSender.AddRecord(ReawardTournamentHistory.itemType.tournament, tournamentDetail);
            }

            // The next-prize preview and race button are hidden and the continue button shown; the
            // payout lock stays on until the reward animation ends.
            isGivingReward = true;
            nextPrizeGameObject.SetActive(false);
            RaceButton.SetActive(false);
            ContinueButton.SetActive(true);

            AnalyticsIntegration.Instance.LogCustomEvent("TournamentEnd",
                new System.Collections.Generic.Dictionary<string, object>()
                {
                    { "Name", tournamentLogic.GetTournamentDataId() },
                    { "Lose", tournamentLogic.GetLosesCount() },
                    { "Win", tournamentLogic.GetWinsCount() }
                });

        }
        else
        {
            ContinueButton.SetActive(false);
            // A particle left from an earlier payout is hidden when the tournament is still
            // running.
            if ((particle != null) && (GemParticle != null))
            {
                particle.SetActive(false);
                GemParticle.SetActive(false);
            }
        }

        // The reward tournament animates its reward score; the other modes animate gems and coins.
        if (tournamentLogic.GetMode()==TournamentMode.RewardTournament)
            StartCoroutine(PlayAnimations(lastWinsCount, winsCount, maxWins, tournamentLogic.previousPrize.rewardScore, tournamentLogic.currPrize.rewardScore, isTournamentFinished));
        else
            StartCoroutine(PlayAnimations(lastWinsCount, winsCount, maxWins, tournamentLogic.previousPrize.gemCountPrize, tournamentLogic.previousPrize.coinCountPrize, tournamentLogic.currPrize.gemCountPrize, tournamentLogic.currPrize.coinCountPrize, isTournamentFinished));

        // The finished tournament's data is cleared only after the coroutine has taken its mode and
        // prizes.
        if (isTournamentFinished)
            tournamentLogic.ResetTournamentData();
    }

    /// <summary>
    /// Runs the progress bar animation to completion, then the gem and coin reward animation.
    /// </summary>
    private IEnumerator PlayAnimations(float prevWins, float wins, float maxWins, int prevGem, int prevCoin, int gem, int coin, bool giveRewards)
    {
        yield return StartCoroutine(ProgressBarAnimation(prevWins, wins, maxWins));
        yield return StartCoroutine(RewardAnimation(prevGem,prevCoin,gem, coin, giveRewards));
    }
    /// <summary>
    /// Same order as the other overload, for the reward score.
    /// </summary>
    private IEnumerator PlayAnimations(float prevWins, float wins, float maxWins, int prevRealRewardScore, int realRewardScore, bool giveRewards)
    {
        yield return StartCoroutine(ProgressBarAnimation(prevWins, wins, maxWins));
        yield return StartCoroutine(RewardAnimation(prevRealRewardScore, realRewardScore, giveRewards));
    }

    /// <summary>
    /// The award label first shows the previous prize and counts the coin prize up, then moves the
    /// coin total. The same two steps follow for gems.
    /// </summary>
    private IEnumerator RewardAnimation(int previousGem, int previousCoin, int gem, int coin, bool giveRewards)
    {
        currentAwardLabel.UpdateUI(previousGem, previousCoin);
        yield return StartCoroutine(ShowNewAwardEffect(previousCoin, coin, currentAwardLabel.CoinAwardItem));
        // The prizes are already in the totals, so the count runs from the totals before them. It
        // only runs when rewards are given.
        yield return StartCoroutine(ShowGiveAwardEffect((int)ScoreManager.Instance.userTotalClassicCash - coin, giveRewards ? coin : 0, 
            CoinTotal, CoinParticlePrefab, CoinParticleSource.position, CoinParticleTarget));

        yield return StartCoroutine(ShowNewAwardEffect(previousGem, gem, currentAwardLabel.GemAwardItem));
        // Example: a gem total of 150 with a prize of 20 counts from 130 to 150. When giveRewards
        // is false the additive is 0 and nothing animates.
        yield return StartCoroutine(ShowGiveAwardEffect(UserResource.Instance.GemCount - gem, giveRewards ? gem : 0,
            GemTotal, GemParticlePrefab, GemParticleSource.position, GemParticleTarget));

        // Clearing the lock here lets CloseButton work again once both counters are done.
        isGivingReward = false;
        yield return null;
    }

    private IEnumerator RewardAnimation(int previousRealRewardScore, int realRewardScore, bool giveRewards)
    {
        currentAwardLabel.UpdateUI(previousRealRewardScore);

        yield return StartCoroutine(ShowNewAwardEffect(previousRealRewardScore, realRewardScore, currentAwardLabel.RealRewardScoreAwardItem));

        if(giveRewards)
        {
            // The prize is already in the stored reward score: counts up to it from the score before.
            RealAwardScoreLabel.Init(ItemMaster.GetCount(ItemMaster.ItemType.RealRewardScore) - realRewardScore);
            RealAwardScoreLabel.SetShow(true);

            // Waits out the show tween so the count starts once the label is fully visible.
            yield return new WaitForSeconds(RealAwardScoreLabel.ShowTweener.delay + RealAwardScoreLabel.ShowTweener.duration);

            // Counts up to the stored score, which already includes this prize.
            yield return StartCoroutine(RealAwardScoreLabel.UpdateWithAnimation(ItemMaster.GetCount(ItemMaster.ItemType.RealRewardScore), CoinParticleSource.position));

            RealAwardScoreLabel.SetShow(false);
            yield return new WaitForSeconds(RealAwardScoreLabel.ShowTweener.delay + RealAwardScoreLabel.ShowTweener.duration);
        }

        isGivingReward = false;
        yield return null;
    }

    /// <summary>
    /// Sets the slider to the old ratio and lerps only if wins increased. Example: 2 earlier wins,
    /// 3 now and 5 at most move it from 0.4 to 0.6.
    /// </summary>
    private IEnumerator ProgressBarAnimation(float lastWinsCnt, float currentWinsCnt, float maxWins)
    {
        UISlider slider = progressBar.GetComponent<UISlider>();
        slider.value = (lastWinsCnt / maxWins);
        if (currentWinsCnt > lastWinsCnt)
        {
            yield return StartCoroutine(UIUtilities.LerpSlider(slider, currentWinsCnt / maxWins, 1, ProgressAudio));
        }
    }

    /// <summary>
    /// An additive of zero skips everything. Otherwise a particle flies from source to target, and
    /// the total counts up from lastCount only when the attractor first reaches the target. The
    /// coroutine waits a fixed 2 seconds whether or not counting has finished.
    /// </summary>
    private IEnumerator ShowGiveAwardEffect(int lastCount, int additive, OpenShopMenu label, GameObject particlePrefab, Vector3 sourcePos, Transform targetTransform)
    {
        if (additive == 0)
            yield break;

        particle = Instantiate(particlePrefab);
        particle.GetComponent<ParticleAttractor>().OnFirstReach.AddListener(delegate ()
        {
            StartCoroutine(UIUtilities.CountingUp(lastCount, lastCount + additive, 1, 0, label.UpdateValue, CountingAudio));
        });
        particle.transform.parent = this.transform;
        particle.transform.position = sourcePos;
        particle.GetComponent<ParticleAttractor>().Target = targetTransform;

        yield return new WaitForSeconds(2);
    }

    /// <summary>
    /// Skips when the new value is not higher. The count-up coroutine is started but not awaited;
    /// the fixed 1-second wait is what paces the next step.
    /// </summary>
    private IEnumerator ShowNewAwardEffect(int currentCount, int newCount, AwardItem awardItem)
    {
        if (newCount <= currentCount)
            yield break;

        StartCoroutine(UIUtilities.CountingUp(currentCount, newCount, 1, 0,
            delegate (int count)
            {
                awardItem.UpdateUI(count);
            }
        , CountingAudio));
        yield return new WaitForSeconds(1);
    }

    #endregion
}
