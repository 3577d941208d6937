/*
 * Fills a card of paired bars, a maximum and a current value for top speed, acceleration, brake,
 * handling and nitro, and tints four item icons by on or off color. An own card is filled once in
 * Start from the last used car data. An opponent card subscribes to opponent car data updates in
 * OnEnable and unsubscribes in OnDisable. When the opponent has no car data the card enters random
 * mode, and once OpponentNotFound has also been called, Update rerolls the bars and icons every
 * quarter second of unscaled time.
 */
using UnityEngine;
using System;


public class CarSpecificationsCard : MonoBehaviour 
{
    [Header("TopSpeed")]
    public UIProgressBar TopSpeedMaxBar;
    public UIProgressBar TopSpeedRealBar;
    [Header("Accleration")]
    public UIProgressBar AcclerationMaxBar;
    public UIProgressBar AcclerationRealBar;
    [Header("Brake")]
    public UIProgressBar BrakeMaxBar;
    public UIProgressBar BrakeRealBar;
    [Header("Handling")]
    public UIProgressBar HandlingMaxBar;
    public UIProgressBar HandlingRealBar;
    [Header("Nitro")]
    public UIProgressBar NitroMaxBar;
    public UIProgressBar NitroRealBar;
    [Header("Items")]
    public UISprite NitroFull;
    public UISprite NitroExtra;
    public UISprite NitroX2;
    public UISprite Brake;
    [Space]
    public Color EnableColor;
    public Color DisableColor;
    public bool OwnCard;

    /// <summary>
    /// Set when the opponent's car data is null; Update shuffles the bars only while both this and
    /// opponentTimeout are true.
    /// </summary>
    bool random = false;
    const float waitTime = 0.25f;
    /// <summary>
    /// Countdown in unscaled seconds to the next reroll; set to 0 on entering random mode so the
    /// first reroll happens on the next Update that passes the check.
    /// </summary>
    float remainingTime;
    /// <summary>
    /// Set only by OpponentNotFound and never cleared here, so random mode alone does not start the
    /// shuffling.
    /// </summary>
    bool opponentTimeout;

    void Start()
    {
        if (OwnCard)
        {
            SetData(GameManager.Instance.RealtimeNetworkState.lastUsedData, GameManager.Instance.RealtimeNetworkState.lastUsedData.userCarData);
            random = false;
        }
    }

    public void OnDisable()
    {
        // Removing a handler that was never added leaves a C# event unchanged, so this is harmless
        // for own cards, which never subscribe.
        GameManager.Instance.RealtimeNetworkState.opponentInfo.OnOpponentCarDataUpdated -= OpponentCarInfoUpdated;
    }

    public void OnEnable()
    {
        if (!OwnCard)
        {
            GameManager.Instance.RealtimeNetworkState.opponentInfo.OnOpponentCarDataUpdated += OpponentCarInfoUpdated;
            // Reads the current opponent state at once, so data that arrived while the card was
            // disabled is still shown.
            OpponentCarInfoUpdated();
        }
    }
    void Update()
    {
        if (random && opponentTimeout)
        {
            // Unscaled time keeps the countdown running even when Time.timeScale is 0.
            remainingTime -= Time.unscaledDeltaTime;
            if (remainingTime < 0f)
            {
                AssignRandomData();

                // With waitTime 0.25 this gives about four rerolls per second; any overshoot below
                // zero is dropped rather than carried into the next wait.
                remainingTime = waitTime;
            }
        }
    }

    /// <summary>
    /// Max bars take the car's normalized ceiling from data alone, and Real bars take the
    /// normalized current value from data plus userData. The four item icons read data.userCarData.
    /// </summary>
    public void SetData(CarData data, UserCarData userData)
    {
        TopSpeedMaxBar.value = CarSpecifications.GetMaxSpeedNormalized(data);
        AcclerationMaxBar.value = CarSpecifications.GetMaxAcclerationNormalized(data);
        BrakeMaxBar.value = CarSpecifications.GetMaxBrakeNormalized(data);
        HandlingMaxBar.value = CarSpecifications.GetMaxHandlingNormalized(data);
        NitroMaxBar.value = CarSpecifications.GetMaxNitroNormalized(data);

        TopSpeedRealBar.value = CarSpecifications.GetSpeedNormalized(data, userData);
        AcclerationRealBar.value = CarSpecifications.GetAcclerationNormalized(data, userData);
        BrakeRealBar.value = CarSpecifications.GetBrakeNormalized(data, userData);
        HandlingRealBar.value = CarSpecifications.GetHandleNormalized(data, userData);
        NitroRealBar.value = CarSpecifications.GetNitroNormalized(data, userData);

		NitroFull.color = data.userCarData.ClassicItems.FullNitroVolume ? EnableColor : DisableColor;
        NitroExtra.color = data.userCarData.ClassicItems.x2NitroVolume ? EnableColor : DisableColor;
        NitroX2.color = data.userCarData.ClassicItems.x2NitroPower ? EnableColor : DisableColor;
        Brake.color = data.userCarData.ClassicItems.x2Brake ? EnableColor : DisableColor;

    }

    void AssignRandomData()
    {
        // Each max is drawn from 0.3 to 0.8, and its real value from 0.3 up to that max, so the
        // real bar never passes the max bar. For example, a max of 0.5 gives a real value between
        // 0.3 and 0.5.
        TopSpeedMaxBar.value = UnityEngine.Random.Range(0.3f, 0.8f);
        TopSpeedRealBar.value = UnityEngine.Random.Range(0.3f, TopSpeedMaxBar.value);
        AcclerationMaxBar.value = UnityEngine.Random.Range(0.3f, 0.8f); ;
        AcclerationRealBar.value = UnityEngine.Random.Range(0.3f, AcclerationMaxBar.value);
        BrakeMaxBar.value = UnityEngine.Random.Range(0.3f, 0.8f); ;
        BrakeRealBar.value = UnityEngine.Random.Range(0.3f, BrakeMaxBar.value);
        HandlingMaxBar.value = UnityEngine.Random.Range(0.3f, 0.8f); ;
        HandlingRealBar.value = UnityEngine.Random.Range(0.3f, HandlingMaxBar.value);
        NitroMaxBar.value = UnityEngine.Random.Range(0.3f, 0.8f); ;
        NitroRealBar.value = UnityEngine.Random.Range(0.3f, NitroMaxBar.value);



        NitroFull.color = RandomHelper.RandomBool() ? EnableColor : DisableColor;
        NitroExtra.color = RandomHelper.RandomBool() ? EnableColor : DisableColor;
        NitroX2.color = RandomHelper.RandomBool() ? EnableColor : DisableColor;
        Brake.color = RandomHelper.RandomBool() ? EnableColor : DisableColor;

    }

    public void OpponentNotFound()
    {
        opponentTimeout = true;
    }

    void OpponentCarInfoUpdated()
    {
        // With no car data, random mode starts and the countdown is zeroed so the shuffle begins
        // as soon as OpponentNotFound has been called.
        if (GameManager.Instance.RealtimeNetworkState.opponentInfo.carData == null)
        {
            random = true;
            remainingTime = 0f;
        }
        else
        {
            // Leaving random mode first stops Update from overwriting the values SetData writes.
            random = false;
            SetData(GameManager.Instance.RealtimeNetworkState.opponentInfo.carData, GameManager.Instance.RealtimeNetworkState.opponentInfo.carData.userCarData);
        }
    }

}
