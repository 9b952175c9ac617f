/*
 * Inspector-set sprites for the trap interface: controller button glyphs with empty and frame
 * variants, plus one icon for each altered effect.
 */
using UnityEngine;

public class TrapInterface_Variables : MonoBehaviour
{
    [Header("Buttons")]
    public Sprite buttonA;
    public Sprite buttonB;
    public Sprite buttonX;
    public Sprite buttonY;
    public Sprite buttonEmpty;
    public Sprite buttonRT;
    public Sprite buttonLT;
    public Sprite buttonRB;
    public Sprite buttonLB;
    public Sprite buttonFramework;
    public Sprite emptyFramework;

    /// <summary>
    /// Twenty icons, one for each condition group in AlteredStates_Variables, though in a different
    /// order.
    /// </summary>
    [Header("Altered Effects Icons")]
    public Sprite poisonIcon;
    public Sprite blindIcon;
    public Sprite nullifiedIcon;
    public Sprite burnedIcon;
    public Sprite frozenIcon;
    public Sprite slowIcon;
    public Sprite stunIcon;
    public Sprite sicknessIcon;
    public Sprite weaknessIcon;
    public Sprite exhaustionIcon;
    public Sprite recoveryIcon;
    public Sprite focusIcon;
    public Sprite vigourIcon;
    public Sprite shieldIcon;
    public Sprite swiftnessIcon;
    public Sprite lethalIcon;
    public Sprite accurateIcon;
    public Sprite talentIcon;
    public Sprite inmuneIcon;
    public Sprite dischargeIcon;

}
