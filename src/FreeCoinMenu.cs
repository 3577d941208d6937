/*
 * Backs the free-coin menu. Start destroys the three social buttons and moves both video-ad
 * buttons to local y = -45. Each social handler first calls the FreeProfits agent. On the first
 * claim for that network it grants 1000 coins, plays a delayed coin particle toward TotalCoin,
 * saves the LikeInfo flags under FreeCoinData through the IEzSaver helpers and refreshes the
 * button checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FreeCoinMenu : MonoBehaviour, IEzSaver
{
    public FreeProfits proftisAgent;
    public FreeCoinItemUnitScr Insta;
    public FreeCoinItemUnitScr facebook;
    public FreeCoinItemUnitScr Telegram;
    public Transform coinsTarget;
    public GameObject coinParticlePrefab;
    public OpenShopMenu TotalCoin;

    public Transform VideoAdCoinButton;
    public Transform VideoAdCashButton;

    public const string FILE_NAME = "FreeCoinData";
    LikeInfo data;

    bool GameFocused = true;

    // Use this for initialization
    void Start()
    {
        Destroy(Insta.gameObject);
        Destroy(facebook.gameObject);
        Destroy(Telegram.gameObject);


        //Ads

        Vector3 pos = VideoAdCashButton.localPosition;

        pos.y = -45;

        VideoAdCashButton.localPosition = pos;

        pos = VideoAdCoinButton.localPosition;
        pos.y = -45;

        VideoAdCoinButton.localPosition = pos;


    }

    public void OnBackButton()
    {
        LevelChange.LoadLevelAsync("MainMenu", true, false);  
    }

    public void OnInstaButton()
    {
        proftisAgent.LikeInsta();
        // The flag in data keeps the 1000-coin grant to one per network. data must already be set,
        // since it is only assigned by LoadData.
        if (!data.Insta)
        {
            data.Insta = true;
            ItemMaster.GiveCoin(1000);
            StartCoroutine(CreateCoinParticle(Insta.transform.position));
            SaveData();
            RefreshChecks();
        }
    }
    public void OnFacebookButton()
    {
        proftisAgent.LikeFacebook();
        if (!data.FaceBook)
        {
            data.FaceBook = true;
            ItemMaster.GiveCoin(1000);
            StartCoroutine(CreateCoinParticle(facebook.transform.position));
            SaveData();
            RefreshChecks();
        }
    }
    public void OnTelegramButton()
    {
        // The Telegram button follows Telegram in the Iran region and Twitter elsewhere. Both
        // share the data.Telegram flag.
        if(CarsDataCollection.Region == ZenvoTor.Region.Iran)
            proftisAgent.FollowTelegram();
        else
            proftisAgent.FollowTwitter();

        if (!data.Telegram)
        {
            data.Telegram = true;
            ItemMaster.GiveCoin(1000);
            StartCoroutine(CreateCoinParticle(Telegram.transform.position));
            SaveData();
            RefreshChecks();
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        GameFocused = hasFocus;
    }

    /// <summary>
    /// After half a second, the coroutine waits frame by frame while the application lacks focus.
    /// It then spawns the particle with OnDisableDestroy attached, so TotalCoin updates on the
    /// particle's first arrival.
    /// </summary>
    IEnumerator CreateCoinParticle(Vector3 FirstPosition)
    {
        yield return new WaitForSeconds(0.5f);

        while (!GameFocused)
            yield return null;

        GameObject obj = Instantiate(coinParticlePrefab);
        obj.AddComponent<OnDisableDestroy>();
        obj.transform.parent = transform;
        obj.transform.position = FirstPosition;
        obj.GetComponent<ParticleAttractor>().Target = coinsTarget;
        obj.GetComponent<ParticleAttractor>().OnFirstReach.AddListener(TotalCoin.UpdateText);
    }

    void LoadData()
    {
        data = this.ReadFromFile<LikeInfo>(FILE_NAME);
    }

    void SaveData()
    {
        this.WriteToFile<LikeInfo>(data, FILE_NAME, false);
    }

    void RefreshChecks()
    {
        Insta.SetCheck(data.Insta);
        facebook.SetCheck(data.FaceBook);
        Telegram.SetCheck(data.Telegram);
    }

    /// <summary>
    /// Per-network claim flags, written to and read from FILE_NAME.
    /// </summary>
    public class LikeInfo
    {
        public bool Insta;
        public bool FaceBook;
        public bool Telegram;
    }

}
