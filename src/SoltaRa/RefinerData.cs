/*
 * Empty ConsumableItemData subclass with no fields or behavior of its own.
 */
using UnityEngine;

public class RefinerData : ConsumableItemData
{
	public RefinerData() {}
}
