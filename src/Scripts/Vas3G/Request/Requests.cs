// The request wrappers under the names their files' aliases give them: each is the wrapper class it names (Activate, Authenticate...).
namespace Scripts.Vas3G.Request
{
	/// <summary>
	/// These are subclasses, not aliases. An object made as ActivateRequest is also an Activate,
	/// but an Activate created elsewhere cannot be cast to ActivateRequest, and each class adds no
	/// member to its base.
	/// </summary>
	public class ActivateRequest : global::Activate {}
	public class ActivateByHeaderRequest : global::ActivateByHeader {}
	public class ActivateByPhoneRequest : global::ActivateByPhone {}
	public class AuthenticateRequest : global::Authenticate {}
	public class CheckInviteRequest : global::CheckInvite {}
	public class ClaimRewardRequest : global::ClaimReward {}
	public class ConfirmOTPRequest : global::ConfirmOTP {}
	public class ConfirmOdChargingRequest : global::ConfirmOdCharging {}
	public class GetBannerRequest : global::GetBanner {}
	public class GetInAppCampaignStateRequest : global::GetInAppCampaignState {}
	public class GetInvitationCodeRequest : global::GetInvitationCode {}
	public class GetInvitationLinkRequest : global::GetInvitationLink {}
	public class GetLeaderBoardRequest : global::GetLeaderBoard {}
	public class GetLeaderBoardByTimeRequest : global::GetLeaderBoardByTime {}
	public class GetMessageRequest : global::GetMessage {}
	public class GetOTPCodeRequest : global::GetOTPCode {}
	public class GetPhoneRequest : global::GetPhone {}
	public class GetReferrerCodeRequest : global::GetReferrerCode {}
	public class GetRewardListRequest : global::GetRewardList {}
	public class NeedsForceUpdateRequest : global::NeedsForceUpdate {}
	public class SaveInviteRequest : global::SaveInvite {}
	public class SendOdChargingRequest : global::SendOdCharging {}
	public class SetUserNameRequest : global::SetUserName {}
	/// <summary>
	/// Each class has only the implicit parameterless constructor, which calls its base's
	/// parameterless constructor, so every wrapped class must keep one accessible and must not be
	/// sealed.
	/// </summary>
	public class UnSubscribeRequest : global::UnSubscribe {}
}
