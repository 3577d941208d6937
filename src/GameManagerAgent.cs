/*
 * Runs in the game scene on Awake. It finds the player's car, then configures the scene for the
 * mode stored in GameManager: it adds or removes car components, creates end-of-game timers,
 * tutorials, health bars and position indicators, and starts the network race flow. Every branch
 * reads GameManager fields, so those must be set before the scene loads. The static helpers let
 * other code create health bars and position indicators and move enemies into or out of play.
 */
using UnityEngine;
using System;

using System.Collections.Generic;
using System.Linq;

public class GameManagerAgent : MonoBehaviour
{
    #region classicGameMode

    public AudioSource clockSound;

    #endregion

    #region realTimeNetworking
    public DynamicGameObject networkStartLine;

    public DynamicGameObject opponentPointer;

    public NetworkMatchCamera networkCameraEffect;
    #endregion

    CarMove userCar;
    /// <summary>
    /// The loop enables CarMotionVisualEffect on each car up to and including the player's, then
    /// breaks, so cars listed after the player are left as they were. If no car is tagged Player,
    /// userCar stays null and every mode method throws on its first use of it.
    /// </summary>
    void Awake()
    {
        foreach (var car in FindObjectsOfType<CarMove>())
        {
            CarMotionVisualEffect eff = car.GetComponent<CarMotionVisualEffect>();
            if (eff != null)
                eff.enabled = true;
            if(car.tag == "Player")
            {
                userCar = car;
                break;
            }
        }

        // Cleared on every scene load; only the career set-up may turn it back on, from the
        // current CareerData.
        GameManager.Instance.ZoomOutStart = false;
        switch (GameManager.Instance.gameMode)
        {
            case GameMode.Classic:
                DoClassicGameModeJobs();
                break;
            case GameMode.Career:
                DoCareerGameModeJobs();
                break;
            case GameMode.KnockOut:
                DoKnockOutGameModeJobs();
                break;
            case GameMode.FriendPlay:
                DoFriendGameModeJobs();
                break;
            case GameMode.RealtimeNetwork:
                DoRealTimeNetworkJobs();
                break;
        }

        if(Achievements.Instance!=null)
        Achievements.Instance.OnGameLevelLoaded();

        // Stopped after the mode set-up; in TimeTrial it plays again only through the
        // OnLast15Seconds callback.
        if (clockSound != null)
        {
            clockSound.Stop();
        }
    }

    /// <summary>
    /// Only checks for presence; callers use it to avoid adding duplicate components.
    /// </summary>
    bool ContainComponent<T>(GameObject obj) where T:MonoBehaviour
    {
        return obj.GetComponent<T>() != null;
    }

