/*
 * Converts Java response objects into the C# entity classes by calling their getters through JNI.
 * Each converter makes a new entity, reads the common isSuccess, getCode and getMessage values and
 * then its own fields, all inside a try block. Any exception, such as from a null Java object or a
 * getter whose return type does not match the Call type, is caught and its text stored in Error,
 * so converters do not throw. Fields read before the failure keep their values and the rest stay
 * at their defaults.
 */
using UnityEngine;
using Scripts.Vas3G;
using Scripts.Vas3G.Entity;
using System.Collections.Generic;

public class ResponseAdapter 
{
	/// <summary>
	/// Only this converter checks the platform: off Android it returns a default-valued object with
	/// Error unset, without touching the Java object.
	/// </summary>
	public static ApplicationForceUpdate ConvertApplicationForceUpdate(AndroidJavaObject applicationForceUpdateJava)
	{
		ApplicationForceUpdate applicationForceUpdate = new ApplicationForceUpdate();

		if(!Vas3gApi.IsAndroid()) return applicationForceUpdate;

		try
		{
			applicationForceUpdate.Success = applicationForceUpdateJava.Call<bool>("isSuccess");
			applicationForceUpdate.Code = applicationForceUpdateJava.Call<int>("getCode");
			applicationForceUpdate.Message = applicationForceUpdateJava.Call<string>("getMessage");

			applicationForceUpdate.VersionCode = applicationForceUpdateJava.Call<int>("getVersionCode");
			applicationForceUpdate.MessageTitle = applicationForceUpdateJava.Call<string>("getMessageTitle");
			applicationForceUpdate.MessageIconPath = applicationForceUpdateJava.Call<string>("getMessageIconPath");
			applicationForceUpdate.MessageImagePath = applicationForceUpdateJava.Call<string>("getMessageImagePath");
			applicationForceUpdate.Force = applicationForceUpdateJava.Call<bool>("isForce");
			applicationForceUpdate.Url = applicationForceUpdateJava.Call<string>("getUrl");
			applicationForceUpdate.NotificationMessage = applicationForceUpdateJava.Call<string>("getNotificationMessage");
		}
		catch(System.Exception e) { applicationForceUpdate.Error = "Failure: error<" + e + ">"; }

		return applicationForceUpdate;
	}

	/// <summary>
	/// Reads the authentication flag and phone number that SignOut and UnSubscribe hand to their
	/// callbacks.
	/// </summary>
	public static Vas3gService ConvertVas3gService(AndroidJavaObject vas3gServiceJava)
	{
		Vas3gService vas3gService = new Vas3gService();

		try
		{
			vas3gService.Success = vas3gServiceJava.Call<bool>("isSuccess");
			vas3gService.Code = vas3gServiceJava.Call<int>("getCode");
			vas3gService.Message = vas3gServiceJava.Call<string>("getMessage");

			vas3gService.Authenticated = vas3gServiceJava.Call<bool>("isAuthenticated");
			vas3gService.PhoneNumber = vas3gServiceJava.Call<string>("getPhoneNumber");
		}
		catch(System.Exception e) { vas3gService.Error = "Failure: error<" + e + ">"; }

		return vas3gService;
	}

	/// <summary>
	/// Reads only the three common fields; SaveInvite, SendOdCharging and SetUserName use it for
	/// both outcomes.
	/// </summary>
	public static Result ConvertResult(AndroidJavaObject resultJava)
	{
		Result result = new Result();
		try
		{
			result.Success = resultJava.Call<bool>("isSuccess");
			result.Code = resultJava.Call<int>("getCode");
			result.Message = resultJava.Call<string>("getMessage");
		}
		catch(System.Exception e) { result.Error = "Failure: error<" + e + ">"; }

		return result;
	}

	public static ParticipantActivation ConvertParticipantActivation(AndroidJavaObject participantActivationJava)
	{
		ParticipantActivation participantActivation = new ParticipantActivation();
		try
		{
			participantActivation.Success =  participantActivationJava.Call<bool>("isSuccess");
			participantActivation.Code = participantActivationJava.Call<int>("getCode");
			participantActivation.Message = participantActivationJava.Call<string>("getMessage");

			participantActivation.PhoneNumber = participantActivationJava.Call<string>("getPhoneNumber");
			// Read as long, so the Java getter must return a long; a mismatched generic type
			// throws and lands in the catch.
			participantActivation.ActivationCode = participantActivationJava.Call<long>("getActivationCode");
			participantActivation.DeviceId = participantActivationJava.Call<string>("getDeviceId");
			participantActivation.ReferrerCode = participantActivationJava.Call<string>("getReferrerCode");
			participantActivation.CampaignActive = participantActivationJava.Call<bool>("isCampaignActive");
		}
		catch(System.Exception e) { participantActivation.Error = "Failure: error<" + e + ">"; }

		return participantActivation;
	}

