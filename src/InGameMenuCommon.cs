/*
 * Each menu button resets Time.timeScale to 1, saves and resets the classic run's stats through
 * ScoreManager, and loads a scene asynchronously. Restart reloads the current level, Garage picks
 * the career or classic garage by game mode, and Ranking opens MainMenu with a "leaderboard" flag.
 */
using UnityEngine;

public class InGameMenuCommon : MonoBehaviour
{
	
	public void RestartButton() 
	{
		Time.timeScale = 1;
		LevelChange.LoadLevelAsync(LevelChange.loadedLevelName, true, false);
		ScoreManager.Instance.SaveAndResetClassicParams ();
	}

  	public void GarageButton()
	{
		ScoreManager.Instance.SaveAndResetClassicParams ();
		Time.timeScale = 1;
		if (GameManager.Instance.gameMode == GameMode.Career)
		{
			LevelChange.LoadLevelAsync ("CareerGarage", true, false);
		}
		else
		{
			LevelChange.LoadLevelAsync ("ClassicGarage", true, false);
		}
	}

	public void MainMenuButton()
	{
		Time.timeScale = 1;
		ScoreManager.Instance.SaveAndResetClassicParams ();
		LevelChange.LoadLevelAsync ("MainMenu", true, false);
	}
	
	public void RankingButton()
	{
		Time.timeScale = 1;
		LevelChange.LoadLevelAsync("MainMenu", new System.Collections.Generic.Dictionary<string, object> { { "leaderboard", true } }, true, false);
		ScoreManager.Instance.SaveAndResetClassicParams ();
	}


}
