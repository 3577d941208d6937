using UnityEngine;

/// <summary>
/// A list row that shows one T.
/// </summary>
public abstract class DataCard<T> : MonoBehaviour
{
    public abstract void SetData(T data);
}
