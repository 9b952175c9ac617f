/*
 * Spawns the visual effects for one character's skills. Each public method picks a fixed index of
 * skillsVFX and creates that prefab through the inherited InstantiateEffect at this transform,
 * headPos or a given target. Most effects are then reparented under the board and given a timed
 * Destroy. The board transform is looked up once in Start, so the effect methods rely on Start
 * having run. PacManEffect and EndPacManEffect share currentPacManEffect. PacManEffect also starts
 * MoveObbemex, which walks the character forward a number of cells and then sets the Animator's
 * Skill parameter to -1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObbemexSkillsVFX : SkillsVFX
{
    public Transform headPos;
    public Transform ctrlGeneral;

    /// <summary>
    /// Read by the effect methods at indexes 0, 1 and 3 to 11; index 2 is not read here. Each
    /// method does nothing when the array is too short for its index.
    /// </summary>
    public GameObject[] skillsVFX;

    [Header("Testing")]
    public Transform catalTr;

    /// <summary>
    /// Cells that MoveObbemex advances, each counted as 2.56 units of distance.
    /// </summary>
    public int numCasillas;
    /// <summary>
    /// Forward speed in units per second for MoveObbemex; the travel time divides by it, so it must
    /// be nonzero.
    /// </summary>
    public float speed;
    GameObject currentPacManEffect;

    Transform boardTransform;

    void Start()
    {
        // Cached once; the effects spawned later are reparented under this board transform.
        boardTransform = gameObject.GetComponent<CharacterController>().board.transform;

    }

    public void SaltoletazoEffect()
    {
        if (skillsVFX.Length > 0 && skillsVFX != null)
        {
            GameObject skillEffect = InstantiateEffect(transform, skillsVFX[0], false, Vector3.zero);
            // Random yaw between -360 and 360 degrees about the vertical axis.
            skillEffect.transform.rotation = Quaternion.Euler(0, Random.Range(-360f, 360f), 0);
            // Parented under the board, so it moves with the board until it is destroyed 3 seconds
            // later.
            skillEffect.transform.SetParent(boardTransform);
            Destroy(skillEffect, 3f);
        }
    }

    public void SuckingAirEffect()
    {
        if (skillsVFX.Length > 1 && skillsVFX != null)
        {
            GameObject skillEffect = InstantiateEffect(transform, skillsVFX[1], false, Vector3.zero);
            skillEffect.transform.rotation = transform.rotation;
            skillEffect.transform.SetParent(boardTransform);
            Destroy(skillEffect, 3f);
        }
    }

    public void BurbujaHeladaEffect()
    {
    }

    public void PompaProtectoraEffect()
    {
        if (skillsVFX.Length > 3 && skillsVFX != null)
        {
            GameObject skillEffect = InstantiateEffect(transform, skillsVFX[3], false, Vector3.zero);
            // Parented to ctrlGeneral and, unlike most effects, not given a Destroy here, so it
            // stays until something else removes it.
            skillEffect.transform.SetParent(ctrlGeneral);
        }
    }


    public void HidroAgujas()
    {
        if (skillsVFX.Length > 4 && skillsVFX != null)
        {
            // Three copies of the same prefab fan out from the head: this one yawed +45 degrees,
            // the next -45 and the third straight ahead. Each turns about a vertical axis through
            // its own position and is destroyed after 5 seconds.
            GameObject skillEffect = InstantiateEffect(headPos, skillsVFX[4], false, Vector3.zero);
            skillEffect.transform.rotation = transform.rotation;
            skillEffect.transform.RotateAround(skillEffect.transform.position, Vector3.up, 45);
            skillEffect.transform.SetParent(boardTransform);
            Destroy(skillEffect, 5f);

            GameObject skillEffect2 = InstantiateEffect(headPos, skillsVFX[4], false, Vector3.zero);
            skillEffect2.transform.rotation = transform.rotation;
            skillEffect2.transform.RotateAround(skillEffect2.transform.position, Vector3.up, -45);
            skillEffect2.transform.SetParent(boardTransform);
            Destroy(skillEffect2, 5f);

            GameObject skillEffect1 = InstantiateEffect(headPos, skillsVFX[4], false, Vector3.zero);
            skillEffect1.transform.rotation = transform.rotation;
            skillEffect1.transform.SetParent(boardTransform);
            Destroy(skillEffect1, 5f);

            // The optional prefab at index 5 is not reparented to the board and lasts only 2
            // seconds.
            if (skillsVFX.Length > 5 && skillsVFX != null)
            {
                GameObject skillEffect2_ = InstantiateEffect(headPos, skillsVFX[5], true, Vector3.zero);
                skillEffect2_.transform.rotation = transform.rotation;
                Destroy(skillEffect2_, 2f);
            }
        }
    }

    public void BlowingAirEffect()
    {
        if (skillsVFX.Length > 6 && skillsVFX != null)
        {
            GameObject skillEffect = InstantiateEffect(headPos, skillsVFX[6], true, Vector3.zero);
            skillEffect.transform.rotation = transform.rotation;
            Destroy(skillEffect, 3f);
        }
    }

    public void StealSlash()
    {
        if (skillsVFX.Length > 7 && skillsVFX != null)
        {
            GameObject skillEffect = InstantiateEffect(transform, skillsVFX[7], false, Vector3.zero);
            skillEffect.transform.rotation = transform.rotation;
            skillEffect.transform.SetParent(boardTransform);
            Destroy(skillEffect, 1f);
        }
    }

    public void StealCatalizer()
    {
        // Targets the catalTr field set in the inspector under the Testing header.
        StealCatalizador(catalTr);
    }

    public void StealCatalizador(Transform target)
    {
        if (skillsVFX.Length > 8 && skillsVFX != null)
        {
            // Placed 0.65 units above the target and given no Destroy here.
            GameObject skillEffect = InstantiateEffect(target, skillsVFX[8], false, Vector3.up * 0.65f);
            skillEffect.transform.SetParent(boardTransform);
        }
    }


    public void PacManEffect()
    {
        if (skillsVFX.Length > 9 && skillsVFX != null)
        {
            GameObject skillEffect = InstantiateEffect(transform, skillsVFX[9], true, Vector3.zero);
            skillEffect.transform.rotation = transform.rotation;
            // Kept so EndPacManEffect can later detach and destroy this instance; a second call
            // overwrites the reference.
            currentPacManEffect = skillEffect;
            // Movement runs alongside the effect; the effect is not ended when the movement
            // finishes.
            StartCoroutine(MoveObbemex());
        }
    }
    
    public void EndPacManEffect()
    {
        // Unity's null check is also true for a destroyed object, so this returns if no effect was
        // spawned or it is already gone.
        if (currentPacManEffect == null) return;
        // Detached to the scene root before the 3-second delayed Destroy.
        currentPacManEffect.transform.SetParent(null);
        Destroy(currentPacManEffect, 3f);
    }

    public void SaltoletazoTailHitsEffect()
    {
        if (skillsVFX.Length > 10 && skillsVFX != null)
        {
            GameObject skillEffect = InstantiateEffect(transform, skillsVFX[10], false, Vector3.zero);
            skillEffect.transform.rotation = transform.rotation;
            skillEffect.transform.SetParent(boardTransform);
            Destroy(skillEffect, 1f);
        }
    }

    public void NormalAttackEffect()
    {
        if (skillsVFX.Length > 11 && skillsVFX != null)
        {
            GameObject skillEffect = InstantiateEffect(transform, skillsVFX[11], false, Vector3.zero);
            skillEffect.transform.rotation = transform.rotation;
            skillEffect.transform.SetParent(boardTransform);
            Destroy(skillEffect, 2f);
        }
    }

    IEnumerator MoveObbemex()
    {
        // Example: numCasillas 3 and speed 2.56 give dstToMove 7.68 units, time 3 seconds and
        // timeMultiplier 1/3.
        float dstToMove = 2.56f * numCasillas;
        float time = (dstToMove / speed);
        float currentTime = 0;

        float timeMultiplier = 1 / time;

        // currentTime is progress from 0 to 1. Each frame adds deltaTime/time and moves
        // speed*deltaTime, so after about time seconds the character has covered roughly
        // dstToMove.
        while (currentTime < 1)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);
            yield return null;
        }
        // One more frame's step after the loop, then Skill is set to -1 on the Animator.
        transform.Translate(Vector3.forward * speed * Time.deltaTime, Space.Self);
        GetComponent<Animator>().SetInteger("Skill", -1);

    }
}
