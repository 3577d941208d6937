/*
 * Fills one search-result row with a user's avatar, id, nickname and position number. It keeps the
 * id so the add button can send a friend request through the active FriendMenu.
 */
using UnityEngine;

public class FriendAddUnit : MonoBehaviour
{

    public UITexture AvatarTexture;

    public UILabel UserIDLabel;

    public UILabel NickNameLabel;
    public UILabel CounterLabel;

    long UserId;

    public void Init(FriendMenu.FriendUnit Unit, AvatarDB avatarDB, int counter)
    {
        UserId = Unit.id;
        AvatarTexture.mainTexture = avatarDB.GetAvatar( Unit.avatar);
        UserIDLabel.text = Unit.id.ToString();
        NickNameLabel.text = Unit.nickname;
        CounterLabel.text = counter.ToString();
    }

    /// <summary>
    /// Relies on FriendMenu.Instance, which is set in that menu's Awake.
    /// </summary>
    public void OnAddButton()
    {
        FriendMenu.Instance.AddFriend(UserId);
    }
}
