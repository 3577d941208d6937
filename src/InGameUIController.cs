/*
 * Drives the in-game HUD. It finds the player's CarMove and reads its overtake and zigzag
 * controllers, plus ScoreManager's current classic stat, to fill labels, combo popups, the nitro
 * bar and progress bars. Awake wires these references and, from the game mode and the settings'
 * acceleration and steering types, turns HUD and input widgets on or off. Start subscribes to the
 * countdown and high-score callbacks and starts or resumes the game per mode. Update then
 * refreshes texts, popups and progress bars in that order, while buttons and focus loss route
 * pause, camera and exit through GameManager, MenuManager and LevelChange.
 */
using UnityEngine;


public class InGameUIController : MonoBehaviour
{
    [Header("Colors for Nitro")]
    public Color NormalNitroColor = Color.cyan;
    public Color DoubleNitroColor = Color.magenta;
    public Color NormalNitroColorForground = Color.cyan;
    public Color DoubleNitroColorForground = Color.magenta;

    public AvatarDB  avatarDB;
    public CameraFixed cameraFixed;

    /// <summary>
    /// Set in Awake, so other scripts reach the HUD only after this object has awoken; a later
    /// instance overwrites it.
    /// </summary>
    public static InGameUIController Instance { get; private set; }


    public UILabel scoreLabel;
    public UILabel distanceLabel;
    public UILabel speedLabel;
    public UILabel highSpeedLabel;
    public UILabel oppositLabel;
    public UILabel overtakeComboLabel;
    public UILabel ziczacComboLabel;
    public UIWidget middleScreenScoreObject;
    public UILabel TimerLabel;
    public UIBasicSprite nitroProgres;
    public UIBasicSprite nitroProgresForground;
    public UISprite Highlighter;
    public UISprite Highlighter2;

    public UISprite GasSprite;
    public UISprite BrakeSprite;
    public UISprite NitroSprite;

    public UIWidget DutiesContainer;
    public UIWidget HealthContainer;
    public UIProgressBar PlayerHealthProgress;
    public UIProgressBar EnemyHealthProgress;
    public UIProgressBar BustingProgress;
    public UIProgressBar OvertakeBar;
    public UIProgressBar ZiczacBar;
    public UIProgressBar HighscoreProgress;

    public DutyUI[] Duties;
    public ItemGameUI[] Items;

    //Steering and Brakes
    public GameObject ThrottleObject;
    public GameObject LeftBrakeObject;
    public GameObject FullScreenBrakeObject;
    public GameObject RightBrakObject;
    public GameObject SteerSilderObject;
    public GameObject SteerButtonObject;
    public GameObject SteerButtonObjectBig;
    [HideInInspector]
    public UILabel TutorialText;
    [HideInInspector]
    public UIButton TutOkBut;

    [SerializeField]
    private UISprite ExtraLifeSprite;
    /// <summary>
    /// Reads only the sprite's enabled flag, so it stays true while HideExtraLife's reverse tween
    /// plays, until the finish callback clears it.
    /// </summary>
    public bool ExtraLifeVisible
    {
        get { return ExtraLifeSprite.enabled; }
    }

    public GameObject scoreObject;
    public GameObject timerObject;
    public GameObject PlayerHealthObject;
    public GameObject EnemyHealthObject;
    public GameObject DamageX2Obj;
    public GameObject BustingObj;
    public GameObject ChangeCamButton;
    public GameObject HighScoreRecord;
    public GameObject PauseObject;
    public GameObject ScoreObject;
    public GameObject SlowInternetObject;
    public TutorialPopUp TutorialPopUp;
    public PopUp WarningPopUp;
    public UILabel WarningLabel;
    public GameObject FriendViewPrefab;
    public UIExtensions.Grid ChallengeGrid;
    /// <summary>
    /// Whichever brake widget SetUpInputElements left in use for the current acceleration and
    /// steering types.
    /// </summary>
    public GameObject CurrentBrakeObject { get; private set; }
    public UILocalize BustingLocalize;
    public LifeUIController LifeUIController;
    public AudioSource CheerSource;

