/*
 * Runs a two-pane trade screen between the player's inventory and a merchant's inventory.
 * OnStateEnter finds the UI children of the screen, gives both inventories to a
 * CommerceMenuController and places the cursor. OnStateUpdate then runs every frame in one of
 * three modes: the quit popup is open, the exchange popup is open, or normal input is active. In
 * normal input, InvMovement moves the cursor and button presses become MoveItem calls on the
 * controller. After a change, RefreshEverything and RefreshText redraw icons and counts from the
 * controller's per-slot arrays. Each pane shows 32 slots (4 rows of 8), and the item index is the
 * visible slot plus the pane's row offset times 8.
 */
using UnityEngine.UI;
using UnityEngine;

public class MenuStateCommerce: GameState
{
    private enum inventory
    {
        Player, Merchant
    }

    private enum windows
    {
        MerchantInventory, MerchantExchange, PlayerInventory, PlayerExchange
    }

    /// <summary>
    /// Holds the per-slot arrays (playerTempInventory, merchantTempInventory, playerExchangeItems,
    /// merchantExchangeItems) that every redraw reads, and performs MoveItem, Exchange and
    /// CancelExchange; it comes from the screen's own component on entry.
    /// </summary>
    CommerceMenuController commerceController;
    /// <summary>
    /// Entry of index 2 in the current FSM state's screen list. It is activated on enter and
    /// deactivated on exit, and every Find path in this class starts from it.
    /// </summary>
    private GameObject menuScreen;

    public GameObject quitConfirmPrefab;
    /// <summary>
    /// The single popup instance used for both the quit confirmation and the exchange confirmation;
    /// answering either popup destroys it.
    /// </summary>
    private GameObject quitConfirmWindow;

    /// <summary>
    /// Must be assigned before OnStateEnter, which reads its slot count straight away.
    /// playerInventory below is overwritten on entry with the one under PJStats.
    /// </summary>
    public Inventory merchantInventory;
    public Inventory playerInventory;

    /// <summary>
    /// Decides which item data types the merchant accepts when the player offers items from the
    /// player pane with worldAction or flipCharacter.
    /// </summary>
    public MerchantInfo.MerchantRequeriment merchantRequeriment;
    /// <summary>
    /// On exit, only the Promaquina value skips the call to EndOfEventExecution(true).
    /// </summary>
    public MerchantInfo.MerchantCharacter merchantCharacter;

    private Transform playerIWindow;
    private Transform merchantIWindow;
    /// <summary>
    /// Compared by reference with playerIWindow and merchantIWindow to decide which pane the
    /// cursor, the input and the info panel apply to.
    /// </summary>
    private Transform selectedWindow;

    /// <summary>
    /// Visible slot 0..31 in the selected pane; its row is cursorPosition / 8 and its column is
    /// cursorPosition % 8, and the real item index adds the pane's row offset times 8.
    /// </summary>
    public int cursorPosition;
    public int actualCursorPosition;
    public Transform cursor;
    private windows cursorWindow;

    /// <summary>
    /// Repeat delay for cursor movement; each accepted direction press sets it to 0.2 seconds, and
    /// InvMovement counts it down.
    /// </summary>
    public float activeCd;
    /// <summary>
    /// Counted down every frame; a cancel press on either popup is ignored until it reaches zero,
    /// and opening the quit popup sets it to 0.2.
    /// </summary>
    public float cdPress;
    public float cdExit;

    /// <summary>
    /// Number of 8-slot rows the player pane is scrolled down, so visible slot i shows item wIndex
    /// * 8 + i; merchantWIndex does the same for the merchant pane.
    /// </summary>
    public int wIndex;
    public int merchantWIndex;

    public Text playerCounters;
    public Text playerExTx;

    public Text merchantCounters;
    public Text merchantExTx;
    /// <summary>
    /// The merchant's message line; only MerchantMSG writes it.
    /// </summary>
    public Text transacionText;
    /// <summary>
    /// While true, OnStateUpdate handles only the quit popup's OK and cancel; it is checked before
    /// confirmExchange, so it takes priority.
    /// </summary>
    public bool quitConfirm;

    public int slotCounter;

    public int[] merchantExVal;
    public int[] playerExVal;

    /// <summary>
    /// These four hold the last value that Comprobar formats from each controller array.
    /// </summary>
    private string merchantTemp;
    private string merchantEx;
    private string playerTemp;
    private string playerEx;
    /// <summary>
    /// Sprite placed on the Deal/MerchanIcon image on entry.
    /// </summary>
    public Sprite merchanIcon;
    /// <summary>
    /// Image shown next to the merchant message; MerchantMSG makes it fully transparent when it
    /// gets a null sprite.
    /// </summary>
    private Image merchanDeal;

    /// <summary>
    /// True while the exchange popup is open; the exchange itself runs only when OK is pressed in
    /// that mode.
    /// </summary>
    private bool confirmExchange;
    private bool doExchange;

    /// <summary>
    /// Full rows of 8 in each inventory. The integer division happens before the value is stored as
    /// a float, so 20 slots gives 2, not 2.5; cursorRow is computed the same way from
    /// cursorPosition.
    /// </summary>
    private float merchantRow;
    private float cursorRow;
    private float playerRow;

    private int exitCounter;

    /// <summary>
    /// Input device index seen on the previous frame; when InputController.current.myInput differs,
    /// the helper button images are rebuilt.
    /// </summary>
    private int myController;
    /// <summary>
    /// Copied from the MenuStateSubMenu component on the same GameObject, so that component must be
    /// present.
    /// </summary>
    public Sprite[] buttons;

    //HelperImages
    private Transform helpers;
    /// <summary>
    /// Six on-screen button hints: index 0 to 5 map to WorldAction, WorldSkill, WorldMap,
    /// FlipCharacter, Dodge and WorlGameMenu, each with a Text child for its label.
    /// </summary>
    private Image helperImage0;
    private Image helperImage1;
    private Image helperImage2;
    private Image helperImage3;
    private Image helperImage4;
    private Image helperImage5;
    private Text helperText0;
    private Text helperText1;
    private Text helperText2;
    private Text helperText3;
    private Text helperText4;
    private Text helperText5;

    /// <summary>
    /// cursorParent objects of the player and merchant panes; each frame OnStateUpdate reparents
    /// the cursor under the one that matches the selected pane.
    /// </summary>
    private Transform cursorPos1;
    private Transform cursorPos2;

    /// <summary>
    /// The "Deal" panel, activated by every MerchantMSG call.
    /// </summary>
    private GameObject dealObj;

    /// <summary>
    /// Name and description fields of the info panels: the P fields belong to the player pane
    /// (Info1) and the M fields to the merchant pane (Info2).
    /// </summary>
    private Text infoM;
    private Text infoP;
    private Text nameInfoM;
    private Text nameInfoP;

    /// <summary>
    /// Underline images of the two info panels; only the selected pane's line is enabled.
    /// </summary>
    private Image infoMLine;
    private Image infoPLine;

    /// <summary>
    /// Parent under which both confirmation popups are instantiated.
    /// </summary>
    private Transform quitWindowParent;

