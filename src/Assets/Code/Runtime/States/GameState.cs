/*
 * Defines the base contract for game states and a single persistent state machine that drives
 * them. Each concrete state is a GameState component on the FSM's own GameObject. ChangeState
 * finds the target component with GetComponent, calls OnStateExit on the old state, swaps it in
 * and calls OnStateEnter. Update forwards every frame to the active state's OnStateUpdate. Start
 * first builds the shared interface screens and then enters the state that was assigned before
 * play.
 */
using UnityEngine;

/// <summary>
/// Subclasses are found by FSM.ChangeState with GetComponent on the FSM's GameObject, so a state is
/// reachable only if its component sits on that same object.
/// </summary>
public abstract class GameState : MonoBehaviour
{
    /// <summary>
    /// Runs from FSM.Start for the first state and from ChangeState after activeState has been
    /// replaced.
    /// </summary>
    public abstract void OnStateEnter();
    /// <summary>
    /// Runs from FSM.Update once per frame, and only for the current activeState.
    /// </summary>
    public abstract void OnStateUpdate();
    /// <summary>
    /// Runs from ChangeState before the switch, except when the target is GameOver.
    /// </summary>
    public abstract void OnStateExit();
}

public class FSM : MonoBehaviour
{
    //NUEVO SISTEMA DE FSM
    public static FSM currentState;
    /// <summary>
    /// Rebuilt in Start as eleven instances, indexed 0 to 10 in the load order listed there.
    /// </summary>
    public GameObject[] screen;

    /// <summary>
    /// Must be set before Start runs, because Start and Update call it without a null check.
    /// </summary>
    public GameState activeState;
    public State nextState;
    /// <summary>
    /// Written only by ChangeState, after the new component has been picked and before it is
    /// entered.
    /// </summary>
    public State current;
    /// <summary>
    /// Becomes true only after the first state's OnStateEnter has returned from Start.
    /// </summary>
    public bool started;

    public bool resetFromLostBattle;

    /*** Methods ***/

