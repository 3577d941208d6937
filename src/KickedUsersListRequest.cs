/*
 * Fetches a clan's list of kicked users. SetData sends clanId, and the reply is read into
 * Response, whose data array holds one User per entry with id, nickname, trophies, level and
 * avatar.
 */
using System.Collections.Generic;

public class KickedUsersListRequest : BaseRequest<KickedUsersListRequest.Response>
{
    public KickedUsersListRequest(OnResponseDelegate callback) : base("Userclankickeds/getUserclankickeds", callback) { }

    public KickedUsersListRequest SetData(long clanId)
    {
        var data = new Dictionary<string, long>();
        data.Add("clanId", clanId);
        SetData(data);
        return this;
    }

    public class Response : ServerStatusResponse
    {
        public User[] data;
    }

    public class User
    {
        public long user_id;
        public string nickname;
        public int trophy;
        public int level;
        public int avatar;
    }
}
