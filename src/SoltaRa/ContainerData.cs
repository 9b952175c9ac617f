/*
 * Empty IngredientData subclass with no fields or behavior of its own.
 */
using UnityEngine;

public class ContainerData : IngredientData {

	public ContainerData() {}

}
