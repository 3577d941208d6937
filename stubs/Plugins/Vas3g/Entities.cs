// Stand-in for the operator service's Java reply objects (com.calranix.vas3gapi.entity), read by ResponseAdapter through the bridge.
using System.Collections.Generic;

namespace com.calranix.vas3gapi.entity
{
    public class Result
    {
        protected bool success;
        protected int code;
        protected string message;

        public Result(bool success, int code, string message) { this.success = success; this.code = code; this.message = message; }

        public bool isSuccess() { return success; }
        public int getCode() { return code; }
        public string getMessage() { return message; }
    }

    public class Vas3gService : Result
    {
        bool authenticated;
        string phoneNumber;

        public Vas3gService(bool success, int code, string message, bool authenticated, string phoneNumber) : base(success, code, message)
        {
            this.authenticated = authenticated;
            this.phoneNumber = phoneNumber;
        }

        public bool isAuthenticated() { return authenticated; }
        public string getPhoneNumber() { return phoneNumber; }
    }

    public class ApplicationForceUpdate : Result
    {
        int versionCode;
        bool force;
        string url, messageTitle, messageIconPath, messageImagePath, notificationMessage;

        public ApplicationForceUpdate(bool success, int code, string message, int versionCode, bool force, string url) : base(success, code, message)
        {
            this.versionCode = versionCode;
            this.force = force;
            this.url = url;
            messageTitle = messageIconPath = messageImagePath = notificationMessage = "";
        }

        public int getVersionCode() { return versionCode; }
        public string getMessageTitle() { return messageTitle; }
        public string getMessageIconPath() { return messageIconPath; }
        public string getMessageImagePath() { return messageImagePath; }
        public bool isForce() { return force; }
        public string getUrl() { return url; }
        public string getNotificationMessage() { return notificationMessage; }
    }

    public class ParticipantActivation : Result
    {
        string phoneNumber, deviceId, referrerCode;
        long activationCode;
        bool campaignActive;

        public ParticipantActivation(bool success, int code, string message, string phoneNumber, string deviceId) : base(success, code, message)
        {
            this.phoneNumber = phoneNumber;
            this.deviceId = deviceId;
            referrerCode = "";
        }

        public string getPhoneNumber() { return phoneNumber; }
        public long getActivationCode() { return activationCode; }
        public string getDeviceId() { return deviceId; }
        public string getReferrerCode() { return referrerCode; }
        public bool isCampaignActive() { return campaignActive; }
    }

    public class CheckInvite : Result
    {
        int inviteCount, remainedPoint, score;
        string rank = "";

        public CheckInvite(bool success, int code, string message) : base(success, code, message) { }

        public CheckInvite(bool success, int code, string message, int inviteCount, int score, int remainedPoint, string rank) : base(success, code, message)
        {
            this.inviteCount = inviteCount;
            this.score = score;
            this.remainedPoint = remainedPoint;
            this.rank = rank;
        }

        public int getInviteCount() { return inviteCount; }
        public int getRemainedPoint() { return remainedPoint; }
        public int getScore() { return score; }
        public string getRank() { return rank; }
    }

    public class RewardList : Result
    {
        ArrayList rewardDTOList = new ArrayList();

        public RewardList(bool success, int code, string message) : base(success, code, message) { }

        public ArrayList getRewardDTOList() { return rewardDTOList; }
    }

    public class LeaderBoard : Result
    {
        int myRank, myScore;
        ArrayList leaderboardItems = new ArrayList();

        public LeaderBoard(bool success, int code, string message) : base(success, code, message) { }

        public LeaderBoard(bool success, int code, string message, int myRank, int myScore, ArrayList items) : base(success, code, message)
        {
            this.myRank = myRank;
            this.myScore = myScore;
            leaderboardItems = items;
        }

        public int getMyRank() { return myRank; }
        public int getMyScore() { return myScore; }
        public ArrayList getLeaderboardItems() { return leaderboardItems; }
    }

    public class ReferrerCodeResponse : Result
    {
        string referrerCode;

        public ReferrerCodeResponse(bool success, int code, string message, string referrerCode) : base(success, code, message) { this.referrerCode = referrerCode; }

        public string getReferrerCode() { return referrerCode; }
    }

    public class LeaderboardItem
    {
        string phone;
        int rank, score;

        public LeaderboardItem(string phone, int rank, int score) { this.phone = phone; this.rank = rank; this.score = score; }

        public string getPhone() { return phone; }
        public int getRank() { return rank; }
        public int getScore() { return score; }
    }

    // The java.util.ArrayList the service hands back.
    public class ArrayList
    {
        readonly List<object> items = new List<object>();

        public int size() { return items.Count; }
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException in this stub, unlike
        /// java.util.ArrayList, which throws IndexOutOfBoundsException.
        /// </summary>
        public object get(int index) { return items[index]; }
        public void add(object item) { items.Add(item); }
    }

    // A failed call (the throwable an onFailure callback gets).
    public class Failure
    {
        readonly string message;

        public Failure(string message) { this.message = message; }

        /// <summary>
        /// A null message gives "java.io.IOException: " with a trailing colon here, while Java's
        /// Throwable.toString then gives only the class name.
        /// </summary>
        public string toString() { return "java.io.IOException: " + message; }
    }
}
