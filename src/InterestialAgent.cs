/*
 * Base behaviour that gives subclasses a helper which bumps the advertising counter only when the
 * user's profile lacks NoAds.
 */
using UnityEngine;

public class InterestialAgent : MonoBehaviour {


	protected virtual void Awake()
	{
	}


	protected void IncremeantInterestialIfNecessary()
	{
		if (!UserManager.Instance.userProfile.NoAds) {
			AdvertiseController.IncreamentInterestialCounter ();
		} 
	}
	

}
