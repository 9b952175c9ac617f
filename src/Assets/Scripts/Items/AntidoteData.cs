/*
 * Consumable item data type that adds no members of its own.
 */
using UnityEngine;

public class AntidoteData : ConsumableItemData {
}
