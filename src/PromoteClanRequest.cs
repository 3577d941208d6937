/*
 * Builds a request to promote a clan for a number of hours, sending the clan id, the requesting
 * user id and the hours; returns itself for chaining.
 */
using System.Collections.Generic;

public class PromoteClanRequest : BaseRequest<Dictionary<string, string>>
{
    public PromoteClanRequest(OnResponseDelegate callback) : base("clans/promoteClan", callback) { }

    public PromoteClanRequest SetData(long userId, long clanId, int hours)
    {
        var data = new Dictionary<string, object>();
        data.Add("clanId", clanId);
        data.Add("requsterUserId", userId);
        data.Add("hours", hours);
        SetData(data);
        return this;
    }
}
