/*
 * Displays one clan in a list: its flag from ClanFlagDB, its name, its members out of a fixed 50
 * and its total trophies. The background gradient alternates by index, and a click opens the info
 * panel of the enclosing ClanMenu with this card's data.
 */
using UnityEngine;

public class TeamCard : DataCard<TeamCard.Data>
{
    public UITexture flagTexture;
    public UILabel teamLabel;
    public UILabel membersLabel;
    public UILabel trophyLabel;
    public UISprite background;

    public Color ATop;
    public Color ABottom;
    public Color BTop;
    public Color BBottom;

    Data data;

    public override void SetData(Data data)
    {
        this.data = data;

        UpdateUI();
    }

    void UpdateUI()
    {
        flagTexture.mainTexture = ClanFlagDB.Instance.GetFlag(data.flag);
        teamLabel.text = data.teamName;
        membersLabel.text = string.Format("{0}/{1}", data.members, 50);
        trophyLabel.text = data.totalTrophies.ToString();
        // Even indexes use the A colours and odd indexes the B colours, e.g. index 0 gets A, 1
        // gets B, 2 gets A.
        if (data.index % 2 == 0)
            SetFirstColorVariant();
        else
            SetSecondColorVariant();
    }

    public void SetFirstColorVariant()
    {
        background.gradientTop = ATop;
        background.gradientBottom = ABottom;
    }

    public void SetSecondColorVariant()
    {
        background.gradientTop = BTop;
        background.gradientBottom = BBottom;
    }

    void OnClick()
    {
        var c = GetComponentInParent<ClanMenu>();
        // Outside a ClanMenu the click does nothing.
        if(c != null)
            c.teamInfoPanel.Show(data);
    }

    /// <summary>
    /// The object is passed by reference between panels: editing it through EditClanTab also
    /// changes what TeamInfoPanel holds and, when the panel was opened from MyTeamPanel, the
    /// realtime state's myClan.
    /// </summary>
    public class Data
    {
        public long clanId;
        public int flag;
        public string teamName;
        public string teamDesc;
        public int members;
        public int totalTrophies;
        public safeInt requiredThrophies;
        /// <summary>
        /// Can only be set through the constructor.
        /// </summary>
        public string password { get; private set; }
        public int index;

        public Data(long clanId , int flag , string teamName , string teamDescription , int members , int totalTrophy , safeInt requiredTrophy , string password , int index)
        {
            this.clanId = clanId;
            this.flag = flag;
            this.teamName = teamName;
            this.members = members;
            totalTrophies = totalTrophy;
            requiredThrophies = requiredTrophy;
            this.index = index;
            teamDesc = teamDescription;

            this.password = password;
        }
    }
}
