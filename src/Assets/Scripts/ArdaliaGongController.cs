using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// A board occupant that players hit to break off Ardalia's songs. After a hit it stays unusable
/// for usabilityCD seconds.
/// </summary>
public class ArdaliaGongController : CharacterController
{
    /// <summary>
    /// Cooldown base que empieza a contar cuando la maquina es usada para cancelar la skill de Ardalia.
    /// </summary>
    public float usabilityCD;
    /// <summary>
    /// Cooldown actual que se esta contando cuando la maquina se activa.
    /// </summary>
    public float useCD;
    /// <summary>
    /// Referencia a la instancia actual de Ardalia que se esta enfrentando contra las skuld.
    /// </summary>
    public ArdaliaController ardalia;

    public int positionX;
    public int positionY;

    /// <summary>
    /// Indica si la maquina esta activa o inactiva.
    /// </summary>
    public bool activated;
    /// <summary>
    /// Cooldown actual antes de poder ser usada la maquina por primera vez.
    /// Para el gong, este cooldown representa el tiempo de interaccion inicial de 
    /// la maquina para llegar a un estado de activacion para poder cancelar ataques de 
    /// Ardalia.
    /// </summary>
    public float activationCD;

    protected Coroutine useCDCoroutine;

    [Header("VFX")]
    public SkinnedMeshRenderer gongMR;
    private Material gongMat;
    public ParticleSystem deactivatedPS;
    public ParticleSystem activatedPS;
    public ParticleSystem cdRestoredEffect;
    public GameObject disabledMessage;

    // Use this for initialization
    private void Start()
    {
        // Reading .material gives this renderer its own material instance, so the cooldown fade
        // doesn't touch other gongs. _Appearance 1 is the ready look.
        gongMat = gongMR.material;
        gongMat.SetFloat("_Appearance", 1f);
    }

    // Update is called once per frame
    private void Update()
    {

    }

    /// <summary>
    /// Activa la maquina.
    /// </summary>
    public void UseMachine(CharacterController attacker)
    {
        if (animador != null)
        {
            animador.SetTrigger("Activation");
        }

        // activated is true while the cooldown runs. A hit then only shows the disabled message
        // instead of cancelling the song.
        if (!activated)
        {
            if (ardalia != null)
            {
                ardalia.CancelSync(attacker);
            }

            activatedPS.Play();
        }
        else
        {
            if (disabledMessage != null)
            {
                // The message spawns at a random offset near the gong and is destroyed after 3 s.
                GameObject dm = Instantiate(disabledMessage, gameObject.transform.position + 
                    new Vector3(UnityEngine.Random.Range(-0.35f, 0.75f),
                    UnityEngine.Random.Range(1f, 1.75f), -1f), Quaternion.identity);
                Destroy(dm, 3f);
            }

            deactivatedPS.Play();
        }
    }

    /// <summary>
    /// Refresca el CD de la maquina si es que es usada.
    /// </summary>
    public void RefreshCD()
    {
        // Ardalia calls this on both gongs from CancelSync. It restarts useCD at the full
        // usabilityCD.
        activated = true;
        useCD = usabilityCD;

        useCDCoroutine = StartCoroutine(UseCDCounter());
    }

    private IEnumerator UseCDCounter()
    {
        while (useCD > 0)
        {
            useCD -= Time.deltaTime;
            // _Appearance climbs from 0 back to 1 as the cooldown runs out. Example: usabilityCD
            // 10 with 7.5 left gives 0.25.
            gongMat.SetFloat("_Appearance", 1f - (useCD / usabilityCD));
            yield return null;
        }

        activated = false;
        useCDCoroutine = null;
        cdRestoredEffect.Play();
    }

    /// <summary>
    /// Damage is ignored. Only hits from characters not controlled by AI use the gong.
    /// </summary>
    public override void modifyHealth(float damageTemp, CharacterController attacker, bool interrupts, GameObject hitTypePrefab)
    {
        if (!attacker.controlledByAI)
        {
            UseMachine(attacker);
        }
    }

    private void OnDestroy()
    {
        Destroy(gameObject);
    }
}
