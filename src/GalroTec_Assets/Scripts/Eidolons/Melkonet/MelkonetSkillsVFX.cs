/*
 * Spawns the skill effects from the skillsVFX array, each call guarded by an index check, and
 * pulses the emission of aguijonesMaterial for normal and charged attacks. Board-anchored effects
 * are parented under the board cached in Start. HiloConstrictor also wires its child named
 * Projectile with the board, the attacking controller and this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MelkonetSkillsVFX : SkillsVFX
{
	//Melkonet Skills VFX
    [Header("Skills VFX")]
    [Space(5)]
    public GameObject[] skillsVFX;
    public Transform aguijonBone;
    public Material aguijonesMaterial;

    //Charged attack EMISSION
    [Header("Charged Attack")]
    public float chargedAttackEmissionPower;
    public
    float[] chargedAttackDurations;


    [Header("Normal Attack")]
    public float normalAttackEmissionPower;
    public float[] normalAttackDurations;
    

    private Transform boardTransform;

    void Start()
	{
        boardTransform = gameObject.GetComponent<CharacterController>().board.transform;
	}

    public void ChargedAttack()
    {
        if (skillsVFX == null || skillsVFX.Length <= 0) return;

        GameObject vfx = InstantiateEffect(transform, skillsVFX[0], false, Vector3.zero);
        vfx.transform.rotation = transform.rotation;
        vfx.transform.SetParent(boardTransform);

        Destroy(vfx, 3f);
    }

    public void NormalAttackSlash()
    {
        if (skillsVFX == null || skillsVFX.Length <= 1) return;

        GameObject vfx = InstantiateEffect(aguijonBone, skillsVFX[1], true, Vector3.zero);
        vfx.transform.rotation = aguijonBone.rotation;
        Destroy(vfx, 2f);
    }

    public void HiloConstrictor()
    {
        if (skillsVFX == null || skillsVFX.Length <= 2) return;

        GameObject vfx = InstantiateEffect(transform, skillsVFX[2], false, Vector3.zero);
        vfx.transform.rotation = transform.rotation;

        CharacterController parentChar = GetComponent<CharacterController>();
        // The prefab must have a direct child named Projectile carrying
        // ConstrictorStrandProjectile, since Find with a plain name looks only one level down.
        vfx.transform.Find("Projectile").GetComponent<ConstrictorStrandProjectile>().board = parentChar.board;
        vfx.transform.Find("Projectile").GetComponent<ConstrictorStrandProjectile>().attacker = parentChar;
        vfx.transform.Find("Projectile").GetComponent<ConstrictorStrandProjectile>().myVFX = this;

        vfx.transform.SetParent(boardTransform);
    }


    public void HiloConstrictorImpact(Transform target)
    {
        if (skillsVFX == null || skillsVFX.Length <= 3) return;

        GameObject vfx = InstantiateEffect(target, skillsVFX[3], true, Vector3.zero);

        Destroy(vfx, 3f);
    }

    public void ChargedAttackEmission()
    {
        StartCoroutine(EmissionChange(chargedAttackDurations, chargedAttackEmissionPower));
    }

    public void NormalAttackEmission()
    {
        StartCoroutine(EmissionChange(normalAttackDurations, normalAttackEmissionPower));
    }

    /// <summary>
    /// Each durations array needs three entries: ramp-up, hold and ramp-down times. With [0.2, 0.5,
    /// 0.3] and power 4, the emission climbs to 4 over 0.2 s, stays there 0.5 s, and falls to 0
    /// over 0.3 s.
    /// </summary>
    IEnumerator EmissionChange(float[] time, float power)
    {
        float t = 0f;
        float tMult = 1f / time[0];

        while (t < 1f)
        {
            t += Time.deltaTime * tMult;

            ChangeEmissionForAguijones(t * power); 
            yield return null;
        }

        // Snaps to the exact peak, since t can pass 1 on the last frame.
        ChangeEmissionForAguijones(power);

        yield return new WaitForSeconds((time[1]));

        t = 1f;
        tMult = 1f / time[2];

        while (t > 0f)
        {
            t -= Time.deltaTime * tMult;

            ChangeEmissionForAguijones(t * power);
            yield return null;
        }

        ChangeEmissionForAguijones(0f);
    }

    void ChangeEmissionForAguijones(float power)
    {
        // Without the material, each frame's call logs an error and skips, while the coroutine
        // itself keeps running.
        if (aguijonesMaterial == null)
        {
            Debug.LogError("Need to asign the aguijon Material");
            return;
        }

        // Writes the one referenced material, so every renderer using it changes together.
        aguijonesMaterial.SetFloat("_EmissionPower", power);
    }

}
