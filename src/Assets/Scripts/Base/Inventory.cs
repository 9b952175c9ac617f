/*
 * Keeps stacks of items in a list of InventorySlot objects, used both for the character bag and
 * for the fixed battle-item bar. AddItem stacks a unit into a partly filled slot with the same
 * data, or else into the first empty slot, or else into a new appended slot. A bag slot whose
 * inBattle holds an index also mirrors the addition into GameInfo.current.battleItems. Removing or
 * using an item decrements a stack; at the last unit, bag slots are removed from the list and
 * battle slots are wiped in place. Every instance hooks the save and load events in Awake, and
 * SaveInfo and LoadInfo act only for the player inventory and the battle items. Once both have
 * saved, the static AllInventoriesSaved event is raised once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Component that only exposes an array of accessory data entries.
/// </summary>
public class EquipableGear : MonoBehaviour
{
    public AccesoryData[] gear;
}

public class Inventory : MonoBehaviour, GameInfo.Isaveable<SaveData>
{
    /// <summary>
    /// CharacterBag is the only value this code checks; it turns on mirroring of stacked items into
    /// the battle-item inventory.
    /// </summary>
    public enum InventoryClass { CharacterBag, CharacterBattle };                               //used to signal the inventory class and know wich items have limitations
    /// <summary>
    /// Handler signature for AllInventoriesSaved, which receives the same save data and file index
    /// that SaveInfo got.
    /// </summary>
    public delegate void allinventoriesOK(SaveDataStrings saveData, int fileIndex);

    public InventoryClass inventoryClass;
    public int maxSlots;

    public ItemBD dataBase;

    /// <summary>
    /// Bag inventories grow and shrink this list. The battle-item inventory keeps its slot count
    /// and empties slots in place, so indexes stored in inBattle and the positional load of battle
    /// items stay valid.
    /// </summary>
    public List<InventorySlot> slots = new List<InventorySlot>();
    /// <summary>
    /// Scratch list used only by Sort to collect the regrouped slots; Sort empties it again at the
    /// end.
    /// </summary>
    public List<InventorySlot> tempInv = new List<InventorySlot>();


	/// <summary>
	/// Subscribes every instance, whatever it represents, to both events; SaveInfo and LoadInfo
	/// then decide by identity whether this instance takes part.
	/// </summary>
	public void Awake ()
    {
        CharacterStats.AllCharactersSaved += SaveInfo;
        GameInfo.GameInfoLoadedFromData += LoadInfo;
    }

    /// <summary>
    /// Adds the item to this inventory, then links its slot to the first empty battle-item slot
    /// through Reference. The empty-slot and append branches write into
    /// GameInfo.current.playerInventory while indexing this list, so the method assumes this
    /// instance is the player inventory.
    /// </summary>
    public void AddItemToBattleItems(Item item)
    {
        int indexFrom = FindItemInInventory(item);

        if(indexFrom != -1)
        {
            item.inInventory = true;

            slots[indexFrom].PopIn(item);
            // When stacking into a bag slot that is already linked to the battle bar, the same
            // unit is also added to the battle items so both counts move together.
            if (inventoryClass == InventoryClass.CharacterBag)
            {
                if (slots[indexFrom].inBattle != -1)
                {
                    GameInfo.current.battleItems.AddItem(item);
                }
                
            }
        }
        else
        {
            indexFrom = FindAvailableSlot(item);

            if(indexFrom != -1)
            {
                GameInfo.current.playerInventory.slots[indexFrom].PopIn(item);
            }
            else
            {
                GameInfo.current.playerInventory.AddItem(item);
                // AddItem appended a new slot because no empty one existed, so the new stack is
                // the last element.
                indexFrom = slots.Count - 1;
            }
        }

        // If every battle slot is filled, indexTo is -1 and the Reference call below does nothing.
        int indexTo = SetBattleMenuIndex();

        int indexRef = indexFrom;
        slots[indexRef].Reference(GameInfo.current.battleItems, indexTo);
    }

    /// <summary>
    /// Returns the index of the first battle-item slot whose data is null, or -1 when all are
    /// filled. For example, with battle slots holding [A, empty, B], the result is 1.
    /// </summary>
    private int SetBattleMenuIndex()
    {
        int index = -1;
        int temp;

        if(index == -1)
        {
            temp = -1;
            for(int i = 0; i < GameInfo.current.battleItems.slots.Count; i++)
            {
                if(GameInfo.current.battleItems.slots[i].data == null)
                {
                    temp = i;
                    break;
                }
                else
                {
                    temp = -1;
                }
            }
        }
        else
        {
            temp = index;
        }

        return temp;
    }

    /// <summary>
    /// Stacks one unit and always returns true. It first looks for a partly filled stack of the
    /// same data. Failing that, it uses the first empty slot, and otherwise it appends a new slot
    /// starting at count 1. For example, adding a unit when the only matching slot is at 15/15:
    /// FindItemInInventory skips the full stack, so the unit lands in an empty or new slot.
    /// Achievement and skill-token checks run after every addition.
    /// </summary>
    public bool AddItem(Item item)
    {
        int index = FindItemInInventory(item);                                      

        if(index != -1)
        {                                                                          
            if (slots[index].currentAmount < slots[index].maxAmount)
            {
                item.inInventory = true;
                slots[index].PopIn(item);

                if (inventoryClass == InventoryClass.CharacterBag)
                {
                    // Only bag slots with a battle link mirror the unit, and only in this stacking
                    // branch.
                    if (slots[index].inBattle != -1)
                    {
                        GameInfo.current.battleItems.AddItem(item);
                    }
                }
            }
            else
            {
                InventorySlot newSlot = new InventorySlot(item.data);
                slots.Add(newSlot);
            }

            GameInfo.current.CheckAccesoryAchievement();
            GameInfo.current.CheckArmorAchievement();
            GameInfo.current.CheckWeaponsAchievement();
            GameInfo.current.CheckSkillTokens();


            return true;
        }
        else
        {
            // An empty slot still has data null and count 0, so PopIn sets its data and cap and
            // raises the count to 1.
            index = FindAvailableSlot(item);

            if(index != -1)
            {
                slots[index].PopIn(item);
            }
            else
            {
                // The new slot takes its cap from the item type through SetMaxAmount and starts
                // with one unit.
                InventorySlot newSlot = new InventorySlot(item.data);
                slots.Add(newSlot);
            }

            GameInfo.current.CheckAccesoryAchievement();
            GameInfo.current.CheckArmorAchievement();
            GameInfo.current.CheckWeaponsAchievement();
            GameInfo.current.CheckSkillTokens();
            
            return true;
        }
    }

    /// <summary>
    /// Takes one unit off the given slot. At the last unit, the battle-item inventory wipes the
    /// slot so positions are preserved, while other inventories drop the slot from the list.
    /// </summary>
    public void RemoveItem(InventorySlot slot)
    {
        if(slot.currentAmount > 1)
        {
            slot.PopOut();
        }
        else
        {
            if(GameInfo.current.battleItems == this)
            {
                slot.WipeOutSlot();
            }
            else
            {
                slots.Remove(slot);
            }
        }
    }

    /// <summary>
    /// The loop does not stop at the first match, so it is the last slot holding that data that
    /// loses a unit. For example, with two potion stacks at indexes 2 and 5, index 5 is
    /// decremented.
    /// </summary>
    public void RemoveItem(Item item)
    {
        int index = -1;

        for(int i = 0; i < slots.Count; i++)
        {
            if (slots[i].data == item.data)
            {
                index = i;
            }
        }

        if(index != -1)
        {
            RemoveItem(slots[index]);
        }

    }

    /// <summary>
    /// Applies the item's effect to the character before the count changes. The last unit wipes the
    /// slot, and outside the battle items the wiped slot is also removed from the list.
    /// </summary>
    public void UseItem(InventorySlot slot, CharacterStats character)
    {
        slot.data.DoTheThing(character);

        if (slot.currentAmount > 1)
        {
            slot.PopOut();
        }
        else
        {
            slot.WipeOutSlot();
            if (GameInfo.current.battleItems != this)
            {
                slots.Remove(slot);
            }
        }
    }

    /// <summary>
    /// After use the slot's current state is copied into inventoryTo at indexTo. If the last unit
    /// was used, that copy carries null data and count 0.
    /// </summary>
    public void UseReferencedItem(InventorySlot slot, CharacterStats character, Inventory inventoryTo, int indexTo)     //used from BattleItems to CharacterBag
    {
        UseItem(slot, character);
        slot.Reference(inventoryTo, indexTo);
    }

    //uses index positions to move slots
    public void MoveSlot(int fromIndex, int toIndex)      //used from inventory to battleitems
    {
        InventorySlot temp = slots[fromIndex];
        slots[toIndex].Insert(temp.data, temp.currentAmount, temp.maxAmount);
        temp.WipeOutSlot();
    }

    //using inventory lists to move slots
    public void MoveSlot(Inventory fromInventory, int fromIndex, Inventory toInventory, int toIndex)
    {
        InventorySlot temp = fromInventory.slots[fromIndex];
        toInventory.slots[toIndex].Insert(temp.data, temp.currentAmount, temp.maxAmount);
        fromInventory.slots[fromIndex].WipeOutSlot();
    }

    //using slots and inventory lists to move slots
    public bool MoveSlot(InventorySlot slot, Inventory to)        //One slot to target inventory, for Artisan
    {
        if(slot.currentAmount > 0)
        {
            for(int i = 0 ; i < slot.currentAmount ; i++)
            {
                to.AddItem(new Item(slot.data));
            }
            slot.WipeOutSlot();
            return true;
        }
        else
        {
            return false;
        }
    }
    

    /// <summary>
    /// Scans every slot, and the index == -1 test keeps the first one whose data is null. Returns
    /// -1 if there is none.
    /// </summary>
    private int FindAvailableSlot(Item item)        //when item not found (index = -1) show next void slot!
    {
        int i = 0;
        int index = -1;
        bool boolean = false;

        while(!boolean && i < slots.Count )
        {
            if(slots[i].data == null && index == -1)
            {
                index = i;
            }

            i++;
        }

        return index;
    }

    /// <summary>
    /// Returns the first slot with the same data whose count is above 0 and below its cap, or -1.
    /// Full stacks and empty slots never match. With a cap of 1, as for weapons and accessories, no
    /// slot can qualify, so each such item goes into its own slot.
    /// </summary>
    public int FindItemInInventory(Item item)                       
    {
        int i = 0;
        int index = -1;
        bool boolean = false;

        while (!boolean && i < slots.Count)
        {
            if (slots[i].data == item.data && slots[i].currentAmount > 0 && slots[i].currentAmount < slots[i].maxAmount)
            {
                index = i;
                boolean = true;
            }

            i++;
        }

        return index;
    }

    /// <summary>
    /// Adds the items one at a time in list order, so each goes through the full AddItem placement
    /// and achievement checks.
    /// </summary>
    public void AddList(List<Item> itemsToAdd)
    {
        for (int i = 0; i < itemsToAdd.Count; i++)
        {
            AddItem(itemsToAdd[i]);
        }
    }

    /// <summary>
    /// Removes one unit per list entry, each from the last slot holding that data.
    /// </summary>
    public void RemoveList(List<Item> itemsToRemove)
    {
        for (int i = 0; i < itemsToRemove.Count; i++)
        {
            RemoveItem(itemsToRemove[i]);
        }
    }

    /// <summary>
    /// Stops at the first slot with a positive count. An empty list, or one made only of wiped
    /// slots, counts as empty.
    /// </summary>
    public bool isEmpty()
    {
        int i = 0;
        bool boolean = false;

        while(i < slots.Count && !boolean)
        {
            boolean = slots[i].currentAmount > 0;
            i++;
        }

        return !boolean;
        
    }

    /// <summary>
    /// Makes one forward pass that moves each slot back by at most one position into an empty
    /// predecessor. For example, counts [0, 0, 5] become [0, 5, 0] after one call, not [5, 0, 0].
    /// </summary>
    public void Arrange()
    {
        for(int i = 1 ; i < slots.Count; i++)
        {
            if(slots[i-1].currentAmount == 0)
            {
                slots[i].CopySlotTo(slots[i - 1]);
                slots[i].WipeOutSlot();
            }
        }
    }

    /// <summary>
    /// Pulls matching slots out in a fixed group order and then appends them back. Slots that match
    /// no group, including empty ones, stay at the front in their original order. Catalysts follow,
    /// starting with those whose type is the enum's default value and then the named types in the
    /// order below; weapons, accessories and skill tokens come last. For example, [weapon W, empty,
    /// Knight catalyst K, other item O] becomes [empty, O, K, W].
    /// </summary>
    public void Sort()
    {
        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].data != null)
            {
                // GetType equality matches only that exact class, so a subclass of CatalystData
                // would fall outside every group.
                if (slots[i].data.GetType() == typeof(CatalystData))
                {
                    CatalystData newData = (CatalystData)slots[i].data;
                    if (newData.type == default(CatalystData.CatalystType))
                    {
                        tempInv.Add(slots[i]);
                        // Removing shifts the next slot into position i; the post-decrement makes
                        // the loop look at position i again so that slot is not skipped.
                        slots.Remove(slots[i--]);
                    }
                }
            }
        }

        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].data != null)
            {
                if (slots[i].data.GetType() == typeof(CatalystData))
                {
                    CatalystData newData = (CatalystData)slots[i].data;
                    if (newData.type == CatalystData.CatalystType.Radiance)
                    {
                        tempInv.Add(slots[i]);
                        slots.Remove(slots[i--]);
                    }
                }
            }
        }

        for (int i = 0; i < slots.Count; i++)
        {
            if(slots[i].data != null)
            {
                if(slots[i].data.GetType() == typeof(CatalystData))
                {
                    CatalystData newData = (CatalystData)slots[i].data;
                    if(newData.type == CatalystData.CatalystType.Knight)
                    {
                        tempInv.Add(slots[i]);
                        slots.Remove(slots[i--]);
                    }
                }
            }
        }

        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].data != null)
            {
                if (slots[i].data.GetType() == typeof(CatalystData))
                {
                    CatalystData newData = (CatalystData)slots[i].data;
                    if (newData.type == CatalystData.CatalystType.Scholar)
                    {
                        tempInv.Add(slots[i]);
                        slots.Remove(slots[i--]);
                    }
                }
            }
        }

        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].data != null)
            {
                if (slots[i].data.GetType() == typeof(CatalystData))
                {
                    CatalystData newData = (CatalystData)slots[i].data;
                    if (newData.type == CatalystData.CatalystType.Warrior)
                    {
                        tempInv.Add(slots[i]);
                        slots.Remove(slots[i--]);
                    }
                }
            }
        }


        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].data != null)
            {
                if (slots[i].data.GetType() == typeof(CatalystData))
                {
                    CatalystData newData = (CatalystData)slots[i].data;
                    if (newData.type == CatalystData.CatalystType.Archer)
                    {
                        tempInv.Add(slots[i]);
                        slots.Remove(slots[i--]);
                    }
                }
            }
        }


        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].data != null)
            {
                if (slots[i].data.GetType() == typeof(CatalystData))
                {
                    CatalystData newData = (CatalystData)slots[i].data;
                    if (newData.type == CatalystData.CatalystType.Thief)
                    {
                        tempInv.Add(slots[i]);
                        slots.Remove(slots[i--]);
                    }
                }
            }
        }




        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].data != null)
            {
                if (slots[i].data.GetType() == typeof(CatalystData))
                {
                    CatalystData newData = (CatalystData)slots[i].data;
                    if (newData.type == CatalystData.CatalystType.Barbarian)
                    {
                        tempInv.Add(slots[i]);
                        slots.Remove(slots[i--]);
                    }
                }
            }
        }


        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].data != null)
            {
                if (slots[i].data.GetType() == typeof(CatalystData))
                {
                    CatalystData newData = (CatalystData)slots[i].data;
                    if (newData.type == CatalystData.CatalystType.Clarity)
                    {
                        tempInv.Add(slots[i]);
                        slots.Remove(slots[i--]);
                    }
                }
            }
        }

        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].data != null)
            {
                if (slots[i].data.GetType() == typeof(CatalystData))
                {
                    CatalystData newData = (CatalystData)slots[i].data;
                    if (newData.type == CatalystData.CatalystType.Isolation)
                    {
                        tempInv.Add(slots[i]);
                        slots.Remove(slots[i--]);
                    }
                }
            }
        }

        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].data != null)
            {
                if (slots[i].data.GetType() == typeof(CatalystData))
                {
                    CatalystData newData = (CatalystData)slots[i].data;
                    if (newData.type == CatalystData.CatalystType.Restitution)
                    {
                        tempInv.Add(slots[i]);
                        slots.Remove(slots[i--]);
                    }
                }
            }
        }


        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].data != null)
            {
                if (slots[i].data.GetType() == typeof(CatalystData))
                {
                    CatalystData newData = (CatalystData)slots[i].data;
                    if (newData.type == CatalystData.CatalystType.Help)
                    {
                        tempInv.Add(slots[i]);
                        slots.Remove(slots[i--]);
                    }
                }
            }
        }

        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].data != null)
            {
                if (slots[i].data.GetType() == typeof(CatalystData))
                {
                    CatalystData newData = (CatalystData)slots[i].data;
                    if (newData.type == CatalystData.CatalystType.Definitive)
                    {
                        tempInv.Add(slots[i]);
                        slots.Remove(slots[i--]);
                    }
                }
            }
        }


        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].data != null)
            {
                if (slots[i].data.GetType() == typeof(CatalystData))
                {
                    CatalystData newData = (CatalystData)slots[i].data;
                    if (newData.type == CatalystData.CatalystType.Lazarus)
                    {
                        tempInv.Add(slots[i]);
                        slots.Remove(slots[i--]);
                    }
                }
            }
        }

        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].data != null)
            {
                if (slots[i].data.GetType() == typeof(WeaponItemData))
                {
                    tempInv.Add(slots[i]);
                    slots.Remove(slots[i--]);
                   
                }
            }
        }

        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].data != null)
            {
                if (slots[i].data.GetType() == typeof(AccesoryData))
                {
                    tempInv.Add(slots[i]);
                    slots.Remove(slots[i--]);
                }
            }
        }


        for (int i = 0; i < slots.Count; i++)
        {
            if (slots[i].data != null)
            {
                if (slots[i].data.GetType() == typeof(SkillTokenData))
                {
                    tempInv.Add(slots[i]);
                    slots.Remove(slots[i--]);
                }
            }
        }


        

        // Groups were collected in pass order, so appending tempInv keeps that grouping after the
        // unmatched slots.
        for (int i = 0; i < tempInv.Count; i++)
        {
            slots.Add(tempInv[i]);
        }

        tempInv.Clear();

        
    }

    /// <summary>
    /// Set on every save and load from this instance's identity. It serves both as the pack key and
    /// as the branch selector.
    /// </summary>
    string myName;

    /// <summary>
    /// Runs on every instance when AllCharactersSaved fires. Inventories other than the player
    /// inventory and battle items write no pack, but they still reach the final check.
    /// </summary>
    public void SaveInfo(SaveDataStrings data, int fileIndex)
    {
        if (StatsGameObject.current.playerInventory == this)
        {
            myName = "PlayerInventory";
        }
        else if (StatsGameObject.current.battleItems == this)
        {
            myName = "PlayerBattleItems";
        }
        else
        {
            myName = string.Empty;
        }

        if(myName != string.Empty)
        {
            List<SaveDataStrings.DataString> inventoryData = new List<SaveDataStrings.DataString>();

            for (int i = 0; i < slots.Count; i++)
            {
                if (myName == "PlayerInventory")
                {
                    // The player inventory skips empty slots, since LoadInfo rebuilds its list
                    // from scratch.
                    if (slots[i].data != null)
                    {
                        inventoryData.Add(data.SetData(slots[i].data.name, slots[i].currentAmount.ToString(), slots[i].inBattle.ToString(), slots[i].equiped.ToString()));
                    }
                }
                else
                {
                    if (slots[i].data != null)
                    {
                        inventoryData.Add(data.SetData(slots[i].data.name, slots[i].currentAmount.ToString(), slots[i].inBattle.ToString(), slots[i].equiped.ToString()));
                    }
                    else
                    {
                        // Battle items record "None" for empty slots so the saved records line up
                        // with slot positions, which LoadInfo writes back by index.
                        inventoryData.Add(data.SetData("None", "None"));
                    }
                }
            }

            SaveDataStrings.DataPack inventory = new SaveDataStrings.DataPack(myName, inventoryData);
            data.SetPack(inventory);
        }
        
        if(myName == "PlayerInventory")
        {
            GameInfo.current.playerInventorySaved = true;
        }

        if(myName == "PlayerBattleItems")
        {
            GameInfo.current.battleItemsSaved = true;
        }

        // The two flags live on GameInfo.current and are set by different instances, so whichever
        // of the two saves second raises the event. The launched flag stops it from firing again.
        if(GameInfo.current.playerInventorySaved && GameInfo.current.battleItemsSaved && !GameInfo.current.inventoryEventLaunched)
        {
            AllInventoriesSaved(data, fileIndex);
            GameInfo.current.inventoryEventLaunched = true;
        }



    }

    /// <summary>
    /// Rebuilds the player inventory from its saved records, but overwrites the battle items slot
    /// by slot in place. Item data is looked up by name in InventoryItems_Variables, and the last
    /// entry with a matching name wins. A name that is not found leaves data null, and a field that
    /// fails to parse reads as 0.
    /// </summary>
    public void LoadInfo(SaveDataStrings data)
    {
        if (StatsGameObject.current.playerInventory == this)
        {
            myName = "PlayerInventory";
        }
        else if (StatsGameObject.current.battleItems == this)
        {
            myName = "PlayerBattleItems";
        }
        else
        {
            myName = string.Empty;
        }

        if (myName != string.Empty)
        {
            SaveDataStrings.DataPack inventory = data.GetDataPack(myName);

            if (myName == "PlayerInventory")
            {
                // Clearing first means the list ends with exactly one slot per saved record.
                slots.Clear();


                for (int i = 0; i < inventory.datalist.Count; i++)
                {
                    InventoryItems_Variables items = ArtisticVariablesController.current.GetComponent<InventoryItems_Variables>();

                    ItemData thisData = null;

                    for (int j = 0; j < items.items.Length; j++)
                    {
                        if (inventory.datalist[i].datalist[0] == items.items[j].name)
                        {
                            thisData = (ItemData)items.items[j];
                        }
                    }

                    int currentStack;
                    int.TryParse(inventory.datalist[i].datalist[1], out currentStack);

                    int inBattle;
                    int.TryParse(inventory.datalist[i].datalist[2], out inBattle);

                    int equiped;
                    int.TryParse(inventory.datalist[i].datalist[3], out equiped);

                    InventorySlot newSlot = new InventorySlot();
                    // A temporary slot is created only to call the instance method SetMaxAmount.
                    // The cap comes from the item type, not from the save.
                    int maxStack = newSlot.SetMaxAmount(thisData);

                    InventorySlot inventorySlot = new InventorySlot(thisData, maxStack, currentStack);
                    inventorySlot.inBattle = inBattle;
                    inventorySlot.equiped = equiped;
                    
                    
                    slots.Add(inventorySlot);
                }
            }
            else
            {
                // Writes to slots[i] by position, so the battle-item list must already hold at
                // least as many slots as there are saved records.
                for (int i = 0; i < inventory.datalist.Count; i++)
                {
                    InventoryItems_Variables items = ArtisticVariablesController.current.GetComponent<InventoryItems_Variables>();

                    ItemData thisData = null;

                    for (int j = 0; j < items.items.Length; j++)
                    {
                        // For a "None" record, continue skips every candidate, so thisData stays
                        // null and the else branch zeroes the slot.
                        if (inventory.datalist[i].datalist[0] == "None")
                        {
                            continue;
                        }

                        if (inventory.datalist[i].datalist[0] == items.items[j].name)
                        {
                            thisData = (ItemData)items.items[j];
                        }
                    }

                    if (thisData != null)
                    {
                        
                        int currentStack;
                        int.TryParse(inventory.datalist[i].datalist[1], out currentStack);

                        int inBattle;
                        int.TryParse(inventory.datalist[i].datalist[2], out inBattle);

                        InventorySlot newSlot = new InventorySlot();
                        int maxStack = newSlot.SetMaxAmount(thisData);

                        slots[i].maxAmount = maxStack;
                        slots[i].currentAmount = currentStack;
                        slots[i].data = thisData;
                        // Battle slots themselves never carry a link, so inBattle is reset
                        // regardless of the saved value.
                        slots[i].inBattle = -1;
                    }
                    else
                    {
                        slots[i].maxAmount = 0;
                        slots[i].currentAmount = 0;
                        slots[i].inBattle = -1;
                    }
                }
            }
        }


    }

    /// <summary>
    /// Raised from SaveInfo once both the player inventory and the battle items have written their
    /// packs.
    /// </summary>
    public static event allinventoriesOK AllInventoriesSaved;

    /// <summary>
    /// Empties the list entirely; for the battle items this also removes the fixed slots that the
    /// positional load expects.
    /// </summary>
    public void ResetInventory()
    {
        slots.Clear();
    }

}

/// <summary>
/// One stack of a single item type. inBattle is -1 when the slot is not linked, or else the index
/// of its battle-item slot. equiped is saved and loaded but not read in this code.
/// </summary>
[System.Serializable]
public class InventorySlot
{
    public ItemData data;
    public int maxAmount;
    public int currentAmount;
    public int equiped;
    public int inBattle = -1;

    /// <summary>
    /// An empty slot: data null, cap 1, count 0.
    /// </summary>
    public InventorySlot()
    {
        data = null;
        maxAmount = 1;
    }

    /// <summary>
    /// Starts a new stack of one unit, with the cap derived from the data's type.
    /// </summary>
    public InventorySlot(ItemData slotData)
    {
        data = slotData;
        maxAmount = SetMaxAmount(slotData);
        currentAmount = 1;
    }

    /// <summary>
    /// Takes cap and count exactly as given, with no clamping; the load paths use this overload.
    /// </summary>
    public InventorySlot(ItemData slotData, int slotMaxAmount, int slotCurrentAmount)
    {
        data = slotData;
        maxAmount = slotMaxAmount;
        currentAmount = slotCurrentAmount;
    }

    /// <summary>
    /// Derives the stack cap from the exact runtime type: 1 for WeaponItemData and AccesoryData, 15
    /// for any other data, and 0 for null. A subclass of either equipment type gets 15 because
    /// GetType must match exactly.
    /// </summary>
    public int SetMaxAmount(ItemData thisData)
    {
        if(thisData != null)
        {
            if (thisData.GetType() == typeof(WeaponItemData))
            {
                return 1;
            }
            else
            {
                if(thisData.GetType() == typeof(AccesoryData))
                {
                    return 1;
                }
                else
                {
                    return 15;
                }
            }
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Always returns 0 and changes nothing.
    /// </summary>
    public int SetMaxAmount()
    {
        return 0;
        
    }

    /// <summary>
    /// Overwrites data and cap from the item, then adds a unit only while below the cap. A slot at
    /// 15/15 stays at 15 and the extra unit is dropped without notice.
    /// </summary>
    public void PopIn(Item inItem)
    {
        data = inItem.data;
        maxAmount = SetMaxAmount(inItem.data);

        if(currentAmount < maxAmount)
        {
            currentAmount++;
        }
    }

    /// <summary>
    /// Removing the last unit wipes the slot instead of leaving a count of 0 with data set.
    /// </summary>
    public void PopOut()
    {
        if(currentAmount > 1)
        {
            currentAmount--;
        }
        else
        {
            WipeOutSlot();
        }
    }

    /// <summary>
    /// Overwrites all three values without checking them; inBattle is left untouched.
    /// </summary>
    public void Insert(ItemData insertData, int current, int dataMaxAmount)
    {
        data = insertData;
        maxAmount = dataMaxAmount;
        currentAmount = current;
    }

    /// <summary>
    /// Resets to the empty state, with cap 1 and count 0. inBattle is kept.
    /// </summary>
    public void WipeOutSlot()
    {
        data = null;
        maxAmount = 1;
        currentAmount = 0;
    }

    /// <summary>
    /// Merges only if the combined count stays strictly below the cap; otherwise it only logs and
    /// moves nothing. For example, 10 + 5 with a cap of 15 is refused because 15 is not below 15.
    /// </summary>
    public void AddSlot(InventorySlot slotToAdd)
    {
        if(currentAmount + slotToAdd.currentAmount < maxAmount)
        {
            currentAmount += slotToAdd.currentAmount;
            slotToAdd.WipeOutSlot();
        }
        else
        {
            Debug.Log("SlotMaxAmount Exceed");
        }
    }

    /// <summary>
    /// Records the battle index in this slot and copies a snapshot of data, cap and count into the
    /// target slot. Later changes to this slot are not carried over automatically. An index of -1
    /// does nothing.
    /// </summary>
    public void Reference(Inventory inventoryTo, int indexTo)
    {
        if(indexTo != -1)
        {
            inBattle = indexTo;
            inventoryTo.slots[indexTo].data = data;
            inventoryTo.slots[indexTo].maxAmount = maxAmount;
            inventoryTo.slots[indexTo].currentAmount = currentAmount;
            inventoryTo.slots[indexTo].inBattle = -1;
        }
    }

    /// <summary>
    /// Unlinks this slot and empties the target slot, leaving a cap of 0 rather than the 1 that
    /// WipeOutSlot uses.
    /// </summary>
    public void DeleteReference(Inventory inventoryTo, int indexTo)
    {
        inBattle = -1;
        inventoryTo.slots[indexTo].data = null;
        inventoryTo.slots[indexTo].maxAmount = 0;
        inventoryTo.slots[indexTo].currentAmount = 0;
    }

    /// <summary>
    /// Copies into the target only when it holds no units, including the battle link; otherwise the
    /// target is left as it was.
    /// </summary>
    public void CopySlotTo(InventorySlot targetSlot)
    {
        if(targetSlot.currentAmount == 0)
        {
            targetSlot.data = data;
            targetSlot.maxAmount = maxAmount;
            targetSlot.currentAmount = currentAmount;
            targetSlot.inBattle = inBattle;
        }
    }
}

/// <summary>
/// Carries one unit's data into the inventory methods. inInventory is set to true when AddItem
/// stacks it into an existing slot.
/// </summary>
[System.Serializable]
public class Item
{
    public ItemData data;
    public bool inInventory;

    public Item(ItemData itemData)
    {
        data = itemData;
        inInventory = false;
    }

    public void DoTheThingZhuLi()
    {

    }
}
