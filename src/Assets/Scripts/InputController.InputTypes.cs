/*
 * Defines the names the input code works with: physical pad controls, the icons shown for them,
 * the game's logical actions and four-way directions. It also defines the per-frame button state
 * held in PlayerInput. GetButtonDown answers a query for a logical action by reading the matching
 * field of the class's playerInput. GetCustomStick2Input reads the right stick through a saved
 * controller mapping and applies a dead zone. The order of CustomInputButton matters, because its
 * values index the saved mapping lists.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * Handles player input, transforming keyboard or joystick button presses into actions.
 */
public partial class InputController : MonoBehaviour
{
    /// <summary>
    /// The values are used as list indices: GetCustomStick2Input reads the entry at value + 1 of a
    /// saved controller list. Inserting or reordering members shifts every lookup.
    /// </summary>
    public enum CustomInputButton
    {
        buttonA, 
        buttonB, 
        buttonX, 
        buttonY, 
        buttonRB, 
        buttonLB, 
        buttonStart, 
        buttonBack, 
        dPad_Up, 
        dPad_Down, 
        dPad_Right, 
        dPad_Left, 
        buttonRT, 
        buttonLT, 
        leftStick_X_Axis, 
        leftStick_Y_Axis, 
        /// <summary>
        /// Value 16, so its axis name is read from entry 17 of the controller list.
        /// </summary>
        rightStick_X_Axis, 
        /// <summary>
        /// Value 17, read from entry 18; a controller list needs at least 19 entries for the right
        /// stick lookup.
        /// </summary>
        rightStick_Y_Axis
    };

    /// <summary>
    /// Ordered differently from CustomInputButton (buttonRB is 4 there and 10 here), so a value
    /// cannot be cast from one enum to the other and keep its meaning.
    /// </summary>
    public enum InputButtonIcon
    {
        buttonA, 
        buttonB, 
        buttonX, 
        buttonY, 
        leftStick, 
        rightStick, 
        dPad, 
        buttonStart, 
        buttonBack, 
        buttonLB, 
        buttonRB, 
        buttonLT, 
        buttonRT, 
        /// <summary>
        /// Per-direction stick icons, separate from the whole-stick leftStick and rightStick icons
        /// above.
        /// </summary>
        LeftStick_UP, 
        LeftStick_DOWN, 
        LeftStick_LEFT, 
        LeftStick_RIGHT, 
        RightStick_UP, 
        RightStick_DOWN, 
        RightStick_LEFT, 
        RightStick_RIGHT
    };

    //Enumeration of all the player controlled inputs in the game (To connect keyboard buttons to inputs)
    public enum InputButtonType
    {
        Movement, 
        Attack, 
        BasicAction_A, 
        BasicAction_B, 
        BasicAction_C, 
        SkillMode, 
        Skill_A, 
        Skill_B, 
        Skill_C, 
        Ultimate, 
        BattleItems, 
        BattlePause, 
        Dodge, 
        Guard, 
        ChangeCharacter, 
        FlipCharacter, 
        WorldSkill, 
        WorldAction, 
        WorlGameMenu, 
        GameMenuOption_0, 
        GameMenuOption_1, 
        GameMenuOption_2, 
        GameMenuOption_3, 
        TrapButton_A, 
        TrapButton_B, 
        TrapButton_X, 
        TrapButton_Y, 
        TrapButton_LB, 
        TrapButton_RB, 
        TrapButton_LT, 
        TrapButton_RT, 
        /// <summary>
        /// GetButtonDown does not treat this as an absent action: it falls through to the world
        /// action button.
        /// </summary>
        none, 
        BattleExit, 
        BattleItems_0, 
        BattleItems_1, 
        BattleItems_2, 
        BattleItems_3, 
        /// <summary>
        /// These directional variants ask for one exact direction, while Movement and Attack accept
        /// any direction.
        /// </summary>
        Attack_Up, 
        Attack_Down, 
        Attack_Left, 
        Attack_Right, 
        Movement_Up, 
        Movement_Down, 
        Movement_Left, 
        Movement_Right, 
        WorldMap
    };

    public enum InputDirection
    {
        Up,
        Down,
        Right,
        Left,
        /// <summary>
        /// The value that Movement and Attack queries read as nothing held.
        /// </summary>
        None
    };

    protected enum KeyboardDirectionType
    {
        Movement, 
        Attack
    };

