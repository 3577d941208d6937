/*
 * Temporarily slows a car. Acceleration is set to 9, the speed percent is eased to the car's
 * minimum over 0.5 seconds and held for 1 second, and then the original acceleration is restored.
 */
using System.Collections;
using UnityEngine;

public class SmokeEnemyAgent : MonoBehaviour
{
    bool inUse; 
    public void DoJob(CarMove carMove)
    {
        // While a run is active, further calls are ignored, so runs never stack or overwrite the
        // saved acceleration.
        if (!inUse)
            StartCoroutine(DoingJob(carMove));
    }

    const float timeToModifySpeed = 0.5f;
    const float timeToHoldAccletation = 1.5f;

    IEnumerator DoingJob(CarMove carMove)
    {
        
        inUse = true; 
        float realAccleration = carMove.acceleration;
        carMove.acceleration = 9f;
        float x = 0;
        float startingPercent = carMove.CurrentPercentOfSpeed;
        while (x < timeToModifySpeed)
        {
            // The speed eases from the starting percent to the minimum over 0.5 seconds. For
            // example, at x = 0.25 it is halfway there.
            carMove.CurrentPercentOfSpeed = Mathf.Lerp(startingPercent, carMove.percentOfMinSpeed, x / timeToModifySpeed);
            x += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(1f);

        carMove.acceleration = realAccleration;
        inUse = false;
    }
}
