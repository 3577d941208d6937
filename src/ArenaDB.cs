/*
 * Holds the arena list, each with a trophy threshold, minimum car class, setting, rewards and
 * traffic options, and answers lookups on it. The first ArenaDB to wake becomes the static
 * Instance. Earlier and next arenas are found by array position, so the array order sets the
 * progression.
 */
using System;
using System.Linq;
using UnityEngine;

public class ArenaDB : MonoBehaviour
{
	public enum LocationType
	{
		Forest,
		Beach,
		Dirt,
		City
	}

	public enum DayState
	{
		Day,
		Night
	}

	[Serializable]
	public class Data
	{
		public const int durationInSeconds = 180;

		public safeInt MinTrophy;

		public CarData.Class minimumCarClass = CarData.Class.C;

		public LocationType location;

		public DayState day;

		public safeInt WinnerXp = 100;

		public safeInt WinnerCoin = 1000;

		public safeInt WinnerTrophy = 30;

		public bool twoway;

		public int trafficDensity = 10;
	}

	public static ArenaDB Instance;

	public Data[] arenas;

	private void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	public Data GetArenaForTrophy(int trophy)
	{
		// Picks the arena with the highest MinTrophy not above trophy. For example, 250 trophies
		// with thresholds 0, 200 and 400 gives the 200 arena. First throws when no arena
		// qualifies.
		IOrderedEnumerable<Data> source = from p in arenas
		where (int)p.MinTrophy <= trophy
		orderby (int)p.MinTrophy descending
		select p;
		return source.First();
	}

	public int GetArenaIndex(Data data)
	{
		return Array.FindIndex(arenas, (Data p) => p == data);
	}

	public Data GetEarilerArena(Data data)
	{
		int num = Array.FindIndex(arenas, (Data p) => p == data);
		// The first arena, or a Data not in the array (index -1), gets null.
		if (num > 0)
		{
			return arenas[num - 1];
		}
		return null;
	}

	public Data GetNextArena(Data data)
	{
		int num = Array.FindIndex(arenas, (Data p) => p == data);
		// The last arena gets null. A Data not in the array gives index -1 and so returns
		// arenas[0].
		if (num < arenas.Length - 1)
		{
			return arenas[num + 1];
		}
		return null;
	}
}
