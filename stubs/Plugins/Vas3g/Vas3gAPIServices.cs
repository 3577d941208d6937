// Stand-in for the operator's sign-in and charging service (Java com.calranix.vas3gapi.Vas3gAPIServices): knows no subscriber, sends no code, charges nothing; keeps referrer codes, invitations and their leaderboard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using UnityEngine;

namespace com.calranix.vas3gapi
{
    // Inside the namespace, so the Java reply types win over the game's classes of the same names.
    using com.calranix.vas3gapi.entity;
    using com.calranix.vas3gapi.util;

    // Each call answers through its callback proxy at once, from its arguments and what this process was told.
    public class Vas3gAPIServices
    {
        public const int OK = 0, INVALID_PHONE = 1, NOT_SUBSCRIBED = 2, NOT_AUTHENTICATED = 3, WRONG_CODE = 4, NOT_FOUND = 5, NOT_CHARGED = 6, ALREADY_INVITED = 7;
        // The points a subscriber earns for each friend who signs up with his referrer code.
        public const int POINTS_PER_INVITE = 10;

        // Subscribers (phone -> their one-time code): only a test's own AddSubscriber sets one.
        static readonly Dictionary<string, string> subscribers = new Dictionary<string, string>();
        // Devices that asked for a code (device -> phone), and devices signed in (device -> phone).
        static readonly Dictionary<string, string> pending = new Dictionary<string, string>();
        static readonly Dictionary<string, string> signedIn = new Dictionary<string, string>();
        // Referrer codes (phone -> code, made when first asked for) and the invitations saved with them.
        static readonly Dictionary<string, string> referrerCodes = new Dictionary<string, string>();
        static readonly List<(string referrer, string invitee, DateTime time)> invites = new List<(string, string, DateTime)>();

        public static void AddSubscriber(string phoneNumber, string otp) { subscribers[Normalize(phoneNumber)] = otp; }

        public static void Reset()
        {
            subscribers.Clear(); pending.Clear(); signedIn.Clear(); referrerCodes.Clear(); invites.Clear();
        }

        // A mobile number: 09xxxxxxxxx, or the same with 98 / +98 / 0098 in place of the 0; null when it is none.
        static string Normalize(string phone)
        {
            var m = Regex.Match(phone ?? "", @"^(?:\+98|0098|98|0)?(9\d{9})$");
            return m.Success ? "0" + m.Groups[1].Value : null;
        }

        static string PhoneOf(string deviceId)
        {
            string phone;
            return deviceId != null && signedIn.TryGetValue(deviceId, out phone) ? phone : null;
        }

        static void Answer(AndroidJavaProxy callback, string method, params object[] args) { callback.Invoke(method, args); }
        static Result Ok(string message) { return new Result(true, OK, message); }
        static Result Fail(int code, string message) { return new Result(false, code, message); }
        static Result NotSignedIn() { return Fail(NOT_AUTHENTICATED, "not authenticated"); }

        // The app's configuration changes none of the answers here.
        public static void setConfig(object context, string configJson, int versionCode, string eventString)
        {
        }

        // No newer version is asked for than the one installed.
        public static void needsForceUpdate(object context, int versionCode, string deviceId, string privateKey, AndroidJavaProxy callback)
        {
            Answer(callback, "success", false, new ApplicationForceUpdate(true, OK, "", versionCode, false, ""));
        }

        public static void authenticate(object context, string deviceId, string oneSignalId, string privateKey, AndroidJavaProxy callback)
        {
            var phone = PhoneOf(deviceId);
            Answer(callback, "success", phone != null, new Vas3gService(true, OK, phone != null ? "authenticated" : "not authenticated", phone != null, phone ?? ""));
        }

        public static void signOut(object context, string deviceId, string privateKey, AndroidJavaProxy callback)
        {
            if (deviceId != null) signedIn.Remove(deviceId);
            Answer(callback, "success", false, new Vas3gService(true, OK, "signed out", false, ""));
        }

