/*
 * Hides the player and every object tagged Enemy, SOS or Scort at scene start. It keeps static
 * references so other buttons can show them again before changing level. Its own click shows them
 * and loads TestLevel.
 */
using UnityEngine;

public class RestartButton : MonoBehaviour {
	static GameObject Player;
	static System.Collections.Generic.List<GameObject> otherObjects;

	void Start(){
		Player = GameObject.FindWithTag("Player");
		otherObjects = new System.Collections.Generic.List<GameObject>();
		otherObjects.AddRange(GameObject.FindGameObjectsWithTag("Enemy"));
		otherObjects.AddRange(GameObject.FindGameObjectsWithTag("SOS"));
		otherObjects.AddRange(GameObject.FindGameObjectsWithTag("Scort"));
		SetObjectsActivation(false);
	}

	public static void SetObjectsActivation(bool state){
		if(Player!=null)
			Player.SetActive(state);
		// The null checks cover calls made before Start and objects destroyed since they were
		// gathered.
		for(int i=0 ; otherObjects!=null && i<otherObjects.Count ; i++){
			if(otherObjects[i]!=null)
				otherObjects[i].SetActive(state);
		}
	}

	void OnClick(){
		SetObjectsActivation(true);
		LevelChange.LoadLevelAsync("TestLevel",true,false);
	}
}
