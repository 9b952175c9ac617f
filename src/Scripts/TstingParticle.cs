/*
 * Triggers character effects from the Inspector. Each public bool acts as a one-shot button:
 * Update checks it, fires the matching call on the referenced skills component, then clears it so
 * the effect runs once. The generic section spawns go near tr. The Galina, Stalos, Berani, Lorunc
 * and Ardalia sections call their own skills components. Delayed steps are scheduled with Invoke
 * by method name, so those method names must stay as they are.
 */
using UnityEngine;

public class TstingParticle : MonoBehaviour
{
    [Header("Normal Particles")]
    public GameObject go;
    public Transform tr;
    /// <summary>
    /// Offset in board tiles of 2.56 units: x maps to world X and y to world Z. For example (1,2)
    /// gives (2.56, 0, 5.12).
    /// </summary>
    public Vector2 numCasillasOffset; 
    public float destroyTime;
    public bool act;
    /// <summary>
    /// When set, the spawned object copies tr's rotation; otherwise it uses no rotation.
    /// </summary>
    public bool parentRotation;

    [Header("Galina Skills")]
    public GalinaSkillsVFX galSkillVFX;
    public Transform galinaTarget;
    /// <summary>
    /// Passed only for TronoDelDescanso and TronoCondenado. Every other Galina skill gets 0.
    /// </summary>
    public float effectDuration;
    public bool Cauterizacion;
    public bool Fortuna;
    public bool SemillaDeLaTranquilidad;
    public bool TronoDelDescanso;
    public bool Cronopia;
    public bool Infortunio;
    public bool Distorsion;
    public bool TronoCondenado;
    public bool Memorizacion;
    public bool IntercambioEquivalente;
    public bool RecreacionCompleta;

    [Header("Stalos Skills")]
    public StalosSkillsVFX stalSkillVFX;
    public Transform stalosTarget;
    public bool CorrientesProtectoras;

    [Header("Berani Skills")]
    public BeraniSkillsVFX beraniSkillVFX;
    public Transform beraniTarget;
    public bool EmbestidaVeloz;
    public bool DobleAguijon;

    [Header("Auras")]
    public Color AuraColor;
    public bool InstantiateAura;

    [Header("Lorunc Skills")]
    public LoruncSkillsVFX loruncSkillsVFX;
    public Transform[] multiplicacionShadowTargets;
    public Transform counterAttackTarget;
    public bool Multiplicacion;
    public float delayToShadows;
    public float dissapearDelay;
    public bool CounterAttack;

    [Header("Ardalia")]
    [Space(5)]
    public Animator ardaliaAnim;
    public ArdaliaSkillsVFX ardaliaSkills;
    public GameObject arrowRain;
    public GameObject normalArrow;
    public GameObject strongArrow;
    public Transform arrowTarget;
    public Transform arrowSpawn;
    public bool arrorRain;
    public bool createNormalArrow;
    public bool createStrongArrow;

    [Header("Ardalia Arias")]
    public Transform ariasTarget;
    public bool aria_sincronia;
    public bool aria_dolor;
    public bool aria_nana;
    public bool aria_pacificacion;
    public bool aria_seduccion;
    public bool aria_angustia;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // act spawns one copy of go and is cleared in the same frame, so holding it set spawns
        // nothing more.
        if (act)
        {
            Quaternion rotQuat = Quaternion.identity;
            if (parentRotation)
            {
                rotQuat = tr.rotation;
            }

            // The local variable go hides the field, so this.go is needed to reach the prefab.
            GameObject go = Instantiate(this.go, tr.position + new Vector3(numCasillasOffset.x, 0, numCasillasOffset.y) * 2.56f, rotQuat);
            Destroy(go, destroyTime);
            act = false;
        }

