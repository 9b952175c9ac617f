/*
 * Runs the bookkeeping for a trade screen between the player and a merchant. SetCommerceSystem
 * copies each slot's amount from both real inventories into per-slot counter arrays. MoveItem then
 * shifts units between each side's remaining ("temp") counters and its offered ("exchange")
 * counters, and only Exchange writes to the real inventories. ExchangeResult judges the offer as
 * the value the player offers minus the value the merchant offers. MerchantAgreeSentence or
 * MerchantAgreeSprite stores the verdict in allowExchange, which Exchange requires. The arrays are
 * indexed in parallel with the inventories' slots lists, so those slots must not change between a
 * rebuild and the trade.
 */
using UnityEngine;

public class CommerceMenuController : MonoBehaviour
{
    public Inventory merchantInventory;
    public Inventory playerInventory;

    public Inventory merchantExchange;
    public Inventory playerExchange;

    public enum CommerceWindow
    {
        MerchantInventory,
        MerchantExchange,
        PlayerInventory,
        PlayerExchange
    };

    public CommerceWindow cursorWindow;

    /// <summary>
    /// Verdict icons read by MerchantAgreeSprite: index 0 for a surplus of 0 to 50, index 1 for a
    /// surplus above 50, and index 2 for any deficit.
    /// </summary>
    public Sprite[] iconos;
    
    /// <summary>
    /// Set by MerchantAgreeSentence or MerchantAgreeSprite and cleared after a successful Exchange;
    /// Exchange does nothing while it is false.
    /// </summary>
    bool allowExchange;

    /// <summary>
    /// Units of each merchant slot currently offered. merchantTempInventory holds what is left of
    /// that slot, so for one slot the two entries add up to its amount at the last rebuild;
    /// MoveItem keeps that sum.
    /// </summary>
    public int[] merchantExchangeItems;
    public int[] merchantTempInventory;

    public int[] playerExchangeItems;
    public int[] playerTempInventory;

    /// <summary>
    /// Resets every counter: offered counts go to 0 and remaining counts to each slot's
    /// currentAmount. If either argument is null, nothing changes, including the stored inventories
    /// and arrays. An empty slots list yields zero-length arrays, so later loops do nothing.
    /// Calling this again discards pending moves, which is how CancelExchange and Exchange return
    /// to a clean state.
    /// </summary>
    public void SetCommerceSystem (Inventory playerInventory, Inventory merchantInventory)
    {
        if (playerInventory != null && merchantInventory != null)
        {
            this.playerInventory = playerInventory;
            this.merchantInventory = merchantInventory;

            merchantExchange = new Inventory();
            playerExchange = new Inventory();

            if (this.merchantInventory.slots.Count > 0)
            {
                merchantExchangeItems = new int[this.merchantInventory.slots.Count];
                merchantTempInventory = new int[this.merchantInventory.slots.Count];

                for (int i = 0; i < merchantTempInventory.Length; i++)
                {
                    merchantExchangeItems[i] = 0;
                    merchantTempInventory[i] = this.merchantInventory.slots[i].currentAmount;
                }
            }
            else
            {
                merchantExchangeItems = new int[0];
                merchantTempInventory = new int[0];
            }

            if (this.playerInventory.slots.Count > 0)
            {
                playerExchangeItems = new int[this.playerInventory.slots.Count];
                playerTempInventory = new int[this.playerInventory.slots.Count];

                for (int i = 0; i < playerTempInventory.Length; i++)
                {
                    playerExchangeItems[i] = 0;
                    playerTempInventory[i] = this.playerInventory.slots[i].currentAmount;
                }
            }
            else
            {
                playerExchangeItems = new int[0];
                playerTempInventory = new int[0];
            }
        }
    }