    void DoClassicGameModeJobs()
    {
        userCar.transform.position = Vector3.zero;
        ScoreManager.Instance.ResetClassicParams();
        // At most one tutorial is added per load, the first untrained step in this order: basic,
        // camera, overtake.
        if (!UserManager.Instance.userProfile.ClassicTrained)
        {
            var gameObject = new GameObject("TutorialAgent");
            gameObject.AddComponent<ClassicTutorial>();
        }
        else if (!UserManager.Instance.userProfile.ClassicCamTrained)
        {
            var gameObject = new GameObject("TutorialAgent");
            gameObject.AddComponent<ClassicCamTutorial>();
        }
        else if (!UserManager.Instance.userProfile.ClassicOvertakeTrained)
        {
            var gameObject = new GameObject("TutorialAgent");
            gameObject.AddComponent<ClassicOverTakeTutorial>();
        }

        if (QualitySuggest.ShouldShow)
        {
            new GameObject("QualitySuggest").AddComponent<QualitySuggest>();
        }


        if (GameManager.Instance.classicGameMode == ClassicGameMode.Endless)
        {
            // The name is cut before "(Clone)", so "Car5(Clone)" is checked as "Car5" against the
            // comma list. A name without "(Clone)" makes IndexOf return -1, and Substring then
            // throws.
            if (ClassicSpecialItems.ExtraHelthInEndLess.Split(',').Contains(userCar.name.Substring(0, userCar.name.IndexOf("(Clone)"))))
            {
                UserCarBlinkAndResetOnCrash blinkselect = userCar.gameObject.GetComponent<UserCarBlinkAndResetOnCrash>();
                if (blinkselect == null)
                {
                    blinkselect=userCar.gameObject.AddComponent<UserCarBlinkAndResetOnCrash>();
                }
                // Listed cars get one extra life through the crash-reset component and lose the
                // classic car logic. Every other car gets the opposite, below.
                blinkselect.LifeCount = 1;
                UserCarLogicClassicMode usercartemp = userCar.GetComponent<UserCarLogicClassicMode>();
                if (usercartemp != null)
                {
                    Destroy(usercartemp);
                }
            }
            else
            {
                if (!ContainComponent<UserCarLogicClassicMode>(userCar.gameObject))
                {
                    userCar.gameObject.AddComponent<UserCarLogicClassicMode>(); 
                }
                if (ContainComponent<UserCarBlinkAndResetOnCrash>(userCar.gameObject))
                {
                    Destroy(userCar.gameObject.GetComponent<UserCarBlinkAndResetOnCrash>());
                }
            }
        }
        else if (GameManager.Instance.classicGameMode == ClassicGameMode.TimeTrial)
        {
            if (!ContainComponent<UserCarBlinkAndResetOnCrash>(userCar.gameObject))
            {
                userCar.gameObject.AddComponent<UserCarBlinkAndResetOnCrash>();
            }
            // The 60-second limit is applied whether the timer component is new or already on this
            // object, so a reused agent is reset too.
            if (!ContainComponent<EndGameOnTime>(gameObject))
            {
                gameObject.AddComponent<EndGameOnTime>().time = 60;
            }
            else
            {
                gameObject.GetComponent<EndGameOnTime>().time = 60;
            }

            EndGameOnTime endGame = gameObject.GetComponent<EndGameOnTime>();
            endGame.HasEndingEffect = true;

            if(clockSound != null)
            {
                clockSound.Stop();
                // The clock starts ticking only in the last 15 seconds of the time trial.
                endGame.OnLast15Seconds = delegate { clockSound.Play(); };
            }
        }
        else if (GameManager.Instance.classicGameMode == ClassicGameMode.FreeRide)
        {
            // Free ride gets only the crash-reset behaviour and no end timer.
            if (!ContainComponent<UserCarBlinkAndResetOnCrash>(userCar.gameObject))
            {
                userCar.gameObject.AddComponent<UserCarBlinkAndResetOnCrash>();
            }
        }
    }

    void DoKnockOutGameModeJobs()
    {
        userCar.transform.position = Vector3.zero;

        if (!ContainComponent<UserCarBlinkAndResetOnCrash>(userCar.gameObject))
        {
            userCar.gameObject.AddComponent<UserCarBlinkAndResetOnCrash>();
        }
        // The end timer is created only when the countdown animation finishes, so the race clock
        // starts after the countdown. Each call adds another handler to the shared EndEvent.
        CountdownAnimation.Instance.EndEvent +=
            delegate
            {
                var endGame = gameObject.AddComponent<EndGameOnSystemTime>();

                endGame.HasEndingEffect = true;
                if (userCar.GetComponent<KnockoutScoreSnder>() == null)
                {
                    // A single KnockoutScoreSnder per car is kept, and its SendData runs when the
                    // timer ends.
                    endGame.EndEvent += userCar.gameObject.AddComponent<KnockoutScoreSnder>().SendData;
                }
                else
                {
                    endGame.EndEvent += userCar.gameObject.GetComponent<KnockoutScoreSnder>().SendData;
                }

                // League "1" gives 60 seconds, "2" gives 90, and any other value, null included,
                // gives 120.
                endGame.SetEndTimeFromNow((GameManager.Instance.KnockoutLeagueType == "1") ? 60 : (GameManager.Instance.KnockoutLeagueType == "2") ? 90 : 120);
            };
    }

