/*
 * Displays one clan member: name, rank, role, level, trophies and avatar. Ranks 1 to 3 tint the
 * rank sprite with fixed colours, and any other rank hides it. An optional button, switched on by
 * EnableEditButton, passes the card's data to the supplied callback when clicked.
 */
using UnityEngine;
using System;

public class PlayerCard : DataCard<PlayerCard.Data>
{
    public UILabel usernameLabel;
    public UILabel rankLabel;
    public UISprite rankSprite;
    public UILabel roleLabel;
    public UILabel levelLabel;
    public UILabel trophyLabel;
    public GameObject kickButton;
    public UITexture avatarTex;


    public Data data { get; private set; }
    private Action<Data> OnEditClick;

    public override void SetData(Data data)
    {
        this.data = data;
        UpdateUI();
    }

    public void EnableEditButton(Action<Data> OnEdit)
    {
        OnEditClick = OnEdit;
        kickButton.SetActive(true);
    }

    /// <summary>
    /// Same as the other overload, but also relabels the button with the given localization key.
    /// </summary>
    public void EnableEditButton(Action<Data> OnEdit , string localizationKey)
    {
        OnEditClick = OnEdit;
        kickButton.SetActive(true);
        kickButton.GetComponentInChildren<UILocalize>().SetKey(localizationKey);
    }

    /// <summary>
    /// Hides only the rank number; the rank sprite is handled in UpdateUI.
    /// </summary>
    public void DisableClanRelatedParts()
    {
        rankLabel.enabled = false;
    }

    public void OnKickButton()
    {
        // Nothing happens until EnableEditButton has supplied a callback.
        if (OnEditClick != null)
            OnEditClick(data);
    }


    void UpdateUI()
    {
        usernameLabel.text = data.nickname;
        rankLabel.text = data.rank.ToString();
        // rank is assigned by the caller; TeamInfoPanel uses list position plus one.
        switch (data.rank)
        {
            case 1:
                rankSprite.color = MathHelper.IntToColor(13676290);
                break;
            case 2:
                rankSprite.color = MathHelper.IntToColor(11254724);
                break;
            case 3:
                rankSprite.color = MathHelper.IntToColor(13659394);
                break;
            default:
                rankSprite.enabled = false;
                break;
        }
        roleLabel.text = data.role;
        levelLabel.text = data.level.ToString();
        trophyLabel.text = data.trophy.ToString();
        avatarTex.mainTexture = AvatarDB.Instance.GetAvatar(data.avatar);
    }


    public class Data
    {
        public string nickname;
        public string username;
        public long trophy;
        public string role;
        public int rank;
        public int level;
        public int avatar;
        public long userId;

        /// <summary>
        /// userId comes first here although it is the last field, so callers must follow this
        /// argument order.
        /// </summary>
        public Data(long userId , string username, string nickname, long trophy, string role, int rank, int level , int avatar)
        {
            this.userId = userId;
            this.username = username;
            this.nickname = nickname;
            this.trophy = trophy;
            this.role = role;
            this.rank = rank;
            this.level = level;
            this.avatar = avatar;
        }
    }
}
