using UnityEngine;

public class GalinaWorldSkills : MonoBehaviour
{
    //Galina prefab for GaliboorLauncher
    public GameObject GalinaGO;

    GameObject _Galina;//The instance of GalinaGO

    PCDungeonMovement movement;

    public float galiBoorTime;

    public float _galiBoorTime;

    public Color galinaColor, galiBoorColor;

    public Material galiboorMat, galinaMat;
    public Material sickleboorMat, sickleMat;
    public Material scrollboorMat, scrollMat;

    public GameObject endSpark;

    public GameObject eyeFlares;//ps that change its color if you detect something near , dir & (MEMO MODE) have diferent colors

    public Transform eyeFlaresEmitter;//the "emitter" transform attached to the player in the right eye

    GameObject eyeFlaresInstance;//is the instance oif the eye flares that spawn and attached as a child of the dummy ("emitter" transform)

    GameObject endSparkInstance;//is the instance of the endSpark ps to auto destroy ops

    public float postBoorColldown;

    public GameObject sickleModel; // To use sickle in the BASIC ATTAC

    public WorldNode memorizedNode;
    public GameObject particleGO;
    public GameObject sparkGO;
    GameObject particleInstance;

    public AudioSource footRunStepsAS;
    public AudioSource footWalkStepAS;

    public AudioSource saltaSFX;

    public GameObject weapon;

    private void Update()
    {
        // Runs every frame so the weapon follows animator state changes without events.
        CheckCombatPose();
    }

