using System;

/// <summary>
/// Per-item stock saved for the police mode. Reads go through CareerItemHelper, and writes map each
/// item type to its field.
/// </summary>
[Serializable]
[Recovery]
public class CopItemsData : BaseCareerItemsData
{
	public safeInt SosVenus = 0;

	public safeInt SosMotor = 0;

	public safeInt SosCopter = 0;

	public safeInt BlockRoad = 0;

	public safeInt NitroFill = 0;

	public safeInt NitroPowerX2 = 0;

	public safeInt NitroCapacityX2 = 0;

	public safeInt Damage = 0;

	public override safeInt this[ItemUI.Type type]
	{
		get
		{
			return CareerItemHelper.GetAmount(this, type);
		}
		// Types not listed in the switch are ignored on write.
		set
		{
			switch (type)
			{
			case ItemUI.Type.SosVenus:
				SosVenus = value;
				break;
			case ItemUI.Type.SosMotor:
				SosMotor = value;
				break;
			case ItemUI.Type.SosCopter:
				SosCopter = value;
				break;
			case ItemUI.Type.BlockRoad:
				BlockRoad = value;
				break;
			case ItemUI.Type.nitroFillItem:
				NitroFill = value;
				break;
			case ItemUI.Type.nitroPowerX2:
				NitroPowerX2 = value;
				break;
			case ItemUI.Type.nitroCapacityX2:
				NitroCapacityX2 = value;
				break;
			case ItemUI.Type.Damage:
				Damage = value;
				break;
			}
		}
	}
}
