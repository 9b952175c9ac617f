/*
 * Drives the visual effects of Stalos's skills. It shows and hides the character meshes, shows the
 * sword with a per-ability emission colour and rotation, and spawns skill prefabs from skillsVFX
 * by fixed index. Most effects are parented to the board transform cached in Start, so Start must
 * run before any effect method. The current wind shield and stone spikes are tracked as single
 * instances: a new cast destroys the previous one, and later hit, dissolve or spike calls act on
 * the tracked instance.
 */
using UnityEngine;

public class StalosSkillsVFX : SkillsVFX
{
    [Header("Stalos Meshes")]
    [Space(5)]
    public GameObject[] stalosModels;

    [Header("SwordController")]
    [Space(5)]
    public Transform swordContainer;
    /// <summary>
    /// Renderer.material returns an instance for this renderer, so colour changes here affect only
    /// this sword.
    /// </summary>
    Material swordMat;
    /// <summary>
    /// swordEmissionColors and swordRotations are read with the same ability index in AppearSword.
    /// </summary>
    public Color[] swordEmissionColors;
    public Vector3[] swordRotations;

    [Header("Skills VFX")]
    [Space(5)]
    public VFX[] StalosVFX;
    public GO[] StalosGOs;

    /// <summary>
    /// Indices used in this class: 0 wind shield, 1 static orb, 2 AltaTension, 3 EstrellaAfilada, 6
    /// stampede, 7 and 8 HojaVendaval, 9 void stab, 10 spikes, 11 EstelaQuebradiza and 12 hurricane
    /// eye.
    /// </summary>
    public GameObject[] skillsVFX;
    public enum StalosSkills
    {
        EstoqueRelampago,
        OrbeEstatico,
        EstampidaElectrica,
        AltaTension,
        HojaVendaval,
        ChoqueDeVacio,
        Corrientes,
        OjoDelHuracan,
        EspinasPetreas,
        ArenasMovedizas,
        TamborDeFracturacion,
        EstrellaAfilada,
    }

    // Start is called before the first frame update
    void Start()
    {
        // Requires a CharacterController on the same object with its board assigned. Calling
        // DisappearSword here starts the sword hidden with black emission.
        boardTransform = gameObject.GetComponent<CharacterController>().board.transform;
        swordMat = swordContainer.GetComponentInChildren<MeshRenderer>().material;
        DisappearSword();
    }
    /// <summary>
    /// These hold the single live spikes and wind-shield instances that the replace, hit and
    /// dissolve methods act on.
    /// </summary>
    private StalosEP currentEspinas;
    private CorrientesProtectorasEffect currentWindShield;
    private Transform boardTransform;
    public void CastSkillEffect(StalosSkills currentSkill, Transform target)
    {
        switch(currentSkill)
        {
            case StalosSkills.EstoqueRelampago:
                break;
            case StalosSkills.OrbeEstatico:
                // The orb is rotated to match the target, handed Stalos's current position, and
                // then moved under the board.
                GameObject orb = InstantiateEffect(target, skillsVFX[1],false,new Vector3(0,0,0.5f));
                orb.transform.rotation = target.rotation;
                orb.GetComponent<OrbeEstatico>().SetStalosPos(transform.position);
                orb.transform.SetParent(boardTransform);
                break;
            case StalosSkills.EstampidaElectrica:
                break;
            case StalosSkills.AltaTension:
                GameObject alta = InstantiateEffect(target, skillsVFX[2],false,Vector3.zero);
                // AltaTension receives the first skinned mesh listed in CharacterSMR.
                alta.GetComponent<AltaTension>().stalosMesh = GetComponent<CharacterSMR>().skinnedMeshes[0];
                alta.transform.SetParent(boardTransform);
                break;
            case StalosSkills.HojaVendaval:
                break;
            case StalosSkills.ChoqueDeVacio:
                break;
            case StalosSkills.Corrientes:
                // Unlike the other cases here, this effect is not re-parented to the board.
                GameObject corrientes = InstantiateEffect(target, skillsVFX[0],true,Vector3.zero);
                break;
            case StalosSkills.OjoDelHuracan:
                break;
            case StalosSkills.EspinasPetreas:
                break;
            case StalosSkills.ArenasMovedizas:
                break;
            case StalosSkills.TamborDeFracturacion:
                break;
            case StalosSkills.EstrellaAfilada:
                break;
        }
    }
    /// <summary>
    /// Each array entry carries its own parent transform, which is passed to the base-class
    /// instantiator.
    /// </summary>
    public void EventObjectInstantiate(int index)
    {
        ObjectInstantiator(StalosGOs[index].parent, StalosGOs[index]);
    }

