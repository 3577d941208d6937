/*
 * Requests a slice of the online user ranking, given a start and a length; the reply lists entries
 * that each pair a user's profile fields with a clan membership row.
 */
using System.Collections.Generic;

public class UsersLeadeboardRequest : BaseRequest<UsersLeadeboardRequest.PlayerResponse>
{
    public UsersLeadeboardRequest(OnResponseDelegate callback) : base("Highwayracerusers/userRankingOnline", callback) { }

    public UsersLeadeboardRequest SetData(int start, int lenght)
    {
        var data = new Dictionary<string, int>();
        data.Add("start", start);
        // The parameter lenght is sent under the key "length".
        data.Add("length", lenght);
        SetData(data);
        return this;
    }

    public class PlayerResponse
    {
        public Data[] data;
        /// <summary>
        /// ok arrives as text here, unlike the integer flag of ServerStatusResponse.
        /// </summary>
        public string ok;

    }

    public class Data
    {
        public Userclan Userclan;
        public HighwayUser Highwayraceruser;
    }

    public class Userclan
    {
        public long id;
        public long user_id;
        public long clan_id;
        public string role;
    }

    public class HighwayUser
    {
        public string nickname;
        public int avatar;
        public int trophy;
        public int level;
        public string username;
        public long id;
    }
}
