using UnityEngine;

/// <summary>
/// Container menu whose TeamInfoPanel is found by TeamCard clicks through GetComponentInParent.
/// </summary>
public class ClanMenu : MenuControlBase {

	public TeamInfoPanel teamInfoPanel;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
}
