/*
 * Hides this object unless career stats 0, 1 and 2 all report true.
 */
using UnityEngine;

public class PerfectPart : MonoBehaviour {
	void Start(){
		for(var i=0 ; i<3 ; i++){
			if(!CareerModeStats.Instance.GetStat(i)){
				gameObject.SetActive(false);
				return;
			}
		}
	}
}
