/*
 * Lets the player pick one of three knockout leagues, each with a fixed entry price. Each button
 * compares the player's classic cash with its league's price. If the player is short, it shows a
 * yes/no box whose yes opens the coin shop, and nothing else changes. Otherwise it stores the
 * league type as "1", "2" or "3" in GameManager and loads the countdown scene, where the fee is
 * actually withdrawn.
 */
using UnityEngine;

public class KnockoutLeagueSelectorMenu : MonoBehaviour
{
	/// <summary>
	/// Entry fees; the countdown menu reads the type 2 and 3 values when charging.
	/// </summary>
	public const float LeagueType1Price = 1000f;
	public const float LeagueType2Price = 2000f;
	public const float LeagueType3Price = 5000f;

	public void LeagueType1Button()
	{
		// The comparison is strictly less than, so a player with exactly 1000 cash may enter.
		if (ScoreManager.Instance.userTotalClassicCash < LeagueType1Price)
		{
			//not enough cash
			var msgBox = EzMessageBox.Show(Localization.Get("NOTENOUGHCASH"), Localization.Get("CASH"),
				EzMessageBox.ButtonsModes.YesNo, "icon-cash");

			msgBox.OnResult = delegate (EzMessageBox.buttons buttonType)
			{
				switch (buttonType)
				{
					case EzMessageBox.buttons.yesButton:
						ShopMenu.Show("Coin");
						break;
					case EzMessageBox.buttons.noButton:
						break;
				}
			};
			return;
		}
		
		// The countdown menu and the reward label read this string to pick the fee and the prize.
		GameManager.Instance.KnockoutLeagueType = "1";
		
		LevelChange.LoadLevelAsync("KnockoutLeagueCountdown", true);
	}

	public void LeagueType2Button()
	{
		if (ScoreManager.Instance.userTotalClassicCash < LeagueType2Price)
		{
			//not enough cash
			var msgBox = EzMessageBox.Show(Localization.Get("NOTENOUGHCASH"), Localization.Get("CASH"),
				EzMessageBox.ButtonsModes.YesNo, "icon-cash");

			msgBox.OnResult = delegate (EzMessageBox.buttons buttonType)
			{
				switch (buttonType)
				{
					case EzMessageBox.buttons.yesButton:
						ShopMenu.Show("Coin");
						break;
					case EzMessageBox.buttons.noButton:
						break;
				}
			};
			return;
		}
		
		GameManager.Instance.KnockoutLeagueType = "2";
		
		LevelChange.LoadLevelAsync("KnockoutLeagueCountdown", true);
	}

	public void LeagueType3Button()
	{
		if (ScoreManager.Instance.userTotalClassicCash < LeagueType3Price)
		{
			//not enough cash
			var msgBox = EzMessageBox.Show(Localization.Get("NOTENOUGHCASH"), Localization.Get("CASH"),
				EzMessageBox.ButtonsModes.YesNo, "icon-cash");

			msgBox.OnResult = delegate (EzMessageBox.buttons buttonType)
			{
				switch (buttonType)
				{
					case EzMessageBox.buttons.yesButton:
						ShopMenu.Show("Coin");
						break;
					case EzMessageBox.buttons.noButton:
						break;
				}
			};
			return;
		}
		
		GameManager.Instance.KnockoutLeagueType = "3";
		
		LevelChange.LoadLevelAsync("KnockoutLeagueCountdown", true);
	}

	public void BackButton()
	{
		LevelChange.LoadLevelAsync("ClassicGarage", true);
	}
}
