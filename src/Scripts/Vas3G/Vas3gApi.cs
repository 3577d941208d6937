/*
 * Bridges Unity C# to a Java service class on Android. Each public static method passes the
 * caller's MonoBehaviour and result delegates to its matching entry on the shared apiManager. It
 * then invokes the same-named static Java method on a new service object, adding a nested
 * JavaCallback instance as the last argument. Before calls reach Java, GetApiService runs Init
 * while setup is not done. Init reads Vas3g.conf from StreamingAssets and sends it, with the app's
 * version code and an event string, to the Java setConfig.
 */
using System;
using Scripts.Vas3G.Entity;
using UnityEngine;
using System.IO;

namespace Scripts.Vas3G
{
    /// <summary>
    /// Every member is static, so all callers share one apiManager, one event string and one setup
    /// flag.
    /// </summary>
    public class Vas3gApi
    {
        /// <summary>
        /// Result delegates that callers supply; the error forms take the same entity type as the
        /// success forms, so callers read codes and messages from that entity in both cases.
        /// </summary>
        public delegate void ResultCallback(Result result);

        public delegate void CheckInviteCallback(CheckInvite checkInvite);

        public delegate void RewardListCallback(RewardList rewardList);

        public delegate void ParticipantActivationCallback(ParticipantActivation participantActivation);

        /// <summary>
        /// The success form gets an authenticated flag next to the service entity; the error form
        /// gets only the entity.
        /// </summary>
        public delegate void Vas3gServiceCallback(bool isAuthenticated, Vas3gService vas3gService);

        public delegate void Vas3gServiceErrorCallback(Vas3gService vas3gService);

        /// <summary>
        /// The success form gets the referrer code string alongside the full response.
        /// </summary>
        public delegate void GetReferrerCodeCallback(string referrerCode, ReferrerCodeResponse referrerCodeResponse);

        public delegate void GetReferrerCodeErrorCallback(ReferrerCodeResponse referrerCodeResponse);

        public delegate void LeaderBoardCallback(LeaderBoard leaderBoard);

        /// <summary>
        /// The success form gets a needsForce flag next to the response; the error form gets only
        /// the response.
        /// </summary>
        public delegate void ForceUpdateCallback(bool needsForce, ApplicationForceUpdate response);

        public delegate void ForceUpdateErrorCallback(ApplicationForceUpdate response);

        /// <summary>
        /// Java class names are built from this prefix; servicePackageName is the class every
        /// static call is made on.
        /// </summary>
        private static readonly string basePackageName = "com.calranix.vas3gapi";
        private static readonly string servicePackageName = basePackageName + ".Vas3gAPIServices";
        private static readonly string callbackPackageName = basePackageName + ".callback";
        /// <summary>
        /// Set only by Init when it gets a non-null string, and forwarded as an argument to the
        /// Java confirmOTP; ConfirmOTP sends null until then.
        /// </summary>
        private static string _eventString;
        /// <summary>
        /// Stays true until Init receives a non-null event string; while true, every GetApiService
        /// call runs Init first, which rereads and resends the config.
        /// </summary>
        private static bool notSetup = true;
        private static ResultCallback _confirmOdChargingCallback;
        private static ResultCallback _confirmOdChargingErrorCallback;

        public static ApiManager apiManager = new ApiManager();

        /// <summary>
        /// Sends the installed versionCode from GetVersionCode with the device ID and key. Argument
        /// order and types must match the Java static method, because CallStatic resolves the
        /// method from them at run time and a mismatch fails only then.
        /// </summary>
        public static void NeedsForceUpdate(MonoBehaviour context, string deviceId, string privateKey,
            ForceUpdateCallback callback,
            ForceUpdateErrorCallback errorCallback)
        {
            apiManager.needsForceUpdate.Call(context, callback, errorCallback);
            GetApiService().CallStatic("needsForceUpdate", GetContext(), GetVersionCode(), deviceId, privateKey, new NeedsForceUpdate.JavaCallback());
        }

        /// <summary>
        /// Calls that pass GetContext() first and those that don't, such as GetMessage, GetBanner
        /// and CheckInvite, each line up with their own Java signature; adding or dropping the
        /// context changes which Java method is found.
        /// </summary>
        public static void Authenticate(MonoBehaviour context, string deviceId, string oneSignalId, string privateKey, Vas3gServiceCallback callback, Vas3gServiceErrorCallback errorCallback)
        {
            apiManager.authenticate.Call(context, callback, errorCallback);
            GetApiService().CallStatic("authenticate", GetContext(), deviceId, oneSignalId, privateKey, new Authenticate.JavaCallback());
        }

