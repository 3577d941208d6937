/*
 * Holds QualitySettings.pixelLightCount at this level's value while the object lives. It reapplies
 * that value whenever GameSettings reports a quality change and restores globalPixelLightCount on
 * destroy.
 */
using UnityEngine;

public class PixelLightAgent : MonoBehaviour
{
	public int thisLevelPixelLightCount = 2;

	public int globalPixelLightCount = 1;

	private void Awake()
	{
		QualitySettings.pixelLightCount = thisLevelPixelLightCount;
		GameSettings.Instance.OnQualitySettingsChanged += qualityChanged;
	}

	private void OnDestroy()
	{
		GameSettings.Instance.OnQualitySettingsChanged -= qualityChanged;
		QualitySettings.pixelLightCount = globalPixelLightCount;
	}

	private void qualityChanged()
	{
		QualitySettings.pixelLightCount = thisLevelPixelLightCount;
	}
}
