/*
 * Holds the data for one tutorial step: a kind from tutorialActionType plus general slots for a
 * prefab, two numbers, a tile point, text, a button, dialogue and a character action.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using System;
using UnityEngine;

/// <summary>
/// Marking the struct serializable lets Unity save tutAction fields and edit them in the Inspector.
/// </summary>
[System.Serializable]
public struct tutAction
{
    public tutorialActionType myAction;
    public GameObject prefabToSpawn;
    public float value;
    public float value2;
    public Vector2 tilePoint;
    public bool spawnAnimation;
    public string localizedText;
    public InputController.InputButtonType popupDisplayButton;
    public TutorialDialogue tDialogue;
    public TutorialController.TutorialCharacterActions action;
}
/// <summary>
/// Unity stores enum fields by their integer value, so renumbering these members would change the
/// meaning of steps already saved.
/// </summary>
public enum tutorialActionType { Spawn = 0, ControlledCharacter = 1, Enable = 2, Disable = 3, MarkTile = 4, WaitAction =5, WaitTime = 6, ShowDialogue = 7, ShowPopup = 8, LookAt = 9, PerformAction = 10, Move = 11, Damage = 12, End = 13, SetHealth = 14, SetNormalCombat = 15 }
