/*
 * Runs a repeating timed sale for players who have not bought gems. Time since the saved
 * LastShownTime is split into 7-day cycles. During the last day of each cycle the sale button is
 * shown, with a countdown refreshed every minute. The popup opens at most once per app launch,
 * tracked by a static flag. ShowTotalEffect plays the reward animation: the total counters tween
 * in for 12 seconds while coin, cash and gem particles fly to their counters one second apart.
 * After that the sale button fades and the promotion stops.
 */
using System;
using System.Collections;
using UnityEngine;

public class PromotionPack : MonoBehaviour, IEzSaver
{
    public GameObject PromoteRoot;
    public GameObject SaleButton;


    public UILabel CounterLabel;
    public UILabel RealPriceLabel;
    public UILabel DiscountPercentLabel;
    public UILabel DiscountedPriceLabel;
    TimeSpan Span6Days = TimeSpan.FromDays(6);
    TimeSpan Span7Days = TimeSpan.FromDays(7);

    PromotionResources.Data data;

    static bool shownPopUpInLaunch = false;

    //gaining total display
    public OpenShopMenu CoinTotal;
    public Transform CoinParticleTarget;
    public GameObject CoinParticlePrefab;
    public UITweener CoinTotalTweener;

    public OpenShopMenu CashTotal;
    public Transform CashParticleTarget;
    public GameObject CashParticlePrefab;
    public UITweener CashTotalTweener;

    public OpenShopMenu GemTotal;
    public Transform GemParticleTarget;
    public GameObject GemParticlePrefab;
    public UITweener GemTotalTweener;
    public Transform EffectsStartPosition;
    
    [Header("Effects")]
    public InvokeJob ClaimSoundEffect;
    public InvokeJob ClaimParticleEffect;
    EzShakeCamera ClaimShakeCamera;

    void Start()
    {
        ClaimShakeCamera = FindObjectOfType<EzShakeCamera>();
        this.SaleButton.SetActive(false);
        // Returning here skips LoadData, so data stays null, and OnApplicationFocus checks for
        // that.
        if (UserResource.Instance.HasPurchasedGem)
        {
            this.enabled = false;
            CancelPromotionNotif();
            return;
        }
        LoadData();
        DoJob();
        SetupPrices();
    }

    void OnDestroy()
    {
    }

    public void OnApplicationFocus(bool focus)
    {
        // Recomputes the countdown when the app regains focus.
        if (focus && data != null)
        {
            UpdatingTime();
        }
    }

    void LoadData()
    {
        data = this.ReadFromFile<PromotionResources.Data>("PromotionPack.data");
    }

    void SaveData()
    {
        this.WriteToFile(data, "PromotionPack.data");
    }

    void DoJob()
    {
        TimeSpan diff = DateTime.Now - data.LastShownTime;
        // Hours into the current 7-day cycle. For example, 160 h gives 160 % 168 = 160, which is
        // past 144, so the sale is active. 170 h gives 2, so it is not.
        double totalRemainingMinutes = diff.TotalHours % (int)Span7Days.TotalHours;


        if (totalRemainingMinutes > Span6Days.TotalHours)
        {
            if (!shownPopUpInLaunch)
            {
                ShowPopUp();
                shownPopUpInLaunch = true;
            }

            UpdatingTime();
            // Refreshes at once, then every 60 s. InvokeRepeating finds the method by its name
            // string, so UpdatingTime must keep that name.
            this.InvokeRepeating("UpdatingTime", 60f, 60f);

            SaleButton.SetActive(true);
        }
        else
        {
            // Hours left until the sale window, converted to milliseconds. Two hours into a cycle
            // gives 142 h, which is 511,200,000 ms.
            ScheduleNotif((Span6Days.TotalHours - totalRemainingMinutes) * 1000 * 60 * 60);
        }
    }
    void ScheduleNotif(double milis)
    {
    }

    /// <summary>
    /// remaining is measured within the current 7-day cycle, like DoJob, so the countdown ends
    /// when the current cycle ends.
    /// </summary>
    void UpdatingTime()
    {
        TimeSpan diff = TimeSpan.FromTicks((DateTime.Now - data.LastShownTime).Ticks % Span7Days.Ticks);
        TimeSpan remaining = Span7Days - diff;

        // When the elapsed time wraps into a new cycle, diff drops below six days and the sale
        // ends. Otherwise remaining is less than a day. For example, 150 h in shows 18:00'.
        if (remaining.TotalMilliseconds > 0 && diff > Span6Days)
        {
            CounterLabel.text = string.Format("{0}:{1}'", (remaining.Hours.ToString("00")), (remaining.Minutes.ToString("00")));
        }
        else
        {
            StopShowingPromotion();
        }
    }

