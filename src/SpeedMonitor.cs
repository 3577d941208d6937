/*
 * Tracks the highest FakeSpeedInKm reached by the Player-tagged car and posts it with the car name
 * when the component is destroyed. The post is made only in realtime network games.
 */
using UnityEngine;

public class SpeedMonitor : MonoBehaviour {
    CarMove usercar;
    float maxspeed ;
    string carname ;
    void Start () {
	    usercar = GameObject.FindGameObjectWithTag("Player").GetComponent<CarMove>();
        carname = usercar.name ; 
	}
	
	// Update is called once per frame
	void LateUpdate () {
        if (usercar != null)
        {
            // maxspeed starts at 0, so it only ever rises to the largest speed seen in any frame.
            maxspeed = Mathf.Max(maxspeed, usercar.FakeSpeedInKm);
        }
	}

    void OnDestroy()
    {
        // The report is tied to destruction, for example when the scene unloads, not to race end.
        SendToServer();
    }

    public void SendToServer()
    {
        string gameMode = string.Empty;
        if(GameManager.Instance.gameMode == GameMode.RealtimeNetwork)
        {
            // Builds values such as "RealtimeNetwork,Arena"; tournaments append the tournament
            // mode and the id read from the saved "tournamentData" file.
            gameMode = GameManager.Instance.gameMode.ToString() + "," + GameManager.Instance.realTimeMode.ToString();
            switch (GameManager.Instance.realTimeMode)
            {
                case RealTimeMode.Arena:
                    break;
                case RealTimeMode.Tournament:
                    gameMode += "," + GameManager.Instance.tournamentMode;
                    gameMode += "," + EzSaverExtension.ReadFromFile<TournamentData>(null, "tournamentData").tournamentId;
                    break;
            }

            // Form-encoded body; the response callback ignores the result.
            HttpWebRequestSender.Instance.SendPostRequest("Speedfrauds/submit",
                string.Format("car={0}&maxspeed={1}&gamemode={2}", carname, maxspeed, gameMode), (res) => {}, true, true, HttpWebRequestSender.DefaultTimeOut);
        }
            
    }
}
