/*
 * Holds every career level and prepares the enemies of the level at GameManager's current wave
 * index. For car entries, it builds an enemy car through CarFactory and stores it in the entry.
 * For copter entries, it copies a reference to the factory's matching weapon tuning. Through
 * ILocalizeKeys it also reports the localization keys of all levels. SetUpEnemies needs
 * GameManager and CarFactory to be ready, and CareerModeWaveIndex must be a valid index into
 * datas.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CareerJobs : MonoBehaviour, ILocalizeKeys
{
    public CareerData[] datas;
    public void SetUpEnemies()
    {
        var data = datas[GameManager.Instance.CareerModeWaveIndex];
        
        CarFactory factory = CarFactory.GetCarFactory();

        for (int i = 0; i < data.Enemies.Length; i++)
        {
            // An entry with an empty ID is skipped, so its Obj or extraData keeps whatever value
            // it already had.
            if (string.IsNullOrEmpty(data.Enemies[i].ID))
                continue;
            if (data.Enemies[i].type == EnemyVehichleData.Type.Car)
            {
                 
                // Array.Find returns null when no enemy car record has this ID, and that null is
                // passed straight to CreateEnemyCar. The second argument is true only in police
                // career mode.
                var enemy = factory.CreateEnemyCar(
                    Array.Find(factory.EnemyCarDatas, p => p.ID == data.Enemies[i].ID), 
                    GameManager.Instance.careerGameMode == CareerGameMode.police,
                    data.Enemies[i].IsScort
                    );  
                data.Enemies[i].Obj = enemy;
            }
            else if (data.Enemies[i].type == EnemyVehichleData.Type.Copter)
            {
                var copter = Array.Find(factory.CoptersData, x => x.ID == data.Enemies[i].ID);
                if (copter != null)
                {
                    // CopterExtraData is a class, so this entry and the factory share one
                    // instance. Changing the entry's tuning also changes it for every other copter
                    // that uses this ID.
                    data.Enemies[i].extraData = copter.data;
                }
                else
                {
                    Debug.LogErrorFormat("ID: {0} Not Found For copter datas in Car Factory", data.Enemies[i].ID);
                }
            }
        }
    }


    public string[] GetKeys()
    {
        List<string> result = new List<string>();
        // Checking for null in the loop condition means that a null datas array returns an empty
        // array instead of throwing.
        for (int i = 0; datas != null && i < datas.Length; i++)
        {
            if(!string.IsNullOrEmpty(datas[i].KEY_TO_LOCALIZATION))
                result.Add(datas[i].KEY_TO_LOCALIZATION);
            if(!string.IsNullOrEmpty(datas[i].StoryLocalizationKey))
                result.Add(datas[i].StoryLocalizationKey);
            if (!string.IsNullOrEmpty(datas[i].CustomDestroyLocalizationKey))
                result.Add(datas[i].CustomDestroyLocalizationKey);
        }
        return result.ToArray();
    }
}
