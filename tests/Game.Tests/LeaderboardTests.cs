/*
 * Checks the players' leaderboard endpoint against a local server run in which this device's
 * player is Sara. Other players are seeded with trophy counts and a clan, Sara's trophies are
 * submitted as the game submits them, and pages are fetched by start and length.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The players' leaderboard against the game server stand-in; Sara plays on this device.
public class LeaderboardTests : IDisposable
{
    readonly ServerRun run = new ServerRun("Sara");

    public void Dispose() { run.Dispose(); }

    /// <summary>
    /// Fires one leaderboard request and waits up to 500 frames for its callback; an ok value of
    /// "1" marks success.
    /// </summary>
    static UsersLeadeboardRequest.PlayerResponse Board(int start, int length)
    {
        UsersLeadeboardRequest.PlayerResponse board = null;
        new UsersLeadeboardRequest((code, resp) => board = resp).SetData(start, length).Fire();
        ServerRun.Until(() => board != null, 500);
        Assert.Equal("1", board.ok);
        return board;
    }

    [Fact]
    public void PlayersAreRankedByTrophiesAPageAtATimeWithTheirClans()
    {
        run.Player("Reza", 900);
        // The clan's id is read from the server's reply so it can be compared with the board
        // entry.
        long wolves = (long)run.Other("Reza", "Clans/createClan", "name=Wolves&flag=1&requireTrophy=0")["data"]["clan_id"];
        run.Player("Ali", 300);
        run.Player("Mina", 100);
        // Sara's trophies, sent as the multiplayer menu sends them when it opens.
        UserResource.Instance.Trophy = 450;
        bool sent = false;
        new SubmitTrophyLevelRequest((code, resp) => sent = true).SetDefaultData().Fire(true, true, 7000);
        ServerRun.Until(() => sent, 500);

        // Ranked by trophies, the order is Reza 900, Sara 450, Ali 300 and Mina 100, so the first
        // page of two holds the top two.
        var top = Board(0, 2).data;
        Assert.Equal(new[] { "Reza", "Sara" }, top.Select(d => d.Highwayraceruser.nickname));
        Assert.Equal(new[] { 900, 450 }, top.Select(d => d.Highwayraceruser.trophy));
        Assert.Equal(wolves, top[0].Userclan.clan_id);
        // Reza created the clan, which makes him its superadmin.
        Assert.Equal("superadmin", top[0].Userclan.role);
        Assert.Null(top[1].Userclan);
        Assert.Equal(run.MyId, top[1].Highwayraceruser.id);

        var next = Board(2, 10).data;
        Assert.Equal(new[] { "Ali", "Mina" }, next.Select(d => d.Highwayraceruser.nickname));
        // Start 4 lies past all four players, so the page is empty.
        Assert.Empty(Board(4, 10).data);
    }
}