        // All sections are checked every frame in this order. Flags set in the same frame all fire
        // in that frame.
        GalinaSkills();
        StalosSkills();
        BeraniSkills();
        LoruncSkills();
        ArdaliaSkills();
    }

    void GalinaSkills()
    {
        // The flags are checked with separate ifs rather than else-if, so several Galina effects
        // can start in one frame.
        if (Cauterizacion)
        {
            galSkillVFX.CastSkillEffect(GalinaSkillsVFX.GalinaSkill.Cauterizacion, galinaTarget, 0);
            Cauterizacion = false;
        }

        if (Fortuna)
        {
            galSkillVFX.CastSkillEffect(GalinaSkillsVFX.GalinaSkill.Fortuna, galinaTarget, 0);
            Fortuna = false;
        }
        if(SemillaDeLaTranquilidad)
        {
            galSkillVFX.CastSkillEffect(GalinaSkillsVFX.GalinaSkill.SemillaDeLaTranquilidad, galinaTarget, 0);
            SemillaDeLaTranquilidad = false;
        }
        if(TronoDelDescanso)
        {
            galSkillVFX.CastSkillEffect(GalinaSkillsVFX.GalinaSkill.TronoDelDescanso, galinaTarget, effectDuration);
            TronoDelDescanso = false;
        }
        if(Cronopia)
        {
            galSkillVFX.CastSkillEffect(GalinaSkillsVFX.GalinaSkill.Cronopia, galinaTarget, 0);
            Cronopia = false;
        }
        if(Infortunio)
        {
            galSkillVFX.CastSkillEffect(GalinaSkillsVFX.GalinaSkill.Infortunio, galinaTarget, 0);
            Infortunio = false;
        }
        if(Distorsion)
        {
            galSkillVFX.CastSkillEffect(GalinaSkillsVFX.GalinaSkill.Distorsion, galinaTarget, 0);
            Distorsion = false;
        }
        if(TronoCondenado)
        {
            galSkillVFX.CastSkillEffect(GalinaSkillsVFX.GalinaSkill.TronoCondenado, galinaTarget, effectDuration);
            TronoCondenado = false;
        }
        if(Memorizacion)
        {
            galSkillVFX.CastSkillEffect(GalinaSkillsVFX.GalinaSkill.Memorizacion, galinaTarget, 0);
            Memorizacion = false;
        }
        if (IntercambioEquivalente)
        {
            galSkillVFX.CastSkillEffect(GalinaSkillsVFX.GalinaSkill.IntercambioEquivalente, galinaTarget, 0);
            IntercambioEquivalente = false;
        }
        if(RecreacionCompleta)
        {
            // Before casting, this fires the CompleteRecreationTest trigger on the Animator beside
            // galSkillVFX, so that object needs an Animator.
            galSkillVFX.gameObject.GetComponent<Animator>().SetTrigger("CompleteRecreationTest");
            galSkillVFX.CastSkillEffect(GalinaSkillsVFX.GalinaSkill.RecreacionCompleta, galinaTarget, 0);
            RecreacionCompleta = false;
        }
    }

    void StalosSkills()
    {
        if(CorrientesProtectoras)
        {
            // The Stalos call takes no duration argument, unlike the Galina one.
            stalSkillVFX.CastSkillEffect(StalosSkillsVFX.StalosSkills.Corrientes, stalosTarget);
            CorrientesProtectoras = false;
        }
    }

    void BeraniSkills()
    {
        if (EmbestidaVeloz)
        {
            beraniSkillVFX.CastSkillEffect(BeraniSkillsVFX.BeraniSkills.EmbestidaVeloz, beraniTarget);
            EmbestidaVeloz = false;
        }

        if(DobleAguijon)
        {
            // The enum member is spelled DobleAguijón, with an accent, unlike the flag.
            beraniSkillVFX.CastSkillEffect(BeraniSkillsVFX.BeraniSkills.DobleAguijón, beraniTarget);
            DobleAguijon = false;
        }

        if(InstantiateAura)
        {
            // The aura is created through the Berani component with AuraColor, even though its
            // fields sit under the Auras header.
            beraniSkillVFX.CreateAura(AuraColor);
            InstantiateAura = false;
        }
    }

    void LoruncSkills()
    {
        if (Multiplicacion)
        {
            // Opens the portal and sets the Animator float Skill to 4 on Lorunc's object.
            // DissapearLorunc and MultiplyLorunc then run after dissapearDelay and delayToShadows
            // seconds. Their order depends on those two values, not on the order of the Invoke
            // calls.
            loruncSkillsVFX.SummonPortal();
            loruncSkillsVFX.gameObject.GetComponent<Animator>().SetFloat("Skill", 4);

            Invoke("DissapearLorunc", dissapearDelay);
            Invoke("MultiplyLorunc", delayToShadows);

            Multiplicacion = false;
        }

        if(CounterAttack)
        {
            // The counter-attack goes straight to counterAttackTarget, with no delay.
            loruncSkillsVFX.CounterAttack(counterAttackTarget);
            CounterAttack = false;
        }
    }

    void DissapearLorunc()
    {
        loruncSkillsVFX.LoruncDissapears();
    }

    void MultiplyLorunc()
    {
        // Positions are read when this runs after delayToShadows, not when Multiplicacion was set.
        // An empty target array gives an empty result.
        Vector3[] targets = new Vector3[multiplicacionShadowTargets.Length];

        for (int i = 0; i < multiplicacionShadowTargets.Length; i++)
        {
            targets[i] = multiplicacionShadowTargets[i].position;
        }

    }

    void ArdaliaSkills()
    {
        if (arrorRain)
        {
            // The arrow rain appears at arrowTarget's position with no rotation and is removed
            // after 1.5 s.
            GameObject arro = Instantiate(arrowRain, arrowTarget.position, Quaternion.identity);
            Destroy(arro, 1.5f);

            arrorRain = false;
        }

        if(createNormalArrow)
        {
            // Both arrow types spawn at arrowSpawn facing the same way as the ardaliaSkills
            // transform, and each is removed after 3 s.
            GameObject norA = Instantiate(normalArrow, arrowSpawn.position, ardaliaSkills.transform.rotation);
            Destroy(norA, 3f);
            createNormalArrow = false;
        }

        if(createStrongArrow)
        {
            GameObject strongA = Instantiate(strongArrow, arrowSpawn.position, ardaliaSkills.transform.rotation);
            Destroy(strongA, 3f);
            createStrongArrow = false;
        }

        if (aria_sincronia)
        {
            // The arias map to SincronySkill indices 0 to 5 in declaration order. Only sincronia
            // passes a null target; the rest pass ariasTarget. Each aria sets Skill to 1 and
            // SynchSuccess to true, then schedules ResetArdaliaAnim 2 s later. Two arias in the
            // same frame schedule two resets.
            ardaliaSkills.SincronySkill(0, null);
            ardaliaAnim.SetInteger("Skill", 1);
            ardaliaAnim.SetBool("SynchSuccess", true);
            Invoke("ResetArdaliaAnim", 2f);
            aria_sincronia = false;
        }

        if (aria_dolor)
        {
            ardaliaSkills.SincronySkill(1, ariasTarget);
            ardaliaAnim.SetInteger("Skill", 1);
            ardaliaAnim.SetBool("SynchSuccess", true);
            Invoke("ResetArdaliaAnim", 2f);
            aria_dolor = false;
        }

        if (aria_nana)
        {
            ardaliaSkills.SincronySkill(2, ariasTarget);
            ardaliaAnim.SetInteger("Skill", 1);
            ardaliaAnim.SetBool("SynchSuccess", true);
            Invoke("ResetArdaliaAnim", 2f);
            aria_nana = false;
        }

        if (aria_pacificacion)
        {
            ardaliaSkills.SincronySkill(3, ariasTarget);
            ardaliaAnim.SetInteger("Skill", 1);
            ardaliaAnim.SetBool("SynchSuccess", true);
            Invoke("ResetArdaliaAnim", 2f);
            aria_pacificacion = false;
        }

        if (aria_seduccion)
        {
            ardaliaSkills.SincronySkill(4, ariasTarget);
            ardaliaAnim.SetInteger("Skill", 1);
            ardaliaAnim.SetBool("SynchSuccess", true);
            Invoke("ResetArdaliaAnim", 2f);
            aria_seduccion = false;
        }

        if (aria_angustia)
        {
            ardaliaSkills.SincronySkill(5, ariasTarget);
            ardaliaAnim.SetInteger("Skill", 1);
            ardaliaAnim.SetBool("SynchSuccess", true);
            Invoke("ResetArdaliaAnim", 2f);
            aria_angustia = false;
        }

    }

    /// <summary>
    /// Puts Skill back to -1. SynchSuccess keeps whatever value the aria set.
    /// </summary>
    void ResetArdaliaAnim()
    {
        ardaliaAnim.SetInteger("Skill", -1);
    }

}
