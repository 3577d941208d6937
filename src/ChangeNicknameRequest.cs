using System.Collections.Generic;

public class ChangeNicknameRequest : BaseRequest<ServerStatusResponse>
{
    /// <summary>
    /// Also sent on every start of the main menu, so the server keeps the login time and device
    /// up to date; the reply may go unread.
    /// </summary>
    public ChangeNicknameRequest(OnResponseDelegate callback = null) : base("Highwayracerusers/changeUsername", callback) { }

    public ChangeNicknameRequest SetData(string nickname, string avatar)
    {
        var data = new Dictionary<string, object>();
        data.Add("nickname", nickname);
        data.Add("avatar", avatar);
        data.Add("device", UnityEngine.SystemInfo.deviceModel);
        SetData(data);
        return this;
    }
}
