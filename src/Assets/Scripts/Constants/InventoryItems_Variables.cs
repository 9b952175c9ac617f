/*
 * On Start, loads every ItemData asset under Resources/Scriptable_Objects/Items into items,
 * replacing whatever the inspector held.
 */
using UnityEngine;

public class InventoryItems_Variables : MonoBehaviour
{
    public ScriptableObject[] items;

    
    void Start()
    {
        items = Resources.LoadAll<ItemData>("Scriptable_Objects/Items");
        
    }
}
