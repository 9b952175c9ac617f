/*
 * Inspector-set skill UI data: icon sprite arrays for each character plus tokens, and a
 * twelve-slot range sprite array for each character.
 */
using UnityEngine;

public class Skill_Icons_Variables : MonoBehaviour
{
    public string[] galinaStrings = new string[15];
    public string[,] galina2Strings = new string[5,3];

    public Sprite[] galinaIcons;
    public Sprite[] stalosIcons;
    public Sprite[] beraniIcons;
    public Sprite[] tokens;

    public Sprite[] galinaRanges = new Sprite[12];
    public Sprite[] stalosRanges = new Sprite[12];
    public Sprite[] beraniRanges = new Sprite[12];
}