    public void EventNormalParticleInstantiate(int index)
    {
        NormalParticleInstantiator(StalosVFX[index].parent, StalosVFX[index]);
    }

    public void EventMeshedParticleInstantiate(int index)
    {
        MeshedParticleInstantiator(StalosVFX[index].parent, StalosVFX[index]);
    }

    public void ActivateStalos()
    {
        foreach (GameObject stalosModel in stalosModels)
        {
            stalosModel.SetActive(true);
        }
    }

    /// <summary>
    /// The default of -1 shows the sword without changing its colour or rotation. A valid index
    /// runs from 0 to swordEmissionColors.Length - 1, and swordRotations must be at least that
    /// long. For example, index 2 with three colours applies colour 2 and rotation 2.
    /// </summary>
    public void AppearSword(int abilityIndex = -1)
    {
        swordContainer.gameObject.SetActive(true);

        if (abilityIndex < swordEmissionColors.Length && abilityIndex >= 0)
        {
            swordMat.SetColor("_EmissionColor", swordEmissionColors[abilityIndex]);
            swordContainer.transform.localRotation = Quaternion.Euler(swordRotations[abilityIndex]);
        }
    }

    public void DisappearSword()
    {
        swordContainer.gameObject.SetActive(false);
        // Resetting the emission to black means a later AppearSword call with no index shows no
        // colour left over from a previous skill.
        swordMat.SetColor("_EmissionColor", Color.black);
    }

    public void DeactivateStalos()
    {
        foreach (GameObject stalosModel in stalosModels)
        {
            stalosModel.SetActive(false);
        }
    }

    public void CreateRay(Transform target)
    {
        // Uses fixed prefab slots: StalosGOs[1] for the ray and StalosGOs[4] for the slash.
        ObjectInstantiator(target, StalosGOs[1]);
    }

    public void ZarpazoSlash()
    {
        ObjectInstantiator(transform, StalosGOs[4]);
    }

    public void Orbe()
    {
        CastSkillEffect(StalosSkills.OrbeEstatico, this.transform);
    }

    public void AltaTension()
    {
        CastSkillEffect(StalosSkills.AltaTension, this.transform);
    }

    public void EstrellaAfiladaEffect()
    {
        GameObject estrellaFX = InstantiateEffect(transform, skillsVFX[3],false);
        estrellaFX.transform.SetParent(boardTransform);
        // This effect is destroyed after 3 seconds; the HojaVendaval effects last 2.
        Destroy(estrellaFX, 3);
    }

    public void ThrowKnife()
    {
        
    }

    public void EstampidaElectricaEffect(StalosController stalosCont)
    {
        // The guard returns without spawning when the array lacks the needed slot; for example, a
        // Length of 6 has no index 6.
        if (skillsVFX == null || skillsVFX.Length <= 6) return;

        GameObject EP = InstantiateEffect(transform, skillsVFX[6], false);
        EP.transform.rotation = transform.rotation;
        EP.transform.SetParent(boardTransform);

        EP.GetComponent<StalosSkill_LightningStampede_VFX>().stalos = stalosCont;
    }

    public void HojaVendavalHEffect()
    {
        if(skillsVFX == null||skillsVFX.Length <= 7) return;

        GameObject EP = InstantiateEffect(transform, skillsVFX[7], false);
        EP.transform.rotation = transform.rotation;
        EP.transform.SetParent(boardTransform);
        Destroy(EP, 2);
    }

