// Stand-in for the game's own HTTP server: a clan set up by a host or a test, as the real server would hold it.
public partial class GameServer
{
    // Lets a host or a test set up a clan: its password (the one its members' chat logins take) and members (username,
    // nickname, role); answers the clan's id.
    public long AddClan(string name, string password, params (string username, string nickname, string role)[] members)
    {
        lock (gate)
        {
            var clan = new Clan { Id = nextId++, Name = name, Description = "", Password = password };
            foreach (var m in members)
            {
                User u = UserNamed(m.username);
                u.Nickname = m.nickname;
                clan.Members.Add(new Member { Id = nextId++, UserId = u.Id, Role = m.role });
            }
            clans.Add(clan);
            return clan.Id;
        }
    }
}
