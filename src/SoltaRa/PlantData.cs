/*
 * Empty IngredientData subclass with no fields or behavior of its own.
 */
using UnityEngine;

public class PlantData : IngredientData {

	public PlantData() {}

}
