/*
 * Empty ItemData subclass that weapon and skill token data derive from.
 */
using UnityEngine;


public class EquipableData : ItemData {

	public EquipableData(){}

}