    public void HojaVendavalAHEffect()
    {
        if (skillsVFX == null || skillsVFX.Length <= 8) return;

        GameObject EP = InstantiateEffect(transform, skillsVFX[8], false);
        EP.transform.rotation = transform.rotation;
        EP.transform.SetParent(boardTransform);
        Destroy(EP, 2);
    }

    public void CorrientesPropectorasEffect()
    {
        if (skillsVFX == null || skillsVFX.Length <= 0) return;

        // The new shield is spawned before the old one is destroyed, and this shield is not
        // parented to the board.
        GameObject EP = InstantiateEffect(transform, skillsVFX[0], true);
        EP.transform.rotation = transform.rotation;
        if (currentWindShield != null)
        {
            Destroy(currentWindShield.gameObject);
        }
        currentWindShield = EP.GetComponent<CorrientesProtectorasEffect>();
    }

    public void HitWindShield()
    {
        if (currentWindShield == null) return;
        currentWindShield.GetHit();
    }

    public void DestroyWindShield()
    {
        if (currentWindShield == null) return;
        currentWindShield.Dissapear();
        // Clearing the reference makes any later HitWindShield or DestroyWindShield call do
        // nothing.
        currentWindShield = null;
    }

    public void VoidStabEffect(int numHits)
    {
        if (skillsVFX == null || skillsVFX.Length <= 9) return;

        GameObject EP = InstantiateEffect(transform, skillsVFX[9], false);
        EP.transform.rotation = transform.rotation;
        // The void stab is moved 2.56 units forward, and numHits is passed on to the effect's
        // numGolpes.
        EP.transform.position = EP.transform.position + transform.forward * 2.56f;
        EP.GetComponent<ChoqueDeVacio>().numGolpes = numHits;
        EP.transform.SetParent(boardTransform);
    }

    public void EspinasPetreasEffect()
    {
        if (skillsVFX == null || skillsVFX.Length <= 10) return;

        GameObject EP = InstantiateEffect(transform, skillsVFX[10], false);
        EP.transform.rotation = transform.rotation;
        EP.transform.SetParent(boardTransform);
        // A new spikes cast replaces the previous one; CreateEspinas adds a spike to whichever
        // instance is current.
        if (currentEspinas != null)
        {
            Destroy(currentEspinas.gameObject);
        }
        currentEspinas = EP.GetComponent<StalosEP>();
    }

    public void EstelaQuebradizaEffect()
    {
        if (skillsVFX == null || skillsVFX.Length <= 11) return;
        GameObject EP = InstantiateEffect(transform, skillsVFX[11], false);
        EP.transform.rotation = transform.rotation;
        EP.transform.SetParent(boardTransform);

    }

    public void CreateEspinas()
    {
        if (currentEspinas == null) return;
        currentEspinas.CreateEspina();
    }

    public void EyeOfTheHurricaneEffect()
    {
        if (skillsVFX == null || skillsVFX.Length <= 12) return;
        GameObject EP = InstantiateEffect(transform, skillsVFX[12], false);
        EP.transform.SetParent(boardTransform); 
    }

    /// <summary>
    /// Spawns the orb at this transform, wires board and actor into StalosSkill_StaticOrb, and
    /// stores the orb on the actor. "P" casts the actor to StalosController and "E" to
    /// StalosEnemyController, and the cast throws if the actor is another type. Other typeCharacter
    /// values store nothing. The orb is returned either way.
    /// </summary>
    public GameObject OrbeEstaticoEffect(BoardController board, CharacterController actor)
    {
        GameObject orb = InstantiateEffect(transform, skillsVFX[1], false, new Vector3(0, 0, 0.5f));
        orb.transform.rotation = transform.rotation;
        orb.transform.SetParent(boardTransform);
        orb.GetComponent<OrbeEstatico>().SetStalosPos(transform.position);

        StalosSkill_StaticOrb st = orb.GetComponent<StalosSkill_StaticOrb>();
        st.board = board;
        st.actor = actor;
        if (actor.typeCharacter == "P")
        {
            ((StalosController)actor).staticOrbInstance = orb;
        }
        else if (actor.typeCharacter == "E")
        {
            ((StalosEnemyController)actor).staticOrbInstance = orb;
        }

        return orb;
    }
}
