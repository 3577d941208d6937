// Stand-in for the game's own HTTP server: the data it keeps and the answer of each route, in the shapes the scripts' parsers read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class GameServer
{
    const int ClanCapacity = 50;
    const int MatchCapacity = 4;

    class User
    {
        public long Id;
        public string Username;
        public string Nickname = "";
        public string Avatar = "0";
        public int Level = 1;
        public int Trophy;
        public string File;
        public bool Banned;
        public string Device;
        public DateTime LastSeen;
    }

    class SessionKey
    {
        public string Key;
        public readonly HashSet<int> Used = new HashSet<int>();
        public User User;
    }

    class Clan
    {
        public long Id;
        public string Name, Description, Password;
        public int Flag, RequireTrophy;
        public DateTime PromotedUntil;
        public readonly List<Member> Members = new List<Member>();
        public readonly List<long> Kicked = new List<long>();
    }

    class Member
    {
        public long Id, UserId;
        public string Role;
    }

    class FriendLink
    {
        public long Id, From, To;
        public int State;
    }

    class Match
    {
        public long Id, Creator;
        public string DayTime, Location;
        public int MatchDuration, RecordDuration, EntranceFee, TrafficDensity;
        public bool TwoWay, Open, Claimed;
        public DateTime Created;
        public readonly List<Participant> Participants = new List<Participant>();
        public DateTime RecordsEnd { get { return Created.AddSeconds(RecordDuration); } }
    }

    class Participant
    {
        public long UserId;
        public int Accepted;
        public int? Record;
    }

    class TournamentScore
    {
        public long UserId;
        public int RecordId, Score;
        public string Type;
    }

    class KnockoutEntry
    {
        public long UserId;
        public string League, Car;
        public DateTime Ready;
        public int? Score;
    }

    readonly List<User> users = new List<User>();
    readonly Dictionary<string, SessionKey> keys = new Dictionary<string, SessionKey>();
    readonly Dictionary<string, User> tokens = new Dictionary<string, User>();
    readonly List<Clan> clans = new List<Clan>();
    readonly List<FriendLink> friends = new List<FriendLink>();
    readonly List<Match> matches = new List<Match>();
    readonly List<TournamentScore> tournamentScores = new List<TournamentScore>();
    readonly List<KnockoutEntry> knockout = new List<KnockoutEntry>();
    readonly Dictionary<string, DateTime> knockoutRounds = new Dictionary<string, DateTime>();
    public readonly List<string> Logs = new List<string>();
    public readonly List<string> SpeedReports = new List<string>();
    long nextId = 1;

    // Lets a host or a test bar a user; Highwayracerusers/unban lifts it.
    public void Ban(string username) { lock (gate) UserNamed(username).Banned = true; }

    public void AddNews(string storename, string title, string content)
    {
        lock (gate) News.Add(JObject.FromObject(new { id = nextId++, storename, title, content, image_url = "", intent = "", extra = "" }));
    }

    User UserNamed(string username)
    {
        User user = users.FirstOrDefault(u => u.Username == username);
        if (user == null)
        {
            user = new User { Id = nextId++, Username = username };
            users.Add(user);
        }
        return user;
    }

    User UserById(long id) { return users.FirstOrDefault(u => u.Id == id); }

    static string NewSecret(int bytes) { return Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant(); }

    static long Timestamp(DateTime utc) { return (long)(utc - DateTime.UnixEpoch).TotalSeconds; }

    Dictionary<string, Func<Call, object>> Routes()
    {
        return new Dictionary<string, Func<Call, object>>
        {
            // Sign-in, keys, account and version.
            { "highwayracerusers/createnewkey", CreateKey },
            { "highwayracerusers/login", Login },
            { "highwayracerusers/getloginmethod", c => new { method = LoginMethod } },
            { "highwayracerusers/version", Version },
            { "highwayracerusers/servertime", c => new { time = Timestamp(Now) } },
            { "highwayracerusers/getuserid", c => new { ok = "1", userId = (c.Get("username") != null ? UserNamed(c.Get("username")) : c.Me).Id } },
            { "highwayracerusers/changeusername", ChangeUsername },
            { "highwayracerusers/hasaccount", c => new { ok = "1", fileExist = (c.Me.File != null).ToString() } },
            { "highwayracerusers/updatedatabase64", UpdateData },
            { "highwayracerusers/unban", c => { c.Me.Banned = false; return new { ok = "1" }; } },
            { "highwayracerusers/updateuserdatamultiplayer", c => { c.Me.Level = c.Int("level"); c.Me.Trophy = c.Int("trophy"); return new { ok = "1" }; } },
            { "highwayracerusers/userrankingonline", UserRanking },
            { "highwayracerusers/searchusers", SearchUsers },
            // Friends.
            { "friends/sendrequest", SendFriendRequest },
            { "friends/getfriends", GetFriends },
            { "friends/acceptrequest", AcceptFriend },
            { "friends/delete", DeleteFriend },
            { "friends/getfriendrequestscount", c => new { ok = "1", data = friends.Count(f => f.To == c.Me.Id && f.State == 0).ToString() } },
            // Challenges.
            { "matches/create", CreateMatch },
            { "participants/openmatch", c => MatchList(c, matches.Where(m => m.Open && DateTime.UtcNow < m.RecordsEnd && m.Participants.Count < MatchCapacity && m.Participants.All(p => p.UserId != c.Me.Id))) },
            { "participants/usermatch", c => MatchList(c, matches.Where(m => m.Participants.Any(p => p.UserId == c.Me.Id))) },
            { "participants/getchallengerequestscount", c => new { ok = "1", data = matches.Count(m => DateTime.UtcNow < m.RecordsEnd && m.Participants.Any(p => p.UserId == c.Me.Id && p.Accepted == 0)).ToString() } },
            { "matches/getmatchbyid", c => { var reply = JObject.FromObject(MatchData(MatchById(c.Long("matchId")))); reply["ok"] = "1"; return reply; } },
            { "matchrecords/submitrecord", SubmitRecord },
            { "matches/claimaward", ClaimAward },
            // Clans.
            { "clans/createclan", CreateClan },
            { "clans/editclan", EditClan },
            { "clans/promoteclan", PromoteClan },
            { "clans/clanranking", ClanRanking },
            { "userclans/getuserclans", c => new { ok = "1", data = ClanById(c.Long("clanId")).Members.Select(m => MemberRow(m)).ToArray() } },
            { "userclans/joinuserclan", JoinClan },
            { "userclans/leaveuserclan", LeaveClan },
            { "userclans/myclan", c => new { ok = "1", data = ClanReply(c.Me) } },
            { "userclans/myclanunencrypted", c => new { ok = "1", data = UserById(c.Long("userId")) is User u ? ClanReply(u) : null } },
            { "userclans/changeroleuserclan", ChangeRole },
            { "userclankickeds/kickuserclan", KickUser },
            { "userclankickeds/getuserclankickeds", KickedUsers },
            { "userclankickeds/unblockuserclan", UnblockUser },
            // Tournaments and knockout.
            { "tournamentscores/submittournamentscore", SubmitTournamentScore },
            { "highwayracerusers/gettournamnetinfo", TournamentInfo },
            { "highwayracerusers/getrewardtournamentdata", c => RewardTournamentNow() },
            { "highwayracerusers/makereadyuserknockout", KnockoutReady },
            { "highwayracerusers/submitknockoutscore", KnockoutScore },
            { "highwayracerusers/onlineuserknockout", c => new { data = knockout.Count(k => DateTime.UtcNow - k.Ready < TimeSpan.FromMinutes(5)).ToString() } },
            // Chat, multiplayer, ads, news and reports.
            { "highwayracerusers/getxmppserver", c => new { address = XmppAddress, host = XmppDomain, port = XmppPort.ToString(CultureInfo.InvariantCulture) } },
            { "highwayracerusers/multiplayerip", c => new { iran = MultiplayerIran, euro = MultiplayerEuro, cloudkey = MultiplayerCloudKey } },
            { "highwayracerusers/isholiday", c => new { enable = HolidayMarkets.Contains(c.Market) } },
            { "highwayracerusers/adsagency", c => AdFor("adsAgency", c.Market) ?? JObject.FromObject(new { ads = new object[0] }) },
            { "highwayracerusers/mainmenuselfads", c => AdFor("mainMenuSelfAds", c.Market) },
            { "highwayracerusers/selfads", c => AdFor("selfAds", c.Market) },
            { "highwayracerusers/billboardads", c => AdFor("billboardAds", c.Market) ?? JObject.FromObject(new { path = "" }) },
            { "highwayracerusers/multiplayerdads", c => AdFor("multiplayerdAds", c.Market) ?? new JObject() },
            { "news/getnews", c => News.Where(n => string.IsNullOrEmpty((string)n["storename"]) || (string)n["storename"] == c.Market).ToArray() },
            { "logs/submitlog", c => { Logs.Add(c.Get("tag") + ": " + c.Get("content")); return new { ok = "1" }; } },
            { "speedfrauds/submit", c => { SpeedReports.Add(c.Me.Username + " " + c.Get("car") + " " + c.Get("maxspeed") + " " + c.Get("gamemode")); return new { ok = "1" }; } },
        };
    }

    // A fresh session key for the sender's user name (and token): the counter starts again.
    object CreateKey(Call c)
    {
        var key = new SessionKey { Key = NewSecret(16), User = c.Me };
        keys[c.Me.Username] = key;
        string token;
        if (c.Package.TryGetValue("token", out token) && !string.IsNullOrEmpty(token))
        {
            keys[token] = key;
            tokens[token] = c.Me;
        }
        return new { key = key.Key };
    }

    object Login(Call c)
    {
        User user = c.Get("username") != null ? UserNamed(c.Get("username")) : c.Me;
        string token = NewSecret(16);
        tokens[token] = user;
        SessionKey key;
        if (keys.TryGetValue(user.Username, out key)) keys[token] = key;
        return new { token, userId = user.Id };
    }

    // A market's version record; the first client that asks sets the current version to its own.
    object Version(Call c)
    {
        string market = c.Market;
        JObject detail;
        if (!Versions.TryGetValue(market, out detail))
        {
            string version = c.Package.ContainsKey("version") ? c.Package["version"] : "1.0";
            Versions[market] = detail = JObject.FromObject(new { min = version, latest = version, updatelink = "", minNetwork = 0, MaxNetwork = 0 });
        }
        var reply = new JObject();
        foreach (var pair in Versions)
        {
            var copy = (JObject)pair.Value.DeepClone();
            copy["time"] = Timestamp(DateTime.UtcNow);
            reply[pair.Key] = copy;
        }
        return reply;
    }

    object ChangeUsername(Call c)
    {
        c.Me.Nickname = c.Need("nickname");
        c.Me.Avatar = c.Get("avatar") ?? c.Me.Avatar;
        c.Me.Device = c.Get("device");
        return new { ok = 1, error = 0 };
    }

    // Keeps the uploaded save; a save without a nickname (a new install) gets the kept one back instead.
    object UpdateData(Call c)
    {
        var reply = new Dictionary<string, string> { { "ok", "1" } };
        if (c.Me.Banned) reply["banned"] = "1";
        string upload = c.Need("file");
        if (c.Me.File != null && !HasNickname(upload))
            reply["file"] = c.Me.File;
        else
        {
            if (c.Me.File != null) reply["file"] = "";
            c.Me.File = upload;
        }
        return reply;
    }

    static bool HasNickname(string base64Save)
    {
        var files = JsonConvert.DeserializeObject<Dictionary<string, string>>(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(base64Save)));
        string profile;
        if (files == null || !files.TryGetValue("Profile.data", out profile) || profile == null) return false;
        return !string.IsNullOrEmpty((string)JObject.Parse(profile)["NickName"]);
    }

    object UserRanking(Call c)
    {
        return new
        {
            ok = "1",
            data = users.Where(u => u.Nickname != "").OrderByDescending(u => u.Trophy).ThenBy(u => u.Id).Skip(c.Int("start")).Take(c.Int("length"))
                .Select(u => new { Userclan = MemberOf(u) is Member m ? new { id = m.Id, user_id = u.Id, clan_id = ClanOf(u).Id, role = m.Role } : null, Highwayraceruser = UserRow(u) }).ToArray()
        };
    }

    object UserRow(User u) { return new { nickname = u.Nickname, avatar = int.TryParse(u.Avatar, out int a) ? a : 0, trophy = u.Trophy, level = u.Level, username = u.Username, id = u.Id }; }

    object SearchUsers(Call c)
    {
        string text = c.Need("searchData").Trim();
        long id;
        var found = users.Where(u => u != c.Me && u.Nickname != "" && (long.TryParse(text, out id) ? u.Id == id : u.Nickname.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)).Take(20)
            .Select(u => new { nickname = u.Nickname, avatar = u.Avatar, Level = u.Level, id = u.Id }).ToArray();
        if (found.Length == 0) return new { ok = false, status = "notFound", message = "", data = found };
        return new { ok = true, status = "ok", message = "", data = found };
    }

    FriendLink LinkBetween(long a, long b) { return friends.FirstOrDefault(f => f.From == a && f.To == b || f.From == b && f.To == a); }

    object SendFriendRequest(Call c)
    {
        long other = c.Long("friendUserId");
        if (other == c.Me.Id) return new { ok = "0", status = "error", data = "You can not add yourself" };
        if (UserById(other) == null) return new { ok = "0", status = "error", data = "No such user" };
        FriendLink link = LinkBetween(c.Me.Id, other);
        if (link != null) return new { ok = "0", status = "error", data = link.State == 0 ? "Request already sent" : "Already friends" };
        friends.Add(new FriendLink { Id = nextId++, From = c.Me.Id, To = other });
        return new { ok = "1", status = "success" };
    }

    object GetFriends(Call c)
    {
        var rows = friends.Where(f => f.From == c.Me.Id || f.To == c.Me.Id).Select(f =>
        {
            User other = UserById(f.From == c.Me.Id ? f.To : f.From);
            return new { id = other.Id, status = f.State == 0 ? "pending" : "accepted", avatar = other.Avatar, nickname = other.Nickname, request_id = f.Id, canApprove = f.State == 0 && f.To == c.Me.Id, state = f.State };
        }).ToArray();
        return new { ok = true, status = "success", message = "", data = rows };
    }

    object AcceptFriend(Call c)
    {
        FriendLink link = friends.FirstOrDefault(f => f.Id == c.Long("requestId") && f.To == c.Me.Id);
        if (link == null) return new { ok = "0" };
        link.State = 1;
        return new { ok = "1" };
    }

    object DeleteFriend(Call c)
    {
        FriendLink link = LinkBetween(c.Me.Id, c.Long("friendUserId"));
        if (link != null) friends.Remove(link);
        return new { ok = link != null ? "1" : "0" };
    }

    Match MatchById(long id)
    {
        Match match = matches.FirstOrDefault(m => m.Id == id);
        if (match == null) throw new ArgumentException("no match " + id);
        return match;
    }

    object CreateMatch(Call c)
    {
        JObject info = JObject.Parse(c.Need("matchData"));
        var match = new Match
        {
            Id = nextId++, Creator = c.Me.Id, Created = DateTime.UtcNow,
            DayTime = (string)info["DayTime"], Location = (string)info["Location"],
            MatchDuration = (int)info["matchDuration"], RecordDuration = (int)info["recordDuration"], EntranceFee = (int)info["entranceFee"], TrafficDensity = (int)info["trafficDensity"],
            TwoWay = string.Equals((string)info["istwoway"], "true", StringComparison.OrdinalIgnoreCase), Open = string.Equals((string)info["open"], "true", StringComparison.OrdinalIgnoreCase),
        };
        match.Participants.Add(new Participant { UserId = c.Me.Id, Accepted = 1 });
        foreach (long id in info["UserIds"].Values<long>().Distinct())
            if (id != c.Me.Id && UserById(id) != null && match.Participants.Count < MatchCapacity)
                match.Participants.Add(new Participant { UserId = id });
        matches.Add(match);
        return new { ok = "1", status = "success", data = new { matchId = match.Id } };
    }

    // State 0: records are taken; 1: time is over; 2: the award was claimed.
    object MatchData(Match m)
    {
        return new
        {
            useridcreator = m.Creator, id = m.Id, daytime = m.DayTime, matchduration = m.MatchDuration,
            recordduration = Math.Max(0, (m.RecordsEnd - DateTime.UtcNow).TotalSeconds), entrancefee = m.EntranceFee,
            state = m.Claimed ? 2 : DateTime.UtcNow < m.RecordsEnd ? 0 : 1, trafficdensity = m.TrafficDensity, location = m.Location,
            istwoway = m.TwoWay, rematch = 0, open = m.Open,
            Participants = m.Participants.Select(p => new { user_id = p.UserId, nickname = UserById(p.UserId).Nickname, avatar = int.TryParse(UserById(p.UserId).Avatar, out int a) ? a : 0, highestrecord = p.Record, accepted = p.Accepted }).ToArray()
        };
    }

    object MatchList(Call c, IEnumerable<Match> list)
    {
        return new { ok = "1", myUserId = c.Me.Id, userMatch = list.OrderByDescending(m => m.Id).Select(MatchData).ToArray() };
    }

    // A record counts while the match takes records; a player of an open match joins it with the first one.
    object SubmitRecord(Call c)
    {
        Match match = MatchById(c.Long("match_id"));
        int record = c.Int("record");
        if (DateTime.UtcNow >= match.RecordsEnd) return new { ok = "1", timepass = "1" };
        Participant part = match.Participants.FirstOrDefault(p => p.UserId == c.Me.Id);
        if (part == null)
        {
            if (!match.Open || match.Participants.Count >= MatchCapacity) return new { ok = "0", message = "full" };
            match.Participants.Add(part = new Participant { UserId = c.Me.Id });
        }
        part.Accepted = 1;
        if (part.Record == null || record > part.Record) part.Record = record;
        return new { ok = "1", timepass = "0" };
    }

    // Once time is over, the best record takes 80% of the fees of all who played.
    object ClaimAward(Call c)
    {
        Match match = MatchById(c.Long("matchId"));
        var played = match.Participants.Where(p => p.Record != null).ToList();
        Participant best = played.OrderByDescending(p => p.Record).FirstOrDefault();
        if (match.Claimed || DateTime.UtcNow < match.RecordsEnd || best == null || best.UserId != c.Me.Id) return new { ok = "0" };
        match.Claimed = true;
        return new { ok = "1", award = ((int)(played.Count * match.EntranceFee * 0.8f)).ToString(CultureInfo.InvariantCulture) };
    }

    Clan ClanById(long id)
    {
        Clan clan = clans.FirstOrDefault(k => k.Id == id);
        if (clan == null) throw new ArgumentException("no clan " + id);
        return clan;
    }

    Clan ClanOf(User u) { return clans.FirstOrDefault(k => k.Members.Any(m => m.UserId == u.Id)); }
    Member MemberOf(User u) { Clan clan = ClanOf(u); return clan == null ? null : clan.Members.First(m => m.UserId == u.Id); }
    int ClanTrophy(Clan clan) { return clan.Members.Sum(m => UserById(m.UserId).Trophy); }

    object ClanReply(User u)
    {
        Clan clan = ClanOf(u);
        if (clan == null) return null;
        Member m = MemberOf(u);
        return new { id = m.Id, user_id = u.Id, clan_id = clan.Id, role = m.Role, name = clan.Name, description = clan.Description, flag = clan.Flag, userclan_id = m.Id, member = clan.Members.Count, trophy = ClanTrophy(clan), require_trophy = clan.RequireTrophy, password = clan.Password };
    }

    object MemberRow(Member m) { return new { Userclan = new { id = m.Id, user_id = m.UserId, clan_id = clans.First(k => k.Members.Contains(m)).Id, role = m.Role }, Highwayraceruser = UserRow(UserById(m.UserId)) }; }

    void Leave(User u)
    {
        Clan clan = ClanOf(u);
        if (clan == null) return;
        Member m = MemberOf(u);
        clan.Members.Remove(m);
        if (clan.Members.Count == 0) clans.Remove(clan);
        else if (m.Role == "superadmin" && clan.Members.All(x => x.Role != "superadmin"))
            (clan.Members.FirstOrDefault(x => x.Role == "admin") ?? clan.Members[0]).Role = "superadmin";
    }

    object CreateClan(Call c)
    {
        string name = c.Need("name").Trim();
        if (clans.Any(k => string.Equals(k.Name, name, StringComparison.OrdinalIgnoreCase))) return new { ok = "0", message = "duplicate name" };
        Leave(c.Me);
        var clan = new Clan { Id = nextId++, Name = name, Description = c.Get("description") ?? "", Flag = c.Int("flag"), RequireTrophy = c.Int("requireTrophy"), Password = NewSecret(8) };
        clan.Members.Add(new Member { Id = nextId++, UserId = c.Me.Id, Role = "superadmin" });
        clans.Add(clan);
        ChatAccount(c.Me, clan);
        return new { ok = "1", data = ClanReply(c.Me) };
    }

    object EditClan(Call c)
    {
        Clan clan = ClanById(c.Long("clanId"));
        Member m = clan.Members.FirstOrDefault(x => x.UserId == c.Me.Id);
        if (m == null || m.Role != "superadmin") return new { ok = "0", error = "1", message = "Only the clan's leader can edit it" };
        string name = c.Need("name").Trim();
        if (clans.Any(k => k != clan && string.Equals(k.Name, name, StringComparison.OrdinalIgnoreCase))) return new { ok = "0", error = "1", message = "duplicate name" };
        clan.Name = name;
        clan.Description = c.Get("description") ?? "";
        clan.Flag = c.Int("flag");
        clan.RequireTrophy = c.Int("requireTrophy");
        return new { ok = "1" };
    }

    object PromoteClan(Call c)
    {
        Clan clan = ClanById(c.Long("clanId"));
        DateTime from = clan.PromotedUntil > DateTime.UtcNow ? clan.PromotedUntil : DateTime.UtcNow;
        clan.PromotedUntil = from.AddHours(c.Int("hours"));
        return new { ok = "1" };
    }

    // Promoted clans first, then by the trophies of their members.
    object ClanRanking(Call c)
    {
        var rows = clans.OrderByDescending(k => k.PromotedUntil > DateTime.UtcNow).ThenByDescending(ClanTrophy).ThenBy(k => k.Id).Skip(c.Int("start")).Take(c.Int("length"))
            .Select(k => new { id = k.Id, flag = k.Flag, name = k.Name, description = k.Description, member = k.Members.Count, trophy = ClanTrophy(k), require_trophy = k.RequireTrophy }).ToArray();
        return new { ok = "1", data = rows };
    }

    object JoinClan(Call c)
    {
        Clan clan = ClanById(c.Long("clanId"));
        if (clan.Kicked.Contains(c.Me.Id)) return new { ok = "0", message = "kicked" };
        if (clan.Members.Count >= ClanCapacity) return new { ok = "0", message = "full" };
        if (c.Me.Trophy < clan.RequireTrophy) return new { ok = "0", message = "trophy" };
        if (ClanOf(c.Me) != clan)
        {
            Leave(c.Me);
            clan.Members.Add(new Member { Id = nextId++, UserId = c.Me.Id, Role = "user" });
        }
        ChatAccount(c.Me, clan);
        return new { ok = "1", data = ClanReply(c.Me) };
    }

    object LeaveClan(Call c)
    {
        Clan clan = ClanOf(c.Me);
        if (clan == null || clan.Id != c.Long("clanId")) return new { ok = "0" };
        Leave(c.Me);
        return new { ok = "1" };
    }

    static int Rank(string role) { return role == "superadmin" ? 2 : role == "admin" ? 1 : 0; }

    // The leader names admins and users; naming another leader hands the lead over.
    object ChangeRole(Call c)
    {
        Member me = MemberOf(c.Me);
        User target = UserById(c.Long("promoteUserId"));
        string role = c.Need("role");
        Member other = target == null ? null : MemberOf(target);
        if (me == null || other == null || ClanOf(target) != ClanOf(c.Me) || me.Role != "superadmin" || other == me || role != "user" && role != "admin" && role != "superadmin") return new { ok = 0, error = 1 };
        other.Role = role;
        if (role == "superadmin") me.Role = "admin";
        return new { ok = 1, error = 0 };
    }

    object KickUser(Call c)
    {
        Member me = MemberOf(c.Me);
        User target = UserById(c.Long("kickUserId"));
        Clan clan = ClanOf(c.Me);
        Member other = target == null ? null : MemberOf(target);
        if (me == null || other == null || ClanOf(target) != clan || Rank(me.Role) < 1 || Rank(other.Role) >= Rank(me.Role)) return new { ok = "0" };
        Leave(target);
        clan.Kicked.Add(target.Id);
        return new { ok = "1" };
    }

    object KickedUsers(Call c)
    {
        Clan clan = ClanById(c.Long("clanId"));
        return new { ok = 1, error = 0, data = clan.Kicked.Select(UserById).Select(u => new { user_id = u.Id, nickname = u.Nickname, trophy = u.Trophy, level = u.Level, avatar = int.TryParse(u.Avatar, out int a) ? a : 0 }).ToArray() };
    }

    object UnblockUser(Call c)
    {
        Clan clan = ClanById(c.Long("clanId"));
        Member me = clan.Members.FirstOrDefault(m => m.UserId == c.Me.Id);
        if (me == null || Rank(me.Role) < 1 || !clan.Kicked.Remove(c.Long("userId"))) return new { ok = 0, error = 1 };
        return new { ok = 1, error = 0 };
    }

    // One score per record id of a user; the ranking sums a user's scores.
    object SubmitTournamentScore(Call c)
    {
        int recordId = c.Int("recordID");
        if (!tournamentScores.Any(s => s.UserId == c.Me.Id && s.RecordId == recordId))
            tournamentScores.Add(new TournamentScore { UserId = c.Me.Id, RecordId = recordId, Type = c.Need("type"), Score = c.Int("score") });
        return "{\"ok\":1}";
    }

    object TournamentInfo(Call c)
    {
        var totals = tournamentScores.GroupBy(s => s.UserId).Select(g => new { user = g.Key, score = g.Sum(s => s.Score) }).OrderByDescending(t => t.score).ThenBy(t => t.user).ToList();
        int index = totals.FindIndex(t => t.user == c.Me.Id);
        return new { ok = "1", rank = index + 1, score = index < 0 ? 0 : totals[index].score };
    }

    // The tournament set up on the server, its state (0 off, 1 not started, 2 started) from its start and end.
    object RewardTournamentNow()
    {
        var reply = RewardTournament == null ? new JObject() : (JObject)RewardTournament.DeepClone();
        DateTime now = Now;
        reply["aciveState"] = RewardTournament == null || now >= RewardTournamentEnd ? 0 : now < RewardTournamentStart ? 1 : 2;
        reply["ok"] = "1";
        return reply;
    }

    // Players of a league meet in rounds; the first one ready starts the count to the next round.
    object KnockoutReady(Call c)
    {
        string league = c.Need("leaguetype");
        DateTime now = DateTime.UtcNow;
        knockout.RemoveAll(k => k.UserId == c.Me.Id);
        knockout.Add(new KnockoutEntry { UserId = c.Me.Id, League = league, Car = c.Get("carmodel"), Ready = now });
        c.Me.Nickname = c.Get("nickname") ?? c.Me.Nickname;
        c.Me.Avatar = c.Get("avatar") ?? c.Me.Avatar;
        DateTime start;
        if (!knockoutRounds.TryGetValue(league, out start) || start <= now)
            knockoutRounds[league] = start = now.AddSeconds(KnockoutWaitSeconds);
        return new { ok = "1", response = ((int)Math.Ceiling((start - now).TotalSeconds)).ToString(CultureInfo.InvariantCulture) };
    }

    // The round's score of a player who got ready in that league.
    object KnockoutScore(Call c)
    {
        KnockoutEntry entry = knockout.FirstOrDefault(k => k.UserId == c.Me.Id && k.League == c.Need("leaguetype"));
        if (entry == null) return new { ok = "0" };
        entry.Score = c.Int("score");
        return new { ok = "1" };
    }

    // The score a user's last knockout round posted (null: none yet).
    public int? KnockoutScoreOf(string username) { lock (gate) return knockout.FirstOrDefault(k => UserById(k.UserId).Username == username)?.Score; }

    // Ads are set up per kind and market; none set means nothing to show.
    JObject AdFor(string kind, string market)
    {
        JObject ad;
        return Ads.TryGetValue(kind + "/" + market, out ad) ? ad : null;
    }
}
