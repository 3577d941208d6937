/*
 * Lights this object's Light only at night on Fantastic quality, recomputing on clock day/night
 * events and on quality changes. Start seeds IsDay from the clock, hooks the clock events through
 * OnLevelWasLoaded(0) and moves the object to the Asphalt layer.
 */
using System;
using UnityEngine;

public class PostLight : MonoBehaviour {

	
	private bool IsDay;
	private Light _light;
	
	private void Awake()
	{
		_light = GetComponent<Light>();
	}

	void Start () 
	{
		ClockController clock = ClockController.Instance;
		if (clock != null)
		{
			IsDay = clock.IsDay;
		}
		// Called directly so the clock events are hooked when the object starts inside
		// "TestLevel"; the level argument is ignored.
		OnLevelWasLoaded (0);
		
		UpdateStatus ();
		//Change this object's layer to asphalt
		gameObject.layer = LayerMask.NameToLayer("Asphalt");
		GameSettings.Instance.OnQualitySettingsChanged += UpdateStatus;
	}

    void OnDestroy()
    {
        GameSettings.Instance.OnQualitySettingsChanged -= UpdateStatus;
    }

	void OnLevelWasLoaded(int level)
	{
		if (LevelChange.loadedLevelName.Equals ("TestLevel")) 
		{
			ClockController clock = ClockController.Instance;
			if (clock != null) 
			{
				// Removing before adding keeps one subscription per event across repeated calls.
				clock.OnDay -= OnDay;
				clock.OnNight -= OnNight;
				clock.OnDay += OnDay;
				clock.OnNight += OnNight;
			}
		}
	}
	
	void OnDay()
	{
		IsDay = true;
		UpdateStatus ();
	}
	
	void OnNight()
	{
		IsDay = false;
		UpdateStatus ();
	}
	
	void UpdateStatus()
	{
		// Both night and Fantastic quality are required; any other combination turns the light
		// off.
		if (!IsDay && GameSettings.Instance.data.qulityType == QualityType.Fantastic)
        {
			_light.enabled = true ;
		}
		else
		{
			_light.enabled = false;
		}
	}

}
