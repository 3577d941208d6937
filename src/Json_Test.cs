/*
 * Deserializes the inspector's json string into a LeagueTable with Newtonsoft.Json on Awake. C1
 * and C2 are small serializable holder types.
 */
using UnityEngine;
using Newtonsoft.Json;

public class Json_Test : MonoBehaviour {

	public string json;
	[HideInInspector]public LeagueTable table;
	public C1 cc1;

	
	void Awake () {
		C1 ccc1 = new C1();
		ccc1.name ="salam";
		table = JsonConvert.DeserializeObject<LeagueTable>(json);
	}
}

[System.Serializable]
public class C1 {
	public string name;
    public C2 c2;
}

[System.Serializable]
public class C2 {
    public string lastName;
}
