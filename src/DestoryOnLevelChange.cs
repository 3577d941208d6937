/*
 * Destroys its own GameObject when LevelChange raises OnLevelChanging, subscribing in Start and
 * unsubscribing in OnDestroy.
 */
using UnityEngine;

public class DestoryOnLevelChange : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        LevelChange.OnLevelChanging += OnLoad;
    }
    public void OnDestroy()
    {
        LevelChange.OnLevelChanging -= OnLoad;
    }

    void OnLoad()
    {
        Destroy(gameObject);
    }
}
