/*
 * Keeps only the Behaviour group for the current quality level enabled. It subscribes to quality
 * changes while enabled and applies the current level once on enable.
 */
using UnityEngine;

public class QualityBehaviourController : MonoBehaviour
{
	public Behaviour[] GoodComponents;

	public Behaviour[] BeautifulComponents;

	public Behaviour[] FantasticComponents;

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
		// Every group is switched off first, so a component listed in two groups ends enabled only
		// if one of them matches the current level. A null array counts as empty, and a quality
		// value outside the three cases leaves every group off.
		for (int i = 0; GoodComponents != null && i < GoodComponents.Length; i++)
		{
			GoodComponents[i].enabled = false;
		}
		for (int j = 0; BeautifulComponents != null && j < BeautifulComponents.Length; j++)
		{
			BeautifulComponents[j].enabled = false;
		}
		for (int k = 0; FantasticComponents != null && k < FantasticComponents.Length; k++)
		{
			FantasticComponents[k].enabled = false;
		}
		switch (GameSettings.Instance.data.qulityType)
		{
		case QualityType.Good:
			for (int l = 0; GoodComponents != null && l < GoodComponents.Length; l++)
			{
				GoodComponents[l].enabled = true;
			}
			break;
		case QualityType.Perfect:
			for (int m = 0; BeautifulComponents != null && m < BeautifulComponents.Length; m++)
			{
				BeautifulComponents[m].enabled = true;
			}
			break;
		case QualityType.Fantastic:
			for (int n = 0; FantasticComponents != null && n < FantasticComponents.Length; n++)
			{
				FantasticComponents[n].enabled = true;
			}
			break;
		}
	}
}
