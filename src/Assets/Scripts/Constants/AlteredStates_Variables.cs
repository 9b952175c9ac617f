/*
 * Inspector-filled table of tint colours and effect objects for the altered states; it has no
 * logic. Poison, Nullified, Burn, Blind, Recovery, Focus and Inmune keep separate battle and world
 * effects. Stun and Frozen each take two colours, and Frozen uses a material in place of an effect
 * object.
 */
using UnityEngine;

public class AlteredStates_Variables : MonoBehaviour
{
    [Header("Character Basic Color")]
    public Color noCondsColor;

    [Header("Particle systems")]

    [Header("Poison")]
    public Color poisonedColor;
    public GameObject poisonBattleVFX;
    public GameObject poisonWorldVFX;
    public Color deadlyPoisonedColor;

    [Header("Slow")]
    public Color ralentizadoColor;
    public GameObject slowVFX;

    [Header("Stun")]
    public Color stunColor1;
    public Color stunColor2;
    public GameObject stunVFX;

    /// <summary>
    /// The Nullified group is stored in the paralize fields.
    /// </summary>
    [Header("Nullified")]
    public Color paralizeColor;
    public GameObject paralizeBattleVFX;
    public GameObject paralizeWorldVFX;

    [Header("Burn")]
    public Color burnColor;
    public GameObject burnBattleVFX;
    public GameObject burnWorldVFX;

    [Header("Frozen")]
    public Color topFrozzenColor;
    public Color botFrozzenColor;
    public Material frozenMaterial;

    [Header("Sick")]
    public Color enfermedadColor;
    public GameObject sickVFX;

    [Header("Weak")]
    public Color debilidadColor;
    public GameObject weakVFX;

    /// <summary>
    /// None of the groups from Blind onward has a colour; they carry only effect objects.
    /// </summary>
    [Header("Blind")]
    public GameObject blindBattleVFX;
    public GameObject blindWorldVFX;

    [Header("Exhausted")]
    public GameObject exhaustedVFX;

    [Header("Recovery")]
    public GameObject recoveryBattleVFX;
    public GameObject recoveryWorldVFX;

    [Header("Focus")]
    public GameObject focusBattleVFX;
    public GameObject focusWorldVFX;

    [Header("Vigour")]
    public GameObject vigourVFX;

    [Header("Shield")]
    public GameObject shieldVFX;

    [Header("Swiftness")]
    public GameObject swiftnessVFX;

    [Header("Lethal")]
    public GameObject lethalVFX;

    [Header("Accurate")]
    public GameObject accurateVFX;

    [Header("Talent")]
    public GameObject talentVFX;

    [Header("Inmune")]
    public GameObject inmuneBattleVFX;
    public GameObject inmuneWorldVFX;

    [Header("Discharge")]
    public GameObject dischargeVFX;

}
