/*
 * Counts finished mini games in a file-backed counter and, for users without NoAds, bumps the
 * interstitial ad counter on some of them.
 */
using UnityEngine;

public class EndGameAdvertisement : MonoBehaviour, IEzSaver
{
    [System.Serializable]
    public class EndGameAdvertisementData
    {
        public int numberOfPlayedGames;
    }
    private EndGameAdvertisementData data;
    const int GamesToAd = 5;
    
    // Use this for initialization
    void Awake()
    {
        data = this.ReadFromFile<EndGameAdvertisementData>("EndGameAdvertisementData");
        GameManager.Instance.OnGameEnded += OnGameEnded;
    }

    void OnDestroy()
    {
        GameManager.Instance.OnGameEnded -= OnGameEnded;
    }

    void OnGameEnded()
    {
        if (GameManager.Instance.gameMode != GameMode.MiniGame)
        {
            return;
        }
        // The counter wraps in 0..4 and the checks below pass only for 0 and 2, so starting from 0
        // the second and fifth games of each cycle count toward an ad.
        data.numberOfPlayedGames = ( data.numberOfPlayedGames + 1 ) % GamesToAd;

        if (!UserManager.Instance.userProfile.NoAds && data.numberOfPlayedGames != GamesToAd - 1)
        {
            if (data.numberOfPlayedGames % 2 == 0 && !UserManager.Instance.userProfile.NoAds)
            {
                AdvertiseController.IncreamentInterestialCounter();
            }
        }
        this.WriteToFile(data, "EndGameAdvertisementData");

    }
}
