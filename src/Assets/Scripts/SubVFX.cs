/*
 * Spawns subGOs[index] through the inherited ObjectInstantiator at this transform.
 */
using UnityEngine;

public class SubVFX : SkillsVFX
{
    public GO[] subGOs;

    public void CreateEffect(int index)
    {
        ObjectInstantiator(transform, subGOs[index]);
    }
}
