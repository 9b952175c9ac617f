/*
 * Runs scripted story beats for dialogue: a dialogue system hands a method name to ExecuteAction
 * or ExecuteMood, which calls it on this component through Unity's Invoke. Each beat spawns,
 * moves, animates or removes world characters, moves the camera or changes music, and most finish
 * by starting a WaitToCompletion coroutine that polls an animator or a position each frame. That
 * coroutine then calls StopAction or invokes the next named beat, so a scene is a chain of method
 * names passed as strings. Spawned characters are kept in shared GameObject fields and looked up
 * by their "(Clone)" names under SceneContainer, and the container field must point at that object
 * before anything is spawned into it. Scene and party changes go through GameInfo.current, and
 * zone changes are made by setting SceneController.scene.changeZone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine.AI;

/// <summary>
/// Beat names reach this class as strings, so renaming any beat method breaks the dialogue data
/// that calls it by name.
/// </summary>
public class DialogueActions : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at whichever instance woke last; other code reaches beats through
    /// this static field.
    /// </summary>
    public static DialogueActions doNow;

    public bool stopAction;
    /// <summary>
    /// Public flag recording whether the latest name came in through ExecuteMood (true) or
    /// ExecuteAction (false).
    /// </summary>
    public bool isMood;

    [Header("Prefabs")]
    public GameObject loruncPrefab;
    /// <summary>
    /// Handle to the Lorunc instance made by SpawnActor; a new one is created on every spawn and
    /// destroyed by RemoveLorunc.
    /// </summary>
    public GameObject loruncGO;

    Animator anim;

    // Bools --------------------------
    private bool loruncRunning;

    public enum Stopper { animationEnds, characterInPlace }
    // --------------------------------

    // Transforms
    // DemoGregoryWakes00 ------
    public Transform loruncDestination;
    public Transform beraniDestination;
    public Transform galinaDestination;
    // DemoGregoryWakes01 ------
    public Transform beraniHole;
    public Transform stalosSpawn;
    public Transform galinaAtDoor;
    public Transform stalosAdvance;
    public Transform enemyAppears;
    public Transform enemyAttacks;
    public float distance;
    private bool turned;
    private float smoothOld;

    [Header("Prefabs")]
    public GameObject galinaPrefab;
    public GameObject galinaGO;
    public GameObject beraniPrefab;
    public GameObject beraniGO;
    public GameObject stalosPrefab;
    public GameObject stalosGO;
    public GameObject ardaliaPrefab;
    GameObject ardaliaGO;
    public GameObject enemyPrefab;
    GameObject enemyGO;

    /// <summary>
    /// Shared parent for spawned characters, taken from the scene object named SceneContainer;
    /// SpawnActor parents to whatever it holds at that moment, and EnemyAppears and StalosAdvance
    /// read it without looking it up again.
    /// </summary>
    Transform container;
    private bool charactersEntering;
    float distance2;
    bool wait;
    public float timer;
    private float _timer;


    // --------------------------------
    bool begin;
    bool lookingAround;
    /// <summary>
    /// Set by GalinaToEntrance; once true, the next GorienSound also schedules EnemyAppears.
    /// </summary>
    bool appears;

    // DemoGregoryWakes02 ------
    public TextAsset newDialogueFile;
    /// <summary>
    /// Used by CamWipeUp: offsetY grows by wipeSpeed per unscaled second until it reaches
    /// offsetLimit.
    /// </summary>
    public float wipeSpeed;
    public float offsetLimit;
    NodeWorldCam cam;


    [Header("Special objects")]
    public GameObject mainDoor;
    public GameObject mainDoorLight;

    [Header("Video del final")]
    public VideoPlayer vp;
    public AudioSource auSo;
    /// <summary>
    /// Faded toward silence by Reset while the end video plays.
    /// </summary>
    public AudioSource loruncMusic;

    private void Awake()
    {
        doNow = this;
    }

    /// <summary>
    /// Unity's Invoke looks the method up by name on this component, so the string must match a
    /// beat method here exactly; with a delay of 0 it runs on a later frame, not inside this call.
    /// </summary>
    public void ExecuteAction(string action)
    {
        isMood = false;
        Invoke(action, 0f);
    }
    /// <summary>
    /// Same dispatch as ExecuteAction, with isMood set true first.
    /// </summary>
    public void ExecuteMood(string mood)
    {
        isMood = true;
        Invoke(mood, 0f);
    }

    /// <summary>
    /// Clears the dialogue manager's readyForInput before the wait starts, so input is off while
    /// the animation plays.
    /// </summary>
    public void WaitAndStop(Animator animator)
    {
        GameInfo.current.dm.readyForInput = false;
        StartCoroutine(WaitToCompletion(animator));
    }
    /// <summary>
    /// Movement variant: waits until the transform reaches the destination, then calls StopAction.
    /// </summary>
    public void WaitAndStop(Transform transform, Vector3 destination)
    {
        GameInfo.current.dm.readyForInput = false;
        StartCoroutine(WaitToCompletion(transform, destination));
    }

    /// <summary>
    /// Like WaitAndStop, but invokes the named method once the animator is back in a dialogue
    /// state.
    /// </summary>
    private void WaitAndContinue(Animator animator, string method)
    {
        GameInfo.current.dm.readyForInput = false;
        StartCoroutine(WaitToCompletion(animator, method));
    }
    public void WaitAndContinue(Transform transform, Vector3 destination, string method)
    {
        GameInfo.current.dm.readyForInput = false;
        StartCoroutine(WaitToCompletion(transform, destination, method));
    }

    /// <summary>
    /// Polls once per frame until the animator is in DialogueIdle or DialogueTalking on layer 0 and
    /// the dialogue manager is not typing; then it runs nextMethod, or StopAction when nextMethod
    /// is empty.
    /// </summary>
    IEnumerator WaitToCompletion(Animator animator, string nextMethod = "")
    {
        bool complete = false;
        // The half-second pause gives a trigger set just before the call time to leave the idle
        // state; without it the first poll could still see DialogueIdle and finish at once.
        yield return new WaitForSeconds(.5f);
        while (!complete)
        {
            if (animator != null)
            {
                if (animator.GetCurrentAnimatorStateInfo(0).IsName("DialogueIdle")
                    || animator.GetCurrentAnimatorStateInfo(0).IsName("DialogueTalking"))
                {
                    // Waiting for typing to end keeps the next beat from starting while a line is
                    // still being written out.
                    if (!GameInfo.current.dm.typing)
                    {
                        if (nextMethod == string.Empty)
                        {
                            StopAction();
                        }
                        else
                        {
                            Invoke(nextMethod, 0f);
                        }
                        complete = true;
                    }
                }
            }
            else
            {
                // If the animator has been destroyed the loop just ends, with no StopAction and no
                // next method.
                complete = true;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Ends when the character is closer than 0.2 units to endPosition and no text is typing; e.g.
    /// an agent stopping 0.15 units short counts as arrived, one stopping 0.3 short keeps the loop
    /// running.
    /// </summary>
    IEnumerator WaitToCompletion(Transform character, Vector3 endPosition, string nextMethod = "")
    {
        bool complete = false;
        yield return new WaitForSeconds(.5f);
        while (!complete)
        {
            if (character != null)
            {
                float distance = Vector3.Distance(character.position, endPosition);
                if (distance < 0.2f && !GameInfo.current.dm.typing)
                {
                    if (nextMethod == string.Empty)
                    {
                        // Clears both Walk and Run on the first Animator found under the
                        // character, since MoveActor may have set either one.
                        if (character.transform.GetComponentInChildren<Animator>() != null)
                        {
                            character.transform.GetComponentInChildren<Animator>().SetBool("Walk", false);
                            SetRun(character.transform.GetComponentInChildren<Animator>(), false, "WaitToCompletion");
                        }
                        StopAction();
                    }
                    else
                    {
                        if (character.transform.GetComponentInChildren<Animator>() != null)
                        {
                            character.transform.GetComponentInChildren<Animator>().SetBool("Walk", false);
                            SetRun(character.transform.GetComponentInChildren<Animator>(), false, "WaitToCompletion");
                        }
                        Invoke(nextMethod, 0f);
                    }
                    complete = true;
                }
            }
            else
            {
                // A destroyed character ends the wait quietly, with no callback.
                complete = true;
            }
            yield return null;
        }
    }

    public void Wait(float time)
    {
        _timer = time;
        wait = true;
        begin = true;
    }

    public void StopAction()
    {
    }

    // ------------- DialogueActions -------------- //
    public void StalosSad()
    {
        PlayAnimation("Stalos", "ReactionSad");
    }
    public void StalosShame()
    {
        PlayAnimation("Stalos", "ReactionShame");
    }
    public void BeraniTurns()
    {
        PlayAnimation("Berani", "Turn180");
    }
    public void BeraniLookAround()
    {
        PlayAnimation("Berani", "LookAround");
    }
    public void BeraniHurt()
    {
        PlayAnimation("Berani", "ReactionHurt");
    }
    public void BeraniAngry()
    {
        PlayAnimation("Berani", "ReactionAngry");
    }
    public void BeraniWin()
    {
        PlayAnimation("Berani", "ReactionWin");
    }
    public void BeraniDepressed()
    {
        PlayAnimation("Berani", "ReactionDepressed");
    }
    public void BeraniFaceGalina()
    {
        PlayAnimation("Berani", "Turn180");
    }
    public void GalinaSad()
    {
        PlayAnimation("Galina", "ReactionSad");
    }
    public void GalinaTurns()
    {
        PlayAnimation("Galina", "Turn180");
    }
    public void GalinaCombat()
    {
        // Plays no animation; it only schedules StopAction two seconds later.
        Invoke("StopAction", 2f);
    }
    public void GalinaFear()
    {
        PlayAnimation("Galina", "ReactionFear");
    }
    public void GalinaAngry()
    {
        PlayAnimation("Galina", "ReactionAngry");
    }

    /// <summary>
    /// Thinking beats turn off TalkingActive and switch the dialogue text to italic, then wait for
    /// the animator and also schedule StopAction after four seconds, whichever comes first.
    /// </summary>
    public void StalosThinking()
    {
        GetStalos();
        // Pulls the Stalos instance from SceneContainer first, because the stalosGO field may not
        // yet hold it.
        anim = stalosGO.transform.Find("Stalos_NOANIM").GetComponent<Animator>();
        anim.SetBool("TalkingActive", false);
        GameInfo.current.dm.italic = true;
        WaitAndStop(anim);
        Invoke("StopAction", 4f);
    }
    public void GalinaThinking()
    {
        GetGalina();
        anim = galinaGO.transform.Find("GALINA_MODEL_NOANIM").GetComponent<Animator>();
        anim.SetBool("TalkingActive", false);
        GameInfo.current.dm.italic = true;
        WaitAndStop(anim);
        Invoke("StopAction", 4f);
    }

    // DemoGregoryWakes00
    void LoruncRuns()
    {
        // Deactivates the party's world characters and points the camera at the current node
        // before the cutscene runs.
        HideCharacters();
        GameInfo.current.isCameraOverridden = true;
        GameInfo.current.onAction = true;
        // Hides the main door for the cutscene; DoorSound turns it back on.
        mainDoor.SetActive(false);
        container = GameObject.Find("SceneContainer").transform;
        Vector3 spawn = container.Find("CatWalk").Find("SpawnPoint").position;

        // Lorunc always gets a new instance, turned 180 degrees about Y whatever facing is passed.
        SpawnActor("Lorunc", spawn, NodeDirection.Back);
        // Movement starts half a second after the spawn rather than in the same frame.
        Invoke("LoruncMoves", .5f);
    }
    void LoruncMoves()
    {
        MoveActor("Lorunc", loruncDestination.position);
        // Waits for Lorunc to arrive, then RemoveLorunc runs.
        WaitAndContinue(loruncGO.transform, loruncDestination.position, "RemoveLorunc");
    }
    void RemoveLorunc()
    {
        // Moves the GameAudio object to the scene root first; if it sits under the Lorunc
        // instance, this keeps Destroy from taking it along.
        GameObject.FindWithTag("GameAudio").transform.SetParent(null);
        Destroy(loruncGO);
        StopAction();
    }

    void EnterCharacters()
    {
        GameInfo.current.onAction = true;
        container = GameObject.Find("SceneContainer").transform;
        Vector3 spawnGalina = container.Find("CatWalk").Find("GalinaSpawnPoint").position;
        Vector3 spawnBerani = container.Find("CatWalk").Find("BeraniSpawnPoint").position;

        // Both characters spawn facing Back at their own CatWalk spawn points before
        // CharacterMoves sends them running.
        SpawnActor("Berani", spawnBerani, NodeDirection.Back);
        SpawnActor("Galina", spawnGalina, NodeDirection.Back);

        CharNodeMovement cnm = galinaGO.GetComponent<CharNodeMovement>();
        Invoke("CharacterMoves", 0f);
        // Marks the current state's GameStateDialogue as past the start of the game; it must
        // already have that component.
        FSM.currentState.gameObject.GetComponent<GameStateDialogue>().startGameIsOver = true;
    }

    void CharacterMoves()
    {
        MoveActor("Berani", beraniDestination.position);
        MoveActor("Galina", galinaDestination.position);
        // Only Berani's arrival is awaited; Galina may still be moving when CharactersStop runs.
        WaitAndContinue(beraniGO.transform, beraniDestination.position, "CharactersStop");
    }
    void CharactersStop()
    {
        // Gives the camera back to normal control, which LoruncRuns had overridden, then zooms to
        // 5.
        GameInfo.current.isCameraOverridden = false;
        Zoom(5);
        beraniGO.transform.Find("BERANI_NO_ANIM").GetComponent<Animator>().SetTrigger("DialogueStarts");

        // Galina's Run is cleared here by hand, because the arrival check only cleared Berani's.
        SetRun(galinaGO.transform.Find("GALINA_MODEL_NOANIM").GetComponent<Animator>(), false, "CharactersStop");

        beraniGO.transform.Find("BERANI_NO_ANIM").GetComponent<Animator>().SetTrigger("Turn180");
        // Completes once Berani's turn has played out and his animator is back in a dialogue
        // state.
        WaitAndStop(beraniGO.transform.Find("BERANI_NO_ANIM").GetComponent<Animator>());
    }

    void BothLookAround()
    {
        GameInfo.current.onAction = true;
        anim = null;
        anim = galinaGO.transform.Find("GALINA_MODEL_NOANIM").GetComponent<Animator>();
        anim.SetTrigger("DialogueStarts");
        anim.SetTrigger("LookAround");

        // Only Berani's animator is watched; Galina's look-around is assumed to end with it.
        beraniGO.transform.Find("BERANI_NO_ANIM").GetComponent<Animator>().SetTrigger("LookAround");
        WaitAndStop(beraniGO.transform.Find("BERANI_NO_ANIM").GetComponent<Animator>());
    }
    void GorienSound()
    {
        GameInfo.current.onAction = true;
        Invoke("StopAction", 2f);
        // GalinaToEntrance sets this flag, so the enemy only appears on a GorienSound that comes
        // after it.
        if (appears)
        {
            Invoke("EnemyAppears", 1f);
        }
    }

    public void BeraniMutis()
    {
        // cont is true, so PlayAnimation starts no wait of its own and the chain to BeraniMutis2
        // below controls the order.
        PlayAnimation("Berani", "Turn180", true);
        // anim is the Berani animator PlayAnimation has just stored in the shared field.
        WaitAndContinue(anim, "BeraniMutis2");
    }
    void BeraniMutis2()
    {
        // Clears the model child's local rotation so the turn does not stay added on top of the
        // root's facing while he walks.
        beraniGO.transform.Find("BERANI_NO_ANIM").localEulerAngles = Vector3.zero;
        // Walks (speed 1.2, Walk bool) rather than runs to the hole.
        MoveActor("Berani", beraniHole.position, true);
        WaitAndStop(beraniGO.transform, beraniHole.position);
    }
    public void GalinaLooksForBerani()
    {
        PlayAnimation("Galina", "Turn180");
        // Galina's Run is cleared after her turn trigger so she doesn't keep the running pose.
        SetRun(galinaGO.transform.Find("GALINA_MODEL_NOANIM").GetComponent<Animator>(), false, "GalinaLooksForBerani");

        // Takes Berani out of the party and destroys his instance, so later beats must not use
        // beraniGO.
        RemoveBerani();
        Zoom(10);
    }

    public void SkipDataD1()
    {
        GetGalina();
        SetRun(galinaGO.transform.Find("GALINA_MODEL_NOANIM").GetComponent<Animator>(), false, "SkipDataD1");
    }

    void DoorSound()
    {
        GameInfo.current.onAction = true;
        SpawnActor("Stalos", stalosSpawn.position, NodeDirection.Back);
        GetGalina();

        container = GameObject.Find("SceneContainer").transform;
        // Moves the P1 slot marker of the entrance in Node_11_11 onto Stalos's spawn point.
        container.Find("TUTORIAL").Find("GridLayer0").Find("Node_11_11").Find("EntradaA_SalaInicial").Find("P1").position = stalosSpawn.position;

        // Stalos joins the party and the player controller gets a direct reference to his
        // instance.
        GameInfo.current.currentParty.AddMember("Stalos");
        GameObject.Find("PlayingCharacterISO").GetComponent<PCController>().stalos = stalosGO;

        // Brings back the door hidden in LoruncRuns and switches its light off.
        mainDoor.SetActive(true);
        mainDoorLight.SetActive(false);

        Invoke("StopAction", 2f);
    }

    // AUXILIARES
    void GetGalina()
    {
        // Finds the existing Galina instance by its clone name; if no such child exists, the
        // .gameObject access throws.
        container = GameObject.Find("SceneContainer").transform;
        galinaGO = container.Find("GalinaWorld(Clone)").gameObject;
    }
    void GetStalos()
    {
        container = GameObject.Find("SceneContainer").transform;
        stalosGO = container.Find("StalosWorld(Clone)").gameObject;
    }
    // ----------------------------------------

    // Galina se coloca en posición y comienza pelea
    void GalinaToEntrance()
    {
        GameInfo.current.onAction = true;
        // Galina takes a combat pose and Stalos's animator gets DialogueStarts before Galina runs
        // to the door.
        GameObject.Find("GalinaWorld(Clone)").GetComponentInChildren<Animator>().SetBool("CombatPose",true);
        GameObject.Find("StalosWorld(Clone)").GetComponentInChildren<Animator>().SetTrigger("DialogueStarts");
        MoveActor("Galina", galinaAtDoor.position);
        // Arms GorienSound to bring in the enemy.
        appears = true;
        WaitAndStop(galinaGO.transform, galinaAtDoor.position);
    }
    void EnemyAppears()
    {
        GameInfo.current.onAction = true;
        // Makes Node_11_11 the current node, sets it as the player character's current node and
        // teleports the party there; container must already hold SceneContainer from an earlier
        // beat.
        GameInfo.current.node = container.Find("TUTORIAL").Find("GridLayer0").Find("Node_11_11").GetComponent<WorldNode>();
        container.Find("PlayingCharacterISO").GetComponent<Movement>().currentNode = container.Find("TUTORIAL").Find("GridLayer0").Find("Node_11_11").GetComponent<WorldNode>();
        container.Find("PlayingCharacterISO").GetComponent<PCController>().TeletransportCharactersAtNode(GameInfo.current.node);
        // The enemy is spawned only once; later calls reuse enemyGO.
        if (enemyGO == null)
        {
            SpawnActor("Enemy", enemyAppears.position, NodeDirection.Forward);
        }
        // Only an enemy with a NavMeshAgent is sent on to the attack point.
        if (enemyGO.GetComponent<NavMeshAgent>() != null)
        {
            MoveActor("Enemy", enemyAttacks.position);
        }
        // CombatBegins is invoked once the enemy is within 0.2 units of the attack point.
        WaitAndContinue(enemyGO.transform, enemyAttacks.position, "CombatBegins");
    }
    public void CombatBegins()
    {
    }
    void DestroyEnemy()
    {
        Destroy(enemyGO);
    }
    // ----------------------------------------

    // Galina exige a Stalos colocarse detrás de ella
    void PostCombatStuff()
    {
    }

    void StalosAdvance()
    {
        GameInfo.current.onAction = true;
        // Stalos walks, at 1.2 speed, to his advance point.
        MoveActor("Stalos", stalosAdvance.position, true);
        // Reordenando los nodos
        if (GameInfo.current.currentParty.partyMembers[0] == "Stalos")
        {
            // Whoever is first in partyMembers gets the P0 slot: with Stalos first, P0 goes to his
            // advance point and P1 to Galina's door spot, and otherwise the two are swapped.
            container.Find("TUTORIAL").Find("GridLayer0").Find("Node_11_11").Find("EntradaA_SalaInicial").Find("P0").position = stalosAdvance.position;
            container.Find("TUTORIAL").Find("GridLayer0").Find("Node_11_11").Find("EntradaA_SalaInicial").Find("P1").position = galinaAtDoor.position;
        }
        else
        {
            container.Find("TUTORIAL").Find("GridLayer0").Find("Node_11_11").Find("EntradaA_SalaInicial").Find("P0").position = galinaAtDoor.position;
            container.Find("TUTORIAL").Find("GridLayer0").Find("Node_11_11").Find("EntradaA_SalaInicial").Find("P1").position = stalosAdvance.position;
        }
        // Galina turns toward the point Stalos is heading for, not toward Stalos himself.
        galinaGO.transform.localRotation = Quaternion.LookRotation(stalosAdvance.position - galinaGO.transform.position);
        WaitAndStop(stalosGO.transform, stalosAdvance.position);
    }
    void StalosFaceGalina()
    {
        GameInfo.current.onAction = true;
        // Galina turns to Stalos's position now that he has arrived.
        galinaGO.transform.localRotation = Quaternion.LookRotation(stalosGO.transform.position - galinaGO.transform.position);
        stalosGO.transform.Find("Stalos_NOANIM").GetComponent<Animator>().SetBool("Walk", false);
        // Sets Stalos's agent back to the running speed after the 1.2 walking speed set in
        // StalosAdvance.
        stalosGO.GetComponent<NavMeshAgent>().speed = 5;

        PlayAnimation("Stalos", "Turn180");
        WaitAndStop(anim);
    }

    // Final
    void StartDungeonMusic()
    {
        GameInfo.current.onAction = true;
        // Fades the world music in over three seconds, up to 0.7.
        StartCoroutine(AudioController.audioFadeIn(AudioController.current.worldMusic, 3f, 0.7f));
        StopAction();
    }

    void GoToCostaPenumbra()
    {
        GameInfo.current.onAction = true;
        AudioSource current = GameObject.Find("Musics").transform.Find("ShinnMusic").GetComponent<AudioSource>();
        // ShinnMusic fades out over half a second while the zone change is set up.
        StartCoroutine(AudioController.audioFadeOut(current, 0.5f));
        GameInfo.current.dungeonSceneName = "Costapenumbra";
        // Arrival is set as node (11, 0, 7) facing Back in the Costapenumbra scene; changeZone
        // then hands off to the scene controller.
        GameInfo.current.zoneLinkNodePosition = new IntVector3(11, 0, 7);
        GameInfo.current.facing = NodeDirection.Back;
        SceneController.scene.changeZone = true;
    }

    void ArdaliaMusicStarts()
    {
        // Plays the Ardalia soundtrack through the audio controller and ends the beat one second
        // later.
        AudioSource ardalia = GameObject.Find("Musics").transform.Find("ArdaliaSoundtrack").GetComponent<AudioSource>();
        AudioController.current.audioPS(ardalia, true);
        Invoke("StopAction", 1f);
    }

    void DemoEnds()
    {
        GameInfo.current.onAction = true;
        // Ends the demo by switching zone to the modified entrance.
        ChangeToEntraceMod();
    }
    public IEnumerator CamWipeUp()
    {
        bool fade = false;
        Animator anim = MainCameraController.mainCam.transform.Find("_Fades").Find("FadeImage").GetComponent<Animator>();
        // Starts a fade to black while the camera offset climbs.
        anim.SetTrigger("fundidoANegro");
        // Runs on unscaled time, so it still moves when timeScale is 0; e.g. wipeSpeed 2 and
        // offsetLimit 1 from an offset of 0 take about half a second.
        while (cam.offsetY < offsetLimit)
        {
            // Each frame the fade sits in cameraBlack, the camera target moves under the main
            // camera and the zone change is requested again.
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("cameraBlack"))
            {
                cam.GetComponent<NodeWorldCam>().target.transform.SetParent(MainCameraController.mainCam.transform);
                ChangeToEntraceMod();
            }
            cam.offsetY += Time.unscaledDeltaTime * wipeSpeed;
            yield return null;
        }
    }
    void ChangeToEntraceMod()
    {
        GameInfo.current.dungeonSceneName = "Entrance A modified";
        GameInfo.current.zoneLinkNodePosition = new IntVector3(5, 0, 3);
        GameInfo.current.zoneLinkFacing = NodeDirection.Left;
        // Berani and Stalos are added to the party before the zone change, so the modified
        // entrance starts with them in it.
        GameInfo.current.currentParty.AddMember("Berani");
        GameInfo.current.currentParty.AddMember("Stalos");
        // Setting this flag is the whole zone switch here; scene name, node (5, 0, 3) and facing
        // Left must already be set.
        SceneController.scene.changeZone = true;
        StopAction();
    }

    public void FadeToVideo()
    {
        StartCoroutine(FadeToEnd());
    }
    public IEnumerator FadeToEnd()
    {
        Animator fadeAnim = MainCameraController.mainCam.transform.Find("_Fades").Find("FadeImage").GetComponent<Animator>();
        // Half a second passes, both white-fade triggers are set together, and after another half
        // second the end video starts.
        yield return new WaitForSeconds(.5f);
        fadeAnim.SetTrigger("fundidoABlanco");
        fadeAnim.SetTrigger("fundidoDBlanco");
        yield return new WaitForSeconds(.5f);
        EndDemoVP();
    }
    void EndDemoVP()
    {
        GameInfo.current.onAction = true;

        // The video draws on the "Camera" child of the main camera controller.
        vp.targetCamera = MainCameraController.mainCam.transform.Find("Camera").GetComponent<Camera>();
        vp.Play();
        auSo.Play();
        // Reset watches the video and hands control to the state machine when it stops.
        StartCoroutine(Reset(vp));
    }
    public IEnumerator Reset(VideoPlayer vp)
    {
        // The short delay lets the video start, otherwise isPlaying could still be false and the
        // loop would skip straight to the reset.
        yield return new WaitForSeconds(.2f);
        while (vp.isPlaying)
        {
            // Lowers Lorunc's music by one volume unit per second of game time, e.g. from 1 to 0
            // in about a second.
            loruncMusic.volume -= Time.deltaTime;
            yield return null;
        }
        // Runs the current state's Reset once the video has stopped playing.
        FSM.currentState.Reset();
    }

    void RemoveBerani()
    {
        // Removes Berani from the party and destroys his instance; nulling isn't needed since
        // Unity treats a destroyed object as null, so SpawnActor would instantiate him again.
        GameInfo.current.currentParty.RemoveMember("Berani");
        Destroy(beraniGO);
    }
    void LookEachOther()
    {
        // Each turns to face the other along the full 3D direction, height difference included.
        beraniGO.transform.rotation = Quaternion.LookRotation((galinaGO.transform.position - beraniGO.transform.position).normalized);
        galinaGO.transform.rotation = Quaternion.LookRotation((beraniGO.transform.position - galinaGO.transform.position).normalized);
    }
    void ResetAgentsSpeed()
    {
    }

    void PlayAnimation(string character, string trigger, bool cont = false)
    {
        // Finds the character by its clone name in the whole scene; with any other name, anim
        // keeps its previous value.
        switch (character)
        {
            case "Galina": anim = GameObject.Find("GalinaWorld(Clone)").GetComponentInChildren<Animator>(); break;
            case "Berani": anim = GameObject.Find("BeraniWorld(Clone)").GetComponentInChildren<Animator>(); break;
            case "Stalos": anim = GameObject.Find("StalosWorld(Clone)").GetComponentInChildren<Animator>(); break;
            case "Lorunc": anim = GameObject.Find("LoruncWorld(Clone)").GetComponentInChildren<Animator>(); break;
            case "NPC": anim = GameObject.Find("NPCWorld(Clone)").GetComponentInChildren<Animator>(); break;
        }
        // Only these reaction and turn triggers are fired; any other trigger name leaves the
        // animator untouched and starts no wait.
        if (trigger == "ReactionShame" || trigger == "ReactionSad" || trigger == "ReactionHurt"
            || trigger == "ReactionAngry" || trigger == "ReactionWin" || trigger == "Turn90"
            || trigger == "Turn180" || trigger == "LookAround" || trigger == "ReactionDepressed"
            || trigger == "ReactionFear")
        {
            anim.SetTrigger(trigger);
            // With cont false, dialogue input stays off until the animator returns to a dialogue
            // state and StopAction runs.
            if (!cont)
            {
                WaitAndStop(anim);
            }
        }
    }

    void SpawnActor(string actorName, Vector3 position, NodeDirection facing)
    {
        // Warp places the agent on the NavMesh at once; other names fall through and spawn
        // nothing.
        switch (actorName)
        {
            case "Lorunc":
                // Unlike the others, Lorunc is instantiated on every call, even when loruncGO
                // already holds one.
                GameObject lorunc = loruncPrefab;
                loruncGO = Instantiate(lorunc);
                loruncGO.GetComponent<NavMeshAgent>().Warp(position);
                loruncGO.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                loruncGO.transform.SetParent(container);
                break;
            case "Galina":
                // An existing instance, perhaps hidden by HideCharacters, is reactivated and moved
                // instead of duplicated.
                if (galinaGO == null)
                {
                    GameObject galina = galinaPrefab;
                    galinaGO = Instantiate(galina);
                    galinaGO.GetComponent<NavMeshAgent>().Warp(position);
                    galinaGO.transform.localRotation = facing.ToRotation();
                    galinaGO.transform.SetParent(container);
                }
                else
                {
                    galinaGO.SetActive(true);
                    galinaGO.GetComponent<NavMeshAgent>().Warp(position);
                    galinaGO.transform.localRotation = facing.ToRotation();
                }
                break;
            case "Berani":
                if (beraniGO == null)
                {
                    GameObject berani = beraniPrefab;
                    beraniGO = Instantiate(berani);
                    beraniGO.GetComponent<NavMeshAgent>().Warp(position);
                    beraniGO.transform.localRotation = facing.ToRotation();
                    beraniGO.transform.SetParent(container);
                }
                else
                {
                    beraniGO.SetActive(true);
                    beraniGO.GetComponent<NavMeshAgent>().Warp(position);
                    beraniGO.transform.localRotation = facing.ToRotation();
                }
                break;
            case "Stalos":
                if (stalosGO == null)
                {
                    GameObject stalos = stalosPrefab;
                    stalosGO = Instantiate(stalos);
                    stalosGO.GetComponent<NavMeshAgent>().Warp(position);
                    stalosGO.transform.localRotation = facing.ToRotation();
                    stalosGO.transform.SetParent(container);
                }
                else
                {
                    stalosGO.SetActive(true);
                    stalosGO.GetComponent<NavMeshAgent>().Warp(position);
                    stalosGO.transform.localRotation = facing.ToRotation();
                }
                break;
            case "Ardalia":
                if (ardaliaGO == null)
                {
                    GameObject ardalia = ardaliaPrefab;
                    ardaliaGO = Instantiate(ardalia);
                    ardaliaGO.GetComponent<NavMeshAgent>().Warp(position);
                    ardaliaGO.transform.localRotation = facing.ToRotation();
                    ardaliaGO.transform.SetParent(container);
                }
                else
                {
                    ardaliaGO.SetActive(true);
                    ardaliaGO.GetComponent<NavMeshAgent>().Warp(position);
                    ardaliaGO.transform.localRotation = facing.ToRotation();
                }
                break;
            case "Enemy":
                if (enemyGO == null)
                {
                    GameObject enemy = enemyPrefab;
                    enemyGO = Instantiate(enemy);
                    enemyGO.GetComponent<NavMeshAgent>().Warp(position);
                    enemyGO.transform.localRotation = facing.ToRotation();
                    enemyGO.transform.SetParent(container);
                }
                else
                {
                    enemyGO.SetActive(true);
                    enemyGO.GetComponent<NavMeshAgent>().Warp(position);
                    enemyGO.transform.localRotation = facing.ToRotation();
                }
                break;
        }
    }
    void MoveActor(string actorName, Vector3 destination, bool walking = false)
    {
        // Running sets agent speed 5 and Run; walking sets speed 1.2 and Walk. The matching bools
        // are cleared when WaitToCompletion sees the arrival.
        Animator anim = null;
        switch (actorName)
        {
            case "Lorunc":
                // Lorunc is the only case checked for null here; the other cases need their
                // instance to exist.
                if (loruncGO != null)
                {
                    anim = loruncGO.transform.Find("Lorunc_NOANIM").GetComponent<Animator>();
                    if (walking)
                    {
                        loruncGO.GetComponent<NavMeshAgent>().speed = 1.2f;
                        anim.SetBool("Walk", true);
                    }
                    else
                    {
                        loruncGO.GetComponent<NavMeshAgent>().speed = 5;
                        SetRun(anim, true, "MoveActor");
                    }
                    loruncGO.GetComponent<NavMeshAgent>().SetDestination(destination);
                }
                break;
            case "Galina":
                anim = galinaGO.transform.Find("GALINA_MODEL_NOANIM").GetComponent<Animator>();
                if (walking)
                {
                    galinaGO.GetComponent<NavMeshAgent>().speed = 1.2f;
                    anim.SetBool("Walk", true);
                }
                else
                {
                    galinaGO.GetComponent<NavMeshAgent>().speed = 5;
                    SetRun(anim, true, "MoveActor");
                }
                galinaGO.GetComponent<NavMeshAgent>().SetDestination(destination);
                break;
            case "Berani":
                anim = beraniGO.transform.Find("BERANI_NO_ANIM").GetComponent<Animator>();
                if (walking)
                {
                    beraniGO.GetComponent<NavMeshAgent>().speed = 1.2f;
                    anim.SetBool("Walk", true);
                }
                else
                {
                    beraniGO.GetComponent<NavMeshAgent>().speed = 5;
                    SetRun(anim, true, "MoveActor");
                }
                beraniGO.GetComponent<NavMeshAgent>().SetDestination(destination);
                break;
            case "Stalos":
                anim = stalosGO.transform.Find("Stalos_NOANIM").GetComponent<Animator>();
                if (walking)
                {
                    stalosGO.GetComponent<NavMeshAgent>().speed = 1.2f;
                    anim.SetBool("Walk", true);
                }
                else
                {
                    stalosGO.GetComponent<NavMeshAgent>().speed = 5;
                    SetRun(anim, true, "MoveActor");
                }
                stalosGO.GetComponent<NavMeshAgent>().SetDestination(destination);
                break;
            case "Ardalia":
                anim = ardaliaGO.transform.Find("Ardalia_NOANIM").GetComponent<Animator>();
                if (walking)
                {
                    ardaliaGO.GetComponent<NavMeshAgent>().speed = 1.2f;
                    anim.SetBool("Walk", true);
                }
                else
                {
                    ardaliaGO.GetComponent<NavMeshAgent>().speed = 5;
                    SetRun(anim, true, "MoveActor");
                }
                ardaliaGO.GetComponent<NavMeshAgent>().SetDestination(destination);
                break;
            case "Enemy":
                // The enemy case touches no animator, only agent speed.
                if (walking)
                {
                    enemyGO.GetComponent<NavMeshAgent>().speed = 1.2f;
                }
                else
                {
                    enemyGO.GetComponent<NavMeshAgent>().speed = 5;
                }
                // An enemy off the NavMesh is warped straight to the destination, so the arrival
                // wait ends on its first poll after the half-second delay.
                if (enemyGO.GetComponent<NavMeshAgent>().isOnNavMesh)
                {
                    enemyGO.GetComponent<NavMeshAgent>().SetDestination(destination);
                }
                else
                {
                    enemyGO.GetComponent<NavMeshAgent>().Warp(destination);
                }
                break;
        }
    }

    void HideCharacters()
    {
        // Points the camera at the current node before hiding the party members.
        ChangeCameraTarget(GameInfo.current.node.transform);
        GameInfo.current.dm.characterHidden = true;
        container = GameObject.Find("SceneContainer").transform;

        // Only Galina, Stalos and Berani are handled; other party names are skipped.
        for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
        {
            if (GameInfo.current.currentParty.partyMembers[i] == "Galina")
            {
                // container.Find returns null when the clone is missing, and .gameObject is read
                // before the null check below.
                galinaGO = container.Find("GalinaWorld(Clone)").gameObject;
                if (galinaGO != null)
                {
                    galinaGO.SetActive(false);
                }
            }
            else if (GameInfo.current.currentParty.partyMembers[i] == "Stalos")
            {
                stalosGO = container.Find("StalosWorld(Clone)").gameObject;
                if (stalosGO != null)
                {
                    stalosGO.SetActive(false);
                }
            }
            else if (GameInfo.current.currentParty.partyMembers[i] == "Berani")
            {
                beraniGO = container.Find("BeraniWorld(Clone)").gameObject;
                if (beraniGO != null)
                {
                    beraniGO.SetActive(false);
                }
            }
        }
    }
    void ShowCharacters()
    {
        // Uses a local container instead of the shared field, so the field is left as it was.
        Transform container = GameObject.Find("SceneContainer").transform;
        for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
        {
            // Reactivates each party member's instance and fires DialogueStarts on its animator.
            if (GameInfo.current.currentParty.partyMembers[i] == "Galina")
            {
                galinaGO = container.Find("GalinaWorld(Clone)").gameObject;
                galinaGO.SetActive(true);
                galinaGO.transform.Find("GALINA_MODEL_NOANIM").GetComponent<Animator>().SetTrigger("DialogueStarts");
            }
            else if (GameInfo.current.currentParty.partyMembers[i] == "Stalos")
            {
                stalosGO = container.Find("StalosWorld(Clone)").gameObject;
                stalosGO.SetActive(true);
                stalosGO.transform.Find("Stalos_NOANIM").GetComponent<Animator>().SetTrigger("DialogueStarts");
            }
            else if (GameInfo.current.currentParty.partyMembers[i] == "Berani")
            {
                beraniGO = container.Find("BeraniWorld(Clone)").gameObject;
                beraniGO.SetActive(true);
                beraniGO.transform.Find("BERANI_NO_ANIM").GetComponent<Animator>().SetTrigger("DialogueStarts");
            }
        }
    }// SHOW!

    void Zoom(float value)
    {
        // The NodeWorldCam sits on the parent of the main camera; the zoom eases to the value over
        // one second.
        NodeWorldCam cam = Camera.main.transform.parent.GetComponent<NodeWorldCam>();
        cam.ZoomTo(value, 1f);
    }
    void ChangeCameraTarget(Transform newTarget)
    {
        NodeWorldCam cam = Camera.main.transform.parent.GetComponent<NodeWorldCam>();
        // Hands the camera a new target through ShowSomething, which LoruncRuns relies on to look
        // at the current node.
        cam.ShowSomething(newTarget, -1);
    }

    void FadeOut(Transform objectToFade)
    {
        // Fades Image or Text graphics on children, grandchildren and great-grandchildren of the
        // object; deeper levels are left alone.
        if (objectToFade.childCount > 0)
        {
            foreach (Transform a in objectToFade)//Canvas
            {
                // Where one object has both, only the Image is faded.
                if (a.GetComponent<Image>() != null)
                {
                    Image ib = a.GetComponent<Image>();
                    ib.canvasRenderer.SetAlpha(1f);
                    // Alpha is first reset to 1, then cross-faded to 0 over 0.2 seconds, ignoring
                    // timeScale.
                    ib.CrossFadeAlpha(0, .2f, true);
                }
                else if (a.GetComponent<Text>() != null)
                {
                    Text tb = a.GetComponent<Text>();
                    tb.canvasRenderer.SetAlpha(1f);
                    tb.CrossFadeAlpha(0, .2f, true);
                }
                if (a.childCount > 0)
                {
                    foreach (Transform b in a)//Panels
                    {
                        if (b.GetComponent<Image>() != null)
                        {
                            Image ib = b.GetComponent<Image>();
                            ib.canvasRenderer.SetAlpha(1f);
                            ib.CrossFadeAlpha(0, .2f, true);
                        }
                        else if (b.GetComponent<Text>() != null)
                        {
                            Text tb = b.GetComponent<Text>();
                            tb.canvasRenderer.SetAlpha(1f);
                            tb.CrossFadeAlpha(0, .2f, true);
                        }
                        if (b.childCount > 0)
                        {
                            foreach (Transform c in b)//Text
                            {
                                if (c.GetComponent<Image>() != null)
                                {
                                    Image ic = c.GetComponent<Image>();
                                    if (ic.canvasRenderer != null)
                                    {
                                        ic.canvasRenderer.SetAlpha(1f);
                                        ic.CrossFadeAlpha(0, .2f, true);
                                    }
                                }
                                else if (c.GetComponent<Text>() != null)
                                {
                                    Text tc = c.GetComponent<Text>();
                                    tc.canvasRenderer.SetAlpha(1f);
                                    tc.CrossFadeAlpha(0, .2f, true);
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {

        }
    }

    public IEnumerator WaitForFade()
    {
        // Finds the fade animator under the main camera and waits frame by frame for its nofade
        // state.
        Animator fade = Camera.main.transform.Find("_Fades").Find("FadeImage").GetComponent<Animator>();
        bool ok = false;
        while (!ok)
        {
            if (fade.GetCurrentAnimatorStateInfo(0).IsName("nofade"))
            {
                ok = true;
            }
            yield return null;
        }
        // Skipping is cleared only once the fade is over.
        GameInfo.current.isSkipping = false;
    }

    void SetRun(Animator anim, bool run, string id)
    {
        // Each run start and stop in this class goes through here; the id argument is not read.
        anim.SetBool("Run", run);
    }
}
