/*
 * Holds session-wide game state in a lazily created singleton: the chosen mode and sub-modes,
 * career and realtime-network match data, pause and started flags, and a hashed user name. The
 * constructor reads a device identifier saved in PlayerPrefs, or saves the current one on first
 * run, and sets UserName to its MD5 hex digest. It also subscribes to level changes so that
 * GameStarted is cleared. Pause and Resume drive Time.timeScale and raise their events. EndGame
 * works only in the "TestLevel" scene: it runs the mode-specific ending, then raises OnGameEnded.
 */
using UnityEngine;
using System;


using System.Text;
using System.Security.Cryptography;


public class GameManager
{

    static GameManager m_instance;
    public static GameManager Instance
    {
        get
        {

            // The first read builds the instance, so the PlayerPrefs access and the level-change
            // subscription in the constructor happen at that moment rather than at startup.
            if (m_instance != null)
            {
                return m_instance;
            }
            else
            {
                m_instance = new GameManager();
                return m_instance;
            }
        }
    }

    /// <summary>
    /// Private, so Instance is the only way to create a GameManager.
    /// </summary>
    GameManager()
    {
        // The empty default marks a missing key, which sends the first run into the branch that
        // saves the current device identifier.
        string ID = PlayerPrefs.GetString("UniqueID", string.Empty);
        if( string.IsNullOrEmpty(ID) )
        {
            ID = SystemInfo.deviceUniqueIdentifier;
            PlayerPrefs.SetString("UniqueID", ID);
        }
        else
        {
            // A mismatch is only logged; the saved ID is still used below, so UserName stays the
            // same after the device identifier changes.
            if(SystemInfo.deviceUniqueIdentifier != ID)
            LogToServer.Log("Save-Load", "Unique Id was changed! " + SystemInfo.deviceModel+"  "+SystemInfo.deviceName+"  "+SystemInfo.operatingSystem);
        }
        UserName = GetMd5Hash(ID);
        // The anonymous wrapper cannot be unsubscribed later, so the singleton stays attached to
        // LevelChange for its whole lifetime.
        LevelChange.OnLevelChanging += delegate { OnLevelChanging(); };
        LastGottenClassicMoney = 0;
    }

    public int locationIndex = -1;
    public string LocationName;
    public GameMode gameMode;//game mode chosed by user.

    public bool IsFreeTournamentMode
    {
        get
        {
            // True only when all three hold: realtime network mode, tournament sub-mode and the
            // Free tournament type.
            return gameMode == GameMode.RealtimeNetwork && realTimeMode == RealTimeMode.Tournament && tournamentMode == TournamentMode.Free;
        }
    }

    public bool IsSpecialTournamentMode
    {
        get
        {
            return gameMode == GameMode.RealtimeNetwork && realTimeMode == RealTimeMode.Tournament && tournamentMode == TournamentMode.Special;
        }
    }

    public bool IsRealRewardTournamentMode
    {
        get
        {
            return gameMode == GameMode.RealtimeNetwork && realTimeMode == RealTimeMode.Tournament && tournamentMode == TournamentMode.RewardTournament;
        }
    }


    public bool IsCarUpgradeAvailable
    {
        get
        {
            // False only in Special and RewardTournament tournaments; every other mode, Free
            // tournaments included, allows upgrades.
            return !IsSpecialTournamentMode && !IsRealRewardTournamentMode;
        }
    }

    public RealTimeMode realTimeMode; //real time network mode chosed by user.
    public TournamentMode tournamentMode;
    public CarData.Class tournamentClass;
    public string tournamentCarName;
    public ClassicGameMode classicGameMode;//classic game mode chosed by user.
    public string KnockoutLeagueType;
    public bool IsTowWayGame = false;
    public CareerGameMode careerGameMode; //career game mode chosed by user.

    /// <summary>
    /// Set only by EndClassicGame, which records the finished classic run's total money.
    /// </summary>
    public safeFloat LastGottenClassicMoney
    {
        get;
        private set;
    }
    public bool GameStarted
    {
        get;
        private set;
    }

    public bool Paused
    {
        get;
        private set;
    }

    /// <summary>
    /// Used as the per-track car count by the friend and realtime set-up in GameManagerAgent;
    /// career uses careerState.TrafficDensity instead.
    /// </summary>
    public int TrafficDensity = 9;

    #region CareerRelatedCode
    public CareerState careerState;
    public long ChallengeId;
    public int GameTime = 0;
    public string DayState;
    public bool ZoomOutStart = false;

    public ChallengeMenu.MatchData currentMatch;
    #endregion

    #region CareerRelatedCodeOld
    public string UserFullCarName;
    public int CareerModeWaveIndex;
    #endregion

    #region RealTimeNetworkingCode

    public RealTimeNetworkingInfo RealtimeNetworkState = new RealTimeNetworkingInfo();
    #endregion

    #region common

    /// <summary>
    /// Empty default delegates let Pause, Resume and EndGame invoke these events without a null
    /// check.
    /// </summary>
    public System.Action OnPause = delegate {};
    public System.Action OnResume = delegate { };
    public System.Action OnGameEnded = delegate { };

    public string UserName { get; private set; }

