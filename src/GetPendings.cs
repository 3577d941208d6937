/*
 * Shows a badge with the number of pending friend requests, challenge requests or both. Start sets
 * how many replies are expected, then sends one request per selected kind. Each successful reply
 * adds its count to a running total. The badge appears once enough replies have arrived and the
 * total is above zero.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class GetPendings : MonoBehaviour
{

    /// <summary>
    /// Bit flags: Both is 3, so it matches both the friend and challenge checks.
    /// </summary>
    public enum Type
    {
        FriendOnly=1 << 0,
        ChallengeOnly=1 << 1,
        Both= (1 << 0) | (1 << 1)
    }

    public GameObject PendingObj;

    public GameObject ObjToDeActive;

    public UILabel PendingLabel;
    public Type type = Type.Both;
    private int MinimumToShow = 2;

    private int PendingRequestCount;
    private int PendingValue;

    // Use this for initialization
    void Start()
    {
        // The minimum equals the number of requests sent: 2 for Both and 1 for a single kind.
        if (type != Type.Both)
            MinimumToShow = 1;
        else
            MinimumToShow = 2;

        GetPendingRequests();
    }

    void GetPendingRequests()
    {
        if((type & Type.FriendOnly)!=0)
            HttpWebRequestSender.Instance.SendPostRequest("friends/getFriendRequestsCount",
                "userId=" + UserManager.Instance.userProfile.UserID, OnGotPendings);
        if((type & Type.ChallengeOnly)!=0)
            HttpWebRequestSender.Instance.SendPostRequest("Participants/getChallengeRequestsCount",
                "userId=" + UserManager.Instance.userProfile.UserID, OnGotPendings);
    }

    void OnGotPendings(HttpPostResponseData response)
    {
        // Returns early when no label is assigned, so the badge is never shown.
        if (PendingLabel == null)
            return;
        
        if (response.StatusCode == 200)
        {
            var data = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Response);

            // Only 200 replies are counted. With Both, a failed request keeps the badge hidden.
            // For example, a friend count of 2 and a challenge count of 0 show "2" after the
            // second reply.
            PendingRequestCount++;
            if (data.ContainsKey("data"))
                PendingValue += int.Parse(data["data"]);

            if (PendingRequestCount >= MinimumToShow && PendingValue > 0)
            {
                PendingLabel.text = PendingValue.ToString();
                PendingObj.SetActive(true);
                if (ObjToDeActive != null)
                    ObjToDeActive.SetActive(false);
            }
            
        }
    }
}
