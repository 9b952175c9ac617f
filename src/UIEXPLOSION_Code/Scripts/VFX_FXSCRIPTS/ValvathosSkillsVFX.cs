/*
 * Spawns the visual effects of a character's skills. Each public method takes an index into a
 * prefab array or uses a fixed slot of skillsVFX, instantiates the effect through the inherited
 * InstantiateEffect at the hand spawn points or at this transform, and usually schedules its
 * destruction after a few seconds. Some effects are reparented to the board transform read in
 * Start, so they stay with the board instead of the character. Lasers are tracked in activeLasers:
 * each laser call registers its ValvathosLaserPS instances and starts a single CheckLasersLoop,
 * which waits until the character's animator leaves the loop state and then ends them all. Start
 * must run before any method that uses boardTransform or activeLasers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ValvathosSkillsVFX : SkillsVFX
{
    /// <summary>
    /// The charging effects are indexed by the type argument; one copy spawns at each forward hand.
    /// </summary>
    [Header("Normal Shots")]
    [Space(5)]
    public GameObject[] normalShotsChargingEffect;
    public GameObject[] normalShotsProjectile;

    [Space(5)]
    [Header("Charged Shots")]
    [Space(5)]
    public GameObject[] chargedShotsChargingEffect;
    public GameObject[] chargedShotsProjectile;

    [Space(5)]
    [Header("Laser")]
    [Space(5)]
    public Transform[] forwardHandsSpawn;
    public Transform[] backwardsHandsSpawn;
    /// <summary>
    /// Indexed by type; each prefab needs a ValvathosLaserPS component, since the laser methods use
    /// the GetComponent result directly.
    /// </summary>
    public GameObject[] lasers;

    [Space(5)]
    [Header("Elemental Floor Spawn Positions")]
    [Space(5)]
    public Transform[] handsTr;
    /// <summary>
    /// Slots 0, 1 and 2 are used by the fire, ice and lightning floor effects.
    /// </summary>
    public GameObject[] elementalFloorEffects;

    /// <summary>
    /// Fixed slots: 0 is used by ChargingSelfDestructParticle, 1 by SelfDestructionExplosion, 2 by
    /// ReparacionEffect and 3 by CuchillaDoble.
    /// </summary>
    [Space(5)]
    public GameObject[] skillsVFX;


    /// <summary>
    /// Lasers that are running and still need EndEffect; emptied by EndLasers.
    /// </summary>
    List<ValvathosLaserPS> activeLasers;
    Transform boardTransform;

    /// <summary>
    /// Set while CheckLasersLoop runs, so further laser calls add to the list without starting
    /// another loop.
    /// </summary>
    bool checkingLasers;

    void Start()
    {
        // Reads the board transform once from the CharacterController component on the same
        // object.
        boardTransform = gameObject.GetComponent<CharacterController>().board.transform;
        activeLasers = new List<ValvathosLaserPS>();
    }

    void Update()
    {

    }

    public void ChargingNormalShoot(int type)
    {
    }

    // With rotation
    public void ChargingNormalShootFinal(int type)
    {
        if (forwardHandsSpawn == null || forwardHandsSpawn.Length <= 0)
            return;

        // Only type values below the array length proceed.
        if (type >= normalShotsChargingEffect.Length)
            return;

        for (int i = 0; i < forwardHandsSpawn.Length; i++)
        {
            GameObject eff = InstantiateEffect(forwardHandsSpawn[i], normalShotsChargingEffect[type], true, Vector3.zero);

            // The effect lives for 3 seconds.
            Destroy(eff, 3.0f);
        }
    }

    public void ChargingHyperShoot(int type)
    {
    }

    // With rotation
    public void ChargingHyperShootFinal(int type)
    {
        if (type >= chargedShotsChargingEffect.Length)
            return;

        GameObject eff = InstantiateEffect(transform, chargedShotsChargingEffect[type], false, Vector3.zero);

        eff.transform.rotation = transform.rotation;
        // The effect spawns with the character's rotation and then follows the board rather than
        // the character, for 3 seconds.
        eff.transform.SetParent(boardTransform);

        Destroy(eff, 3.0f);
    }

    // Toward laser needs duration. Duration could be defined setting the lasers active/inactive in the animation.
    public void ForwardLaser(int type)
    {
        if (forwardHandsSpawn == null || forwardHandsSpawn.Length <= 0)
            return;

        if (type >= lasers.Length)
            return;

        for (int i = 0; i < forwardHandsSpawn.Length; i++)
        {
            GameObject eff = InstantiateEffect(forwardHandsSpawn[i], lasers[type], true, Vector3.zero);
            eff.transform.rotation = transform.rotation;

            ValvathosLaserPS psScript = eff.GetComponent<ValvathosLaserPS>();
            psScript.valvathosTR = transform;
            // A spin of 0 makes ValvathosLaserPS keep the laser matching the character's rotation
            // every frame.
            psScript.rotAmnt = 0;
            activeLasers.Add(psScript);
        }

        // Only the first laser call starts the check loop; later calls just add to activeLasers.
        if (!checkingLasers)
        {
            StartCoroutine(CheckLasersLoop());
        }
    }

    public void BothLasers(int type)
    {
        // Both calls register in the same list, and the second sees checkingLasers already set, so
        // a single loop ends all of the lasers.
        ForwardLaser(type);
        BackWardsLaser(type);
    }

    // Backwards laser needs duration. Duration could be defined setting the lasers active/inactive in the animation.
    public void BackWardsLaser(int type)
    {
        if (backwardsHandsSpawn == null || backwardsHandsSpawn.Length <= 0)
            return;

        if (type >= lasers.Length)
            return;

        for (int i = 0; i < backwardsHandsSpawn.Length; i++)
        {
            GameObject eff = InstantiateEffect(backwardsHandsSpawn[i], lasers[type], true, Vector3.zero);
            eff.transform.rotation = transform.rotation;
            // Backward lasers are turned 180 degrees about their up axis, and rotAmnt 180 keeps
            // them facing away while ValvathosLaserPS realigns them each frame.
            eff.transform.Rotate(eff.transform.up, 180);

            ValvathosLaserPS psScript = eff.GetComponent<ValvathosLaserPS>();
            psScript.valvathosTR = transform;
            psScript.rotAmnt = 180;
            activeLasers.Add(psScript);
        }

        if (!checkingLasers)
        {
            StartCoroutine(CheckLasersLoop());
        }
    }

    IEnumerator CheckLasersLoop()
    {
        checkingLasers = true;
        // The half-second wait comes before the first check, so if the animator is not in the loop
        // state by then, the lasers end at once.
        yield return new WaitForSeconds(0.5f);
        Animator valvathosAnim = gameObject.GetComponent<CharacterController>().animador;
        // Polls layer 0 every frame and leaves the loop as soon as its current state is no longer
        // the named loop state.
        while(valvathosAnim.GetCurrentAnimatorStateInfo(0).IsName("Valvathos_DoubleRail_Loop"))
        {
            yield return null;
        }
        EndLasers();
        checkingLasers = false;
    }

    public void EndLasers()
    {
        if (activeLasers == null || activeLasers.Count <= 0)
            return;

        for (int i = 0; i < activeLasers.Count; i++)
        {
            activeLasers[i].EndEffect();
        }
        // The ended lasers destroy themselves a second later, so the list is replaced rather than
        // kept.
        activeLasers = new List<ValvathosLaserPS>();
    }

    // Effect goes away after a duration.
    public void ChargingSelfDestructParticle()
    {
        if (forwardHandsSpawn == null || forwardHandsSpawn.Length <= 0)
            return;

        for (int i = 0; i < forwardHandsSpawn.Length; i++)
        {
            GameObject eff = InstantiateEffect(forwardHandsSpawn[i], skillsVFX[0], true, Vector3.zero);

            Destroy(eff, 3.0f);
        }
    }

    // This particles is an enable/disable. In this case it is used as a particle with duration (with no loop).
    public void SelfDestructionExplosion()
    {
        // Spawned at the character without the rotation option, attached to the board and
        // destroyed after 5 seconds.
        GameObject eff = InstantiateEffect(transform, skillsVFX[1], false, Vector3.zero);
        eff.transform.SetParent(boardTransform);

        Destroy(eff, 5.0f);
    }

    // Effect remains in the air for a duration on the same spot.
    public void ElementalFloorEffect(int effectIndex)
    {
        // Indices 0 to 2 pick fire, ice and lightning; any other value does nothing.
        switch (effectIndex)
        {
            case 0:
                ElementalFloorFireEffect();
                break;
            case 1:
                ElementalFloorIceEffect();
                break;
            case 2:
                ElementalFloorLightningEffect();
                break;

            default:
                break;
        }
    }
    public void ElementalFloorFireEffect()
    {
        if (handsTr == null || handsTr.Length <= 0 || elementalFloorEffects.Length <= 0)
            return;

        for (int i = 0; i < handsTr.Length; i++)
        {
            GameObject eff = InstantiateEffect(handsTr[i], elementalFloorEffects[0], true, Vector3.zero);
            // Each effect copies its hand's rotation and lasts 3 seconds.
            eff.transform.rotation = handsTr[i].rotation;
            Destroy(eff, 3.0f);
        }
    }

    public void ElementalFloorIceEffect()
    {
        if (handsTr == null || handsTr.Length <= 0 || elementalFloorEffects.Length <= 0)
            return;

        for (int i = 0; i < handsTr.Length; i++)
        {
            GameObject eff = InstantiateEffect(handsTr[i], elementalFloorEffects[1], true, Vector3.zero);
            eff.transform.rotation = handsTr[i].rotation;
            Destroy(eff, 3.0f);
        }
    }
    public void ElementalFloorLightningEffect()
    {
        if (handsTr == null || handsTr.Length <= 0 || elementalFloorEffects.Length <= 0)
            return;

        for (int i = 0; i < handsTr.Length; i++)
        {
            GameObject eff = InstantiateEffect(handsTr[i], elementalFloorEffects[2], true, Vector3.zero);
            eff.transform.rotation = handsTr[i].rotation;
            Destroy(eff, 3.0f);
        }
    }

    // Effect stays on a spot for duration
    public void ReparacionEffect()
    {
        // Spawned at the character with its rotation and destroyed after 3 seconds, without being
        // attached to the board.
        GameObject eff = InstantiateEffect(transform, skillsVFX[2], true, Vector3.zero);
        eff.transform.rotation = transform.rotation;
        Destroy(eff, 3.0f);
    }

    // Effect goes away after a duration.
    public void CuchillaDoble()
    {
        // Takes the character's rotation, then follows the board for 2 seconds before being
        // destroyed.
        GameObject eff = InstantiateEffect(transform, skillsVFX[3], false, Vector3.zero);
        eff.transform.rotation = transform.rotation;
        eff.transform.SetParent(boardTransform);

        Destroy(eff, 2.0f);
    }
}