    /// <summary>
    /// Moves units of one slot between a side's remaining and offered counters. An inventory window
    /// as source moves units into the offer, and an exchange window moves them back. With inStack
    /// the whole source count moves, otherwise one unit does. Returns false, with no sound and no
    /// change, when the source count is 0 or the window is unrecognised. An out-of-range
    /// cursorPosition throws on the array access. Example: remaining 5, offered 0, MoveItem(3,
    /// MerchantInventory) gives 4 and 1; with inStack it gives 0 and 5.
    /// </summary>
    public bool MoveItem (int cursorPosition, CommerceWindow fromWindow, bool inStack = false)
    {
        switch (fromWindow)
        {
            case CommerceWindow.MerchantExchange:
                {
                    if (merchantExchangeItems[cursorPosition] > 0)
                    {
                        if (inStack == true)
                        {
                            // In every branch, whole-stack moves play interfaceAudio[2] and
                            // single-unit moves play interfaceAudio[10].
                            AudioController.current.audioPS(AudioController.current.interfaceAudio[2], true);
                            merchantTempInventory[cursorPosition] = merchantTempInventory[cursorPosition] + merchantExchangeItems[cursorPosition];
                            merchantExchangeItems[cursorPosition] = 0;
                        }
                        else
                        {
                            AudioController.current.audioPS(AudioController.current.interfaceAudio[10], true);
                            merchantExchangeItems[cursorPosition]--;
                            merchantTempInventory[cursorPosition]++;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                break;
            case CommerceWindow.MerchantInventory:
                {
                    if (merchantTempInventory[cursorPosition] > 0)
                    {
                        if (inStack == true)
                        {
                            AudioController.current.audioPS(AudioController.current.interfaceAudio[2], true);
                            merchantExchangeItems[cursorPosition] = merchantExchangeItems[cursorPosition] + merchantTempInventory[cursorPosition];
                            merchantTempInventory[cursorPosition] = 0;
                        }
                        else
                        {
                            AudioController.current.audioPS(AudioController.current.interfaceAudio[10], true);
                            merchantExchangeItems[cursorPosition]++;
                            merchantTempInventory[cursorPosition]--;
                        }                        
                    }
                    else
                    {
                        return false;
                    }
                }
                break;
            case CommerceWindow.PlayerExchange:
                {
                    if (playerExchangeItems[cursorPosition] > 0)
                    {
                        if (inStack == true)
                        {
                            AudioController.current.audioPS(AudioController.current.interfaceAudio[2], true);
                            playerTempInventory[cursorPosition] = playerTempInventory[cursorPosition] + playerExchangeItems[cursorPosition];
                            playerExchangeItems[cursorPosition] = 0;
                        }
                        else
                        {
                            AudioController.current.audioPS(AudioController.current.interfaceAudio[10], true);
                            playerExchangeItems[cursorPosition]--;
                            playerTempInventory[cursorPosition]++;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                break;
            case CommerceWindow.PlayerInventory:
                {
                    if (playerTempInventory[cursorPosition] > 0)
                    {
                        if (inStack == true)
                        {
                            AudioController.current.audioPS(AudioController.current.interfaceAudio[2], true);
                            playerExchangeItems[cursorPosition] = playerExchangeItems[cursorPosition] + playerTempInventory[cursorPosition];
                            playerTempInventory[cursorPosition] = 0;
                        }
                        else
                        {
                            AudioController.current.audioPS(AudioController.current.interfaceAudio[10], true);
                            playerExchangeItems[cursorPosition]++;
                            playerTempInventory[cursorPosition]--;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                break;
            default:
                {
                    return false;
                }
        }
        return true;
    }

    /// <summary>
    /// Drops every pending move by rebuilding the counters from the real inventories, which have
    /// not been touched; always returns true.
    /// </summary>
    public bool CancelExchange ()
    {
        SetCommerceSystem(playerInventory, merchantInventory);

        return true;
    }

    /// <summary>
    /// Sums the offered units for one side: type 0 is the player, 1 is the merchant, and any other
    /// value returns 0. Only positive entries are added.
    /// </summary>
    public int CountExchangeItems (int type)
    {
        int counter;
        int total = 0;

        switch (type)
        {
            case (0) :
                {
                    for (counter = 0; counter < playerExchangeItems.Length; counter++)
                    {
                        if (playerExchangeItems[counter] > 0)
                        {
                            total += playerExchangeItems[counter];
                        }
                    }
                    break;
                }
            case (1):
                {
                    for (counter = 0; counter < merchantExchangeItems.Length; counter++)
                    {
                        if (merchantExchangeItems[counter] > 0)
                        {
                            total += merchantExchangeItems[counter];
                        }
                    }
                    break;
                }
        }
        return total;
    }

    /// <summary>
    /// Reports the verdict stored by the last MerchantAgreeSentence or MerchantAgreeSprite call; it
    /// is false again once an Exchange has gone through.
    /// </summary>
    public bool CommerceOK ()
    {
        return allowExchange;
    }

    /// <summary>
    /// Applies the agreed trade to the real inventories, then plays interfaceAudio[4], clears
    /// allowExchange and rebuilds the counters. Without a prior agreement it returns false and
    /// changes nothing.
    /// </summary>
    public bool Exchange ()
    {
        if (allowExchange == true)
        {
            // Removes each offered player unit with its own RemoveItem call, walking slots from
            // the last index down to 0.
            for (int i = playerExchangeItems.Length-1; i >= 0; i-- )
            {
                for (int j = 0; j < playerExchangeItems[i]; j++)
                {
                    playerInventory.RemoveItem(playerInventory.slots[i]);
                }
            }    

            for (int i = merchantExchangeItems.Length-1; i >= 0; i--)
            {
                // A merchant slot is handed over only when its offered count does not exceed the
                // slot's current amount; otherwise that whole slot is skipped.
                if (merchantExchangeItems[i] <= merchantInventory.slots[i].currentAmount)
                {
                    for (int j = 0; j< merchantExchangeItems[i]; j++)
                    {
                        // Each unit becomes a new Item built from the slot's data. The merchant
                        // loses the unit only when the player's AddItem returns true, so a refused
                        // add leaves the unit with the merchant.
                        if (playerInventory.AddItem (new Item (merchantInventory.slots[i].data)))
                        {
                            merchantInventory.RemoveItem(merchantInventory.slots[i]);
                        }
                    }
                }
            }

            AudioController.current.audioPS(AudioController.current.interfaceAudio[4], true);

            allowExchange = false;
            SetCommerceSystem(playerInventory, merchantInventory);
            return true;

        }
        return false;
    }

    /// <summary>
    /// Returns a text key for the merchant's reaction and stores the verdict in allowExchange. A
    /// result of 0 or more is accepted: above 50 gives COMM_TESOBRA, and 0 to 50 gives
    /// COMM_DEACUERDO. A negative result is refused: -1 to -49 gives COMM_QUEDAPOCO, -50 to -99
    /// gives COMM_FALTAMUCHO, and -100 or lower gives COMM_BROMEAS. Example: an offer of 60 against
    /// 140 gives -80, so COMM_FALTAMUCHO.
    /// </summary>
    public string MerchantAgreeSentence ()
    {
        string ssentence = string.Empty;

        int exchangeResult = ExchangeResult ();
        if (exchangeResult >= 0) //Agree
        {
            allowExchange = true;
            if (exchangeResult > 50)
            {
                ssentence = "COMM_TESOBRA";
            }
            else
            {
                ssentence = "COMM_DEACUERDO";
            }

        }
        else //Not Agree
        {
            allowExchange = false;

            if (exchangeResult > -50)
            {
                ssentence = "COMM_QUEDAPOCO";
            }
            else if (exchangeResult > -100)
            {
                ssentence = "COMM_FALTAMUCHO";
            }
            else
            {
                ssentence = "COMM_BROMEAS";
            }
        }

        return ssentence;

    }

    /// <summary>
    /// Gives the same verdict as an icon: iconos[1] above 50, iconos[0] from 0 to 50, and iconos[2]
    /// for any negative result, with no split between deficits. It also sets allowExchange, so
    /// either method can enable Exchange.
    /// </summary>
    public Sprite MerchantAgreeSprite()
    {
        Sprite sIcon = null;

        int exchangeResult = ExchangeResult();
        if (exchangeResult >= 0) //Agree
        {
            allowExchange = true;
            if (exchangeResult > 50)
            {
                sIcon = iconos[1];
            }
            else
            {
                sIcon = iconos[0];
            }
        }
        else //Not Agree
        {
            sIcon = iconos[2];
            allowExchange = false;
        }

        return sIcon;

    }

    /// <summary>
    /// True only when the merchant side offers at least one unit; the player's offer is not
    /// checked.
    /// </summary>
    public bool CommerceIsPosible ()
    {
        if (CountExchangeItems(1) <= 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Positive means the player gives more value than they receive. Example: 2 units worth 30
    /// against 1 unit worth 40 gives 60 - 40 = 20.
    /// </summary>
    int ExchangeResult ()
    {
        int total = 0;

        total = GetInventoryCost(CommerceWindow.PlayerExchange) - GetInventoryCost(CommerceWindow.MerchantExchange);

        return total;
    }

    /// <summary>
    /// Adds data.value times the offered count for every slot of the given side; any window other
    /// than the two exchange windows yields 0. Slots are looked up by array index, so the inventory
    /// must still have at least as many slots as at the last rebuild.
    /// </summary>
    int GetInventoryCost (CommerceWindow window)
    {
        int total = 0;

        if (window == CommerceWindow.MerchantExchange)
        {
            for (int i = 0; i < merchantExchangeItems.Length; i++)
            {
                total += merchantInventory.slots[i].data.value * merchantExchangeItems[i];
            }
        }
        else if (window == CommerceWindow.PlayerExchange)
        {
            for (int i = 0; i < playerExchangeItems.Length; i++)
            {
                total += playerInventory.slots[i].data.value * playerExchangeItems[i];
            }
        }

        return total;
    }
}
