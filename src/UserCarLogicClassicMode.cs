using System.Collections;
using UnityEngine;

/// <summary>
/// Classic endless crash rule for the player car: hitting traffic crashes the car, and after a
/// moment the save-me offer opens when spare lives are left, otherwise the game ends.
/// </summary>
public class UserCarLogicClassicMode : MonoBehaviour
{
    const float GameOverDelay = 1.5f;

    CarMove carMove;

    void Awake()
    {
        carMove = GetComponent<CarMove>();
    }

    void OnCollisionEnter(Collision collision)
    {
        if (carMove.Crashed || !collision.collider.CompareTag("Traffic"))
            return;
        carMove.Crash();
        StartCoroutine(EndingRun());
    }

    IEnumerator EndingRun()
    {
        // Lets the crash play out before the run stops.
        yield return new WaitForSeconds(GameOverDelay);
        if ((int)ClassicItemManager.Instance.Items.ExtraLifes > 0)
        {
            GameManager.Instance.Pause();
            MenuManager.Instance.Show("SaveMeUI");
        }
        else
        {
            GameManager.Instance.EndGame();
        }
    }
}