        public static void SignOut(MonoBehaviour context, string deviceId, string privateKey, Vas3gServiceCallback callback, Vas3gServiceErrorCallback errorCallback)
        {
            apiManager.signOut.Call(context, callback, errorCallback);
            GetApiService().CallStatic("signOut", GetContext(), deviceId, privateKey, new SignOut.JavaCallback());
        }

        public static void Activate(MonoBehaviour context, string code, string deviceId, string privateKey, ParticipantActivationCallback callback, ParticipantActivationCallback errorCallback)
        {
            apiManager.activate.Call(context, callback, errorCallback);
            GetApiService().CallStatic("activate", GetContext(), code, deviceId, privateKey, new Activate.JavaCallback());
        }

        public static void ActivateByPhone(MonoBehaviour context, string phoneNumber, string deviceId, string oneSignalId, string privateKey, ParticipantActivationCallback callback, ParticipantActivationCallback errorCallback)
        {
            apiManager.activateByPhone.Call(context, callback, errorCallback);
            GetApiService().CallStatic("activateByPhone", GetContext(), phoneNumber, deviceId, oneSignalId, privateKey, new ActivateByPhone.JavaCallback());
        }

        public static void GetMessage(MonoBehaviour context, string deviceId, string messageCode, string privateKey, ResultCallback callback, ResultCallback errorCallback)
        {
            apiManager.getMessage.Call(context, callback, errorCallback);
            GetApiService().CallStatic("getMessage", deviceId, messageCode, privateKey, new GetMessage.JavaCallback());
        }

        public static void GetBanner(MonoBehaviour context, string deviceId, string privateKey, ResultCallback callback, ResultCallback errorCallback)
        {
            apiManager.getBanner.Call(context, callback, errorCallback);
            GetApiService().CallStatic("getBanner", deviceId, privateKey, new GetBanner.JavaCallback());
        }

        public static void UnSubscribe(MonoBehaviour context, string deviceId, string phone, string privateKey, Vas3gServiceCallback callback, Vas3gServiceErrorCallback errorCallback)
        {
            apiManager.unSubscribe.Call(context, callback, errorCallback);
            GetApiService().CallStatic("unSubscribe", GetContext(), deviceId, phone, privateKey, new UnSubscribe.JavaCallback());
        }

        public static void CheckInvite(MonoBehaviour context, string deviceId, string phoneNumber, string privateKey, CheckInviteCallback callback, CheckInviteCallback errorCallback)
        {
            apiManager.checkInvite.Call(context, callback, errorCallback);
            GetApiService().CallStatic("checkInvite", deviceId, phoneNumber, privateKey, new CheckInvite.JavaCallback());
        }

        /// <summary>
        /// A third delegate for a finished campaign goes to apiManager between the success and
        /// error delegates; all three share the RewardList type.
        /// </summary>
        public static void GetRewardList(MonoBehaviour context, string deviceId, string privateKey, RewardListCallback callback, RewardListCallback campaignFinishedCallback, RewardListCallback errorCallback)
        {
            apiManager.getRewardList.Call(context, callback, campaignFinishedCallback,errorCallback);
            GetApiService().CallStatic("getRewardList", deviceId, privateKey, new GetRewardList.JavaCallback());
        }

        public static void ClaimReward(
            MonoBehaviour context, string deviceId, string phoneNumber, string rewardCode, string privateKey, ResultCallback callback, ResultCallback errorCallback)
        {
            apiManager.claimReward.Call(context, callback, errorCallback);
            GetApiService().CallStatic("claimReward", deviceId, phoneNumber, rewardCode, privateKey, new ClaimReward.JavaCallback());
        }

        public static void GetInvitationCode(
            MonoBehaviour context, string phoneNumber, string deviceId, string invitationCode, string privateKey,
            ResultCallback callback, ResultCallback errorCallback)
        {
            apiManager.getInvitationCode.Call(context, callback, errorCallback);
            GetApiService()
                .CallStatic("getInvitationCode", phoneNumber, deviceId, invitationCode, privateKey, new GetInvitationCode.JavaCallback());
        }

        public static void GetInvitationLink(
            MonoBehaviour context, string deviceId, string phoneNumber, string privateKey,
            ResultCallback callback, ResultCallback errorCallback)
        {
            // This is the only call here that checks the platform: off Android it returns at once
            // and calls no delegate, so the caller gets no reply at all.
            if (!IsAndroid()) return;

            apiManager.getInvitationLink.Call(context, callback, errorCallback);
            GetApiService()
                .CallStatic("getInvitationLink", deviceId, phoneNumber, privateKey, new GetInvitationLink.JavaCallback());
        }

        public static void GetOTPCode(MonoBehaviour context, string phoneIdentifier, string deviceId, string oneSignalId, string privateKey, ResultCallback callback, ResultCallback errorCallback)
        {
            apiManager.getOTPCode.Call(context, callback, errorCallback);
            GetApiService().CallStatic("getOTPCode", GetContext(), phoneIdentifier, deviceId, oneSignalId, privateKey, new GetOTPCode.JavaCallback());
        }

