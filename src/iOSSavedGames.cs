/*
 * Static cloud-save hooks. LoadCloudData stores the given conflict handler in a static field,
 * replacing any earlier one.
 */
using System;

public class iOSSavedGames{
	private const string SAVE_NAME = "ShadowRacer-1";
	private static bool canSaveGame;
	private static Action<bool, string> ConflictHandler = null;
	
	
	public static void LoadCloudData( Action<bool,string> ConflictHandler)
	{
		iOSSavedGames.ConflictHandler = ConflictHandler;
	}

	public static void SaveGame(byte[] SaveData)
	{
	}
}
