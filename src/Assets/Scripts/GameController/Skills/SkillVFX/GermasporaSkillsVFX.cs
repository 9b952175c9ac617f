/*
 * Spawns Germaspora's slash effects. HSlash and AHSlash pass this transform with the first or
 * second GermasporaGOs entry to ObjectInstantiator, so both entries must exist.
 */
using UnityEngine;

public class GermasporaSkillsVFX : SkillsVFX
{
    public enum GermasporaSkills
    {
        EsporasVenenosas,
        HojaCortante
    }

    [Header("Skills VFX")]
    [Space(5)]

    public VFX[] GermasporaVFX;
    public GO[] GermasporaGOs;

    public void CastSkillEffect(GermasporaSkills skill, Transform target)
    {
        switch (skill)
        {
            case GermasporaSkills.EsporasVenenosas:

                break;
            case GermasporaSkills.HojaCortante:

                break;
        }
    }

    public void HSlash()
    {
        ObjectInstantiator(transform, GermasporaGOs[0]);
    }

    public void AHSlash()
    {
        ObjectInstantiator(transform, GermasporaGOs[1]);
    }
}
