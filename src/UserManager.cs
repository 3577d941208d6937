/// <summary>
/// Holds the player's profile, read from and written to "Profile.data" in the save file. Made on
/// first use.
/// </summary>
public class UserManager : DataBasedSingleton, IEzSaver
{
    const string FileName = "Profile.data";

    static UserManager instance;
    public static UserManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UserManager();
            }
            return instance;
        }
    }

    public UserProfile userProfile;

    UserManager()
    {
        UpdateData();
    }

    public override void UpdateData()
    {
        userProfile = this.ReadFromFile<UserProfile>(FileName);
    }

    /// <summary>
    /// A player is signed in once the profile has a nickname; the save file reaches disk only
    /// from then on.
    /// </summary>
    public bool IsSignedin
    {
        get { return !string.IsNullOrEmpty(userProfile.NickName); }
    }

    public bool joinedClan
    {
        get { return userProfile.clanId != -1; }
    }

    /// <summary>
    /// Writes the profile to the save file; with sendToServer a signed-in player's nickname and
    /// avatar also go to the server.
    /// </summary>
    public void SaveToFile(bool sendToServer = true)
    {
        this.WriteToFile(userProfile, FileName);
        if (sendToServer && IsSignedin)
        {
            new ChangeNicknameRequest()
                .SetData(userProfile.NickName, userProfile.Avatar)
                .Fire(true);
        }
    }

    /// <summary>
    /// Starts a new player on this device: the profile takes this device's id and market.
    /// </summary>
    public void CreatePlayThroughID()
    {
        userProfile.UniqueId = GameManager.Instance.UserName;
        userProfile.Market = VersionCheck.marketName;
        userProfile.UniqueIdSyncedWithServer = true;
        SaveToFile(false);
    }

    /// <summary>
    /// After a restored profile was moved to this device's id, the profile is sent to the server
    /// under the new id.
    /// </summary>
    public void SyncUniqueId()
    {
        userProfile.UniqueIdSyncedWithServer = true;
        SaveToFile(true);
    }
}
