/*
 * Shows the current career wave as a one-based number: index 0 displays 1.
 */
using UnityEngine;

public class NumberIndicator : MonoBehaviour {
	void Start(){
		GetComponent<UILabel>().text = (GameManager.Instance.CareerModeWaveIndex+1).ToString();
	}
}