    void StopShowingPromotion()
    {
        SaleButton.SetActive(false);
        CancelPromotionNotif();
        // Stops the once-a-minute UpdatingTime calls.
        CancelInvoke();
    }

    void SetupPrices()
    {
        ShopPrices.ItemPrices promotionPackPrice = ShopPrices.GetItemPriceBySoomlaItemID("promotion_pack_1");

        if (promotionPackPrice != null)
        {
            // In this one region, the full price and the discount from the price data are shown.
            // Elsewhere the full price is hidden and the percent label is set to 81.
            if (CarsDataCollection.Region == ZenvoTor.Region.Iran)
            {
                RealPriceLabel.text = promotionPackPrice.Price;
                RealPriceLabel.gameObject.SetActive(true);
                DiscountedPriceLabel.text = promotionPackPrice.PriceAfterDiscount;
                DiscountPercentLabel.text = string.Format("{0}%", promotionPackPrice.Discount);
            }
            else
            {
                RealPriceLabel.text = promotionPackPrice.Price;
                RealPriceLabel.gameObject.SetActive(false);
                DiscountedPriceLabel.text = promotionPackPrice.PriceAfterDiscount;
                DiscountPercentLabel.text = string.Format("{0}%", 81);
            }
        }
    }

    IEnumerator claimEffect()
    {
        ClaimSoundEffect.invoke();
        yield return new WaitForSeconds(1.2f);
        ClaimParticleEffect.invoke();
        ClaimShakeCamera.Shake(10f);
    }

    public void ShowTotalEffect()
    {

        StartCoroutine(ShowingTotal());
        StartCoroutine(StartingParticleEffect());
        
    }

    IEnumerator StartingParticleEffect()
    {
        
        // Timeline: coin particles at 2 s, cash at 3 s, gems at 4 s, the button fades at 5 s, and
        // the promotion stops at about 5.7 s. The counters from ShowingTotal stay up until 12 s.
        yield return new WaitForSeconds(2);
        GameObject obj = GameObject.Instantiate(CoinParticlePrefab);
        obj.transform.parent = EffectsStartPosition;
        // Each counter updates its text when the first of its particles reaches the target.
        obj.GetComponent<ParticleAttractor>().OnFirstReach.AddListener(CoinTotal.UpdateText);

        obj.transform.position = EffectsStartPosition.position;
        obj.GetComponent<ParticleAttractor>().Target = CoinParticleTarget;
        yield return new WaitForSeconds(1);
        obj= GameObject.Instantiate(CashParticlePrefab);
        obj.transform.parent = EffectsStartPosition;
        obj.GetComponent<ParticleAttractor>().OnFirstReach.AddListener(CashTotal.UpdateText);
        obj.transform.position = EffectsStartPosition.position;
        obj.GetComponent<ParticleAttractor>().Target = CashParticleTarget;
        yield return new WaitForSeconds(1);
        obj = GameObject.Instantiate(GemParticlePrefab);
        obj.transform.parent = EffectsStartPosition;
        obj.GetComponent<ParticleAttractor>().OnFirstReach.AddListener(GemTotal.UpdateText);
        obj.transform.position = EffectsStartPosition.position;
        obj.GetComponent<ParticleAttractor>().Target = GemParticleTarget;

        yield return new WaitForSeconds(1);
        SaleButton.GetComponent<TweenAlpha>().PlayForward();
        yield return new WaitForSeconds(0.7f);

        StopShowingPromotion();
    }

    IEnumerator ShowingTotal()
    {
        GemTotalTweener.PlayForward();
        CoinTotalTweener.PlayForward();
        CashTotalTweener.PlayForward();
        yield return new WaitForSeconds(12);
        GemTotalTweener.PlayReverse();
        CoinTotalTweener.PlayReverse();
        CashTotalTweener.PlayReverse();
    }

    public void ClosePanel()
    {
        PromoteRoot.SetActive(false);
    }

    public void OnBuyButton()
    {
        UserResource.Instance.ToString();
        PaymentHelper.BuyItem("promotion_pack_1");
    }

    public void ShowPopUp()
    {
        PromoteRoot.SetActive(true);
    }

    public static void CancelPromotionNotif()
    {
    }

    public string[] GetHandledIds()
    {
        return null;
    }
}
