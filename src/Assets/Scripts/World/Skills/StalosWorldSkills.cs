/*
 * Plays Stalos's world skills. LightingSpear plays a skill sound and effects, then acts on the
 * node in front of the player, found as the neighbour of the Movement's current node in its
 * current direction. Any enemy there is paralysed. If Stalos is on site, a TripleOrbRotation there
 * is started, or failing that a LightningMechanism is activated. LightningSpearDialogue only
 * spawns a short-lived effect.
 */
using UnityEngine;

public class StalosWorldSkills : MonoBehaviour
{
    public GameObject lightingGO;
    public GameObject knife;
    public Movement mov;

    public LightningMechanism mech;
    public TripleOrbRotation orb;
    public EnemyNode enemy;

    public int turnsParalized;

    private bool stalosOnSite;

    public AudioSource saltaSFX;
    void Start()
    {
        // Finds the player's Movement by the GameObject name "PlayingCharacterISO"; every skill
        // method uses it, so that object must exist.
        mov = GameObject.Find("PlayingCharacterISO").GetComponent<Movement>();
    }

    public void LightingSpear ()
    {
        AudioController.current.audioPS(AudioController.current.skillsAudio[0], true);

        lightingGO.SetActive(true);

        lightingGO.GetComponentInChildren<ParticleSystem>().Play();

        knife = (GameObject)Instantiate(Resources.Load("WorldDialogueEffects/ThrowingKnifeWorldPS"), transform.position, Quaternion.identity);
        knife.transform.SetParent(this.transform);
        knife.transform.localPosition = Vector3.zero;
        knife.transform.localEulerAngles = Vector3.zero;
        // The knife effect is parented to this object at its origin and destroyed after 0.5
        // seconds.
        Destroy(knife, 0.5f);

        mech = FindMechanism();
        // FindEnemy also has side effects: it paralyses the enemy and sets advantage mode even
        // when no orb or mechanism is found.
        enemy = FindEnemy();
        orb = FindTripleOrb();

        // An orb takes priority over a mechanism, so at most one of them is triggered per cast.
        if (orb != null)
        {
            orb.goActive = true;
        }
        else if (mech != null)
        {
            mech.Activate();
        }
    }

    LightningMechanism FindMechanism ()
    {
        LightningMechanism i = null;

        // Mechanisms and orbs react only when the current node has stalosOnSite set; FindEnemy has
        // no such check.
        stalosOnSite = mov.currentNode.stalosOnSite;

        if (stalosOnSite && mov.currentNode.nearWorldNodes[(int)mov.currentDirection] != null && mov.currentNode.nearWorldNodes[(int)mov.currentDirection].transform.GetComponentInChildren<LightningMechanism>() != null)
        {
            i = mov.currentNode.nearWorldNodes[(int)mov.currentDirection].transform.GetComponentInChildren<LightningMechanism>();
        }

        return i;
    }

    TripleOrbRotation FindTripleOrb()
    {
        TripleOrbRotation i = null;

        stalosOnSite = mov.currentNode.stalosOnSite;

        if (stalosOnSite && mov.currentNode.nearWorldNodes[(int)mov.currentDirection] != null && mov.currentNode.nearWorldNodes[(int)mov.currentDirection].transform.GetComponentInChildren<TripleOrbRotation>() != null)
        {
            i = mov.currentNode.nearWorldNodes[(int)mov.currentDirection].transform.GetComponentInChildren<TripleOrbRotation>();
        }

        return i;
    }

    EnemyNode FindEnemy()
    {
        EnemyInfo i = null;

        if (mov.currentNode.nearWorldNodes[(int)mov.currentDirection] != null && mov.currentNode.nearWorldNodes[(int)mov.currentDirection].transform.GetComponentInChildren<EnemyInfo>() != null)
        {
            i = mov.currentNode.nearWorldNodes[(int)mov.currentDirection].transform.GetComponentInChildren<EnemyInfo>();
            // Paralysis is counted from the current turn and lasts turnsParalized turns; the
            // node's enemy event also switches to advantage mode.
            i.myNode.paralized = true;
            i.myNode.paralizedStartTurn = GameInfo.current.currentTurn;
            i.myNode.paralizedTurns = turnsParalized;
            mov.currentNode.nearWorldNodes[(int)mov.currentDirection].enemyEvent.advantageMode = true;
        }

        if (i != null)
        {
            return i.myNode;
        }
        return null;
    }
    public void saltarSFX()
    {
        // Plays the sound through AudioController only when one is assigned.
        if (saltaSFX)
            AudioController.current.audioPS(saltaSFX, true);
    }

    public void LightningSpearDialogue()
    {
        Debug.Log ("-------------------------------------------- LIGHTNINGSPEARDIALOGUE --------------------------------------------");

        GameObject stalosKnife = (GameObject)Instantiate(Resources.Load("WorldDialogueEffects/LightningSpearEffect_World"), transform.position, Quaternion.identity);

        stalosKnife.transform.SetParent(this.transform);
        stalosKnife.transform.localPosition = new Vector3(0.12f, -0.841f, -0.873f);
        stalosKnife.transform.localEulerAngles = Vector3.zero;
        // The dialogue effect sits at a fixed local offset and is removed after 3 seconds.
        Destroy(stalosKnife, 3f);
    }
}
