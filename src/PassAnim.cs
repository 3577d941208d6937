/*
 * Shrinks the object from a large scale to normal size once StartTime has passed since level load,
 * easing out. On the first moving frame it enables the widget and the listed objects. On reaching
 * scale 1 it plays any attached audio, raises AfterDone and disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PassAnim : MonoBehaviour {
	public float LargScale=10, MinSpeed=0.5f, Tendency=0.5f, StartTime=6;
	public Button.ButtonClickedEvent AfterDone;
	public MonoBehaviour[] ToActive;
	public GameObject[] GameObjectToActive;
	bool activated;
	UIWidget widget;

	float current;

	void Start(){
		current = LargScale;
		transform.localScale = Vector3.one * current;
		widget = GetComponent<UIWidget>();
	}

	void Active(){
		if(widget!=null) widget.enabled = true;
		activated =true;
		for(int i=0 ; GameObjectToActive!=null && i<GameObjectToActive.Length ; i++){
			GameObjectToActive[i].SetActive(true);
		}
		if(ToActive!=null)
		for(int i=0 ; i<ToActive.Length ; i++){
			ToActive[i].enabled = true;
		}
	}

	void Update(){
		// current becomes exactly 1 only through the clamp below, which also stops further
		// updates.
		if(current!=1 && Time.timeSinceLevelLoad>StartTime){
			if(!activated) Active();
			// Step shrinks with the remaining excess over 1; with current 10 and Tendency 0.5 it
			// is 18, so one frame overshoots and clamps.
			var speed = (current-1)/Tendency;
			speed = Mathf.Max(MinSpeed,speed);
			// Scaled by timeScale alone, so timeScale 0 freezes the shrink.
			speed *= Time.timeScale;
			current-=speed;
			if(current<1){
				current = 1;
				if(GetComponent<AudioSource>() != null){
					GetComponent<AudioSource>().Play();
				}
				if(AfterDone!=null){
					AfterDone.Invoke();
				}
				enabled = false;
			}
			transform.localScale = Vector3.one * current;
		}
	}
}
