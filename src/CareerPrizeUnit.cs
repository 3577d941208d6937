/*
 * Shows one prize row, with the localized duty text for the given key and the prize count as text;
 * GetKeys reports no keys by returning null.
 */
using UnityEngine;
public class CareerPrizeUnit : MonoBehaviour , ILocalizeKeys
{
	public UISprite prizeSprite;
	[Header("Prizes")]
	public UILabel DutyText;
	public UILabel PrizeText;

	public void FillData (int prizeCount, string LocalizationKey)
	{
		DutyText.text=Localization.Get(LocalizationKey);
		PrizeText.text=prizeCount.ToString();

	}

	public string[] GetKeys ()
	{
		
		return null;
	}
}
