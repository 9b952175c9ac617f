/*
 * Ingredient data type that adds one integer power value.
 */
using UnityEngine;

public class AcceleratorData : IngredientData {
    public int power;
}
