/*
 * Career item that spawns Amount inactive SOS motorbikes one frame after Init. Each DoTasks call
 * then releases the next motorbike through CareerFlowManager at 60% speed. Init resets the index
 * and the array before it starts the coroutine. Until the spawn finishes, and once Amount reaches
 * zero, DoTasks returns false.
 */
using System;
using System.Collections;
using UnityEngine;

public class CopItemSosMotor : CareerItemBase, Iinitializable
{
    GameObject MotorPrefab;
    GameObject[] SpawnedMotors;

    int currentIndex;

    // Use this for initialization
    void Start()
    {
        MotorPrefab = CarFactory.GetCarFactory().SosMotorPrefab;
    }

    public override ItemUI.Type GetItemType()
    {
        return ItemUI.Type.SosMotor;
    }

    public override bool DoTasks()
    {
        if (Amount <= 0 || SpawnedMotors == null)
            return false;

        var go = CareerFlowManager.GetFlowManager().SpawnMotorSos(SpawnedMotors[currentIndex ++]);
        go.GetComponent<CarMove>().CurrentPercentOfSpeed = 0.6f;
        Amount--;
        return true;
    }

    IEnumerator DelayedLoad()
    {
        // Spawning waits one frame. Any DoTasks call before then sees a null array and returns
        // false.
        yield return null;
        // The array is sized to Amount at spawn time, and each DoTasks decrements Amount while it
        // increments currentIndex. With Amount 3, indexes 0, 1 and 2 are used as Amount drops from
        // 3 to 0.
        SpawnedMotors = new GameObject[Amount];
        for (int i = 0; i < Amount; i++)
        {
            SpawnedMotors[i] = Instantiate(MotorPrefab);
            SpawnedMotors[i].tag = "SOS";
            SpawnedMotors[i].AddComponent<SosController>();
            var targetFinder = SpawnedMotors[i].GetComponentInChildren<TargetFinder>();
            // A comma-separated list lets the finder target objects tagged either Enemy or Scort.
            targetFinder.TargetTag = "Enemy,Scort";
            targetFinder.UpdateOnSosSpawn = true;
            targetFinder.Unique = false;
            GameManagerAgent.SetEnemyAdtiveState(SpawnedMotors[i], false, 0);
        }
    }

    public void Init()
    {
        currentIndex = 0;
        SpawnedMotors = null;
        StartCoroutine(DelayedLoad());
    }
}
