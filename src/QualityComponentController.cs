/*
 * Keeps only the MonoBehaviour group for the current quality level enabled. It reapplies on each
 * quality change while this component is enabled.
 */
using UnityEngine;

public class QualityComponentController : MonoBehaviour
{
	public MonoBehaviour[] GoodComponents;

	public MonoBehaviour[] BeautifulComponents;

	public MonoBehaviour[] FantasticComponents;

	private void OnEnable()
	{
		GameSettings.Instance.OnQualitySettingsChanged += UpdateComponents;
		UpdateComponents();
	}

	private void OnDisable()
	{
		GameSettings.Instance.OnQualitySettingsChanged -= UpdateComponents;
	}

	private void UpdateComponents()
	{
		// All groups are disabled before the matching one is enabled, so an unmatched quality
		// value leaves every listed component off. Length is read directly, so each array must be
		// non-null, though an empty one is fine.
		for (int i = 0; i < GoodComponents.Length; i++)
		{
			GoodComponents[i].enabled = false;
		}
		for (int j = 0; j < BeautifulComponents.Length; j++)
		{
			BeautifulComponents[j].enabled = false;
		}
		for (int k = 0; k < FantasticComponents.Length; k++)
		{
			FantasticComponents[k].enabled = false;
		}
		switch (GameSettings.Instance.data.qulityType)
		{
		case QualityType.Good:
			for (int l = 0; l < GoodComponents.Length; l++)
			{
				GoodComponents[l].enabled = true;
			}
			break;
		case QualityType.Perfect:
			for (int m = 0; m < BeautifulComponents.Length; m++)
			{
				BeautifulComponents[m].enabled = true;
			}
			break;
		case QualityType.Fantastic:
			for (int n = 0; n < FantasticComponents.Length; n++)
			{
				FantasticComponents[n].enabled = true;
			}
			break;
		}
	}
}