        /// <summary>
        /// _eventString is placed between the OTP and the key.
        /// </summary>
        public static void ConfirmOTP(MonoBehaviour context, string phoneIdentifier, string deviceId, string otp, string privateKey, ResultCallback callback, ResultCallback errorCallback)
        {
            apiManager.confirmOTP.Call(context, callback, errorCallback);
            var jObj = GetApiService();
            jObj.CallStatic("confirmOTP", GetContext(), phoneIdentifier, deviceId, otp, _eventString, privateKey, new ConfirmOTP.JavaCallback());
        }

        public static void GetPhone(MonoBehaviour context, string deviceId, string privateKey, ResultCallback callback, ResultCallback errorCallback)
        {
            apiManager.getPhone.Call(context, callback, errorCallback);
            GetApiService().CallStatic("getPhone", deviceId, privateKey, new GetPhone.JavaCallback());
        }

        public static void ActivateByHeader(MonoBehaviour context, string phoneNumber, string deviceId, string privateKey, Vas3gApi.ParticipantActivationCallback callback, Vas3gApi.ParticipantActivationCallback errorCallback)
        {
            apiManager.activateByHeader.Call(context, callback, errorCallback);
            GetApiService().CallStatic("activateByHeader", phoneNumber, deviceId, privateKey, new ActivateByHeader.JavaCallback());

        }

        /// <summary>
        /// Size and both dates go to Java as strings, without parsing or checks on this side.
        /// </summary>
        public static void GetLeaderBoard(MonoBehaviour context, string deviceId, string phoneNumber, string size, string fromDate, string toDate, string privateKey, Vas3gApi.LeaderBoardCallback callback, Vas3gApi.LeaderBoardCallback errorCallback)
        {
            apiManager.getLeaderBoard.Call(context, callback, errorCallback);
            GetApiService().CallStatic("getLeaderBoard", deviceId, phoneNumber, size, fromDate, toDate, privateKey, new GetLeaderBoard.JavaCallback());
        }

        public static void GetLeaderBoardByTime(MonoBehaviour context, string deviceId, string phoneNumber, string size, Vas3gTimeType vas3gTimeType, string privateKey, Vas3gApi.LeaderBoardCallback callback, Vas3gApi.LeaderBoardCallback errorCallback)
        {
            apiManager.getLeaderBoardByTime.Call(context, callback, errorCallback);
            GetApiService().CallStatic("getLeaderBoardByTime", deviceId, phoneNumber, size, makeVas3gTimeTypeJava(vas3gTimeType), privateKey, new GetLeaderBoardByTime.JavaCallback());
        }

        /// <summary>
        /// Maps the C# enum to the Java enum constant of the same name through a static field
        /// lookup. The result starts as Day, so any value not matched by the three cases is sent as
        /// Day.
        /// </summary>
        private static AndroidJavaObject makeVas3gTimeTypeJava(Vas3gTimeType vas3gTimeType)
        {
            AndroidJavaClass enumClass = new AndroidJavaClass("com.calranix.vas3gapi.util.Vas3gTimeType");
            AndroidJavaObject dayEnum = enumClass.GetStatic<AndroidJavaObject>("Day");

            switch (vas3gTimeType)
            {
                case Vas3gTimeType.Day:
                    dayEnum = enumClass.GetStatic<AndroidJavaObject>("Day");
                    break;
                case Vas3gTimeType.Week:
                    dayEnum = enumClass.GetStatic<AndroidJavaObject>("Week");
                    break;
                case Vas3gTimeType.Month:
                    dayEnum = enumClass.GetStatic<AndroidJavaObject>("Month");
                    break;
            }

            return dayEnum;
        }

        public static void SaveInvite(MonoBehaviour context, string deviceId, string referralCode, string privateKey, ResultCallback callback, ResultCallback errorCallback)
        {
            apiManager.saveInvite.Call(context, callback, errorCallback);
            GetApiService().CallStatic("saveInvite", deviceId, referralCode, privateKey, new SaveInvite.JavaCallback());
        }

        public static void SetUserName(MonoBehaviour context, string deviceId, string phoneNumber, string userName, string privateKey, ResultCallback callback, ResultCallback errorCallback)
        {
            apiManager.setUserName.Call(context, callback, errorCallback);
            GetApiService().CallStatic("setUserName", deviceId, phoneNumber, userName, privateKey, new SetUserName.JavaCallback());

        }

        public static void GetReferrerCode(MonoBehaviour context, string phoneNumber, string deviceId, string privateKey, GetReferrerCodeCallback callback, GetReferrerCodeErrorCallback errorCallback)
        {
            apiManager.getReferrerCode.Call(context, callback, errorCallback);
            GetApiService().CallStatic("getReferrerCode", phoneNumber, deviceId, privateKey, new GetReferrerCode.JavaCallback());
        }

