using UnityEngine;

/// <summary>
/// Base of the scene singletons whose state lives in the save file; UpdateSingletons makes every
/// live one read its data again after the file was replaced.
/// </summary>
public abstract class MonoBehaviourSingleton : MonoBehaviour
{
    public abstract void UpdateData();

    public static void UpdateSingletons()
    {
        foreach (var singleton in FindObjectsOfType<MonoBehaviourSingleton>())
        {
            singleton.UpdateData();
        }
    }
}
