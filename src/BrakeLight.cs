/*
 * Fades a brake light's tint alpha toward MaxAlpha while CarMove reports braking and toward
 * MinAlpha otherwise. In the level named TestLevel, ClockController day and night events set
 * MinAlpha.
 */
using UnityEngine;

public class BrakeLight : MonoBehaviour {
	
	public Renderer BrakeRenderer;
	private CarMove carMove;
	private Color col;
	public float MinAlpha=0.1f,MaxAlpha=0.7f;
	public float speed=1f;
	
	void Awake(){
		if(BrakeRenderer != null){
			BrakeRenderer.name = "BrakeLightMesh";
		}
		// Paired with the removal in OnDestroy.
		LevelChange.OnLevelWasLoaded+=OnLevelLoaded;
	}
	
	void OnDestroy(){
		LevelChange.OnLevelWasLoaded-=OnLevelLoaded;
	}
	
	void Start(){
		carMove = GetComponent<CarMove>();
		
		if(BrakeRenderer!=null){
			// The tint is read once, and afterwards only its alpha is changed.
			col=BrakeRenderer.material.GetColor("_TintColor");
		}
		
	}
	
	void OnLevelLoaded(){
		if(LevelChange.loadedLevelName.Equals("TestLevel")){
			ClockController clock = ClockController.Instance;
			if(clock!=null){
				// Removing before adding stops repeated loads from registering the handlers twice.
				clock.OnDay-=OnDay;
				clock.OnNight-=OnNight;
				
				clock.OnDay+=OnDay;
				clock.OnNight+=OnNight;
				
				if(clock.IsDay)
					OnDay();
				else
					OnNight();
			}
		}else{
			OnDay();
		}
	}
	
	void LateUpdate(){
		if(BrakeRenderer==null || carMove==null){
			Debug.LogError("BrakeRenderer or carMove not refrenced !");
			return;
		}
		if(carMove.braking){
			// At speed 1 and 60 frames per second, alpha moves about 0.017 per frame, so going
			// from 0.1 to 0.7 takes 0.6 seconds.
			col.a = Mathf.MoveTowards(col.a,MaxAlpha,speed*Time.deltaTime);
		}else{
			col.a = Mathf.MoveTowards(col.a,MinAlpha,speed*Time.deltaTime);
		}
		BrakeRenderer.material.SetColor("_TintColor",col);	
	}
	
	void OnDay(){
		MinAlpha=0f;
	}
	
	void OnNight(){
		MinAlpha=0.2f;
	}
	
}
