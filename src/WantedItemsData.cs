/*
 * Holds the saved count of each wanted-mode item as a safeInt field, starting at zero.
 */
using System;

[Serializable]
[Recovery]
public class WantedItemsData : BaseCareerItemsData
{
	public safeInt Smoke = 0;

	public safeInt Electric = 0;

	public safeInt NitroPowerX2 = 0;

	public safeInt NitroCapacityX2 = 0;

	public safeInt MoreTime = 0;

	public safeInt ExtraHealth = 0;

	public safeInt Damage = 0;

	public safeInt Mikh = 0;

	/// <summary>
	/// Reads go through CareerItemHelper.GetAmount. Writes map each handled ItemUI.Type to its
	/// field, and any other type is ignored.
	/// </summary>
	public override safeInt this[ItemUI.Type type]
	{
		get
		{
			return CareerItemHelper.GetAmount(this, type);
		}
		set
		{
			switch (type)
			{
			case ItemUI.Type.Damage:
				Damage = value;
				break;
			case ItemUI.Type.electric:
				Electric = value;
				break;
			case ItemUI.Type.healthDozd:
				ExtraHealth = value;
				break;
			case ItemUI.Type.mikh:
				Mikh = value;
				break;
			case ItemUI.Type.nitroCapacityX2:
				NitroCapacityX2 = value;
				break;
			case ItemUI.Type.nitroPowerX2:
				NitroPowerX2 = value;
				break;
			case ItemUI.Type.pauseTime:
				MoreTime = value;
				break;
			case ItemUI.Type.smoke:
				Smoke = value;
				break;
			}
		}
	}
}
