/*
 * Hides a set of objects while the linked EnemyShot is shooting or reloading and shows them in any
 * other state. It reacts to the shooter's state-change event rather than polling.
 */
using UnityEngine;

public class ObjectHiderInState : MonoBehaviour
{
    public EnemyShot enemyShotRefrence;
    public GameObject[] ObjectsToHideInShotAndReload;
    // Start is called before the first frame update
    void Start()
    {
        // Falls back to an EnemyShot on the same GameObject when none is assigned in the
        // Inspector.
        if(enemyShotRefrence == null)
        {
            enemyShotRefrence = GetComponent<EnemyShot>();
        }

        enemyShotRefrence.OnStateChange += OnStateChange;
    }

    void OnStateChange(ShootingState state)
    {
        if(state == ShootingState.Shooting || state == ShootingState.Reload)
        {
            for(int i = 0; i < ObjectsToHideInShotAndReload.Length; i++)
            {
                ObjectsToHideInShotAndReload[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < ObjectsToHideInShotAndReload.Length; i++)
            {
                ObjectsToHideInShotAndReload[i].SetActive(true);
            }
        }
    }
}
