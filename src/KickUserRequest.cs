using System.Collections.Generic;

public class KickUserRequest : BaseRequest<Dictionary<string, string>>
{
    /// <summary>
    /// Removes the user from the sender's clan and blocks them from joining it again, until
    /// UnblockUserRequest.
    /// </summary>
    public KickUserRequest(OnResponseDelegate callback) : base("Userclankickeds/kickUserclan", callback) { }

    public KickUserRequest SetData(long userId)
    {
        var data = new Dictionary<string, long>();
        data.Add("kickUserId", userId);
        SetData(data);
        return this;
    }
}
