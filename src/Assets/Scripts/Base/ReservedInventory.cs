/*
 * Lets one inventory's slots be set aside and emptied, then restored later, and saves and loads
 * the set-aside slots. ReserveAndClear records the slots, clears the inventory list and wipes
 * every battle-item slot. RecoverInventory adds each reserved unit back into
 * GameInfo.current.playerInventory and then empties the reserve. Saving writes name and count
 * pairs under "Reserved Inventory", and loading rebuilds the reserved slots from them.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReservedInventory : MonoBehaviour, GameInfo.Isaveable<SaveData> {

    public List<InventorySlot> reservedSlots = new List<InventorySlot>();

    /// <summary>
    /// Stores the same slot objects, not copies. ClearInventory then clears the list instead of
    /// wiping the slots, so the reserved slots keep their contents.
    /// </summary>
    private void ReserveInventory(Inventory inventoryToReserve)
    {
        reservedSlots.Clear();

        for (int i = 0 ; i < inventoryToReserve.slots.Count ; i++)
        {
            reservedSlots.Add(inventoryToReserve.slots[i]);
        }
    }

    private void ClearInventory(Inventory inventoryToClear)
    {
        inventoryToClear.slots.Clear();
        // Battle slots are wiped in place, not removed, so the battle bar keeps its size.
        ClearBattleItems();
    }

    private void ClearBattleItems()
    {
        for(int i = 0; i < GameInfo.current.battleItems.slots.Count; i++)
        {
            GameInfo.current.battleItems.slots[i].WipeOutSlot();
        }
    }

    public void ReserveAndClear(Inventory inventory)
    {
        ReserveInventory(inventory);
        ClearInventory(inventory);
    }

    /// <summary>
    /// Restores into the player inventory whichever inventory was reserved, one unit at a time, so
    /// units restack; a reserved slot of 4 gives four AddItem calls. Battle links are not restored.
    /// An empty reserve only logs.
    /// </summary>
    public void RecoverInventory()
    {
        if (reservedSlots.Count > 0) {
            for (int i = 0; i < reservedSlots.Count; i++)
            {
                for (int j = 0; j < reservedSlots[i].currentAmount; j++)
                {
                    GameInfo.current.playerInventory.AddItem(new Item(reservedSlots[i].data));
                }
            }
            reservedSlots.Clear();
        }
        else
        {
            Debug.Log("Reserved inventory is EMPTY!");
        }



    }

    public void SaveInfo(SaveDataStrings data, int fileIndex)
    {
        List<SaveDataStrings.DataString> reservedInventory = new List<SaveDataStrings.DataString>();

        for (int i = 0; i < reservedSlots.Count; i++)
        {
            // Slots without data are left out, so the pack holds only real stacks.
            if (reservedSlots[i].data != null)
            {
                reservedInventory.Add(data.SetData(reservedSlots[i].data.name, reservedSlots[i].currentAmount.ToString()));
            }
        }

        SaveDataStrings.DataPack reservedInventoryPack = new SaveDataStrings.DataPack("Reserved Inventory", reservedInventory);

        data.SetPack(reservedInventoryPack);
    }

    /// <summary>
    /// Replaces the reserve with the saved records. An unknown name gives null data and a cap of 0,
    /// and an unparsable count gives 0.
    /// </summary>
    public void LoadInfo(SaveDataStrings data)
    {
        SaveDataStrings.DataPack reservedInventory = data.GetDataPack("Reserved Inventory");
        reservedSlots.Clear();


        for (int i = 0; i < reservedInventory.datalist.Count; i++)
        {
            InventoryItems_Variables items = ArtisticVariablesController.current.GetComponent<InventoryItems_Variables>();

            ItemData thisData = null;

            for (int j = 0; j < items.items.Length; j++)
            {
                if (reservedInventory.datalist[i].datalist[0] == items.items[j].name)
                {
                    thisData = (ItemData)items.items[j];
                }

            }

            int currentStack;
            int.TryParse(reservedInventory.datalist[i].datalist[1], out currentStack);

            InventorySlot newSlot = new InventorySlot();
            int maxStack = newSlot.SetMaxAmount(thisData);

            reservedSlots.Add(new InventorySlot(thisData, maxStack, currentStack));
        }
    }

}
