/*
 * RealTimeNetworkManager holds a singleton, connection and room callbacks, and a Version string
 * built from the region, "shadow" and NetworkVersion. Awake sets Instance, scans for
 * PhotonSerializable types once per process, and calls CustomizePlayer. ConnectToServer saves the
 * caller's callback, reads the stored server info from NetworkingIpManager, and then reports
 * failure. RematchAgent tracks whether a rematch request is pending and reports outcomes through
 * OnResult. When the outcome is Accepted, it calls ShadowRacerMatchMaker.Instance.Rematch, at most
 * once per agent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;

public class RealTimeNetworkManager
{
    public const int NetworkVersion = 15;

    public static RealTimeNetworkManager Instance { get; private set; }

    public System.Action OnRoomUpdate = () => { };
    System.Action<bool> OnConnectionResult = (bool a) => { };
    System.Action<bool, int> OnJoinResult = (bool a, int b) => { };
    System.Action<bool, int> OnRoomCreationResult = (bool a, int b) => { };
    System.Action OnPlayerLeftRoom;
    public System.Action OnPlayersChanged = () => { };
    /// <summary>
    /// Static, so the assembly scan runs once no matter how many managers are created.
    /// </summary>
    static bool registerdCustomTypes = false;
    byte MaxPlayers;
    string desiredRoomName;

    public static string Version
    {
        get
        {
            // For example, a Region of Iran gives "Iranshadow15".
            return CarsDataCollection.Region + "shadow" + NetworkVersion;
        }
    }

    void Awake()
    {
        Instance = this;
        if (!registerdCustomTypes)
        {
            RegisterCustomTypes();
        }
        CustomizePlayer();
    }

    public void ConnectToServer(System.Action<bool> OnResult)
    {
        OnConnectionResult = OnResult;
        var storedInfo = NetworkingIpManager.GetStoredIP();
        if (!string.IsNullOrEmpty(storedInfo.IPAddress))
        {
            if (storedInfo.MustUseCloud)
            {
            }
            else
            {
            }
        }
        else
        {
        }
        // No real-time network in this build: no server answers, so every attempt fails.
        OnConnectionResult(false);
    }


    public void RefreshPlayerProperties()
    {
        CustomizePlayer();
    }

    void RegisterCustomTypes()
    {
        byte typeCode = 0;
        // typeCode starts at 0 and goes up by one for each marked type in GetTypes order, so two
        // marked types get 1 and 2.
        foreach (var type in Assembly.GetExecutingAssembly().GetTypes())
        {
            // Passing false means the attribute must be on the type itself; a base class carrying
            // it does not mark its subclasses.
            if (type.GetCustomAttributes(typeof(PhotonSerializable), false).Length > 0)
            {
                try
                {
                    typeCode++;
                }
                catch (InvalidCastException)
                {
                    Debug.LogError("The signature of serialize and deserialize method for " + type.Name + " is Wrong");
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat("Error Registering type :{0}  {1}",type.Name, e.Message);
                }
            }
        }
        // Set even when some types failed, so failed types are not retried.
        registerdCustomTypes = true;
    }

    void CreateRoomWithDesiredOptions()
    {
        int Count = 0;
    }

    void CreateRoomForRandomFailure()
    {
        List<string> Failures = new List<string>();
    }

    void CustomizePlayer()
    {
    }
}

public class RematchAgent
{
    /// <summary>
    /// RematchResult casts integer codes to Result: 0 is Accepted, 1 is Rejected and 2 is Left.
    /// </summary>
    public System.Action<Result> OnResult = (a)=>{ };
    public System.Action OnGotRematchReq = () => { };
    bool waitingForResult = false;
    bool rematched = false;
    public enum Result
    {
        Accepted,
        Rejected,
        Left
    }

    /// <summary>
    /// In an AI match, or with an available opponent, the first call marks a request as pending,
    /// and repeat calls while it is pending do nothing. Otherwise Left is reported at once. Since
    /// OpponentAvailable returns false, a non-AI match always reports Left.
    /// </summary>
    public void SendRematchReq()
    {
        if (GameManager.Instance.RealtimeNetworkState.usingAI)
        {
            if (!waitingForResult)
            {
                waitingForResult = true;
                return;
            }
        }
        else if (OpponentAvailable())
        {
            if (!waitingForResult)
            {
                waitingForResult = true;
                return;
            }
        }
        else
        {
            OnResult(Result.Left);
        }
    }

    public bool OpponentAvailable()
    {

        return false;
    }

    public void AcceptReq()
    {
    }

    public void RejectReq()
    {
    }

    void HandleFakeAnswer()
    {
        // Picks code 0 (Accepted) or 1 (Rejected) by a RandomHelper roll with chance 0.
        if (RandomHelper.Probability(0))
        {
            RematchResult(0);
        }
        else
        {
            RematchResult(1);
        }
    }

    void RematchRequest()
    {
        // An incoming request is ignored while this side's own request is pending.
        if (waitingForResult)
        {
            return;
        }
        OnGotRematchReq();
    }

    void RematchResult(int resultCode)
    {
        // Clears the pending flag first, so a new request can be sent after any result.
        waitingForResult = false;
        Result resultValue = (Result)resultCode;
        OnResult(resultValue);
        if (resultValue == Result.Accepted)
        {
            // The rematched flag ensures Rematch runs only once per agent, even if Accepted
            // arrives twice.
            if (!rematched)
            {
                rematched = true;
                ShadowRacerMatchMaker.Instance.Rematch();
            }
        }
    }
}
