/*
 * Serializable pair of an item type and its count, kept as safeInt.
 */
using UnityEngine;

[System.Serializable]
public class ItemCardProperties
{
    public ItemMaster.ItemType itemType;
    public safeInt itemCount;
    
}
