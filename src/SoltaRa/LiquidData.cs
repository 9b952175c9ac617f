/*
 * Ingredient that adds one public speed value to IngredientData.
 */
using UnityEngine;


public class LiquidData : IngredientData {

	public int speed;

	public LiquidData() {
	
	}
}
