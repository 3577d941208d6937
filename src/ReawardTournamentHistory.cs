/*
 * Holds a reward history: each item carries a type, an id and detail fields for tournament,
 * diamond or ad rewards, alongside a counter and a list of pending indexes.
 */
using System.Collections.Generic;

public class ReawardTournamentHistory {
	public enum itemType{
		login,
		diamond,
		ads,
		tournament,
	}

	
	public class TournamentDetail{
		public safeFloat multiplayer;
		public safeInt wins;
		public safeInt losse;
		public safeInt score;
	}

	public class DiamondDetail{
		public safeInt count;
	}
	public class AdDetail{
		public string data;

	}

	public class item{
		public itemType type;
		public int id;
		public TournamentDetail tournamentDetail;
		public DiamondDetail diamondDetail;
		public AdDetail adDetail;
	}

	public int counter;

	public List<item> history = new List<item>();
	public List<int> pendingIndexes = new List<int>();
}
