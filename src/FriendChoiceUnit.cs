/*
 * Shows a friend as a selectable entry for a new challenge and toggles its selection when pressed.
 * The new-challenge menu decides whether another friend may be chosen and is told of every change.
 */
using UnityEngine;

public class FriendChoiceUnit : MonoBehaviour
{

    public UITexture AvatarTexture;

    public UILabel UserIDLabel;

    public UILabel NickNameLabel;

    public UISprite SelectedSprite;

    [HideInInspector]
    public long UserID;

    bool selected = false;
    public void Init(FriendMenu.FriendGetUnit data, AvatarDB avatarDB)
    {
        UserID = data.id;
        AvatarTexture.mainTexture = avatarDB.GetAvatar(data.avatar);
        UserIDLabel.text = UserID.ToString();
        NickNameLabel.text = data.nickname;
        UpdateUI();
    }
    public void OnButton()
    {
        var script = NewChallengeMenu.GetNewChallengeMenu();

        // Deselecting is always allowed. Selecting is refused once the menu reports that no more
        // friends can be chosen, and in that case state and UI stay unchanged.
        if(!selected && !script.CanChooseAnotherFriend()) return;
            selected=!selected;
            script.OnUserStateChange(UserID, selected);
            UpdateUI();
    }
    void UpdateUI()
    {
        SelectedSprite.enabled = selected;
    }
}
