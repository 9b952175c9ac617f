/*
 * Using a mission item removes one unit of this asset from the player's inventory after the base
 * effect, which does nothing.
 */
using UnityEngine;

public class MissionItemData : ItemData {
    public MissionItemData() {
    }



    public override void DoTheThing(CharacterStats character) {

        int slotToRemove = -1;


                base.DoTheThing(character);

                // Compares each slot's data by reference to this asset. With several matching
                // slots, the last one wins.
                for (int x = 0; x < GameInfo.current.playerInventory.slots.Count; x++) {
                    Debug.Log("REMOVING ITEM");
                    if (GameInfo.current.playerInventory.slots[x].data == this) {
                        slotToRemove = x;
                    }
                }


                if (slotToRemove != -1) {

            // A stack above one loses a unit through PopOut, while a single unit clears the whole
            // slot.
            if (GameInfo.current.playerInventory.slots[slotToRemove].currentAmount > 1) {
                GameInfo.current.playerInventory.slots[slotToRemove].PopOut();
            } else {
                GameInfo.current.playerInventory.slots[slotToRemove].WipeOutSlot();
            }
                        
                } else {
                    // When no slot holds this asset, only a log message results.
                    Debug.Log("Item " + this.name + " is not inventory");
                }
    }

}