    void  DoFriendGameModeJobs()
    {
        userCar.transform.position = Vector3.zero;
        if (!ContainComponent<UserCarBlinkAndResetOnCrash>(userCar.gameObject))
        {
            userCar.gameObject.AddComponent<UserCarBlinkAndResetOnCrash>();
        }
        EndGameOnTime endGame = gameObject.AddComponent<EndGameOnTime>();
        // The duration comes from GameManager.GameTime, which defaults to 0.
        endGame.time = GameManager.Instance.GameTime;
        endGame.HasEndingEffect = true;

        ChallengeEndUI endUI = FindObjectOfType<ChallengeEndUI>();
        // Both the end timer and ChallengeTimeAgent can call OnGameEnd, so the end UI may be
        // reached from either source.
        endGame.EndEvent += endUI.OnGameEnd;
        ChallengeTimeAgent.Instance.OnTimeOver += endUI.OnGameEnd;

        FindObjectOfType<TrafficManager>().numberOfCarsPerTracks = GameManager.Instance.TrafficDensity;
        gameObject.AddComponent<ChallengeInGame>();
    }

    void DoCareerGameModeJobs()
    {
        // The career tutorial is added only until the profile is marked as trained.
        if (!UserManager.Instance.userProfile.CareerTrained)
        {
            var gameObject = new GameObject("TutorialAgent");
            gameObject.AddComponent<CareerTutorial>();
        }

        userCar.transform.position = Vector3.zero;
        // The game starts paused, with time scale 0; the career flow resumes it elsewhere.
        GameManager.Instance.Pause();
        // Old bars are removed first so that the bars created below are the only ones. Destroy
        // takes effect at the end of the frame.
        ClearEnemyHealthBars();
        FindObjectOfType<TrafficManager>().numberOfCarsPerTracks = GameManager.Instance.careerState.TrafficDensity;
        ScoreManager.Instance.SaveAndResetClassicParams();
        Health HP = userCar.gameObject.GetComponent<Health>();
        if (HP == null)
        {
            HP = userCar.gameObject.AddComponent<Health>();
        }
        HealthShield Shield = userCar.gameObject.GetComponent<HealthShield>();
        if (Shield != null)
        {
            // The player's health takes its shield value from an attached HealthShield, if one
            // exists.
            HP.Shield = Shield.ShieldValue;
        }
        UnityEngine.Object HealthUIBarPrefab = Resources.Load("EnemyHealthBar");
        CreateHealthBarForObject(userCar.gameObject.GetComponent<Health>(), HealthUIBarPrefab as GameObject);
        userCar.GetComponent<CareerItemsInGameManager>().Init();
        userCar.GetComponent<DistanceScoreController>().enabled = true;

        // CareerModeWaveIndex must be a valid index into datas, or this throws.
        CareerData data = FindObjectOfType<CareerJobs>().datas[GameManager.Instance.CareerModeWaveIndex];

        if (data.ZoomOutStart)
            GameManager.Instance.ZoomOutStart = true;

        UnityEngine.Object Pos_Sprite = Resources.Load("Sprite_Pos");
        Transform LeftTopAnchor = GameObject.Find("LeftTopAnchor").transform;
        // Cached in the static field so that CreatePositionIndicatorForObject can reuse it without
        // searching.
        TopLeftanchor = LeftTopAnchor;
        var Enemies = GameObject.FindGameObjectsWithTag("Enemy");
        var Scorts = GameObject.FindGameObjectsWithTag("Scort");
        // Enemy-tagged and Scort-tagged objects are handled the same way: each gets a position
        // indicator, EnemyHealth, a health bar, and is then parked.
        List<GameObject> List = new List<GameObject>();
        List.AddRange(Enemies);
        List.AddRange(Scorts);
        for (int i = 0; i < List.Count; i++){
            GameObject Sprite = (UnityEngine.Object.Instantiate(Pos_Sprite, Vector3.zero, Quaternion.identity) as GameObject);
            Sprite.transform.parent = LeftTopAnchor;
            Sprite.transform.localScale = Vector3.one;
            PosIndicator P = Sprite.GetComponent<PosIndicator>();
            P.Me = List[i].transform;
            EnemyHealth Health;
            if ((Health = List[i].GetComponent<EnemyHealth>()) == null)
                Health = List[i].AddComponent<EnemyHealth>();

            if (GameManager.Instance.careerState.HostageLevel)
            {
                // On hostage levels the enemy's DecreaseRate is forced to 0.
                Health.DecreaseRate = 0;
            }
            HealthShield enemyShield = List[i].GetComponent<HealthShield>();
            if (enemyShield != null)
            {
                Health.Shield = enemyShield.ShieldValue;
            }
            // Placed like CreateHealthBarForObject, but without the 90° X rotation that the prefab
            // overload applies.
            GameObject obj = (UnityEngine.Object.Instantiate(HealthUIBarPrefab) as GameObject);
            obj.transform.SetParent(List[i].transform);
            obj.transform.localPosition = new Vector3(0, 0.012f, -1.6f);
            obj.transform.localScale = Vector3.one * 0.15f;
            obj.GetComponent<EnemyHealthBar>().health = Health;
            
            // Parked at y 50000 with movement and physics off until SetEnemyAdtiveState is called
            // with true.
            SetEnemyAdtiveState(List[i], false);
        }
        // The career duties manager is created last, after all enemies are set up and parked.
        UnityEngine.Object.Instantiate(Resources.Load("CareerDutiesManager"), Vector3.zero, Quaternion.identity);
    }

