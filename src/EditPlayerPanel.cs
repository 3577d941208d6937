/*
 * Shows a clan member's details, enables the kick, promote and demote buttons according to the
 * viewer's clan role and the member's role, and sends the matching request. Show(data) sets the
 * member before UpdateUI and the button checks run, and both of them read it.
 */
using SimpleJSON;
using UnityEngine;

public class EditPlayerPanel : MenuControlBase
{
    public UITexture avatarTexture;
    public UILabel nicknameLabel;
    public UILabel roleLabel;
    public UILabel levelLabel;
    public UILabel trophyLabel;
    public UIButton kickButton;
    public UIButton promoteButton;
    public UIButton demoteButton;

    private PlayerCard.Data data;

    public void Show(PlayerCard.Data data)
    {
        this.data = data;
        UpdateUI();
        HandleButtonsVisiblity();

        Show();
    }

    private void UpdateUI()
    {
        avatarTexture.mainTexture = AvatarDB.Instance.GetAvatar(data.avatar);
        nicknameLabel.text = data.nickname;
        roleLabel.text = data.role;
        levelLabel.text = data.level.ToString();
        trophyLabel.text = data.trophy.ToString();
    }

    /// <summary>
    /// Every button starts disabled. A superadmin viewer gets all three for an admin, and promote
    /// and kick for a user. An admin viewer gets only kick, and only for a user. Any other pair of
    /// roles leaves all three disabled.
    /// </summary>
    private void HandleButtonsVisiblity()
    {
        kickButton.isEnabled = false;
        promoteButton.isEnabled = false;
        demoteButton.isEnabled = false;

        if (UserManager.Instance.userProfile.clanRole == "superadmin")
        {
            if (data.role == "admin")
            {
                promoteButton.isEnabled = true;
                demoteButton.isEnabled = true;
                kickButton.isEnabled = true;
            }
            else if (data.role == "user")
            {
                promoteButton.isEnabled = true;
                kickButton.isEnabled = true;
            }
        }
        else if (UserManager.Instance.userProfile.clanRole == "admin")
        {

            if (data.role == "user")
            {
                kickButton.isEnabled = true;
            }
        }
    }

    public void OnKickUserButton()
    {
        EzMessageBox box = EzMessageBox.Show(Localization.Get("KICK_DES"), Localization.Get("KICK_USER"), EzMessageBox.ButtonsModes.YesNo);

        box.OnResult = (EzMessageBox.buttons x) =>
        {
            if (x == EzMessageBox.buttons.yesButton)
            {
                // The box and the panel close in the response callback whatever status code comes
                // back.
                new KickUserRequest((code, dic) =>
                {
                    box.Close();
                    Close();
                }).SetData(data.userId).Fire(true);
            }
            else
            {
                box.Close();
                Close();
            }
        };
    }

    public void OnPromoteButton()
    {
        // A user becomes admin and an admin becomes superadmin; any other role falls back to
        // admin.
        string role = "admin";
        if (data.role == "admin")
        {
            role = "superadmin";
        }
        else if(data.role == "user")
        {
            role = "admin";
        }

        new PromoteUserRequest((code, resp)=> 
        {
            Close();
        }).SetData(data.userId, role).Fire(true);
    }
    
    public void OnDemoeButton()
    {
        // An admin or any unknown role goes to user and a superadmin to admin. The lower role is
        // sent through the same PromoteUserRequest.
        string role = "user";
        if (data.role == "admin")
        {
            role = "user";
        }
        else if (data.role == "superadmin")
        {
            role = "admin";
        }

        new PromoteUserRequest((code, resp) =>
        {
            Close();
        }).SetData(data.userId, role).Fire(true);
    }
}
