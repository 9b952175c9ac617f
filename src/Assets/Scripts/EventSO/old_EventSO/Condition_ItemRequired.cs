/*
 * Scans the player inventory's slots for one whose data equals the given ItemData. It returns
 * presence for inInventory and absence for NOTInInventory.
 */
using UnityEngine;

public class Condition_ItemRequired : EventSO_Condition {
	public enum ItemInInventory{inInventory, NOTInInventory}

	public ItemData item;
	public ItemInInventory itemIs;

	bool inInventory;

	public override bool Check(){
		bool result = false;
		inInventory = false;

		// When there is no inventory, result stays false, even for NOTInInventory.
		if(GameInfo.current.playerInventory != null){
			for(int i = 0; i < GameInfo.current.playerInventory.slots.Count; i++)
			{
				// The loop does not stop at the first match, but repeated matches leave the same
				// answer.
				if(GameInfo.current.playerInventory.slots[i].data == item)
				{
					inInventory = true;
				}
			}
			
			if(itemIs == ItemInInventory.inInventory)
			{
				if(inInventory)
				{
					result = true;
				}else{
					result = false;
				}
			}else{
				if(itemIs == ItemInInventory.NOTInInventory)
				{
					if(inInventory)
					{
						result= false;
					}else{
						result = true;
					}
				}
			}
		}
		return result;
	}
}
