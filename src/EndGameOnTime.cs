/*
 * Counts down time with frame deltas once the game has started, mirrors it into a countdown label,
 * fires OnLast15Seconds once below 15 seconds, spawns the ending overlay below 10 seconds when
 * enabled, and at zero ends the game and disables the player's car. The flags keep each of these
 * one-shot; OnLevelWasLoaded rearms the two warning flags.
 */
using UnityEngine;

public class EndGameOnTime : MonoBehaviour
{
	/// <summary>
	/// Infinity means the countdown never expires until a caller sets a finite value.
	/// </summary>
	public float time = float.PositiveInfinity;
    public bool HasEndingEffect;
	public CountdownEndDelegate EndEvent = () => {};
    public System.Action OnLast15Seconds = () => {};
    protected UILabel timeLabel;
	protected bool ClosingGame;
    protected bool IsEndingEffectActivated;
    protected bool IsLast15SecondCalled;
	// Use this for initialization
	protected void Awake()
	{
		foreach (var Car in FindObjectsOfType<CarMove>())
		{
			if (Car.tag == "Player")
			{
				UserCar = Car;
				break;
			}
		}
		var CountdownTimeLabel = GameObject.Find("CountdownTimeLabel");
		if ( CountdownTimeLabel )
			timeLabel = CountdownTimeLabel.GetComponent<UILabel>() ;

	}

	public void OnLevelWasLoaded( int level )
	{
		IsEndingEffectActivated = false;
        IsLast15SecondCalled = false;
    }
	CarMove UserCar;
    GameObject EndingInstance;
    public void ClearEndingEffect()
    {
        if (EndingInstance != null )
            Destroy(EndingInstance);
    }
	// Update is called once per frame
    System.TimeSpan myTimeSpan;
	void Update()
	{
        if (timeLabel)
        {
            myTimeSpan = System.TimeSpan.FromSeconds((double)time);
            // ToString("00") rounds, so 14.6 seconds remaining shows as "15".
            timeLabel.text = myTimeSpan.TotalSeconds.ToString("00");
        }
		if (!GameManager.Instance.GameStarted)
			return;
		
		time -= Time.deltaTime;		
		if (time < 0 && !ClosingGame)
		{
			CloseGame ();
            if (EndingInstance != null)
                Destroy(EndingInstance);
		}
        if (!IsLast15SecondCalled && time < 15)
        {
            OnLast15Seconds();
            IsLast15SecondCalled = true;
        }
		if (HasEndingEffect && !IsEndingEffectActivated)
		{
			if (time < 10 && !IsEndingEffectActivated)
			{
				EndingInstance = Instantiate(Resources.Load("Prefabs/EndingTimeUI")) as GameObject;
				IsEndingEffectActivated = true;
			}
		}
	}

	protected void CloseGame()
	{
		ClosingGame = true;
		if (EndEvent != null)
			EndEvent();
		
		// Requires a CarMove tagged Player to have been found in Awake.
		UserCar.enabled = false;
		GameManager.Instance.EndGame();
	}
}
