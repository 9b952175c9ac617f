/*
 * ScriptableObject asset that holds an array of item data entries.
 */
using UnityEngine;

public class ItemBD : ScriptableObject
{
    public ItemData[] items;
}
