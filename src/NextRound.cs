/*
 * Button handler that reactivates the gameplay objects RestartButton hid, then loads the level
 * selector matching the career mode.
 */
using UnityEngine;

public class NextRound : MonoBehaviour {
	void OnClick(){
		RestartButton.SetObjectsActivation(true);
		if(GameManager.Instance.careerGameMode ==CareerGameMode.police){
			// Passes the wave after the current one under the key loadingWave, e.g. index 2 asks
			// for wave 3.
			LevelChange.LoadLevelAsync("CareerCopLevelSelector",new System.Collections.Generic.Dictionary<string, object>(){{"loadingWave",GameManager.Instance.CareerModeWaveIndex+1}},true,true);
		}
		else{
			LevelChange.LoadLevelAsync("CareerWantedLevelSelector",new System.Collections.Generic.Dictionary<string, object>(){{"loadingWave",GameManager.Instance.CareerModeWaveIndex+1}},true,true);
		}
	}
}