    void DoRealTimeNetworkJobs()
    {
        ScoreManager.Instance.SaveAndResetClassicParams();
        // The start line is placed 160 units behind the origin along Z.
        GameObject.Instantiate(networkStartLine, (Vector3.zero + (Vector3.forward * -160)), Quaternion.identity);
        ShadowRacerMatchMaker.Instance.GameLevelLoaded();
        if (GameManager.Instance.RealtimeNetworkState.usingAI)
        {
            // With an AI opponent, its CarMove is switched on here; otherwise the opponent car is
            // left as it is.
            GameManager.Instance.RealtimeNetworkState.OpponentCar.GetComponent<CarMove>().enabled = true;
        }

        FindObjectOfType<TrafficManager>().numberOfCarsPerTracks = GameManager.Instance.TrafficDensity;

        CarMove carmove = userCar;
        // Each overtake adds 0.05 nitro, capped at 1: 0.98 becomes 1.0, not 1.03.
        userCar.GetComponentInChildren<OverTakeController>().OnOverTake = delegate(Collider collider) { carmove.nitroVolume = Mathf.Min(1f, carmove.nitroVolume + 0.05f); };
        GameObject WatcherObject = new GameObject("PingWatcher");
        SlowInternetEffect slowNetworkEffect = WatcherObject.AddComponent<SlowInternetEffect>();
        // The pointer set-up and StartRace are not run here; they are passed as a callback to
        // networkCameraEffect.Play.
        System.Action OnStartAction = delegate {

            GameObject pointer = GameObject.Instantiate(opponentPointer) as GameObject;
            pointer.transform.SetParent(InGameUIController.Instance.transform);
            pointer.transform.localScale = Vector3.one;
            OpponentPointer myPointer = pointer.GetComponent<OpponentPointer>();
            myPointer.Player = GameManager.Instance.RealtimeNetworkState.OwnCar.transform;
            myPointer.Target = GameManager.Instance.RealtimeNetworkState.OpponentCar.transform;
            myPointer.SetNickName(GameManager.Instance.RealtimeNetworkState.opponentInfo.nickname);
            ShadowRacerMatchMaker.Instance.StartRace();
        };
        networkCameraEffect.Play(OnStartAction);



    }

