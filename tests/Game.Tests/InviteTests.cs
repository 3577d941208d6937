/*
 * Exercises the Vas3gApi invite calls against Vas3gAPIServices. Each call takes the caller
 * MonoBehaviour, on which its coroutine runs, and reports through a success and an error callback;
 * the tests wait a few frames for either to fire. The constructor gives every test a fresh data
 * folder, a reset service and four signed-in subscribers. Helpers then fetch referrer codes, save
 * invites, check scores and read leaderboards by device name, with the phone number coming from
 * Phone.
 */
using System;
using System.Globalization;
using System.Linq;
using com.calranix.vas3gapi;
using Scripts.Vas3G;
using Scripts.Vas3G.Entity;
using UnityEngine;
using Xunit;

// Invitations and their leaderboard through the operator service's calls (Vas3gApi), answered
// by its stand-in: Sara, Reza, Ali and Mina are subscribers, each on a device of their own.
public class InviteTests
{
    // The object a menu would be: the calls' coroutines run on it.
    class Caller : MonoBehaviour { }

    readonly Caller caller;

    public InviteTests()
    {
        EngineLoop.Reset();
        // A new folder per test instance keeps one test's saved state out of the next.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "invite-tests-" + Guid.NewGuid().ToString("N")));
        Vas3gAPIServices.Reset();
        Vas3gApi.Init("app-id");
        caller = new GameObject("Menu").AddComponent<Caller>();
        // The sign-in codes run from 4821 to 4824 in name order.
        foreach (var (name, i) in new[] { "Sara", "Reza", "Ali", "Mina" }.Select((n, i) => (n, i)))
            SignIn(name, Phone(name), (4821 + i).ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// The phone number ends in the index of the name's first letter in "SRAM": Sara 0, Reza 1, Ali
    /// 2, Mina 3; a name starting with any other letter, such as Unknown, gets -1.
    /// </summary>
    static string Phone(string name) { return "0912111000" + "SRAM".IndexOf(name[0]); }

    /// <summary>
    /// Waits up to 20 frames for a callback to store an answer, then returns whatever is stored.
    /// </summary>
    static T Wait<T>(Func<T> answer) where T : class
    {
        ServerRun.Until(() => answer() != null, 20);
        return answer();
    }

    // A subscriber signs in on his device with the code the operator sends him.
    void SignIn(string device, string phone, string code)
    {
        Vas3gAPIServices.AddSubscriber(phone, code);
        Result sent = null, confirmed = null;
        // Both callbacks store the result, so the wait ends on success or on error, and the assert
        // tells the two apart.
        Vas3gApi.GetOTPCode(caller, phone, device, "", "key", r => sent = r, r => sent = r);
        Assert.True(Wait(() => sent).Success);
        Vas3gApi.ConfirmOTP(caller, phone, device, code, "key", r => confirmed = r, r => confirmed = r);
        Assert.True(Wait(() => confirmed).Success);
    }

    string ReferrerCode(string device)
    {
        string code = null;
        // An error yields "error " plus its code, so failures can be compared as strings.
        Vas3gApi.GetReferrerCode(caller, Phone(device), device, "key", (c, r) => code = c, r => code = "error " + r.Code);
        return Wait(() => code);
    }

    // Saves the code a friend gave; answers the reply and whether it came to the success callback.
    (Result result, bool saved) SaveInvite(string device, string code)
    {
        Result result = null;
        bool saved = false;
        // Only the success callback sets saved; either callback ends the wait through result.
        Vas3gApi.SaveInvite(caller, device, code, "key", r => { result = r; saved = true; }, r => result = r);
        return (Wait(() => result), saved);
    }

    CheckInvite Check(string device)
    {
        CheckInvite answer = null;
        Vas3gApi.CheckInvite(caller, device, Phone(device), "key", r => answer = r, r => answer = r);
        return Wait(() => answer);
    }

    [Fact]
    public void FriendsWhoSignUpWithSarasCodeEarnHerPointsAndARank()
    {
        string code = ReferrerCode("Sara");
        Assert.Equal(6, code.Length);
        // Asking twice gives the same code, and each subscriber has a distinct one.
        Assert.Equal(code, ReferrerCode("Sara"));
        Assert.NotEqual(code, ReferrerCode("Reza"));

        Assert.True(SaveInvite("Reza", code).saved);
        // A lowercase code is still accepted.
        Assert.True(SaveInvite("Ali", code.ToLowerInvariant()).saved);
        Assert.True(SaveInvite("Mina", ReferrerCode("Reza")).saved);

        CheckInvite sara = Check("Sara");
        Assert.True(sara.Success);
        // Sara counts Reza and Ali; Mina used Reza's code, which ranks him second, and Ali, who
        // invited nobody, has an empty rank.
        Assert.Equal(2, sara.InviteCount);
        Assert.Equal(2 * Vas3gAPIServices.POINTS_PER_INVITE, sara.Score);
        Assert.Equal(sara.Score, sara.RemainedPoint);
        Assert.Equal("1", sara.Rank);
        Assert.Equal("2", Check("Reza").Rank);
        Assert.Equal(0, Check("Ali").InviteCount);
        Assert.Equal("", Check("Ali").Rank);
    }

    [Fact]
    public void AnInviteIsSavedOnceWithAnotherSubscribersCodeOnASignedInDevice()
    {
        string code = ReferrerCode("Sara");
        // Failures, in order: one's own code, an unknown code, a second invite for the same
        // device, and any call from a device that never signed in.
        var own = SaveInvite("Sara", code);
        Assert.False(own.saved);
        Assert.Equal(Vas3gAPIServices.WRONG_CODE, own.result.Code);
        var unknown = SaveInvite("Reza", "000000");
        Assert.False(unknown.saved);
        Assert.Equal(Vas3gAPIServices.NOT_FOUND, unknown.result.Code);
        Assert.True(SaveInvite("Reza", code).saved);
        var twice = SaveInvite("Reza", ReferrerCode("Ali"));
        Assert.False(twice.saved);
        Assert.Equal(Vas3gAPIServices.ALREADY_INVITED, twice.result.Code);
        Assert.Equal(Vas3gAPIServices.NOT_AUTHENTICATED, SaveInvite("Unknown", code).result.Code);
        Assert.Equal("error " + Vas3gAPIServices.NOT_AUTHENTICATED, ReferrerCode("Unknown"));
        Assert.False(Check("Unknown").Success);
        Result link = null, invitation = null;
        Vas3gApi.GetInvitationLink(caller, "Unknown", Phone("Sara"), "key", r => link = r, r => link = r);
        Vas3gApi.GetInvitationCode(caller, Phone("Sara"), "Unknown", code, "key", r => invitation = r, r => invitation = r);
        Assert.Equal(Vas3gAPIServices.NOT_AUTHENTICATED, Wait(() => link).Code);
        Assert.Equal(Vas3gAPIServices.NOT_AUTHENTICATED, Wait(() => invitation).Code);
        // Only Reza's invite counted.
        Assert.Equal(1, Check("Sara").InviteCount);
    }

    LeaderBoard Board(string device, Func<Vas3gApi.LeaderBoardCallback, Vas3gApi.LeaderBoardCallback, bool> call)
    {
        LeaderBoard board = null;
        // Both callbacks store the board, so the wait ends either way.
        call(r => board = r, r => board = r);
        return Wait(() => board);
    }

    LeaderBoard ByTime(string device, string size, Vas3gTimeType span)
    {
        return Board(device, (ok, error) => { Vas3gApi.GetLeaderBoardByTime(caller, device, Phone(device), size, span, "key", ok, error); return true; });
    }

    LeaderBoard Between(string device, string size, int fromDaysAgo, int toDaysAgo)
    {
        // Dates are UTC days written as yyyy-MM-dd and counted back from today.
        Func<int, string> day = ago => DateTime.UtcNow.AddDays(-ago).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        return Board(device, (ok, error) => { Vas3gApi.GetLeaderBoard(caller, device, Phone(device), size, day(fromDaysAgo), day(toDaysAgo), "key", ok, error); return true; });
    }

    [Fact]
    public void TheLeaderboardRanksTheInvitationsOfASpan()
    {
        string sara = ReferrerCode("Sara");
        SaveInvite("Reza", sara);
        SaveInvite("Ali", sara);
        SaveInvite("Mina", ReferrerCode("Reza"));

        // Over a week Sara's two invites score 20 and Reza's one invite 10; Reza, who asks, is
        // rank 2.
        LeaderBoard week = ByTime("Reza", "10", Vas3gTimeType.Week);
        Assert.True(week.Success);
        Assert.Equal(new[] { Phone("Sara"), Phone("Reza") }, week.LeaderboardItems.Select(i => i.Phone));
        Assert.Equal(new[] { 1, 2 }, week.LeaderboardItems.Select(i => i.Rank));
        Assert.Equal(new[] { 20, 10 }, week.LeaderboardItems.Select(i => i.Score));
        Assert.Equal(2, week.MyRank);
        Assert.Equal(10, week.MyScore);

        // From yesterday to today with size 1, only the top entry is listed while the asker's rank
        // is still reported; a span ending two days ago holds no invites and gives rank 0.
        LeaderBoard first = Between("Reza", "1", 1, 0);
        Assert.Equal(Phone("Sara"), first.LeaderboardItems.Single().Phone);
        Assert.Equal(2, first.MyRank);
        LeaderBoard before = Between("Ali", "10", 8, 2);
        Assert.True(before.Success);
        Assert.Empty(before.LeaderboardItems);
        Assert.Equal(0, before.MyRank);
        // An unknown device or a size that is not a number fails.
        Assert.False(ByTime("Unknown", "10", Vas3gTimeType.Day).Success);
        Assert.False(ByTime("Sara", "none", Vas3gTimeType.Day).Success);
    }
}
