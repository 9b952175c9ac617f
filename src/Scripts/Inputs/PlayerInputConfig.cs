/*
 * Stores keyboard bindings as a ScriptableObject asset. Each player action is one KeyCode array,
 * grouped into movement, attack, basic actions, skills, items, battle commands, world actions,
 * menu buttons and trap buttons. The class holds data only, with no methods, so the keys come from
 * the values saved in the asset.
 */
using UnityEngine;

// Keyboard bindings asset of the INPUT CONTROLLER: the keys of every player action (two keys = modifier + key held together).
public class PlayerInputConfig : ScriptableObject
{
    /// <summary>
    /// Unity saves these arrays by field name, so renaming a field drops the keys already stored in
    /// existing assets.
    /// </summary>
    public KeyCode[] characterMovement_Up;
    public KeyCode[] characterMovement_Down;
    public KeyCode[] characterMovement_Left;
    public KeyCode[] characterMovement_Right;

    public KeyCode[] characterAttack_Up;
    public KeyCode[] characterAttack_Down;
    public KeyCode[] characterAttack_Left;
    public KeyCode[] characterAttack_Right;

    public KeyCode[] basicAction_A;
    public KeyCode[] basicAction_B;
    public KeyCode[] basicAction_C;

    public KeyCode[] skillMode;

    public KeyCode[] skill_A;
    public KeyCode[] skill_B;
    public KeyCode[] skill_C;

    public KeyCode[] ultimate;

    public KeyCode[] item_A;
    public KeyCode[] item_B;
    public KeyCode[] item_C;
    public KeyCode[] item_D;

    public KeyCode[] battlePause;
    public KeyCode[] battleExit;
    public KeyCode[] dodge;
    public KeyCode[] guard;

    public KeyCode[] changeCharacter;
    public KeyCode[] flipCharacter;

    public KeyCode[] worldSkill;
    public KeyCode[] worldAction;
    public KeyCode[] worldMap;

    public KeyCode[] gameMenu;
    public KeyCode[] gameMenuButton_0;
    public KeyCode[] gameMenuButton_1;
    public KeyCode[] gameMenuButton_2;
    public KeyCode[] gameMenuButton_3;

    public KeyCode[] trap_A;
    public KeyCode[] trap_B;
    public KeyCode[] trap_X;
    public KeyCode[] trap_Y;
    public KeyCode[] trap_LB;
    public KeyCode[] trap_RB;
    public KeyCode[] trap_LT;
    public KeyCode[] trap_RT;
}
