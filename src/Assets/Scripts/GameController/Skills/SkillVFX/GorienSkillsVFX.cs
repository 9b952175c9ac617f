/*
 * Spawns Gorien's effects. The two pack effects create their prefab at this transform with the
 * caster's rotation and destroy it after two seconds.
 */
using UnityEngine;

public class GorienSkillsVFX : SkillsVFX
{
    public enum GorienSkills
    {
        Bite,
        SandAttack
    }

    [Header("Skills VFX")]
    [Space(5)]

    public VFX[] GorienVFX;
    public GameObject callOfThePackEffect;
    public GameObject strengthOfThePackEffect;
    public GO[] GorienGOs;

    public void CastSkillEffect(GorienSkills skill, Transform target)
    {
        switch (skill)
        {
            case GorienSkills.Bite:

                break;
            case GorienSkills.SandAttack:

                break;
        }
    }

    public void BiteEffect()
    {
        // Uses the entry's own parent field as the spawn transform instead of this object, so
        // GorienGOs[0] must exist and have that parent set.
        ObjectInstantiator(GorienGOs[0].parent, GorienGOs[0]);
    }

    public void CallOfThePackEffect()
    {
        GameObject instancedVFX = InstantiateEffect(transform, callOfThePackEffect, false, Vector3.zero);
        instancedVFX.transform.rotation = transform.rotation;
        Destroy(instancedVFX, 2.0f);
    }

    public void StrengthOfThePackEffect()
    {
        GameObject instancedVFX = InstantiateEffect(transform, strengthOfThePackEffect, false, Vector3.zero);
        instancedVFX.transform.rotation = transform.rotation;
        Destroy(instancedVFX, 2.0f);
    }
}
