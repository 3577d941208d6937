using System;

/// <summary>
/// The player's account and progress flags, saved as "Profile.data". UserID and clanId are -1
/// until the server gives them.
/// </summary>
[Serializable]
public class UserProfile
{
    public string UniqueId;
    public bool UniqueIdSyncedWithServer;
    public string OldUniqueId;
    public string Market;
    public string cloudId;
    public bool googleSignedIn;
    public bool gameCenterSignedIn;

    public long UserID = -1;
    public string NickName;
    public string Avatar;
    public bool isBanned;
    public bool NoAds;
    public bool ratedGame;

    public long clanId = -1;
    public long clanUserId = -1;
    public string clanName;
    public string clanRole;
    public string clanPassword;
    public int clanFlag = -1;

    public bool ClassicTrained;
    public bool ClassicOvertakeTrained;
    public bool ClassicCamTrained;
    public bool CareerTrained;
    public bool NetworkGameTrained;
}
