using System;
using Newtonsoft.Json;

/// <summary>
/// Saved career stock of one side (police or wanted): item counts, bought slots and the crew
/// characters with their energy. The money spent in the career garage is the player's cash.
/// </summary>
[Serializable]
public abstract class BaseCareerItemsData
{
	public bool ExtraSlot;

	public bool ExtraPeople;

	/// <summary>
	/// One entry per CharacterPlace, in enum order.
	/// </summary>
	public CharacterData[] Characters = new CharacterData[0];

	[JsonIgnore]
	public int Money
	{
		get { return UserResource.Instance.CashCount; }
		set { UserResource.Instance.CashCount = value; }
	}

	public abstract safeInt this[ItemUI.Type type] { get; set; }

	public CharacterData GetCharacterData(CharacterPlace place)
	{
		int count = Enum.GetValues(typeof(CharacterPlace)).Length;
		// Older saves may hold fewer entries; missing ones start as not bought with full energy.
		if (Characters == null || Characters.Length < count)
		{
			CharacterData[] all = new CharacterData[count];
			for (int i = 0; i < count; i++)
			{
				all[i] = (Characters != null && i < Characters.Length && Characters[i] != null) ? Characters[i] : new CharacterData();
			}
			Characters = all;
		}
		return Characters[(int)place];
	}

	/// <summary>
	/// A crew character: bought once, then each race costs one energy point. Below MaxEnergy one
	/// point comes back every FillMinutes; above it (from gifts) no refill runs.
	/// </summary>
	[Serializable]
	public class CharacterData
	{
		const double FillMinutes = 60;

		public bool bought;

		public int MaxEnergy = 3;

		public int StoredEnergy = 3;

		/// <summary>
		/// Start of the running refill period; only meaningful while energy is below MaxEnergy.
		/// </summary>
		public DateTime LastFillTime = DateTime.Now;

		[JsonIgnore]
		public int Energy
		{
			get
			{
				Refill();
				return StoredEnergy;
			}
			set
			{
				Refill();
				// Dropping from full starts a new refill period.
				if (StoredEnergy >= MaxEnergy && value < MaxEnergy)
				{
					LastFillTime = DateTime.Now;
				}
				StoredEnergy = value;
			}
		}

		public void FillEnergy()
		{
			StoredEnergy = Math.Max(StoredEnergy, MaxEnergy);
			LastFillTime = DateTime.Now;
		}

		/// <summary>
		/// Zero when energy is full.
		/// </summary>
		public TimeSpan getRemainingSpanToNextFill()
		{
			Refill();
			if (StoredEnergy >= MaxEnergy)
			{
				return TimeSpan.Zero;
			}
			return LastFillTime + TimeSpan.FromMinutes(FillMinutes) - DateTime.Now;
		}

		void Refill()
		{
			if (StoredEnergy >= MaxEnergy)
			{
				return;
			}
			// Example: 150 minutes after the last fill with one point missing of three gives two
			// periods, so energy is capped at 3.
			int periods = (int)((DateTime.Now - LastFillTime).TotalMinutes / FillMinutes);
			if (periods <= 0)
			{
				return;
			}
			StoredEnergy = Math.Min(MaxEnergy, StoredEnergy + periods);
			LastFillTime += TimeSpan.FromMinutes(FillMinutes * periods);
		}
	}
}
