/*
 * Drives the game's HTTP POST path from start to finish against a local GameServer, checking both
 * the replies the game gets and how many times the server saw each route. Each test begins with an
 * empty save folder from GameRun.NewPlayer, a started server and GAME_SERVER_URL pointing at it.
 * Tests reset the sign-in state, send through HttpWebRequestSender or typed request objects, and
 * pump EngineLoop until a callback fires. Dispose clears the variable before stopping the server.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using UnityEngine;
using Xunit;

// The scripts' request layer (HttpWebRequestSender, BaseRequest) against the game server stand-in, started here on a free port.
public class GameServerTests : IDisposable
{
    readonly GameServer server = new GameServer();

    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own server, its own hit
    /// counts and a fresh player.
    /// </summary>
    public GameServerTests()
    {
        GameRun.NewPlayer();
        server.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        server.Stop();
    }

    // As at a new launch: not signed in to the game server, no key being fetched (an earlier test may have left one on the way).
    static void NewLaunch()
    {
        typeof(DormevoLogin).GetProperty("IsLogined").SetValue(null, false);
        typeof(DormevoLogin).GetProperty("Token").SetValue(null, null);
        typeof(UserRegister).GetProperty("IsGettingKey").SetValue(null, false);
    }

    /// <summary>
    /// Sends one post and pumps EngineLoop for at most 2000 units until the callback stores a
    /// reply. The assertion fails the test if no reply arrives in that time.
    /// </summary>
    static HttpPostResponseData Post(string route, string data, bool encrypt)
    {
        HttpPostResponseData reply = null;
        HttpWebRequestSender.Instance.SendPostRequest(route, data, r => reply = r, true, encrypt, 7000);
        Assert.True(EngineLoop.RunUntil(() => reply != null, 2000));
        return reply;
    }

    [Fact]
    public void ASignedInDevicePostsSealedDataAndReadsTheReply()
    {
        NewLaunch();
        // Before sign-in the request is answered with BadRequest and "Not Login" without reaching
        // the server, so the route's hit count stays at 0.
        HttpPostResponseData refused = Post("Userclans/myClan", "authkey=1", true);
        Assert.True(refused.StatusCode == HttpStatusCode.BadRequest);
        Assert.Equal("Not Login", refused.Response);
        Assert.Equal(0, server.Hits("Userclans/myClan"));

        ServerRun.SignIn();
        // SignIn starts a key fetch. Waiting for IsGettingKey to clear keeps that fetch from
        // overlapping the request below.
        Assert.True(EngineLoop.RunUntil(() => !UserRegister.IsGettingKey, 2000));
        // A key from an earlier server session: the server refuses it, the sender takes a new one and sends again.
        HashData.Instance.SetKey(new string('0', 32));
        HttpStatusCode? code = null;
        ServerStatusResponse status = null;
        new ChangeNicknameRequest((c, r) => { code = c; status = r; }).SetData("Rider", "3").Fire(true);
        Assert.True(EngineLoop.RunUntil(() => code != null, 2000));
        Assert.Equal(HttpStatusCode.OK, code);
        Assert.True(status.Successful);
        Assert.Equal(2, server.Hits("Highwayracerusers/changeUsername"));
        Assert.NotEqual(new string('0', 32), HashData.Instance.Key);

        UsersLeadeboardRequest.PlayerResponse board = null;
        new UsersLeadeboardRequest((c, r) => board = r).SetData(0, 10).Fire();
        Assert.True(EngineLoop.RunUntil(() => board != null, 2000));
        // Single() also checks that the board holds exactly one player. The avatar was sent as the
        // string "3" and comes back as the number 3.
        var me = board.data.Single().Highwayraceruser;
        Assert.Equal("Rider", me.nickname);
        Assert.Equal(3, me.avatar);
        Assert.Equal(GameManager.Instance.UserName, me.username);
    }

    [Fact]
    public void AServerErrorEndsTheRequestAndOtherFailuresAreTriedAgain()
    {
        NewLaunch();
        ServerRun.SignIn();

        // A known route that answers with an error is not sent again: one hit.
        HttpPostResponseData failed = Post("matches/getMatchById", "matchId=404", true);
        Assert.True(failed.StatusCode == HttpStatusCode.BadRequest);
        Assert.Equal(1, server.Hits("matches/getMatchById"));

        // An unknown route is sent RetryCount times in all before its BadRequest reaches the
        // callback.
        HttpPostResponseData missing = Post("matches/noSuchRoute", "matchId=1", false);
        Assert.True(missing.StatusCode == HttpStatusCode.BadRequest);
        Assert.Equal(HttpWebRequestSender.RetryCount, server.Hits("matches/noSuchRoute"));
    }
}
