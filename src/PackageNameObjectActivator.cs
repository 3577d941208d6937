/*
 * Each time it is enabled, deactivates every object in ShadowRacerGameObjects and activates every
 * object in TakhteGaazGameObjects; both arrays must be assigned and must hold no null entries.
 */
using UnityEngine;

public class PackageNameObjectActivator : MonoBehaviour
{

    public GameObject[] ShadowRacerGameObjects;

    public GameObject[] TopSpeedGameObjects;

    public GameObject[] TakhteGaazGameObjects;
    // Use this for initialization
    void OnEnable()
    {
        foreach (var obj in ShadowRacerGameObjects)
            obj.SetActive(false);
        foreach (var obj in TakhteGaazGameObjects)
            obj.SetActive(true);
    }
}
