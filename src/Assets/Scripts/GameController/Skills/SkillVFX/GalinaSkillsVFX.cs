/*
 * Spawns Galina's skill effects. CastSkillEffect picks a prefab from skillsVFX by a fixed index
 * per skill, creates it at the target, and then either schedules its destruction or reparents it
 * to the board. Start caches the board transform and the Galina controller; the Memorizacion path
 * and DeactivateMemorizacionGlyph use the controller to switch the memo state on and off. Thrones
 * get their settings, and their destruction, from GalinaThrones. Two inspector flags let thrones
 * be spawned for testing.
 */
using UnityEngine;
public class GalinaSkillsVFX : SkillsVFX
{
    public enum GalinaSkill
    {
        Cauterizacion,
        Fortuna,
        SemillaDeLaTranquilidad,
        TronoDelDescanso,
        Cronopia,
        Infortunio,
        Distorsion,
        TronoCondenado,
        Memorizacion,
        IntercambioEquivalente,
        RecreacionCompleta
    }

    /// <summary>
    /// throneType and throneLevel are passed to GalinaThrones.InitializeData for both cast and test
    /// thrones. The two bools act as one-shot triggers that Update resets.
    /// </summary>
    [Header("Thrones Testing")]
    public int throneType;
    public int throneLevel;
    public bool restingThrone;
    public bool condenadoThrone;

    public GalinaController galinaOBJ;

    public GameObject[] skillsVFX;

    /// <summary>
    /// The latest Memorizacion glyph. While it is null or destroyed, the next Memorizacion cast
    /// switches Galina's memo state on.
    /// </summary>
    private GameObject activeMemorizacionGlyph;

    private Transform boardTransform;

    void Start()
    {
        // The CharacterController on this object must expose a board whose child named exactly
        // Galina carries a GalinaController. Otherwise Find returns null and GetComponent throws.
        boardTransform = gameObject.GetComponent<CharacterController>().board.transform;
        galinaOBJ = boardTransform.Find("Galina").GetComponent<GalinaController>();
    }

    // Update is called once per frame
    void Update()
    {
        if(restingThrone)
        {
            TestingRestThrone();
            restingThrone = false;
        }

        if(condenadoThrone)
        {
            TestingCondenadoThrone();
            condenadoThrone = false;
        }
    }

    public void CastSkillEffect(GalinaSkill skill, Transform target, float duration = 0)
    {
        GameObject instancedVFX;

        // Indices do not follow enum order; for example, Fortuna uses entry 2 and Cronopia uses
        // entry 1. skillsVFX needs at least 11 entries, because RecreacionCompleta's neighbour
        // IntercambioEquivalente reads index 10.
        switch (skill)
        {
            case GalinaSkill.Cauterizacion:

                // Cauterizacion and Fortuna pass an offset of half a unit downward and are
                // destroyed after 3 seconds.
                instancedVFX = InstantiateEffect(target, skillsVFX[0], true, Vector3.up * -0.5f);
                Destroy(instancedVFX, 3);
                break;
            case GalinaSkill.Fortuna:

                instancedVFX = InstantiateEffect(target, skillsVFX[2], true, Vector3.up * -0.5f);
                Destroy(instancedVFX, 3);
                break;
            case GalinaSkill.SemillaDeLaTranquilidad:

                instancedVFX = InstantiateEffect(target, skillsVFX[3], false, Vector3.zero);
                // SetParent keeps the world position by default, so the effect stays where it
                // spawned but afterwards moves with the board.
                instancedVFX.transform.SetParent(boardTransform);
                break;
            case GalinaSkill.TronoDelDescanso:

                instancedVFX = InstantiateEffect(target, skillsVFX[5], true, Vector3.zero);
                instancedVFX.GetComponent<GalinaThrones>().InitializeData(throneType, throneLevel);
                break;
            case GalinaSkill.Cronopia:

                instancedVFX = InstantiateEffect(target, skillsVFX[1], true, Vector3.zero);
                Destroy(instancedVFX, 2.5f);
                break;
            case GalinaSkill.Infortunio:

                instancedVFX = InstantiateEffect(target, skillsVFX[7], true, Vector3.zero);
                Destroy(instancedVFX, 7.5f);
                break;
            case GalinaSkill.Distorsion:

                instancedVFX = InstantiateEffect(target, skillsVFX[4], true, Vector3.zero);
                Destroy(instancedVFX, 6.5f);
                break;
            case GalinaSkill.TronoCondenado:

                instancedVFX = InstantiateEffect(target, skillsVFX[6], true, Vector3.zero);
                instancedVFX.GetComponent<GalinaThrones>().InitializeData(throneType, throneLevel);
                break;
            case GalinaSkill.Memorizacion:

                instancedVFX = InstantiateEffect(target, skillsVFX[9], false, Vector3.zero);
                // Unity's bool conversion treats a destroyed glyph as false, so memo is switched
                // on again after an earlier glyph has been removed. A second cast while a glyph is
                // alive only overwrites the reference with the new glyph.
                if(!activeMemorizacionGlyph)
                {
                    galinaOBJ.galina_memoON();
                }
                activeMemorizacionGlyph = instancedVFX;
                instancedVFX.transform.SetParent(boardTransform);
                break;
            case GalinaSkill.IntercambioEquivalente:

                instancedVFX = InstantiateEffect(target, skillsVFX[10], false, Vector3.zero);
                // Gives the spawned IntercambioEquivalente component the caster's GameObject.
                instancedVFX.GetComponent<IntercambioEquivalente>().gal = gameObject;
                instancedVFX.transform.SetParent(boardTransform);
                break;
            case GalinaSkill.RecreacionCompleta:

                // Spawns on the caster rather than on the target and copies the caster's rotation.
                instancedVFX = InstantiateEffect(transform, skillsVFX[8], false, Vector3.zero);
                instancedVFX.transform.rotation = transform.rotation;
                instancedVFX.transform.SetParent(boardTransform);
                break;
        }
    }

    public void TestingRestThrone()
    {
        GameObject testRestThrone = InstantiateEffect(transform, skillsVFX[5], true, Vector3.zero);
        testRestThrone.GetComponent<GalinaThrones>().InitializeData(throneType, throneLevel);
    }

    public void TestingCondenadoThrone()
    {
        GameObject testRestThrone = InstantiateEffect(transform, skillsVFX[6], true, Vector3.zero);
        testRestThrone.GetComponent<GalinaThrones>().InitializeData(throneType, throneLevel);
    }

    /// <summary>
    /// Memo is switched off even when no glyph exists. The glyph is destroyed after 1 second; once
    /// it is gone, the null check in the Memorizacion case passes again.
    /// </summary>
    public void DeactivateMemorizacionGlyph()
    {
        galinaOBJ.galina_memoOFF();
        if(activeMemorizacionGlyph == null)
        {
            return;
        }

        Destroy(activeMemorizacionGlyph, 1F);
    }
}
