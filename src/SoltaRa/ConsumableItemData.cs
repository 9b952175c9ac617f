/*
 * Empty ItemData subclass that catalysts, ingredients, refiners and throwables derive from.
 */
using UnityEngine;

public class ConsumableItemData : ItemData
{
	public ConsumableItemData(){}
}