        public static void unSubscribe(object context, string deviceId, string phone, string privateKey, AndroidJavaProxy callback)
        {
            var own = PhoneOf(deviceId);
            if (own == null || own != Normalize(phone))
            {
                Answer(callback, "error", new Vas3gService(false, NOT_SUBSCRIBED, "not subscribed", false, phone ?? ""));
                return;
            }
            subscribers.Remove(own);
            signedIn.Remove(deviceId);
            Answer(callback, "success", false, new Vas3gService(true, OK, "unsubscribed", false, own));
        }

        // Asks for a one-time code: no code is sent; a subscriber a test set has the code the test gave.
        public static void getOTPCode(object context, string phoneIdentifier, string deviceId, string oneSignalId, string privateKey, AndroidJavaProxy callback)
        {
            var phone = Normalize(phoneIdentifier);
            if (phone == null) { Answer(callback, "error", Fail(INVALID_PHONE, "invalid phone number")); return; }
            if (!subscribers.ContainsKey(phone)) { Answer(callback, "error", Fail(NOT_SUBSCRIBED, "not subscribed, no code sent")); return; }
            pending[deviceId ?? ""] = phone;
            Answer(callback, "success", Ok("code sent"));
        }

        public static void confirmOTP(object context, string phoneIdentifier, string deviceId, string otp, string eventString, string privateKey, AndroidJavaProxy callback)
        {
            if (!Confirm(Normalize(phoneIdentifier), deviceId, otp)) { Answer(callback, "error", Fail(WRONG_CODE, "wrong code")); return; }
            Answer(callback, "success", Ok("confirmed"));
        }

        static bool Confirm(string phone, string deviceId, string otp)
        {
            string waiting, code;
            if (phone == null || !pending.TryGetValue(deviceId ?? "", out waiting) || waiting != phone) return false;
            if (!subscribers.TryGetValue(phone, out code) || string.IsNullOrEmpty(otp) || otp != code) return false;
            pending.Remove(deviceId ?? "");
            signedIn[deviceId ?? ""] = phone;
            return true;
        }

        public static void activateByPhone(object context, string phoneNumber, string deviceId, string oneSignalId, string privateKey, AndroidJavaProxy callback)
        {
            var phone = Normalize(phoneNumber);
            if (phone == null) { Answer(callback, "error", new ParticipantActivation(false, INVALID_PHONE, "invalid phone number", phoneNumber, deviceId)); return; }
            if (!subscribers.ContainsKey(phone)) { Answer(callback, "error", new ParticipantActivation(false, NOT_SUBSCRIBED, "not subscribed, no code sent", phone, deviceId)); return; }
            pending[deviceId ?? ""] = phone;
            Answer(callback, "success", new ParticipantActivation(true, OK, "code sent", phone, deviceId));
        }

        public static void activate(object context, string code, string deviceId, string privateKey, AndroidJavaProxy callback)
        {
            string phone;
            pending.TryGetValue(deviceId ?? "", out phone);
            if (!Confirm(phone, deviceId, code)) { Answer(callback, "error", new ParticipantActivation(false, WRONG_CODE, "wrong code", "", deviceId)); return; }
            Answer(callback, "success", new ParticipantActivation(true, OK, "activated", phone, deviceId));
        }

        // Header sign-in needs the operator's own network, which this machine is not on.
        public static void activateByHeader(string phoneNumber, string deviceId, string privateKey, AndroidJavaProxy callback)
        {
            Answer(callback, "onFailure", null, new Failure("no operator network"));
        }

        public static void getMessage(string deviceId, string messageCode, string privateKey, AndroidJavaProxy callback)
        {
            Answer(callback, "error", Fail(NOT_FOUND, "no message " + messageCode));
        }

        public static void getBanner(string deviceId, string privateKey, AndroidJavaProxy callback)
        {
            Answer(callback, "error", Fail(NOT_FOUND, "no banner"));
        }