    public NetworkedStatuesCard networkCard;
    public StoryPanel storyPanel;
    CarMove userCar;
    ZicZacController carZicZac;
    OverTakeController carOverTake;
    CurrentClassicStat currentScore;
    /// <summary>
    /// Track which popups are currently played forward, so UpdatePopupVisiblity plays each tween
    /// only when the state changes instead of every frame.
    /// </summary>
    bool isHighSpeedPopupVisible = false, isOppositPopupVisible = false, isOvertakeComboPopupVisible = false, isZicZacComboPopupVisible = false;
    UIRoot myRoot;
    Camera MainCamera;
    [HideInInspector]
    public float LastWarningTime = float.NegativeInfinity;

    /// <summary>
    /// Overtake combo count from the previous frame; a change to a new non-zero count triggers the
    /// floating middle-screen score.
    /// </summary>
    private int lastScoreValue = 0;

    float LastMeasuredtime = 0f;
    private bool ShownHighScoreRecord;
    private bool ShownComboRecord;

    /// <summary>
    /// World units to the side of the car where the floating combo score appears; mirrored for
    /// overtakes from the left.
    /// </summary>
    private const float WorldSpaceOvertakeOffset = 1.1f;


    private CameraFixed camController;

    /// <summary>
    /// Order matters: FindUserCar must run before the controller lookups, which dereference
    /// userCar, so the scene needs a CarMove tagged Player. Both controllers are reset so combos
    /// and timer bars start from zero.
    /// </summary>
    void Awake()
    {
        ExtraLifeSprite.enabled = false;
        Instance = this;
        // Clears the floating score so no stale number shows before the first combo.
        middleScreenScoreObject.GetComponentInChildren<UILabel>().text = string.Empty;
        myRoot = transform.root.GetComponent<UIRoot>();
        MainCamera = Camera.main;
        currentScore = ScoreManager.Instance.currentClassicStat;
        FindUserCar();
        carOverTake = userCar.GetComponentInChildren<OverTakeController>();
        carZicZac = userCar.GetComponentInChildren<ZicZacController>();
        HighscoreProgress.value = 0;
        carOverTake.Reset();
        carZicZac.Reset();
        SetupGameUIElements();
        SetUpInputElements();

        camController = MainCamera.GetComponent<CameraFixed>();
    }

    /// <summary>
    /// Hides the big steer button and both fixed brakes first. The acceleration type then sets
    /// throttle visibility and a default brake (full-screen for Auto, left for Manual), which the
    /// steering type may replace. For example, Manual plus Button keeps the throttle, hides the
    /// left brake and uses the right brake as CurrentBrakeObject, while Accelerometer keeps the
    /// default brake.
    /// </summary>
    public void SetUpInputElements()
    {
        FullScreenBrakeObject.SetActive(false);
        LeftBrakeObject.SetActive(false);
        SteerButtonObjectBig.SetActive(false);
        GameObject BrakeObject = null;
        if (GameSettings.Instance.data.accerationType == AccelerationType.Auto)
        {
            ThrottleObject.SetActive(false);
            BrakeObject = FullScreenBrakeObject;
            CurrentBrakeObject = FullScreenBrakeObject;
        }
        else if (GameSettings.Instance.data.accerationType == AccelerationType.Manual)
        {
            ThrottleObject.SetActive(true);
            BrakeObject = LeftBrakeObject;
            CurrentBrakeObject = LeftBrakeObject;
        }

        if (GameSettings.Instance.data.steeringType == SteeringType.Analog)
        {
            BrakeObject.SetActive(false);
            SteerButtonObject.SetActive(false);
            SteerButtonObjectBig.SetActive(false);
            RightBrakObject.SetActive(true);
            SteerSilderObject.SetActive(true);
            CurrentBrakeObject = RightBrakObject;
        }
        else if (GameSettings.Instance.data.steeringType == SteeringType.Button)
        {
            BrakeObject.SetActive(false);
            SteerSilderObject.SetActive(false);
            RightBrakObject.SetActive(true);
            SteerButtonObject.SetActive(true);
            CurrentBrakeObject = RightBrakObject;
        }
        else if (GameSettings.Instance.data.steeringType == SteeringType.Acclerometer)
        {
            RightBrakObject.SetActive(false);
            SteerSilderObject.SetActive(false);
            SteerButtonObject.SetActive(false);
            BrakeObject.SetActive(true);
            SteerButtonObjectBig.SetActive(false);
            CurrentBrakeObject = BrakeObject;
        }
        else if (GameSettings.Instance.data.steeringType == SteeringType.SideButton)
        {
            RightBrakObject.SetActive(false);
            SteerSilderObject.SetActive(false);
            SteerButtonObject.SetActive(false);
            LeftBrakeObject.SetActive(false);
            SteerButtonObjectBig.SetActive(true);
            FullScreenBrakeObject.SetActive(true);
            CurrentBrakeObject = FullScreenBrakeObject;
        }
    }

