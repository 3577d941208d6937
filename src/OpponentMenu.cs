/*
 * Drives the versus screen shown while waiting for an opponent. It fills the player's own card
 * once, switches a scene camera and background with its visibility, and in random matchmaking
 * repeatedly invokes WaitingTimedOut at a fixed timeout. Start picks that timeout, 60 s in
 * tournament real-time mode and 10 s otherwise, and shows a countdown label only in tournament
 * mode. OnEnable and OnPanelGetFocus subscribe UpdateState to the matchmaker's player-count event,
 * and OnDisable and OnPanelLostFocus remove it.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;
using System;

public class OpponentMenu : MenuControlBase
{
    public UILabel StateLabel;
    public OpponentCard OwnCard;
    public OpponentCard OpponentCard;
    [SerializeField]
    private CarSpecificationsCard carSpecificationCard;
    public GameObject CancelObj;
    public GameObject background;
    public Camera SceneCamera;
    public GameObject VS;
    public UILabel homeAwayLabel;

    bool initializedOwnCard;
    public UILabel timerLabel;

    /// <summary>
    /// Set while a leave request is pending, so repeated cancel presses send only one.
    /// </summary>
    bool cancelling;
    [SerializeField]
    private safeInt maxWinsVsAICount;

    float WaitingTimeout = 10;
    Coroutine timerCoroutine;
    bool pauseBackGroundUI;
#pragma warning disable 0618
    void Start()
    {
        
        if (GameManager.Instance.gameMode == GameMode.RealtimeNetwork && GameManager.Instance.realTimeMode == RealTimeMode.Tournament)
        {
            WaitingTimeout = 60;
        }
        else
        {
            timerLabel.gameObject.SetActive(false);
        }
        // Shows the full timeout before the countdown starts.
        timerLabel.text = WaitingTimeout.ToString("0");
    }

    public void OnDisable()
    {
        if (ShadowRacerMatchMaker.Instance != null)
        {
            ShadowRacerMatchMaker.Instance.OnPlayerCountChange -= UpdateState;
        }
        // The background is shown and the scene camera turned off whenever this menu is disabled
        // or loses focus; enabling it or regaining focus reverses both.
        background.SetActive(true);
        if (SceneCamera != null)
        {
            SceneCamera.enabled = false;
        }

    }

    public void OnEnable()
    {
        if(ShadowRacerMatchMaker.Instance != null)
        {
            // UpdateState runs once directly, so the own card is filled even if no player-count
            // event follows.
            UpdateState();
            // Removing before adding keeps a single subscription when enable and focus events both
            // arrive, so UpdateState is not called twice per event.
            ShadowRacerMatchMaker.Instance.OnPlayerCountChange -= UpdateState;
            ShadowRacerMatchMaker.Instance.OnPlayerCountChange += UpdateState;
        }
        homeAwayLabel.text = string.Empty;
        background.SetActive(false);
        if (SceneCamera != null)
        {
            SceneCamera.enabled = true;
        }
    }

    void OnPanelGetFocus()
    {
        if (ShadowRacerMatchMaker.Instance != null)
        {
            ShadowRacerMatchMaker.Instance.OnPlayerCountChange -= UpdateState;
            ShadowRacerMatchMaker.Instance.OnPlayerCountChange += UpdateState;
        }
        background.SetActive(false);
        if (SceneCamera != null)
        {
            SceneCamera.enabled = true;
        }
    }

    void OnPanelLostFocus()
    {
        if (ShadowRacerMatchMaker.Instance != null)
        {
            ShadowRacerMatchMaker.Instance.OnPlayerCountChange -= UpdateState;
        }
        background.SetActive(true);
        if (SceneCamera != null)
        {
            SceneCamera.enabled = false;
        }
    }

    protected override void OnGetFoucusAnimationEnd()
    {
        if (GameManager.Instance.RealtimeNetworkState.mode == GameManager.RealTimeNetworkingInfo.Mode.Random)
        {
            float wait = 0;
            // The first call comes after WaitingTimeout seconds and then repeats at that period
            // until CancelInvoke. The name is taken from the delegate because InvokeRepeating
            // needs the method name as a string.
            InvokeRepeating(ReflectionHelper.GetFunctionName(new Action(WaitingTimedOut)), WaitingTimeout - wait, WaitingTimeout - wait);
            if (GameManager.Instance.gameMode == GameMode.RealtimeNetwork && GameManager.Instance.realTimeMode == RealTimeMode.Tournament)
            {
                timerCoroutine = StartCoroutine(Timer());
            }
        }
    }

    IEnumerator Timer()
    {
        int timeRemained = (int)WaitingTimeout;
        while (timeRemained > 0)
        {
            // Decrementing before display makes the label read 59, 58, down to 0 after the initial
            // 60, one step per second.
            timeRemained--;
            timerLabel.text = timeRemained.ToString();
            yield return new WaitForSeconds(1);
        }
    }

    protected override void OnLostFoucusAnimationEnd()
    {
        CancelInvoke();
        // Disabling the component also fires OnDisable, which drops the event subscription and
        // turns the camera off.
        this.enabled = false;
    }

    public void OnCancelButton()
    {
        if (!cancelling)
        {
            CancelInvoke();
            cancelling = true;
            // The callback clears the flag and closes the menu once the matchmaker has finished
            // leaving.
            ShadowRacerMatchMaker.Instance.LeaveRoomIfJoined(() =>
            {
                cancelling = false;
                Close(false);
            });
        }
        if (GameManager.Instance.gameMode == GameMode.RealtimeNetwork && GameManager.Instance.realTimeMode == RealTimeMode.Tournament)
        {
            // In tournament mode the garage level is loaded on every press, whether or not a leave
            // was started.
            LevelChange.LoadLevelAsync("ClassicGarage", true, false);
        }

    }

    private void UpdateState()
    {
        // The own card is filled only on the first call; later player-count events leave it
        // unchanged. int.Parse throws if the profile avatar is not a number.
        if (!initializedOwnCard)
        {
            OwnCard.SetData(
                UserManager.Instance.userProfile.NickName,
                int.Parse(UserManager.Instance.userProfile.Avatar),
                ExperienceManager.Instance.GetLevel(),
                ExperienceManager.Instance.GetXp(),
                UserManager.Instance.userProfile.clanName,
                UserManager.Instance.userProfile.clanFlag,
                UserResource.Instance.Trophy
                );

            initializedOwnCard = true;
        }
    }

    private void WaitingTimedOut()
    {
    }
}
