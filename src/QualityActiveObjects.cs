/*
 * Turns each listed GameObject on or off using its flag for the current quality level, with
 * Perfect mapped to InBeautiful. A quality value outside the three cases leaves every object as it
 * was.
 */
using System;
using UnityEngine;

public class QualityActiveObjects : QualityBase
{
	[Serializable]
	public class ObjStateInQualityModes
	{
		public GameObject theGameObject;

		public bool InGood;

		public bool InBeautiful;

		public bool InFantastic;
	}

	public ObjStateInQualityModes[] states;

	protected override void OnQualityChange()
	{
		for (int i = 0; i < states.Length; i++)
		{
			switch (GameSettings.Instance.data.qulityType)
			{
			case QualityType.Good:
				states[i].theGameObject.SetActive(states[i].InGood);
				break;
			case QualityType.Perfect:
				states[i].theGameObject.SetActive(states[i].InBeautiful);
				break;
			case QualityType.Fantastic:
				states[i].theGameObject.SetActive(states[i].InFantastic);
				break;
			}
		}
	}
}