    void Start()
    {
        // Removing the handler before adding it keeps StartGame subscribed to the countdown end
        // only once.
        CountdownAnimation.Instance.EndEvent -= GameManager.Instance.StartGame;
        CountdownAnimation.Instance.EndEvent += GameManager.Instance.StartGame;
        if (GameManager.Instance.gameMode == GameMode.Career)
        {
            // Career runs arriving from the loading screen pause and show the story panel,
            // clearing the flag so it shows once; otherwise the game starts and resumes at once
            // with no countdown.
            if (LoadingPanel.loadingPanelResumes)
            {
                GameManager.Instance.Pause();
                storyPanel.ShowWithStory(LoadingPanel.TextToShow, LoadingPanel.TextureToShow);
                LoadingPanel.loadingPanelResumes = false;
                GameManager.Instance.StartGame();
            }
            else
            {
                GameManager.Instance.StartGame();
                GameManager.Instance.Resume();
            }

        }
        else if (GameManager.Instance.gameMode != GameMode.Classic && GameManager.Instance.gameMode != GameMode.RealtimeNetwork)
        {
            // Modes other than Career, Classic and RealtimeNetwork start through the countdown,
            // whose end event calls StartGame.
            CountdownAnimation.Instance.Show();
            GameManager.Instance.Resume();
        }


        LastMeasuredtime = Time.time;
        // Plain assignment, so this HUD replaces any earlier high-score listener rather than
        // adding to it.
        ScoreManager.Instance.OnHighScoreRecordUpdate =
            new System.Action(OnHighScoreRecord);
        ShownHighScoreRecord = false;
        ShownComboRecord = false;

        if (GameManager.Instance.gameMode == GameMode.Classic)
        {
            // Classic also starts via the countdown; RealtimeNetwork runs neither branch here.
            CountdownAnimation.Instance.Show();
            GameManager.Instance.Resume();
        }
    }

    void Update()
    {
        UpdateUITexts();
        UpdatePopupVisiblity();

        UpdateProgressBars();

        // LastMeasuredtime is set only in Start, so after the first 0.05 seconds this check passes
        // every frame.
        if (Time.time - LastMeasuredtime > 0.05f)
        {
            ScoreManager.Instance.HighScoreInGame();
        }
    }

    void OnDestroy()
    {
        // A new delegate for the same method on the same instance compares equal, so this removes
        // the handler set in Start.
        ScoreManager.Instance.OnHighScoreRecordUpdate -= new System.Action(OnHighScoreRecord);
    }