    public void CheckCombatPose()
    {
        Animator anim = GetComponent<Animator>();

        // The weapon shows only in these base-layer states. Unlike Berani, there is no next-state
        // check, so it appears only once the transition has finished.
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("CombatStance") || anim.GetCurrentAnimatorStateInfo(0).IsName("DialogueAttack") || anim.GetCurrentAnimatorStateInfo(0).IsName("Synchrony"))
        {
            weapon.SetActive(true);
        }
        else
        {
            weapon.SetActive(false);
        }
    }



    /// <summary>
    /// Stores a node for a later ExecuteNodeMemoring and marks it with a particle. The node is
    /// expected to have a first child holding a "P0" transform.
    /// </summary>
    public void MemorizeNode(WorldNode node)
    {
        memorizedNode = node;
        var temNode = node;

        Transform targetTransform = temNode.transform.GetChild(0).Find("P0");

        particleInstance = Instantiate(particleGO, targetTransform.position, Quaternion.identity);
        particleInstance.transform.SetParent(node.transform);
        // Set after parenting, so the marker takes P0's local x and z and sits at a fixed local
        // height of 1 under the node.
        particleInstance.transform.localPosition = new Vector3(targetTransform.localPosition.x, 1f, targetTransform.localPosition.z);

        syncOn();

        // The sync loop started here is stopped by ExecuteNodeMemoring.
        syncLoop(true);
    }

    /// <summary>
    /// Requires a prior MemorizeNode, because memorizedNode is read here and cleared at the end.
    /// The party is teleported before Movement's current node is updated.
    /// </summary>
    public void ExecuteNodeMemoring()
    {
        syncOff();

        syncLoop(false);

        PCController pcController = GameObject.Find("PlayingCharacterISO").GetComponent<PCController>();
        Movement movement = pcController.gameObject.GetComponent<Movement>();

        pcController.TeletransportCharactersAtNode(memorizedNode);
        movement.SetCurrentNode(memorizedNode);

        Transform targetTransform = memorizedNode.transform.GetChild(0).Find("P0");
        // The spark appears 0.7 units above P0 and is destroyed after 3 seconds.
        GameObject spark = Instantiate(sparkGO, targetTransform.position + (Vector3.up * 0.7f) , Quaternion.identity);
        Destroy(spark, 3f);

        memorizedNode = null;
        // Removes the marker placed by MemorizeNode.
        Destroy(particleInstance);
    }

    /// <summary>
    /// Spawns a copy of GalinaGO at this position. The parent holding PCDungeonMovement stays
    /// behind as the dummy, given the boor material and the "GaliboorDummie" tag until BoorSkillEnd
    /// restores them. The copy's follower and launcher components get references back to the dummy
    /// and this skill.
    /// </summary>
    public void BoorSkillStart()
    {
        syncOn();

        syncLoop(true);

        _Galina = Instantiate(GalinaGO, transform.position, Quaternion.identity);

        movement = transform.parent.GetComponent<PCDungeonMovement>();

        //Set our our script to galinaBoor (its references to movement, originalGalina and its Transform)
        _Galina.transform.Find("GaliBoorDummie").Find("DesdoblarPS").GetComponent<FollowGaliboor>().galiboor = movement.transform;

        _Galina.transform.Find("GaliBoorDummie").Find("DesdoblarPS").GetComponent<FollowGaliboor>().skill = this;

        _Galina.GetComponent<GaliboorBattleLauncher>().skill = this;

        movement.transform.Find("GALINA_MODEL_NOANIM").Find("Modelo_Galina").GetComponent<Renderer>().material = galiboorMat;
        movement.transform.Find("GALINA_MODEL_NOANIM").Find("Model_Galina_Pergamino").GetComponent<Renderer>().material = galiboorMat;
        movement.transform.Find("GALINA_MODEL_NOANIM").Find("Modelo_Galina_Hoz").GetComponent<Renderer>().material = galiboorMat;

        //Get ParticleSyste of the DummyTransform Hierarchy
        var ps = movement.transform.Find("GALINA_MODEL_NOANIM").GetComponentInChildren<ParticleSystem>();
        ps.Play();

        eyeFlaresInstance = Instantiate(eyeFlares, eyeFlaresEmitter.position, Quaternion.identity);
        eyeFlaresInstance.transform.parent = eyeFlaresEmitter;

        // Restarts the working countdown from the configured duration.
        _galiBoorTime = galiBoorTime;

        movement.tag = "GaliboorDummie";
    }

    public void BoorSkillEnd()
    {
        //We need the reference of movement, the dummy, has to be set before disable the ghosty component
        movement = transform.parent.GetComponent<PCDungeonMovement>();

        // Does nothing once the spawned copy has been destroyed, so a repeated end call has no
        // effect.
        if (_Galina)
        {
            //Detailings
            syncLoop(false);

            syncOff();

            endSparkInstance = Instantiate(endSpark, movement.transform.position, Quaternion.identity);
            // Parented to the copy, so destroying the copy below also removes the spark. Its shape
            // emits from Galina's skinned mesh.
            endSparkInstance.transform.parent = _Galina.transform;
            var endSparkShape = endSparkInstance.transform.Find("SparksAura").GetComponent<ParticleSystem>().shape;
            endSparkShape.skinnedMeshRenderer = movement.transform.Find("GALINA_MODEL_NOANIM").Find("Modelo_Galina").GetComponent<SkinnedMeshRenderer>();

            //detach ladderMovement
            if (movement.isClimbing == true)
            {
                // Climbing is stopped before the teleport, so gravity is restored and the ladder
                // reference is cleared.
                movement.StopClimbing();
                movement.ladder = null;
            }

            //teletransport to where the G.B.D. is, this also may solved the problem of the ladders we got bug where overlapping
            movement.transform.position = _Galina.transform.position;

            //NecessaryChanges
            movement.transform.Find("GALINA_MODEL_NOANIM").Find("Modelo_Galina").GetComponent<Renderer>().material = galinaMat;
            movement.transform.Find("GALINA_MODEL_NOANIM").Find("Model_Galina_Pergamino").GetComponent<Renderer>().material = scrollMat;
            movement.transform.Find("GALINA_MODEL_NOANIM").Find("Modelo_Galina_Hoz").GetComponent<Renderer>().material = sickleMat;

            //VisualEffects
            //Get ParticleSyste of the DummyTransform Hierarchy
            var ps = movement.transform.Find("GALINA_MODEL_NOANIM").GetComponentInChildren<ParticleSystem>();
            ps.Stop();

            movement.gameObject.tag = "Player";

            // This cooldown is counted down in PCDungeonMovement.MoveCooldowns.
            movement.galiboorCooldown = postBoorColldown;

            // Zeroing xVel drops the animator out of walk or run after the teleport.
            movement.anim.SetFloat("xVel", 0f );

            if (eyeFlaresInstance)
            {
                Destroy(eyeFlaresInstance);
            }
            Destroy(_Galina);
        }
    }
    public void GalinaHitAgain()
    {
    }

    public void ExecuteBasicAttack()
    {
    }

    public void jumpfalldown()
    {
    }

    public void stairsfx()
    {
    }

    public void syncOn()
    {
        AudioController.current.audioPS(AudioController.current.skillsAudio[1], true);
    }

    public void syncOff()
    {
        AudioController.current.audioPS(AudioController.current.skillsAudio[2], true);
    }

    /// <summary>
    /// The flag goes straight to audioPS: true while a skill is active, false when it ends.
    /// </summary>
    public void syncLoop(bool what)
    {
        AudioController.current.audioPS(AudioController.current.skillsAudio[3], what);
    }

    public void WorldAttackStarts()
    {
        sickleModel.SetActive(true);
    }

    public void WorldAttackEnds()
    {
        // Guards against an unassigned or already hidden sickle.
        if (sickleModel && sickleModel.activeSelf)
        {
            sickleModel.SetActive(false);
        }
    }

    public void saltarSFX()
    {
        if (saltaSFX)
        {
            AudioController.current.audioPS(saltaSFX, true);
        }
    }
}
