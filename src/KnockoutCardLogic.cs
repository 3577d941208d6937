/*
 * Fills one knockout bracket card with both players' icons, names, levels, records, cars and win
 * markers, and offers add-friend buttons for opponents. SetData fills the display and resets
 * friend state through SetFriendData, so friend ids must be set after it. The add buttons send a
 * friend request over HTTP, and SetToCenter scrolls the containing list so this card is centred.
 */
using System;
using UnityEngine;

public class KnockoutCardLogic : MonoBehaviour
{
    public int CardIndex;

    public UITexture LeftUserIcon;
    public UILabel LeftUserName;
    public UILabel LeftUserLevel;
    public UILabel LeftUserRecord;
    public UILabel LeftUserCar;
    public GameObject LeftUserWin;

    public UITexture RightUserIcon;
    public UILabel RightUserName;
    public UILabel RightUserLevel;
    public UILabel RightUserRecord;
    public UILabel RightUserCar;
    public GameObject RightUserWin;

    public UISprite SelectSprite;

    public GameObject LeftButton;
    public GameObject RightButton;

    private long HomeUserId;
    private long AwayUserId;
    private bool LeftIsBot;
    private bool RightIsBot;

    public void SetData(Texture2D LeftUserIcon, Texture2D RightUserIcon, string LeftUserName, string RightUserName, string LeftUserLevel, string RightUserLevel, string LeftUserRecord, string RightUserRecord, string LeftUserCar, string RightUserCar, bool LeftUserWin, bool RightUserWin)
    {
        // Clearing friend data first hides both add buttons and marks both sides as bots, so the
        // card offers adds only after a later SetFriendData call.
        SetFriendData(null, null);

        // Each assignment first checks the target widget, and icons also check the texture, so a
        // missing reference or null texture leaves the old value.
        if (this.LeftUserIcon && LeftUserIcon)
        {
            this.LeftUserIcon.mainTexture = LeftUserIcon;
        }

        if (this.RightUserIcon && RightUserIcon)
        {
            this.RightUserIcon.mainTexture = RightUserIcon;
        }

        if (this.LeftUserName)
        {
            this.LeftUserName.text = LeftUserName;
        }

        if (this.RightUserName)
        {
            this.RightUserName.text = RightUserName;
        }

        if (this.LeftUserLevel)
        {
            this.LeftUserLevel.text = LeftUserLevel;
        }

        if (this.RightUserLevel)
        {
            this.RightUserLevel.text = RightUserLevel;
        }

        if (this.LeftUserRecord)
        {
            this.LeftUserRecord.text = LeftUserRecord;
        }

        if (this.RightUserRecord)
        {
            this.RightUserRecord.text = RightUserRecord;
        }

        if (this.LeftUserCar)
        {
            this.LeftUserCar.text = LeftUserCar;
        }

        if (this.RightUserCar)
        {
            this.RightUserCar.text = RightUserCar;
        }

        if (this.LeftUserWin)
        {
            // Win markers follow the flags, and any PassAnim on them is enabled whichever flag was
            // passed.
            this.LeftUserWin.SetActive(LeftUserWin);
            PassAnim ani = this.LeftUserWin.GetComponent<PassAnim>();
            if (ani != null)
            {
                ani.enabled = true;
            }
        }

        if (this.RightUserWin)
        {
            this.RightUserWin.SetActive(RightUserWin);
            PassAnim ani = this.RightUserWin.GetComponent<PassAnim>();
            if (ani != null)
            {
                ani.enabled = true;
            }
        }
    }
     
    /// <summary>
    /// A side gets an add button only if its id is non-empty and differs from the local user's id.
    /// Home ids use Int64.Parse, which throws on non-numeric text; away ids use TryParse, which
    /// leaves 0 on failure. When a side is hidden, the id stored from an earlier call remains.
    /// </summary>
    public void SetFriendData(string HomeId, string AwayId, bool LeftIsBot = true, bool RightIsBot = true)
    {
        string userId = UserManager.Instance.userProfile.UserID.ToString();

        this.LeftIsBot = LeftIsBot;
        this.RightIsBot = RightIsBot;

        if (!string.IsNullOrEmpty(HomeId) && HomeId != userId)
        {
            // Home
            HomeUserId = Int64.Parse(HomeId);
            LeftButton.SetActive(true);
        }
        else
        {
            LeftButton.SetActive(false);
        }

        if (!string.IsNullOrEmpty(AwayId) && AwayId != userId)
        {
            // Away
            long.TryParse(AwayId, out AwayUserId);
            RightButton.SetActive(true);
        }
        else
        {
            RightButton.SetActive(false);
        }
    }

    public void SetToCenter()
    {
        // Prefers a UICenterOnChild in the parents, used only while enabled; otherwise a clipped
        // panel springs with strength 6 so this card sits at the panel centre.
        UICenterOnChild child = NGUITools.FindInParents<UICenterOnChild>(gameObject);
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);

        if (child != null)
        {
            if (child.enabled)
            {
                child.CenterOn(transform);
            }
        }
        else if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
        {
            // Figure out the difference between the chosen child and the panel's center in local coordinates
            UIScrollView ds = panel.GetComponent<UIScrollView>();
            // Negating the card's position in panel space gives the panel offset that brings it to
            // the centre; any axis the scroll view cannot move keeps its current coordinate.
            Vector3 targetLocalPos = -panel.cachedTransform.InverseTransformPoint(transform.position);

            // Offset this value by the momentum
            if (!ds.canMoveHorizontally) targetLocalPos.x = panel.cachedTransform.localPosition.x;
            if (!ds.canMoveVertically) targetLocalPos.y = panel.cachedTransform.localPosition.y;

            SpringPanel.Begin(panel.cachedGameObject, targetLocalPos, 6f);
        }
    }

    public void OnLeftAddButton()
    {
        // The button hides on click either way, but bots get no request.
        LeftButton.SetActive(false);
        if (!LeftIsBot)
        {
            AddFriend(HomeUserId, true);
        }
    }

    public void OnRightAddButton()
    {
        RightButton.SetActive(false);
        if (!RightIsBot)
        {
            AddFriend(AwayUserId, false);
        }
    }

    /// <summary>
    /// Posts the friend id and URL-escaped nickname, with an empty nickname when it is null. On
    /// HTTP 200 the clicked side's button is hidden again, after checking it still exists.
    /// </summary>
    private void AddFriend(long friendID, bool LeftUser)
    {
        HttpWebRequestSender.Instance.SendPostRequest(
            "friends/sendRequest",
            "friendUserId=" + friendID + "&nickname=" + Uri.EscapeDataString(UserManager.Instance.userProfile.NickName ?? ""),
            delegate (HttpPostResponseData response)
            {
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    if (LeftUser && LeftButton != null)
                    {
                        LeftButton.SetActive(false);
                    }
                    if (!LeftUser && RightButton != null)
                    {
                        RightButton.SetActive(false);
                    }
                }
            },
            true,
            true,
            HttpWebRequestSender.DefaultTimeOut
        );
    }
}
