/*
 * Runs the friend scene: it searches users, sends, accepts and deletes friend requests, and lists
 * friends and pending requests. Awake stores the single instance that row scripts call into. The
 * static PreviousLevel and UserIdToSearch fields are set by other scenes before loading this one.
 * Start runs a search when an id was passed in, and OnEnable reloads the list. Each request ends
 * in a response handler that switches between the normal and search views, or refreshes the list
 * after an accept or delete.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;

public class FriendMenu : MonoBehaviour
{
    public class FriendUnit
    {
        public string nickname;
        public string avatar;
        public int Level;
        public long id;
    }

    public class FriendResponse<T>
    {
        public T[] data;
        public bool ok;
        public string status;
        public string message;
    }

    public class FriendGetUnit
    {
        public long id;
        public string status;
        public string avatar;
        public string nickname;
        public long request_id;
        public bool canApprove;
        public int state;
    }

    private static FriendMenu instance;

    public static FriendMenu Instance
    {
        get { return instance; }
    }

    public UIInput UserIdInput;

    public GameObject NormalStateRoot;

    public GameObject SearchStateRoot;

    public SearchFriendManager SearchManager;

    public InformivePopUp informivePopup;

    public GameObject FriendUnitPrefab;

    public UIGrid Grid;

    public AvatarDB avatarDB;

    public static string PreviousLevel;

    /// <summary>
    /// -1 means no search is wanted. ChallengeMenu sets a real id before loading this scene so
    /// Start searches for that user.
    /// </summary>
    public static long UserIdToSearch = -1;
    private string BaseURL = "friends/";
    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        if (UserIdToSearch != -1)
            SearchFriendsInitially(UserIdToSearch);

    }

    void OnEnable()
    {
        RefreshList();
    }


    public void SearchFriends()
    {
        // The typed text is escaped before being put into the form body, so characters such as '&'
        // do not break the parameters.
        var StringFormat = UserIdInput.value.ToString();
        HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/searchUsers", "searchData=" + Uri.EscapeDataString(StringFormat),
            OnSearchFriendResponse, silent: false,timeOut: HttpWebRequestSender.DefaultTimeOut);
        NormalStateRoot.SetActive(false);
    }
    public void SearchFriendsInitially(long userID)
    {
        HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/searchUsers", "searchData=" + userID,
            OnSearchFriendResponse, silent: false, timeOut: HttpWebRequestSender.DefaultTimeOut);
        NormalStateRoot.SetActive(false);
    }


    public void OnSearchBackButton()
    {
        UserIdInput.value = string.Empty;
        SearchStateRoot.SetActive(false);
        NormalStateRoot.SetActive(true);
    }

    public void AddFriend(long OtherUserID)
    {
        // A missing nickname is sent as an empty string.
        HttpWebRequestSender.Instance.SendPostRequest(BaseURL + "sendRequest", $"friendUserId={OtherUserID}&nickname={Uri.EscapeDataString(UserManager.Instance.userProfile.NickName ?? "")}" , OnAddFriendResponse, false, true, HttpWebRequestSender.DefaultTimeOut);
    }

    public void RefreshList()
    {
        HttpWebRequestSender.Instance.SendPostRequest(BaseURL+"getFriends","userId="+GameManager.Instance.UserName,OnGetFriends);
    }

    public void AcceptRequest(long requestId)
    {
        HttpWebRequestSender.Instance.SendPostRequest(BaseURL + "acceptRequest", $"requestId={requestId}&nickname={Uri.EscapeDataString(UserManager.Instance.userProfile.NickName ?? "")}",
            OnAcceptResult, false, true, HttpWebRequestSender.DefaultTimeOut);
    }

    public void DeleteFriend(long friendUserId)
    {
        HttpWebRequestSender.Instance.SendPostRequest(BaseURL+"delete","friendUserId="+friendUserId,OnDeleteFriend, false, true, HttpWebRequestSender.DefaultTimeOut);
    }

    public void BackLevelButton()
    {
        // Falls back to "ChallengeLevel" when no previous scene was recorded.
        LevelChange.LoadLevelAsync(PreviousLevel ?? "ChallengeLevel", updateProgress: true, showLoadingScreen: false);
    }
    void OnSearchFriendResponse(HttpPostResponseData response)
    {
        if (response.StatusCode == 200)
        {
            var ResponseObject = JsonConvert.DeserializeObject<FriendResponse<FriendUnit>>(response.Response);
            // "ok" shows the search results. Any status other than "notFound" restores the normal
            // view. "notFound" shows a popup and keeps the normal view hidden.
            if (ResponseObject.status == "ok")
            {
                SearchStateRoot.SetActive(true);
                SearchManager.UpdateData(ResponseObject);
            }
            else if (ResponseObject.status != "notFound")
            {
                NormalStateRoot.SetActive(true);
            }
            else
            {
                informivePopup.Show("NO_FRIEND_FOUND");
                NormalStateRoot.SetActive(false);
                
            }
            
        }
        else
        {
            // A failed request logs the status code and returns to the normal view, so the screen
            // is never left blank.
            Debug.LogError(response.StatusCode);
            NormalStateRoot.SetActive(true);
        }
    }

    void OnAddFriendResponse(HttpPostResponseData response)
    {
        if (response.StatusCode == 200)
        {
            var data = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Response);

            // On success the search view closes and the normal view returns. Otherwise the
            // server's "data" text is shown in the popup.
            if(data.ContainsKey("status") && data["status"] == "success")
                OnSearchBackButton();
            else
            {
                informivePopup.ShowWithExplicitText(data["data"]);
            }
        }

    }
    
    void OnAcceptResult(HttpPostResponseData result)
    {
        if (result.StatusCode == 200)
        {
            Debug.Log(result.Response);
            RefreshList();
        }
    }

    void OnDeleteFriend(HttpPostResponseData result)
    {
        if (result.StatusCode == 200)
        {
            RefreshList();
            
        }
    }

    /// <summary>
    /// Only a 200 reply with status "success" rebuilds the list. Other 200 replies show the server
    /// message, and non-200 replies are ignored.
    /// </summary>
    void OnGetFriends(HttpPostResponseData response)
    {
        if (response.StatusCode == 200)
        {
            var ResponseObject = JsonConvert.DeserializeObject<FriendResponse<FriendGetUnit>>(response.Response);

            if (ResponseObject.status == "success")
            {
                FillList(ResponseObject);
            }
            else
            {
                informivePopup.ShowWithExplicitText(ResponseObject.message);
            }
            
        }
    }
    void ClearList()
    {
        var t = Grid.transform;
        // Walks backwards from the last child, so destroying children does not shift the indices
        // still to be visited.
        for (int i = t.childCount - 1; i >= 0; i--)
        {
            Destroy(t.GetChild(i).gameObject);
        }
    }

    void FillList(FriendResponse<FriendGetUnit> ResponseObject)
    {
        // Returns without doing anything when no grid is assigned.
        if (Grid == null)
            return;
        ClearList();
        int counter = 1;

        //sort to put pending requests on top
        Array.Sort(ResponseObject.data,
            (a, b) =>
            {
                // Ascending state puts state 0 entries, which the row script treats as pending,
                // first. Within the same state, a higher request_id comes first.
                var result = a.state.CompareTo(b.state);
                if (result != 0)
                    return result;

                //not sorted or all same then sort by reverse id
                return -a.request_id.CompareTo(b.request_id);
            });

        for (int i = 0; i < ResponseObject.data.Length; i++)
        {
            var obj = Instantiate(FriendUnitPrefab);
            obj.transform.SetParent(Grid.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            obj.GetComponent<GetFriendUnitScipt>().Init(ResponseObject.data[i],avatarDB,counter);
            // Only non-pending rows advance the counter. For states 0,0,1,1 the rows get 1,1,1,2,
            // so pending rows share the first number.
            if (ResponseObject.data[i].state != 0)
                counter++;
        }
        Grid.animateSmoothly = true;
        Grid.repositionNow = true;
        
    }

}
