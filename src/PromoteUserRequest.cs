/*
 * Builds a request that changes a clan member's role to the given value; the server reply is read
 * as an ok/error status.
 */
using System.Collections.Generic;

public class PromoteUserRequest : BaseRequest<ServerStatusResponse>
{
    public PromoteUserRequest(OnResponseDelegate callback) : base("Userclans/changeRoleUserclan", callback) { }

    public PromoteUserRequest SetData(long UserId, string role)
    {
        var data = new Dictionary<string, object>();
        data.Add("promoteUserId", UserId);
        data.Add("role", role);
        SetData(data);
        return this;
    }
}
