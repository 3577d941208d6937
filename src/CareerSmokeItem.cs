using System.Collections;
using UnityEngine;

/// <summary>
/// Smoke screen: while it lasts, enemy gunners behind the player cannot see to shoot (EnemyShot
/// reads IsInUse), and enemy cars close behind are slowed down.
/// </summary>
public class CareerSmokeItem : CareerItemBase
{
    const float SmokeTime = 5f;
    const float SlowDownRange = 40f;

    public static bool IsInUse { get; private set; }

    public override ItemUI.Type GetItemType()
    {
        return ItemUI.Type.smoke;
    }

    public override bool DoTasks()
    {
        // A second smoke while one is running is refused and keeps its unit.
        if (Amount <= 0 || IsInUse)
            return false;

        Amount--;
        StartCoroutine(Smoking());
        return true;
    }

    IEnumerator Smoking()
    {
        IsInUse = true;
        CarMove[] cars = FindObjectsOfType<CarMove>();
        for (int i = 0; i < cars.Length; i++)
        {
            if (!cars[i].enabled || !(cars[i].CompareTag("Enemy") || cars[i].CompareTag("Scort")))
                continue;
            float behind = transform.position.z - cars[i].transform.position.z;
            if (behind < 0 || behind > SlowDownRange)
                continue;
            SmokeEnemyAgent agent = cars[i].GetComponent<SmokeEnemyAgent>();
            if (agent == null)
                agent = cars[i].gameObject.AddComponent<SmokeEnemyAgent>();
            agent.DoJob(cars[i]);
        }
        yield return new WaitForSeconds(SmokeTime);
        IsInUse = false;
    }

    void OnDestroy()
    {
        // The flag is static, so a smoke cut short by a scene change must not stay on.
        IsInUse = false;
    }
}
