/*
 * Sets the light's culling mask to one of three inspector masks matching the current quality
 * level. It does this at Start and on every quality change raised while the component is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class ChangeLightMaskOnQualityChange : MonoBehaviour
{
	private void Start()
	{
		if (this._light == null)
		{
			this._light = base.GetComponent<Light>();
		}
		this.UpdateMask();
	}

	public void OnEnable()
	{
		if (this._light == null)
		{
			this._light = base.GetComponent<Light>();
		}
		// Removed again in OnDisable, so a disabled light ignores quality changes until
		// re-enabled.
		GameSettings.Instance.OnQualitySettingsChanged += new OnQualitySettingsChangedDelegate(this.UpdateMask);
	}

	public void OnDisable()
	{
		GameSettings.Instance.OnQualitySettingsChanged -= new OnQualitySettingsChangedDelegate(this.UpdateMask);
	}

	private void UpdateMask()
	{
		switch (GameSettings.Instance.data.qulityType)
		{
		case QualityType.Good:
			this._light.cullingMask = this.GoodMask;
			return;
		case QualityType.Perfect:
			this._light.cullingMask = this.PerfectMask;
			return;
		case QualityType.Fantastic:
			this._light.cullingMask = this.FantasticMask;
			return;
		// Any other quality level leaves the current mask unchanged.
		default:
			return;
		}
	}

	public Light _light;

	public LayerMask GoodMask;

	public LayerMask PerfectMask;

	public LayerMask FantasticMask;
}