    void Awake()
    {        
        // The first instance keeps itself and survives scene loads. A later copy, for example one
        // placed in another scene, destroys its whole GameObject, including the state components
        // attached to it.
        if (currentState == null)
        {
            currentState = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (currentState != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    public void Start()
    {
        Cursor.visible = false;

        screen = new GameObject[11];

        // Index 2 holds a CommerceMenu instance that lives for the whole session, separate from
        // the one GameStateCommerce creates for itself.
        screen[0] = Instantiate(Resources.Load("Interface/HUD")) as GameObject;
        screen[1] = Instantiate(Resources.Load("Interface/WheelPauseMenu")) as GameObject;
        screen[2] = Instantiate(Resources.Load("Interface/CommerceMenu")) as GameObject;
        screen[3] = Instantiate(Resources.Load("Interface/RestMenu")) as GameObject;
        screen[4] = Instantiate(Resources.Load("Interface/ClockMenu")) as GameObject;
        screen[5] = Instantiate(Resources.Load("Interface/Save-LoadMenu")) as GameObject;
        screen[6] = Instantiate(Resources.Load("Interface/BestiaryMenu")) as GameObject;
        screen[7] = Instantiate(Resources.Load("Interface/EquipmentMenu")) as GameObject;
        screen[8] = Instantiate(Resources.Load("Interface/TacticsMenu")) as GameObject;
        screen[9] = Instantiate(Resources.Load("Interface/OptionsMenu")) as GameObject;
        screen[10] = Instantiate(Resources.Load("Interface/BackgroundMenu")) as GameObject;

        // Parenting under the FSM object puts the screens inside the DontDestroyOnLoad hierarchy,
        // so they persist across scenes. They start hidden until a state turns them on.
        for (int i = 0; i < screen.Length; i++)
        {
            screen[i].transform.SetParent(this.transform);
            screen[i].SetActive(false);
        }

        // Runs after the screens exist, so the first state's OnStateEnter finds them already in
        // place.
        activeState.OnStateEnter();
        started = true;
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
        activeState.OnStateUpdate();
    }

    /// <summary>
    /// Change States 
    /// </summary>
    public void ChangeState(State nextState)
    {
        // Entering GameOver skips the old state's exit, so whatever that state set up is left in
        // place.
        if (nextState != State.GameOver)
        {
            activeState.OnStateExit();
        }

        // Example: ChangeState(State.Battle) while in NodeWorld exits NodeWorldState, selects
        // GameStateBattle, sets current to Battle and then enters it. World and Mix have no case,
        // so the same component is exited and entered again, and current takes the new value.
        switch (nextState)
        {
            case State.Battle:
                activeState = gameObject.GetComponent<GameStateBattle>();
                break;
            case State.Cinematic:
                activeState = gameObject.GetComponent<GameStateCinematic>();
                break;
            case State.Dialogue:
                activeState = gameObject.GetComponent<GameStateDialogue>();
                break;
            case State.GameOver:
                activeState = gameObject.GetComponent<GameStateGameOver>();
                break;
            case State.LoadData:
                activeState = gameObject.GetComponent<GameStateLoadData>();
                break;
            case State.LoadScene:
                activeState = gameObject.GetComponent<GameStateLoadScene>();
                break;
            case State.Menu:
                activeState = gameObject.GetComponent<GameStateMenu>();
                break;
            case State.Start:
                activeState = gameObject.GetComponent<GameStateStartGame>();
                break;
            case State.SaveLoad:
                activeState = gameObject.GetComponent<MenuStateSave>();
                break;
            case State.SubMenu:
                activeState = gameObject.GetComponent<MenuStateSubMenu>();
                break;
            case State.Character:
                activeState = gameObject.GetComponent<MenuStateCharacter>();
                break;
            case State.Commerce:
                activeState = gameObject.GetComponent<MenuStateCommerce>();
                break;
            case State.Inventory:
                activeState = gameObject.GetComponent<MenuStateInventory>();
                break;
            case State.Bestiary:
                activeState = gameObject.GetComponent<MenuStateBestiaryMenu>();
                break;
            case State.Status:
                activeState = gameObject.GetComponent<MenuStateStatus>();
                break;
            case State.Skills:
                activeState = gameObject.GetComponent<MenuStateSkills>();
                break;
            case State.Equipment:
                activeState = gameObject.GetComponent<MenuStateEquipment>();
                break;
            case State.Options:
                activeState = gameObject.GetComponent<MenuStateOptions>();
                break;
            case State.GameEnd:
                activeState = gameObject.GetComponent<GameStateEnd>();
                break;
            case State.NodeWorld:
                activeState = gameObject.GetComponent<NodeWorldState>();
                break;
            case State.Trap:
                activeState = gameObject.GetComponent<GameStateTrap>();
                break;
            case State.Rest:
                activeState = gameObject.GetComponent<MenuStateRest>();
                break;
            case State.Quit:
                activeState = gameObject.GetComponent<MenuStateQuitting>();
                break;
            case State.Map:
                activeState = gameObject.GetComponent<GameStateMap>();
                break;
            case State.Diary:
                activeState = gameObject.GetComponent<MenuStateDiary>();
                break;
            case State.FastTravel:
                activeState = gameObject.GetComponent<MenuStateFastTravel>();
                break;
            case State.Clock:
                activeState = gameObject.GetComponent<MenuStateClock>();
                break;
        }
        current = nextState;
        activeState.OnStateEnter();
    }

    public void Reset()
    {
        // The local r is not used afterwards; any reset work happens inside the ResetGame
        // component itself.
        GameObject resetGame = new GameObject("ResetGame");
        ResetGame r = resetGame.AddComponent<ResetGame>();

    }

    /*** Enumerators ***/

    public enum State
    {
        /// <summary>
        /// Unity stores enum fields by their integer value, so inserting members before existing
        /// ones shifts any value already saved in scenes or prefabs.
        /// </summary>
        Start,
        LoadData,
        LoadScene,
        Cinematic,
        World,
        Battle,
        GameOver,
        Dialogue,
        Menu,
        SaveLoad,
        SubMenu,
        Character,
        Commerce,
        Inventory,
        Bestiary,
        Status,
        Skills,
        Mix,
        Equipment,
        Diary,
        Options,
        GameEnd,
        NodeWorld,
        Trap,
        Rest,
        Quit,
        Map,
        FastTravel,
        Clock
    }
}
