/*
 * Spawns the visual effects for one character's skills from a prefab array addressed by fixed
 * indexes, and makes a set of fire meshes glow in berserker mode. Each public method picks a
 * prefab and a spawn point and copies this object's rotation. It then either attaches the effect
 * to the board, the parent this object had when Start ran, or leaves it where it was spawned. Some
 * effects get a fixed lifetime through Destroy. Berserker mode fades the fire meshes' emission
 * between zero and a fixed power of 20.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProgurosSkillsVFX : SkillsVFX
{
    /// <summary>
    /// Index 0 is the sun spawn point and index 1 is used for the uppercut, fireball and
    /// fireball-sun spawns, so at least two entries are needed.
    /// </summary>
    public Transform[] spawnPositions;

    /// <summary>
    /// The methods below use indexes 0 to 11, and index 1 is shared by Sun and FireBallSun.
    /// </summary>
    public GameObject[] skillsVFX;

    [Header("Berserker")]
    public MeshRenderer[] berserkerFireMeshes;
    public float berserkerFadeInDuration;
    public float berserkerFadeOutDuration;

    public GameObject fireShield;

    [Header("Erupcion")]
    public float timeBetweenVulcans;

    private float berserkerEmissionPower = 20f;

    private bool isBerserk = false;

    private Transform boardTransform;

    // Start is called before the first frame update
    void Start()
    {
        // Read once here; effects attached to the board later follow the board rather than this
        // object.
        boardTransform = gameObject.transform.parent;

        // isBerserk is false unless ActivateBerserkerMode was called before Start. Either way, the
        // current mode is reapplied over 0.1 seconds.
        if (!isBerserk)
        {
            DeactivateBerserkerMode(0.1f);
        }
        else
        {
            ActivateBerserkerMode(0.1f);
        }
    }

    public void Kamehameha()
    {
        GameObject kameha = InstantiateEffect(transform, skillsVFX[0], false);
        kameha.transform.rotation = transform.rotation;
        kameha.transform.SetParent(boardTransform);

        Destroy(kameha, 5f);
    }

    public void ActivateBerserkerMode(float dur = 0f)
    {
        isBerserk = true;
        // Zero stands for the configured duration, so passing 0 explicitly also uses
        // berserkerFadeInDuration.
        if(dur == 0f) dur = berserkerFadeInDuration;

        for (int i = 0; i < berserkerFireMeshes.Length; i++)
        {
            StartCoroutine(FadeInEffect(dur, berserkerFireMeshes[i].material));
        }
        
    }

    public void DeactivateBerserkerMode(float dur = 0f)
    {
        isBerserk = false;
        if (dur == 0f) dur = berserkerFadeOutDuration;

        for (int i = 0; i < berserkerFireMeshes.Length; i++)
        {
            StartCoroutine(FadeOutEffect(dur, berserkerFireMeshes[i].material));
        }

        
    }

    public void Sun()
    {
        GameObject sun = InstantiateEffect(spawnPositions[0], skillsVFX[1]);

        Destroy(sun, 5f);
    }

    public void FireShield()
    {
        // Unity's null check is also true once the stored instance has been destroyed, so a new
        // shield can then be spawned. While a shield exists, this call does nothing.
        if (fireShield == null)
        {
            fireShield = InstantiateEffect(transform, skillsVFX[2]);
        }
    }

    public void Uppercut()
    {
        GameObject uppercut = InstantiateEffect(spawnPositions[1], skillsVFX[3]);

        Destroy(uppercut, 0.7f);
    }

    public void FireDash()
    {
        GameObject dash = InstantiateEffect(transform, skillsVFX[4]);
        dash.transform.rotation = transform.rotation;    
    }

    public void NormalDash()
    {
        GameObject dash = InstantiateEffect(transform, skillsVFX[5]);
        dash.transform.rotation = transform.rotation;
    }

    public void FireBall(Vector3 targetPosition)
    {
        GameObject fireball = InstantiateEffect(spawnPositions[1], skillsVFX[6], false);

        // The prefab at index 6 must carry a FireBallPS component.
        fireball.GetComponent<FireBallPS>().destinationPoint = targetPosition;

        fireball.transform.SetParent(boardTransform);
    }

    public void FireBallSun()
    {
        GameObject sun = InstantiateEffect(spawnPositions[1], skillsVFX[1]);

        // Reuses the sun prefab with a shorter lifetime of 0.95 seconds.
        Destroy(sun, 0.95f);
    }


    public void ChargedFistFire(Transform target)
    {
        GameObject chargedFistAttack = InstantiateEffect(target, skillsVFX[8]);
        chargedFistAttack.transform.rotation = transform.rotation;
    }

    public void ChargedFist(Transform target)
    {
        GameObject chargedFistAttack = InstantiateEffect(target, skillsVFX[11]);
        chargedFistAttack.transform.rotation = transform.rotation;

        Destroy(chargedFistAttack, 2f);
    }


    private IEnumerator CreateErupcion(Vector3[] positions, float timeBetweenVulcans)
    {
        for (int i = 0; i < positions.Length; i++)
        {
            // Spawns one volcano per frame. Each is turned about the vertical axis by 90 times a
            // random integer from 0 to 4, because the int overload of Range excludes its upper
            // bound, so the angles run from 0 to 360 in steps of 90.
            GameObject volcan = Instantiate(skillsVFX[7], positions[i], Quaternion.Euler(0f, 90f * Random.Range(0, 5), 0f));
            yield return null;
        }
    }

    public void Erupcion(Vector3[] positions)
    {
        StartCoroutine(CreateErupcion(positions, timeBetweenVulcans));
    }

    public void Martillo()
    {
        GameObject martillo = InstantiateEffect(transform, skillsVFX[9], false);
        martillo.transform.rotation = transform.rotation;
        martillo.transform.SetParent(boardTransform);
    }

    public void FireHitImpact()
    {
        GameObject fireHit = InstantiateEffect(transform, skillsVFX[10], false);
        fireHit.transform.rotation = transform.rotation;
        fireHit.transform.SetParent(boardTransform);
    }



    private IEnumerator FadeInEffect(float duration, Material mat)
    {
        float currentTime = 0f;
        float timeMultiplier = 1f / duration;

        while (currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;

            // These fades use the fixed berserkerEmissionPower rather than the material's own
            // value, so the meshes always end at 20 or 0.
            mat.SetFloat("_EmissionPower", berserkerEmissionPower * currentTime);

            yield return null;
        }

        mat.SetFloat("_EmissionPower", berserkerEmissionPower);
    }

    private IEnumerator FadeOutEffect(float duration, Material mat)
    {
        float currentTime = 0f;
        float timeMultiplier = 1f / duration;

        while (currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;

            mat.SetFloat("_EmissionPower", berserkerEmissionPower * (1 - currentTime));

            yield return null;
        }

        mat.SetFloat("_EmissionPower", 0f);
    }

}
