/*
 * Enables or disables this object's Renderer using the flag for the current quality level, with
 * Perfect mapped to InBeautiful.
 */
using UnityEngine;

public class QualityActiveSelf : QualityBase
{
	public bool InGood;

	public bool InBeautiful = true;

	public bool InFantastic = true;

	protected override void OnQualityChange()
	{
		switch (GameSettings.Instance.data.qulityType)
		{
		case QualityType.Good:
			base.GetComponent<Renderer>().enabled = InGood;
			break;
		case QualityType.Perfect:
			base.GetComponent<Renderer>().enabled = InBeautiful;
			break;
		case QualityType.Fantastic:
			base.GetComponent<Renderer>().enabled = InFantastic;
			break;
		}
	}
}
