/*
 * Builds a request that uploads the player's current level from ExperienceManager and trophy count
 * from UserResource, both read when SetDefaultData is called.
 */
using System.Collections.Generic;

public class SubmitTrophyLevelRequest : BaseRequest<Dictionary<string, string>>
{
    public SubmitTrophyLevelRequest(OnResponseDelegate callback) : base("highwayracerusers/updateUserdataMultiplayer", callback) { }

    public SubmitTrophyLevelRequest SetDefaultData()
    {
        var data = new Dictionary<string, object>();
        data.Add("level", ExperienceManager.Instance.GetLevel());
        data.Add("trophy", UserResource.Instance.Trophy);
        SetData(data);
        return this;
    }
}