        /// <summary>
        /// Four outcome delegates go to apiManager in the order open, invitation finished, campaign
        /// finished, error; the Java call itself takes only the key, with no device ID or context.
        /// </summary>
        public static void GetInAppCampaignState(
            MonoBehaviour context,
            string privateKey,
            ResultCallback campaignOpenCallback,
            ResultCallback invitationFinishedCallback,
            ResultCallback campaignFinishedCallback,
            ResultCallback errorCallback
        )
        {
            apiManager.getInAppCampaignState.Call(context, campaignOpenCallback, invitationFinishedCallback,campaignFinishedCallback,errorCallback);
            GetApiService().CallStatic("getInAppCampaignState", privateKey, new GetInAppCampaignState.JavaCallback());
        }

        public static void SendOdCharging(MonoBehaviour context, string phoneIdentifier, string deviceId, string price, string privateKey, ResultCallback callback, ResultCallback errorCallback)
        {
            apiManager.sendOdCharging.Call(context, callback, errorCallback);
            GetApiService().CallStatic("sendOdCharging", GetContext(), phoneIdentifier, deviceId, price, privateKey, new SendOdCharging.JavaCallback());

        }

        /// <summary>
        /// Same arguments as SendOdCharging, with the otp inserted before the price.
        /// </summary>
        public static void ConfirmOdCharging(MonoBehaviour context, string phoneIdentifier, string deviceId, string otp, string price, string privateKey, ResultCallback callback,
            ResultCallback errorCallback)
        {
            apiManager.confirmOdCharging.Call(context, callback, errorCallback);

            GetApiService().CallStatic("confirmOdCharging", GetContext(), phoneIdentifier, deviceId, otp, price, privateKey, new ConfirmOdCharging.JavaCallback());
        }

        /// <summary>
        /// Reads UnityPlayer.currentActivity, the Activity hosting the player, to act as the Java
        /// context. Any exception, for example when the Java class is not available off Android, is
        /// swallowed and null is returned instead.
        /// </summary>
        private static AndroidJavaObject GetContext()
        {
            try
            {
                AndroidJavaClass mUnityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject mUnityActivity = mUnityClass.GetStatic<AndroidJavaObject>("currentActivity");
                return mUnityActivity;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Runs Init first while notSetup is true, then builds a new Java service object on every
        /// call; callers use it only for CallStatic.
        /// </summary>
        private static AndroidJavaObject GetApiService()
        {
            if (notSetup)
            {
                Init();
            }

            return new AndroidJavaObject(servicePackageName);
        }

        public static bool IsAndroid()
        {
            return UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android;
        }

        /// <summary>
        /// The parameterless form used by GetApiService passes null, so it neither clears notSetup
        /// nor sets _eventString.
        /// </summary>
        private static void Init()
        {
            Init(null);
        }

        /// <summary>
        /// A non-null eventString marks setup as done and is kept for ConfirmOTP; notSetup is
        /// cleared before the closing GetApiService call so that call does not enter Init again.
        /// </summary>
        public static void Init(string eventString)
        {
            if (eventString != null)
            {
                notSetup = false;
                _eventString = eventString;
            }

            var configJson = string.Empty;
            var path = System.IO.Path.Combine(Application.streamingAssetsPath, "Vas3g.conf");

            // On Android, streamingAssetsPath is a URL into the APK (it contains "://"), which
            // File cannot open, so the file is fetched through WWW; elsewhere it is a plain folder
            // path and is read directly.
            if (path.Contains("://"))
            {
                WWW w = new WWW(path);
                // Waits in place until the download completes, so Init continues only once the
                // text or an error is available.
                while (!w.isDone)
                {
                }

                // On a download error configJson stays empty, and that empty string is still sent
                // to setConfig.
                if (string.IsNullOrEmpty(w.error))
                {
                    configJson = w.text;
                }
            }
            else
            {
                configJson = File.ReadAllText(path);
            }
            // Sends the raw config text, the build's version code and the event string (null from
            // the parameterless form) to the Java setConfig.
            GetApiService().CallStatic("setConfig", GetContext(), configJson,GetVersionCode(), eventString);
        }

        /// <summary>
        /// Reads versionCode from PackageManager.getPackageInfo for this app's own package name;
        /// flag 0 requests no extra package details. This depends on GetContext returning the
        /// activity.
        /// </summary>
        public static int GetVersionCode()
        {
            AndroidJavaObject c = GetContext();
            return c.Call<AndroidJavaObject>("getPackageManager")
                .Call<AndroidJavaObject>("getPackageInfo", c.Call<string>("getPackageName"), 0)
                .Get<int>("versionCode");
        }
    }
}