    /// <summary>
    /// Recomputed every frame through CheckExitState; it picks the label of helper 1 and gates the
    /// worldSkill quit.
    /// </summary>
    private bool canExitCommerce;

    /// <summary>
    /// Finds all UI parts by fixed child names, binds the inventories to the controller and then
    /// draws the first frame; Helpers must run before any frame update, because OnStateUpdate
    /// writes helperText1.
    /// </summary>
    public override void OnStateEnter()
    {
        menuScreen = FSM.currentState.screen[2];
        menuScreen.SetActive(true);
        quitConfirm = false;
        cursor = menuScreen.transform.Find("Cursor");
        playerIWindow = menuScreen.transform.Find("Inventory").Find("PlayerInventory");
        merchantIWindow = menuScreen.transform.Find("InventoryMerchant").Find("MerchantInventory");
        quitWindowParent = menuScreen.transform.Find("QuitWindow");
        cursorWindow = windows.PlayerInventory;
        // The player inventory is always taken fresh from StatsGameObject's PJStats child,
        // replacing any value assigned before.
        playerInventory = StatsGameObject.current.transform.Find("PJStats").Find("PlayerInventory").GetComponent<Inventory>();
        // Example: 17 player slots give 17 / 8 = 2 rows, so the partial third row is not counted
        // here.
        playerRow = playerInventory.slots.Count / 8;
        merchantRow = merchantInventory.slots.Count / 8;

        // The controller must receive both inventories before any refresh call, because
        // RefreshEverything and RefreshText read its arrays.
        commerceController = menuScreen.GetComponent<CommerceMenuController>();
        commerceController.SetCommerceSystem(playerInventory, merchantInventory);
        exitCounter = 1;

        myController = InputController.current.myInput;

        //El cursor aparecera en la primera ventana
        if (playerInventory.slots.Count == 0 && merchantInventory.slots.Count > 0)
        {
            selectedWindow = merchantIWindow;
            cursorPosition = 0;
        }
        else
        {
            selectedWindow = playerIWindow;
            cursorPosition = 0;
        }

        // Info1 under Inventory is the player's info panel; Info2 under InventoryMerchant below is
        // the merchant's and also holds the Transaction message text.
        infoPLine = menuScreen.transform.Find("Inventory").Find("Info1").Find("NameTextLine").GetComponent<Image>();
        nameInfoP = menuScreen.transform.Find("Inventory").Find("Info1").Find("ObjText").GetComponent<Text>();
        infoP = menuScreen.transform.Find("Inventory").Find("Info1").Find("Text").GetComponent<Text>();

        infoMLine = menuScreen.transform.Find("InventoryMerchant").Find("Info2").Find("NameTextLine").GetComponent<Image>();
        nameInfoM = menuScreen.transform.Find("InventoryMerchant").Find("Info2").Find("ObjText").GetComponent<Text>();
        infoM = menuScreen.transform.Find("InventoryMerchant").Find("Info2").Find("Text").GetComponent<Text>();

        transacionText = menuScreen.transform.Find("InventoryMerchant").Find("Info2").Find("Transaction").GetComponent<Text>();

        dealObj = menuScreen.transform.Find("Deal").gameObject;

        merchanDeal = menuScreen.transform.Find("Deal").Find("MerchanDeal").GetComponent<Image>();
        menuScreen.transform.Find("Deal").Find("MerchanIcon").GetComponent<Image>().sprite = merchanIcon;

        cursorPos1 = menuScreen.transform.Find("Inventory").Find("cursorParent");
        cursorPos2 = menuScreen.transform.Find("InventoryMerchant").Find("cursorParent");

        // The cursor is detached before it is positioned; OnStateUpdate reparents it every frame,
        // and OnStateExit puts it back under menuScreen.
        cursor.transform.SetParent(null);
        // Slots are found by the name "Slot (n)", so each pane must have children Slot (0) to Slot
        // (31).
        cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
        Helpers();
        // Clears the message and hides the deal icon. The RefreshEverything call that follows may
        // replace it with COMM_NOHAYOBJ when the merchant is empty.
        MerchantMSG("", null);
        RefreshEverything();
        RefreshText();
        Comprobar();
    }

