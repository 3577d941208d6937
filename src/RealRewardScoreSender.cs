/*
 * Records reward events and reports them to the server. AddRecord appends a tournament, diamond or
 * ad entry to the saved history, marks its index as pending, gives the score locally and stamps
 * the entry with an increasing id. On Start, Process sends one request for each pending entry. A
 * request whose reply confirms success removes its index from the saved pending list, and failed
 * ones stay pending for the next Start. The static counters are shared by every instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RealRewardScoreSender : MonoBehaviour, IEzSaver
{
	/// <summary>
	/// Number of requests still waiting for a reply. Process does nothing while it is above zero,
	/// so pending entries are not sent twice at once.
	/// </summary>
	private static int reqInProgress;

	/// <summary>
	/// Guards the one-time creation of diamondSender across all instances.
	/// </summary>
	private static bool regCallbacks;

	private static DiamondSender diamondSender;

	private void Start()
	{
		if (!regCallbacks)
		{
			regCallbacks = true;
			diamondSender = new DiamondSender();
		}
		Process();
	}

	public static void AddRecord(ReawardTournamentHistory.itemType type, ReawardTournamentHistory.TournamentDetail tournamentDetail, ReawardTournamentHistory.DiamondDetail diamond = null, ReawardTournamentHistory.AdDetail ad = null)
	{
		ReawardTournamentHistory reawardTournamentHistory = EzSaverExtension.ReadFromFile<ReawardTournamentHistory>(null, "ReawardTournamentHistory");
		if (type == ReawardTournamentHistory.itemType.tournament)
		{
			reawardTournamentHistory.history.Add(new ReawardTournamentHistory.item
			{
				type = ReawardTournamentHistory.itemType.tournament,
				tournamentDetail = tournamentDetail
			});
			int item = reawardTournamentHistory.history.Count - 1;
			reawardTournamentHistory.pendingIndexes.Add(item);
			ItemMaster.GiveRealRewardScore((int)tournamentDetail.score);
		}
		else if (type == ReawardTournamentHistory.itemType.diamond)
		{
			reawardTournamentHistory.history.Add(new ReawardTournamentHistory.item
			{
				type = ReawardTournamentHistory.itemType.diamond,
				diamondDetail = diamond
			});
			int item2 = reawardTournamentHistory.history.Count - 1;
			reawardTournamentHistory.pendingIndexes.Add(item2);
			// Integer division keeps whole hundreds only. For example, a count of 250 gives 250 /
			// 100 = 2, then 2 * 10 = 20 points, and 99 gives 0.
			ItemMaster.GiveRealRewardScore((int)diamond.count / 100 * 10);
		}
		else if (type == ReawardTournamentHistory.itemType.ads)
		{
			reawardTournamentHistory.history.Add(new ReawardTournamentHistory.item
			{
				type = ReawardTournamentHistory.itemType.ads,
				adDetail = ad
			});
			int item3 = reawardTournamentHistory.history.Count - 1;
			reawardTournamentHistory.pendingIndexes.Add(item3);
			ItemMaster.GiveRealRewardScore(2);
		}
		reawardTournamentHistory.counter++;
		// The new id goes to the last history entry, which for the three handled types is the one
		// just added. AddRecord only appends, so stored pending indexes keep pointing at their
		// entries.
		reawardTournamentHistory.history[reawardTournamentHistory.history.Count - 1].id = reawardTournamentHistory.counter;
		EzSaverExtension.WriteToFile(null, reawardTournamentHistory, "ReawardTournamentHistory", false);
	}

	private void Process()
	{
		if (reqInProgress <= 0)
		{
			ReawardTournamentHistory reawardTournamentHistory = this.ReadFromFile<ReawardTournamentHistory>("ReawardTournamentHistory");
			if (reawardTournamentHistory.pendingIndexes.Count > 0)
			{
				foreach (int pendingIndex in reawardTournamentHistory.pendingIndexes)
				{
					switch (reawardTournamentHistory.history[pendingIndex].type)
					{
					case ReawardTournamentHistory.itemType.diamond:
						// The score is worked out again with the same formulas as AddRecord, so
						// the server gets the value that was given locally.
						SendReq(pendingIndex, ReawardTournamentHistory.itemType.diamond, (int)reawardTournamentHistory.history[pendingIndex].diamondDetail.count / 100 * 10, reawardTournamentHistory.history[pendingIndex].id);
						break;
					case ReawardTournamentHistory.itemType.ads:
						SendReq(pendingIndex, ReawardTournamentHistory.itemType.ads, 2, reawardTournamentHistory.history[pendingIndex].id);
						break;
					case ReawardTournamentHistory.itemType.tournament:
						SendReq(pendingIndex, ReawardTournamentHistory.itemType.tournament, (int)reawardTournamentHistory.history[pendingIndex].tournamentDetail.score, reawardTournamentHistory.history[pendingIndex].id);
						break;
					// Login entries send nothing, so an index of this type stays pending.
					case ReawardTournamentHistory.itemType.login:
						break;
					}
				}
			}
		}
	}

	private static void SendReq(int index, ReawardTournamentHistory.itemType type, int score, int id)
	{
		reqInProgress++;
		HttpWebRequestSender.Instance.SendPostRequest("Tournamentscores/submitTournamentScore", $"type={type.ToString()}&score={score}&recordID={id}", delegate (HttpPostResponseData respoce)
		{
			// Success needs status 200 and a body containing {"ok":1}. The history is read from
			// file again before the index is removed, so changes written since Process read it are
			// kept.
			if ((int)respoce.StatusCode == 200 && respoce.Response.Contains("{\"ok\":1}"))
			{
				ReawardTournamentHistory reawardTournamentHistory = EzSaverExtension.ReadFromFile<ReawardTournamentHistory>(null, "ReawardTournamentHistory");
				reawardTournamentHistory.pendingIndexes.Remove(index);
				EzSaverExtension.WriteToFile(null, reawardTournamentHistory, "ReawardTournamentHistory", false);
			}
			// The counter drops on every reply, success or not, so a later Process can retry.
			reqInProgress--;
		}, true, true, HttpWebRequestSender.DefaultTimeOut);
	}
}
