using UnityEngine;

public static class TransformHelper
{
    /// <summary>
    /// Destroys every child at once, so the parent is empty before new children are added.
    /// </summary>
    public static void ClearChildren(this Transform parent)
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Object.DestroyImmediate(parent.GetChild(i).gameObject);
        }
    }
}
