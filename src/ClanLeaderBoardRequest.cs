/*
 * Asks the server endpoint "Clans/clanRanking" for part of the clan ranking: SetData puts the
 * window's start and length into the request, and the reply is read as ServerResponse, whose data
 * holds Clan entries.
 */
using System.Collections.Generic;

public class ClanLeaderBoardRequest : BaseRequest<ClanLeaderBoardRequest.ServerResponse>
{
    public ClanLeaderBoardRequest(OnResponseDelegate callback) : base("Clans/clanRanking", callback) { }

    /// <summary>
    /// A window of the clans ranked by total trophies, e.g. start 0 and length 100.
    /// </summary>
    public ClanLeaderBoardRequest SetData(int start, int length)
    {
        var data = new Dictionary<string, int>();
        data.Add("start", start);
        data.Add("length", length);
        SetData(data);
        // Returning the request lets SetData be chained onto the constructor.
        return this;
    }

    public class ServerResponse
    {
        public string ok;
        public Clan[] data;
    }

    public class Clan
    {
        public long id;
        public int flag;
        public string name;
        public string description;
        public int member;
        public int trophy;
        public int require_trophy;
    }
}