    //Data structure for each individual button
    [System.Serializable]
    public struct ButtonData
    {
        public bool buttonDown; //When the button on any has been pressed down on this frame
        public bool buttonUp; //When the button has been release in this frame
        public bool buttonPressed; //When the button is held down
    };

    //Script that saves buttons used in game
    [System.Serializable]
    public struct PlayerInput
    {
        /// <summary>
        /// Holds one direction per frame, so a diagonal cannot be represented; None means no
        /// direction.
        /// </summary>
        public InputDirection characterMovement;
        public InputDirection characterAttack;

        public ButtonData basicAction_A;
        public ButtonData basicAction_B;
        public ButtonData basicAction_C;

        public ButtonData skillMode;

        public ButtonData skill_A;
        public ButtonData skill_B;
        public ButtonData skill_C;

        public ButtonData ultimate;

        /// <summary>
        /// The four item fields answer BattleItems_0 to BattleItems_3 in order, and BattleItems is
        /// true when any of them is down.
        /// </summary>
        public ButtonData item_A;
        public ButtonData item_B;
        public ButtonData item_C;
        public ButtonData item_D;

        public ButtonData battlePause;
        public ButtonData battleExit;
        public ButtonData dodge;
        public ButtonData guard;

        public ButtonData changeCharacter;
        public ButtonData flipCharacter;

        public ButtonData worldSkill;
        public ButtonData worldAction;
        public ButtonData worldMap;

        /// <summary>
        /// Answers WorlGameMenu; the four numbered fields below answer GameMenuOption_0 to
        /// GameMenuOption_3.
        /// </summary>
        public ButtonData gameMenu;
        public ButtonData gameMenuButton_0;
        public ButtonData gameMenuButton_1;
        public ButtonData gameMenuButton_2;
        public ButtonData gameMenuButton_3;

        public ButtonData trap_A;
        public ButtonData trap_B;
        public ButtonData trap_X;
        public ButtonData trap_Y;
        public ButtonData trap_LB;
        public ButtonData trap_RB;
        public ButtonData trap_LT;
        public ButtonData trap_RT;

        /// <summary>
        /// No InputButtonType reads this field, so GetButtonDown never reports it.
        /// </summary>
        public ButtonData anyKey;
    };

