/*
 * Empty IngredientData subclass with no fields or behavior of its own.
 */
using UnityEngine;

public class MineralData : IngredientData {

	public MineralData() {}

}
