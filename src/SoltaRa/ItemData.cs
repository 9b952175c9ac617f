/*
 * ScriptableObject base holding the shared item fields. Subclasses override DoTheThing for
 * stat-level effects and useItem for battle use, and both do nothing here.
 */
using UnityEngine;
using TMPro;
using System;

[Serializable]
public class ItemData : ScriptableObject {

  public int ID;
	public Sprite icon;
	public string itemName;
	public bool isBattleItem;
  public string description;
  public int value;

	public ItemData () {
	
	}

  public virtual void DoTheThing(CharacterStats character)
  {

  }

  public virtual void useItem(CharacterController user){


	}

}