        public static void getPhone(string deviceId, string privateKey, AndroidJavaProxy callback)
        {
            var phone = PhoneOf(deviceId);
            Answer(callback, phone != null ? "success" : "error", phone != null ? Ok(phone) : NotSignedIn());
        }

        public static void setUserName(string deviceId, string phoneNumber, string userName, string privateKey, AndroidJavaProxy callback)
        {
            var phone = PhoneOf(deviceId);
            if (phone == null || phone != Normalize(phoneNumber)) { Answer(callback, "error", NotSignedIn()); return; }
            if (string.IsNullOrEmpty(userName)) { Answer(callback, "error", Fail(NOT_FOUND, "empty user name")); return; }
            Answer(callback, "success", Ok(userName));
        }

        // The signed-in subscriber's invitations: how many, their points, and his rank among those who invited.
        public static void checkInvite(string deviceId, string phoneNumber, string privateKey, AndroidJavaProxy callback)
        {
            var phone = PhoneOf(deviceId);
            if (phone == null) { Answer(callback, "error", new CheckInvite(false, NOT_AUTHENTICATED, "not authenticated")); return; }
            var board = Scores(DateTime.MinValue, DateTime.MaxValue);
            int score = board.Where(b => b.phone == phone).Sum(b => b.score);
            string rank = score > 0 ? RankOf(board, score).ToString(CultureInfo.InvariantCulture) : "";
            Answer(callback, "success", new CheckInvite(true, OK, "invitations", score / POINTS_PER_INVITE, score, score, rank));
        }

        public static void getReferrerCode(string phoneNumber, string deviceId, string privateKey, AndroidJavaProxy callback)
        {
            var phone = PhoneOf(deviceId);
            if (phone == null) { Answer(callback, "error", new ReferrerCodeResponse(false, NOT_AUTHENTICATED, "not authenticated", null)); return; }
            string code;
            if (!referrerCodes.TryGetValue(phone, out code))
            {
                do code = Convert.ToHexString(RandomNumberGenerator.GetBytes(3)); while (referrerCodes.ContainsValue(code));
                referrerCodes[phone] = code;
            }
            Answer(callback, "success", code, new ReferrerCodeResponse(true, OK, "referrer code", code));
        }

        // A signed-in subscriber names the code of the friend who invited him: once, and not his own.
        public static void saveInvite(string deviceId, string referralCode, string privateKey, AndroidJavaProxy callback)
        {
            var phone = PhoneOf(deviceId);
            if (phone == null) { Answer(callback, "error", NotSignedIn()); return; }
            var referrer = referrerCodes.FirstOrDefault(r => string.Equals(r.Value, (referralCode ?? "").Trim(), StringComparison.OrdinalIgnoreCase)).Key;
            if (referrer == null) { Answer(callback, "error", Fail(NOT_FOUND, "unknown referral code " + referralCode)); return; }
            if (referrer == phone) { Answer(callback, "error", Fail(WRONG_CODE, "own referral code")); return; }
            if (invites.Any(i => i.invitee == phone)) { Answer(callback, "error", Fail(ALREADY_INVITED, "already invited")); return; }
            invites.Add((referrer, phone, DateTime.UtcNow));
            Answer(callback, "success", Ok("invite saved"));
        }

        public static void getInvitationCode(string phoneNumber, string deviceId, string invitationCode, string privateKey, AndroidJavaProxy callback)
        {
            Answer(callback, "error", PhoneOf(deviceId) == null ? NotSignedIn() : Fail(NOT_FOUND, "no invitation campaign"));
        }

        public static void getInvitationLink(string deviceId, string phoneNumber, string privateKey, AndroidJavaProxy callback)
        {
            Answer(callback, "error", PhoneOf(deviceId) == null ? NotSignedIn() : Fail(NOT_FOUND, "no invitation campaign"));
        }

