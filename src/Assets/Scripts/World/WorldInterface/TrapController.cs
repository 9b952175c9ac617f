/*
 * Runs a timed button-sequence minigame for a world trap and applies its outcome to the party
 * leader. Start draws numberOfSquares random buttons, with harder difficulty widening the pool,
 * and builds one UI button per slot with only the first visible. After a short delay, Update
 * counts down a global timer and a per-slot timer. A correct press advances through NextStep,
 * while a wrong press or an expired slot costs a chance via ResetInterface and restarts at slot 0.
 * Finish resolves success or failure, and a later world-action press returns the FSM to NodeWorld
 * and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrapController : MonoBehaviour 
{
    /// <summary>
    /// Indexed by (int)difficulty in Finish, so its order must follow trapDifficulty: Easy 100,
    /// Medium 200, Hard 500, Hell 750.
    /// </summary>
    private int[] trapDamage = new int[] { 100, 200, 500, 750 };

    /// <summary>
    /// Each value sets how many entries of possibleButtons Start may draw from, and its ordinal
    /// indexes trapDamage.
    /// </summary>
    public enum trapDifficulty
    {
        Easy,
        Medium,
        Hard,
        Hell
    };

    /// <summary>
    /// Finish and SetTrapInterface act on Poison, Blind, Paralized, Burned and Frozen; None matches
    /// no case.
    /// </summary>
    public enum trapEffect
    {
        None,
        Poison,
        Blind,
        Paralized,
        Burned,
        Frozen
    };

    [Header("Trap configuration")]
    public float globalTimeInSeconds;
    /// <summary>
    /// Time allowed per slot; MoveButtonBoxDown also uses it as its duration, so a slot box sinks
    /// as its time runs out.
    /// </summary>
    public float timeInSecondsPerSquare;
    /// <summary>
    /// Each ResetInterface takes one, and the game ends when it reaches 0.
    /// </summary>
    public int numberOfChances;
    private float currentGlobalTime;
    private float currentTime;
    /// <summary>
    /// Counts consecutive correct presses and picks trapsAudio[8 + okSFX_index]. For 4 squares,
    /// NextStep plays entries 8, 9 and 10 and a success in Finish plays 11; any failure resets it
    /// to 0.
    /// </summary>
    private int okSFX_index;

    public int numberOfSquares;
    public trapDifficulty difficulty;
    /// <summary>
    /// Finish picks a visual from element 0 only but applies a state for every element;
    /// SetTrapInterface shows one icon per element.
    /// </summary>
    public trapEffect [] alteredEffectList;

    /// <summary>
    /// Finish indexes this by effect in its own order, not enum order: 0 Poison, 1 Paralized, 2
    /// Frozen, 3 Burned, 4 Blind.
    /// </summary>
    public GameObject [] trapVFX;
	
	/// <summary>
	/// When set, a failure subtracts trapDamage from the leader's hp.
	/// </summary>
	public bool doesRawDamage;

    /// <summary>
    /// Index of the slot that must be answered next; only NextStep raises it and ResetInterface
    /// returns it to 0.
    /// </summary>
    private int currentPosition;

    [Header("UI objects")]
    public Text globalTimeText;
    public Text numberOfChancesText;
    public Text successText;
    public Transform slotsContainer;
    public GameObject trapButton;
    public Image timeBar;
    public GameObject timeCursor;
    public Transform AlteredEffectsContainer;
    public GameObject EndButtonPosition;
    private TrapInterface_Variables myVariables;

    [Header("Trap Object")]
    public GameObject trapMesh;

    /// <summary>
    /// One instantiated UI button per slot, filled in by SetTrapInterface.
    /// </summary>
    private GameObject [] buttons;

    private bool success;
    private bool ending;

    private InputController.PlayerInput myInput;
    
    /// <summary>
    /// Entries come from possibleButtons; "" marks an empty slot that is passed by pressing nothing
    /// until its time runs out.
    /// </summary>
    private string[] buttonSequence;

    private GameObject trapPrefab;

    private bool goOut = false;
    private bool gameStarted = false;

    /// <summary>
    /// The order matters because Start draws from the first N entries. Easy gives A, B, X and Y;
    /// Medium adds ""; Hard adds LB and RB; Hell adds LT and RT.
    /// </summary>
    private string[] possibleButtons = new string[] { "mandoA", "mandoB", "mandoX", "mandoY", "", "mandoLB", "mandoRB", "mandoLT", "mandoRT" };
    
    /// <summary>
    /// Re-armed only once both triggers are released, so a held trigger is judged once.
    /// </summary>
    private bool triggersCD = true;
    
    /// <summary>
    /// Resting height of a slot box in local y; boxes drop back to it.
    /// </summary>
    private int buttonBoxHeight = 20;
    /// <summary>
    /// Raised height a slot box rises to when its slot becomes current.
    /// </summary>
    private int buttonBoxMaxHeight = 65;
    /// <summary>
    /// Holds the running box coroutine for each slot index 0 to 7, so it can be stopped before a
    /// new animation on that slot starts.
    /// </summary>
    private Coroutine[] buttonBoxMovement = new Coroutine[8];
    /// <summary>
    /// Delay before play begins; it counts down with scaled deltaTime, while both game timers use
    /// unscaled time.
    /// </summary>
    private float startCD = 0.5f;
    /// <summary>
    /// Ensures the end prompt is registered once after Finish.
    /// </summary>
    private bool endButtonShown;
    void Start()
    {
        // Every difficulty case overwrites this default.
        int max_position_posible = 3;
        trapPrefab = gameObject;

        currentPosition = 0;
        currentGlobalTime = globalTimeInSeconds;
        currentTime = timeInSecondsPerSquare;
        switch (difficulty)
        {
            case trapDifficulty.Easy:
                max_position_posible = 4;
                break;
            case trapDifficulty.Medium:
                max_position_posible = 5;
                break;
            case trapDifficulty.Hard:
                max_position_posible = 7;
                break;
            case trapDifficulty.Hell:
                max_position_posible = 9;
                break;
        }

        // Update fetches it again if this returns null.
        myVariables = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables>();

        success = false;
        ending = false;
        // Both arrays must be sized before SetTrapInterface runs, which is why that call comes
        // last.
        buttonSequence = new string[numberOfSquares];
        buttons = new GameObject[numberOfSquares];

        for (int i = 0; i < numberOfSquares; i++)
        {
            // The integer Random.Range excludes its upper bound, so Easy (4) yields indices 0 to 3
            // only.
            buttonSequence[i] = possibleButtons[UnityEngine.Random.Range(0,max_position_posible)];
        }
        // successText is used here without a null check, unlike in Finish.
        successText.text = LocalizedText.LocalizeCode("TRAP_TXT");
        if (numberOfChancesText != null)
        {
            numberOfChancesText.text = "" + numberOfChances;
        }
        SetTrapInterface();
    }

    /// <summary>
    /// Resolves the game once. Setting ending first makes Update take the end branch from the next
    /// frame on.
    /// </summary>
    private void Finish()
    {
        ending = true;

        // Stops every tracked box animation so no slot keeps moving after the result.
        for (int i = 0; i < 8; i++)
        {
            if (buttonBoxMovement[i] != null)
            {
                StopCoroutine(buttonBoxMovement[i]);
            }
        }
        if (!success)
        {
            if (trapMesh != null)
            {
                trapMesh.GetComponent<Animator>().SetBool("Fail", true);
            }
            if (successText != null)
            {
                successText.text = LocalizedText.LocalizeCode("TRAP_FAIL");
            }
            // The leader is looked up by the first party member's name; any name other than the
            // three listed leaves it null and only logs.
            CharacterStats leader = null;
            switch (GameInfo.current.currentParty.partyMembers[0]) 
            {
                case "Galina":
                    leader = GameInfo.current.galina;
                    break;
                case "Stalos":
                    leader = GameInfo.current.stalos;
                    break;
                case "Berani":
                    leader = GameInfo.current.berani;
                    break;
            }
            if (doesRawDamage)
            {
                if (leader != null)
                {
                    // Hp never drops below 1: with 150 hp on Hard, Max(150 - 500, 1) gives 1.
                    leader.hp = System.Math.Max (leader.hp - trapDamage[(int)difficulty],1);
                }
                else
                {
                    Debug.Log ("ERROR AL BUSCAR EL LIDER");
                }
            }
            // Only the first effect spawns a visual at trapMesh, and each copy is destroyed after
            // 3 seconds.
            if (alteredEffectList != null)
            {
                switch (alteredEffectList[0])
                {
                    case trapEffect.Poison:
                        GameObject poisonDup = Instantiate(trapVFX[0], trapMesh.transform.position, Quaternion.identity);
                        Destroy (poisonDup, 3);
                        break;
                    case trapEffect.Paralized:
                        GameObject paralizedDup = Instantiate(trapVFX[1], trapMesh.transform.position, Quaternion.identity);
                        Destroy (paralizedDup, 3);
                        break;
                    case trapEffect.Frozen:
                        GameObject frozenDup = Instantiate(trapVFX[2], trapMesh.transform.position, Quaternion.identity);
                        Destroy (frozenDup, 3);
                        break;
                    case trapEffect.Burned:
                        GameObject burnedDup = Instantiate(trapVFX[3], trapMesh.transform.position, Quaternion.identity);
                        Destroy (burnedDup, 3);
                        break;
                    case trapEffect.Blind:
                        GameObject blindDup = Instantiate(trapVFX[4], trapMesh.transform.position, Quaternion.identity);
                        Destroy (blindDup, 3);
                        break;
                }
                // Every listed effect becomes an altered state on the leader; Paralized maps to
                // nullified.
                if (leader != null)
                {
                    for (int i = 0; i < alteredEffectList.Length; i++)
                    {
                        switch (alteredEffectList[i])
                        {
                            case trapEffect.Poison:
                                leader.gameObject.GetComponent<CharacterConds>().addAlteredState(CharacterConds.enumsStatus.poisoned, 20, 1, 0, false);
                                break;
                            case trapEffect.Paralized:
                                leader.gameObject.GetComponent<CharacterConds>().addAlteredState(CharacterConds.enumsStatus.nullified, 0, 0, 30, false);
                                break;
                            case trapEffect.Frozen:
                                leader.gameObject.GetComponent<CharacterConds>().addAlteredState(CharacterConds.enumsStatus.frozen, 0, 0, 30, false);
                                break;
                            case trapEffect.Burned:
                                leader.gameObject.GetComponent<CharacterConds>().addAlteredState(CharacterConds.enumsStatus.burned, 10, 1, 30, false);
                                break;
                            case trapEffect.Blind:
                                leader.gameObject.GetComponent<CharacterConds>().addAlteredState(CharacterConds.enumsStatus.blind, 10, 0, 30, false);
                                break;
                        }
                    }
                }
                else
                {
                    Debug.Log ("ERROR AL BUSCAR AL LIDER");
                }
            }
            else
            {
                Debug.Log("LISTA DE EFECTOS ES NULL");
            }
           
            
        }
        else
        {
            // The success sound continues the rising series NextStep played.
            AudioController.current.audioPS(AudioController.current.trapsAudio[8 + okSFX_index],true);
            if (trapMesh != null)
            {
                trapMesh.GetComponent<Animator>().SetBool("Success", true);
            }
            if (successText != null)
            {
                successText.text = LocalizedText.LocalizeCode("TRAP_SUC");
            }
        }
    }

    /// <summary>
    /// Three phases follow the start delay: play while time, chances and no success remain, then
    /// one Finish call, then waiting for the exit press.
    /// </summary>
    void Update()
    {
        if (startCD > 0)
        {
            startCD -= Time.deltaTime;
        }
        else
        {
            if (!gameStarted)
            {
                // The first slot's box rises only once, on the first frame after the delay.
                buttonBoxMovement[currentPosition] = StartCoroutine(MoveButtonBoxToStart(currentPosition));
                gameStarted = true;
            }
            // Input is re-read every frame, so IsButtonDown and AnyTrapbuttonDown see this frame's
            // presses.
            myInput = InputController.current.playerInput;
            // Play goes on while time is left, the last slot has not been hit and chances remain.
            if (currentGlobalTime > 0 && !success && numberOfChances > 0)
            {
                if (myVariables == null)
                {
                    myVariables = ArtisticVariablesController.current.GetComponent<TrapInterface_Variables>();
                }
                //---------This avoids one of the bugs where you could maintain the RT
                //   or LT and press B or Y at the same time and they would work
                if (!myInput.trap_LT.buttonPressed && !myInput.trap_RT.buttonPressed)
                {
                    triggersCD = true;
                }
                //Prueba que se acierta TODOS loS MANDOS
                if (currentTime > 0)
                {
                    // The per-slot timer uses unscaled time, so it still runs when the time scale
                    // is 0.
                    currentTime -= Time.unscaledDeltaTime;

                    if (trapPrefab != null)
                    {
                        if (globalTimeText != null)
                        {
                            // Whole seconds are shown, truncated toward zero.
                            globalTimeText.text = "" + (int)(currentGlobalTime);
                            if (currentGlobalTime > 10)
                            {
                                AudioController.current.audioPS(AudioController.current.trapsAudio[0],true); //1st trap is always time tick
                            }
                            else if (currentGlobalTime > 3 && currentGlobalTime <= 10)
                            {
                                AudioController.current.audioPS(AudioController.current.trapsAudio[1],true); //2nd trap ticks more frequently
                            }
                            else if (currentGlobalTime <= 3) 
                            {                                                                                //3rd one ticks faster and more irregularly
                                AudioController.current.audioPS(AudioController.current.trapsAudio[2],true);
                            }
                        }
                        if (timeBar != null)
                        {
                            // Fill goes from 1 down to 0 as the global time drains.
                            timeBar.fillAmount = (currentGlobalTime / globalTimeInSeconds);
                            if (timeCursor != null)
                            {
                                float maxBarPos = timeBar.rectTransform.rect.xMax;
                                float minBarPos = timeBar.rectTransform.rect.xMin;
                                float distanceBar = maxBarPos - minBarPos;
                                // Cursor x is xMin + cursor width + bar width × fill. With xMin
                                // -100, xMax 100, fill 0.5 and width 10, x is -100 + 10 + 100 =
                                // 10.
                                timeCursor.GetComponent<RectTransform>().localPosition = new Vector3(minBarPos + timeCursor.GetComponent<RectTransform>().rect.width + (distanceBar* timeBar.fillAmount),
                                    timeCursor.GetComponent<RectTransform>().localPosition.y,
                                    timeCursor.GetComponent<RectTransform>().localPosition.z);
                            }
                        }
                        if (numberOfChancesText != null)
                        {
                            numberOfChancesText.text = "" + numberOfChances;
                        }
                    }

                    // Any trap button pressed this frame is judged against the current slot.
                    if (AnyTrapbuttonDown())
                    {
                        // A press on an empty ("") slot counts as wrong.
                        if (buttonSequence[currentPosition] != "" && IsButtonDown(buttonSequence[currentPosition]))
                        {
                            // On the last slot success is set instead of advancing, and the loop
                            // condition sends the next frame to Finish.
                            if (currentPosition + 1 >= numberOfSquares)
                            {
                                success = true;
                            }
                            else
                            {
                                NextStep();

                            }
                        }
                        else
                        {
                            ResetInterface();
                        }
                    }
                    else
                    {
                        if (myInput.trap_RT.buttonDown || myInput.trap_LT.buttonDown)
                        {
                            if (triggersCD)
                            {
                                triggersCD = false;
                                if (buttonSequence[currentPosition] != "" && IsButtonDown(buttonSequence[currentPosition]))
                                {
                                    if (currentPosition + 1 >= numberOfSquares)
                                    {
                                        success = true;
                                    }
                                    else
                                    {
                                        NextStep();
                                    }
                                }
                                else
                                {
                                    ResetInterface();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The slot's time ran out: an empty slot passes, any button slot is a miss.
                    if (buttonSequence[currentPosition] == "")
                    {
                        if (currentPosition + 1 >= numberOfSquares)
                        {
                            success = true;
                        }
                        else
                        {
                            NextStep();
                        }
                    }
                    else
                    {
                        ResetInterface();
                    }
                }
                // The global timer keeps draining on every frame of play, including the one where
                // success is set.
                currentGlobalTime -= Time.unscaledDeltaTime;
            }
            else if(ending == false)
            {
                // Runs once, because Finish sets ending.
                Finish();
            }
            else
            {
                if (goOut)
                {
                    // Removes the on-screen button prompts first, then returns to NodeWorld,
                    // closes the node event, and destroys this object.
                    InputController.current.RemoveAllButtonImagesContaining("World_TRAP_");
                    FSM.currentState.ChangeState(FSM.State.NodeWorld);
                    NodeEventController.eventController.EndOfEventExecution(true);
                    Destroy(this.gameObject);
                }
                else
                {
                    if (!endButtonShown)
                    {
                        if (EndButtonPosition != null)
                        {
                            // The exit prompt is placed at EndButtonPosition only if one is
                            // assigned, but the flag is set either way.
                            InputController.current.SetButtonImage("TrapInterfaceEndButton", EndButtonPosition, InputController.InputButtonType.WorldAction, true);
                        }
                        endButtonShown = true;
                    }
                    // Exit is armed by the world-action press and carried out on the following
                    // frame.
                    if (myInput.worldAction.buttonDown)
                    {
                        goOut = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps a sequence name to that button's buttonDown this frame; "" or any unknown name gives
    /// false.
    /// </summary>
    private bool IsButtonDown(string button)
    {
        bool result = false;
        switch (button)
        {
            case "mandoA":
                result = myInput.trap_A.buttonDown;
                break;

            case "mandoB":
                result = myInput.trap_B.buttonDown;
                break;

            case "mandoX":
                result = myInput.trap_X.buttonDown;
                break;

            case "mandoY":
                result = myInput.trap_Y.buttonDown;
                break;

            case "mandoRT":
                result = myInput.trap_RT.buttonDown;
                break;

            case "mandoLT":
                result = myInput.trap_LT.buttonDown;
                break;

            case "mandoRB":
                result = myInput.trap_RB.buttonDown;
                break;

            case "mandoLB":
                result = myInput.trap_LB.buttonDown;
                break;
        }

        return result;
    }

    /// <summary>
    /// True if any of the eight trap buttons went down this frame, whichever one it is.
    /// </summary>
    private bool AnyTrapbuttonDown()
	{
		return myInput.trap_A.buttonDown || myInput.trap_B.buttonDown || myInput.trap_X.buttonDown || myInput.trap_Y.buttonDown || myInput.trap_RT.buttonDown || myInput.trap_LT.buttonDown || myInput.trap_RB.buttonDown || myInput.trap_LB.buttonDown;
	}

    /// <summary>
    /// Frames Slot0, fills one altered-effect icon slot per listed effect, then creates a button
    /// under each sequence slot with its input image. Requires myVariables and the buttons array
    /// from Start.
    /// </summary>
    private void SetTrapInterface ()
    {
        //TRAP INTERFACE SETUP

        if(slotsContainer != null && trapButton != null)
        {
            slotsContainer.Find("Slot0").GetComponent<Image>().sprite = myVariables.buttonFramework;

            if (AlteredEffectsContainer != null)
            {
                Color maxAlpha = new Color(1,1,1,1);
                for (int i = 0; i < alteredEffectList.Length; i++)
                {
                    switch (alteredEffectList[i])
                    {
                        case trapEffect.Poison:
                            AlteredEffectsContainer.Find("Slot" + i).GetComponent<Image>().sprite = myVariables.poisonIcon;
                            break;

                        case trapEffect.Blind:
                            AlteredEffectsContainer.Find("Slot" + i).GetComponent<Image>().sprite = myVariables.blindIcon;
                            break;

                        case trapEffect.Burned:
                            AlteredEffectsContainer.Find("Slot" + i).GetComponent<Image>().sprite = myVariables.burnedIcon;
                            break;

                        case trapEffect.Frozen:
                            AlteredEffectsContainer.Find("Slot" + i).GetComponent<Image>().sprite = myVariables.frozenIcon;
                            break;

                        case trapEffect.Paralized:
                            AlteredEffectsContainer.Find("Slot" + i).GetComponent<Image>().sprite = myVariables.nullifiedIcon;
                            break;
                    }
                    // Full alpha is set on every effect slot index, including one whose effect is
                    // None and so got no new sprite.
                    AlteredEffectsContainer.Find("Slot" + i).GetComponent<Image>().color = maxAlpha;
                }
            }
            for (int i = 0; i < numberOfSquares; i++)
            {
                GameObject singleButton = Instantiate(trapButton, slotsContainer.Find("Slot" + i));
                singleButton.transform.position = slotsContainer.transform.Find("Slot" + i).position;
                buttons[i] = singleButton;
                string buttonText = "VOY A PONER EL BOTON " + buttonSequence[i] + "\n";
                switch (buttonSequence[i])
                {
                    case "mandoA":
                        InputController.current.SetButtonImage("World_TRAP_mandoA" + i, singleButton, InputController.InputButtonType.TrapButton_A);
                        buttonText += "------------------BOTON A ASIGNADO----------------";
                        break;
                    case "mandoB":
                        InputController.current.SetButtonImage("World_TRAP_mandoB" + i, singleButton, InputController.InputButtonType.TrapButton_B);
                        buttonText += "------------------BOTON B ASIGNADO----------------";
                        break;
                    case "mandoX":
                        InputController.current.SetButtonImage("World_TRAP_mandoX" + i, singleButton, InputController.InputButtonType.TrapButton_X);
                        buttonText += "------------------BOTON X ASIGNADO----------------";
                        break;
                    case "mandoY":
                        InputController.current.SetButtonImage("World_TRAP_mandoY" + i, singleButton, InputController.InputButtonType.TrapButton_Y);
                        buttonText += "------------------BOTON Y ASIGNADO----------------";
                        break;
                    // Empty slots get the empty sprite instead of a button prompt.
                    case "":
                        singleButton.transform.Find("Image").GetComponent<Image>().sprite = myVariables.buttonEmpty;
                        break;
                    case "mandoRT":
                        InputController.current.SetButtonImage("World_TRAP_mandoRT" + i, singleButton, InputController.InputButtonType.TrapButton_RT);
                        break;
                    case "mandoLT":
                        InputController.current.SetButtonImage("World_TRAP_mandoLT" + i, singleButton, InputController.InputButtonType.TrapButton_LT);
                        break;
                    case "mandoRB":
                        InputController.current.SetButtonImage("World_TRAP_mandoRB" + i, singleButton, InputController.InputButtonType.TrapButton_RB);
                        break;
                    case "mandoLB":
                        InputController.current.SetButtonImage("World_TRAP_mandoLB" + i, singleButton, InputController.InputButtonType.TrapButton_LB);
                        break;
                }
                // Only slot 0 starts visible; NextStep reveals each later slot as it becomes
                // current.
                if (i > 0)
                {
                    singleButton.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Spends a chance and restarts the sequence at slot 0 with a fresh per-slot timer, playing
    /// trapsAudio[7].
    /// </summary>
    private void ResetInterface ()
    {
        currentTime = timeInSecondsPerSquare;
        numberOfChances -= 1;
        okSFX_index = 0;
        AudioController.current.audioPS(AudioController.current.trapsAudio[7],true);
        EndCurrentButtonMovement();
        // EndCurrentButtonMovement has just stored a drop animation here, so this is never null.
        // For slots above 0 it is stopped and restarted; for slot 0 it is stopped, and slot 0 is
        // raised below.
        if(buttonBoxMovement[currentPosition] != null)
        {
            StopCoroutine(buttonBoxMovement[currentPosition]);
            if (currentPosition > 0)
            {
                buttonBoxMovement[currentPosition] = StartCoroutine (MoveButtonBoxToEnd(currentPosition));
            }
        }
        currentPosition = 0;
        buttonBoxMovement[currentPosition] = StartCoroutine(MoveButtonBoxToStart(currentPosition));
        if (slotsContainer != null)
        {
            // Slot 0 is left as is; every later slot goes back to the empty frame, zero fill and
            // hidden.
            for (int i = 1; i < numberOfSquares; i++)
            {
                slotsContainer.Find("Slot" + i).GetComponent<Image>().sprite = myVariables.emptyFramework;
                buttons[i].GetComponent<Image>().fillAmount = 0;
                buttons[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Drops the current box, raises the next, plays the next success sound, frames and reveals the
    /// next slot, and resets the per-slot timer. All of it is skipped without slotsContainer.
    /// </summary>
    private void NextStep ()
    {
        if (slotsContainer != null)
        {
            buttons[currentPosition].GetComponent<Image>().fillAmount = 0;
            if (buttonBoxMovement[currentPosition] != null)
            {
                StopCoroutine(buttonBoxMovement[currentPosition]);
            }
            buttonBoxMovement[currentPosition] = StartCoroutine (MoveButtonBoxToEnd(currentPosition));
            currentPosition = currentPosition + 1;
            if (buttonBoxMovement[currentPosition] != null)
            {
                StopCoroutine(buttonBoxMovement[currentPosition]);
            }
            buttonBoxMovement[currentPosition] = StartCoroutine(MoveButtonBoxToStart(currentPosition));
            AudioController.current.audioPS(AudioController.current.trapsAudio[8 + okSFX_index],true);
            okSFX_index++;
            slotsContainer.Find("Slot" + currentPosition).GetComponent<Image>().sprite = myVariables.buttonFramework;
            currentTime = timeInSecondsPerSquare;
            buttons[currentPosition].SetActive(true);
        }
    }

    /// <summary>
    /// Raises the slot box to buttonBoxMaxHeight over about 0.1 seconds. It then chains
    /// MoveButtonBoxDown under the same slot index, so later StopCoroutine calls reach the drop.
    /// </summary>
    private IEnumerator MoveButtonBoxToStart (int buttonNumber)
    {
        float timeToMove = 0;
        Transform button = slotsContainer.transform.Find("Slot" + buttonNumber);
        Vector3 startPosition = button.localPosition;
        Vector3 endPosition = button.localPosition;
        endPosition.y = buttonBoxMaxHeight;
        // The loop tests the box's actual height, so a box already at or above the top goes
        // straight to the drop.
        while (button.localPosition.y < buttonBoxMaxHeight)
        {
            timeToMove += Time.deltaTime / 0.1f;
            button.localPosition = Vector3.Lerp(startPosition, endPosition, timeToMove);
            yield return null;
        }
        buttonBoxMovement[buttonNumber] = StartCoroutine (MoveButtonBoxDown(buttonNumber));
    }

    /// <summary>
    /// Lowers a slot box to buttonBoxHeight over about 0.1 seconds, after stopping whatever
    /// animation is still stored for that slot.
    /// </summary>
    private IEnumerator MoveButtonBoxToEnd (int buttonNumber)
    {
        float timeToMove = 0;
        if(buttonBoxMovement[buttonNumber] != null)
        {
            StopCoroutine (buttonBoxMovement[buttonNumber]);
        }
        Transform button = slotsContainer.transform.Find("Slot" + buttonNumber);
        Vector3 startPosition = button.localPosition;
        Vector3 endPosition = button.localPosition;
        endPosition.y = buttonBoxHeight;
        while (button.localPosition.y > buttonBoxHeight)
        {
            timeToMove += Time.deltaTime / 0.1f;
            button.localPosition = Vector3.Lerp(startPosition, endPosition, timeToMove);
            yield return null;
        }
    }
    /// <summary>
    /// Lowers the box over timeInSecondsPerSquare, so it reaches rest as the slot's time expires.
    /// </summary>
    private IEnumerator MoveButtonBoxDown(int buttonNumber)
    {
        float timeToMove = 0;
        Transform button = slotsContainer.transform.Find("Slot" + buttonNumber);
        Vector3 startPosition = button.localPosition;
        Vector3 endPosition = button.localPosition;
        endPosition.y = buttonBoxHeight;
        while (button.localPosition.y > buttonBoxHeight)
        {
            // Lerp clamps t at 1, so the box lands exactly on buttonBoxHeight and the loop exits.
            timeToMove += Time.deltaTime / timeInSecondsPerSquare;
            button.localPosition = Vector3.Lerp(startPosition, endPosition, timeToMove);
            yield return null;
        }
    }
    /// <summary>
    /// Replaces the current slot's animation with the quick drop.
    /// </summary>
    private void EndCurrentButtonMovement()
    {
        if (buttonBoxMovement[currentPosition] != null)
        {
            StopCoroutine(buttonBoxMovement[currentPosition]);
        }
        buttonBoxMovement[currentPosition] = StartCoroutine (MoveButtonBoxToEnd(currentPosition));
    }
    /// <summary>
    /// The end-button prompt is removed even when the object is destroyed before it was shown.
    /// </summary>
    public void OnDestroy()
    {
        InputController.current.RemoveButtonImage("TrapInterfaceEndButton");
    }
}
