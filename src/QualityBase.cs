/*
 * Base for quality-dependent parts. While enabled it listens for quality changes, and it also
 * applies the current level at once.
 */
using UnityEngine;

public class QualityBase : MonoBehaviour
{
	private void OnEnable()
	{
		GameSettings.Instance.OnQualitySettingsChanged += OnQualityChange;
		OnQualityChange();
	}

	private void OnDisable()
	{
		GameSettings.Instance.OnQualitySettingsChanged -= OnQualityChange;
	}

	protected virtual void OnQualityChange()
	{
	}
}
