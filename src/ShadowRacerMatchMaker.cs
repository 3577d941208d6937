/*
 * Runs the flow of a two-car real-time race and the data it sends. ShadowRacerMatchMaker is a
 * lazily made singleton that places the cars and sets up the race logic when the level loads. It
 * ends each match once, as a win, loss or draw, by loading the result level or the tournament
 * garage, builds a randomized AI opponent car, and takes a trophy stake before each start that can
 * later be given back. TinyCarData reduces a car to a prefab name plus user settings and
 * binary-serializes it, and TinyCarDataBinder limits which types its bytes may produce.
 * TrafficsPacket gathers traffic positions into a fixed-size buffer.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Timers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System;
using System.Linq;
using System.Net;

/// <summary>
/// One entry of the OnlineMatchHistory file: a server time and the user id stored with it.
/// </summary>
public class MatchHistory
{
    public DateTime time; 
    public long userId;
}

[RequireComponent(typeof(RealTimeNetworkManager))]
public class ShadowRacerMatchMaker
{
    public AudioSource clockSound;
    public DynamicGameObject PlayerPrefab;
    public DynamicGameObject EngineSoundEffect;
    /// <summary>
    /// Both events start with an empty delegate, so they can be invoked without a null check.
    /// </summary>
    public System.Action OnPlayerCountChange = delegate { };
    public System.Action OnPlayerPropertiesUpdated = delegate { };
    public Transform OwnCarPlace;
    public Transform OpponentCarPlace;

    /// <summary>
    /// Backing field of Instance; Start replaces whatever is here with the object whose Start ran.
    /// </summary>
    static ShadowRacerMatchMaker instance;
    RealTimeNetworkManager manager;
   
    private bool GoneToGame;
    private bool countDownStarted;
    private const float InGameWaitTime = 4f;
    private const float LoadingDelay = 4f;
    private int numberOfPlayersLoadedLevel;
    public MultiplayerEndEffect EndEffectObject;

    public const float StartingZOffset = -160;
    public const float endEffectDuration = 3f;

    /// <summary>
    /// X positions of the four lanes, left to right; GameLevelLoaded puts the opponent on index 2,
    /// which is 1.7.
    /// </summary>
    static float[] LinesX = new float[] { -5.8f, -1.7f, 1.7f, 5.8f };

    /// <summary>
    /// Made on first read, with its own new RealTimeNetworkManager, when no instance exists; reads
    /// before any Start runs therefore get a separate object from the one Start later stores.
    /// </summary>
    public static ShadowRacerMatchMaker Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ShadowRacerMatchMaker { manager = new RealTimeNetworkManager() };
            }

            return instance;
        }

        private set
        {
            instance = value;
        }
    }

    public bool DisconnectWhenUnFocused
    {
        get
        {
            // True only while the loaded level is named exactly "TestLevel", the level
            // MasterClientLoadLevel loads.
            return LevelChange.loadedLevelName == "TestLevel";
        }
    }

    void Awake()
    {
    }

    void Start()
    {
        // Moves the own car onto the OwnCarPlace marker; the own car and the marker must both
        // exist when Start runs.
        GameManager.Instance.RealtimeNetworkState.OwnCar.transform.position = OwnCarPlace.position;
        GameManager.Instance.RealtimeNetworkState.OwnCar.transform.rotation = OwnCarPlace.rotation;
       
        // The handlers are hooked here, so player-list and level events reach this object only
        // after its Start has run.
        manager.OnPlayersChanged += OnPlayerCountChanged;
        Instance = this;

        ExperienceManager.Instance.OnLevelUpdated += OnPlayerLevelUpdated;
    }

    public void OnDestroy()
    {
    }


    #region Match maker

    /// <summary>
    /// Counterpart of the own-car placement in Start: moves the given car onto the opponent marker.
    /// </summary>
    public void SetOtherCarTransform(GameObject otherCar)
    {
        otherCar.transform.position = OpponentCarPlace.position;
        otherCar.transform.rotation = OpponentCarPlace.rotation;
    }

    /// <summary>
    /// Trophies the winner gains, rising with how far the loser's trophies exceed the winner's. The
    /// difference is clamped to -2000..2000 and mapped by ToNewRange onto 0..1, then cubed and used
    /// to lerp 15..70. Lerp clamps its factor, so the result is always 15 to 70. A mapped value of
    /// 0.5 gives 0.125 and 15 + 55 × 0.125 = 21.875, rounded to 22; a mapped value of 1 gives 70.
    /// Cubing keeps results near 15 until the loser is well ahead.
    /// </summary>
    public static int CalculateWinnerTrophy(int loserTrophy, int winnerTrhophy)
    {
        float diff = loserTrophy - winnerTrhophy;
        diff = Mathf.Clamp(diff, -2000, 2000);
        diff = MathHelper.ToNewRange(diff, -2000, 2000, 0, 1);
        return Mathf.RoundToInt(Mathf.Lerp(15, 70, diff * diff * diff));
    }

    /// <summary>
    /// Resets both cars for a new race and creates a fresh NetworkGameLogic object whose win event
    /// calls WonTheGame; each call adds another such object and replaces gameLogic.
    /// </summary>
    public void GameLevelLoaded()
    {
        GameManager.Instance.RealtimeNetworkState.OwnCar.GetComponent<CarMove>().Restart();
        GameManager.Instance.RealtimeNetworkState.OwnCar.GetComponent<CarMotionVisualEffect>().ResetToDefault();
        if (GameManager.Instance.RealtimeNetworkState.OpponentCar != null)
        {
            GameManager.Instance.RealtimeNetworkState.OpponentCar.GetComponent<CarMotionVisualEffect>().ResetToDefault();
            var pos = Vector3.right * LinesX[2];
            // Puts the opponent at x 1.7, y -0.15 and z -160, facing straight ahead.
            GameManager.Instance.RealtimeNetworkState.OpponentCar.transform.position = pos + Vector3.down * 0.15f + Vector3.forward * StartingZOffset;
            GameManager.Instance.RealtimeNetworkState.OpponentCar.transform.rotation = Quaternion.identity;
            GameManager.Instance.RealtimeNetworkState.OpponentCar.GetComponent<CarMotionVisualEffect>().ResetToDefault();
            // Only an AI opponent's CarMove is restarted here; a remote opponent's motion is not
            // touched by this method.
            if (GameManager.Instance.RealtimeNetworkState.usingAI)
                GameManager.Instance.RealtimeNetworkState.OpponentCar.GetComponent<CarMove>().Restart();
        }
        GameObject gameLogicObject = new GameObject("NetworkGameLogic");
      NetworkGameLogic logic=  gameLogicObject.AddComponent<NetworkGameLogic>();
        logic.OnWon += WonTheGame;
        gameLogic = logic;
        
        // A loss event is wired only when racing the AI, so against a remote player OnLost is not
        // reached from here.
        if(GameManager.Instance.RealtimeNetworkState.usingAI)
        {
            logic.OnLostLocal += () => { OnLost(); };
        }
        
    }


    public void StartRace()
    {
       // Each call creates a new GameStarterHelper object and keeps only the latest component in
       // starterHelper.
       GameObject starterHelperObj= new GameObject("GameStarterHelper");
       starterHelper= starterHelperObj.AddComponent<GameStarterHelper>();
    }

    public void UseAIIfNecessary()
    {
    }

    public void CancelAIIfNecessary()
    {
        // Clears usingAI only when it is set; the opponent car itself is left in place.
        if (GameManager.Instance.RealtimeNetworkState.usingAI)
        {
            if (GameManager.Instance.RealtimeNetworkState.OpponentCar != null)
            {
            }
            GameManager.Instance.RealtimeNetworkState.usingAI = false;
        }
    }
    
    public void CreateRoom(string name,long clanId, System.Action<bool, int> OnResult)
    {
        // Same as the four-argument form with no extra room properties, so it reports through
        // OnResult in the same way.
        CreateRoom(name, clanId, null, OnResult);
    }

    public void CreateRoom(string name, long clanId, Dictionary<string, string> extraCustomRoomProperties, System.Action<bool, int> OnResult)
    {
        if (extraCustomRoomProperties != null)
        {
            foreach (var pair in extraCustomRoomProperties)
            {
            }
        }
        // No real-time network in this build: no room is made.
        OnResult(false, 0);
    }

    public void ConnectToServer(System.Action<bool> OnConnectionResult,bool autoConnectToLobby=true)
    {
        manager.ConnectToServer(OnConnectionResult);
    }
   
    public void JoinRoom(string roomName, System.Action<bool, int> OnResult)
    {
        // No real-time network in this build: no room to join.
        OnResult(false, 0);
    }

    /// <summary>
    /// Adds the handler to the manager's room-list event; pair each call with
    /// UnregisterOnRoomListUpdate so the manager holds no handler after its owner is gone.
    /// </summary>
    public void RegisterOnRoomListUpdate(System.Action onUpdate)
    {
        manager.OnRoomUpdate += onUpdate;

    }
    public void UnregisterOnRoomListUpdate(System.Action onUpdate)
    {
        manager.OnRoomUpdate -= onUpdate;
    }

    public void LeaveRoomIfJoined(System.Action OnLeft = null)
    {
    }

    /// <summary>
    /// Trophies removed as a stake by DoBeforeGameStartJobs, so that RestoreSilentlyModifiedXp can
    /// add them back.
    /// </summary>
    int modifiedTrophy;

    #endregion


    #region Connection start

    #endregion

    #region Drawing

    /// <summary>
    /// Set once a result is chosen, so only the first of WonTheGame, OnLost or TimeOver acts.
    /// Rematch and a successful join clear it.
    /// </summary>
    bool IsGameDone;
    /// <summary>
    /// The results below use 180 seconds, which equals these 3 minutes.
    /// </summary>
    const float DrawMinutes = 3;
    const int neededPlayers = 2;

  NetworkGameLogic gameLogic;

    EndGameOnTime timer;
    GameStarterHelper starterHelper;

    MultiplayerEndEffect endEffect;
 
    /// <summary>
    /// Adds modifiedTrophy back to the user's trophies. The field keeps its value, so every call
    /// adds the same amount again.
    /// </summary>
    public void RestoreSilentlyModifiedXp()
    {
        UserResource.Instance.Trophy += modifiedTrophy;
    }

    /// <summary>
    /// Clears all three match flags before DoBeforeGameStartJobs takes new gas and a new trophy
    /// stake, so the next match can end once more.
    /// </summary>
    public void Rematch()
    {
        IsGameDone = false;
        GoneToGame = false;
        countDownStarted = false;
        DoBeforeGameStartJobs();
    }

    /// <summary>
    /// Records a draw, then leaves the race: tournaments go to the classic garage with a
    /// TournamentMode flag, other modes go to the networked result level. timer must be set before
    /// this runs, because its time is read without a check.
    /// </summary>
    public void TimeOver()
    {

        if (!IsGameDone)
        {
            GameManager.Instance.RealtimeNetworkState.matchResult = new GameManager.MatchResult(GameManager.MatchResultType.Draw, 180 - timer.time);

            if (GameManager.Instance.realTimeMode == RealTimeMode.Tournament)
            {
                Dictionary<string, object> hops = new Dictionary<string, object>();
                hops.Add("TournamentMode", true);
                LevelChange.LoadLevelAsync(LevelChange.LevelNames.ClassicGarage, hops);
            }
            else
            {
                LevelChange.LoadLevelNetworked(LevelChange.NetworkedLevelName.NetworkResult);
            }
            
            IsGameDone = true;
        }
    }
    
    public void OnApplicationPause(bool paused)
    {
    }


    void OnJoindResult(bool successful, int code)
    {
        if (successful)
        {
            UnityEngine.Debug.Log("Joind the game ;)");
            IsGameDone = false;
        }

    }

    void OnPlayerCountChanged()
    {
    }
   
    /// <summary>
    /// Counts the delay down with unscaled time, so a slowed or paused time scale does not stretch
    /// it, then loads TestLevel as a networked level. The default 0.11 seconds takes about 7 frames
    /// at 60 fps.
    /// </summary>
    IEnumerator MasterClientLoadLevel(float delay=0.11f)
    {
        while (delay>0)
        {
            delay -= Time.unscaledDeltaTime;
            yield return null;
        }
        LevelChange.LoadLevelNetworked(LevelChange.NetworkedLevelName.TestLevel, true, false);
    }

    public void CheckToStartGame()
    {
    }

    /// <summary>
    /// Loss path, parallel to WonTheGame: tells gameLogic it lost, records the result, and leaves
    /// either after the losing effect or at once, then stops the clock sound and the timer's ending
    /// effect.
    /// </summary>
    void OnLost()
    {
         if (!IsGameDone)
            {
                if (gameLogic != null)
                {
                    gameLogic.Lose();
                }
            GameManager.Instance.RealtimeNetworkState.matchResult = new GameManager.MatchResult(GameManager.MatchResultType.Lost, 180 - timer.time);
            if (endEffect != null)
            {
                // The scene change runs in the callback, once the endEffectDuration (3 s) losing
                // effect has finished.
                endEffect.PlayLosing(GameManager.Instance.RealtimeNetworkState.OwnCar.transform, endEffectDuration, () =>
                {
                    if (GameManager.Instance.realTimeMode == RealTimeMode.Tournament)
                    {
                       OnlostTournament();
                    }
                    else
                    {
                        LevelChange.LoadLevelNetworked(LevelChange.NetworkedLevelName.NetworkResult, false);
                    }
                });
            }
            else
            {
                if (GameManager.Instance.realTimeMode == RealTimeMode.Tournament)
                {
                    OnlostTournament();
                }
                else
                {
                    LevelChange.LoadLevelNetworked(LevelChange.NetworkedLevelName.NetworkResult);
                }
            }

           
            // Runs right after the effect starts, not after it ends, so the clock is already
            // silent while the effect plays.
            if (clockSound != null)
                    clockSound.Stop();
                if (timer != null)
                {
                    timer.HasEndingEffect = false;
                    timer.ClearEndingEffect();
                }
                // Set before the effect's callback fires, so a win or time-over arriving during
                // the effect is ignored.
                IsGameDone = true;
            }
    }

    /// <summary>
    /// Loads the garage with TournamentMode set, as TimeOver does, but passes true as a third
    /// argument and runs at once.
    /// </summary>
    void OnlostTournament()
    {
        System.Action finishGame = () =>
        {
            Dictionary<string, object> hops = new Dictionary<string, object>();
            hops.Add("TournamentMode", true);
            LevelChange.LoadLevelAsync(LevelChange.LevelNames.ClassicGarage, hops, true);
        };
        finishGame.Invoke();
    }

    /// <summary>
    /// For an AI opponent it invents a profile: a random name and avatar, no clan, the user's own
    /// level and XP, and trophies near the user's.
    /// </summary>
    void StoreOpponentInfo()
    {
        if (GameManager.Instance.RealtimeNetworkState.usingAI)
        {
            GameManager.Instance.RealtimeNetworkState.opponentInfo.nickname = OpponentCard.RandomNames[UnityEngine.Random.Range(0, OpponentCard.RandomNames.Length)];
            GameManager.Instance.RealtimeNetworkState.opponentInfo.avatar = UnityEngine.Random.Range(0, AvatarDB.Instance.Avatars.Length);
            GameManager.Instance.RealtimeNetworkState.opponentInfo.clanFlag = -1;
            GameManager.Instance.RealtimeNetworkState.opponentInfo.clanName = string.Empty;
            GameManager.Instance.RealtimeNetworkState.opponentInfo.level = ExperienceManager.Instance.GetLevel();
            GameManager.Instance.RealtimeNetworkState.opponentInfo.Xp = ExperienceManager.Instance.GetXp();
            // The integer Range gives -50 to 49, and the result never goes below 0: a user with 30
            // trophies and a roll of -40 gets max(-10, 0) = 0.
            GameManager.Instance.RealtimeNetworkState.opponentInfo.trophy = Mathf.Max(UserResource.Instance.Trophy + UnityEngine.Random.Range(-50, 50), 0);
            return;
        }

        // For a real opponent whose id differs from the user's, the server time is fetched and one
        // MatchHistory entry is appended. The empty catch only covers exceptions thrown while
        // building and firing the request; the callback runs later, outside this try.
        try
        {
            long creatorId = 0;
            if (creatorId != UserManager.Instance.userProfile.UserID) {
                new TimeRequest (
                    (HttpStatusCode statusCode, TimeRequest.TimeData p_serverTime) => {
                        if (statusCode == HttpStatusCode.OK) {
                            // The whole history list is read, extended by one entry and written
                            // back on every recorded match.
                            List<MatchHistory> hist = EzSaverExtension.ReadFromFile<List<MatchHistory>> (null, "OnlineMatchHistory");
                            hist.Add (new MatchHistory{time = p_serverTime.time, userId = creatorId});
                            EzSaverExtension.WriteToFile<List<MatchHistory>> (null, hist, "OnlineMatchHistory", false);
                            Debug.unityLogger.Log ("OnlineMatchHistory","time = " + p_serverTime.time + " userId = " + creatorId);
                        }
                    }
                ).Fire ();
            }
        }
        catch
        {

        }
    }

    void RoomClosedForAI()
    {
    }

    IEnumerator LoadLevelWithDelay()
    {
        // Visits every Player-tagged object other than the own car and reads its StackTraceHolder
        // text, or "No Trace!" when it has none.
        GameObject[] cars = GameObject.FindGameObjectsWithTag("Player");
        for (int i = 0; i < cars.Length; i++)
        {
            if (cars[i] != GameManager.Instance.RealtimeNetworkState.OwnCar)
            {
                var holder = cars[i].GetComponent<StackTraceHolder>();
                string trace = "No Trace!";
                if(holder!=null)
                {
                    trace = holder.stackTrace;
                }
            }
        }

        // WaitForSeconds uses scaled time, unlike MasterClientLoadLevel, so a changed time scale
        // changes this 4-second wait.
        yield return new WaitForSeconds(LoadingDelay);
       
        if (GameManager.Instance.RealtimeNetworkState.usingAI)
        {
        }
    }

    System.Collections.IEnumerator SingalingLevelLoaded()
    {
        if (GameManager.Instance.RealtimeNetworkState.usingAI)
        {
            yield break;
        }
    }

    /// <summary>
    /// Called through NetworkGameLogic.OnWon. It records a win, leaves after the winning effect or
    /// at once, then stops the clock sound and the timer's ending effect.
    /// </summary>
    void WonTheGame()
    {
       
        System.Action onTournamentEnd = new System.Action(() =>
        {
        });
        if (!IsGameDone)
        {
            GameManager.Instance.RealtimeNetworkState.matchResult = new GameManager.MatchResult(GameManager.MatchResultType.Won, 180 - timer.time);

            if (endEffect != null)
            {
                
                endEffect.PlayWinning(GameManager.Instance.RealtimeNetworkState.OwnCar.transform, endEffectDuration, () =>
                {
                    // Unlike OnLost, the tournament branch here also requires
                    // GameMode.RealtimeNetwork; other tournament games load NetworkResult.
                    if (GameManager.Instance.gameMode == GameMode.RealtimeNetwork && GameManager.Instance.realTimeMode == RealTimeMode.Tournament)
                    {
                        onTournamentEnd.Invoke();
                    }
                    else
                    {
                        LevelChange.LoadLevelNetworked(LevelChange.NetworkedLevelName.NetworkResult, false);
                    }
                });
            }
            else
            {
                
                if (GameManager.Instance.gameMode == GameMode.RealtimeNetwork && GameManager.Instance.realTimeMode == RealTimeMode.Tournament)
                {
                    onTournamentEnd.Invoke();
                }
                else
                {
                    LevelChange.LoadLevelNetworked(LevelChange.NetworkedLevelName.NetworkResult);
                }
            }

            if (clockSound != null)
                clockSound.Stop();
            if (timer != null)
            {
                timer.HasEndingEffect = false;
                timer.ClearEndingEffect();
            }
            // Set before the effect's callback fires, so a loss or time-over during the effect is
            // ignored.
            IsGameDone = true;
        }
    }

    /// <summary>
    /// Builds a randomized copy of a catalogue car for the AI. The car is chosen by mode: a Special
    /// tournament matches brand and model with no space between, RewardTournament matches "brand
    /// model" with a space, a Free tournament or Arena picks at random within a class, and any
    /// other mode keeps index 0. The copy then gets random looks and, for Arena or Free, random
    /// upgrade levels.
    /// </summary>
    void CreateAICar()
    {
        int carIndex = 0;

        if (GameManager.Instance.realTimeMode == RealTimeMode.Tournament && GameManager.Instance.tournamentMode == TournamentMode.Special)
        {
            for (int i = 0; i < CarsDataCollection.Instance.CarsData.Count; i++)
            {
                if (GameManager.Instance.tournamentCarName == (CarsDataCollection.Instance.CarsData[i].CarBrandName + CarsDataCollection.Instance.CarsData[i].CarModelName))
                {
                    carIndex = i;
                    break;
                }
            }
        }
        else if (GameManager.Instance.realTimeMode == RealTimeMode.Tournament && GameManager.Instance.tournamentMode == TournamentMode.Free)
        {
            int firstIndex = CarsDataCollection.Instance.CarsData.FindIndex(p => p.carClass == GameManager.Instance.tournamentClass);
            int lastIndex = CarsDataCollection.Instance.CarsData.FindLastIndex(p => p.carClass == GameManager.Instance.tournamentClass);
            Debug.Log("FirstIndex is " + firstIndex + " lastIndex is  " + lastIndex);
            // Picks uniformly between the first and last car of the class, including any other
            // cars listed between them. For matches at 4 and 7 this is 4 + Range(0, 4), so 4 to 7.
            // With no match both are -1 and the result is -1, which the clamp below turns into 0.
            carIndex = firstIndex + UnityEngine.Random.Range(0, lastIndex - firstIndex + 1);
        }
        else if(GameManager.Instance.realTimeMode == RealTimeMode.Tournament && GameManager.Instance.tournamentMode == TournamentMode.RewardTournament)
        {
            // First throws when no car's "brand model" equals UserFullCarName, so that name must
            // exist in CarsData.
            carIndex = CarsDataCollection.Instance.CarsData.IndexOf(CarsDataCollection.Instance.CarsData.First(q => q.CarBrandName + " " + q.CarModelName == GameManager.Instance.UserFullCarName));
        }
        else if (GameManager.Instance.realTimeMode == RealTimeMode.Arena)
        {
            int firstIndex = CarsDataCollection.Instance.CarsData.FindIndex(p => p.carClass == GameManager.Instance.RealtimeNetworkState.lastUsedData.carClass);
            int lastIndex = CarsDataCollection.Instance.CarsData.FindLastIndex(p => p.carClass == GameManager.Instance.RealtimeNetworkState.lastUsedData.carClass);
			Debug.Log("FirstIndex is " + firstIndex + " lastIndex is  " + lastIndex);

            carIndex = firstIndex + UnityEngine.Random.Range(0, lastIndex - firstIndex + 1);
        }
        // The clamp keeps the index inside the list; the copy is deep, so the random changes below
        // leave the catalogue entry untouched.
        CarData aiCarData = CarsDataCollection.Instance.CarsData[Mathf.Clamp(carIndex, 0, CarsDataCollection.Instance.CarsData.Count - 1)].DeepCopy();
        // The integer Range excludes its upper bound, so indices stay within the lists; an empty
        // list gives index 0.
        aiCarData.userCarData.RimIndex = UnityEngine.Random.Range(0, aiCarData.SupportedRims.Count);
        aiCarData.userCarData.BodyKitIndex = UnityEngine.Random.Range(0, aiCarData.SupportedBodyKit.Count);
        // When Probability(0.3f) is true, or when the car has no vinyls, it gets no vinyl (-1) and
        // a random paint color from Colors instead.
        if (RandomHelper.Probability(0.3f) || aiCarData.SupportedVinlys == null || aiCarData.SupportedVinlys.Count == 0)
        {
            aiCarData.userCarData.VinlyIndex = -1;
            aiCarData.userCarData.Color = MathHelper.ColorToInt(aiCarData.Colors[UnityEngine.Random.Range(0, aiCarData.Colors.Length)]);
        }
        else
        {
            aiCarData.userCarData.VinlyIndex = UnityEngine.Random.Range(0, aiCarData.SupportedVinlys.Count);
        }

        // The same rule for spoilers: -1 means none, taken when Probability(0.3f) is true or when
        // the car has no spoilers.
        if (RandomHelper.Probability(0.3f) || aiCarData.SupportedSpoilers == null || aiCarData.SupportedSpoilers.Count == 0)
        {
            aiCarData.userCarData.SpoilerIndex = -1;
        }
        else
        {
            aiCarData.userCarData.SpoilerIndex = UnityEngine.Random.Range(0, aiCarData.SupportedSpoilers.Count);
        }
		// Each level is drawn from 3 up to its max inclusive, so a max of 6 gives 3 to 6. The Free
		// test does not check realTimeMode.
		if (GameManager.Instance.realTimeMode == RealTimeMode.Arena || GameManager.Instance.tournamentMode == TournamentMode.Free)
        {
            aiCarData.userCarData.CurrentAccelerationLevel = UnityEngine.Random.Range(3, aiCarData.MaxAccelerationLevel + 1);
            aiCarData.userCarData.CurrentTopSpeedLevel =  UnityEngine.Random.Range(3, aiCarData.MaxTopSpeedLevel + 1);
            aiCarData.userCarData.CurrentHandlingLevel =  UnityEngine.Random.Range(3, aiCarData.maxHandlingLevel + 1);
            aiCarData.userCarData.CurrentBrakingLevel =  UnityEngine.Random.Range(3, aiCarData.MaxBrakingLevel + 1);
            aiCarData.userCarData.CurrntNitroLevel =  UnityEngine.Random.Range(3, aiCarData.MaxNitroLevel + 1);
        }
    }

    void OnPlayerLevelUpdated()
    {
    }

    /// <summary>
    /// Spends gas and, in non-tournament realtime games, stakes the trophies the opponent would win
    /// by beating this user, with the user passed as the loser. Storing before minus after keeps
    /// the change the Trophy setter actually applied, so the restore gives back exactly that.
    /// </summary>
    void DoBeforeGameStartJobs()
    {
        UserResource.Instance.DecreaseGas();

        if (GameManager.Instance.gameMode == GameMode.RealtimeNetwork)
        {
            if (GameManager.Instance.realTimeMode != RealTimeMode.Tournament)
            {
                int before = UserResource.Instance.Trophy;
                UserResource.Instance.Trophy -= CalculateWinnerTrophy(UserResource.Instance.Trophy, GameManager.Instance.RealtimeNetworkState.opponentInfo.trophy);
                modifiedTrophy = before - UserResource.Instance.Trophy;
            }
        }
    }

    #endregion
}

public class SlowInternetEffect : MonoBehaviour
{
    void Start()
    {
        // Calls DoJob by name 2 seconds after Start and then every 2 seconds, until the object is
        // destroyed or CancelInvoke runs.
        InvokeRepeating("DoJob", 2f, 2f);
    }

    void DoJob()
    {
        if (RealTimeNetworkManager.Instance != null)
        {
        }
    }
}

#region Custom Network Data

/// <summary>
/// Compact form of a car for the network: its prefab name plus the user's settings.
/// </summary>
[Serializable]
[PhotonSerializable]
public struct TinyCarData
{
    public string CarPrefabName;
    public UserCarData userData;

    /// <summary>
    /// Only the prefab name is taken from data; the settings come from lastUsedUserData, not from
    /// data's own userCarData.
    /// </summary>
    public static explicit operator TinyCarData(CarData data)
    {
        TinyCarData tiny = new TinyCarData();
        tiny.CarPrefabName = data.MainObjectPrefab.name;
        tiny.userData = GameManager.Instance.RealtimeNetworkState.lastUsedUserData;
        return tiny;
    }

    /// <summary>
    /// Finds the car by prefab name and returns a deep copy carrying the sent settings. An unknown
    /// name logs an error and returns the first CarsData entry itself, not a copy, with its
    /// settings left unchanged.
    /// </summary>
    public static explicit operator CarData(TinyCarData tiny)
    {
        CarData carData = CarsDataCollection.Instance.CarsData.Find(p => p.MainObjectPrefab.name == tiny.CarPrefabName);
        if (carData == null)
        {
            Debug.LogError("Could Not Find the CarData with specified prefab name: " + tiny.CarPrefabName);
            Debug.Log("Using the first element in cardata instead");
            carData = CarsDataCollection.Instance.CarsData[0];
        }
        else
        {
            carData = carData.DeepCopy();
            carData.userCarData = tiny.userData;
        }


        return carData;
    }

    /// <summary>
    /// o must be a boxed TinyCarData, or the cast throws InvalidCastException.
    /// </summary>
    public static byte[] PhotonSerialize(object o)
    {
        TinyCarData data = (TinyCarData)o;

        MemoryStream stream = new MemoryStream();
        BinaryFormatter formatter = new BinaryFormatter();

        formatter.Serialize(stream, data);

        stream.Seek(0, SeekOrigin.Begin);
        byte[] result = stream.ToArray();
        stream.Close();

        return result;
    }
    /// <summary>
    /// Reads the bytes through TinyCarDataBinder, so any type outside its allowed set throws
    /// SerializationException while reading; a root object that is not a TinyCarData makes the cast
    /// throw.
    /// </summary>
    public static object DeserializePhoton(byte[] serialiazedBytes)
    {
        MemoryStream stream = new MemoryStream(serialiazedBytes);
        BinaryFormatter formatter = new BinaryFormatter();
        formatter.Binder = new TinyCarDataBinder();

        TinyCarData data = (TinyCarData)formatter.Deserialize(stream);
        stream.Close();
        return data;
    }
}

sealed class TinyCarDataBinder : SerializationBinder
{
    /// <summary>
    /// Resolves the written type name in the written assembly and throws for types that cannot be
    /// found as well as for types IsAllowed refuses.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !IsAllowed(type))
        {
            throw new SerializationException("Unexpected type in car data: " + typeName);
        }
        return type;
    }

    /// <summary>
    /// The game's own types that car data carries; no other type of the game is made from the bytes.
    /// </summary>
    static readonly Type[] CarDataTypes = { typeof(TinyCarData), typeof(UserCarData), typeof(CarClassicItems) };

    /// <summary>
    /// Allows primitives, enums, strings, decimal, DateTime, the car data's own types and core generic
    /// collections; array elements and generic arguments are checked recursively, and delegates are
    /// always refused.
    /// </summary>
    static bool IsAllowed(Type type)
    {
        if (type.IsArray)
            return IsAllowed(type.GetElementType());

        // A generic type passes this loop only if each argument is allowed, and it must still pass
        // the checks below. List<UserCarData> passes through the final namespace test, while
        // Dictionary<string, Action> fails on its delegate argument.
        if (type.IsGenericType)
        {
            foreach (Type argument in type.GetGenericArguments())
            {
                if (!IsAllowed(argument))
                    return false;
            }
        }

        if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
            return true;

        if (typeof(Delegate).IsAssignableFrom(type))
            return false;

        if (Array.IndexOf(CarDataTypes, type) >= 0)
            return true;

        // Generic collections count only when defined in the core library in that namespace; a
        // namespace of the same name in another assembly is refused.
        return type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic";
    }
}

/// <summary>
/// Collects traffic updates into packet: the begin event clears it and each positioned car is
/// appended. packet must be assigned before these handlers run.
/// </summary>
public class TracksNetworkAgent
{
    public TrafficsPacket packet;

    int MaxPopulatedTrackIndex = -1;

    private void OnTrafficBegin()
    {
        packet.Clear();
    }

    private void OnTrafficPositioned(int trafficListIndex, Vector3 pos, float speed)
    {
        packet.AddData(trafficListIndex, pos, speed);
    }

    private void OnTrafficEnd()
    {

    }

    private void OnHitTrackMover(int TrackIndex)
    {
    }

    private void OnTrafficDisabled(int index)
    {
    }

    /// <summary>
    /// Fixed-capacity buffer of traffic units reused from round to round. Clear only resets Count,
    /// so old Unit objects stay in the array until later adds overwrite them.
    /// </summary>
    [Serializable]
    [PhotonSerializable]
    public class TrafficsPacket : AutoPhotonSerialization<TrafficsPacket>, IEnumerable<TrafficsPacket.Unit>
    {
        [Serializable]
        public class Unit
        {
            public int TrafficListIndex;
            public SerializableVector Position;
            public float Speed;
        }

        /// <summary>
        /// Holds a position as three plain floats and converts implicitly to and from Vector3, so
        /// AddData can take a Vector3 directly.
        /// </summary>
        [Serializable]
        public struct SerializableVector
        {
            public float x, y, z;

            public static implicit operator SerializableVector(Vector3 vec)
            {
                return new SerializableVector() { x = vec.x, y = vec.y, z = vec.z };
            }

            public static implicit operator Vector3(SerializableVector vec)
            {
                return new Vector3(vec.x, vec.y, vec.z);
            }
        }

        Unit[] units;
        int count;

        /// <summary>
        /// The capacity is fixed here at trafficInTrack and never grows.
        /// </summary>
        public TrafficsPacket(int trafficInTrack)
        {
            units = new Unit[trafficInTrack];
            Count = 0;
        }

        public int Count { get { return count; } set { count = value; } }

        public void Clear()
        {
            Count = 0;
        }

        /// <summary>
        /// Adding past the capacity throws OverflowException. With a capacity of 3, three adds
        /// after a Clear succeed and the fourth throws.
        /// </summary>
        public void AddData(int trafficListIndex, Vector3 pos, float speed)
        {
            if (Count == units.Length)
            {
                throw new System.OverflowException();
            }

            units[Count] = new Unit() { TrafficListIndex = trafficListIndex, Speed = speed, Position = pos };
            Count++;
        }

        /// <summary>
        /// Yields only the first Count units, so slots left over from before a Clear are skipped.
        /// </summary>
        public IEnumerator<Unit> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return units[i];
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

#endregion