        // No campaign runs: the campaign state and the reward list say it is finished.
        public static void getInAppCampaignState(string privateKey, AndroidJavaProxy callback)
        {
            Answer(callback, "campaignFinished", Ok("campaign finished"));
        }

        public static void getRewardList(string deviceId, string privateKey, AndroidJavaProxy callback)
        {
            if (PhoneOf(deviceId) == null) { Answer(callback, "error", new RewardList(false, NOT_AUTHENTICATED, "not authenticated")); return; }
            Answer(callback, "campaignFinished", new RewardList(true, OK, "campaign finished"));
        }

        public static void claimReward(string deviceId, string phoneNumber, string rewardCode, string privateKey, AndroidJavaProxy callback)
        {
            Answer(callback, "error", PhoneOf(deviceId) == null ? NotSignedIn() : Fail(NOT_FOUND, "no reward " + rewardCode));
        }

        // The leaderboards rank subscribers by the points of the invitations saved in a span: from a day to another
        // (yyyy-MM-dd, both included), or the last day, week or month.
        public static void getLeaderBoard(string deviceId, string phoneNumber, string size, string fromDate, string toDate, string privateKey, AndroidJavaProxy callback)
        {
            DateTime from, to;
            const DateTimeStyles utc = DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal;
            if (!DateTime.TryParseExact(fromDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, utc, out from) || !DateTime.TryParseExact(toDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, utc, out to))
            {
                Answer(callback, "error", new LeaderBoard(false, NOT_FOUND, "invalid date"));
                return;
            }
            Board(deviceId, size, from, to.AddDays(1), callback);
        }

        public static void getLeaderBoardByTime(string deviceId, string phoneNumber, string size, Vas3gTimeType timeType, string privateKey, AndroidJavaProxy callback)
        {
            var now = DateTime.UtcNow;
            Board(deviceId, size, now.AddDays(timeType == Vas3gTimeType.Month ? -30 : timeType == Vas3gTimeType.Week ? -7 : -1), now.AddSeconds(1), callback);
        }

        static List<(string phone, int score)> Scores(DateTime from, DateTime to)
        {
            return invites.Where(i => i.time >= from && i.time < to).GroupBy(i => i.referrer)
                .Select(g => (phone: g.Key, score: g.Count() * POINTS_PER_INVITE)).OrderByDescending(b => b.score).ThenBy(b => b.phone).ToList();
        }

        static int RankOf(List<(string phone, int score)> board, int score) { return 1 + board.Count(b => b.score > score); }

        static void Board(string deviceId, string size, DateTime from, DateTime to, AndroidJavaProxy callback)
        {
            var phone = PhoneOf(deviceId);
            int count;
            if (phone == null) { Answer(callback, "error", new LeaderBoard(false, NOT_AUTHENTICATED, "not authenticated")); return; }
            if (!int.TryParse(size, out count) || count < 1) { Answer(callback, "error", new LeaderBoard(false, NOT_FOUND, "invalid size")); return; }
            var board = Scores(from, to);
            var items = new ArrayList();
            foreach (var b in board.Take(count)) items.add(new LeaderboardItem(b.phone, RankOf(board, b.score), b.score));
            int myScore = board.Where(b => b.phone == phone).Sum(b => b.score);
            Answer(callback, "success", new LeaderBoard(true, OK, "leaderboard", myScore > 0 ? RankOf(board, myScore) : 0, myScore, items));
        }

        // Charging: nothing is ever charged.
        public static void sendOdCharging(object context, string phoneIdentifier, string deviceId, string price, string privateKey, AndroidJavaProxy callback)
        {
            Answer(callback, "error", Fail(NOT_CHARGED, "not charged"));
        }

        public static void confirmOdCharging(object context, string phoneIdentifier, string deviceId, string otp, string price, string privateKey, AndroidJavaProxy callback)
        {
            Answer(callback, "error", Fail(NOT_CHARGED, "not charged"));
        }
    }
}
