using UnityEngine;

/// <summary>
/// One in-race career item on the player car. Amount is the number of uses loaded from the garage
/// slot; DoTasks uses one and reports whether it was used.
/// </summary>
public abstract class CareerItemBase : MonoBehaviour
{
    public int Amount;

    public string IconSpriteName;

    public abstract ItemUI.Type GetItemType();

    public abstract bool DoTasks();
}
