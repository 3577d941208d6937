/*
 * Shows one row of the friend list, either as a confirmed friend or as a pending request. Init
 * copies the server entry and picks the layout: state 0 counts as pending. The buttons send
 * unfriend or approve calls through FriendMenu.Instance, which refreshes the list after a
 * successful reply.
 */
using UnityEngine;

public class GetFriendUnitScipt : MonoBehaviour
{
    public UITexture AvatarTexture;

    public UILabel UserIdLabel;

    public UILabel NickNameLabel;

    public UILabel CounterLabel;

    public UILabel PendingLabel;

    public UISprite BorderSprite;

    public GameObject FriendStateRoot;

    public GameObject PendingStateRoot;

    public GameObject ApproveButtonsRoot;

    public GameObject MinesObj;
    long requestId;
    long UserID;
    bool CanApprove;
    bool IsPending;
    string NickName;

    public void Init(FriendMenu.FriendGetUnit data, AvatarDB avatarDb, int counter)
    {
        requestId = data.request_id;
        CanApprove = data.canApprove;
        // Only state 0 counts as pending. Any other state is shown as a friend.
        IsPending = data.state == 0;
        NickName = data.nickname;
        UserID = data.id;
        AvatarTexture.mainTexture = avatarDb.GetAvatar(data.avatar);
        UserIdLabel.text = data.id.ToString();
        NickNameLabel.text = data.nickname;
        CounterLabel.text = counter.ToString();

        UpdateUI();
    }



    void UpdateUI()
    {
        if (IsPending)
        {
            BorderSprite.color = Color.white;
            FriendStateRoot.SetActive(false);
            PendingStateRoot.SetActive(true);
            // canApprove selects the FRIEND_REQUEST text with approve buttons shown. Otherwise the
            // FRIEND_WAIT text is used and the approve buttons are hidden.
            if (CanApprove)
            {
                PendingLabel.text = string.Format(Localization.dictionary["FRIEND_REQUEST"][Localization.languageIndex], NickName);
                ApproveButtonsRoot.SetActive(true);
                MinesObj.SetActive(false);
            }
            else
            {
                PendingLabel.text = string.Format(Localization.dictionary["FRIEND_WAIT"][Localization.languageIndex], NickName);
                ApproveButtonsRoot.SetActive(false);
                MinesObj.SetActive(true);
                
            }


        }
        else
        {
            // Friends get a green border and pending rows a white one.
            BorderSprite.color = Color.green;
            FriendStateRoot.SetActive(true);
            PendingStateRoot.SetActive(false);
            MinesObj.SetActive(true);
        }
    }

    public void UnFriendButton()
    {
        FriendMenu.Instance.DeleteFriend(UserID);
    }
    /// <summary>
    /// Sends the stored request id, not the user id.
    /// </summary>
    public void ApproveRequest()
    {
        FriendMenu.Instance.AcceptRequest(requestId);
    }


}
