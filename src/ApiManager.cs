/*
 * Holds the Java package names that every JavaCallback proxy builds its interface name from. It
 * also holds one public instance of each request wrapper, so callers can reach them all through a
 * single object. The package names are static strings computed once from basePackageName. The
 * wrapper fields are per-instance, but wrappers such as Activate keep their pending-request state
 * in static fields.
 */
using UnityEngine;

using NeedsForceUpdateRequest = Scripts.Vas3G.Request.NeedsForceUpdateRequest;
using AuthenticateRequest = Scripts.Vas3G.Request.AuthenticateRequest;
using ActivateRequest = Scripts.Vas3G.Request.ActivateRequest;
using ActivateByPhoneRequest = Scripts.Vas3G.Request.ActivateByPhoneRequest;
using GetMessageRequest = Scripts.Vas3G.Request.GetMessageRequest;
using UnSubscribeRequest = Scripts.Vas3G.Request.UnSubscribeRequest;
using GetRewardListRequest = Scripts.Vas3G.Request.GetRewardListRequest;
using ClaimRewardRequest = Scripts.Vas3G.Request.ClaimRewardRequest;
using GetInvitationCodeRequest = Scripts.Vas3G.Request.GetInvitationCodeRequest;
using GetInvitationLinkRequest = Scripts.Vas3G.Request.GetInvitationLinkRequest;
using GetOTPCodeRequest = Scripts.Vas3G.Request.GetOTPCodeRequest;
using ConfirmOTPRequest = Scripts.Vas3G.Request.ConfirmOTPRequest;
using GetPhoneRequest = Scripts.Vas3G.Request.GetPhoneRequest;
using CheckInviteRequest = Scripts.Vas3G.Request.CheckInviteRequest;
using ActivateByHeaderRequest = Scripts.Vas3G.Request.ActivateByHeaderRequest;
using GetLeaderBoardRequest = Scripts.Vas3G.Request.GetLeaderBoardRequest;
using GetLeaderBoardByTimeRequest = Scripts.Vas3G.Request.GetLeaderBoardByTimeRequest;
using SaveInviteRequest = Scripts.Vas3G.Request.SaveInviteRequest;
using SetUserNameRequest = Scripts.Vas3G.Request.SetUserNameRequest;
using GetReferrerCodeRequest = Scripts.Vas3G.Request.GetReferrerCodeRequest;
using SendOdChargingRequest = Scripts.Vas3G.Request.SendOdChargingRequest;
using ConfirmOdChargingRequest = Scripts.Vas3G.Request.ConfirmOdChargingRequest;

public class ApiManager
{
    /// <summary>
    /// Changing this at run time does not alter callbackPackageName or servicePackageName, which
    /// are built from it once when the class is initialized.
    /// </summary>
    public static string basePackageName = "com.calranix.vas3gapi";
    /// <summary>
    /// Static initializers run in text order, so this line must stay below basePackageName; above
    /// it, basePackageName would still be null and the result would be just ".callback". Proxies
    /// append an interface name to it, as in callbackPackageName + ".ResultCallback".
    /// </summary>
    public static string callbackPackageName = basePackageName + ".callback";
    public static string servicePackageName = basePackageName + ".Vas3gAPIServices";

    /// <summary>
    /// Each new ApiManager creates a fresh wrapper per field. For classes such as Activate these
    /// wrappers still share one static wait state, so two managers cannot run the same request kind
    /// independently.
    /// </summary>
    public NeedsForceUpdate needsForceUpdate = new NeedsForceUpdate();
    public Authenticate authenticate = new Authenticate();
    public SignOut signOut = new SignOut();

    public Activate activate = new Activate();
    public ActivateByPhone activateByPhone = new ActivateByPhone();
    public GetMessage getMessage = new GetMessage();
    public GetBanner getBanner = new GetBanner();

    public UnSubscribe unSubscribe = new UnSubscribe();

    public CheckInvite checkInvite = new CheckInvite();

    public GetRewardList getRewardList = new GetRewardList();
    public ClaimReward claimReward = new ClaimReward();

    public GetInvitationCode getInvitationCode = new GetInvitationCode();
    public GetInvitationLink getInvitationLink = new GetInvitationLink();

    public GetOTPCode getOTPCode = new GetOTPCode();
    public ConfirmOTP confirmOTP = new ConfirmOTP();

    public GetPhone getPhone = new GetPhone();
    
    public ActivateByHeader activateByHeader = new ActivateByHeader();
    public GetLeaderBoard getLeaderBoard = new GetLeaderBoard();
    public GetLeaderBoardByTime getLeaderBoardByTime = new GetLeaderBoardByTime();
    public SaveInvite saveInvite = new SaveInvite();
    public SetUserName setUserName = new SetUserName();
    public GetReferrerCode getReferrerCode = new GetReferrerCode();

    public GetInAppCampaignState getInAppCampaignState = new GetInAppCampaignState();
    public SendOdCharging sendOdCharging = new SendOdCharging();
    public ConfirmOdCharging confirmOdCharging = new ConfirmOdCharging();
}
