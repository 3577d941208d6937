/*
 * Shows one of the player's resource counts (cash, coin, gem or trophy) in a label and keeps it
 * current. Init runs at the lifecycle point chosen by initTime, subscribes UpdateText to the
 * resource-change events and writes the current value. Later updates compare against lastValue. A
 * drop shows a decrease label with a tween, and a rise can animate the number counting up.
 * Clicking the object can open the shop at the matching section.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OpenShopMenu : MonoBehaviour
{
    public UILabel countLabel;
    public UILabel DecreaseLabel;
    public MenuType type=MenuType.cash;
    public bool showDecrease=true;
    public bool SyncWithUserResource=true;
    public InitTime initTime=InitTime.OnStart;
    public bool OnClickOpenShop = true;
    public bool CountOnlyOnFirstStart = false;

    private int lastValue;
    /// <summary>
    /// Holds the last value written or targeted. During a count-up it already holds the target, not
    /// the number currently on screen.
    /// </summary>
    public int LastValue { get { return lastValue; } }

    [Header("CountingParams")]
    public bool countToNewValue;
    /// <summary>
    /// This is a duration in seconds, not a rate: CountingUp divides the difference by it, so every
    /// count-up takes this long whatever the size of the change.
    /// </summary>
    public float CountingSpeed=0.5f;
    /// <summary>
    /// Unscaled seconds to wait before a count-up starts moving.
    /// </summary>
    public float delay=0.5f;
    public UITweener TweenForCounting;
    public AudioSource CountingAudio;

    /// <summary>
    /// Cleared after the first Init when CountOnlyOnFirstStart is set, so later Init runs skip the
    /// initial label write.
    /// </summary>
    private bool FirstStart= true;

    void Awake()
    {
        if (initTime == InitTime.OnAwake)
            Init();
    }

    void Start()
    {
        if (initTime == InitTime.OnStart)
            Init();
    }

    void OnEnable()
    {
        if (initTime == InitTime.OnEnable)
            Init();
    }

    void OnDisable()
    {
        if (initTime == InitTime.OnDisable)
            Init();
    }

    private void Init()
    {
        if (SyncWithUserResource)
        {
            // Init may run more than once with OnDisable timing, so each run removes these handlers
            // before adding them again.
            UserResource.Instance.OnCashUpdated -= UpdateText;
            UserResource.Instance.OnGemUpdated -= UpdateText;
            UserResource.Instance.OnTrophyUpdated -= UpdateText;
            ScoreManager.Instance.OnClassicCashChange -= UpdateText;

            UserResource.Instance.OnCashUpdated += UpdateText;
            UserResource.Instance.OnGemUpdated += UpdateText;
            UserResource.Instance.OnTrophyUpdated += UpdateText;

            ScoreManager.Instance.OnClassicCashChange += UpdateText;
        }

        // Without CountOnlyOnFirstStart, every Init rewrites the label. With it, only the first
        // Init does, and after that the label changes only through the event handlers.
        if (!CountOnlyOnFirstStart)
            UpdateTextFirstTime();
        else if (CountOnlyOnFirstStart && FirstStart)
        {
            UpdateTextFirstTime();
            FirstStart = false;
        }
    }

    public void OnDestroy()
    {
        UserResource.Instance.OnCashUpdated -= UpdateText;
        UserResource.Instance.OnGemUpdated -= UpdateText;
        UserResource.Instance.OnTrophyUpdated -= UpdateText;

        ScoreManager.Instance.OnClassicCashChange -= UpdateText;
    }


    public void UpdateText()
    {
        UpdateTextG(false);

    }

    /// <summary>
    /// Writes the label and lastValue directly, with no decrease label and no count-up. The next
    /// event-driven update compares against this value.
    /// </summary>
    public void UpdateValue(int value)
    {
        countLabel.text = (value).ToString("#,0");
        lastValue = value;

    }

    public void UpdateTextFirstTime()
    {
        UpdateTextG(true);
    }

    /// <summary>
    /// Every case follows the same steps. On a non-first call, a value below lastValue shows the
    /// negative difference. A rise, when countToNewValue is set and the object is active, starts
    /// CountingUp and returns without writing the label. Otherwise the label and lastValue take the
    /// new value. Example: with lastValue 500 and cash 300, the decrease label reads -200 and the
    /// count reads 300.
    /// </summary>
    void UpdateTextG(bool firstTime)
    {
        switch (type)
        {
            case MenuType.cash:

                if (!firstTime)
                {
                    if (UserResource.Instance.CashCount < lastValue)
                        ShowVisual(UserResource.Instance.CashCount - lastValue);
                    else
                    {
                        if (countToNewValue && isActiveAndEnabled)
                        {
                            StartCoroutine(CountingUp(lastValue, UserResource.Instance.CashCount, CountingSpeed));
                            lastValue = UserResource.Instance.CashCount;
                            return;
                        }
                    }

                }
                countLabel.text = UserResource.Instance.CashCount.ToString("#,0");
                lastValue = UserResource.Instance.CashCount;
                break;
            case MenuType.coin:
                if (!firstTime)
                {
                    // The float total is cast to int for the difference and for lastValue, while
                    // the label below formats the uncast value.
                    if (ScoreManager.Instance.userTotalClassicCash < lastValue)
                        ShowVisual((int)ScoreManager.Instance.userTotalClassicCash - lastValue);
                    else
                    {
                        if (countToNewValue && isActiveAndEnabled)
                        {
                            StartCoroutine(CountingUp(lastValue, (int)ScoreManager.Instance.userTotalClassicCash, CountingSpeed));
                            lastValue = (int)ScoreManager.Instance.userTotalClassicCash;
                            return;
                        }
                    }
                }
                countLabel.text = ScoreManager.Instance.userTotalClassicCash.ToString("#,0");
                lastValue = (int)ScoreManager.Instance.userTotalClassicCash;

                break;
            case MenuType.gem:
                if (!firstTime)
                {
                    if (UserResource.Instance.GemCount < lastValue)
                        ShowVisual(UserResource.Instance.GemCount - lastValue);
                    else
                    {
                        if (countToNewValue && isActiveAndEnabled)
                        {
                            StartCoroutine(CountingUp(lastValue, UserResource.Instance.GemCount, CountingSpeed));
                            lastValue = UserResource.Instance.GemCount;
                            return;
                        }
                    }
                }
                countLabel.text = UserResource.Instance.GemCount.ToString("#,0");
                lastValue = UserResource.Instance.GemCount;

                break;
            case MenuType.trophy:
                if (!firstTime)
                {
                    if (UserResource.Instance.Trophy < lastValue)
                        ShowVisual(UserResource.Instance.Trophy - lastValue);
                    else
                    {
                        if (countToNewValue && isActiveAndEnabled)
                        {
                            StartCoroutine(CountingUp(lastValue, UserResource.Instance.Trophy, CountingSpeed));
                            lastValue = UserResource.Instance.Trophy;
                            return;
                        }
                    }

                }
                countLabel.text = UserResource.Instance.Trophy.ToString("#,0");

                lastValue = UserResource.Instance.Trophy;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Receives the signed change, so here it is negative and printed with its minus sign. The
    /// tween starts only when the object is active, because StartCoroutine needs an active object.
    /// </summary>
    void ShowVisual(int decreaseValue)
    {
        if (!showDecrease)
            return;

        DecreaseLabel.enabled = true;
        DecreaseLabel.text = decreaseValue.ToString();

        if (isActiveAndEnabled)
            StartCoroutine(PlayingTween());
    }

    IEnumerator PlayingTween()
    {
        // Waits one frame after the label is enabled and filled, then rewinds the tween group to
        // its start and plays it forward. This restarts it even if an earlier play was still
        // running.
        yield return null;
        DecreaseLabel.GetComponent<PlayTweenGroup>().tweenFactor = 0;
        DecreaseLabel.GetComponent<PlayTweenGroup>().PlayForward();
    }

    IEnumerator CountingUp(int from, int to, float speed)
    {
        // Converts the duration into a rate. Counting from 100 to 600 with CountingSpeed 0.5 gives
        // 1000 units per second, so the count takes half a second after the delay.
        speed = ((float)(to - from)) / speed;

        // A local copy keeps the field intact for later runs. The wait uses unscaled time, so it
        // still passes while the time scale is 0.
        float delay = this.delay;
        while (delay > 0)
        {
            delay -= Time.unscaledDeltaTime;
            yield return null;
        }

        if (CountingAudio)
            CountingAudio.Play();

        TweenForCounting.PlayForwardGroup();
        float current = (float)from;

        // The loop stops within one unit of the target, and the final write below shows the exact
        // value. If from equals to, or is one less, the loop is skipped entirely.
        while (current < to - 1)
        {
            current = Mathf.MoveTowards(current, to, speed * Time.unscaledDeltaTime);
            countLabel.text = ((int)current).ToString("#,0");
            yield return null;
        }

        countLabel.text = to.ToString("#,0");


        // Returns the counting tween to its start pose and disables it once the label shows the
        // target.
        TweenForCounting.Sample(0, false);
        TweenForCounting.enabled = false;

        if (CountingAudio)
            CountingAudio.Stop();
    }

    void OnClick()
    {

        if (OnClickOpenShop)
            ShopMenu.Show(type.ToString());
    }

    /// <summary>
    /// These names are passed as strings to ShopMenu.Show, so renaming a member changes which shop
    /// section is requested.
    /// </summary>
    public enum MenuType
    {
        coin,
        gem,
        cash,
        trophy
    }

    /// <summary>
    /// Selects which lifecycle callback runs Init. With OnDisable, the subscriptions and label are
    /// refreshed each time the object is disabled.
    /// </summary>
    public enum InitTime
    {
        OnAwake,
        OnStart,
        OnEnable,
        OnDisable
    }


}