    /// <summary>
    /// Resets shared widgets to a known state, then hides parts per game mode. Classic and
    /// FriendPlay drop the health bars, Career hides the score and camera button, and
    /// RealtimeNetwork swaps score and pause for the network card and timer. In Classic only
    /// TimeTrial keeps the timer.
    /// </summary>
    void SetupGameUIElements()
    {
        HighScoreRecord.SetActive(false);
        DamageX2Obj.SetActive(false);
        Highlighter.gameObject.SetActive(false);
        Highlighter2.gameObject.SetActive(false);
        SlowInternetObject.SetActive(false);
        TutorialText = TutorialPopUp.GetComponentInChildren<UILabel>();
        TutOkBut = TutorialPopUp.GetComponentInChildren<UIButton>();
        BustingObj.SetActive(false);
        ScoreObject.SetActive(true);
        networkCard.gameObject.SetActive(false);
        switch (GameManager.Instance.gameMode)
        {
            case GameMode.Classic:
                PlayerHealthObject.SetActive(false);
                PlayerHealthObject.SetActive(false);
                EnemyHealthObject.SetActive(false);
                switch (GameManager.Instance.classicGameMode)
                {


                    case ClassicGameMode.Endless:
                        timerObject.SetActive(false);
                        break;
                    case ClassicGameMode.TimeTrial:
                        break;
                    case ClassicGameMode.FreeRide:
                        timerObject.SetActive(false);
                        break;
                }
                break;
            case GameMode.Career:
                scoreObject.SetActive(false);
                ChangeCamButton.SetActive(false);
                break;
            case GameMode.KnockOut:
                PlayerHealthObject.SetActive(false);
                EnemyHealthObject.SetActive(false);
                break;
            case GameMode.FriendPlay:
                PlayerHealthObject.SetActive(false);
                PlayerHealthObject.SetActive(false);
                EnemyHealthObject.SetActive(false);
                break;
            case GameMode.RealtimeNetwork:
                PlayerHealthObject.SetActive(false);
                EnemyHealthObject.SetActive(false);
                PauseObject.SetActive(false);
                ScoreObject.SetActive(false);
                networkCard.gameObject.SetActive(true);
                timerObject.SetActive(true);
                oppositLabel.transform.parent.gameObject.SetActive(false);
                highSpeedLabel.transform.parent.gameObject.SetActive(false);
                break;
        }
        // Pause is shown for every mode except RealtimeNetwork, which hid it above.
        if (GameManager.Instance.gameMode != GameMode.RealtimeNetwork)
            PauseObject.SetActive(true);

    }

    void FindUserCar()
    {
        // If several Player-tagged cars exist, the last one in the search order wins; if there are
        // none, userCar stays null.
        CarMove[] cars = FindObjectsOfType<CarMove>();
        foreach (var car in cars)
        {
            if (car.CompareTag("Player"))
            {
                userCar = car;
            }
        }
    }

    /// <summary>
    /// Shows the record banner and plays its sound at most once per run; Start clears
    /// ShownHighScoreRecord.
    /// </summary>
    void OnHighScoreRecord()
    {
        if (!ShownHighScoreRecord)
        {
            HighScoreRecord.SetActive(true);
            if (HighScoreRecord.GetComponent<AudioSource>() != null)
                HighScoreRecord.GetComponent<AudioSource>().Play();
            ShownHighScoreRecord = true;
        }
    }

    public void PauseButton()
    {
        GameManager.Instance.Pause();
        MenuManager.Instance.Show("PauseUI");
    }

    public void CameraButton()
    {
        cameraFixed.ToggleCamera();
    }

    /// <summary>
    /// Restarts the scale tween from zero and replaces the finish callback with an empty one, so a
    /// pending hide cannot disable the sprite afterwards.
    /// </summary>
    public void ShowExtraLife()
    {
        ExtraLifeSprite.enabled = true;
        TweenScale scaleTween = ExtraLifeSprite.GetComponent<TweenScale>();
        scaleTween.tweenFactor = 0;
        scaleTween.PlayForward();
        scaleTween.SetOnFinished(new EventDelegate());
    }

    /// <summary>
    /// Keeps the sprite enabled while the tween shrinks it from full size, and disables it only in
    /// the finish callback.
    /// </summary>
    public void HideExtraLife()
    {
        ExtraLifeSprite.enabled = true;
        TweenScale scaleTween = ExtraLifeSprite.GetComponent<TweenScale>();
        scaleTween.tweenFactor = 1;
        scaleTween.PlayReverse();
        scaleTween.SetOnFinished(new EventDelegate(() => { ExtraLifeSprite.enabled = false; }));
    }

    public void ExitButton()
    {
        LevelChange.LoadLevelAsync("MainMenu", true, true);
    }

    public Vector3 WorldPosOfExtraLife()
    {
        return ExtraLifeSprite.transform.position;
    }

    /// <summary>
    /// Losing focus, for example switching apps, opens the pause menu, except in RealtimeNetwork
    /// games, which keep running.
    /// </summary>
    void OnApplicationFocus(bool status)
    {
        if (status == false)
        {
            //pause on alt+tab but not for online games
            if (GameManager.Instance.gameMode != GameMode.RealtimeNetwork)
                PauseButton();
        }
    }