    /// <summary>
    /// Per-frame driver: it keeps the cursor parented, ticks cdPress, refreshes the hints on a
    /// device change, and then handles exactly one of quit popup, exchange popup or normal input.
    /// </summary>
    public override void OnStateUpdate()
    {
        //Posicionar cursor y padre de cursor
        if(selectedWindow == playerIWindow)
        {
            cursor.transform.SetParent(cursorPos1);
        }
        else if(selectedWindow == merchantIWindow)
        {
            cursor.transform.SetParent(cursorPos2);
        }
        if (cdPress > 0f)
        {
            cdPress -= Time.deltaTime;
        }

        // Rebuilding the hints only on a change avoids removing and recreating the button images
        // every frame.
        if (InputController.current.myInput != myController)
        {
            myController = InputController.current.myInput;
            RefreshHelpers();
        }

        // COMM_EXIT is shown when the selected pane's own exchange array is all zero, and
        // COMM_QUIT otherwise; only the side of the selected pane is checked.
        canExitCommerce = CheckExitState();
        if (canExitCommerce)
        {
            helperText1.text = LocalizedText.LocalizeCode("COMM_EXIT");
        }
        else
        {
            helperText1.text = LocalizedText.LocalizeCode("COMM_QUIT");
        }
        if (quitConfirm)
        {
            // Quit OK: it resets the cursor and both scroll offsets, closes the popup and plays
            // interface sound 0. It then ends trading on a PromaquinaComeCommerce clone if one
            // exists, before switching the FSM to NodeWorld and calling
            // EndOfEventExecution(false).
            if (InputController.current.playerInput.worldAction.buttonDown)
            {
                selectedWindow = playerIWindow;
                wIndex = 0;
                merchantWIndex = 0;
                cursorPosition = 0;
                quitConfirm = false;
                if (quitConfirmWindow != null)
                {
                    GameObject.Destroy(quitConfirmWindow);
                }
                AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
                exitCounter = 1;

                //comportamiento especial
                if (GameObject.Find("PromaquinaComeCommerce(Clone)"))
                {
                    GameObject.Find("PromaquinaComeCommerce(Clone)").GetComponent<PromaquinaComeCommerce>().EndTrading();
                }

                FSM.currentState.ChangeState(FSM.State.NodeWorld);
                NodeEventController.eventController.EndOfEventExecution(false);
            }
            else if (InputController.current.playerInput.worldSkill.buttonDown && cdPress <= 0f)
            {
                quitConfirm = false;
                if (quitConfirmWindow != null)
                {
                    GameObject.Destroy(quitConfirmWindow);
                }
                AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
                exitCounter = 1;
            }
        }
        else if (confirmExchange)
        {
            // Exchange OK: Exchange performs the trade, and then the cursor returns to player slot
            // 0 with both offsets at 0. The cursor is moved after the redraw, using the reset
            // cursorPosition.
            if (InputController.current.playerInput.worldAction.buttonDown)
            {
                selectedWindow = playerIWindow;
                cursorPosition = 0;
                wIndex = 0;
                merchantWIndex = 0;
                if (quitConfirmWindow != null)
                {
                    GameObject.Destroy(quitConfirmWindow);
                }
                commerceController.Exchange();
                MerchantMSG("", null);
                RefreshEverything();
                RefreshText();
                confirmExchange = false;
                AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
                cursor.position = selectedWindow.Find("Slot (" + cursorPosition + ")").transform.position;
                exitCounter = 1;
            }
            else if (InputController.current.playerInput.worldSkill.buttonDown && cdPress <= 0f)
            {
                confirmExchange = false;
                if (quitConfirmWindow != null)
                {
                    GameObject.Destroy(quitConfirmWindow);
                }
                AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
                exitCounter = 1;
            }
        }
        // Movimiento inventario
        else if (!confirmExchange && !quitConfirm)
        {
            bool helpMe = false;
            // Opens the quit popup only when the selected pane's exchange is empty. The same
            // worldSkill press still reaches the quantity handler further down in this frame.
            if (InputController.current.playerInput.worldSkill.buttonDown && canExitCommerce)
            {
                AskForConfirm();
                cdPress = 0.2f;
                cdExit = 0.2f;
            }
            if (!helpMe)
            {
                // InvMovement runs first, so every handler below uses the cursor position after
                // this frame's move.
                InvMovement();
                // Activador para mover objetos
                // Añadir objeto a intercambio
                if (InputController.current.playerInput.worldAction.buttonDown)
                {
                    if (selectedWindow == playerIWindow)
                    {
                        // With an empty merchant, the COMM_NOHAYOBJ message is shown and the item
                        // is moved without checking merchantRequeriment.
                        if (merchantInventory.slots.Count == 0)
                        {
                            MerchantMSG("COMM_NOHAYOBJ", null);
                            if(playerInventory.slots.Count > cursorPosition + wIndex * 8)
                            {
                                commerceController.MoveItem(cursorPosition + wIndex * 8, CommerceMenuController.CommerceWindow.PlayerInventory);
                            }
                        }
                        //comportamiento especial
                        else
                        {
                            bool posibleQuest = false;
                            // Types are matched by exact runtime type (GetType() == typeof), so
                            // subclasses do not match. Catalyst_Ingredients accepts Liquid, Plant,
                            // Accelerator and Catalyst data, Item_Materials accepts Mineral and
                            // SimpleLoot data, and any other value rejects.
                            switch(merchantRequeriment)
                            {
                                case MerchantInfo.MerchantRequeriment.Anything:
                                    posibleQuest = true;
                                    break;

                                case MerchantInfo.MerchantRequeriment.Catalyst_Ingredients:
                                    // The bounds test comes first, and && short-circuits, so slots
                                    // is never indexed past its end here.
                                    if (playerInventory.slots.Count > cursorPosition + wIndex * 8 && (playerInventory.slots[cursorPosition+wIndex*8].data.GetType() == typeof(LiquidData) || playerInventory.slots[cursorPosition + wIndex * 8].data.GetType() == typeof(PlantData)
                                        || playerInventory.slots[cursorPosition + wIndex * 8].data.GetType() == typeof(AcceleratorData) || playerInventory.slots[cursorPosition + wIndex * 8].data.GetType() == typeof(CatalystData)))
                                    {
                                        posibleQuest = true;
                                    }
                                    break;

                                case MerchantInfo.MerchantRequeriment.Item_Materials:
                                    if(playerInventory.slots.Count > cursorPosition + wIndex * 8 && (playerInventory.slots[cursorPosition + wIndex * 8].data.GetType() == typeof(MineralData) || playerInventory.slots[cursorPosition + wIndex * 8].data.GetType() == typeof(SimpleLootData)))
                                    {
                                        posibleQuest = true;
                                    }
                                    break;
                            }
                            // Accepted: the item moves if the index exists, and the merchant's
                            // current agree sentence and sprite are shown.
                            if (posibleQuest)
                            {
                                if (playerInventory.slots.Count > cursorPosition + wIndex * 8)
                                {
                                    commerceController.MoveItem(cursorPosition + wIndex * 8, CommerceMenuController.CommerceWindow.PlayerInventory);
                                }
                                string msge = commerceController.MerchantAgreeSentence();
                                Sprite msgi = commerceController.MerchantAgreeSprite();
                                MerchantMSG(msge, msgi);
                            }
                            else
                            {
                                string msge = commerceController.MerchantAgreeSentence();
                                Sprite msgi = commerceController.MerchantAgreeSprite();
                                MerchantMSG("COMM_NOACEPTO_OBJ", msgi);
                            }
                        }
                    }
                    else if (selectedWindow == merchantIWindow)
                    {
                        // Items taken from the merchant's pane go through no requirement check.
                        if (merchantInventory.slots.Count > cursorPosition + merchantWIndex * 8)
                        {
                            commerceController.MoveItem(cursorPosition + merchantWIndex * 8, CommerceMenuController.CommerceWindow.MerchantInventory);
                        }
                        string msge = commerceController.MerchantAgreeSentence();
                        Sprite msgi = commerceController.MerchantAgreeSprite();
                        MerchantMSG(msge, msgi);
                    }
                    // This runs after every worldAction press, even when nothing moved.
                    exitCounter = 0;
                    Comprobar();
                    RefreshEverything();
                    RefreshText();
                }

                // Añadir objeto a intercambio por cantidad
                if (InputController.current.playerInput.worldSkill.buttonDown)
                {
                    if (selectedWindow == playerIWindow)
                    {
                        if (merchantInventory.slots.Count == 0)
                        {
                            MerchantMSG("COMM_NOHAYOBJ", null);
                            if(playerInventory.slots.Count > cursorPosition + wIndex * 8)
                            {
                                commerceController.MoveItem(cursorPosition + wIndex*8, CommerceMenuController.CommerceWindow.PlayerExchange);
                                exitCounter = 0;
                            }
                        }
                        else
                        {
                                if (playerInventory.slots.Count > cursorPosition + wIndex * 8)
                                {
                                    commerceController.MoveItem(cursorPosition + wIndex * 8, CommerceMenuController.CommerceWindow.PlayerExchange);
                                    exitCounter = 0;
                                }
                                
                                string msge = commerceController.MerchantAgreeSentence();
                                Sprite msgi = commerceController.MerchantAgreeSprite();
                                MerchantMSG(msge, msgi);
                        }
                    }
                    else if (selectedWindow == merchantIWindow)
                    {
                        if (merchantInventory.slots.Count > cursorPosition + merchantWIndex * 8)
                        {
                            commerceController.MoveItem(cursorPosition + merchantWIndex * 8, CommerceMenuController.CommerceWindow.MerchantExchange);
                            exitCounter = 0;
                        }
                        string msge = commerceController.MerchantAgreeSentence();
                        Sprite msgi = commerceController.MerchantAgreeSprite();
                        MerchantMSG(msge, msgi);
                    }
                    // Here RefreshText runs before RefreshEverything, so a message set above can
                    // still be replaced by RefreshEverything's own message logic.
                    Comprobar();
                    RefreshText();
                    RefreshEverything();
                }

                // Añadir un stack de objetos al intercambio
                if (InputController.current.playerInput.flipCharacter.buttonDown)
                {
                    if (selectedWindow == playerIWindow)
                    {
                        bool acceptedItem = false;
                        switch(merchantRequeriment)
                        {
                            case MerchantInfo.MerchantRequeriment.Anything:
                                acceptedItem = true;
                                break;

                            case MerchantInfo.MerchantRequeriment.Catalyst_Ingredients:
                                if (playerInventory.slots.Count > cursorPosition + wIndex * 8 && (playerInventory.slots[cursorPosition + wIndex * 8].data.GetType() == typeof(LiquidData) || playerInventory.slots[cursorPosition + wIndex * 8].data.GetType() == typeof(PlantData)
                                    || playerInventory.slots[cursorPosition + wIndex * 8].data.GetType() == typeof(AcceleratorData)))
                                {
                                    acceptedItem = true;
                                }
                                break;

                            case MerchantInfo.MerchantRequeriment.Item_Materials:
                                if (playerInventory.slots.Count > cursorPosition + wIndex * 8 && (playerInventory.slots[cursorPosition + wIndex * 8].data.GetType() == typeof(MineralData) || playerInventory.slots[cursorPosition + wIndex * 8].data.GetType() == typeof(SimpleLootData)))
                                {
                                    acceptedItem = true;
                                }
                                break;
                        }
                        if (acceptedItem)
                        {
                            if (playerInventory.slots.Count > cursorPosition + wIndex * 8)
                            {
                                commerceController.MoveItem(cursorPosition + wIndex * 8, CommerceMenuController.CommerceWindow.PlayerInventory, true);
                            }
                            string msge = commerceController.MerchantAgreeSentence();
                            Sprite msgi = commerceController.MerchantAgreeSprite();
                            MerchantMSG(msge, msgi);
                        }
                        else
                        {
                            string msge = commerceController.MerchantAgreeSentence();
                            Sprite msgi = commerceController.MerchantAgreeSprite();
                            MerchantMSG("COMM_NOACEPTO_OBJ", msgi);
                        }
                    }
                    else if (selectedWindow == merchantIWindow)
                    {
                        if (merchantInventory.slots.Count > cursorPosition + merchantWIndex * 8)
                        {
                            commerceController.MoveItem(cursorPosition + merchantWIndex * 8, CommerceMenuController.CommerceWindow.MerchantInventory, true);
                        }
                        string msge = commerceController.MerchantAgreeSentence();
                        Sprite msgi = commerceController.MerchantAgreeSprite();
                        MerchantMSG(msge, msgi);
                    }
                    Comprobar();
                    RefreshText();
                    RefreshEverything();
                }

                // Quitar un objeto del intercambio por cantidad
                if (InputController.current.playerInput.dodge.buttonDown)
                {
                    if (selectedWindow == playerIWindow)
                    {
                        if (playerInventory.slots.Count > cursorPosition + wIndex * 8)
                        {
                            commerceController.MoveItem(cursorPosition + wIndex * 8, CommerceMenuController.CommerceWindow.PlayerExchange, true);
                        }
                        string msge = commerceController.MerchantAgreeSentence();
                        Sprite msgi = commerceController.MerchantAgreeSprite();
                        MerchantMSG(msge, msgi);
                    }
                    else if (selectedWindow == merchantIWindow)
                    {
                        if (merchantInventory.slots.Count > cursorPosition + merchantWIndex * 8)
                        {
                            commerceController.MoveItem(cursorPosition + merchantWIndex * 8, CommerceMenuController.CommerceWindow.MerchantExchange, true);
                        }
                        string msge = commerceController.MerchantAgreeSentence();
                        Sprite msgi = commerceController.MerchantAgreeSprite();
                        MerchantMSG(msge, msgi);
                    }
                    Comprobar();
                    RefreshText();
                    RefreshEverything();
                }

                // Cambiar objetos con el merchant
                if (InputController.current.playerInput.gameMenu.buttonDown)
                {
                    bool merchantExchangeContenido = false;
                    bool playerExchangeContenido = false;
                    // OR-reduction over the whole array: a single nonzero entry is enough, and an
                    // empty array leaves the flag false.
                    for (int i = 0; i < commerceController.merchantExchangeItems.Length; i++)
                    {
                        merchantExchangeContenido = merchantExchangeContenido || commerceController.merchantExchangeItems[i] != 0;
                    }
                    for (int i = 0; i < commerceController.playerExchangeItems.Length; i++)
                    {
                        playerExchangeContenido = playerExchangeContenido || commerceController.playerExchangeItems[i] != 0;
                    }
                    if (commerceController.CommerceOK() && playerExchangeContenido && merchantExchangeContenido)
                    {
                            AskConfirmExchange();
                            AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
                    }
                    else
                    {
                        AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
                    }
                }

                // Quitar los objetos seleccionados para intercambiar
                if (InputController.current.playerInput.worldMap.buttonDown)
                {
                    // Sound 8 plays only if either side had something selected, but CancelExchange
                    // and the redraw always run.
                    if (commerceController.CountExchangeItems(0) > 0 || commerceController.CountExchangeItems(1) > 0)
                    {
                        AudioController.current.audioPS(AudioController.current.interfaceAudio[8], true);
                    }
                    commerceController.CancelExchange();
                    exitCounter = 1;
                    RefreshEverything();
                    RefreshText();
                }
                // Informacion Objeto
                if (selectedWindow == playerIWindow)
                {
                    infoPLine.enabled = true;
                    if (playerInventory.slots.Count > cursorPosition + wIndex * 8)
                    {
                        // A null slot leaves the name and description unchanged but still clears
                        // the other pane's texts.
                        if (playerInventory.slots[cursorPosition + wIndex * 8] != null)
                        {
                            nameInfoP.text = LocalizedText.LocalizeCode(playerInventory.slots[cursorPosition + wIndex * 8].data.itemName);
                            infoP.text = LocalizedText.LocalizeCode(playerInventory.slots[cursorPosition + wIndex * 8].data.description);
                        }
                        nameInfoM.text = infoM.text = string.Empty;
                    }

                    infoMLine.enabled = false;
                }
                else if (selectedWindow == merchantIWindow)
                {
                    infoMLine.enabled = true;
                    if (merchantInventory.slots.Count > cursorPosition + merchantWIndex * 8)
                    {
                        if (merchantInventory.slots[cursorPosition + merchantWIndex * 8] != null)
                        {
                            nameInfoM.text = LocalizedText.LocalizeCode(merchantInventory.slots[cursorPosition + merchantWIndex * 8].data.itemName);
                            infoM.text = LocalizedText.LocalizeCode(merchantInventory.slots[cursorPosition + merchantWIndex * 8].data.description);
                        }
                        nameInfoP.text = infoP.text = string.Empty;
                    }

                    infoPLine.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Moves the cursor inside the selected pane, scrolls by changing the row offset, and crosses
    /// between panes at the edges. Direction comes from characterMovement or, when myInput is not
    /// 0, from item_A (down), item_B (right), item_C (up) and item_D (left). Each accepted press
    /// sets activeCd to 0.2 and redraws.
    /// </summary>
    public void InvMovement()
    {
        // Integer division before the float store: cursor 27 gives row 3.
        cursorRow = cursorPosition / 8;
        // Movimientos del cursor
        if (activeCd > 0)
        {
            activeCd -= Time.deltaTime;
        }
        if (selectedWindow == playerIWindow)
        {
            // Movimiento derecha
            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Right 
                || (InputController.current.myInput != 0 && InputController.current.playerInput.item_B.buttonDown))
            {
                if(activeCd <= 0f)
                {

                    // Hacemos la comprobacion de que el cursor esta en el final de fila
                    if (cursorPosition == 7 || cursorPosition == 15 || cursorPosition == 23 || cursorPosition == 31)
                    {
                        return;
                    }
                    else
                    {
                        // Moves right only when the next item exists; with 10 slots, wIndex 0 and
                        // cursor 9, 9 + 1 < 10 fails and the cursor stays.
                        if(cursorPosition + 1 + wIndex*8 < playerInventory.slots.Count)
                        {
                            cursorPosition++;
                            cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
                            AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                        }
                    }

                    // The cooldown and redraw happen even when the cursor could not move.
                    activeCd = 0.2f;
                    RefreshEverything();
                    RefreshText();
                }
            }

            // Movimiento izquierda
            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Left 
                || (InputController.current.myInput != 0 && InputController.current.playerInput.item_D.buttonDown))
            {
                if (activeCd <= 0)
                {

                    // Hacemos la comprobacion de si el cursor esta en un margen.
                    if (cursorPosition == 0 || cursorPosition == 8 || cursorPosition == 16 || cursorPosition == 24)
                    {
                        if (merchantInventory.slots.Count > 0)
                        {
                            selectedWindow = merchantIWindow;
                            cursorPosition = 0;
                            cursor.position = selectedWindow.Find("Slot (" + (0) + ")").transform.position;
                            AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                        }
                        else
                        {
                            cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
                            AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                        }
                    }
                    else
                    {
                        AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                        cursorPosition--;
                        cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
                    }

                    activeCd = 0.2f;
                    RefreshEverything();
                    RefreshText();
                }
            }

            // Movimiento arriba
            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Up 
                || (InputController.current.myInput != 0 && InputController.current.playerInput.item_C.buttonDown))
            {
                if (activeCd <= 0f)
                {
                    // Hacemos la comprobacion de que el cursor esta en un margen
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
                        cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
                        AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                    }

                    activeCd = 0.2f;
                    RefreshEverything();
                    RefreshText();
                }
            }

            // Movimiento abajo
            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Down 
                || (InputController.current.myInput != 0 && InputController.current.playerInput.item_A.buttonDown))
            {
                if (activeCd <= 0f)
                {

                    // Hacemos la comprobacion de si el cursor esta en un margen
                    if (cursorPosition == 24 || cursorPosition == 25 || cursorPosition == 26 || cursorPosition == 27 || cursorPosition == 28 || cursorPosition == 29 || cursorPosition == 30 || cursorPosition == 31)
                    {
                        if(wIndex + 4 <= playerRow)
                        {
                            // The cursor is in row 3 here, so this return happens only when
                            // playerRow is 3 or less.
                            if(playerRow > cursorRow)
                            {
                                wIndex++;
                            }
                            else
                            {
                                return;
                            }
                        }
                        if(cursorPosition + wIndex*8 > playerInventory.slots.Count - 1)
                        {
                            cursorPosition = playerInventory.slots.Count - 1 - wIndex*8;
                            cursor.position = selectedWindow.Find("Slot (" + cursorPosition + ")").transform.position;
                            AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);

                        }
                    }
                    else if (cursorPosition + 8 < 32)
                    {
                        if(playerRow <= cursorRow)
                        {
                            cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
                        }
                        else
                        {
                            cursorPosition += 8;
                            cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
                            AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                            if (cursorPosition + wIndex*8 > playerInventory.slots.Count - 1)
                            {
                                cursorPosition = playerInventory.slots.Count - 1 - wIndex*8;
                                cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
                            }
                            else
                            {
                                cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
                            }
                        }
                        
                    }

                    activeCd = 0.2f;
                    RefreshEverything();
                    RefreshText();
                }
            }
        }
        else if (selectedWindow == merchantIWindow)
        {

            // Movimiento derecha
            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Right
                || (InputController.current.myInput != 0 && InputController.current.playerInput.item_B.buttonDown))
            {
                if (activeCd <= 0f)
                {
                    // Hacemos la comprobacion de si el cursor esta en un margen.
                    if ((cursorPosition == 7 || cursorPosition == 15 || cursorPosition == 23 || cursorPosition == 31) && playerInventory.slots.Count != 0)
                    {
                        selectedWindow = playerIWindow;
                        cursorPosition = 0;
                        cursor.position = selectedWindow.Find("Slot (" + 0 + ")").transform.position;
                        slotCounter = 0;
                        AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                    }
                    else if ((cursorPosition == 7 || cursorPosition == 15 || cursorPosition == 23 || cursorPosition == 31) && playerInventory.slots.Count == 0)
                    {
                        selectedWindow = merchantIWindow;
                        cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
                        AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                    }
                    else if (cursorPosition + 1 + merchantWIndex * 8 >= merchantInventory.slots.Count && playerInventory.slots.Count != 0)
                    {
                        selectedWindow = playerIWindow;
                        cursorPosition = 0;
                        cursor.position = selectedWindow.Find("Slot (" + 0 + ")").transform.position;
                        slotCounter = 0;
                        AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                    }
                    else if (cursorPosition + 1 + merchantWIndex * 8 >= merchantInventory.slots.Count && playerInventory.slots.Count == 0)
                    {
                        selectedWindow = merchantIWindow;
                        cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
                        AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                    }
                    // Movimiento a la derecha
                    else if(cursorPosition + 1 + merchantWIndex*8 < merchantInventory.slots.Count)
                    {
                        cursorPosition++;
                        cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
                        AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                    }

                    activeCd = 0.2f;
                    RefreshEverything();
                    RefreshText();
                }
            }

            // Movimiento izquierda
            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Left 
                || (InputController.current.myInput != 0 && InputController.current.playerInput.item_D.buttonDown))
            {
                if (activeCd <= 0)
                {
                    // Hacemos la comprobacion de si el cursor esta en un margen.
                    if (cursorPosition == 0 || cursorPosition == 8 || cursorPosition == 16 || cursorPosition == 24)
                    {
                        if(selectedWindow == merchantIWindow)
                        {
                            return;
                        }
                    }
                    cursorPosition--;
                    cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                    activeCd = 0.2f;
                    RefreshEverything();
                    RefreshText();
                }
            }

            // Movimiento arriba
            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Up 
                || (InputController.current.myInput != 0 && InputController.current.playerInput.item_C.buttonDown))
            {
                if (activeCd <= 0f)
                {
                    // Hacemos la comprobacion de que el cursor esta en un margen
                    if (cursorPosition == 0 || cursorPosition == 1 || cursorPosition == 2 || cursorPosition == 3 || cursorPosition == 4 || cursorPosition == 5 || cursorPosition == 6 || cursorPosition == 7)
                    {
                        if (merchantWIndex > 0)
                        {
                            merchantWIndex--;
                        }
                    }
                    else
                    {
                        cursorPosition -= 8;
                        cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
                        AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                    }

                    activeCd = 0.2f;
                    RefreshEverything();
                    RefreshText();
                }
            }

            // Movimiento abajo
            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Down
                || (InputController.current.myInput != 0 && InputController.current.playerInput.item_A.buttonDown))
            {
                if (activeCd <= 0f)
                {

                    // Hacemos la comprobacion de si el cursor esta en un margen
                    if (cursorPosition == 24 || cursorPosition == 25 || cursorPosition == 26 || cursorPosition == 27 || cursorPosition == 28 || cursorPosition == 29 || cursorPosition == 30 || cursorPosition == 31)
                    {
                        if (merchantWIndex + 4 <= merchantRow)
                        {
                            if (merchantRow > cursorRow)
                            {
                                merchantWIndex++;
                            }
                            else
                            {
                                return;
                            }
                        }
                        if (cursorPosition + merchantWIndex * 8 > merchantInventory.slots.Count - 1)
                        {
                            cursorPosition = merchantInventory.slots.Count - 1 - merchantWIndex * 8;
                            cursor.position = selectedWindow.Find("Slot (" + cursorPosition + ")").transform.position;
                            AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);

                        }
                    }
                    else if (cursorPosition + 8 < 32)
                    {
                        if (merchantRow <= cursorRow)
                        {
                            cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
                        }
                        else
                        {
                            cursorPosition += 8;
                            cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
                            AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                            if (cursorPosition + merchantWIndex * 8 > merchantInventory.slots.Count - 1)
                            {
                                cursorPosition = merchantInventory.slots.Count - 1 - merchantWIndex * 8;
                                cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
                            }
                            else
                            {
                                cursor.position = selectedWindow.Find("Slot (" + (cursorPosition) + ")").transform.position;
                            }
                        }
                    }

                    activeCd = 0.2f;
                    RefreshEverything();
                    RefreshText();
                }
            }
        }
    }

    /// <summary>
    /// Rebinds the six hint images to the current device's buttons after removing every image named
    /// with HelperButton. helperText1 is left alone because OnStateUpdate rewrites it each frame.
    /// </summary>
    public void RefreshHelpers()
    {
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");
        buttons = GetComponent<MenuStateSubMenu>().buttons;

        // The hint Image's own color is made fully transparent before a button image is attached
        // to its GameObject.
        helperImage0.color = new Color(0f, 0f, 0f, 0f);
        InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.WorldAction, false, true);
        helperImage1.color = new Color(0f, 0f, 0f, 0f);
        InputController.current.SetPopupButtonImage("HelperButton1", helperImage1.gameObject, InputController.InputButtonType.WorldSkill, false, true);
        helperImage2.color = new Color(0f, 0f, 0f, 0f);
        InputController.current.SetPopupButtonImage("HelperButton2", helperImage2.gameObject, InputController.InputButtonType.WorldMap, false, true);
        helperImage3.color = new Color(0f, 0f, 0f, 0f);
        InputController.current.SetPopupButtonImage("HelperButton3", helperImage3.gameObject, InputController.InputButtonType.FlipCharacter, false, true);
        helperImage4.color = new Color(0f, 0f, 0f, 0f);
        InputController.current.SetPopupButtonImage("HelperButton4", helperImage4.gameObject, InputController.InputButtonType.Dodge, false, true);
        helperImage5.color = new Color(0f, 0f, 0f, 0f);
        InputController.current.SetPopupButtonImage("HelperButton5", helperImage5.gameObject, InputController.InputButtonType.WorlGameMenu, false, true);
        helperText0.text = LocalizedText.LocalizeCode("COMM_ADD");
        helperText2.text = LocalizedText.LocalizeCode("COMM_RESET");
        helperText3.text = LocalizedText.LocalizeCode("COMM_ADDSTK");
        helperText4.text = LocalizedText.LocalizeCode("COMM_QUITSTK");
        helperText5.text = string.Empty;
    }

    // Pasar las imagenes de los objetos de cada inventario a la Ui
    public void RefreshEverything()
    {
        for (int i = 0; i < 32; i++)
        {
            if (playerInventory.slots.Count > wIndex * 8 + i)
            {
                // Only filled slots get a new sprite; an empty slot keeps its old sprite and is
                // hidden through alpha.
                playerIWindow.Find("Slot (" + i + ")").transform.GetComponent<Image>().sprite = playerInventory.slots[wIndex * 8 + i].data.icon;
                Color iconoColor = playerIWindow.Find("Slot (" + i + ")").transform.GetComponent<Image>().color;
                iconoColor.a = 1f;
                playerIWindow.Find("Slot (" + i + ")").transform.GetComponent<Image>().color = iconoColor;
            }
            else
            {
                Color iconoColor = playerIWindow.Find("Slot (" + i + ")").transform.GetComponent<Image>().color;
                iconoColor.a = 0f;
                playerIWindow.Find("Slot (" + i + ")").transform.GetComponent<Image>().color = iconoColor;
                // Counter texts of empty slots are blanked here because RefreshText writes only to
                // filled slots.
                playerIWindow.transform.parent.Find("NumInventory").Find("Slot (" + i + ")").Find("MoveItem").Find("Counter").GetComponent<Text>().text = null;
                playerIWindow.transform.parent.Find("NumInventory").Find("Slot (" + i + ")").Find("MoveItem").Find("CounterEx").GetComponent<Text>().text = null;
            }
            if (merchantInventory.slots.Count > merchantWIndex * 8 + i)
            {
                merchantIWindow.transform.Find("Slot (" + i + ")").transform.GetComponent<Image>().sprite = merchantInventory.slots[merchantWIndex * 8 + i].data.icon;
                Color iconoColor = merchantIWindow.transform.Find("Slot (" + i + ")").transform.GetComponent<Image>().color;
                iconoColor.a = 1f;
                merchantIWindow.transform.Find("Slot (" + i + ")").transform.GetComponent<Image>().color = iconoColor;
            }
            else
            {
                Color iconoColor = merchantIWindow.transform.Find("Slot (" + i + ")").transform.GetComponent<Image>().color;
                iconoColor.a = 0f;
                merchantIWindow.transform.Find("Slot (" + i + ")").transform.GetComponent<Image>().color = iconoColor;
                merchantIWindow.transform.parent.Find("NumMerchantInventory").Find("Slot (" + i + ")").Find("MoveItem").Find("Counter").GetComponent<Text>().text = null;
                merchantIWindow.transform.parent.Find("NumMerchantInventory").Find("Slot (" + i + ")").Find("MoveItem").Find("CounterEx").GetComponent<Text>().text = null;
            }
        }

        //Comportamiento especial
        if (merchantInventory.slots.Count == 0)
        {
            MerchantMSG("COMM_NOHAYOBJ", null);
        }
        else
        {
            // When commerce is possible, the message is left unchanged, so the agree sentence set
            // by the input handler stays.
            if (!commerceController.CommerceIsPosible())
            {
                bool hayEnZonaDeIntercambio = false;
                for(int i = 0; i < commerceController.playerExchangeItems.Length; i++)
                {
                    hayEnZonaDeIntercambio = hayEnZonaDeIntercambio || commerceController.playerExchangeItems[i] > 0;
                }
                if (hayEnZonaDeIntercambio)
                {
                    MerchantMSG("COMM_GIB_OBJ", null);
                }
                else
                {
                    MerchantMSG("", null);
                }
            }
        }
    }

    /// <summary>
    /// Returns true when every entry of the exchange array for the selected pane's side is zero:
    /// the player side when the player pane is selected, and the merchant side otherwise. An empty
    /// array also gives true.
    /// </summary>
    public bool CheckExitState()
    {
        bool checkExchange = false;
        if(selectedWindow == playerIWindow)
        {
            checkExchange = true;
            for(int i = 0; i < commerceController.playerExchangeItems.Length; i++)
            {
                checkExchange = checkExchange && commerceController.playerExchangeItems[i] == 0;
            }
        }
        else
        {
            checkExchange = true;
            for (int i = 0; i < commerceController.merchantExchangeItems.Length; i++)
            {
                checkExchange = checkExchange && commerceController.merchantExchangeItems[i] == 0;
            }
        }
        return checkExchange;
    }

    // Update de los números de comercio
    public void RefreshText()
    {
        // Leaves playerCounters pointing at the Counter text of slot 31.
        for (int i = 0; i < 32; i++)
        {
            playerCounters = playerIWindow.transform.parent.Find("NumInventory").Find("Slot (" + i + ")").Find("MoveItem").Find("Counter").GetComponent<Text>();
        }
        for (int i = 0; i < 32; i++)
        {
            if (commerceController.playerInventory.slots.Count > wIndex * 8 + i)
            {
                playerIWindow.transform.parent.Find("NumInventory").Find("Slot (" + i + ")").Find("MoveItem").Find("Counter").GetComponent<Text>().text = commerceController.playerTempInventory[wIndex * 8 + i].ToString();
            }
            if (commerceController.merchantInventory.slots.Count > merchantWIndex * 8 + i)
            {
                merchantIWindow.transform.parent.Find("NumMerchantInventory").Find("Slot (" + i + ")").Find("MoveItem").Find("Counter").GetComponent<Text>().text = commerceController.merchantTempInventory[merchantWIndex * 8 + i].ToString();
            }
        }
        for (int i = 0; i < 32; i++)
        {
            if (commerceController.merchantInventory.slots.Count > merchantWIndex * 8 + i)
            {
                merchantIWindow.transform.parent.Find("NumMerchantInventory").Find("Slot (" + i + ")").Find("MoveItem").Find("CounterEx").GetComponent<Text>().text = commerceController.merchantExchangeItems[merchantWIndex * 8 + i].ToString();
            }
            if (commerceController.playerInventory.slots.Count > wIndex * 8 + i)
            {
                playerIWindow.transform.parent.Find("NumInventory").Find("Slot (" + i + ")").Find("MoveItem").Find("CounterEx").GetComponent<Text>().text = commerceController.playerExchangeItems[wIndex * 8 + i].ToString();
            }
        }
    }

    /// <summary>
    /// Localizes the given code into the transaction line and shows the icon fully opaque, or fully
    /// transparent when the icon is null; it always activates the Deal panel.
    /// </summary>
    public void MerchantMSG(string codigo, Sprite icono)
    {
        transacionText.text = LocalizedText.LocalizeCode(codigo);
        merchanDeal.sprite = icono;

        if (icono != null)
        {
            merchanDeal.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            merchanDeal.color = new Color(0f, 0f, 0f, 0f);
        }

        dealObj.SetActive(true);
    }

    /// <summary>
    /// Caches the Text and Image of each Helpers child Image (0) to Image (5), then binds button
    /// images and labels as RefreshHelpers does, also setting helper 1 to COMM_QUIT. It must run
    /// before RefreshHelpers or OnStateUpdate, which dereference these fields.
    /// </summary>
    public void Helpers()
    {
        helpers = menuScreen.transform.Find("Helpers");
        helperText0 = helpers.Find("Image (0)").Find("Text").GetComponent<Text>();
        helperText1 = helpers.Find("Image (1)").Find("Text").GetComponent<Text>();
        helperText2 = helpers.Find("Image (2)").Find("Text").GetComponent<Text>();
        helperText3 = helpers.Find("Image (3)").Find("Text").GetComponent<Text>();
        helperText4 = helpers.Find("Image (4)").Find("Text").GetComponent<Text>();
        helperText5 = helpers.Find("Image (5)").Find("Text").GetComponent<Text>();

        helperImage0 = helpers.Find("Image (0)").GetComponent<Image>();
        helperImage1 = helpers.Find("Image (1)").GetComponent<Image>();
        helperImage2 = helpers.Find("Image (2)").GetComponent<Image>();
        helperImage3 = helpers.Find("Image (3)").GetComponent<Image>();
        helperImage4 = helpers.Find("Image (4)").GetComponent<Image>();
        helperImage5 = helpers.Find("Image (5)").GetComponent<Image>();

        InputController.current.RemoveAllButtonImagesContaining("HelperButton");
        buttons = GetComponent<MenuStateSubMenu>().buttons;

        helperImage0.color = new Color(0f, 0f, 0f, 0f);
        InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.WorldAction, false, true);
        helperImage1.color = new Color(0f, 0f, 0f, 0f);
        InputController.current.SetPopupButtonImage("HelperButton1", helperImage1.gameObject, InputController.InputButtonType.WorldSkill, false, true);
        helperImage2.color = new Color(0f, 0f, 0f, 0f);
        InputController.current.SetPopupButtonImage("HelperButton2", helperImage2.gameObject, InputController.InputButtonType.WorldMap, false, true);
        helperImage3.color = new Color(0f, 0f, 0f, 0f);
        InputController.current.SetPopupButtonImage("HelperButton3", helperImage3.gameObject, InputController.InputButtonType.FlipCharacter, false, true);
        helperImage4.color = new Color(0f, 0f, 0f, 0f);
        InputController.current.SetPopupButtonImage("HelperButton4", helperImage4.gameObject, InputController.InputButtonType.Dodge, false, true);
        helperImage5.color = new Color(0f, 0f, 0f, 0f);
        InputController.current.SetPopupButtonImage("HelperButton5", helperImage5.gameObject, InputController.InputButtonType.WorlGameMenu, false, true);
        helperText0.text = LocalizedText.LocalizeCode("COMM_ADD");
        helperText1.text = LocalizedText.LocalizeCode("COMM_QUIT");
        helperText2.text = LocalizedText.LocalizeCode("COMM_RESET");
        helperText3.text = LocalizedText.LocalizeCode("COMM_ADDSTK");
        helperText4.text = LocalizedText.LocalizeCode("COMM_QUITSTK");
        helperText5.text = string.Empty;
    }

    /// <summary>
    /// Destroys the popup if it still exists; the Unity object's bool conversion is false once it
    /// is destroyed. quitConfirm and confirmExchange are not reset here.
    /// </summary>
    public void Exit()
    {
        if (quitConfirmWindow)
        {
            GameObject.Destroy(quitConfirmWindow);
        }
    }

    /// <summary>
    /// Formats each controller array into the local string a, which is reset before each section
    /// and not returned. What lasts is that merchantTemp, merchantEx, playerTemp and playerEx hold
    /// the last element of their array as a string, and an empty array leaves the field as it was.
    /// </summary>
    public void Comprobar()
    {
        string a = string.Empty;
        a += "MerchantTempInventory:\n";
        for (int i = 0; i < commerceController.merchantTempInventory.Length; i++)
        {
            merchantTemp = commerceController.merchantTempInventory[i].ToString();
            a = a + merchantTemp + ",";
        }
        a = string.Empty;
        a += "merchantExchangeItems:\n";
        for (int i = 0; i < commerceController.merchantExchangeItems.Length; i++)
        {
            merchantEx = commerceController.merchantExchangeItems[i].ToString();
            a = a + merchantEx + ",";
        }
        a = string.Empty;
        a += "playerTempInventory:\n";
        for (int i = 0; i < commerceController.playerTempInventory.Length; i++)
        {
            playerTemp = commerceController.playerTempInventory[i].ToString();
            a = a + playerTemp + ",";
        }
        a = string.Empty;
        a += "playerExchangeItems:\n";
        for (int i = 0; i < commerceController.playerExchangeItems.Length; i++)
        {
            playerEx = commerceController.playerExchangeItems[i].ToString();
            a = a + playerEx + ",";
        }
    }

    /// <summary>
    /// Clears executedEvents for every event_Commerce on this node's event edges, so those trades
    /// can run again. It then parks the cursor under menuScreen, hides the screen and saves
    /// merchant data, and ends event execution unless the merchant is Promaquina.
    /// </summary>
    public override void OnStateExit()
    {
        //Reset de comercios de este nodo
        WorldNode curNode = GameInfo.current.node;
        if(curNode != null)
        {
            for(int i = 0; i < curNode.nodeEdges.Length; i++)
            {
                if(curNode.nodeEdges[i].edgeType == NodeEdge.EdgeType.edgeEvent)
                {
                    for(int j = 0; j < curNode.nodeEdges[i].edgeEvents.Count; j++)
                    {
                        // An exact type match, so subclasses of event_Commerce are not reset;
                        // executedEvents is indexed with the same j as edgeEvents.
                        if(curNode.nodeEdges[i].edgeEvents[j].GetType() == typeof(event_Commerce))
                        {
                            curNode.nodeEdges[i].executedEvents[j] = false;
                        }
                    }
                }
            }
        }
        cursor.SetParent(menuScreen.transform);
        menuScreen.SetActive(false);
        SceneController.scene.activeScene.SaveMerchantData();

        if(merchantCharacter != MerchantInfo.MerchantCharacter.Promaquina)
        {
            NodeEventController.eventController.EndOfEventExecution(true);
        }
    }

    /// <summary>
    /// Instantiates the QuitConfirmCanvas resource under quitWindowParent and resets its local
    /// scale and position. It hides the OK and Cancel base images and removes their children other
    /// than "Text", then attaches WorldAction and WorldSkill button images.
    /// </summary>
    private void AskForConfirm()
    {
        quitConfirm = true;
        quitConfirmWindow = (GameObject)Instantiate(Resources.Load("QuitConfirmCanvas"), new Vector2(0f, 0f), Quaternion.identity, quitWindowParent);
        quitConfirmWindow.transform.localScale = Vector3.one;
        quitConfirmWindow.transform.localPosition = Vector3.zero;

        Image imageOk = quitConfirmWindow.transform.Find("OK").GetComponent<Image>();
        Image imageCancel = quitConfirmWindow.transform.Find("Cancel").GetComponent<Image>();

        imageOk.color = new Color(0f, 0f, 0f, 0f);
        imageCancel.color = new Color(0f, 0f, 0f, 0f);

        // Destroy is deferred to the end of the frame, so childCount and GetChild stay stable
        // while this loop walks the children.
        for(int i = 0; i < imageOk.transform.childCount; i++)
        {
            if(imageOk.transform.GetChild(i).name != "Text")
            {
                GameObject.Destroy(imageOk.transform.GetChild(i).gameObject);
            }
        }
        for (int i = 0; i < imageCancel.transform.childCount; i++)
        {
            if (imageCancel.transform.GetChild(i).name != "Text")
            {
                GameObject.Destroy(imageCancel.transform.GetChild(i).gameObject);
            }
        }

        InputController.current.SetPopupButtonImage("QuitOkButton", imageOk.gameObject, InputController.InputButtonType.WorldAction, false, true);
        InputController.current.SetPopupButtonImage("QuitCancelButton", imageCancel.gameObject, InputController.InputButtonType.WorldSkill, false, true);
    }

    /// <summary>
    /// Same construction as AskForConfirm, using the QuitConfirmCommerce resource and setting
    /// confirmExchange. It stores the popup in quitConfirmWindow, so the exchange OK and cancel
    /// handlers destroy it.
    /// </summary>
    private void AskConfirmExchange()
    {
        Debug.Log("ASK CONFIRM EXCHANGE");
        confirmExchange = true;
        quitConfirmWindow = (GameObject)Instantiate(Resources.Load("QuitConfirmCommerce"), new Vector2(0f, 0f), Quaternion.identity, quitWindowParent);
        quitConfirmWindow.transform.localScale = Vector3.one;
        quitConfirmWindow.transform.localPosition = Vector3.zero;

        Image imageOk = quitConfirmWindow.transform.Find("OK").GetComponent<Image>();
        Image imageCancel = quitConfirmWindow.transform.Find("Cancel").GetComponent<Image>();

        imageOk.color = new Color(0f, 0f, 0f, 0f);
        imageCancel.color = new Color(0f, 0f, 0f, 0f);

        for (int i = 0; i < imageOk.transform.childCount; i++)
        {
            if (imageOk.transform.GetChild(i).name != "Text")
            {
                GameObject.Destroy(imageOk.transform.GetChild(i).gameObject);
            }
        }
        for (int i = 0; i < imageCancel.transform.childCount; i++)
        {
            if (imageCancel.transform.GetChild(i).name != "Text")
            {
                GameObject.Destroy(imageCancel.transform.GetChild(i).gameObject);
            }
        }

        InputController.current.SetPopupButtonImage("QuitOkButton", imageOk.gameObject, InputController.InputButtonType.WorldAction, false, true);
        InputController.current.SetPopupButtonImage("QuitCancelButton", imageCancel.gameObject, InputController.InputButtonType.WorldSkill, false, true);
    }
}
