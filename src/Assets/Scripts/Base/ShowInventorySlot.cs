/*
 * UI cell that binds to one slot of the player inventory or of the battle items and draws its icon
 * and count every frame. OnEnable calls GetSlot, which finds the inventory by a fixed hierarchy
 * path, reads the slot index from the number in parentheses in the object's name, and caches the
 * slot, icon and counter. Update then redraws through ShowSlot.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowInventorySlot : MonoBehaviour {

    public int index;
    string itemName;
    string[] temp;
    /// <summary>
    /// For a name like "Slot (3)", splitting on these gives ["Slot ", "3", ""], so element 1 holds
    /// the index. The name must contain an opening parenthesis.
    /// </summary>
    char[] separator = new char[2] { '(', ')' };

    /// <summary>
    /// Cached when the object is enabled; if the inventory later replaces its slot objects, this
    /// cell keeps the old one until it is enabled again.
    /// </summary>
    public InventorySlot thisSlot;
    public Inventory playerInventory;
    public bool battleSlot;

    Image slotIcon;
    Text slotItemAmount;

    // Use this for initialization
    void Start () {
    }


    private void OnEnable()
    {
        GetSlot();
    }

    // Update is called once per frame
    void Update () {
        ShowSlot();
    }

    public void Select()
    {
        transform.Find("Frame").GetComponent<Image>().color = Color.red;
    }

    public void Unselect()
    {
        transform.Find("Frame").GetComponent<Image>().color = Color.white;
    }

    /// <summary>
    /// Hides the icon and counter when the index is past the end of the list or the slot has no
    /// data.
    /// </summary>
    public void ShowSlot()
    {
        if (playerInventory.slots.Count > index)
        {
            if (!slotIcon.gameObject.activeSelf)
            {
                slotIcon.gameObject.SetActive(true);
                slotItemAmount.gameObject.SetActive(true);
            }


            if (thisSlot.data)
            {
                slotIcon.sprite = thisSlot.data.icon;
                slotItemAmount.text = (thisSlot.currentAmount).ToString();
            }
            else
            {
                slotIcon.gameObject.SetActive(false);
                slotItemAmount.gameObject.SetActive(false);

            }
        }
        else
        {
            slotIcon.gameObject.SetActive(false);
            slotItemAmount.gameObject.SetActive(false);
        }

        // Wipes any slot with fewer than 1 unit on every frame, even while the cell is hidden,
        // resetting its data and cap.
        if(thisSlot.currentAmount < 1)
        {
            thisSlot.WipeOutSlot();
        }
    }

    public void GetSlot()
    {
        if (!battleSlot)
        {
            playerInventory = GameObject.Find("GameStats").transform.Find("PJStats").Find("PlayerInventory").GetComponent<Inventory>();
        }
        else
        {
            playerInventory = GameObject.Find("GameStats").transform.Find("PJStats").Find("PlayerBattleItems").GetComponent<Inventory>();
        }

        temp = gameObject.name.Split(separator);
        itemName = temp[1];

        // A failed parse leaves index at 0.
        int.TryParse(itemName, out index);

        // If the index is out of range, thisSlot is not assigned and keeps its previous value.
        if (playerInventory.slots.Count > index)
        {
            thisSlot = playerInventory.slots[index];
        }

        slotIcon = transform.Find("Icon").GetComponent<Image>();
        slotItemAmount = transform.Find("Counter").GetComponent<Text>();
    }
}
