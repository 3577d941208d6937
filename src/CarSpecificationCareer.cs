/*
 * Fills five pairs of progress bars for the player car. Each Max bar gets what CarSpecifications
 * returns for a copy of the car's career data with all upgrade levels zeroed. Each Current bar
 * gets the car's live CarMove value normalized against that same data, kept 0.05 below its Max
 * bar. The work runs as a coroutine that waits two frames before looking up the Player-tagged
 * object.
 */
using UnityEngine;

public class CarSpecificationCareer : MonoBehaviour {


	public UIProgressBar TopSpeedMax;
	public UIProgressBar TopSpeedCurrent;

	public UIProgressBar AcclerationMax;
	public UIProgressBar AcclerationCurrent;

	public UIProgressBar HandlingMax;
	public UIProgressBar HandlingCurrent;

	public UIProgressBar BrakeMax;
	public UIProgressBar BrakeCurrent;

	public UIProgressBar NitroMax;
	public UIProgressBar NitroCurrent;

	System.Collections.IEnumerator Start()
	{

		// The two skipped frames let other objects' Start methods run before the player car and
		// its CarMove values are read.
		yield return null;
		yield return null;

		var playerCar=GameObject.FindWithTag("Player");
		var carMove=playerCar.GetComponent<CarMove>();
		var carData=playerCar.GetComponent<CareerCarSpecsData>().carData.DeepCopy();
		// All five upgrade levels are zeroed on carData before it is passed to every normalization
		// call below.
		carData.userCarData.CurrentTopSpeedLevel=carData.userCarData.CurrentBrakingLevel=
			carData.userCarData.CurrentHandlingLevel=carData.userCarData.CurrentAccelerationLevel=
				carData.userCarData.CurrntNitroLevel=0;






		TopSpeedMax.value=CarSpecifications.GetMaxSpeedNormalized(carData);
		TopSpeedCurrent.value=CarSpecifications.GetSpeedNormalized(carMove.maxSpeed,carData);
		// Keeps the current bar at least 0.05 under the max bar; e.g. max 0.8 and current 0.9
		// gives 0.75, while current 0.5 stays 0.5.
		TopSpeedCurrent.value=Mathf.Min(TopSpeedMax.value-0.05f,TopSpeedCurrent.value) ;


		AcclerationMax.value=CarSpecifications.GetMaxAcclerationNormalized(carData);
		AcclerationCurrent.value=CarSpecifications.GetAcclerationNormalized(carMove.acceleration,carData);
		AcclerationCurrent.value=Mathf.Min(AcclerationMax.value-0.05f,AcclerationCurrent.value) ;


		HandlingMax.value=CarSpecifications.GetMaxHandlingNormalized(carData);
		HandlingCurrent.value=CarSpecifications.GetHandleNormalized(carMove.steerSpeed,carData);
		HandlingCurrent.value=Mathf.Min(HandlingMax.value-0.05f,HandlingCurrent.value) ;

		BrakeMax.value=CarSpecifications.GetMaxBrakeNormalized(carData);
		BrakeCurrent.value=CarSpecifications.GetBrakeNormalized(carMove.BrakeReduceSpeed,carData);
		BrakeCurrent.value=Mathf.Min(BrakeMax.value-0.05f,BrakeCurrent.value) ;

		NitroMax.value=CarSpecifications.GetMaxNitroNormalized(carData);
		NitroCurrent.value=CarSpecifications.GetNitroNormalized(carMove.nitroPower, carData);
		NitroCurrent.value=Mathf.Min(NitroMax.value-0.05f,NitroCurrent.value) ;

		yield break;
	}
}