    public void Pause()
    {
        // A time scale of zero freezes time-scaled updates and physics. Resume always sets it back
        // to 1, not to any earlier value.
        Time.timeScale = 0;
        Paused = true;
        OnPause();
    }

    public void Resume()
    {
        Time.timeScale = 1;
        Paused = false;
        OnResume();
    }

    public void StartGame()
    {
        GameStarted = true;
    }

    public void EndGame()
    {
        // GameStarted is cleared before the scene check, so it resets even when the call is
        // rejected below.
        Instance.GameStarted = false;
        if (LevelChange.loadedLevelName == "TestLevel")
        {
            // Career and FriendPlay run no mode-specific ending here; Career has an empty case and
            // FriendPlay has no case at all.
            switch (gameMode)
            {
                case GameMode.Classic:
                    EndClassicGame();
                    break;
                case GameMode.Career:
                    break;
                case GameMode.KnockOut:
                    EndKnockoutGame();
                    break;
                case GameMode.RealtimeNetwork:
                    ShadowRacerMatchMaker.Instance.TimeOver();
                    break;
            }
            // Raised after the mode ending, so listeners see the game already paused and the money
            // recorded in classic mode.
            OnGameEnded();
        }
        else
        {
            Debug.LogError("You are not in the game scene");
        } 
        
    }

    /// <summary>
    /// Reached through the LevelChange subscription, so leaving a scene without EndGame still
    /// clears GameStarted.
    /// </summary>
    void OnLevelChanging()
    {
        GameStarted = false;
    }

    #endregion

    #region ClassicGameModeRelatedCode

    void EndClassicGame()
    {

        var tempendingEff = GameObject.Find("EndingTimeUI(Clone)");
        if(tempendingEff!=null)
        {
            tempendingEff.SetActive(false);
        }
        // Pausing before the final UI is shown stops the run while the result screen is up.
        Pause();
        // Captured before SaveAndResetClassicParams so that the stored figure is this run's total.
        LastGottenClassicMoney = ScoreManager.Instance.currentClassicStat.TotalMoney;
        MenuManager.Instance.Show("FinalUI");
        ScoreManager.Instance.SaveAndResetClassicParams();
    }

    #endregion

    #region KnockoutGameModeRelatedCode

    void EndKnockoutGame()
    {
        // A knockout run moves straight to the waiting scene, loaded asynchronously, without
        // pausing.
        LevelChange.LoadLevelAsync("KnockoutWaitForNextRun", true, false);
    }

    #endregion

    /// <summary>
    /// Outside code can read the result and time only; both are fixed when the object is
    /// constructed.
    /// </summary>
    public class MatchResult
    {
        public MatchResult(MatchResultType result, float eplasedTime)
        {
            type = result;
            this.eplasedTime = eplasedTime;
        }

        public MatchResultType type{ get; private set;}
        public float eplasedTime { get; private set; }
    }

    #region static_methods
    /// <summary>
    /// Returns the lowercase hex MD5 of the UTF-8 bytes. Each byte is padded to two digits, so 0x0A
    /// becomes "0a" and 16 bytes give 32 characters; the final PadLeft therefore never adds
    /// anything.
    /// </summary>
    static string GetMd5Hash(string input)
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(input);
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        string hash = string.Empty;
        for (int i = 0; i < hashBytes.Length; i++)
        {
            hash += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hash.PadLeft(32, '0');
    }
    #endregion

    public class RealTimeNetworkingInfo
    {
        public const int DistToWin = 500;
        public safeInt CoinAward = 1000;
        public int RandomSeed
        {
            get;
            set;
        }

        public class OpponentInfo
        {
            public string nickname = string.Empty;
            public int avatar;
            public int level;
            public int Xp;
            public int trophy;


            public string clanName = string.Empty; 
            public int clanFlag = -1; 

            private CarData _carData;
            public CarData carData
            {
                get{
                    return _carData;
                }

                set{
                    // The cast to object forces a reference comparison and bypasses any ==
                    // overload on CarData. The event fires only when a different instance, or
                    // null, is assigned.
                    if ((object)_carData != (object)value)
                    {
                        _carData = value;
                        OnOpponentCarDataUpdated();
                    }
                }
            }
            public System.Action OnOpponentCarDataUpdated = delegate { };
        }

        public enum Mode
        {
            Friend,
            Random
        }
        
        public CarData lastUsedData;
        public UserCarData lastUsedUserData;
        public int lastCarDataIndex;
        public GameObject OwnCar;
        public GameObject OpponentCar;
        public string MapName;
        public Mode mode;

        public TeamCard.Data myClan;
        public OpponentInfo opponentInfo = new OpponentInfo();
        /// <summary>
        /// Starts as Lost with infinite elapsed time until a match stores a real result.
        /// </summary>
        public MatchResult matchResult = new MatchResult(MatchResultType.Lost, float.PositiveInfinity);

        public safeInt XpGain = 0;
        public safeFloat matchEplasedTime = 180f;

        public bool usingAI = false;
    }
    public enum MatchResultType { Won,Draw, Lost, NoResult }
    public struct CareerState
    {
        public int TrafficDensity;
        public bool HostageLevel;
    }
}
