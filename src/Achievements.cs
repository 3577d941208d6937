/*
 * Tracks driving milestones, unlocks each achievement once, saves the state and shows a fading
 * popup. Game code feeds it counters, collisions, speeds, high scores and match results. Each
 * check method compares a value against fixed thresholds, sets Got on the matching AchivementUnit
 * in data, saves to "AchivementsNEW.data" and calls ShowNotify, whose timestamp Update uses to
 * fade the popup in and out. Start keeps a single persistent instance, and Init loads data and
 * builds the icon and text lookups from IconsKeyList. OnGameLevelLoaded must run for each level to
 * reset run counters, hook collisions and attach TopSpeedMonitor to the player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Achievements : MonoBehaviourSingleton, IPaymentListener, IEzSaver, ILocalizeKeys
{
    /// <summary>
    /// Set by Start to the first instance; any later instance destroys itself.
    /// </summary>
    public static Achievements Instance;
    /// <summary>
    /// Saved achievement state. LoadData replaces the whole object, so references into it taken
    /// before a reload still point at the old object.
    /// </summary>
    public AchivementData data;

    /// <summary>
    /// Achievement ids, used as keys in AchivementData, in the inspector KeyValue list and in the
    /// lookups built by Init.
    /// </summary>
    public enum NotificationType
    {
        Buy, Accidents_100, CloseTakes_50, CloseTakes_100, CloseTakes_250, CloseTakes_500,
        ZicZac_3, ZicZac_5, ZicZac_7, ZicZac_10, Gone30Km, Gone50Km, Gone85Km, Gone100Km,
        WantedPerfect, CloseTakeCombo_30, CloseTakeCombo_50, CloseTakeCombo_100, CloseTakeCombo_200,
        TopSpeedHolded_20, TopSpeedHolded_60, TopSpeedHolded_100, TopSpeedHolded_180, NissanBought, Speed250, HighScore_100000,
        HighScore_250000, HighScore_500000, HighScore_1000000, CopPerfect, SerialWinner_5, SerialWinner_10,
        SerialWinner_50, Champion_30, Champion_60
    }

    /// <summary>
    /// Per-run counters that OnGameLevelLoaded resets to zero. Check reads the first two;
    /// UpdateTopSpeed grows and clears the hold time in seconds.
    /// </summary>
    [HideInInspector] public safeInt CloseTakeAmount = 0;
    [HideInInspector] public safeInt ZicZacAmount = 0;
    [HideInInspector] public safeFloat TopSpeedHoldTime = 0;

    private safeFloat distance = 0;
    /// <summary>
    /// Run distance, which Check compares only in Classic Endless mode. The setter runs Check only
    /// when the value changes, so writing the same distance every frame does no work. Example:
    /// going from 29.9 to 30.1 unlocks Gone30Km, since the test is strictly greater than 30.
    /// </summary>
    public float Distance
    {
        get { return distance; }
        set
        {
            if (distance != value)
            {
                distance = value;
                Check();
            }
        }
    }

    /// <summary>
    /// Seconds the popup stays up after the last ShowNotify before Update starts fading it.
    /// FadeSpeed is alpha change per unscaled second, so 1 gives a one-second fade.
    /// </summary>
    public float ShownDelay = 6;
    public float FadeSpeed = 1;
    /// <summary>
    /// Fallbacks that ShowNotify uses when a type has no entry in Icons or Keys.
    /// </summary>
    public string DefaultIcon;
    public string DefaultText;

    /// <summary>
    /// Inspector list that Init turns into the four lookups below; listing a type twice makes
    /// Dictionary.Add throw during Init.
    /// </summary>
    public KeyValue[] IconsKeyList;
    
    /// <summary>
    /// Stays null when IconsKeyList is null; ShowNotify checks for that.
    /// </summary>
    [HideInInspector]
    public Dictionary<NotificationType, string> Icons;
    [HideInInspector]
    public Dictionary<NotificationType, string> Keys;
    [HideInInspector]
    public Dictionary<NotificationType, string> DescKeys;
    [HideInInspector]
    public Dictionary<NotificationType, ItemMaster.ItemComplex> RewardDic;

    public GameObject UIObj;
    public UIWidget Container;
    public UILabel TextLabel;
    public UISprite IconSpr;

    /// <summary>
    /// Maps string ids to enum values for getNotificationByKey. Some strings differ from the enum
    /// names ("Ziczac_3", "Bought", "WantedAllLevelsPerfect"), and NissanBought and CopPerfect have
    /// no entry.
    /// </summary>
    private Dictionary<string, NotificationType> dict = new Dictionary<string, NotificationType>()
    {
        {"Accidents_100",NotificationType.Accidents_100},
        {"CloseTakes_50",NotificationType.CloseTakes_50},
        {"CloseTakes_100",NotificationType.CloseTakes_100},
        {"CloseTakes_250",NotificationType.CloseTakes_250},
        {"CloseTakes_500",NotificationType.CloseTakes_500},
        {"Ziczac_3",NotificationType.ZicZac_3},
        {"Ziczac_5",NotificationType.ZicZac_5},
        {"Ziczac_7",NotificationType.ZicZac_7},
        {"Ziczac_10",NotificationType.ZicZac_10},
        {"Bought",NotificationType.Buy},
        {"Gone30Km",NotificationType.Gone30Km},
        {"Gone50Km",NotificationType.Gone50Km},
        {"Gone85Km",NotificationType.Gone85Km},
        {"Gone100Km",NotificationType.Gone100Km},
        {"WantedAllLevelsPerfect",NotificationType.WantedPerfect},
        {"CloseTakeCombo_30",NotificationType.CloseTakeCombo_30},
        {"CloseTakeCombo_50",NotificationType.CloseTakeCombo_50},
        {"CloseTakeCombo_100",NotificationType.CloseTakeCombo_100},
        {"CloseTakeCombo_200",NotificationType.CloseTakeCombo_200},
        {"TopSpeedHolded_20",NotificationType.TopSpeedHolded_20},
        {"TopSpeedHolded_60",NotificationType.TopSpeedHolded_60},
        {"TopSpeedHolded_100",NotificationType.TopSpeedHolded_100},
        {"TopSpeedHolded_180",NotificationType.TopSpeedHolded_180},
        {"Speed250",NotificationType.Speed250},
        {"HighScore_100000",NotificationType.HighScore_100000},
        {"HighScore_250000",NotificationType.HighScore_250000},
        {"HighScore_500000",NotificationType.HighScore_500000},
        {"HighScore_1000000",NotificationType.HighScore_1000000},
        {"SerialWinner_5",NotificationType.SerialWinner_5},
        {"SerialWinner_10",NotificationType.SerialWinner_10},
        {"SerialWinner_50",NotificationType.SerialWinner_50},
        {"Champion_30",NotificationType.Champion_30},
        {"Champion_60",NotificationType.Champion_60}
    };

    /// <summary>
    /// Saved flags for one achievement: Got marks it unlocked and Claimed marks its reward as
    /// taken. The operators let a unit be tested like a bool, so data[t] == false means not yet
    /// unlocked.
    /// </summary>
    [Serializable]
    public class AchivementUnit
    {
        public static bool operator true(AchivementUnit unit)
        {
            return unit.Got;
        }

        public static bool operator false(AchivementUnit unit)
        {
            return !unit.Got;
        }

        /// <summary>
        /// Treats a null unit as not unlocked.
        /// </summary>
        public static bool operator !(AchivementUnit unit)
        {
            if ((object)unit == null)
                return true;

            return !unit.Got;
        }

        /// <summary>
        /// Equality between two units compares both Got and Claimed, while == against a bool looks
        /// only at Got. GetHashCode combines the same two flags.
        /// </summary>
        public override bool Equals(object obj)
        {
            AchivementUnit target = obj as AchivementUnit;

            if ((object)target == null)
                return false;

            return Got == target.Got && Claimed == target.Claimed;
        }

        public override int GetHashCode()
        {
            return Got.GetHashCode() ^ Claimed.GetHashCode();
        }

        public static bool operator ==(AchivementUnit unit1, bool value)
        {
            return unit1.Got == value;
        }

        public static bool operator !=(AchivementUnit unit1, bool value)
        {
            return unit1.Got != value;
        }

        public bool Got;
        public bool Claimed;
        public bool SaveInGoogle;
    }

    /// <summary>
    /// Uses the Dictionary indexer, so an unknown key throws KeyNotFoundException.
    /// </summary>
    public NotificationType getNotificationByKey(string key)
    {
        return this.dict[key];
    }

    /// <summary>
    /// Keeps one instance across scene loads. Init runs only for the first instance, so a duplicate
    /// in a newly loaded scene is destroyed before it touches data.
    /// </summary>
    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
            Init();
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Uses unscaled time so the popup still fades while the game is paused. Example with
    /// ShownDelay 6 and FadeSpeed 1: alpha rises to 1 within a second of ShowNotify, holds until 6
    /// seconds after it, then falls to 0 over a second. The component then disables itself until
    /// the next ShowNotify enables it.
    /// </summary>
    void Update()
    {
        if (Time.unscaledTime > LastShownTime + ShownDelay)
        {
            Container.alpha = Mathf.MoveTowards(Container.alpha, 0, FadeSpeed * Time.unscaledDeltaTime);
            if (Container.alpha <= 0)
            {
                enabled = false;
            }
        }
        else
        {
            Container.alpha = Mathf.MoveTowards(Container.alpha, 1, FadeSpeed * Time.unscaledDeltaTime);
        }
    }

    /// <summary>
    /// Reloads state from the save file, dropping any unsaved changes in data.
    /// </summary>
    public override void UpdateData()
    {
        LoadData();
    }

    /// <summary>
    /// Tests the thresholds for close takes, zigzags, total accidents and, in Classic Endless only,
    /// distance. Each unlock saves and shows its popup at once. Because ShowNotify replaces the
    /// icon and text, several unlocks in one call leave only the last visible. Example:
    /// CloseTakeAmount jumping from 0 to 120 unlocks CloseTakes_50 and CloseTakes_100 but shows
    /// only the 100 popup.
    /// </summary>
    public void Check()
    {
        if(!data[NotificationType.CloseTakes_50].Got && CloseTakeAmount >= 50)
        {
            data[NotificationType.CloseTakes_50].Got = true;
            Save();
            ShowNotify(NotificationType.CloseTakes_50, 50);
        }

        if (!data[NotificationType.CloseTakes_100].Got && CloseTakeAmount >= 100)
        {
            data[NotificationType.CloseTakes_100].Got = true;
            Save();
            ShowNotify(NotificationType.CloseTakes_100, 100);
        }

        if (!data[NotificationType.CloseTakes_250].Got && CloseTakeAmount >= 250)
        {
            data[NotificationType.CloseTakes_250].Got = true;
            Save();
            ShowNotify(NotificationType.CloseTakes_250, 250);
        }

        if (!data[NotificationType.CloseTakes_500].Got && CloseTakeAmount >= 500)
        {
            data[NotificationType.CloseTakes_500].Got = true;
            Save();
            ShowNotify(NotificationType.CloseTakes_500, 500);
        }

        // AccidentsAmount lives in data, so it counts across runs, unlike the per-run counters.
        if (!data[NotificationType.Accidents_100].Got && data.AccidentsAmount >= 100)
        {
            data[NotificationType.Accidents_100].Got = true;
            Save();
            ShowNotify(NotificationType.Accidents_100, 100);
        }

        if (!data[NotificationType.ZicZac_3].Got && ZicZacAmount >= 3)
        {
            data[NotificationType.ZicZac_3].Got = true;
            Save();
            ShowNotify(NotificationType.ZicZac_3, 3);
        }
        if (!data[NotificationType.ZicZac_5].Got && ZicZacAmount >= 5)
        {
            data[NotificationType.ZicZac_5].Got = true;
            Save();
            ShowNotify(NotificationType.ZicZac_5, 5);
        }
        if (!data[NotificationType.ZicZac_7].Got && ZicZacAmount >= 7)
        {
            data[NotificationType.ZicZac_7].Got = true;
            Save();
            ShowNotify(NotificationType.ZicZac_7, 7);
        }

        if (data[NotificationType.ZicZac_10] == false && ZicZacAmount >= 10)
        {
            data[NotificationType.ZicZac_10].Got = true;
            Save();
            ShowNotify(NotificationType.ZicZac_10, 10);
        }

        // Distance thresholds are strict (greater than), unlike the inclusive counters above.
        if (GameManager.Instance.gameMode == GameMode.Classic && GameManager.Instance.classicGameMode == ClassicGameMode.Endless)
        {

            if (data[NotificationType.Gone30Km] == false && Distance > 30)
            {
                data[NotificationType.Gone30Km].Got = true;
                Save();
                ShowNotify(NotificationType.Gone30Km);
            }

            if (data[NotificationType.Gone50Km] == false && Distance > 50)
            {
                data[NotificationType.Gone50Km].Got = true;
                Save();
                ShowNotify(NotificationType.Gone50Km);
            }

            if (data[NotificationType.Gone85Km] == false && Distance > 85)
            {
                data[NotificationType.Gone85Km].Got = true;
                Save();
                ShowNotify(NotificationType.Gone85Km);
            }

            if (data[NotificationType.Gone100Km] == false && Distance > 100)
            {
                data[NotificationType.Gone100Km].Got = true;
                Save();
                ShowNotify(NotificationType.Gone100Km);
            }
        }
    }

    /// <summary>
    /// Tests one combo length against 30, 50, 100 and 200; a single combo of 120 unlocks the first
    /// three in one call.
    /// </summary>
    public void CheckCloseCombo(int combo)
    {

        if (data[NotificationType.CloseTakeCombo_30] == false && combo >= 30)
        {
            data[NotificationType.CloseTakeCombo_30].Got = true;
            Save();
            ShowNotify(NotificationType.CloseTakeCombo_30);
        }

        if (data[NotificationType.CloseTakeCombo_50] == false && combo >= 50)
        {
            data[NotificationType.CloseTakeCombo_50].Got = true;
            Save();
            ShowNotify(NotificationType.CloseTakeCombo_50);
        }

        if (data[NotificationType.CloseTakeCombo_100] == false && combo >= 100)
        {
            data[NotificationType.CloseTakeCombo_100].Got = true;
            Save();
            ShowNotify(NotificationType.CloseTakeCombo_100);
        }

        if (data[NotificationType.CloseTakeCombo_200] == false && combo >= 200)
        {
            data[NotificationType.CloseTakeCombo_200].Got = true;
            Save();
            ShowNotify(NotificationType.CloseTakeCombo_200);
        }
    }

    /// <summary>
    /// Meant to be called every frame, and skipped entirely in Career mode. Hold time grows by
    /// scaled Time.deltaTime while at top speed and drops to zero as soon as the flag is false, so
    /// only an unbroken stretch counts. Example: 50 seconds, a one-frame drop, then 50 more seconds
    /// never unlocks TopSpeedHolded_60.
    /// </summary>
    public void UpdateTopSpeed(bool InTopSpeed)
    {
        if(GameManager.Instance.gameMode == GameMode.Career)
        {
            return;
        }

        if(InTopSpeed)
        {
            TopSpeedHoldTime += Time.deltaTime;
        }
        else
        {
            TopSpeedHoldTime = 0;
        }

        if(data[NotificationType.TopSpeedHolded_20] == false && TopSpeedHoldTime > 20)
        {
            data[NotificationType.TopSpeedHolded_20].Got = true;
            Save();
            ShowNotify(NotificationType.TopSpeedHolded_20, 10);
        }

        if (data[NotificationType.TopSpeedHolded_60] == false && TopSpeedHoldTime > 60)
        {
            data[NotificationType.TopSpeedHolded_60].Got = true;
            Save();
            ShowNotify(NotificationType.TopSpeedHolded_60, 60);
        }

        if (data[NotificationType.TopSpeedHolded_100] == false && TopSpeedHoldTime > 100)
        {
            data[NotificationType.TopSpeedHolded_100].Got = true;
            Save();
            ShowNotify(NotificationType.TopSpeedHolded_100, 100);
        }

        if (data[NotificationType.TopSpeedHolded_180] == false && TopSpeedHoldTime > 180)
        {
            data[NotificationType.TopSpeedHolded_180].Got = true;
            Save();
            ShowNotify(NotificationType.TopSpeedHolded_180, 180);
        }
    }

    /// <summary>
    /// Unlocks Speed250 once the reported speed is strictly above 250; TopSpeedMonitor passes in
    /// the car's km value every frame.
    /// </summary>
    public void SetCurrentSpeed(float speed)
    {
        if(data[NotificationType.Speed250] == false && speed > 250)
        {
            data[NotificationType.Speed250].Got = true;
            Save();
            ShowNotify(NotificationType.Speed250);
        }
    }

    /// <summary>
    /// Sets the popup sprite and localized text, falling back to DefaultIcon and DefaultText for
    /// types missing from Icons or Keys. It then records the unscaled time that Update counts
    /// ShownDelay from. Setting enabled restarts the fade-in if the popup had already faded out.
    /// </summary>
    public void ShowNotify(NotificationType type, float? value = null)
    {
        enabled = true;
        if(Icons != null && Icons.ContainsKey(type))
        {
            IconSpr.spriteName = Icons[type];
        }
        else
        {
            IconSpr.spriteName = DefaultIcon;
        }

        if (Keys != null && Keys.ContainsKey(type))
        {
            TextLabel.text = Localization.Get(Keys[type]);
        }
        else
        {
            TextLabel.text = DefaultText;
        }
        
        LastShownTime = Time.unscaledTime;
    }

    /// <summary>
    /// Writes the whole data object to the save file; each unlock calls this right away so it is
    /// stored at once.
    /// </summary>
    public void Save()
    {
        EzSaverExtension.WriteToFile(this, data, "AchivementsNEW.data");
    }

    /// <summary>
    /// When every level entry has TaskDone, Health and Time all true, awards WantedPerfect in
    /// wanted mode or CopPerfect in any other career mode. Returns early if the award for the
    /// current mode is already unlocked. An empty array leaves isPerfect true, so it grants the
    /// award.
    /// </summary>
    public void OnCareerLevelComplete(CareerSaveDataElement[] careerData)
    {
        if (data[NotificationType.WantedPerfect] == true && GameManager.Instance.careerGameMode == CareerGameMode.wanted)
            return;

        if (data[NotificationType.CopPerfect] == true && GameManager.Instance.careerGameMode == CareerGameMode.police)
            return;

        bool isPerfect = true;
        // Stops at the first level that misses any of the three checks.
        for (int i = 0; i < careerData.Length; i++)
        {
            isPerfect = isPerfect && careerData[i].TaskDone;
            isPerfect = isPerfect && careerData[i].Health;
            isPerfect = isPerfect && careerData[i].Time;
            if (!isPerfect)
            {
                break;
            }
        }

        if (isPerfect)
        {
            if(GameManager.Instance.careerGameMode == CareerGameMode.wanted)
            {
                data[NotificationType.WantedPerfect].Got = true;
                Save();
                ShowNotify(NotificationType.WantedPerfect);
            }
            else
            {
                data[NotificationType.CopPerfect].Got = true;
                Save();
                ShowNotify(NotificationType.CopPerfect);
            }
        }
    }

    /// <summary>
    /// On high score game over
    /// </summary>
    public void OnHighScore(float highScore)
    {
        // Thresholds are inclusive; a score of 1000000 unlocks all four in one call, and only the
        // last popup stays visible.
        if (data[NotificationType.HighScore_100000] == false && highScore >= 100000)
        {
            data[NotificationType.HighScore_100000].Got = true;
            Save();
            ShowNotify(NotificationType.HighScore_100000);
        }

        if (data[NotificationType.HighScore_250000] == false && highScore >= 250000)
        {
            data[NotificationType.HighScore_250000].Got = true;
            Save();
            ShowNotify(NotificationType.HighScore_250000);
        }

        if (data[NotificationType.HighScore_500000] == false && highScore >= 500000)
        {
            data[NotificationType.HighScore_500000].Got = true;
            Save();
            ShowNotify(NotificationType.HighScore_500000);
        }

        if (data[NotificationType.HighScore_1000000] == false && highScore >= 1000000)
        {
            data[NotificationType.HighScore_1000000].Got = true;
            Save();
            ShowNotify(NotificationType.HighScore_1000000);
        }
    }


    /// <summary>
    /// Must run after each level load. It removes and then re-adds OnCollision, so the persistent
    /// instance is never registered twice. It also resets the per-run counters and adds a
    /// TopSpeedMonitor to the object tagged "Player" if that object lacks one. The scene needs a
    /// CollisionListener and a Player-tagged object.
    /// </summary>
    public void OnGameLevelLoaded()
    {
        var listener = FindObjectOfType<CollisionListener>();
        listener.UnRegister(OnCollision);
        listener.Register(OnCollision);
        CloseTakeAmount = 0;
        ZicZacAmount = 0;
        // Goes through the property, so a nonzero old distance triggers Check with the counters
        // just zeroed.
        this.Distance = 0;
        TopSpeedHoldTime = 0;

        var player = GameObject.FindWithTag("Player");
        if(player.GetComponent<TopSpeedMonitor>() == null)
        {
            player.AddComponent<TopSpeedMonitor>();
        }
    }

    /// <summary>
    /// Counts units that are unlocked but not claimed and passes the number to the callback stored
    /// by GetNotClaimedCount; if no callback is stored, nothing happens.
    /// </summary>
    public void CalculateNotClaimed()
    {
        int returnVal = 0;
        foreach (var item in data.AchivementState)
        {
            if (item.Value.Got && !item.Value.Claimed)
                returnVal++;
        }

        if (notCliamAction != null)
            notCliamAction(returnVal);
    }

    /// <summary>
    /// Returns every unlocked but unclaimed type in dictionary enumeration order, or an empty list
    /// when there are none.
    /// </summary>
    public List<NotificationType> GetFirstNotClaimedType()
    {
        List<NotificationType> returnVal = new List<NotificationType>();

        foreach (var item in data.AchivementState)
        {
            if (item.Value.Got && !item.Value.Claimed)
                returnVal.Add(item.Key);
        }

        return returnVal;
    }

    /// <summary>
    /// A win extends the persistent streak in data and checks the streak and finish-time awards;
    /// any other result resets the streak to zero. Popups fire for each unlock, but the file is
    /// saved only once, at the end of either branch.
    /// </summary>
    public void HandleNetworkMatchResult(GameManager.MatchResult result)
    {
        if (result.type == GameManager.MatchResultType.Won)
        {
            data.serialWinnings += 1;
            // handle serial winnings
            if (data.serialWinnings >= 5 && !data[NotificationType.SerialWinner_5].Got)
            {
                data[NotificationType.SerialWinner_5].Got = true;
                ShowNotify(NotificationType.SerialWinner_5);
            }
            if (data.serialWinnings >= 10 && !data[NotificationType.SerialWinner_10].Got)
            {
                data[NotificationType.SerialWinner_10].Got = true;
                ShowNotify(NotificationType.SerialWinner_10);
            }
            if (data.serialWinnings >= 50 && !data[NotificationType.SerialWinner_50].Got)
            {
                data[NotificationType.SerialWinner_50].Got = true;
                ShowNotify(NotificationType.SerialWinner_50);
            }

            // handle champion
            float elapsedTime = result.eplasedTime;
            // Both time limits are strict; a 25-second win unlocks Champion_30 and Champion_60
            // together.
            if(elapsedTime < 30 && !data[NotificationType.Champion_30].Got)
            {
                data[NotificationType.Champion_30].Got = true;
                ShowNotify(NotificationType.Champion_30);
            }
            if(elapsedTime < 60 && !data[NotificationType.Champion_60].Got)
            {
                data[NotificationType.Champion_60].Got = true;
                ShowNotify(NotificationType.Champion_60);
            }

            Save();
        }
        else
        {
            data.serialWinnings = 0;
            Save();
        }

    }

    Action<int> GetFirstNotClaimAction;
    Action<int> notCliamAction;
    /// <summary>
    /// Stores the callback, replacing any earlier one, and calls it right away with the current
    /// count.
    /// </summary>
    public void GetNotClaimedCount(Action<int> action)
    {
        notCliamAction = action;
        CalculateNotClaimed();
    }

    /// <summary>
    /// Unscaled time of the last ShowNotify, which Update compares against ShownDelay.
    /// </summary>
    private float LastShownTime;

    /// <summary>
    /// Called once from Start, on the first instance only. LastShownTime is set 10 seconds in the
    /// past so that Update, with a ShownDelay under 10, starts in the fade-out branch and disables
    /// itself while the container is hidden.
    /// </summary>
    void Init()
    {
        LoadData();

        PaymentHelper.RegisterPaymentListener(this);
        Container.alpha = 0;
        LastShownTime = Time.time -10;

        if(IconsKeyList != null)
        {
            Icons = new Dictionary<NotificationType, string>();
            Keys = new Dictionary<NotificationType, string>();
            DescKeys = new Dictionary<NotificationType, string>();
            RewardDic = new Dictionary<NotificationType, ItemMaster.ItemComplex>();
            for(int i = 0; i < IconsKeyList.Length; i++)
            {
                Icons.Add(IconsKeyList[i].type, IconsKeyList[i].IconName);
                Keys.Add(IconsKeyList[i].type, IconsKeyList[i].LocalizationKey);
                // Description keys are the title key plus "_DESC", the same pair that GetKeys
                // reports.
                DescKeys.Add(IconsKeyList[i].type, IconsKeyList[i].LocalizationKey + "_DESC");
                RewardDic.Add(IconsKeyList[i].type, IconsKeyList[i].rewardObject);
            }
        }
    }

    void LoadData()
    {
        data = EzSaverExtension.ReadFromFile<AchivementData>(this, "AchivementsNEW.data");
    }

    /// <summary>
    /// Counts only collisions with colliders tagged "Traffic" in Classic mode; each one is saved
    /// before Check runs.
    /// </summary>
    void OnCollision(Collision collision)
    {
        if (collision.collider.CompareTag("Traffic") && GameManager.Instance.gameMode == GameMode.Classic)
        {
            data.AccidentsAmount++;
            Save();
            Check();
        }
    }

    public string[] GetHandledIds()
    {
        return null;
    }

    /// <summary>
    /// Supplies every localization key the popups and descriptions may need: each entry's key and
    /// its "_DESC" variant, or an empty array when IconsKeyList is null.
    /// </summary>
    public string[] GetKeys()
    {
        List<string> list = new List<string>();

        for(int i = 0; IconsKeyList != null && i < IconsKeyList.Length; i++)
        {
            list.Add(IconsKeyList[i].LocalizationKey);
            list.Add(IconsKeyList[i].LocalizationKey + "_DESC");
        }

        return list.ToArray();
    }
}

/// <summary>
/// Serializable save state: the persistent accident count, the win streak and the flags for each
/// achievement type.
/// </summary>
[Serializable]
public class AchivementData
{

    public AchivementData()
    {
    }

    public int AccidentsAmount;
    public Dictionary<Achievements.NotificationType, Achievements.AchivementUnit> AchivementState = new Dictionary<Achievements.NotificationType, Achievements.AchivementUnit>();
    public safeInt serialWinnings = 0;
    /// <summary>
    /// Never returns null. A missing type gets a new unit with all flags false, added to
    /// AchivementState, so just reading a type creates its entry in the saved dictionary.
    /// </summary>
    public Achievements.AchivementUnit this[Achievements.NotificationType type]
    {
        get
        {
            if (AchivementState.ContainsKey(type))
            {
                return AchivementState[type];
            }
            else
            {
                AchivementState.Add(type, new Achievements.AchivementUnit());
                return AchivementState[type];
            }
        }
    }
}

/// <summary>
/// One inspector row linking an achievement type to its sprite name, localization key and reward;
/// Init copies these into its lookups.
/// </summary>
[Serializable]
public class KeyValue
{
    public Achievements.NotificationType type;
    public string IconName;
    public string LocalizationKey;
    public ItemMaster.ItemComplex rewardObject;
}
