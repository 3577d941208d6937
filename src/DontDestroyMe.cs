/*
 * Keeps its whole root hierarchy alive across scene loads, then destroys it immediately when the
 * level being loaded is named in DestroyInScenes.
 */
using UnityEngine;
using System.Collections.Generic;

public class DontDestroyMe : MonoBehaviour
{
    public List<string> DestroyInScenes;

    void Awake()
    {
        DontDestroyOnLoad(transform.root.gameObject);

        LevelChange.OnLevelChanging += OnLevelChanging;
    }

    void OnDestroy()
    {
        LevelChange.OnLevelChanging -= OnLevelChanging;
    }

    void OnLevelChanging()
    {
        if (DestroyInScenes.Contains(LevelChange.loadingLevelName))
        {
            DestroyImmediate(transform.root.gameObject);
        }
    }
}
