// Stand-in for the game's own HTTP server: a clan set up by a host or a test, and its members' chat accounts, as the real server would hold them.
using System;
using System.Diagnostics;
using System.IO;

public partial class GameServer
{
    // The chat server's config (stubs/Chat/prosody.cfg.lua) when the chat server is set up: CHAT_SERVER_CONFIG. Unset, no
    // chat accounts are made.
    public string ChatServerConfig = Environment.GetEnvironmentVariable("CHAT_SERVER_CONFIG");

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
                ChatAccount(u, clan);
            }
            clans.Add(clan);
            return clan.Id;
        }
    }

    // A member's chat login (n + user id) takes the clan's password: made or updated on the chat server with Debian's
    // prosodyctl, its data where stubs/Chat/start.sh keeps it.
    void ChatAccount(User u, Clan clan)
    {
        if (string.IsNullOrEmpty(ChatServerConfig)) return;
        var start = new ProcessStartInfo("prosodyctl") { RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (string arg in new[] { "--config", ChatServerConfig, "register", "n" + u.Id, XmppDomain, clan.Password }) start.ArgumentList.Add(arg);
        if (Environment.GetEnvironmentVariable("PROSODY_DATA") == null) start.Environment["PROSODY_DATA"] = Path.Combine(Path.GetTempPath(), "game-chat-prosody");
        using (Process p = Process.Start(start))
        {
            string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
            p.WaitForExit();
            if (p.ExitCode != 0) throw new InvalidOperationException("no chat account for n" + u.Id + ": " + output.Trim());
        }
    }
}
