/*
 * Builds the Clans/editClan request. SetData puts the user and clan ids and the clan's name,
 * description, flag and trophy requirement into one dictionary under the server's keys, passes it
 * to the other SetData overload and returns this for chaining.
 */
using System.Collections.Generic;

public class EditClanRequest : BaseRequest<Dictionary<string, string>>
{
    public EditClanRequest(OnResponseDelegate callback) : base("Clans/editClan", callback) { }

    public EditClanRequest SetData(long userId, long clanId, string name, string description, int flag, int requireTrophy)
    {
        var data = new Dictionary<string, object>();
        data.Add("userId", userId);
        data.Add("clanId", clanId);
        data.Add("name", name);
        data.Add("description", description);
        data.Add("flag", flag);
        data.Add("requireTrophy", requireTrophy);
        SetData(data);
        return this;
    }
}
