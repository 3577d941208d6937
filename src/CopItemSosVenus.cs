/*
 * Career item that uses the same pattern with enemy cars built from the "venus_police_sos" record.
 * One frame after Init, it creates Amount cars, tags each one SOS, adds a SosController, removes
 * DontDestroyMe and makes the car inactive. Each DoTasks call hands the next car to
 * CareerFlowManager.SpawnSos and decrements Amount.
 */
using System;
using System.Collections;
using UnityEngine;

public class CopItemSosVenus : CareerItemBase ,Iinitializable
{
    GameObject[] SpawnedObjects;
    int currentIndex ;

    public override ItemUI.Type GetItemType()
    {
        return ItemUI.Type.SosVenus;
    }

    public override bool DoTasks()
    {
        if (Amount <= 0 || SpawnedObjects == null)
            return false;
        
        CarFactory factory = CarFactory.GetCarFactory();
        GameObject clone = SpawnedObjects[currentIndex++];
        CareerFlowManager.GetFlowManager().SpawnSos(clone);

        Amount--;
        return true;
    }

    public void Init()
    {
        currentIndex = 0;
        SpawnedObjects = null;
        StartCoroutine(DelayedLoad());
    }

    IEnumerator DelayedLoad()
    {
        yield return null;
        CarFactory factory = CarFactory.GetCarFactory();
        // If no record has this ID, CarData is null and is passed to CreateEnemyCar for every
        // clone.
        CareerEnemyCarData CarData = Array.Find(factory.EnemyCarDatas,
            p => p.ID == "venus_police_sos");
        SpawnedObjects = new GameObject[Amount];
        for (int i = 0; i < Amount; i++)
        {
            GameObject clone = factory.CreateEnemyCar(CarData, false, false);
            clone.tag = "SOS";
            clone.AddComponent<SosController>();
            // DestroyImmediate removes the component right away rather than at the end of the
            // frame.
            DestroyImmediate(clone.GetComponent<DontDestroyMe>());
            GameManagerAgent.SetEnemyAdtiveState(clone, false, 0f);
            SpawnedObjects[i] = clone;
        }
    }
}
