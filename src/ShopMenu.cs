/*
 * Drives the shop screen: it shows the coin, gem and cash totals, centers the scroll view on a
 * named section and animates currency gains. Static Show records the section name and close
 * callback, then either loads the Shop scene additively or, when a shop instance already exists,
 * re-centers it. The instance registers itself in Awake, so the static members work only after
 * that. Start subscribes UpdateUI to currency events and registers the payment listener, and
 * OnDestroy removes both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopMenu : MenuControlBase, IPaymentListener
{
    /// <summary>
    /// Set in Awake. GemColor and ShowParticleEffect read it without a null check, so calling them
    /// before the shop is loaded throws a NullReferenceException.
    /// </summary>
    private static ShopMenu instance = null;
    /// <summary>
    /// Static so that a section name passed to Show before the scene finishes loading is still read
    /// by Centering once Start runs.
    /// </summary>
    private static string _centerName;
    public Transform refrenceTr;
    public OpenShopMenu CoinTotal;
    public Transform CoinParticleTarget;
    public GameObject CoinParticlePrefab;
    public OpenShopMenu CashTotal;
    public Transform CashParticleTarget;
    public GameObject CashParticlePrefab;
    public OpenShopMenu GemTotal;
    public Transform GemParticleTarget;
    public GameObject GemParticlePrefab;
    public Texture2D successMessageTexture;
    public Color successTextureColor;

    public UILabel CoinLabel;
    public UILabel GemLabel;
    public UILabel CashLabel;

    public Color gemColor;

    [Header("Specifics")]
    public UILabel HeartCount;

    public GlobalBuyCard NoAdsCard;
    public GlobalBuyCard DoubleCoinsCard;

    public static Color GemColor
    {
        get {
            return instance.gemColor;
        }
    }

    /// <summary>
    /// Cleared in BackButton right after it is invoked, so each callback runs at most once.
    /// </summary>
    static System.Action OnClose;

    void Awake(){
        instance = this;
        // The returned string is discarded; the call only evaluates UserResource.Instance before
        // UpdateUIOnLoad reads it.
        UserResource.Instance.ToString();
        UpdateUIOnLoad();
    }

    // Use this for initialization
    void Start()
    {

        CenterChild();


        PaymentHelper.RegisterPaymentListener(this);

        UserResource.Instance.OnCashUpdated += UpdateUI;
        UserResource.Instance.OnGemUpdated += UpdateUI;
        ScoreManager.Instance.OnClassicCashChange += UpdateUI;



    }

    void OnDestroy(){
        PaymentHelper.UnregisterPaymentListener(this);

        UserResource.Instance.OnCashUpdated -= UpdateUI;
        UserResource.Instance.OnGemUpdated -= UpdateUI;
        ScoreManager.Instance.OnClassicCashChange -= UpdateUI;
    }

    public void BackButton() {
        if (OnClose != null)
        {
            OnClose();
        }
        OnClose = null;
        Close(true);
    }

    public void Focus(string centerName) {
        Show(centerName, null);
    }

    public static void Show(string centerName, System.Action onClose=null)
    {
        OnClose = onClose;
        _centerName = centerName;
        // When a level is already loading and the instance is null, only the name is stored for a
        // later Start.
        if (instance == null && !LevelChange.isLoadingLevel)
        {
            LevelChange.LoadLevelAdditive("Shop", false, false);
        }
        else if (instance != null)
        {
            instance.CenterChild();
        }
    }

    void CenterChild()
    {
        // Stopping earlier coroutines keeps two quick Show calls from running two Centering passes
        // at the same time.
        this.StopAllCoroutines();
        this.StartCoroutine(Centering());

    }

    IEnumerator Centering()
    {
        yield return null;
        yield return null;
        // Matching ignores case, so "gems" finds a child named "Gems". The first match gets a new
        // CenterOnScrollView and the search stops.
        var count = this.refrenceTr.childCount;
        for (int i = 0; i < count; i++)
        {
            if (this.refrenceTr.GetChild(i).name.Equals(_centerName, StringComparison.OrdinalIgnoreCase))
            {
                this.refrenceTr.GetChild(i).gameObject.AddComponent<CenterOnScrollView>().SetToCenter();
                yield break;
            }
        }

        // A null or empty name means no section was asked for, so only a non-empty name that
        // matched no child is logged.
        if (!string.IsNullOrEmpty(_centerName))
        {
            Debug.LogError("Not valid parameter: " + _centerName);
        }
    }
    void UpdateUIOnLoad()
    {
        // The "#,0" format groups thousands with the current culture's separator, so 1234567 can
        // appear as "1,234,567".
        CoinLabel.text = ScoreManager.Instance.userTotalClassicCash.ToString("#,0");
        GemLabel.text = UserResource.Instance.GemCount.ToString("#,0");
        CashLabel.text = UserResource.Instance.CashCount.ToString("#,0");

        UpdateUI();
    }

    void UpdateUI(){

        // Runs on every cash, gem or classic-cash change. The buy cards are only deactivated here,
        // once double coins or no-ads is owned.
        HeartCount.text = string.Format(Localization.Get("TOTAL_LIFE"), ClassicItemManager.Instance.Items.ExtraLifes);
        if (ClassicItemManager.Instance.Items.x2Coin) {
            DoubleCoinsCard.Deactivate();
        }

		if (UserManager.Instance.userProfile.NoAds) {
			NoAdsCard.Deactivate();
		}
    }

    /// <summary>
    /// For each currency, a total that is lower than the stored value gets a particle flying from
    /// pos, and the particle's first arrival updates the label. A total that is higher than the
    /// stored value is updated at once with no particle, and equal values change nothing. For
    /// example, a coin total showing 100 while 150 is stored spawns a coin particle.
    /// </summary>
    public static void ShowParticleEffect(Vector3 pos)
    {
        if (instance.CoinTotal.LastValue < (int)ScoreManager.Instance.userTotalClassicCash)
        {
            instance.ShowTotalCoinEffect(pos);
        }
        if (instance.CashTotal.LastValue < UserResource.Instance.CashCount)
        {
            instance.ShowTotalCashEffect(pos);
        }
        if (instance.GemTotal.LastValue < UserResource.Instance.GemCount)
        {
            instance.ShowTotalGemEffect(pos);
        }
        if (instance.CoinTotal.LastValue > (int)ScoreManager.Instance.userTotalClassicCash)
        {
            instance.CoinTotal.UpdateText();
        }
        if (instance.CashTotal.LastValue > UserResource.Instance.CashCount)
        {
            instance.CashTotal.UpdateText();
        }
        if (instance.GemTotal.LastValue > UserResource.Instance.GemCount)
        {
            instance.GemTotal.UpdateText();
        }
    }

    IEnumerator UpdateUIWithDelay(){
        
        yield return null;
        yield return null;
        UpdateUI();

    }

    EzMessageBox successBox;
    void ShowSuccessPopUp()
    {
        if (successBox == null)
        {
            // A new box is shown only while successBox is null, so a repeat call shows nothing
            // while the first reference is still held.
            successBox = EzMessageBox.Show(Localization.Get("BUY_SUCCESS"), string.Empty, successTextureColor, EzMessageBox.ButtonsModes.OkOnly, null, successMessageTexture);
        }
    }

    public void ShowTotalCoinEffect(Vector3 pos)
    {
        // Each effect parents the particle under the shop, starts it at pos, aims it at the
        // matching target and adds UpdateText as the listener for its first arrival.
        var particle = (GameObject) Instantiate(CoinParticlePrefab);
		particle.transform.parent = this.transform;
        particle.GetComponent<ParticleAttractor>().OnFirstReach.AddListener(CoinTotal.UpdateText);
        particle.transform.position = pos;
        particle.GetComponent<ParticleAttractor>().Target = this.CoinParticleTarget;
    }

    public void ShowTotalCashEffect(Vector3 pos)
    {
        var particle = (GameObject)Instantiate(CashParticlePrefab);
		particle.transform.parent = this.transform;
        particle.GetComponent<ParticleAttractor>().OnFirstReach.AddListener(CashTotal.UpdateText);
        particle.transform.position = pos;
        particle.GetComponent<ParticleAttractor>().Target = this.CashParticleTarget;
    }

    public void ShowTotalGemEffect(Vector3 pos)
    {
        var particle = (GameObject)Instantiate(GemParticlePrefab);
		particle.transform.parent = this.transform;
        particle.GetComponent<ParticleAttractor>().OnFirstReach.AddListener(GemTotal.UpdateText);
        particle.transform.position = pos;
        particle.GetComponent<ParticleAttractor>().Target = this.GemParticleTarget;
    }

    public string[] GetHandledIds()
    {
        return null;
    }
}
