/*
 * Fetches the multiplayer server list by posting the market and user name. It then picks a server
 * address and saves it with the cloud key under "NetworkIPData", where GetStoredIP and
 * RealTimeNetworkManager.ConnectToServer read it back. Players in the Iran region, or on an
 * Iranian IP, keep their stored address if it is still in the iran list; otherwise they get the
 * list's first entry. Everyone else gets the euro address. SetServer overwrites only the stored
 * address.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;


public class NetworkingIpManager : MonoBehaviour
{

    public static Action OnGetData;
    public static ResponseStructure ServerList;


    public class StoredConnectionInfo
    {
        public string IPAddress;
        public string cloudKey;

        public bool MustUseCloud
        {
            // Matches "cloud" in any letter case, so "Cloud" is true. It throws if IPAddress is
            // null.
            get { return IPAddress.ToLowerInvariant().Equals("cloud"); }
        }
    }

    private void Start()
    {
        HttpWebRequestSender.Instance.SendPostRequest(
                                        "Highwayracerusers/multiplayerIp",
                                        ("market=" + VersionCheck.marketName + "&userName=" + GameManager.Instance.UserName),
                                        OnGotResponse);

    }

    static void OnGotResponse(HttpPostResponseData response)
    {
        // A response other than 200 is ignored entirely, and OnGetData is not raised.
        if (response.StatusCode == 200)
        {
            try
            {
                ServerList = JsonConvert.DeserializeObject<ResponseStructure>(response.Response);
                StoredConnectionInfo IpData = new StoredConnectionInfo();
                if (CarsDataCollection.Region == ZenvoTor.Region.Iran || MyIP.IsFromIran)
                {
                    var stored = GetStoredIP();
                    // For example, a stored "b" with iran ["a","b"] is kept, while a stored "c" is
                    // replaced by "a". An empty iran list makes the [0] index throw, and that
                    // exception is logged by the general catch.
                    if (Array.IndexOf(ServerList.iran, stored.IPAddress) > -1)
                    {
                        IpData.IPAddress = stored.IPAddress;
                    }
                    else
                    {
                        IpData.IPAddress = ServerList.iran[0];
                    }
                }
                else
                {
                    IpData.IPAddress = ServerList.euro;
                }
                IpData.cloudKey = ServerList.cloudkey;
                EzSaverExtension.WriteToFile(null, IpData, "NetworkIPData");
            }
            catch (JsonReaderException)
            {
                Debug.LogError("Error deserializing : " + response.Response);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            // Raised after a success and after a caught error alike, so listeners cannot assume
            // new data was saved.
            if (OnGetData != null)
                OnGetData();
        }
    }

    public static void SetServer(string address)
    {
        // Reads the existing record and rewrites it, so cloudKey is kept.
        var storedData = EzSaverExtension.ReadFromFile<StoredConnectionInfo>(null, "NetworkIPData");
        storedData.IPAddress = address;
        EzSaverExtension.WriteToFile(null, storedData, "NetworkIPData");
    }

    public static StoredConnectionInfo GetStoredIP()
    {
        return EzSaverExtension.ReadFromFile<StoredConnectionInfo>(null, "NetworkIPData");
    }

    public class ResponseStructure
    {
        public string[] iran;
        public string euro;
        public string cloudkey;
    }
}
