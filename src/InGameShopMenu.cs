using UnityEngine;

public class InGameShopMenu : MonoBehaviour
{

	public void OnContinueButton()
	{
		// Assumes exactly one object tagged Player carrying CarMove; otherwise this throws.
		GameObject player = GameObject.FindWithTag("Player");
		CarMove car = player.GetComponent<CarMove>();
        // Bought items are applied before the crash check, so a freshly bought extra life counts
        // toward the save-me offer.
        ClassicItemManager.Instance.ApplyAvailableItems(player);

        if (car.Crashed)
        {//this is end of the game!
            if ((int)ClassicItemManager.Instance.Items.ExtraLifes > 0)
            {//show saveme ui
                MenuManager.Instance.Show("SaveMeUI");
            }//show save me ui
            else
            {//this is the game end, show game over ui
                GameManager.Instance.EndGame();
            }//this is the end of the game
        }
        else//IF PLAYER HASN'T CRASHED JUST RESUME THE GAME
        {
            //we have hide InGameUI childs so we have to ours ingame ui game object be visible so i write MenuManager.Instance.Show("InGameUI")

            CountdownAnimation.Instance.EndEvent -= GameManager.Instance.StartGame;
            // Unsubscribing first keeps StartGame from being registered twice when the shop is
            // reopened in one run.
            CountdownAnimation.Instance.EndEvent += GameManager.Instance.StartGame; //i added a countdown here to prevent car from movind from begining instantly when player bought items from shop
            CountdownAnimation.Instance.Show();
            GameManager.Instance.Resume();
            // InGameUI is shown again because its children were hidden when the shop opened.
            MenuManager.Instance.Show("InGameUI");
        }
	}

}