	/// <summary>
	/// Rank is read as a string while InviteCount, RemainedPoint and Score are ints; each Call type
	/// must match its Java getter.
	/// </summary>
	public static CheckInvite ConvertCheckInvite(AndroidJavaObject checkInviteJava)
	{

		CheckInvite checkInvite = new CheckInvite();

		try
		{
			checkInvite.Success = checkInviteJava.Call<bool>("isSuccess");
			checkInvite.Code = checkInviteJava.Call<int>("getCode");
			checkInvite.Message = checkInviteJava.Call<string>("getMessage");

			checkInvite.InviteCount = checkInviteJava.Call<int>("getInviteCount");
			checkInvite.RemainedPoint = checkInviteJava.Call<int>("getRemainedPoint");
			checkInvite.Score = checkInviteJava.Call<int>("getScore");
			checkInvite.Rank = checkInviteJava.Call<string>("getRank");
		}
		catch(System.Exception e) { checkInvite.Error = "Failure: error<" + e + ">"; }

		return checkInvite;
	}
	public static RewardList ConvertRewardList(AndroidJavaObject rewardListJava)
	{
		RewardList rewardList = new RewardList();
		// Created before the try so the loop can fill it, but attached to rewardList only after
		// every item converts; an exception midway leaves RewardDTOList unset.
		List<Reward> rewardDTOList = new List<Reward>();

		try
		{
			rewardList.Success = rewardListJava.Call<bool>("isSuccess");
			rewardList.Code = rewardListJava.Call<int>("getCode");
			rewardList.Message = rewardListJava.Call<string>("getMessage");

			AndroidJavaObject rewardDTOListJavaObjArr = rewardListJava.Call<AndroidJavaObject>("getRewardDTOList");
			// A null Java list leaves an empty list attached rather than null.
			if (rewardDTOListJavaObjArr != null)
			{
				// The Java list is walked with size() and get(i): a size of 3 reads items 0, 1 and
				// 2, each copied into a new Reward.
				int rewardListSize = rewardDTOListJavaObjArr.Call<int> ("size");
				for (int i = 0; i < rewardListSize; i++)
				{
					AndroidJavaObject rewardJavaObj = rewardDTOListJavaObjArr.Call<AndroidJavaObject> ("get", i);
					Reward reward = new Reward ();
					reward.Code = rewardJavaObj.Call<string>("getCode");
					reward.Text = rewardJavaObj.Call<string>("getText");
					reward.Point = rewardJavaObj.Call<int>("getPoint");
					rewardDTOList.Add(reward);
				}
			}
			rewardList.RewardDTOList = rewardDTOList;
		}
		catch(System.Exception e) { rewardList.Error = "Failure: error<" + e + ">"; }

		return rewardList;
	}

	public static LeaderBoard ConvertLeaderBoard(AndroidJavaObject leaderBoardJava)
	{
		LeaderBoard leaderBoard = new LeaderBoard();

		try
		{
			leaderBoard.Success = leaderBoardJava.Call<bool>("isSuccess");
			leaderBoard.Code = leaderBoardJava.Call<int>("getCode");
			leaderBoard.Message = leaderBoardJava.Call<string>("getMessage");

			// Own rank and score are read before the item list, so they keep their values if
			// reading an item fails.
			leaderBoard.MyRank = leaderBoardJava.Call<int>("getMyRank");
			leaderBoard.MyScore = leaderBoardJava.Call<int>("getMyScore");

			// Unlike ConvertRewardList, the list is created inside the try, but the outcome is the
			// same: a null Java list gives an empty list and an exception leaves LeaderboardItems
			// unset.
			List<LeaderBoardItem> leaderBoardItemList = new List<LeaderBoardItem>();
			AndroidJavaObject leaderBoardItemJavaObjArr = leaderBoardJava.Call<AndroidJavaObject>("getLeaderboardItems");
			if (leaderBoardItemJavaObjArr != null)
			{
				int leaderBoardItemListSize = leaderBoardItemJavaObjArr.Call<int> ("size");
				for (int i = 0; i < leaderBoardItemListSize; i++)
				{
					AndroidJavaObject leaderBoardItemJavaObj = leaderBoardItemJavaObjArr.Call<AndroidJavaObject> ("get", i);
					LeaderBoardItem leaderBoardItem = new LeaderBoardItem ();
					leaderBoardItem.Phone = leaderBoardItemJavaObj.Call<string>("getPhone");
					leaderBoardItem.Rank = leaderBoardItemJavaObj.Call<int>("getRank");
					leaderBoardItem.Score = leaderBoardItemJavaObj.Call<int>("getScore");
					leaderBoardItemList.Add(leaderBoardItem);
				}
			}
			leaderBoard.LeaderboardItems = leaderBoardItemList;
		}
		catch(System.Exception e) { leaderBoard.Error = "Failure: error<" + e + ">"; }

		return leaderBoard;
	}

	/// <summary>
	/// Used for both outcomes of GetReferrerCode; the success path also passes the referrer code
	/// separately.
	/// </summary>
	public static ReferrerCodeResponse ConvertGetReferrerCode(AndroidJavaObject getReferrerCodeJava)
	{
		ReferrerCodeResponse referrerCodeResponse = new ReferrerCodeResponse();

		try
		{
			referrerCodeResponse.Success = getReferrerCodeJava.Call<bool>("isSuccess");
			referrerCodeResponse.Code = getReferrerCodeJava.Call<int>("getCode");
			referrerCodeResponse.Message = getReferrerCodeJava.Call<string>("getMessage");

			referrerCodeResponse.ReferrerCode = getReferrerCodeJava.Call<string>("getReferrerCode");
		}
		catch(System.Exception e) { referrerCodeResponse.Error = "Failure: error<" + e + ">"; }

		return referrerCodeResponse;
	}
}