    /// <summary>
    /// Static, so it outlives the scene. A destroyed Transform compares equal to null in Unity,
    /// which makes the check in CreatePositionIndicatorForObject search again.
    /// </summary>
    static Transform TopLeftanchor;
    /// <summary>
    /// Parents the bar to the health owner at a fixed local offset and scale, and rotates it 90°
    /// about X.
    /// </summary>
    public static void CreateHealthBarForObject(IHealth TargetHealth, GameObject HealthBarPrefab)
    {
        GameObject obj = (UnityEngine.Object.Instantiate(HealthBarPrefab) as GameObject);
        obj.transform.SetParent(TargetHealth.Owner.transform);
        obj.transform.localPosition = new Vector3(0, 0.012f, -1.6f);
        obj.transform.localScale = Vector3.one * 0.15f;
        obj.transform.localRotation = Quaternion.Euler(Vector3.right * 90f);
        obj.GetComponent<EnemyHealthBar>().health = TargetHealth;
    }

    /// <summary>
    /// Loads the bar prefab from Resources on every call and applies no rotation, unlike the
    /// overload above.
    /// </summary>
    public static void CreateHealthBarForObject(IHealth TargetHealth)
    {
        GameObject HealthBarPrefab = Resources.Load<GameObject>("EnemyHealthBar");

        GameObject obj = (UnityEngine.Object.Instantiate(HealthBarPrefab) as GameObject);
        obj.transform.SetParent(TargetHealth.Owner.transform);
        obj.transform.localPosition = new Vector3(0, 0.012f, -1.6f);
        obj.transform.localScale = Vector3.one * 0.15f;
        obj.GetComponent<EnemyHealthBar>().health = TargetHealth;
    }

    /// <summary>
    /// Uses the cached anchor, or finds "LeftTopAnchor" again when the cache is null, and points
    /// the new indicator at the given car.
    /// </summary>
    public static PosIndicator CreatePositionIndicatorForObject(Transform Car)
    {
        if (TopLeftanchor == null)
            TopLeftanchor = GameObject.Find("LeftTopAnchor").transform;
        UnityEngine.Object Pos_Sprite = Resources.Load("Sprite_Pos");
        GameObject Sprite = (UnityEngine.Object.Instantiate(Pos_Sprite, Vector3.zero, Quaternion.identity) as GameObject);
        Sprite.transform.parent = TopLeftanchor;
        Sprite.transform.localScale = Vector3.one;
        PosIndicator P = Sprite.GetComponent<PosIndicator>();
        P.Me = Car;
        return P;
    }

    /// <summary>
    /// Destroys every EnemyHealthBar in the scene, the player's included.
    /// </summary>
    void ClearEnemyHealthBars()
    {
        EnemyHealthBar[] Bars = FindObjectsOfType<EnemyHealthBar>();
        for (int i = 0; i < Bars.Length; i++)
        {
            Destroy(Bars[i].gameObject);
        }
    }

    /// <summary>
    /// With true, the object drops to y 0, is un-crashed, and its movement and physics are turned
    /// on at PrecentOfSpeed (0 by default). With false, it is lifted to y 50000 and frozen. A
    /// Rigidbody is required.
    /// </summary>
    public static void SetEnemyAdtiveState(GameObject EnemyObj, bool state, float PrecentOfSpeed = 0)
    {
        EnemyObj.transform.position = new Vector3(EnemyObj.transform.position.x, state ? 0 : 50000, EnemyObj.transform.position.z);
        CarMove move = EnemyObj.GetComponent<CarMove>();
        if(move != null)
        {
            move.enabled = state;
            if(state)
            {
                move.UnCrash();
            }
            move.CurrentPercentOfSpeed = PrecentOfSpeed;

        }
        DozdMoveMentAI AI = EnemyObj.GetComponent<DozdMoveMentAI>();
        if (AI != null) AI.enabled = state;
        Rigidbody r = EnemyObj.GetComponent<Rigidbody>();
        r.isKinematic = !state;
    }
}
