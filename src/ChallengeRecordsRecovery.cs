/*
 * Keeps the best not-yet-submitted score for each challenge match id in a dictionary persisted
 * under ChallengesRecovery. The store is created lazily through Instance and reloaded by
 * UpdateData, and each add or delete rewrites the file.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChallengeRecordsRecovery : DataBasedSingleton, IEzSaver
{
	public class Data
	{
		public Dictionary<long, float> UnSubmittedRecords = new Dictionary<long, float>();
	}

	private static ChallengeRecordsRecovery instance;
	
	Data data;
	
	/// <summary>
	/// Private so the only instance comes from Instance, which loads the stored data on first
	/// access.
	/// </summary>
	private ChallengeRecordsRecovery()
	{
		ReadFromFile();
	}

	public static ChallengeRecordsRecovery Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new ChallengeRecordsRecovery();
			}
			return instance;
		}
	}

	public void AddRecord(long matchId, float score)
	{
		if (!data.UnSubmittedRecords.ContainsKey(matchId))
		{
			data.UnSubmittedRecords.Add(matchId, score);
			SaveToFile();
		}
		else
		{
			// A repeated match id keeps the higher score; 120 followed by 90 stays 120.
			data.UnSubmittedRecords[matchId] = Mathf.Max(score, data.UnSubmittedRecords[matchId]);
			SaveToFile();
		}
	}

	public override void UpdateData()
	{
		ReadFromFile();
	}
	
	public bool IsEmpty()
	{
		return data.UnSubmittedRecords.Count == 0;
	}
	
	public float GetUnsubmittedRecord(long matchId)
	{
		if (data.UnSubmittedRecords.ContainsKey(matchId))
		{
			return data.UnSubmittedRecords[matchId]; 
		}
		// -1 means no stored record for this match.
		return -1;
	}

	public void DeleteRecord(long matchId)
	{
		if (data.UnSubmittedRecords.ContainsKey(matchId))
		{
			data.UnSubmittedRecords.Remove(matchId);
			SaveToFile();
		}
	}

	private void ReadFromFile()
	{
		data = this.ReadFromFile<Data>("ChallengesRecovery");
	}

	private void SaveToFile()
	{
		this.WriteToFile(data, "ChallengesRecovery", false);
	}
}