    //Whether the player input has the button of the given type down on this frame (Movement and Attack: a direction held;
    //none: the world action button)
    public bool GetButtonDown(InputButtonType button)
    {
        // Button fields are read only through buttonDown, so a button held since an earlier frame
        // reads false. Movement and Attack instead read true on every frame a direction is held.
        switch (button)
        {
            case InputButtonType.Movement: return playerInput.characterMovement != InputDirection.None;
            case InputButtonType.Attack: return playerInput.characterAttack != InputDirection.None;
            case InputButtonType.Movement_Up: return playerInput.characterMovement == InputDirection.Up;
            case InputButtonType.Movement_Down: return playerInput.characterMovement == InputDirection.Down;
            case InputButtonType.Movement_Left: return playerInput.characterMovement == InputDirection.Left;
            case InputButtonType.Movement_Right: return playerInput.characterMovement == InputDirection.Right;
            case InputButtonType.Attack_Up: return playerInput.characterAttack == InputDirection.Up;
            case InputButtonType.Attack_Down: return playerInput.characterAttack == InputDirection.Down;
            case InputButtonType.Attack_Left: return playerInput.characterAttack == InputDirection.Left;
            case InputButtonType.Attack_Right: return playerInput.characterAttack == InputDirection.Right;
            case InputButtonType.BasicAction_A: return playerInput.basicAction_A.buttonDown;
            case InputButtonType.BasicAction_B: return playerInput.basicAction_B.buttonDown;
            case InputButtonType.BasicAction_C: return playerInput.basicAction_C.buttonDown;
            case InputButtonType.SkillMode: return playerInput.skillMode.buttonDown;
            case InputButtonType.Skill_A: return playerInput.skill_A.buttonDown;
            case InputButtonType.Skill_B: return playerInput.skill_B.buttonDown;
            case InputButtonType.Skill_C: return playerInput.skill_C.buttonDown;
            case InputButtonType.Ultimate: return playerInput.ultimate.buttonDown;
            // Example: with only item_C down, both BattleItems and BattleItems_2 return true.
            case InputButtonType.BattleItems: return playerInput.item_A.buttonDown || playerInput.item_B.buttonDown || playerInput.item_C.buttonDown || playerInput.item_D.buttonDown;
            case InputButtonType.BattleItems_0: return playerInput.item_A.buttonDown;
            case InputButtonType.BattleItems_1: return playerInput.item_B.buttonDown;
            case InputButtonType.BattleItems_2: return playerInput.item_C.buttonDown;
            case InputButtonType.BattleItems_3: return playerInput.item_D.buttonDown;
            case InputButtonType.BattlePause: return playerInput.battlePause.buttonDown;
            case InputButtonType.BattleExit: return playerInput.battleExit.buttonDown;
            case InputButtonType.Dodge: return playerInput.dodge.buttonDown;
            case InputButtonType.Guard: return playerInput.guard.buttonDown;
            case InputButtonType.ChangeCharacter: return playerInput.changeCharacter.buttonDown;
            case InputButtonType.FlipCharacter: return playerInput.flipCharacter.buttonDown;
            case InputButtonType.WorldSkill: return playerInput.worldSkill.buttonDown;
            // The none case shares this return, so a query for none reports the world action
            // button.
            case InputButtonType.none:
            case InputButtonType.WorldAction: return playerInput.worldAction.buttonDown;
            case InputButtonType.WorlGameMenu: return playerInput.gameMenu.buttonDown;
            case InputButtonType.WorldMap: return playerInput.worldMap.buttonDown;
            case InputButtonType.GameMenuOption_0: return playerInput.gameMenuButton_0.buttonDown;
            case InputButtonType.GameMenuOption_1: return playerInput.gameMenuButton_1.buttonDown;
            case InputButtonType.GameMenuOption_2: return playerInput.gameMenuButton_2.buttonDown;
            case InputButtonType.GameMenuOption_3: return playerInput.gameMenuButton_3.buttonDown;
            case InputButtonType.TrapButton_A: return playerInput.trap_A.buttonDown;
            case InputButtonType.TrapButton_B: return playerInput.trap_B.buttonDown;
            case InputButtonType.TrapButton_X: return playerInput.trap_X.buttonDown;
            case InputButtonType.TrapButton_Y: return playerInput.trap_Y.buttonDown;
            case InputButtonType.TrapButton_LB: return playerInput.trap_LB.buttonDown;
            case InputButtonType.TrapButton_RB: return playerInput.trap_RB.buttonDown;
            case InputButtonType.TrapButton_LT: return playerInput.trap_LT.buttonDown;
            case InputButtonType.TrapButton_RT: return playerInput.trap_RT.buttonDown;
        }
        // Reached only by an integer cast to InputButtonType outside its named members, since the
        // switch covers every named one.
        return false;
    }

    /// <summary>
    /// Returns the right stick of the saved mapping at index, with each axis below the threshold
    /// set to 0. Input.GetAxisRaw gives the value without smoothing.
    /// </summary>
    protected Vector2 GetCustomStick2Input(int index)
    {
        // The dead zone applies to each axis on its own, not to the stick's length; an axis counts
        // only at magnitude 0.5 or more.
        float ambientInputThreshold = 0.5f;

        float xInputValue;
        float yInputValue;

        // index picks one saved mapping and must be a valid index into savedControllers.
        List<string> controllerList = savedControllers[index]; 

        // The axis names come from the mapping at the enum value plus one, which gives entries 17
        // and 18 for the right stick.
        Vector2 stickInput = new Vector2(Input.GetAxisRaw(controllerList[(int)CustomInputButton.rightStick_X_Axis + 1]), Input.GetAxisRaw(controllerList[(int)CustomInputButton.rightStick_Y_Axis + 1]));

        //Check if input value is greater than or eqyal to the threshold
        if (Mathf.Abs(stickInput.x) < ambientInputThreshold )
        {
            xInputValue = 0;
        } else 
        {
            xInputValue = stickInput.x;
        }

        // Example: raw (0.3, -0.8) gives (0, -0.8), and raw (0.5, 0.49) gives (0.5, 0).
        if (Mathf.Abs(stickInput.y) < ambientInputThreshold)
        {
            yInputValue = 0;
        } else
        {
            yInputValue = stickInput.y;
        }

        //Set the stickInput to the new vector2 that has checked for the threshold
        stickInput = new Vector2(xInputValue, yInputValue);

        // Axes at or over the threshold pass through unscaled, so the output jumps from 0 to 0.5
        // at the edge of the dead zone.
        return stickInput;
    }

}
