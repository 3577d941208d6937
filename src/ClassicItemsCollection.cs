using System;

/// <summary>
/// Classic-mode items the player owns, saved as "ClassicItems.data": spare lives for the save-me
/// offer and the double-coin flag.
/// </summary>
[Serializable]
public class ClassicItemsCollection
{
    public safeInt ExtraLifes = 0;

    public bool x2Coin;
}
