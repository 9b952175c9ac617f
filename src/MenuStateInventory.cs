/*
 * Runs the inventory screen as one state of a menu state machine. OnStateEnter finds the UI under
 * the menu screen's "Inventory" child and stores the party's stats and battle item inventory in
 * GameInfo.current. It then builds a 3×5 grid of selectable slots, brings stored amounts in line
 * with the battle items, fades the panel in and draws the first page. OnStateUpdate counts down
 * cooldowns, moves a cursor over 32 visible slots laid out 8 per row and scrolled by wIndex rows,
 * and handles back, sort, use, battle link and leader change. The buttons act on the item at
 * cursorPosition + wIndex * 8.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuStateInventory : GameState {

    /// <summary>
    /// Second entry of FSM.currentState.screen, set in OnStateEnter; every Find on the screen's UI
    /// starts from it.
    /// </summary>
    GameObject menuScreen;
    /// <summary>
    /// Component on the object tagged "Player"; only used to swap the party leader.
    /// </summary>
    PCController playerController;
    /// <summary>
    /// Three rows of five ShowInventorySlot components, filled in OnStateEnter in row-major order;
    /// preSelectedSlotX indexes the first dimension and preSelectedSlotY the second.
    /// </summary>
    private ShowInventorySlot[,] selectableSlots;

    /// <summary>
    /// Delay copied into cooldown_ by each Select* method.
    /// </summary>
    public float cooldown;
    /// <summary>
    /// Counts down in unscaled time, so it keeps running when the time scale is zero; OnStateUpdate
    /// zeroes it whenever the vertical d-pad axis sits within ±0.1.
    /// </summary>
    private float cooldown_;
    /// <summary>
    /// Seconds left before another leader change is accepted; set to 1.5 after a change and counted
    /// down in unscaled time.
    /// </summary>
    private float characterCooldown;
    /// <summary>
    /// Set every frame: true while cooldown_ was still positive at the start of the update.
    /// </summary>
    private bool moved;

    private float rotationMargin = 5f;
    private float rotationSpeed = 150f;
    private float currentRot;

    /// <summary>
    /// Position in selectableSlots, reset to 0,0 on entry and clamped to the grid bounds by the
    /// Select* methods.
    /// </summary>
    public int preSelectedSlotX, preSelectedSlotY;

    public int inventoryIndex;

    /// <summary>
    /// Info panel widgets that show the selected item's localized description, name and an
    /// underline image.
    /// </summary>
    private Text itemDescription;
    private Text itemName;
    private Image itemLine;

    /// <summary>
    /// "GameStats" scene object whose "PJStats" child holds the character stats and the battle item
    /// inventory.
    /// </summary>
    private GameObject stats;
    /// <summary>
    /// Battle item slot an inventory entry is linked to; -1 means not linked, and in that case
    /// SetBattleMenuIndex searches for a free slot.
    /// </summary>
    private int battleItemsIndex;

    /// <summary>
    /// Seconds for FadeIn; FadeOut uses a fixed 0.2 seconds instead.
    /// </summary>
    public float fadeDuration;

    /// <summary>
    /// Replaced in ShowInventoryHelpers with the array from the MenuStateSubMenu on the same
    /// GameObject.
    /// </summary>
    public Sprite[] buttons;

    /// <summary>
    /// Helper bar: five images that receive button prompts and five texts that hold their labels.
    /// </summary>
    private Transform helpers;
    private Image helperImage0, helperImage1,helperImage2,helperImage3,helperImage4;
    private Text helperText0, helperText1, helperText2, helperText3, helperText4;

    /// <summary>
    /// Inventory found under StatsGameObject.current/PJStats/PlayerInventory; it drives the grid
    /// drawing and the cursor bounds, while the button handlers read
    /// GameInfo.current.playerInventory.
    /// </summary>
    public Inventory playerInventory;
    public Transform cursor;
    /// <summary>
    /// Cell in the visible 4×8 grid, from 0 to 31; the column is cursorPosition % 8 and the row is
    /// cursorPosition / 8, so 19 is row 2, column 3.
    /// </summary>
    public int cursorPosition;
    /// <summary>
    /// Number of inventory rows scrolled past; visible cell i shows inventory entry wIndex * 8 + i.
    /// </summary>
    public int wIndex;
    /// <summary>
    /// Row of the cursor from integer division before storing as float, e.g. cursorPosition 27
    /// gives 3.
    /// </summary>
    private float cursorRow;
    /// <summary>
    /// Whole rows of items from integer division, fixed on entry: 19 slots give 2, 45 slots give 5.
    /// </summary>
    private float playerRow;
    /// <summary>
    /// Repeat delay of 0.25 seconds between cursor moves, counted down with scaled Time.deltaTime,
    /// unlike the other cooldowns.
    /// </summary>
    public float activeCd;

    public Text playerCounters;

    /// <summary>
    /// The "Inventory/Inventory" child, which holds the slot icon images.
    /// </summary>
    Transform playerIWindow;

    
    /// <summary>
    /// Order matters here: menuScreen must be set before any lookup, GameInfo.current must be
    /// filled before the inventories are read, and the info widgets must exist before RefreshInv
    /// writes to them.
    /// </summary>
    public override void OnStateEnter()
    {
        menuScreen = FSM.currentState.screen[1];
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PCController>();
        menuScreen.transform.Find("Inventory").gameObject.SetActive(true);

        // Builds the helper bar before anything else so its button prompts appear with the panel.
        ShowInventoryHelpers();

        stats = GameObject.Find("GameStats");
        // These GameInfo.current fields are assigned on every entry; the use and link handlers and
        // UpdateInventoryInfo read them.
        GameInfo.current.battleItems = stats.transform.Find("PJStats").Find("PlayerBattleItems").GetComponent<Inventory>();
        GameInfo.current.galina = stats.transform.Find("PJStats").Find("GSGalina").GetComponent<CharacterStats>();
        GameInfo.current.stalos = stats.transform.Find("PJStats").Find("GSStalos").GetComponent<CharacterStats>();
        GameInfo.current.berani = stats.transform.Find("PJStats").Find("GSBerani").GetComponent<CharacterStats>();

        // Each entry puts the cursor back on the first visible cell and at the top of the list.
        cursorPosition = 0;
        playerIWindow = menuScreen.transform.Find("Inventory").Find("Inventory");
        cursor = menuScreen.transform.Find("Inventory").Find("Cursor");
        cursor.position = menuScreen.transform.Find("Inventory").Find("Num_Inventory").Find("Slot (" + cursorPosition + ")").transform.position;
        playerInventory = StatsGameObject.current.transform.Find("PJStats").Find("PlayerInventory").GetComponent<Inventory>();
        // Integer division happens before the float conversion, so a partial last row is not
        // counted.
        playerRow = playerInventory.slots.Count / 8;
        wIndex = 0;

        preSelectedSlotX = 0;
        preSelectedSlotY = 0;
        // h runs from 0 to 14 across both loops, so selectableSlots[x, y] is "Slot (" + (x * 5 +
        // y) + ")"; for example [1, 2] is Slot (7).
        selectableSlots = new ShowInventorySlot[3, 5];
        int h = 0;
        for (int x = 0; x < selectableSlots.GetLength(0); x++)
        { 
            for (int y = 0; y < selectableSlots.GetLength(1); y++)
            { 
                selectableSlots[x, y] = menuScreen.transform.Find("Inventory").Find("Inventory").Find("Slot (" + h + ")").GetComponent<ShowInventorySlot>();
                h++;
            }
        }


        // Runs before any drawing so that linked entries show the battle amounts and emptied
        // linked entries are already removed.
        UpdateInventoryInfo();
        selectableSlots[preSelectedSlotX, preSelectedSlotY].Select();
        itemDescription = menuScreen.transform.Find("Inventory").Find("Info").Find("Text").GetComponent<Text>();
        itemName = menuScreen.transform.Find("Inventory").Find("Info").Find("ObjText").GetComponent<Text>();
        itemLine = menuScreen.transform.Find("Inventory").Find("Info").Find("NameTextLine").GetComponent<Image>();

        // Shows the entry under the cursor; an index past the end clears both texts, and an entry
        // with null data leaves them as they were.
        if (GameInfo.current.playerInventory.slots.Count>cursorPosition+wIndex*8)
        {
            if (GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].data != null)
            {
                itemDescription.text = LocalizedText.LocalizeCode(GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].data.description);
                itemName.text = LocalizedText.LocalizeCode(GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].data.itemName);
            }
        }
        else
        {
            itemDescription.text = string.Empty;
            itemName.text = string.Empty;
        }


        // Fades in the whole Inventory panel, down to three levels below it.
        Transform objToFadeIn = menuScreen.transform.Find("Inventory");
        FadeIn(objToFadeIn);

        // Draws icons and counters for the current page and sets the info panel and underline.
        RefreshInv();
    }

    /// <summary>
    /// Runs every frame. Movement happens first, so a button pressed in the same frame acts on the
    /// cell the cursor has just moved to.
    /// </summary>
    public override void OnStateUpdate()
    {
        // While cooldown_ is still running the frame counts as moved.
        if(cooldown_ > 0)
        {
            cooldown_ -= Time.unscaledDeltaTime;
            moved = true;
        }
        else
        {
            moved = false;
        }

        if(characterCooldown > 0)
        {
            characterCooldown -= Time.unscaledDeltaTime;
        }

         InventoryMovement();

        // Releasing the vertical axis cancels the remaining cooldown, so the next press is not
        // delayed.
        if (Input.GetAxisRaw("crucetaVertical") < 0.1f && Input.GetAxisRaw("crucetaVertical") > -0.1f)
        {
            cooldown_ = 0;
        }


        // Back: removes the five prompts registered by ShowInventoryHelpers, plays a sound and
        // switches the machine to SubMenu, which runs OnStateExit.
        if (InputController.current.playerInput.worldSkill.buttonDown)
        {
            InputController.current.RemoveButtonImage("HelperButton0");
            InputController.current.RemoveButtonImage("HelperButton1");
            InputController.current.RemoveButtonImage("HelperButton2");
            InputController.current.RemoveButtonImage("HelperButton3");
            InputController.current.RemoveButtonImage("HelperButton4");
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[1],true);
            FSM.currentState.ChangeState(FSM.State.SubMenu);
        }
        // Sort reorders the shared inventory; the cursor keeps its cell, so it may now point at a
        // different item.
        if (InputController.current.playerInput.gameMenu.buttonDown)
        {
            SortInventory();
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[8],true);
        }

        // Use only works on an existing entry with currentAmount above zero whose data is exactly
        // CatalystData (a subclass does not match); the target is whichever of the three named
        // characters is partyMembers[0].
        if (InputController.current.playerInput.worldMap.buttonDown)
        {
            
            if (GameInfo.current.playerInventory.slots.Count>cursorPosition + wIndex * 8 && GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].currentAmount > 0)
            {
                if (GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].data.GetType() == typeof(CatalystData))
                {

                    // The three branches are the same except for which CharacterStats they check
                    // and pass on.
                    if (GameInfo.current.currentParty.partyMembers[0] == "Galina")
                    {
                        // A tells whether the catalyst is worth using: Vitality needs hp below
                        // hpMax, Definitive needs an altered state, the other four listed types
                        // ask CharacterConds.CanUseCatalyst, and any other type is never used.
                        bool A = false;
                        CatalystData catalyst = (CatalystData)GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].data;
                        if (catalyst.type == CatalystData.CatalystType.Vitality && GameInfo.current.galina.hp < GameInfo.current.galina.hpMax)
                        {
                            A = true;
                        }
                        else if (catalyst.type == CatalystData.CatalystType.Clarity && GameInfo.current.galina.gameObject.GetComponent<CharacterConds>().CanUseCatalyst(CatalystData.CatalystType.Clarity))
                        {
                            A = true;
                        }
                        else if (catalyst.type == CatalystData.CatalystType.Isolation && GameInfo.current.galina.gameObject.GetComponent<CharacterConds>().CanUseCatalyst(CatalystData.CatalystType.Isolation))
                        {
                            A = true;
                        }
                        else if (catalyst.type == CatalystData.CatalystType.Restitution && GameInfo.current.galina.gameObject.GetComponent<CharacterConds>().CanUseCatalyst(CatalystData.CatalystType.Restitution))
                        {
                            A = true;
                        }
                        else if (catalyst.type == CatalystData.CatalystType.Help && GameInfo.current.galina.gameObject.GetComponent<CharacterConds>().CanUseCatalyst(CatalystData.CatalystType.Help))
                        {
                            A = true;
                        }
                        else if (catalyst.type == CatalystData.CatalystType.Definitive && GameInfo.current.galina.gameObject.GetComponent<CharacterConds>().HasAnyAlteredState())
                        {
                            A = true;
                        }
                        else
                        {
                            A = false;
                        }

                        if (A)
                        {
                            A = false;
                            // A linked entry is consumed through the battle inventory at its
                            // inBattle index, so both lists stay in step; an unlinked one goes
                            // through UseItem.
                            if (GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].inBattle != -1)
                            {
                                GameInfo.current.playerInventory.UseReferencedItem(GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8], GameInfo.current.galina, GameInfo.current.battleItems, GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].inBattle);
                            }
                            else
                            {
                                GameInfo.current.playerInventory.UseItem(GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8], GameInfo.current.galina);
                            }

                        }


                    }
                    else if (GameInfo.current.currentParty.partyMembers[0] == "Stalos")
                    {
                        bool A = false;
                        CatalystData catalyst = (CatalystData)GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].data;
                        if (catalyst.type == CatalystData.CatalystType.Vitality && GameInfo.current.stalos.hp < GameInfo.current.stalos.hpMax)
                        {
                            A = true;
                        }
                        else if (catalyst.type == CatalystData.CatalystType.Clarity && GameInfo.current.stalos.gameObject.GetComponent<CharacterConds>().CanUseCatalyst(CatalystData.CatalystType.Clarity))
                        {
                            A = true;
                        }
                        else if (catalyst.type == CatalystData.CatalystType.Isolation && GameInfo.current.stalos.gameObject.GetComponent<CharacterConds>().CanUseCatalyst(CatalystData.CatalystType.Isolation))
                        {
                            A = true;
                        }
                        else if (catalyst.type == CatalystData.CatalystType.Restitution && GameInfo.current.stalos.gameObject.GetComponent<CharacterConds>().CanUseCatalyst(CatalystData.CatalystType.Restitution))
                        {
                            A = true;
                        }
                        else if (catalyst.type == CatalystData.CatalystType.Help && GameInfo.current.stalos.gameObject.GetComponent<CharacterConds>().CanUseCatalyst(CatalystData.CatalystType.Help))
                        {
                            A = true;
                        }
                        else if(catalyst.type == CatalystData.CatalystType.Definitive && GameInfo.current.stalos.gameObject.GetComponent<CharacterConds>().HasAnyAlteredState())
                        {
                            A = true;
                        }
                        else
                        {
                            A = false;
                        }

                        if (A)
                        {
                            A = false;
                            if (GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].inBattle != -1)
                            {
                                GameInfo.current.playerInventory.UseReferencedItem(GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8], GameInfo.current.stalos, GameInfo.current.battleItems, GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].inBattle);
                            }
                            else
                            {
                                GameInfo.current.playerInventory.UseItem(GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8], GameInfo.current.stalos);
                            }
                        }
                    }
                    else if (GameInfo.current.currentParty.partyMembers[0] == "Berani")
                    {
                        bool A = false;
                        CatalystData catalyst = (CatalystData)GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].data;
                        if (catalyst.type == CatalystData.CatalystType.Vitality && GameInfo.current.berani.hp < GameInfo.current.berani.hpMax)
                        {
                            A = true;
                        }
                        else if (catalyst.type == CatalystData.CatalystType.Clarity && GameInfo.current.berani.gameObject.GetComponent<CharacterConds>().CanUseCatalyst(CatalystData.CatalystType.Clarity))
                        {
                            A = true;
                        }
                        else if (catalyst.type == CatalystData.CatalystType.Isolation && GameInfo.current.berani.gameObject.GetComponent<CharacterConds>().CanUseCatalyst(CatalystData.CatalystType.Isolation))
                        {
                            A = true;
                        }
                        else if (catalyst.type == CatalystData.CatalystType.Restitution && GameInfo.current.berani.gameObject.GetComponent<CharacterConds>().CanUseCatalyst(CatalystData.CatalystType.Restitution))
                        {
                            A = true;
                        }
                        else if (catalyst.type == CatalystData.CatalystType.Help && GameInfo.current.berani.gameObject.GetComponent<CharacterConds>().CanUseCatalyst(CatalystData.CatalystType.Help))
                        {
                            A = true;
                        }
                        else if (catalyst.type == CatalystData.CatalystType.Definitive && GameInfo.current.berani.gameObject.GetComponent<CharacterConds>().HasAnyAlteredState())
                        {
                            A = true;
                        }
                        else
                        {
                            A = false;
                        }

                        if (A)
                        {
                            A = false;
                            if (GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].inBattle != -1)
                            {
                                GameInfo.current.playerInventory.UseReferencedItem(GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8], GameInfo.current.berani, GameInfo.current.battleItems, GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].inBattle);
                            }
                            else
                            {
                                GameInfo.current.playerInventory.UseItem(GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8], GameInfo.current.berani);
                            }
                          }

                    }

                }
            }
            // Redraws on every use press, even when nothing was used.
            RefreshInv();

        }
       
        // World action links or unlinks the CatalystData entry under the cursor with a battle item
        // slot.
        if (InputController.current.playerInput.worldAction.buttonDown)
        {
           


            // The && stops the data type check from running when the cursor is past the end of the
            // list.
            if (GameInfo.current.playerInventory.slots.Count>cursorPosition + wIndex * 8 && GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].data.GetType() == typeof(CatalystData))
            {
                if (GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].inBattle == -1)
                {
                    // inBattle is -1 here, so battleItemsIndex becomes -1 and SetBattleMenuIndex
                    // then returns the first battle slot with null data, or -1 if all of them are
                    // filled.
                    battleItemsIndex = GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].inBattle;
                    battleItemsIndex = SetBattleMenuIndex();
                    GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].Reference(GameInfo.current.battleItems, battleItemsIndex);
                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[4], true);
                }
                else
                {
                    // Unlinking uses the stored inBattle index to find the battle slot whose
                    // reference is removed.
                    battleItemsIndex = GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].inBattle;
                    GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].DeleteReference(GameInfo.current.battleItems, battleItemsIndex);
                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[3], true);
                }
            }


        }

        // Rewrites the second helper label every frame while the cursor is on an existing entry.
        if (GameInfo.current.playerInventory.slots.Count>cursorPosition + wIndex * 8)
        {
            if (GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8] != null)
            {
                if (GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].data.GetType() != typeof(CatalystData))
                {
                    helperText1.text = LocalizedText.LocalizeCode("EM_EQUIP") + "/" + LocalizedText.LocalizeCode("EM_UNEQ");
                }
                else
                {
                    helperText1.text = LocalizedText.LocalizeCode("EM_EQUIP") + "/" + LocalizedText.LocalizeCode("EM_UNEQ");
                }
            }
        }





        // Checks the cooldown here before the press; ChangeCharacter checks it again and also sets
        // it.
        if (characterCooldown <=0 && InputController.current.playerInput.changeCharacter.buttonDown)
        {
            ChangeCharacter();
            characterCooldown = 1.5f;
        }

    }

    /// <summary>
    /// Clears every "HelperButton" prompt, fades the panel out over 0.2 seconds, plays the close
    /// sound and unselects the grid slot that was highlighted.
    /// </summary>
    public override void OnStateExit()
    {
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");
        Transform objToFadeOut = menuScreen.transform.Find("Inventory");
        FadeOut(objToFadeOut);
        AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
        selectableSlots[preSelectedSlotX, preSelectedSlotY].Unselect();
    }

    /// <summary>
    /// Brings linked entries up to date: each player entry with inBattle not -1 takes its amount
    /// from that battle slot, or is removed when the battle amount is zero or less. Then each empty
    /// battle slot is wiped.
    /// </summary>
    public void UpdateInventoryInfo( )
    {
        //Actualiza los valores de los items del inventario, en funcion de lo que haya en el batlle items
        for (int i = 0; i < GameInfo.current.playerInventory.slots.Count; i++)            
        {
            // A linked entry's inBattle must be a valid index into battleItems.slots, or the
            // lookup below throws.
            if (GameInfo.current.playerInventory.slots[i].inBattle != -1)
            {
                if (GameInfo.current.battleItems.slots[GameInfo.current.playerInventory.slots[i].inBattle].currentAmount > 0)
                {
                    GameInfo.current.playerInventory.slots[i].currentAmount = GameInfo.current.battleItems.slots[GameInfo.current.playerInventory.slots[i].inBattle].currentAmount;
                }
                else
                {
                    GameInfo.current.playerInventory.slots.Remove(GameInfo.current.playerInventory.slots[i]);
                    // Removal shifts the next entry into index i, so i is stepped back to check
                    // it. For example, with [A, B, C] and B emptied, B is removed at 1, i goes
                    // back to 0 and then on to 1, which is C.
                    i--;
                }
            }
        }
        // Runs after the first loop, so the amounts copied above were read before any battle slot
        // is wiped.
        for(int h =0; h < GameInfo.current.battleItems.slots.Count; h++)
        {
            if(GameInfo.current.battleItems.slots[h].currentAmount <= 0)
            {
                GameInfo.current.battleItems.slots[h].WipeOutSlot();
            }
        }
    }

    /// <summary>
    /// Each Select* method unselects the current grid slot, restarts cooldown_, moves one step and
    /// clamps at the edge, then selects the new slot and shows the info for the inventory entry at
    /// that slot's index. Of the four, only this one plays the move sound.
    /// </summary>
    void SelectUp()
    {
        selectableSlots[preSelectedSlotX, preSelectedSlotY].Unselect();
        cooldown_ = cooldown;

        preSelectedSlotX--;

        // At the top row the step is undone, so the selection stays on row 0.
        if (preSelectedSlotX == -1)
        {
            preSelectedSlotX = 0;
        }

        selectableSlots[preSelectedSlotX, preSelectedSlotY].Select();

        // Clears the info texts when the slot's index is past the list or its data is null.
        if (GameInfo.current.playerInventory.slots.Count > selectableSlots[preSelectedSlotX, preSelectedSlotY].index && GameInfo.current.playerInventory.slots[selectableSlots[preSelectedSlotX, preSelectedSlotY].index].data != null)
        {
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
            itemDescription.text = LocalizedText.LocalizeCode(GameInfo.current.playerInventory.slots[selectableSlots[preSelectedSlotX, preSelectedSlotY].index].data.description);
            itemName.text = LocalizedText.LocalizeCode(GameInfo.current.playerInventory.slots[selectableSlots[preSelectedSlotX, preSelectedSlotY].index].data.itemName);
        }
        else
        {
            itemDescription.text = string.Empty;
            itemName.text = string.Empty; ;
        }
    }

    /// <summary>
    /// Moves down one row; at the last row, index 2, the step is undone.
    /// </summary>
    void SelectDown()
    {
        selectableSlots[preSelectedSlotX, preSelectedSlotY].Unselect();
        cooldown_ = cooldown;

        preSelectedSlotX++;

        if (preSelectedSlotX == selectableSlots.GetLength(0))
        {
            preSelectedSlotX = selectableSlots.GetLength(0) - 1;
        }

        selectableSlots[preSelectedSlotX, preSelectedSlotY].Select();
        if (GameInfo.current.playerInventory.slots.Count > selectableSlots[preSelectedSlotX, preSelectedSlotY].index && GameInfo.current.playerInventory.slots[selectableSlots[preSelectedSlotX, preSelectedSlotY].index].data != null)
        {
            itemDescription.text = LocalizedText.LocalizeCode(GameInfo.current.playerInventory.slots[selectableSlots[preSelectedSlotX, preSelectedSlotY].index].data.description);
            itemName.text = LocalizedText.LocalizeCode(GameInfo.current.playerInventory.slots[selectableSlots[preSelectedSlotX, preSelectedSlotY].index].data.itemName);
        }
        else
        {
            itemDescription.text = string.Empty;
            itemName.text = string.Empty; ;
        }

    }

    /// <summary>
    /// Moves right one column; at the last column, index 4, the step is undone.
    /// </summary>
    void SelectRight()
    {
        selectableSlots[preSelectedSlotX, preSelectedSlotY].Unselect();
        cooldown_ = cooldown;

        preSelectedSlotY++;

        if (preSelectedSlotY == selectableSlots.GetLength(1))
        {
            preSelectedSlotY = selectableSlots.GetLength(1) - 1;
        }

        selectableSlots[preSelectedSlotX, preSelectedSlotY].Select();
        if (GameInfo.current.playerInventory.slots.Count > selectableSlots[preSelectedSlotX, preSelectedSlotY].index && GameInfo.current.playerInventory.slots[selectableSlots[preSelectedSlotX, preSelectedSlotY].index].data != null)
        {
            itemDescription.text = LocalizedText.LocalizeCode(GameInfo.current.playerInventory.slots[selectableSlots[preSelectedSlotX, preSelectedSlotY].index].data.description);
            itemName.text = LocalizedText.LocalizeCode(GameInfo.current.playerInventory.slots[selectableSlots[preSelectedSlotX, preSelectedSlotY].index].data.itemName);
        }
        else
        {
            itemDescription.text = string.Empty;
            itemName.text = string.Empty; ;
        }
    }

    /// <summary>
    /// Moves left one column; at column 0 the step is undone.
    /// </summary>
    void SelectLeft()
    {
        selectableSlots[preSelectedSlotX, preSelectedSlotY].Unselect();
        cooldown_ = cooldown;

        preSelectedSlotY--;

        if (preSelectedSlotY == -1)
        {
            preSelectedSlotY = 0;
        }

        selectableSlots[preSelectedSlotX, preSelectedSlotY].Select();
        if (GameInfo.current.playerInventory.slots.Count > selectableSlots[preSelectedSlotX, preSelectedSlotY].index && GameInfo.current.playerInventory.slots[selectableSlots[preSelectedSlotX, preSelectedSlotY].index].data != null)
        {
            itemDescription.text = LocalizedText.LocalizeCode(GameInfo.current.playerInventory.slots[selectableSlots[preSelectedSlotX, preSelectedSlotY].index].data.description);
            itemName.text = LocalizedText.LocalizeCode(GameInfo.current.playerInventory.slots[selectableSlots[preSelectedSlotX, preSelectedSlotY].index].data.itemName);
        }
        else
        {
            itemDescription.text = string.Empty;
            itemName.text = string.Empty; ;
        }
    }

    /// <summary>
    /// With battleItemsIndex at -1, returns the first battle slot whose data is null, or -1 if none
    /// is free. Otherwise returns battleItemsIndex unchanged.
    /// </summary>
    private int SetBattleMenuIndex()
    {
        int thisIndex;

        if (battleItemsIndex == -1)
        {
            thisIndex = -1;
            for (int i = 0; i < GameInfo.current.battleItems.slots.Count; i++)
            {
                // Stops at the first free slot, so earlier gaps are filled before later ones.
                if (GameInfo.current.battleItems.slots[i].data == null)
                {
                    thisIndex = i;               
                    break;
                }
                else
                {
                    thisIndex = -1;
                }
            }
        }
        else
        {
            thisIndex = battleItemsIndex;
        }

        return thisIndex;
    }

    /// <summary>
    /// Sets alpha to 0 and cross-fades to 1 over fadeDuration, ignoring the time scale, for the
    /// children, grandchildren and great-grandchildren of objectToFade. Deeper levels and
    /// objectToFade itself are not faded.
    /// </summary>
    private void FadeIn(Transform objectToFade)
    {
        if (objectToFade.childCount > 0)
        {
            foreach (Transform child in objectToFade)
            {
                // If an object has both an Image and a Text, only the Image is faded.
                if (child.GetComponent<Image>() != null)
                {
                    Image image = child.GetComponent<Image>();
                    image.canvasRenderer.SetAlpha(0);
                    image.CrossFadeAlpha(1, fadeDuration, true);
                }
                else if (child.GetComponent<Text>() != null)
                {
                    Text text = child.GetComponent<Text>();
                    text.canvasRenderer.SetAlpha(0);
                    text.CrossFadeAlpha(1, fadeDuration, true);
                }

                if (child.childCount > 0)
                {
                    foreach (Transform child2 in child)
                    {
                        if (child2.GetComponent<Image>() != null)
                        {
                            Image image = child2.GetComponent<Image>();
                            image.canvasRenderer.SetAlpha(0);
                            image.CrossFadeAlpha(1, fadeDuration, true);
                        }
                        else if (child2.GetComponent<Text>() != null)
                        {
                            Text text = child2.GetComponent<Text>();
                            text.canvasRenderer.SetAlpha(0);
                            text.CrossFadeAlpha(1, fadeDuration, true);
                        }

                        if (child2.childCount > 0)
                        {
                            foreach (Transform child3 in child2)
                            {
                                if (child3.GetComponent<Image>() != null)
                                {
                                    Image image = child3.GetComponent<Image>();
                                    image.canvasRenderer.SetAlpha(0);
                                    image.CrossFadeAlpha(1, fadeDuration, true);
                                }
                                else if (child3.GetComponent<Text>() != null)
                                {
                                    Text text = child3.GetComponent<Text>();
                                    text.canvasRenderer.SetAlpha(0);
                                    text.CrossFadeAlpha(1, fadeDuration, true);
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Same walk as FadeIn in reverse: alpha starts at 1 and fades to 0 over a fixed 0.2 seconds,
    /// ignoring the time scale.
    /// </summary>
    private void FadeOut(Transform objectToFade)
    {
        if (objectToFade.childCount > 0)
        {
            foreach (Transform child in objectToFade)
            {
                if (child.GetComponent<Image>() != null)
                {
                    Image image = child.GetComponent<Image>();
                    image.canvasRenderer.SetAlpha(1);
                    image.CrossFadeAlpha(0, 0.2f, true);
                }
                else if (child.GetComponent<Text>() != null)
                {
                    Text text = child.GetComponent<Text>();
                    text.canvasRenderer.SetAlpha(1);
                    text.CrossFadeAlpha(0, 0.2f, true);
                }

                if (child.childCount > 0)
                {
                    foreach (Transform child2 in child)
                    {
                        if (child2.GetComponent<Image>() != null)
                        {
                            Image image = child2.GetComponent<Image>();
                            image.canvasRenderer.SetAlpha(1);
                            image.CrossFadeAlpha(0, 0.2f, true);
                        }
                        else if (child2.GetComponent<Text>() != null)
                        {
                            Text text = child2.GetComponent<Text>();
                            text.canvasRenderer.SetAlpha(1);
                            text.CrossFadeAlpha(0, 0.2f, true);
                        }

                        if (child2.childCount > 0)
                        {
                            foreach (Transform child3 in child2)
                            {
                                if (child3.GetComponent<Image>() != null)
                                {
                                    Image image = child3.GetComponent<Image>();
                                    // Only the deepest Image level checks that canvasRenderer is
                                    // not null before fading.
                                    if(image.canvasRenderer != null)
                                    {
                                        image.canvasRenderer.SetAlpha(1);
                                        image.CrossFadeAlpha(0, 0.2f, true);
                                    }
                                    
                                }
                                else if (child3.GetComponent<Text>() != null)
                                {
                                    Text text = child3.GetComponent<Text>();
                                    text.canvasRenderer.SetAlpha(1);
                                    text.CrossFadeAlpha(0, 0.2f, true);
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            return;
        }
    }
    
    /// <summary>
    /// Counts party entries matching any of the three character names; a name listed twice counts
    /// twice and any other string is ignored.
    /// </summary>
    private int CountParty()
    {
        int count=0;

        for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
        {
            if (GameInfo.current.currentParty.partyMembers[i] == "Galina")
            {
                count++;
            }
            else if(GameInfo.current.currentParty.partyMembers[i] == "Berani")
            {
                count++;
            }
            else if (GameInfo.current.currentParty.partyMembers[i] == "Stalos")
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Changes leader only when at least two known members are counted and the cooldown has run
    /// out, then blocks further changes for 1.5 seconds.
    /// </summary>
    private void ChangeCharacter()
    {
        var count = CountParty();

        if(count> 1)
        {
            if (characterCooldown <= 0)
            {
                playerController.ChangePartyLeader();
                characterCooldown = 1.5f;
            }
                 
        }
    }

   

    /// <summary>
    /// Sorts the shared inventory and redraws the page; cursorPosition and wIndex keep their
    /// values.
    /// </summary>
    private void SortInventory()
    {
        
        GameInfo.current.playerInventory.Sort();
        
        RefreshInv();
    }
   
    /// <summary>
    /// Resets the player inventory, then sets every battle slot to zero amounts and unlinks it with
    /// inBattle -1; each slot's data field is left untouched.
    /// </summary>
    public void ResetAllInventories()
    {
        GameInfo.current.playerInventory.ResetInventory();
        for (int i =0; i < GameInfo.current.battleItems.slots.Count; i++)
        {
            GameInfo.current.battleItems.slots[i].maxAmount = 0;
            GameInfo.current.battleItems.slots[i].currentAmount = 0;
            GameInfo.current.battleItems.slots[i].inBattle = -1;
        }
    }

    /// <summary>
    /// Reads four directions from the movement input or, when myInput is nonzero, from the item
    /// buttons. Each accepted move plays a sound, restarts the 0.25 second activeCd and redraws. An
    /// early return at a grid edge skips the cooldown, the redraw and any direction checked later
    /// in the same frame.
    /// </summary>
    private void InventoryMovement()
    {
        // Taken before any move in this frame, so the down branch compares against the row the
        // cursor started on.
        cursorRow = cursorPosition / 8;
        if (activeCd > 0)
        {
            activeCd -= Time.deltaTime;
        }
        // && binds tighter than ||, so this reads Right || (myInput != 0 && item_B pressed); the
        // same holds for the other three directions.
        if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Right || InputController.current.myInput != 0 && InputController.current.playerInput.item_B.buttonDown)
        {
            if (activeCd <= 0)
            {
                AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                // Cells 7, 15, 23 and 31 are the right-hand column, so nothing moves there; the
                // sound has already played.
                if (cursorPosition == 7 || cursorPosition == 15 || cursorPosition == 23 || cursorPosition == 31)
                {
                    return;
                }
                else if (cursorPosition + 1 + wIndex * 8 < playerInventory.slots.Count)
                {
                    cursorPosition++;
                    cursor.position = menuScreen.transform.Find("Inventory").Find("Num_Inventory").Find("Slot (" + cursorPosition + ")").transform.position;
                }
                activeCd = 0.25f;
                RefreshInv();
            }
        }
        if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Left || InputController.current.myInput != 0 && InputController.current.playerInput.item_D.buttonDown)
        {
            if(activeCd <= 0)
            {
                AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                // Cells 0, 8, 16 and 24 are the left-hand column. Every entry to the left of an
                // existing one exists, so no bounds check is needed.
                if (cursorPosition == 0 || cursorPosition == 8 || cursorPosition == 16 || cursorPosition == 24)
                {
                    return;
                }
                else
                {
                    cursorPosition--;
                    cursor.position = menuScreen.transform.Find("Inventory").Find("Num_Inventory").Find("Slot (" + cursorPosition + ")").transform.position;
                }
                activeCd = 0.25f;
                RefreshInv();
            }
          
            
        }
        if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Up || InputController.current.myInput != 0 && InputController.current.playerInput.item_C.buttonDown)
        {
            if (activeCd <= 0)
            {
                AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                // On the top row, Up scrolls the page back one row while the cursor keeps its
                // cell; at wIndex 0 nothing changes.
                if (cursorPosition == 0 || cursorPosition == 1 || cursorPosition == 2 || cursorPosition == 3 || cursorPosition == 4 || cursorPosition == 5 || cursorPosition == 6 || cursorPosition == 7)
                {
                    if (wIndex > 0)
                    {
                        wIndex--;
                    }
                }
                else
                {
                    cursorPosition -= 8;
                    cursor.position = menuScreen.transform.Find("Inventory").Find("Num_Inventory").Find("Slot (" + cursorPosition + ")").transform.position;
                }
                activeCd = 0.25f;
                RefreshInv();
            }
        }
        if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Down || InputController.current.myInput != 0 && InputController.current.playerInput.item_A.buttonDown)
        {
            if (activeCd <= 0)
            {
                AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                // With an empty inventory Down moves nothing but still starts the cooldown and
                // redraws.
                if (playerInventory.slots.Count > 0)
                {
                    // On the bottom row, Down scrolls instead of moving. With 45 entries playerRow
                    // is 5, so wIndex goes from 0 to 1 (4 ≤ 5) and from 1 to 2 (5 ≤ 5) but not to
                    // 3 (6 ≤ 5 fails).
                    if (cursorPosition == 24 || cursorPosition == 25 || cursorPosition == 26 || cursorPosition == 27 || cursorPosition == 28 || cursorPosition == 29 || cursorPosition == 30 || cursorPosition == 31)
                    {
                        if (wIndex + 4 <= playerRow)
                        {
                            // cursorRow is 3 on this row, so with playerRow of 3 or less the
                            // method returns before the cooldown and redraw.
                            if (playerRow > cursorRow)
                            {
                                wIndex++;
                            }
                            else
                            {
                                return;
                            }
                        }

                        // Pulls the cursor back onto the last entry. With 45 entries, wIndex 2 and
                        // cursor 30, index 46 exceeds 44, so the cursor becomes 44 − 16 = 28.
                        if (cursorPosition + wIndex * 8 > playerInventory.slots.Count - 1)
                        {
                            cursorPosition = playerInventory.slots.Count - 1 - wIndex * 8;
                            cursor.position = menuScreen.transform.Find("Inventory").Find("Num_Inventory").Find("Slot (" + cursorPosition + ")").transform.position;
                        }
                    }
                    else if (cursorPosition + 8 < 32)
                    {
                        // For rows 0 to 2, the cursor stays put when playerRow is below its row;
                        // otherwise it drops 8 cells and is clamped to the last entry. With 10
                        // entries, cell 3 goes to 11, which is past index 9, so it lands on 9.
                        if (playerRow < cursorRow )
                        {
                            cursor.position = menuScreen.transform.Find("Inventory").Find("Num_Inventory").Find("Slot (" + cursorPosition + ")").transform.position;
                        }
                        else
                        {
                            cursorPosition += 8;
                            cursor.position = menuScreen.transform.Find("Inventory").Find("Num_Inventory").Find("Slot (" + cursorPosition + ")").transform.position;
                            if (cursorPosition + wIndex * 8 > playerInventory.slots.Count - 1)
                            {
                                cursorPosition = playerInventory.slots.Count - 1 - wIndex * 8;
                                cursor.position = menuScreen.transform.Find("Inventory").Find("Num_Inventory").Find("Slot (" + cursorPosition + ")").transform.position;
                            }
                            else
                            {
                                cursor.position = menuScreen.transform.Find("Inventory").Find("Num_Inventory").Find("Slot (" + cursorPosition + ")").transform.position;
                            }
                        } 
                    }
                }
                activeCd = 0.25f;
                RefreshInv();

            }
        }
    }

    /// <summary>
    /// Draws all 32 visible cells from playerInventory, starting at entry wIndex * 8. Existing
    /// entries get their icon, their amount and full alpha; the other cells get zero alpha and an
    /// empty counter. Only alpha is changed, so each image keeps its color.
    /// </summary>
    private void RefreshInv()
    {
        for (int i = 0; i < 32; i++)
        { 

            if (playerInventory.slots.Count> wIndex * 8 + i)
            {
                menuScreen.transform.Find("Inventory").Find("Num_Inventory").Find("Slot (" + i + ")").Find("Counter").GetComponent<Text>().text = playerInventory.slots[wIndex * 8 + i].currentAmount.ToString();
                // Expects data on every entry inside the list; a null data here would throw.
                menuScreen.transform.Find("Inventory").Find("Inventory").Find("Slot (" + i + ")").transform.GetComponent<Image>().sprite = playerInventory.slots[wIndex * 8 + i].data.icon;
                Color co;
                co = menuScreen.transform.Find("Inventory").Find("Inventory").Find("Slot (" + i + ")").transform.GetComponent<Image>().color;
                co.a = 1;
                menuScreen.transform.Find("Inventory").Find("Inventory").Find("Slot (" + i + ")").transform.GetComponent<Image>().color = co;
              
            }
            else
            {
                Color c;
                c = menuScreen.transform.Find("Inventory").Find("Inventory").Find("Slot (" + i + ")").transform.GetComponent<Image>().color;
                c.a = 0;
                menuScreen.transform.Find("Inventory").Find("Inventory").Find("Slot (" + i + ")").transform.GetComponent<Image>().color = c;
                menuScreen.transform.Find("Inventory").Find("Num_Inventory").Find("Slot (" + i + ")").Find("Counter").GetComponent<Text>().text = null;              
            }

        }

        // The info panel reads GameInfo.current.playerInventory. Past the end it clears both texts
        // and hides the underline; on an entry with null data it leaves the panel as it was.
        if (GameInfo.current.playerInventory.slots.Count > cursorPosition + wIndex * 8)
        {
            if (GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].data != null)
            {
                itemDescription.text = LocalizedText.LocalizeCode(GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].data.description);
                itemName.text = LocalizedText.LocalizeCode(GameInfo.current.playerInventory.slots[cursorPosition + wIndex * 8].data.itemName);
                itemLine.enabled = true;
            }
        }
        else
        {
            itemDescription.text = string.Empty;
            itemName.text = string.Empty;
            itemLine.enabled = false;
        }

    }

    /// <summary>
    /// Finds the five "Image (n)" helpers and their texts, makes each image fully transparent, and
    /// registers a button prompt on it under the key "HelperButton" + n. Slots 0 to 4 map to change
    /// character, world action, world map, game menu and world skill, the same inputs OnStateUpdate
    /// handles, and each text gets its localized label.
    /// </summary>
    private void ShowInventoryHelpers()
    {
        helpers = menuScreen.transform.Find("Helpers");
        helperText0 = helpers.Find("Image (0)").Find("Text").GetComponent<Text>();
        helperText1 = helpers.Find("Image (1)").Find("Text").GetComponent<Text>();
        helperText2 = helpers.Find("Image (2)").Find("Text").GetComponent<Text>();
        helperText3 = helpers.Find("Image (3)").Find("Text").GetComponent<Text>();
        helperText4 = helpers.Find("Image (4)").Find("Text").GetComponent<Text>();

        helperImage0 = helpers.Find("Image (0)").GetComponent<Image>();
        helperImage1 = helpers.Find("Image (1)").GetComponent<Image>();
        helperImage2 = helpers.Find("Image (2)").GetComponent<Image>();
        helperImage3 = helpers.Find("Image (3)").GetComponent<Image>();
        helperImage4 = helpers.Find("Image (4)").GetComponent<Image>();

        // Removes prompts left from an earlier screen before new ones are registered under the
        // same keys.
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");
        // GetComponent returns null when there is no MenuStateSubMenu on this GameObject, and
        // reading .buttons then throws a NullReferenceException.
        buttons = GetComponent<MenuStateSubMenu>().buttons;       
        helperImage0.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton" + 0, helperImage0.gameObject, InputController.InputButtonType.ChangeCharacter, false, true);       
        helperImage1.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton" + 1, helperImage1.gameObject, InputController.InputButtonType.WorldAction, false, true);
        helperImage2.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton" + 2, helperImage2.gameObject, InputController.InputButtonType.WorldMap, false, true);
        helperImage3.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton" + 3, helperImage3.gameObject, InputController.InputButtonType.WorlGameMenu, false, true);
        helperImage4.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton" + 4, helperImage4.gameObject, InputController.InputButtonType.WorldSkill, false, true);

        helperText0.text = LocalizedText.LocalizeCode("OI_G7L5");
        helperText1.text = (LocalizedText.LocalizeCode("EM_EQUIP") + "/" + LocalizedText.LocalizeCode("EM_UNEQ"));
        helperText2.text = LocalizedText.LocalizeCode("EM_USE");
        helperText3.text = LocalizedText.LocalizeCode("EM_SORT");
        helperText4.text = LocalizedText.LocalizeCode("MN_BACK");

    }

}
