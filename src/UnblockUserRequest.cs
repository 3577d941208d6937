/*
 * Builds a request to lift a user's block from a clan, sending both ids; the reply is read as an
 * ok/error status.
 */
using System.Collections.Generic;

public class UnblockUserRequest : BaseRequest<ServerStatusResponse>
{
    public UnblockUserRequest(OnResponseDelegate callback) : base("Userclankickeds/unblockUserclan", callback) { }

    public UnblockUserRequest SetData(long userId, long clanId)
    {
        var data = new Dictionary<string, long>();
        data.Add("userId", userId);
        data.Add("clanId", clanId);
        SetData(data);
        return this;
    }
}