    void UpdateUITexts()
    {
        //Score
        ScoreManager.Instance.currentClassicStat.UpdatedScoreAndMoneyData();
        scoreLabel.text = currentScore.TotalScore.ToString("0");
        distanceLabel.text = currentScore.DistanceAmount.ToString("0.00");
        speedLabel.text = userCar.FakeSpeedInKm.ToString("0");
        highSpeedLabel.text = currentScore.KeepAbove100KmhAmount.ToString("0.0");
        oppositLabel.text = currentScore.OppositLineAmount.ToString("0.0");

        if (carOverTake)
        {
            // The combo label keeps its last value when the count drops to zero; the popup tween
            // hides it instead.
            if (carOverTake.CurrentComboCount > 0)
            {
                overtakeComboLabel.text = carOverTake.CurrentComboCount.ToString();
            }


            // Only a new non-zero count fires the floating score; Career and RealtimeNetwork show
            // the fixed nitroString text instead of the count.
            if (carOverTake.CurrentComboCount != 0 && carOverTake.CurrentComboCount != lastScoreValue)
            {
                if (GameManager.Instance.gameMode == GameMode.Career || GameManager.Instance.gameMode == GameMode.RealtimeNetwork)
                {
                    middleScreenScoreObject.GetComponentInChildren<UILabel>().text = nitroString;
                }
                else
                    middleScreenScoreObject.GetComponentInChildren<UILabel>().text = carOverTake.CurrentComboCount.ToString();

                if (lastScoreValue != carOverTake.CurrentComboCount)
                {
                    // The offset starts 1.1 units to the car's right and flips to the left for a
                    // left overtake. The camera's offset is then added, and the world point is
                    // projected into NGUI coordinates for the label.
                    Vector3 screenSpaceOffset = Vector3.right * WorldSpaceOvertakeOffset;
                    if (carOverTake.LastOverTakeFromLeft)
                    {
                        screenSpaceOffset *= -1;
                    }

                    screenSpaceOffset += camController.GetOvertakeWorldOffset();
                    middleScreenScoreObject.transform.localPosition = NGUIScreenSize.WorldToScreenPoint(
                        myRoot,
                        MainCamera,
                        userCar.transform.position + screenSpaceOffset
                        );

                    // Restarts every tween under the floating score so each new combo replays its
                    // animation from the start.
                    foreach (var animation in middleScreenScoreObject.GetComponentsInChildren<UITweener>())
                    {
                        animation.ResetToBeginning();
                        animation.Play(true);
                    }
                        
                }

            }
            // Recorded every frame, including zero, so the same count reached again after a reset
            // triggers again.
            lastScoreValue = carOverTake.CurrentComboCount;
        }
        if(carZicZac && (carZicZac.CurrentComboCount > 0)){
            ziczacComboLabel.text = carZicZac.CurrentComboCount.ToString();
        }


        //NOS bar
        nitroProgres.fillAmount = userCar.nitroVolume;//currently using nitroVolume
        nitroProgresForground.fillAmount = userCar.nitroVolume;//currently using nitroVolume
        // Colours ease toward the double-nitro pair only while nitro is in use with double power,
        // otherwise toward the normal pair. Lerp with Time.deltaTime * 2 closes about 3% of the
        // remaining gap per frame at 60 fps.
        if (userCar.nitroInUse && userCar.IsUsingDoubleNitroPower)
        {
            //using double nitro
            nitroProgres.color = Color.Lerp(nitroProgres.color, DoubleNitroColor, Time.deltaTime * 2);
            nitroProgresForground.color = Color.Lerp(nitroProgresForground.color, DoubleNitroColorForground, Time.deltaTime * 2);
        }
        else
        {
            //using single nitro
            nitroProgres.color = Color.Lerp(nitroProgres.color, NormalNitroColor, Time.deltaTime * 2);
            nitroProgresForground.color = Color.Lerp(nitroProgresForground.color, NormalNitroColorForground, Time.deltaTime * 2);
        }


    }

