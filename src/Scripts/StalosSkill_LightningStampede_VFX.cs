// Links the Estampida Electrica effect to Stalos: its cuts run the skill's damage (1) and Stalos' return (2).
using UnityEngine;

public class StalosSkill_LightningStampede_VFX : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before either cut runs, because both cut methods call it directly.
    /// </summary>
    public StalosController stalos;

    public void FirstCutEffect()
    {
        stalos.ExecuteLightningSkill(1);
    }

    public void SecondCutEffect()
    {
        stalos.ExecuteLightningSkill(2);
    }
}
