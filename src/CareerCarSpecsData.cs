/*
 * Finds the shared CarData record for a career car by matching prefab names in CarsDataCollection.
 * Init tries up to three names in priority order and logs an error if none of them match. Init
 * must run before carData is read, because carData stays null until then.
 */
using UnityEngine;

public class CareerCarSpecsData : MonoBehaviour
{
    public CarData carData { get; private set; }

    public void Init(CareerCarData careerData)
    {
        if (!string.IsNullOrEmpty(careerData.CarDataPrefabName))
        {
            carData = CarsDataCollection.Instance.CarsData.Find(p => p.MainObjectPrefab.name == careerData.CarDataPrefabName);
        }
        // Each fallback runs only while carData is still null, so the earliest match wins. For
        // example, if CarDataPrefabName matches, the PrefabResource and Prefab names are never
        // compared.
        if (carData == null && careerData.PrefabResource != null && !string.IsNullOrEmpty(careerData.PrefabResource.name))
        {
            carData = CarsDataCollection.Instance.CarsData.Find(p => p.MainObjectPrefab.name == careerData.PrefabResource.name);
        }
        if (carData == null && careerData.Prefab != null && !string.IsNullOrEmpty(careerData.Prefab.name))
        {
            carData = CarsDataCollection.Instance.CarsData.Find(p => p.MainObjectPrefab.name == careerData.Prefab.name);
        }
        if (carData == null)
        {
            Debug.LogErrorFormat("Could not find CarData for {0}-{1}", careerData.CarBrandName, careerData.CarModelName);
        }
    }
}
