/*
 * Hides the Player-tagged car by disabling every renderer beneath it except those whose name
 * contains "tire", ignoring case.
 */
using UnityEngine;

public class PlayerCarHider : MonoBehaviour
{


    // Use this for initialization
    void Start()
    {
    }

    void HidePlayerCar()
    {
        var Car = GameObject.FindWithTag("Player");
        var allRenderers = Car.GetComponentsInChildren<Renderer>();
        foreach (var renderer in allRenderers)
        {
            if (renderer.name.ToLower().Contains("tire"))
            {
                continue;
            }
            renderer.enabled = false;
        }
    }
}