    void UpdatePopupVisiblity()
    {
        // The warning stays up for 3 seconds after LastWarningTime: if it is set at 10 s, the
        // popup shows at 12 s and closes from 13 s on. Show or Close is called every frame.
        if (Time.time < LastWarningTime + 3f)
        {
            WarningPopUp.Show();
        }
        else
        {
            WarningPopUp.Close();
        }

        if (highSpeedLabel.isActiveAndEnabled)
        {
            // A speed of exactly 100 matches neither test, so the popup keeps its current state.
            if (userCar.FakeSpeedInKm > 100 && !isHighSpeedPopupVisible)
            {
                isHighSpeedPopupVisible = true;
                highSpeedLabel.parent.GetComponent<UIPlayTween>().Play(true);
            }
            else if (userCar.FakeSpeedInKm < 100 && isHighSpeedPopupVisible)
            {
                isHighSpeedPopupVisible = false;
                highSpeedLabel.parent.GetComponent<UIPlayTween>().Play(false);
            }
        }

        if (oppositLabel.isActiveAndEnabled)
        {
            // The opposite-lane popup opens only while the high-speed popup is open, and closes
            // whenever that one is not.
            if (userCar.InOppositLine && isHighSpeedPopupVisible && !isOppositPopupVisible)
            {
                isOppositPopupVisible = true;
                oppositLabel.parent.GetComponent<UIPlayTween>().Play(true);
            }
            else if ((!userCar.InOppositLine && isOppositPopupVisible) || (!isHighSpeedPopupVisible))
            {
                isOppositPopupVisible = false;
                oppositLabel.parent.GetComponent<UIPlayTween>().Play(false);
            }
        }

        

        // Combo popups open on the first non-zero count and close when it returns to zero.
        if (!isOvertakeComboPopupVisible && carOverTake && carOverTake.CurrentComboCount > 0)
        {
            isOvertakeComboPopupVisible = true;
            overtakeComboLabel.parent.GetComponent<UIPlayTween>().Play(true);
        }
        else if (isOvertakeComboPopupVisible && carOverTake.CurrentComboCount == 0)
        {
            isOvertakeComboPopupVisible = false;
            overtakeComboLabel.parent.GetComponent<UIPlayTween>().Play(false);
        }

        if (!isZicZacComboPopupVisible && carZicZac && carZicZac.CurrentComboCount > 0)
        {
            isZicZacComboPopupVisible = true;
            ziczacComboLabel.parent.GetComponent<UIPlayTween>().Play(true);
        }
        else if (isZicZacComboPopupVisible && carZicZac.CurrentComboCount == 0)
        {
            isZicZacComboPopupVisible = false;
            ziczacComboLabel.parent.GetComponent<UIPlayTween>().Play(false);
        }
    }

    void UpdateProgressBars()
    {
        // Timer bars show each combo controller's normalized remaining time.
        ZiczacBar.value = carZicZac.GetRemainingTimeNormalized();
        OvertakeBar.value = carOverTake.GetRemainingTimeNormalized();
        UpdateScoreProgress();
    }

    /// <summary>
    /// Text shown by the floating score in Career and RealtimeNetwork instead of the combo count.
    /// </summary>
    private string nitroString = "+" + "N" + "2" + "0";

    /// <summary>
    /// Compares the run's score to the stored record for the current classic mode: Endless uses the
    /// one-way or two-way record from GameManager, TimeTrial its own record, and other modes none.
    /// With no record above zero, the bar is left unchanged and no division happens; a score of 500
    /// against 2000 gives 0.25.
    /// </summary>
    private void UpdateScoreProgress()
    {
        bool toWay = true;
        float highScore = 0;
        switch (GameManager.Instance.classicGameMode)
        {

            case ClassicGameMode.Endless:
                bool currentGameIsTwoWay = GameManager.Instance.IsTowWayGame;
                if (currentGameIsTwoWay == false)
                {
                    highScore = ScoreManager.Instance.OnewayHighScore.HighScore;
                }
                else if (currentGameIsTwoWay == toWay)
                {
                    highScore = ScoreManager.Instance.TwowayHighScore.HighScore;
                }
                break;
            case ClassicGameMode.TimeTrial:
                highScore = ScoreManager.Instance.TimetrialHighScore.HighScore;
                break;
        }
        if (highScore > 0)
        {
            HighscoreProgress.value = ScoreManager.Instance.currentClassicStat.TotalScore / highScore;
        }

    }
}
