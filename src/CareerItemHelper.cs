/// <summary>
/// Reads an item count from either side's saved stock; a type the side does not keep reads as 0.
/// </summary>
public static class CareerItemHelper
{
	public static safeInt GetAmount(BaseCareerItemsData data, ItemUI.Type type)
	{
		// A null data fails both casts and falls through to the final 0; a side deriving from
		// neither type also reads 0.
		WantedItemsData wanted = data as WantedItemsData;
		if (wanted != null)
		{
			switch (type)
			{
			case ItemUI.Type.smoke:
				return wanted.Smoke;
			case ItemUI.Type.electric:
				return wanted.Electric;
			case ItemUI.Type.nitroPowerX2:
				return wanted.NitroPowerX2;
			case ItemUI.Type.nitroCapacityX2:
				return wanted.NitroCapacityX2;
			case ItemUI.Type.pauseTime:
				return wanted.MoreTime;
			case ItemUI.Type.healthDozd:
				return wanted.ExtraHealth;
			// nitroPowerX2, nitroCapacityX2 and Damage appear in both switches, so the same type
			// reads a different field depending on which side's data is passed.
			case ItemUI.Type.Damage:
				return wanted.Damage;
			case ItemUI.Type.mikh:
				return wanted.Mikh;
			}
			// Returning here keeps a wanted side from reaching the police switch, so police-only
			// types such as BlockRoad read 0 for it.
			return 0;
		}
		CopItemsData cop = data as CopItemsData;
		if (cop != null)
		{
			switch (type)
			{
			case ItemUI.Type.SosVenus:
				return cop.SosVenus;
			case ItemUI.Type.SosMotor:
				return cop.SosMotor;
			case ItemUI.Type.SosCopter:
				return cop.SosCopter;
			case ItemUI.Type.BlockRoad:
				return cop.BlockRoad;
			case ItemUI.Type.nitroFillItem:
				return cop.NitroFill;
			case ItemUI.Type.nitroPowerX2:
				return cop.NitroPowerX2;
			case ItemUI.Type.nitroCapacityX2:
				return cop.NitroCapacityX2;
			case ItemUI.Type.Damage:
				return cop.Damage;
			}
		}
		return 0;
	}
}
