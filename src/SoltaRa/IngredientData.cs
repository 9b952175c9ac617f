/*
 * Empty subclass that containers, liquids, minerals, plants and simple loot derive from.
 */
using UnityEngine;

public class IngredientData : ConsumableItemData
{
	public IngredientData(){}
}
