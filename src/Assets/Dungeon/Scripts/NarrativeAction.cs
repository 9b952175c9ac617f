/*
 * Turns scripted dialogue lines into scene actions. Execute splits a line on '%', finds the public
 * method named "Parse" plus the first token by reflection, and passes the remaining tokens to it
 * as string arguments. Each Parse method converts its strings and hands off to a worker that
 * spawns, moves, rotates or animates characters, or drives the camera, fades, audio and game-state
 * flags. Most paths end in StopAction, which frees the dialogue manager and advances it unless
 * isMood is set. Characters are cached in per-name fields and found again through GetCharacter,
 * which falls back to a scene search by clone name. Start must run before any action, because it
 * sets the container, the narrative point array and the audio source list that most actions read.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using UnityEngine.AI;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine.Events;

/// <summary>
/// This script translates a text line to an action, in order to execute the text line as an action. Ala Maniac Mansion,
/// 
/// </summary>
public class NarrativeAction : MonoBehaviour {


	/// <summary>
	/// Method resolved by the most recent Execute call, with its parameters kept in parameterInfo.
	/// Both are overwritten on every call.
	/// </summary>
	private MethodInfo methodInfo;
	private ParameterInfo[] parameterInfo;
	/// <summary>
	/// Token separator for Execute. "SpawnActor%Galina%Door%Back" splits into the method suffix
	/// "SpawnActor" and three string arguments, so an argument can never contain this character.
	/// </summary>
	private char separator = '%';
	public string textString;

	/// <summary>
	/// Per-character cache filled by SpawnActor and HidePartyMembers. GetCharacter returns a cached
	/// object before it searches the scene. This matters because GameObject.Find only finds active
	/// objects, so a hidden character can only be reached through its field.
	/// </summary>
	private GameObject loruncGO;
	private GameObject galinaGO;
	private GameObject beraniGO;
	private GameObject stalosGO;
	/// <summary>
	/// Public, unlike its neighbours, but SpawnActor and GetCharacter treat it exactly like the
	/// private character fields.
	/// </summary>
	public GameObject ardaliaGO;
	private GameObject quivaluinGO;
    private GameObject ivanquilGO;
    private GameObject iquiesGO;
	private GameObject laushaniGO;
	private GameObject gybulGO;
	private GameObject roryGO;
	private GameObject lumerioGO;
	private GameObject hoyttGO;
	private GameObject cyrzyGO;
	private GameObject julgeriaGO;
	private GameObject paladiaGO;
	private GameObject rhaiGO;
	private GameObject waldeeGO;
	private GameObject yanGO;
	private GameObject dupperGO;
	private GameObject versusGO;
	private GameObject kaleeraGO;
	private GameObject azzurGO;
	private GameObject tymGO;
	private GameObject egratusGO;
	private GameObject enementiaGO;
	private GameObject hybradisGO;
	private GameObject virnoyGO;
	private GameObject kartikGO;
	private GameObject velrossiaGO;
	private GameObject pelbiorGO;
    private GameObject miaraGO;
    private GameObject mustrondGO;
    private GameObject cekrisGO;
    private GameObject tollvusGO;
    private GameObject shironeGO;
    private GameObject procuradoraGO;
    private GameObject procuradorGO;
    private GameObject iriaGO;
    private GameObject proMaquinaGO;
    private GameObject guardiaShinnEspadaGO;
    private GameObject guardiaShinnLanzaGO;
    private GameObject guardiaShinnGO;
    /// <summary>
    /// Nine extra instances built from the single Laushani prefab. SpawnActor renames each clone so
    /// that GetCharacter's scene search can tell them apart.
    /// </summary>
    private GameObject laushaniAGO;
    private GameObject laushaniBGO;
    private GameObject laushaniCGO;
    private GameObject laushaniDGO;
    private GameObject laushaniEGO;
    private GameObject laushaniFGO;
    private GameObject laushaniGGO;
    private GameObject laushaniHGO;
    private GameObject laushaniIGO;
    private GameObject progurosGO;
    /// <summary>
    /// Holds the object spawned and found under the script name "Ivanquil", which is built from the
    /// ShadowQuivaluin prefab.
    /// </summary>
    private GameObject shadowQuivaluinGO;

    // Enemies:
    private GameObject enemyGO;
    /// <summary>
    /// Named enemies that each get their own node. Most are renamed on spawn so a scene search by
    /// that name can find them.
    /// </summary>
    private GameObject gorienA;
    private GameObject gorienB;
    private GameObject odritumPinzon;
    private GameObject blackKnight1;
    private GameObject blackKnight2;

    private Transform container; // The scene's container of stuff!!

	/// <summary>
	/// Filled by GetNarrativePoints: tagged point objects come first, then the container's
	/// "World(Clone)" children. Every narrative point lookup searches this array.
	/// </summary>
	public 	GameObject[] narrativePointsGO;
	public 	Transform[] narrativePoint;

	private GameObject audioCont;
    /// <summary>
    /// The AudioSources on the root of the scene's audio prefab. The audio actions match them by
    /// clip name. The list is empty when the scene has no audio prefab.
    /// </summary>
    public List<AudioSource> audioSources = new List<AudioSource>();

	/// <summary>
	/// Instance of the Resources prefab named after the current dungeon scene, or null when no such
	/// prefab exists.
	/// </summary>
	private GameObject sceneAudioCont;
	private GameObject audioScene;

	/// <summary>
	/// Read and cleared by StopAction. When true, the next completed action frees input without
	/// advancing the dialogue. Nothing in this class sets it to true.
	/// </summary>
	public bool isMood;
	/// <summary>
	/// Camera shake state: camPositionSet blocks a second shake while one runs, shakePosition is
	/// the camera position to restore afterwards, and shakeFree keeps StopShake from restoring
	/// twice.
	/// </summary>
	private bool camPositionSet;
	private Vector3 shakePosition;
	private bool shakeFree;
	public float reactionOffset;

	/// <summary>
	/// Signed turn speed in degrees per second, chosen by RotateActor from rotationSpeed.
	/// rotationMargin is the angle in degrees below which a rotation counts as done and is snapped
	/// to its target.
	/// </summary>
	private float currentRot;
	private float rotationMargin = 10f;
	private float rotationSpeed = 150f;
	private bool moodIsWait;
	private MethodInfo[] methodInfos;


	/// <summary>
	/// Order matters here. The audio prefab must be instantiated before GetAudioSources reads it,
	/// and container must be set before GetNarrativePoints walks its children. Resources.Load
	/// returns null when no asset exists at the path, so a scene without an audio sequence simply
	/// gets an empty source list.
	/// </summary>
	void Start () {

		// Get the audio source from the current scene:
		if(Resources.Load("AudioSequences/" + GameInfo.current.dungeonSceneName)!=null){
			sceneAudioCont = (GameObject)Instantiate(Resources.Load("AudioSequences/" + GameInfo.current.dungeonSceneName));
		}
			
		// Throws if the scene has no object named SceneContainer. Every later action that uses
		// container relies on this assignment.
		container = GameObject.Find("SceneContainer").transform;

		// Needs the chain SceneContainer/PlayingCharacterISO/GameAudio to exist. If any link is
		// missing, the next chained Find is called on null and throws.
		audioScene = GameObject.Find("SceneContainer").transform.Find("PlayingCharacterISO").Find("GameAudio").gameObject;
        
		GetNarrativePoints();

		GetAudioSources ();

		MethodInfo[] mia = GetType().GetMethods();


	}


	/// <summary>
	/// Builds the narrativePoint array; only Start calls this. Example: three objects tagged
	/// NarrativePoint plus two children named like "GalinaWorld(Clone)" give five entries, indices
	/// 0–2 for the tagged points and 3–4 for the characters. This lets actors already in place at
	/// Start serve as targets. FindGameObjectsWithTag skips inactive objects, and actors spawned
	/// later are not added.
	/// </summary>
	void GetNarrativePoints(){

		int worldCounter = 0;
		List<Transform> worldList = new List<Transform>();
		for(int iw=0; iw< container.childCount;iw++){
			// This is a substring match, so any container child whose name contains World(Clone)
			// is included, not only characters.
			if(container.GetChild(iw).name.Contains("World(Clone)")){
				worldCounter++;
				worldList.Add(container.GetChild(iw));
			}
		}

		narrativePointsGO = GameObject.FindGameObjectsWithTag("NarrativePoint");

		// The array is sized for both groups before it is filled. The world entries therefore
		// start at index narrativePointsGO.Length.
		narrativePoint = new Transform[narrativePointsGO.Length+worldCounter];

		for(int ip = 0; ip < narrativePointsGO.Length; ip++){
			narrativePoint[ip] = narrativePointsGO[ip].transform;
		}

		for (int iw = 0; iw < worldList.Count; iw++) {
			narrativePoint [narrativePointsGO.Length + iw] = worldList [iw];
		}
	}
        
	/// <summary>
	/// Clears the list first so repeated calls don't duplicate entries. GetComponents reads only
	/// the prefab root, not its children, so sources on child objects are never listed.
	/// </summary>
	void GetAudioSources(){

		audioSources.Clear();

		if(sceneAudioCont!=null){
			AudioSource[] sources = sceneAudioCont.GetComponents<AudioSource>();

			foreach (AudioSource s in sources){
				audioSources.Add(s);
			}
		}
     }











	/// <summary>
	/// Dispatches one script line. GetMethod(string) only sees public members, so every action
	/// reachable from a script must be a public method named Parse plus the token, and its name
	/// must be unique: an overload makes GetMethod throw an ambiguity error. Tokens after the first
	/// are passed positionally as strings. A line containing "##" runs nothing but still calls
	/// StopAction, so the dialogue moves on.
	/// </summary>
	public 	void Execute(string text){

        // Example: "Wait%1.5" becomes ["Wait", "1.5"], and "ParseWait" is looked up from the first
        // element.
        string[] splittedText = text.Split(separator);
		Type thisType = this.GetType();

		if (!text.Contains ("##")) {
			// Example: "MoveActor%Galina%Gate%true" resolves ParseMoveActor and passes "Galina",
			// "Gate" and "true" as its three parameters.
			methodInfo = thisType.GetMethod ("Parse" + splittedText [0]);

			BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
			MethodInfo[] methods = thisType.GetMethods (flags);

			// A null result means no public method with that exact name exists, and that case
			// throws below.
			if (methodInfo != null) {
				object method = null;

				parameterInfo = methodInfo.GetParameters ();

				// Parameterless actions are invoked directly, and any extra tokens on the line are
				// ignored in this branch.
				if (parameterInfo.Length == 0) {
					method = methodInfo.Invoke (this, null);
				} else {
					// Slots past the supplied tokens stay null. Invoke with an explicit null does
					// not apply a parameter's C# default value, so the method receives null
					// instead.
					object[] passedParams = new object[parameterInfo.Length];
					for (int i = 0; i < passedParams.Length; i++) {
						if (i + 1 < splittedText.Length) {
							passedParams [i] = splittedText [i + 1];
						}
					}
					// The token count must equal the parameter count, so optional parameters still
					// have to be written in the script. Example: "MoveActor%Galina%Gate" gives 3
					// slots against 2 tokens and throws. ParseNewParty is exempt, so
					// "NewParty%Galina" runs with the other two members null.
					if (passedParams.Length != splittedText.Length - 1 && methodInfo.Name != "ParseNewParty") {
						throw new Exception ("Calling method '" + methodInfo.Name + "' that needs " + parameterInfo.Length + " parameters with " + (splittedText.Length - 1) + " parameters");
					}
					// An exception thrown inside the invoked action reaches Execute's caller
					// wrapped in a TargetInvocationException.
					method = methodInfo.Invoke (this, passedParams);
			

				}
			} else {
				// Raised both for a misspelled action and for a Parse method that is not public.
				throw new  Exception ("Method '" + splittedText [0] + "' doesn't exist. Check spelling!");
			}
		}else{
			Debug.Log("Disregarding action: "+text);
			StopAction();
		}

	}




	/// <summary>
	/// Holds the dialogue for the given number of seconds. A value that parses to exactly -1 is
	/// rejected with an exception.
	/// </summary>
	public void ParseWait(string number){
		float parsedNumber = -1;
		float.TryParse(number, out parsedNumber);
		if(parsedNumber!=-1){
			StartCoroutine(Wait(parsedNumber));
		}else{
			throw new  Exception ("Could not parse "+number+" into a 'float' for 'Wait' method.");
		}

	}

    /// <summary>
    /// Clears readyForInput so the player can't advance the dialogue during the wait.
    /// WaitForSeconds counts scaled time. StopAction then sets readyForInput back and continues the
    /// dialogue.
    /// </summary>
    public IEnumerator Wait(float time)
    {
        bool waitIsOver = false;
        float timeWaiting = 0.0f;

        GameInfo.current.dm.readyForInput = false;

        yield return new WaitForSeconds(time);
        StopAction();

    }




	/// <summary>
	/// Parses the time the same way as ParseWait, but the coroutine also calls Continue on the
	/// dialogue manager itself when the time is up.
	/// </summary>
	public void ParseWaitAndContinue(string number){
		float parsedNumber = -1;
		float.TryParse(number, out parsedNumber);
		if(parsedNumber!=-1){
			StartCoroutine(WaitAndContinue(parsedNumber));
		}else{
			throw new  Exception ("Could not parse "+number+" into a 'float' for 'Wait' method.");
		}

	}

	/// <summary>
	/// Adds Time.deltaTime each frame until the total exceeds time, and finishes one frame after
	/// that. Example: time 1.0 at 60 fps passes 1.0 after about 61 frames, and one more frame sets
	/// waitIsOver.
	/// </summary>
	public IEnumerator WaitAndContinue(float time){

		bool waitIsOver = false;
		float timeWaiting = 0.0f;

		GameInfo.current.dm.readyForInput = false;

		while(!waitIsOver){

			if(timeWaiting <= time){
				timeWaiting += Time.deltaTime;
			}else{
				waitIsOver = true;
			}

			yield return null;
		}
		// Continue is called here whatever isMood holds, and before StopAction makes its own
		// isMood check.
		GameInfo.current.dm.Continue();
		StopAction();

	}



	/// <summary>
	/// Holds the dialogue until a character reaches a narrative point; only the point's position is
	/// used. MoveActor ends its action as soon as the destination is set, so this action is how a
	/// script waits for the arrival.
	/// </summary>
	public void ParseWaitForPosition(string characterName, string transformName){

		GameObject character = GetCharacter(characterName);
		Transform npoint = GetNarrativePoint(transformName);

		if(character!= null){			
			StartCoroutine(WaitForPosition(character.transform, npoint.position));

		}else{
			throw new  Exception ("Can't find a caharacter named "+character);
		}
	}

	/// <summary>
	/// Waits half a second, then checks the distance every frame until it is under 0.2 units. A
	/// destroyed character ends the wait at once.
	/// </summary>
	IEnumerator WaitForPosition (Transform character, Vector3 endPosition, string nextMethod = ""){


		GameInfo.current.dm.readyForInput = false;

		bool complete = false;
		yield return new WaitForSeconds (0.5f);
		while (!complete) {
			if(character != null){
				
				float dist = Vector3.Distance (character.position, endPosition); 
				// On arrival, Walk and Run are cleared and the agent speed goes back to 5, undoing
				// a walking speed MoveActor may have set. That reset is skipped while the dialogue
				// is typing, but the wait still completes.
				if(dist< 0.2f){
					if (!GameInfo.current.dm.typing && character.transform.GetComponentInChildren<Animator> () != null) {
						character.transform.GetComponentInChildren<Animator> ().SetBool ("Walk", false);
						character.transform.GetComponentInChildren<Animator> ().SetBool ("Run", false);
						character.GetComponent<NavMeshAgent> ().speed = 5f;
					} 
					complete = true;
				} 
			}else{
				complete = true;
			}
			yield return null;
		}
		StopAction ();
	}





	/// <summary>
	/// Holds the dialogue until the character's animator is back in a resting state. The Animator
	/// is taken from the character's own hierarchy.
	/// </summary>
	public void ParseWaitForAnimation(string characterName){
		GameObject character = GetCharacter(characterName);
		Animator anim = character.GetComponentInChildren<Animator>();

		if(character!= null){			
			StartCoroutine(WaitForAnimation(anim));
		}else{
			throw new  Exception ("Can't find a caharacter named "+character);
		}
	}

	/// <summary>
	/// Waits one second first, so an animation started by the previous line has had time to leave
	/// idle. After that it polls the base layer every frame. A missing animator ends the wait
	/// immediately.
	/// </summary>
	IEnumerator WaitForAnimation (Animator animator, string nextMethod = ""){
		
		GameInfo.current.dm.readyForInput = false;

		bool complete = false;
		yield return new WaitForSeconds (1.0f);
		while (!complete) {
			if (animator != null) {
				// The wait ends only when the state is IdleState or CombatStance and the dialogue
				// manager is not typing; either condition alone keeps polling.
				if (animator.GetCurrentAnimatorStateInfo (0).IsName ("IdleState") || animator.GetCurrentAnimatorStateInfo (0).IsName ("CombatStance")) {
					if (!GameInfo.current.dm.typing) {
						complete = true;
					} 
				} 
			}else{
				complete = true;
			}
			yield return null;
		}

		StopAction ();
	}













	/// <summary>
	/// Behaves like ParseSpawnActor without the log line. Both look the spawn point up among the
	/// narrative points and throw if it is missing. facing goes through SetFacing, so an
	/// unrecognised direction spawns the actor facing Back.
	/// </summary>
	public void ParseSpawnCharacter(string actorName, string transformForSpawning, string facing){

		bool posSet =false;

		Transform narrativePoint = GetNarrativePoint(transformForSpawning);
		NodeDirection dir = SetFacing(facing);

		if(narrativePoint == null){
			throw new Exception ("Could not find a narrativePoint named "+transformForSpawning);
		}

		if(!posSet){
			SpawnActor(actorName,narrativePoint.position, dir);
			posSet = true;
		}
	}



	/// <summary>
	/// Script entry for placing or reactivating an actor at a named narrative point. SpawnActor
	/// handles reuse of existing instances.
	/// </summary>
	public void ParseSpawnActor(string actorName, string transformForSpawning, string facing){

		Debug.Log("ParseSpawnActor: "+ actorName + " " + transformForSpawning);

		bool posSet =false;

		Transform narrativePoint = GetNarrativePoint(transformForSpawning);
		NodeDirection dir = SetFacing(facing);

		if(narrativePoint == null){
			throw new Exception("Could not find a narrativePoint named "+transformForSpawning);
		}

		if(!posSet){
			SpawnActor(actorName,narrativePoint.position, dir);
			posSet = true;
		}
	}


	/// <summary>
	/// Creates or reuses one actor per name. A character case first asks GetCharacter for an
	/// existing instance. If one exists it is reactivated, warped and turned. Otherwise the prefab
	/// Characters/&lt;Name&gt;World is instantiated, warped, turned, parented under container and
	/// added to the dialogue manager's speakersTransform. An unknown name spawns nothing, but
	/// StopAction still runs.
	/// </summary>
	void SpawnActor(string actorName, Vector3 position, NodeDirection facing){
		switch(actorName){
			case "Lorunc":
				loruncGO = GetCharacter("Lorunc");
				if(loruncGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/LoruncWorld");
					loruncGO = GameObject.Instantiate(characterWorld);
					// Warp moves the NavMeshAgent together with the object, so the agent starts
					// its next path from the spawn point.
					loruncGO.GetComponent<NavMeshAgent>().Warp(position);
  					// The rotation is set while the new object still sits at the scene root, so
  					// local and world rotation agree. SetParent keeps that world rotation.
  					loruncGO.transform.localRotation = NodeDirections.ToRotation(facing);
					loruncGO.transform.SetParent(container);
					// Only newly instantiated actors are added here, so a reused actor is not
					// added a second time.
					GameInfo.current.dm.speakersTransform.Add(loruncGO.transform);
				}else{
					loruncGO.SetActive(true);
					loruncGO.GetComponent<NavMeshAgent>().Warp(position);
					loruncGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Iquies":
				iquiesGO = GetCharacter("Iquies");
				if(iquiesGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/IquiesWorld");
					iquiesGO = GameObject.Instantiate(characterWorld);
					iquiesGO.GetComponent<NavMeshAgent>().Warp(position);
					iquiesGO.transform.localRotation = NodeDirections.ToRotation(facing);
					iquiesGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(iquiesGO.transform);
				}else{
					iquiesGO.SetActive(true);
					iquiesGO.GetComponent<NavMeshAgent>().Warp(position);
					iquiesGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Laushani":
				laushaniGO = GetCharacter("Laushani");
				if(laushaniGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/LaushaniWorld");
					laushaniGO = GameObject.Instantiate(characterWorld);
					laushaniGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniGO.transform.localRotation = NodeDirections.ToRotation(facing);
					laushaniGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(laushaniGO.transform);
				}else{
					laushaniGO.SetActive(true);
					laushaniGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

                case "LaushaniA":
				laushaniAGO = GetCharacter("LaushaniA");
				if(laushaniAGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/LaushaniWorld");
					laushaniAGO = GameObject.Instantiate(characterWorld);
                    // All Laushani variants instantiate the same prefab. The rename gives each
                    // clone the unique name GetCharacter searches for, while plain Laushani keeps
                    // the default name LaushaniWorld(Clone).
                    laushaniAGO.name = "LaushaniAWorld(Clone)";
					laushaniAGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniAGO.transform.localRotation = NodeDirections.ToRotation(facing);
					laushaniAGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(laushaniAGO.transform);
				}else{
					laushaniAGO.SetActive(true);
					laushaniAGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniAGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

            case "LaushaniB":
				laushaniBGO = GetCharacter("LaushaniB");
				if(laushaniBGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/LaushaniWorld");
					laushaniBGO = GameObject.Instantiate(characterWorld);
                    laushaniBGO.name = "LaushaniBWorld(Clone)";
					laushaniBGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniBGO.transform.localRotation = NodeDirections.ToRotation(facing);
					laushaniBGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(laushaniBGO.transform);
				}else{
					laushaniBGO.SetActive(true);
					laushaniBGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniBGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

            case "LaushaniC":
				laushaniCGO = GetCharacter("LaushaniC");
				if(laushaniCGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/LaushaniWorld");
					laushaniCGO = GameObject.Instantiate(characterWorld);
                    laushaniCGO.name = "LaushaniCWorld(Clone)";
					laushaniCGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniCGO.transform.localRotation = NodeDirections.ToRotation(facing);
					laushaniCGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(laushaniCGO.transform);
				}else{
					laushaniCGO.SetActive(true);
					laushaniCGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniCGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

            case "LaushaniD":
				laushaniDGO = GetCharacter("LaushaniD");
				if(laushaniDGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/LaushaniWorld");
					laushaniDGO = GameObject.Instantiate(characterWorld);
                    laushaniDGO.name = "LaushaniDWorld(Clone)";
					laushaniDGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniDGO.transform.localRotation = NodeDirections.ToRotation(facing);
					laushaniDGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(laushaniDGO.transform);
				}else{
					laushaniDGO.SetActive(true);
					laushaniDGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniDGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

            case "LaushaniE":
				laushaniEGO = GetCharacter("LaushaniE");
				if(laushaniEGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/LaushaniWorld");
					laushaniEGO = GameObject.Instantiate(characterWorld);
                    laushaniEGO.name = "LaushaniEWorld(Clone)";
					laushaniEGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniEGO.transform.localRotation = NodeDirections.ToRotation(facing);
					laushaniEGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(laushaniEGO.transform);
				}else{
					laushaniEGO.SetActive(true);
					laushaniEGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniEGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

            case "LaushaniF":
				laushaniFGO = GetCharacter("LaushaniF");
				if(laushaniFGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/LaushaniWorld");
					laushaniFGO = GameObject.Instantiate(characterWorld);
                    laushaniFGO.name = "LaushaniFWorld(Clone)";
					laushaniFGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniFGO.transform.localRotation = NodeDirections.ToRotation(facing);
					laushaniFGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(laushaniFGO.transform);
				}else{
					laushaniFGO.SetActive(true);
					laushaniFGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniFGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

            case "LaushaniG":
				laushaniGGO = GetCharacter("LaushaniG");
				if(laushaniGGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/LaushaniWorld");
					laushaniGGO = GameObject.Instantiate(characterWorld);
                    laushaniGGO.name = "LaushaniGWorld(Clone)";
					laushaniGGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniGGO.transform.localRotation = NodeDirections.ToRotation(facing);
					laushaniGGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(laushaniGGO.transform);
				}else{
					laushaniGGO.SetActive(true);
					laushaniGGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniGGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

            case "LaushaniH":
				laushaniHGO = GetCharacter("LaushaniH");
				if(laushaniHGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/LaushaniWorld");
					laushaniHGO = GameObject.Instantiate(characterWorld);
                    laushaniHGO.name = "LaushaniHWorld(Clone)";
					laushaniHGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniHGO.transform.localRotation = NodeDirections.ToRotation(facing);
					laushaniHGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(laushaniHGO.transform);
				}else{
					laushaniHGO.SetActive(true);
					laushaniHGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniHGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

            case "LaushaniI":
				laushaniIGO = GetCharacter("LaushaniI");
				if(laushaniIGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/LaushaniWorld");
					laushaniIGO = GameObject.Instantiate(characterWorld);
                    laushaniIGO.name = "LaushaniIWorld(Clone)";
					laushaniIGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniIGO.transform.localRotation = NodeDirections.ToRotation(facing);
					laushaniIGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(laushaniIGO.transform);
				}else{
					laushaniIGO.SetActive(true);
					laushaniIGO.GetComponent<NavMeshAgent>().Warp(position);
					laushaniIGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Proguros":
				progurosGO = GetCharacter("Proguros");
				if(progurosGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/ProgurosWorld");
					progurosGO = GameObject.Instantiate(characterWorld);
					progurosGO.GetComponent<NavMeshAgent>().Warp(position);
					progurosGO.transform.localRotation = NodeDirections.ToRotation(facing);
					progurosGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(progurosGO.transform);
				}else{
					progurosGO.SetActive(true);
					progurosGO.GetComponent<NavMeshAgent>().Warp(position);
					progurosGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Galina":
				galinaGO = GetCharacter("Galina");
				if(galinaGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/GalinaWorld");
					galinaGO = GameObject.Instantiate(characterWorld);
					galinaGO.GetComponent<NavMeshAgent>().Warp(position);
					galinaGO.transform.localRotation = NodeDirections.ToRotation(facing);
					galinaGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(galinaGO.transform);
				}else{
					galinaGO.SetActive(true);
					galinaGO.GetComponent<NavMeshAgent>().Warp(position);
					galinaGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Berani":
				beraniGO = GetCharacter("Berani");
				if(beraniGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/BeraniWorld");
					beraniGO = GameObject.Instantiate(characterWorld);
					beraniGO.GetComponent<NavMeshAgent>().Warp(position);
					beraniGO.transform.localRotation = NodeDirections.ToRotation(facing);
					beraniGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(beraniGO.transform);
				}else{
					beraniGO.SetActive(true);
					beraniGO.GetComponent<NavMeshAgent>().Warp(position);
					beraniGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Stalos":
				stalosGO = GetCharacter("Stalos");
				if(stalosGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/StalosWorld");
					stalosGO = GameObject.Instantiate(characterWorld);
					stalosGO.GetComponent<NavMeshAgent>().Warp(position);
					stalosGO.transform.localRotation = NodeDirections.ToRotation(facing);
					stalosGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(stalosGO.transform);
				}else{
					stalosGO.SetActive(true);
					stalosGO.GetComponent<NavMeshAgent>().Warp(position);
					stalosGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Ardalia":
				ardaliaGO = GetCharacter("Ardalia");
				if(ardaliaGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/ArdaliaWorld");
					ardaliaGO = GameObject.Instantiate(characterWorld);
					ardaliaGO.GetComponent<NavMeshAgent>().Warp(position);
					ardaliaGO.transform.localRotation = NodeDirections.ToRotation(facing);
					ardaliaGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(ardaliaGO.transform);
				}else{
					ardaliaGO.SetActive(true);
					ardaliaGO.GetComponent<NavMeshAgent>().Warp(position);
					ardaliaGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;
			
			case "Quivaluin":
				quivaluinGO = GetCharacter("Quivaluin");
				if(quivaluinGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/QuivaluinWorld");
					quivaluinGO = GameObject.Instantiate(characterWorld);
					quivaluinGO.GetComponent<NavMeshAgent>().Warp(position);
					quivaluinGO.transform.localRotation = NodeDirections.ToRotation(facing);
					quivaluinGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(quivaluinGO.transform);
				}else{
					quivaluinGO.SetActive(true);
					quivaluinGO.GetComponent<NavMeshAgent>().Warp(position);
					quivaluinGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Gybul":
				gybulGO = GetCharacter("Gybul");
				if(gybulGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/GybulWorld");
					gybulGO = GameObject.Instantiate(characterWorld);
					gybulGO.GetComponent<NavMeshAgent>().Warp(position);
					gybulGO.transform.localRotation = NodeDirections.ToRotation(facing);
					gybulGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(gybulGO.transform);
				}else{
					gybulGO.SetActive(true);
					gybulGO.GetComponent<NavMeshAgent>().Warp(position);
					gybulGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Lumerio":
				lumerioGO = GetCharacter("Lumerio");
				if(lumerioGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/LumerioWorld");
					lumerioGO = GameObject.Instantiate(characterWorld);
					lumerioGO.GetComponent<NavMeshAgent>().Warp(position);
					lumerioGO.transform.localRotation = NodeDirections.ToRotation(facing);
					lumerioGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(lumerioGO.transform);
				}else{
					lumerioGO.SetActive(true);
					lumerioGO.GetComponent<NavMeshAgent>().Warp(position);
					lumerioGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Hoytt":
				hoyttGO = GetCharacter("Hoytt");
				if(hoyttGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/HoyttWorld");
					hoyttGO = GameObject.Instantiate(characterWorld);
					hoyttGO.GetComponent<NavMeshAgent>().Warp(position);
					hoyttGO.transform.localRotation = NodeDirections.ToRotation(facing);
					hoyttGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(hoyttGO.transform);
				}else{
					hoyttGO.SetActive(true);
					hoyttGO.GetComponent<NavMeshAgent>().Warp(position);
					hoyttGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Julgeria":
				julgeriaGO = GetCharacter("Julgeria");
				if(julgeriaGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/JulgeriaWorld");
					julgeriaGO = GameObject.Instantiate(characterWorld);
					julgeriaGO.GetComponent<NavMeshAgent>().Warp(position);
					julgeriaGO.transform.localRotation = NodeDirections.ToRotation(facing);
					julgeriaGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(julgeriaGO.transform);
				}else{
					julgeriaGO.SetActive(true);
					julgeriaGO.GetComponent<NavMeshAgent>().Warp(position);
					julgeriaGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Cyrzy":
				cyrzyGO = GetCharacter("Cyrzy");
				if(cyrzyGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/CyrzyWorld");
					cyrzyGO = GameObject.Instantiate(characterWorld);
					cyrzyGO.GetComponent<NavMeshAgent>().Warp(position);
					cyrzyGO.transform.localRotation = NodeDirections.ToRotation(facing);
					cyrzyGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(cyrzyGO.transform);
				}else{
					cyrzyGO.SetActive(true);
					cyrzyGO.GetComponent<NavMeshAgent>().Warp(position);
					cyrzyGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Rhai":
				rhaiGO = GetCharacter("Rhai");
				if(rhaiGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/RhaiWorld");
					rhaiGO = GameObject.Instantiate(characterWorld);
					rhaiGO.GetComponent<NavMeshAgent>().Warp(position);
					rhaiGO.transform.localRotation = NodeDirections.ToRotation(facing);
					rhaiGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(rhaiGO.transform);
				}else{
					rhaiGO.SetActive(true);
					rhaiGO.GetComponent<NavMeshAgent>().Warp(position);
					rhaiGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Yan":
				yanGO = GetCharacter("Yan");
				if(yanGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/YanWorld");
					yanGO = GameObject.Instantiate(characterWorld);
					yanGO.GetComponent<NavMeshAgent>().Warp(position);
					yanGO.transform.localRotation = NodeDirections.ToRotation(facing);
					yanGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(yanGO.transform);
				}else{
					yanGO.SetActive(true);
					yanGO.GetComponent<NavMeshAgent>().Warp(position);
					yanGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

            case "Waldee":
                waldeeGO = GetCharacter("Waldee");
                if (waldeeGO == null)
                {
					GameObject characterWorld = (GameObject)Resources.Load ("Characters/WaldeeWorld");
					waldeeGO = GameObject.Instantiate (characterWorld);
                    waldeeGO.GetComponent<NavMeshAgent>().Warp(position);
					waldeeGO.transform.localRotation = NodeDirections.ToRotation(facing);
					waldeeGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(waldeeGO.transform);
				}
				else
                {
                    waldeeGO.SetActive(true);
                    waldeeGO.GetComponent<NavMeshAgent>().Warp(position);
					waldeeGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			// Unlike the other character cases, a newly created Dupper is not added to
			// speakersTransform.
			case "Dupper":
				dupperGO = GetCharacter("Dupper");
				if(dupperGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/DupperWorld");
					dupperGO = GameObject.Instantiate(characterWorld);
					dupperGO.GetComponent<NavMeshAgent>().Warp(position);
					dupperGO.transform.localRotation = NodeDirections.ToRotation(facing);
					dupperGO.transform.SetParent(container);
				}else{
					dupperGO.SetActive(true);
					dupperGO.GetComponent<NavMeshAgent>().Warp(position);
					dupperGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

            case "Procuradora":
                procuradoraGO = GetCharacter("Procuradora");
                if (procuradoraGO == null)
                {
					GameObject characterWorld = (GameObject)Resources.Load ("Characters/ProcuradoraWorld");
					procuradoraGO = GameObject.Instantiate (characterWorld);
                    procuradoraGO.GetComponent<NavMeshAgent>().Warp(position);
					procuradoraGO.transform.localRotation = NodeDirections.ToRotation(facing);
					procuradoraGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(procuradoraGO.transform);
				}
				else
                {
                    procuradoraGO.SetActive(true);
                    procuradoraGO.GetComponent<NavMeshAgent>().Warp(position);
					procuradoraGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
                break;

			case "Kaleera":
				kaleeraGO = GetCharacter("Kaleera");
				if(kaleeraGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/KaleeraWorld");
					kaleeraGO = GameObject.Instantiate(characterWorld);
					kaleeraGO.GetComponent<NavMeshAgent>().Warp(position);
					kaleeraGO.transform.localRotation = NodeDirections.ToRotation(facing);
					kaleeraGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(kaleeraGO.transform);
				}else{
					kaleeraGO.SetActive(true);
					kaleeraGO.GetComponent<NavMeshAgent>().Warp(position);
					kaleeraGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Azzur":
				azzurGO = GetCharacter("Azzur");
				if(azzurGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/AzzurWorld");
					azzurGO = GameObject.Instantiate(characterWorld);
					azzurGO.GetComponent<NavMeshAgent>().Warp(position);
					azzurGO.transform.localRotation = NodeDirections.ToRotation(facing);
					azzurGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(azzurGO.transform);
				}else{
					azzurGO.SetActive(true);
					azzurGO.GetComponent<NavMeshAgent>().Warp(position);
					azzurGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Tym":
				tymGO = GetCharacter("Tym");
				if(tymGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/TymWorld");
					tymGO = GameObject.Instantiate(characterWorld);
					tymGO.GetComponent<NavMeshAgent>().Warp(position);
					tymGO.transform.localRotation = NodeDirections.ToRotation(facing);
					tymGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(tymGO.transform);
				}else{
					tymGO.SetActive(true);
					tymGO.GetComponent<NavMeshAgent>().Warp(position);
					tymGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Egratus":
				egratusGO = GetCharacter("Egratus");
				if(egratusGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/EgratusWorld");
					egratusGO = GameObject.Instantiate(characterWorld);
					egratusGO.GetComponent<NavMeshAgent>().Warp(position);
					egratusGO.transform.localRotation = NodeDirections.ToRotation(facing);
					egratusGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(egratusGO.transform);
				}else{
					egratusGO.SetActive(true);
					egratusGO.GetComponent<NavMeshAgent>().Warp(position);
					egratusGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			// Accented spelling of the same name. Both spellings share egratusGO and the
			// EgratusWorld prefab.
			case "Égratus":
				egratusGO = GetCharacter("Egratus");
				if(egratusGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/EgratusWorld");
					egratusGO = GameObject.Instantiate(characterWorld);
					egratusGO.GetComponent<NavMeshAgent>().Warp(position);
					egratusGO.transform.localRotation = NodeDirections.ToRotation(facing);
					egratusGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(egratusGO.transform);
				}else{
					egratusGO.SetActive(true);
					egratusGO.GetComponent<NavMeshAgent>().Warp(position);
					egratusGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Hybradis":
				hybradisGO = GetCharacter("Hybradis");
				if(hybradisGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/HybradisWorld");
					hybradisGO = GameObject.Instantiate(characterWorld);
					hybradisGO.GetComponent<NavMeshAgent>().Warp(position);
					hybradisGO.transform.localRotation = NodeDirections.ToRotation(facing);
					hybradisGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(hybradisGO.transform);
				}else{
					hybradisGO.SetActive(true);
					hybradisGO.GetComponent<NavMeshAgent>().Warp(position);
					hybradisGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Virnoy":
				virnoyGO = GetCharacter("Virnoy");
				if(virnoyGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/VirnoyWorld");
					virnoyGO = GameObject.Instantiate(characterWorld);
					virnoyGO.GetComponent<NavMeshAgent>().Warp(position);
					virnoyGO.transform.localRotation = NodeDirections.ToRotation(facing);
					virnoyGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(virnoyGO.transform);
				}else{
					virnoyGO.SetActive(true);
					virnoyGO.GetComponent<NavMeshAgent>().Warp(position);
					virnoyGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Kartik":
				kartikGO = GetCharacter("Kartik");
				if(kartikGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/KartikWorld");
					kartikGO = GameObject.Instantiate(characterWorld);
					kartikGO.GetComponent<NavMeshAgent>().Warp(position);
					kartikGO.transform.localRotation = NodeDirections.ToRotation(facing);
					kartikGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(kartikGO.transform);
				}else{
					kartikGO.SetActive(true);
					kartikGO.GetComponent<NavMeshAgent>().Warp(position);
					kartikGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Velrossia":
				velrossiaGO = GetCharacter("Velrossia");
				if(velrossiaGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/VelrossiaWorld");
					velrossiaGO = GameObject.Instantiate(characterWorld);
					velrossiaGO.GetComponent<NavMeshAgent>().Warp(position);
					velrossiaGO.transform.localRotation = NodeDirections.ToRotation(facing);
					velrossiaGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(velrossiaGO.transform);
				}else{
					velrossiaGO.SetActive(true);
					velrossiaGO.GetComponent<NavMeshAgent>().Warp(position);
					velrossiaGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Pelbior":
				pelbiorGO = GetCharacter("Pelbior");
				if(pelbiorGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/PelbiorWorld");
					pelbiorGO = GameObject.Instantiate(characterWorld);
					pelbiorGO.GetComponent<NavMeshAgent>().Warp(position);
					pelbiorGO.transform.localRotation = NodeDirections.ToRotation(facing);
					pelbiorGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(pelbiorGO.transform);
				}else{
					pelbiorGO.SetActive(true);
					pelbiorGO.GetComponent<NavMeshAgent>().Warp(position);
					pelbiorGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

                case "Miara":
				miaraGO = GetCharacter("Miara");
				if(miaraGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/MiaraWorld");
					miaraGO = GameObject.Instantiate(characterWorld);
					miaraGO.GetComponent<NavMeshAgent>().Warp(position);
					miaraGO.transform.localRotation = NodeDirections.ToRotation(facing);
					miaraGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(miaraGO.transform);
				}else{
					miaraGO.SetActive(true);
					miaraGO.GetComponent<NavMeshAgent>().Warp(position);
					miaraGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

                case "Mustrond":
				mustrondGO = GetCharacter("Mustrond");
				if(mustrondGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/MustrondWorld");
					mustrondGO = GameObject.Instantiate(characterWorld);
					mustrondGO.GetComponent<NavMeshAgent>().Warp(position);
					mustrondGO.transform.localRotation = NodeDirections.ToRotation(facing);
					mustrondGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(mustrondGO.transform);
				}else{
					mustrondGO.SetActive(true);
					mustrondGO.GetComponent<NavMeshAgent>().Warp(position);
					mustrondGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

                case "Cekris":
				cekrisGO = GetCharacter("Cekris");
				if(cekrisGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/CekrisWorld");
					cekrisGO = GameObject.Instantiate(characterWorld);
					cekrisGO.GetComponent<NavMeshAgent>().Warp(position);
					cekrisGO.transform.localRotation = NodeDirections.ToRotation(facing);
					cekrisGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(cekrisGO.transform);
				}else{
					cekrisGO.SetActive(true);
					cekrisGO.GetComponent<NavMeshAgent>().Warp(position);
					cekrisGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

                case "Tollvus":
				tollvusGO = GetCharacter("Tollvus");
				if(tollvusGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/TollvusWorld");
					tollvusGO = GameObject.Instantiate(characterWorld);
					tollvusGO.GetComponent<NavMeshAgent>().Warp(position);
					tollvusGO.transform.localRotation = NodeDirections.ToRotation(facing);
					tollvusGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(tollvusGO.transform);
				}else{
					tollvusGO.SetActive(true);
					tollvusGO.GetComponent<NavMeshAgent>().Warp(position);
					tollvusGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;
                case "Shirone":
				shironeGO = GetCharacter("Shirone");
				if(shironeGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/ShironeWorld");
					shironeGO = GameObject.Instantiate(characterWorld);
					shironeGO.GetComponent<NavMeshAgent>().Warp(position);
					shironeGO.transform.localRotation = NodeDirections.ToRotation(facing);
					shironeGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(shironeGO.transform);
				}else{
					shironeGO.SetActive(true);
					shironeGO.GetComponent<NavMeshAgent>().Warp(position);
					shironeGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;
            case "Procurador":
                procuradorGO = GetCharacter("Procurador");
                if (procuradorGO == null)
                {
                    GameObject characterWorld = (GameObject)Resources.Load("Characters/ProcuradorWorld");
                    procuradorGO = GameObject.Instantiate(characterWorld);
                    procuradorGO.GetComponent<NavMeshAgent>().Warp(position);
                    procuradorGO.transform.localRotation = NodeDirections.ToRotation(facing);
                    procuradorGO.transform.SetParent(container);
                    GameInfo.current.dm.speakersTransform.Add(procuradorGO.transform);
                }
                else
                {
                    procuradorGO.SetActive(true);
                    procuradorGO.GetComponent<NavMeshAgent>().Warp(position);
                    procuradorGO.transform.localRotation = NodeDirections.ToRotation(facing);
                }
                break;
            case "Iria":
                iriaGO = GetCharacter("Iria");
                if (iriaGO == null)
                {
                    GameObject characterWorld = (GameObject)Resources.Load("Characters/IriaWorld");
                    iriaGO = GameObject.Instantiate(characterWorld);
                    iriaGO.GetComponent<NavMeshAgent>().Warp(position);
                    iriaGO.transform.localRotation = NodeDirections.ToRotation(facing);
                    iriaGO.transform.SetParent(container);
                    GameInfo.current.dm.speakersTransform.Add(iriaGO.transform);
                }
                else
                {
                    iriaGO.SetActive(true);
                    iriaGO.GetComponent<NavMeshAgent>().Warp(position);
                    iriaGO.transform.localRotation = NodeDirections.ToRotation(facing);
                }
                break;

			case "Paladia":
				paladiaGO = GetCharacter("Paladia");
				if(paladiaGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("Characters/PaladiaWorld");
					paladiaGO = GameObject.Instantiate(characterWorld);
					paladiaGO.GetComponent<NavMeshAgent>().Warp(position);
					paladiaGO.transform.localRotation = NodeDirections.ToRotation(facing);
					paladiaGO.transform.SetParent(container);
					GameInfo.current.dm.speakersTransform.Add(paladiaGO.transform);
				}else{
					paladiaGO.SetActive(true);
					paladiaGO.GetComponent<NavMeshAgent>().Warp(position);
					paladiaGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;
            case "GuardiaShinnEspada":
                guardiaShinnEspadaGO = GetCharacter("GuardiaShinnEspada");
                if (guardiaShinnEspadaGO == null)
                {
                    GameObject characterWorld = (GameObject)Resources.Load("Characters/GuardiaShinnEspadaWorld");
                    guardiaShinnEspadaGO = GameObject.Instantiate(characterWorld);
                    guardiaShinnEspadaGO.GetComponent<NavMeshAgent>().Warp(position);
                    guardiaShinnEspadaGO.transform.localRotation = NodeDirections.ToRotation(facing);
                    guardiaShinnEspadaGO.transform.SetParent(container);
                    GameInfo.current.dm.speakersTransform.Add(guardiaShinnEspadaGO.transform);
                }
                else
                {
                    guardiaShinnEspadaGO.SetActive(true);
                    guardiaShinnEspadaGO.GetComponent<NavMeshAgent>().Warp(position);
                    guardiaShinnEspadaGO.transform.localRotation = NodeDirections.ToRotation(facing);
                }
                break;
            case "GuardiaShinnLanza":
                guardiaShinnLanzaGO = GetCharacter("GuardiaShinnLanza");
                if (guardiaShinnLanzaGO == null)
                {
                    GameObject characterWorld = (GameObject)Resources.Load("Characters/GuardiaShinnLanzaWorld");
                    guardiaShinnLanzaGO = GameObject.Instantiate(characterWorld);
                    guardiaShinnLanzaGO.GetComponent<NavMeshAgent>().Warp(position);
                    guardiaShinnLanzaGO.transform.localRotation = NodeDirections.ToRotation(facing);
                    guardiaShinnLanzaGO.transform.SetParent(container);
                    GameInfo.current.dm.speakersTransform.Add(guardiaShinnLanzaGO.transform);
                }
                else
                {
                    guardiaShinnLanzaGO.SetActive(true);
                    guardiaShinnLanzaGO.GetComponent<NavMeshAgent>().Warp(position);
                    guardiaShinnLanzaGO.transform.localRotation = NodeDirections.ToRotation(facing);
                }
                break;
            case "GuardiaShinn":
                guardiaShinnGO = GetCharacter("GuardiaShinn");
                if (guardiaShinnGO == null)
                {
                    GameObject characterWorld = (GameObject)Resources.Load("Characters/GuardiaShinnWorld");
                    guardiaShinnGO = GameObject.Instantiate(characterWorld);
                    guardiaShinnGO.GetComponent<NavMeshAgent>().Warp(position);
                    guardiaShinnGO.transform.localRotation = NodeDirections.ToRotation(facing);
                    guardiaShinnGO.transform.SetParent(container);
                    GameInfo.current.dm.speakersTransform.Add(guardiaShinnGO.transform);
                }
                else
                {
                    guardiaShinnGO.SetActive(true);
                    guardiaShinnGO.GetComponent<NavMeshAgent>().Warp(position);
                    guardiaShinnGO.transform.localRotation = NodeDirections.ToRotation(facing);
                }
                break;
            case "ProMaquina":
                proMaquinaGO = GetCharacter("ProMaquina");
                if (proMaquinaGO == null)
                {
                    // The prefab and clone name are spelled PromaquinaWorld, and GetCharacter
                    // searches for the same spelling.
                    GameObject characterWorld = (GameObject)Resources.Load("Characters/PromaquinaWorld");
                    proMaquinaGO = GameObject.Instantiate(characterWorld);
                    proMaquinaGO.GetComponent<NavMeshAgent>().Warp(position);
                    proMaquinaGO.transform.localRotation = NodeDirections.ToRotation(facing);
                    proMaquinaGO.transform.SetParent(container);
                    GameInfo.current.dm.speakersTransform.Add(proMaquinaGO.transform);
                }
                else
                {
                    proMaquinaGO.SetActive(true);
                    proMaquinaGO.GetComponent<NavMeshAgent>().Warp(position);
                    proMaquinaGO.transform.localRotation = NodeDirections.ToRotation(facing);
                }
                break;
            // The script name Ivanquil maps to the ShadowQuivaluin prefab and field, and
            // GetCharacter uses the same mapping.
            case "Ivanquil":
                //Este es el Ivanquil SHADOW, el único en el juego.
                shadowQuivaluinGO = GetCharacter("Ivanquil");
                if (shadowQuivaluinGO == null)
                {
                    GameObject characterWorld = (GameObject)Resources.Load("Characters/ShadowQuivaluinWorld");
                    shadowQuivaluinGO = GameObject.Instantiate(characterWorld);
                    shadowQuivaluinGO.GetComponent<NavMeshAgent>().Warp(position);
                    shadowQuivaluinGO.transform.localRotation = NodeDirections.ToRotation(facing);
                    shadowQuivaluinGO.transform.SetParent(container);
                    GameInfo.current.dm.speakersTransform.Add(shadowQuivaluinGO.transform);
                }
                else
                {
                    shadowQuivaluinGO.SetActive(true);
                    shadowQuivaluinGO.GetComponent<NavMeshAgent>().Warp(position);
                    shadowQuivaluinGO.transform.localRotation = NodeDirections.ToRotation(facing);
                }
				break;



			// Enemigos:
			case "Enemy":
				// Enemy cases check only their own field, not GetCharacter, and never register
				// with speakersTransform. Plain Enemy instantiates the bare EnemyNode prefab with
				// no model under it.
				if(enemyGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("EnemyNode");
					enemyGO = GameObject.Instantiate(characterWorld);
					enemyGO.GetComponent<NavMeshAgent>().Warp(position);
					enemyGO.transform.localRotation = NodeDirections.ToRotation(facing);
					enemyGO.transform.SetParent(container);
				}else{
					enemyGO.SetActive(true);
					enemyGO.GetComponent<NavMeshAgent>().Warp(position);
					enemyGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;
			case "Gorien":
				// This case shares enemyGO with Enemy, Odritum, Germaspora, Melkonet and
				// BlackKnight. A model is attached only when the node is first created, so
				// spawning a second generic name moves the existing node and keeps its first
				// model.
				if(enemyGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("EnemyNode");
					enemyGO = GameObject.Instantiate(characterWorld);
					GameObject charWorld = (GameObject)Resources.Load("WorldEnemies/gorienWorld");
					GameObject char_Go = GameObject.Instantiate(charWorld);
					// The model is parented inside the EnemyNode wrapper and zeroed, so the
					// wrapper's NavMeshAgent moves both together.
					char_Go.transform.SetParent(enemyGO.transform);
					char_Go.transform.localPosition = Vector3.zero;
					char_Go.transform.localRotation = Quaternion.identity;
					enemyGO.GetComponent<NavMeshAgent>().Warp(position);
					enemyGO.transform.localRotation = NodeDirections.ToRotation(facing);
					enemyGO.transform.SetParent(container);
				}else{
					enemyGO.SetActive(true);
					enemyGO.GetComponent<NavMeshAgent>().Warp(position);
					enemyGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "GorienA":
				if(gorienA == null){
					GameObject characterWorld = (GameObject)Resources.Load("EnemyNode");
					gorienA = GameObject.Instantiate(characterWorld);
					GameObject charWorld = (GameObject)Resources.Load("WorldEnemies/gorienWorld");
					GameObject char_Go = GameObject.Instantiate(charWorld);
					char_Go.transform.SetParent(gorienA.transform);
					// Renamed so that GetCharacter's scene search for "GorienA" finds it when the
					// field is empty.
					gorienA.name = "GorienA";
					char_Go.transform.localPosition = Vector3.zero;
					char_Go.transform.localRotation = Quaternion.identity;
					gorienA.GetComponent<NavMeshAgent>().Warp(position);
					gorienA.transform.localRotation = NodeDirections.ToRotation(facing);
					gorienA.transform.SetParent(container);
				}else{
					gorienA.SetActive(true);
					gorienA.GetComponent<NavMeshAgent>().Warp(position);
					gorienA.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;
				
			case "GorienB":
				if(gorienB == null){
					GameObject characterWorld = (GameObject)Resources.Load("EnemyNode");
					gorienB = GameObject.Instantiate(characterWorld);
					GameObject charWorld = (GameObject)Resources.Load("WorldEnemies/gorienWorld");
					GameObject char_Go = GameObject.Instantiate(charWorld);
					char_Go.transform.SetParent(gorienB.transform);
					gorienB.name = "GorienB";
					char_Go.transform.localPosition = Vector3.zero;
					char_Go.transform.localRotation = Quaternion.identity;
					gorienB.GetComponent<NavMeshAgent>().Warp(position);
					gorienB.transform.localRotation = NodeDirections.ToRotation(facing);
					gorienB.transform.SetParent(container);
				}else{
					gorienB.SetActive(true);
					gorienB.GetComponent<NavMeshAgent>().Warp(position);
					gorienB.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;
				
			case "Odritum":
				if(enemyGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("EnemyNode");
					enemyGO = GameObject.Instantiate(characterWorld);
					GameObject charWorld = (GameObject)Resources.Load("WorldEnemies/Odritum_World");
					GameObject char_Go = GameObject.Instantiate(charWorld);
					char_Go.transform.SetParent(enemyGO.transform);
					char_Go.transform.localPosition = Vector3.zero;
					char_Go.transform.localRotation = Quaternion.identity;
					enemyGO.GetComponent<NavMeshAgent>().Warp(position);
					enemyGO.transform.localRotation = NodeDirections.ToRotation(facing);
					enemyGO.transform.SetParent(container);
				}else{
					enemyGO.SetActive(true);
					enemyGO.GetComponent<NavMeshAgent>().Warp(position);
					enemyGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "Odritum_Pinzon":
				if(odritumPinzon == null){
					GameObject characterWorld = (GameObject)Resources.Load("EnemyNode");
					odritumPinzon = GameObject.Instantiate(characterWorld);
					GameObject charWorld = (GameObject)Resources.Load("WorldEnemies/Odritum_PinzonWorld");
					GameObject char_Go = GameObject.Instantiate(charWorld);
					char_Go.transform.SetParent(odritumPinzon.transform);
					odritumPinzon.name = "Odritum_Pinzon";
					char_Go.transform.localPosition = Vector3.zero;
					char_Go.transform.localRotation = Quaternion.identity;
					odritumPinzon.GetComponent<NavMeshAgent>().Warp(position);
					odritumPinzon.transform.localRotation = NodeDirections.ToRotation(facing);
					odritumPinzon.transform.SetParent(container);
				}else{
					odritumPinzon.SetActive(true);
					odritumPinzon.GetComponent<NavMeshAgent>().Warp(position);
					odritumPinzon.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;
				
			case "Germaspora":
				if(enemyGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("EnemyNode");
					enemyGO = GameObject.Instantiate(characterWorld);
					GameObject charWorld = (GameObject)Resources.Load("WorldEnemies/GermasporaWorld");
					GameObject char_Go = GameObject.Instantiate(charWorld);
					char_Go.transform.SetParent(enemyGO.transform);
					char_Go.transform.localPosition = Vector3.zero;
					char_Go.transform.localRotation = Quaternion.identity;
					enemyGO.GetComponent<NavMeshAgent>().Warp(position);
					enemyGO.transform.localRotation = NodeDirections.ToRotation(facing);
					enemyGO.transform.SetParent(container);
				}else{
					enemyGO.SetActive(true);
					enemyGO.GetComponent<NavMeshAgent>().Warp(position);
					enemyGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;
				
			case "Melkonet":
				if(enemyGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("EnemyNode");
					enemyGO = GameObject.Instantiate(characterWorld);
					GameObject charWorld = (GameObject)Resources.Load("WorldEnemies/MelkonetWorld");
					GameObject char_Go = GameObject.Instantiate(charWorld);
					char_Go.transform.SetParent(enemyGO.transform);
					char_Go.transform.localPosition = Vector3.zero;
					char_Go.transform.localRotation = Quaternion.identity;
					enemyGO.GetComponent<NavMeshAgent>().Warp(position);
					enemyGO.transform.localRotation = NodeDirections.ToRotation(facing);
					enemyGO.transform.SetParent(container);
				}else{
					enemyGO.SetActive(true);
					enemyGO.GetComponent<NavMeshAgent>().Warp(position);
					enemyGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;

			case "BlackKnight":
				if(enemyGO == null){
					GameObject characterWorld = (GameObject)Resources.Load("EnemyNode");
					enemyGO = GameObject.Instantiate(characterWorld);
					GameObject charWorld = (GameObject)Resources.Load("WorldEnemies/BlackKnight_World");
					GameObject char_Go = GameObject.Instantiate(charWorld);
					char_Go.transform.SetParent(enemyGO.transform);
					char_Go.transform.localPosition = Vector3.zero;
					char_Go.transform.localRotation = Quaternion.identity;
					enemyGO.GetComponent<NavMeshAgent>().Warp(position);
					enemyGO.transform.localRotation = NodeDirections.ToRotation(facing);
					enemyGO.transform.SetParent(container);
				}else{
					enemyGO.SetActive(true);
					enemyGO.GetComponent<NavMeshAgent>().Warp(position);
					enemyGO.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;
				
			case "BlackKnight1":
				if(blackKnight1 == null){
					GameObject characterWorld = (GameObject)Resources.Load("EnemyNode");
					blackKnight1 = GameObject.Instantiate(characterWorld);
					GameObject charWorld = (GameObject)Resources.Load("WorldEnemies/BlackKnight_World");
					GameObject char_Go = GameObject.Instantiate(charWorld);
					char_Go.transform.SetParent(blackKnight1.transform);
					char_Go.transform.localPosition = Vector3.zero;
					char_Go.transform.localRotation = Quaternion.identity;
					blackKnight1.GetComponent<NavMeshAgent>().Warp(position);
					blackKnight1.transform.localRotation = NodeDirections.ToRotation(facing);
					blackKnight1.transform.SetParent(container);
					// Renamed to BlackKnight1, the same name GetCharacter's scene search uses.
					blackKnight1.name = "BlackKnight1";
				}else{
					blackKnight1.SetActive(true);
					blackKnight1.GetComponent<NavMeshAgent>().Warp(position);
					blackKnight1.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;
				
			case "BlackKnight2":
				if(blackKnight2 == null){
					GameObject characterWorld = (GameObject)Resources.Load("EnemyNode");
					blackKnight2 = GameObject.Instantiate(characterWorld);
					GameObject charWorld = (GameObject)Resources.Load("WorldEnemies/BlackKnight_World");
					GameObject char_Go = GameObject.Instantiate(charWorld);
					char_Go.transform.SetParent(blackKnight2.transform);
					char_Go.transform.localPosition = Vector3.zero;
					char_Go.transform.localRotation = Quaternion.identity;
					blackKnight2.GetComponent<NavMeshAgent>().Warp(position);
					blackKnight2.transform.localRotation = NodeDirections.ToRotation(facing);
					blackKnight2.transform.SetParent(container);
					blackKnight2.name = "BlackKnight2";
				}else{
					blackKnight2.SetActive(true);
					blackKnight2.GetComponent<NavMeshAgent>().Warp(position);
					blackKnight2.transform.localRotation = NodeDirections.ToRotation(facing);
				}
				break;


		}
		// Spawning is instant, so the action completes in the same call for every name, including
		// unknown ones.
		StopAction();
	}















	/// <summary>
	/// nodeID must hold at least three comma-separated integers. Example: "4,0,7" becomes
	/// IntVector3(4,0,7), and LinkEnemyToCombat then looks for GridLayer0/Node_4_7, so y picks the
	/// layer and x and z name the node. eventIndex is a position in that node's event list.
	/// </summary>
	public void ParseLinkEnemyToCombat(string enemyName, string nodeID, string eventIndex){
		Debug.Log ("ParseLinkEnemy: " + enemyName + " " + nodeID + " " + eventIndex);
		GameObject character = GetCharacter(enemyName);
		// Fewer than three tokens make the IntVector3 construction below index past the end of
		// parsedNode and throw.
		string[] splittedNode = nodeID.Split (',');
		int[] parsedNode = new int[splittedNode.Length];
		for (int i = 0; i < splittedNode.Length; i++) {
			parsedNode [i] = -1;
			int.TryParse (splittedNode [i], out parsedNode [i]);
			if (parsedNode[i] == -1){
				throw new  Exception ("Could not parse numbers[" + i + "]("+splittedNode[i]+") into an 'int'");
			}
		}

		IntVector3 node = new IntVector3 (parsedNode [0], parsedNode [1], parsedNode [2]);

		int parsedIndex = -1;
		int.TryParse (eventIndex, out parsedIndex);

		if(character!= null){			
			if (parsedIndex != -1) {
				LinkEnemyToCombat (character, node, parsedIndex);
			} else {
				throw new  Exception ("LinkEnemyToCombat --parsedNumber == -1");
			}
		}else{
			throw new  Exception ("LinkEnemyToCombat --Linked Enemy is NULL");
		}
	}

	/// <summary>
	/// Finds the grid by its Grid tag and the node by its layer and node names. A missing layer or
	/// node makes the chained Find throw.
	/// </summary>
	void LinkEnemyToCombat(GameObject enemyGameObject, IntVector3 nodeID, int eventIndex){
		Transform grid = GameObject.FindGameObjectWithTag ("Grid").transform;
		WorldNode node = grid.Find ("GridLayer" + nodeID.y).Find ("Node_" + nodeID.x + "_" + nodeID.z).GetComponent<WorldNode> ();

		// An eventIndex past the end of myEvents links nothing, yet StopAction still runs below.
		if (node.myEvents.Count > eventIndex) {
			EventSO ev = node.myEvents [eventIndex];

			ev.linkedGameObjects.Add (enemyGameObject);
		}

		StopAction ();
	}













	/// <summary>
	/// Destroys the actor found by name. An unknown name throws.
	/// </summary>
	public void ParseRemoveActor(string characterName){
		GameObject character = GetCharacter(characterName);

		if(character!= null){			
			RemoveActor(character);

		}else{
			throw new  Exception ("Can't find a caharacter named "+character);
		}
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame. After that the cached field compares equal to
	/// null under Unity's rules, so GetCharacter falls back to a scene search and a later
	/// SpawnActor creates a fresh instance.
	/// </summary>
	void RemoveActor(GameObject characterToRemove){
		Destroy(characterToRemove);
		StopAction ();
	}

	/// <summary>
	/// Two-argument form. Execute requires every parameter to be written, so this is how a script
	/// moves an actor at running speed without giving the walking flag.
	/// </summary>
	public void ParseMoveCharacter(string actorName, string transformToMove){
		ParseMoveActor (actorName, transformToMove);
	}

	/// <summary>
	/// The point is looked up before the walking flag is validated, so a missing point is logged
	/// first, but the flag error is the one thrown.
	/// </summary>
	public void ParseMoveActor(string actorName, string transformToMove, string walking = "false"){
        Transform narrativeP = GetNarrativePoint(transformToMove);
        bool wal = false;
        // Only the exact lowercase strings "true" and "false" are accepted. "True" or "1" log and
        // throw.
        if (walking == "false") {wal = false;} else if (walking == "true"){wal = true;} else { Debug.Log("NarrativeAction.ParseMoveActor 'walking' paramenter not set properly (should be either 'true' or 'false'), it is "+walking); throw new Exception(); }

        if(narrativeP!= null){			
            Debug.Log("MOVEACTOR: " + actorName + " " + narrativeP.name);
			MoveActor(actorName,narrativeP.position, wal);
		}else{
			throw new  Exception ("Could not find a narrativePoint named "+transformToMove);
		}
	}




	public void ParseEquipWeapon(string actorName, string weaponId){
		EquipWeapon (actorName, weaponId);
	}




	/// <summary>
	/// Only Galina, Stalos and Berani have weapon lists. Any other actor leaves weapons null and
	/// nothing is equipped, but the action still completes.
	/// </summary>
	public void EquipWeapon(string actorName, string weaponId){

		WeaponItemData[] weapons = null;
		WeaponItemData weapon = null;

		switch (actorName) {
		case "Galina":
			weapons = ArtisticVariablesController.current.GetComponent<EquipableItems_Variables> ().galinaWeapons.GetComponent<EquipableWeapon> ().weapon;
			break;
		case "Stalos":
			weapons = ArtisticVariablesController.current.GetComponent<EquipableItems_Variables> ().stalosWeapons.GetComponent<EquipableWeapon> ().weapon;
			break;
		case "Berani":
			weapons = ArtisticVariablesController.current.GetComponent<EquipableItems_Variables> ().beraniWeapons.GetComponent<EquipableWeapon> ().weapon;
			break;

		}
		if (weapons != null) {
			// int.Parse throws on non-numeric text. The index is then bounds-checked: with three
			// weapons, "2" equips the last one and "3" changes nothing.
			if (int.Parse (weaponId) < weapons.Length && int.Parse (weaponId) >= 0) {
				weapon = weapons [int.Parse (weaponId)];

				switch (actorName) {
				case "Galina":
					StatsGameObject.current.galinaStats.equipedWeapon = weapon;
					break;
				case "Stalos":
					StatsGameObject.current.stalosStats.equipedWeapon = weapon;
					break;
				case "Berani":
					StatsGameObject.current.beraniStats.equipedWeapon = weapon;
					break;
				}
			}
		}
		StopAction ();

	}


	/// <summary>
	/// Starts a gradual turn to one of the four facings. multiplier scales the turn speed, so "2"
	/// turns at 300 degrees per second.
	/// </summary>
	public void ParseFacingActor(string actorName, string facing, string multiplier = "1"){

		GameObject actor = GetCharacter(actorName);

        if (actor!= null){            
            NodeDirection dir = SetFacing(facing);
			float mult = 1.0f;
			float.TryParse (multiplier, out mult);
			FacingActor(actor, dir, mult);
		}else{
			throw new  Exception ("Can't find a caharacter named "+actor);
		}
	}

	/// <summary>
	/// Sets Walk so the character animates while it turns, and RotateActor clears Walk when done.
	/// This coroutine is not recorded in actorsMovement, so ActorLookAt can't stop it.
	/// </summary>
	void FacingActor(GameObject actor, NodeDirection facing, float multiplier){
		actor.GetComponentInChildren<Animator>().SetBool("Walk",true);
		StartCoroutine(RotateActor(actor.transform, NodeDirections.ToRotation(facing), multiplier));

	}




    /// <summary>
    /// The target is looked up among the narrative points first. If none matches, a direct child of
    /// container with that exact name is used instead.
    /// </summary>
    public void ParseActorLookAt(string actorName, string narrativePoint, string multiplier = "1"){
		GameObject actor = GetCharacter(actorName);
		Transform nPoint = GetNarrativePoint (narrativePoint);

		if (actor != null) {
			if (nPoint != null) {
				float mult = 1.0f;
				float.TryParse (multiplier, out mult);
				ActorLookAt (actor, nPoint, mult);
			} else {
				// The loop doesn't stop at a match, so when several children share the name, the
				// last one wins.
				for (int i = 0; i < container.childCount; i++) {
					if (container.GetChild (i).name == narrativePoint) {
						nPoint = container.GetChild (i);
					}
				}
				if (nPoint != null) {
					float mult = 1.0f;
					float.TryParse (multiplier, out mult);
					ActorLookAt (actor, nPoint, mult);
				} else {
					throw new Exception ("Can't find a transform named " + narrativePoint);
				}
			}
		} else {
			throw new  Exception ("Can't find a caharacter named "+actor);
		}
    }
        
	/// <summary>
	/// Turns the actor toward a target's position and completes when RotateActor does.
	/// </summary>
	void ActorLookAt(GameObject actor, Transform thingToLookAt, float multiplier) {

		
		actor.GetComponentInChildren<Animator>().SetBool("Walk",true);

		// The direction includes any height difference between actor and target, so the target
		// rotation can tilt as well as turn.
		Quaternion rotation = Quaternion.LookRotation((thingToLookAt.position - actor.transform.position).normalized);
        string tag = actor.tag;

        // Any rotation coroutine already stored under the actor's tag is stopped and removed
        // before the new one is stored, so repeated look-at commands don't fight. Actors that
        // share a tag also share this slot.
        for (int i=0; i < GameInfo.current.dm.actorsMovement.Count; i++)
        {
            if (GameInfo.current.dm.actorsMovement[i].First == tag)
            {
                StopCoroutine(GameInfo.current.dm.actorsMovement[i].Second);
                GameInfo.current.dm.actorsMovement.RemoveAt(i);
                break;
            }
        }
        // Records the new coroutine under the tag so the next ActorLookAt for this actor can stop
        // it.
        GameInfo.current.dm.actorsMovement.Add(new Pair<string, Coroutine>(tag, StartCoroutine(RotateActor(actor.transform, rotation, multiplier))));
	}






	/// <summary>
	/// Turns around the vertical axis at rotationSpeed times multiplier until the actor is within
	/// rotationMargin of the target, then snaps to the target rotation and completes the action.
	/// </summary>
	IEnumerator RotateActor(Transform actor, Quaternion rotation, float multiplier){


		bool isRotating = true;

		Vector3 forwardA = actor.localRotation * Vector3.forward;
		Vector3 forwardB = rotation * Vector3.forward;

		// Yaw in degrees is taken from each forward vector's x and z through Atan2, which ignores
		// any tilt.
		float angleA = Mathf.Atan2(forwardA.x, forwardA.z);
		float angleB = Mathf.Atan2(forwardB.x, forwardB.z);

		angleA *= Mathf.Rad2Deg;
		angleB *= Mathf.Rad2Deg;

		// Mathf.DeltaAngle returns the shortest signed difference, between -180 and 180. Example:
		// from yaw 0 to yaw 90 the difference is +90, so the turn runs at +150 degrees per second
		// and, with multiplier 1, gets within 10 degrees after about 0.53 seconds.
		float tempROT = Mathf.DeltaAngle(angleA, angleB);

		if (tempROT < 0.0F)
		{
			// currentRot is a field, so a rotation started later sets the turn direction for every
			// RotateActor still running.
			currentRot = rotationSpeed * -1;

		}
		else
		{
			currentRot = rotationSpeed;
		}



		while (isRotating){

			float QA = Quaternion.Angle(actor.localRotation, rotation);
            // The margin check happens before this frame's step, so one more step is applied after
            // the margin is reached. The snap after the loop removes any overshoot.
            if (QA<rotationMargin){
				isRotating = false;
			}

			// Rotate turns in the actor's own space; speed times deltaTime keeps the turn rate
			// independent of frame rate.
			actor.Rotate(0.0f, currentRot*Time.deltaTime*multiplier,0.0f);

			yield return null;

		}
        // Snapping guarantees the final facing is exact, whatever the last step left.
        actor.localRotation = rotation;
        // Expects the Animator on the actor's first child.
        actor.transform.GetChild(0).GetComponent<Animator>().SetBool("Walk", false);
        StopAction();
	}





	/// <summary>
	/// Finds the child Fogata_NodoDescanso under the current node. SetFire only raises that
	/// component's changeState flag.
	/// </summary>
	public void ParseSetFire(){
		NodoDescanso_FX fire = GameInfo.current.node.transform.Find("Fogata_NodoDescanso").GetComponent<NodoDescanso_FX>();
		SetFire (fire);
	}

	void SetFire(NodoDescanso_FX fire){
		fire.changeState = true;
		StopAction ();
	}




	/// <summary>
	/// Sends the actor's NavMeshAgent toward the destination and ends the action at once, so the
	/// dialogue carries on while the actor travels. In the code shown, WaitForPosition is what
	/// clears the Walk and Run bools on arrival.
	/// </summary>
	void MoveActor(string actorName, Vector3 destination, bool walking = false){

		Animator anim = null;
		GameObject charObject = GetCharacter (actorName);
		// The name Enemy skips the animator lookup. Its node may carry no model, in which case
		// there is nothing to animate.
		if (actorName != "Enemy") {
			anim = charObject.GetComponentInChildren<Animator> ();
		}

        if (walking) {
            charObject.GetComponent<NavMeshAgent>().speed = 1.2f;
            if (anim != null) {
                anim.SetBool("Walk", true);
            }
        } else {
            charObject.GetComponent<NavMeshAgent>().speed = 5.0f;
            if (anim != null) {
                anim.SetBool("Run", true);
            }
        }

        // SetDestination only starts path-finding. Arrival is not awaited here.
        charObject.GetComponent<NavMeshAgent>().SetDestination(destination);
        StopAction();
	}


	/// <summary>
	/// Instant turn to one of the four facings.
	/// </summary>
	public void ParseRotateActor(string characterName, string facing){
		
		GameObject character = GetCharacter(characterName);
		Transform characterLocation = character.transform;
		NodeDirection dir = SetFacing(facing);
		if(character!= null){
			RotateActor(characterLocation, dir);
		}else{
			throw new  Exception ("Can't find a caharacter named "+character);
		}
	}
		





	/// <summary>
	/// Same behaviour as ParseRotateActor under a second script name.
	/// </summary>
	public void ParseRotateCharacter(string characterName, string facing){
		
		GameObject character = GetCharacter(characterName);
		Transform characterLocation = character.transform;
		NodeDirection dir = SetFacing(facing);
		if(character!= null){
			RotateActor(characterLocation, dir);
		}else{
			throw new  Exception ("Can't find a caharacter named "+character);
		}
	}

	/// <summary>
	/// Snaps localRotation with no animation, unlike ParseFacingActor. This overload is chosen over
	/// the coroutine RotateActor by its NodeDirection parameter.
	/// </summary>
	void RotateActor(Transform character, NodeDirection direction){
		character.localRotation = NodeDirections.ToRotation(direction);
		StopAction();
	}
		





	/// <summary>
	/// Maps a script name to a scene object. For each known name the cached field wins, and
	/// otherwise GameObject.Find searches by clone name. GameObject.Find only returns active
	/// objects, so a deactivated actor with no cached field is reported missing. Unknown or missing
	/// names are logged and return null, and each caller decides whether to throw.
	/// </summary>
	GameObject GetCharacter(string characterName){
		
		GameObject chara = null;

		#region CHARACTERS
		switch (characterName){
		case "Galina":
			if(galinaGO!=null){
				chara = galinaGO;
			}else{
				// The fallback search name is the prefab name plus "(Clone)", which is how
				// Instantiate names its copies.
				chara = GameObject.Find ("GalinaWorld(Clone)");
			}
			break;
		case "Berani":
			if(beraniGO!=null){
				chara = beraniGO;
			}else{
				chara = GameObject.Find ("BeraniWorld(Clone)");
			}
			break;
		case "Stalos":
			if(stalosGO!=null){
				chara = stalosGO;
			}else{
				chara = GameObject.Find ("StalosWorld(Clone)");
			}
			break;
		case "Lorunc":
			if(loruncGO!=null){
				chara = loruncGO;
			}else{
				chara = GameObject.Find ("LoruncWorld(Clone)");
			}
			break;
		case "Iquies":
			if(iquiesGO!=null){
				chara = iquiesGO;
			}else{
				chara = GameObject.Find ("IquiesWorld(Clone)");
			}
			break;
		case "Laushani":
			if(laushaniGO!=null){
				chara = laushaniGO;
			}else{
				chara = GameObject.Find ("LaushaniWorld(Clone)");
			}
			break;

		case "LaushaniA":
			if(laushaniAGO!=null){
				chara = laushaniAGO;
			}else{
				chara = GameObject.Find ("LaushaniAWorld(Clone)");
			}
			break;

		case "LaushaniB":
			if(laushaniBGO!=null){
				chara = laushaniBGO;
			}else{
				chara = GameObject.Find ("LaushaniBWorld(Clone)");
			}
			break;

		case "LaushaniC":
			if(laushaniCGO!=null){
				chara = laushaniCGO;
			}else{
				chara = GameObject.Find ("LaushaniCWorld(Clone)");
			}
			break;

		case "LaushaniD":
			if(laushaniDGO!=null){
				chara = laushaniDGO;
			}else{
				chara = GameObject.Find ("LaushaniDWorld(Clone)");
			}
			break;

		case "LaushaniE":
			if(laushaniEGO!=null){
				chara = laushaniEGO;
			}else{
				chara = GameObject.Find ("LaushaniEWorld(Clone)");
			}
			break;

		case "LaushaniF":
			if(laushaniFGO!=null){
				chara = laushaniFGO;
			}else{
				chara = GameObject.Find ("LaushaniFWorld(Clone)");
			}
			break;

		case "LaushaniG":
			if(laushaniGGO!=null){
				chara = laushaniGGO;
			}else{
				chara = GameObject.Find ("LaushaniGWorld(Clone)");
			}
			break;

		case "LaushaniH":
			if(laushaniHGO!=null){
				chara = laushaniHGO;
			}else{
				chara = GameObject.Find ("LaushaniHWorld(Clone)");
			}
			break;

		case "LaushaniI":
			if(laushaniIGO!=null){
				chara = laushaniIGO;
			}else{
				chara = GameObject.Find ("LaushaniIWorld(Clone)");
			}
			break;

		case "Proguros":
			if(progurosGO!=null){
				chara = progurosGO;
			}else{
				chara = GameObject.Find ("ProgurosWorld(Clone)");
			}
			break;

		case "Quivaluin":
			if(quivaluinGO!=null){
				chara = quivaluinGO;
			}else{
				chara = GameObject.Find ("QuivaluinWorld(Clone)");
			}
			break;

		case "Ardalia":
			if(ardaliaGO!=null){
				chara = ardaliaGO;
			}else{
				chara = GameObject.Find ("ArdaliaWorld(Clone)");
			}
			break;

		case "Gybul":
			if(gybulGO!=null){
				chara = gybulGO;
			}else{
				chara = GameObject.Find ("GybulWorld(Clone)");
			}
			break;

		case "Rory":
			if(roryGO!=null){
				chara = roryGO;
			}else{
				chara = GameObject.Find ("RoryWorld(Clone)");
			}
			break;

		case "Lumerio":
			if(lumerioGO!=null){
				chara = lumerioGO;
			}else{
				chara = GameObject.Find ("LumerioWorld(Clone)");
			}
			break;

		case "Julgeria":
			if(julgeriaGO!=null){
				chara = julgeriaGO;
			}else{
				chara = GameObject.Find ("JulgeriaWorld(Clone)");
			}
			break;

		case "Hoytt":
			if(hoyttGO!=null){
				chara = hoyttGO;
			}else{
				chara = GameObject.Find ("HoyttWorld(Clone)");
			}
			break;

		case "Cyrzy":
			if(cyrzyGO!=null){
				chara = cyrzyGO;
			}else{
				chara = GameObject.Find ("CyrzyWorld(Clone)");
			}
			break;

		case "Rhai":
			if(rhaiGO!=null){
				chara = rhaiGO;
			}else{
				chara = GameObject.Find ("RhaiWorld(Clone)");
			}
			break;

		case "Paladia":
			if(paladiaGO!=null){
				chara = paladiaGO;
			}else{
				chara = GameObject.Find ("PaladiaWorld(Clone)");
			}
			break;

		case "Waldee":
			if(waldeeGO!=null){
				chara = waldeeGO;
			}else{
				chara = GameObject.Find ("WaldeeWorld(Clone)");
			}
			break;

		case "Dupper":
			if(dupperGO!=null){
				chara = dupperGO;
			}else{
				chara = GameObject.Find ("DupperWorld(Clone)");
			}
			break;

		case "Yan":
			if(yanGO!=null){
				chara = yanGO;
			}else{
				chara = GameObject.Find ("YanWorld(Clone)");
			}
			break;


		// Lowercase key: a script must write "versus" for this entry.
		case "versus":
			if(versusGO!=null){
				chara = versusGO;
			}else{
				chara = GameObject.Find ("VersusWorld(Clone)");
			}
			break;

		case "Kaleera":
			if(kaleeraGO!=null){
				chara = kaleeraGO;
			}else{
				chara = GameObject.Find ("KaleeraWorld(Clone)");
			}
			break;

		case "Azzur":
			if(azzurGO!=null){
				chara = azzurGO;
			}else{
				chara = GameObject.Find ("AzzurWorld(Clone)");
			}
			break;

		case "Tym":
			if(tymGO!=null){
				chara = tymGO;
			}else{
				chara = GameObject.Find ("TymWorld(Clone)");
			}
			break;

		case "Egratus":
			if(egratusGO!=null){
				chara = egratusGO;
			}else{
					chara = GameObject.Find ("EgratusWorld(Clone)");
			}
			break;

		// Both spellings resolve to the same object.
		case "Égratus":
			if(egratusGO!=null){
				chara = egratusGO;
			}else{
				chara = GameObject.Find ("EgratusWorld(Clone)");
			}
			break;


		case "Enementia":
			if(enementiaGO!=null){
				chara = enementiaGO;
			}else{
				chara = GameObject.Find ("EnementiaWorld(Clone)");
			}
			break;

		case "Hybradis":
			if(hybradisGO!=null){
				chara = hybradisGO;
			}else{
				chara = GameObject.Find ("HybradisWorld(Clone)");
			}
			break;

		case "Virnoy":
			if(virnoyGO!=null){
				chara = virnoyGO;
			}else{
				chara = GameObject.Find ("VirnoyWorld(Clone)");
			}
			break;

		case "Kartik":
			if(kartikGO!=null){
				chara = kartikGO;
			}else{
				chara = GameObject.Find ("KartikWorld(Clone)");
			}
			break;

		case "Velrossia":
			if(velrossiaGO!=null){
				chara = velrossiaGO;
			}else{
				chara = GameObject.Find ("VelrossiaWorld(Clone)");
			}
			break;

		case "Pelbior":
			if(pelbiorGO!=null){
				chara = pelbiorGO;
			}else{
				chara = GameObject.Find ("PelbiorWorld(Clone)");
			}
			break;

		case "Miara":
			if(miaraGO!=null){
				chara = miaraGO;
			}else{
				chara = GameObject.Find ("MiaraWorld(Clone)");
			}
			break;

		case "Mustrond":
			if(mustrondGO!=null){
				chara = mustrondGO;
			}else{
				chara = GameObject.Find ("MustrondWorld(Clone)");
			}
			break;

		case "Cekris":
			if(cekrisGO!=null){
				chara = cekrisGO;
			}else{
				chara = GameObject.Find ("CekrisWorld(Clone)");
			}
			break;

		case "Tollvus":
			if(tollvusGO!=null){
				chara = tollvusGO;
			}else{
				chara = GameObject.Find ("TollvusWorld(Clone)");
			}
			break;
		case "Shirone":
			if(shironeGO!=null){
				chara = shironeGO;
			}else{
				chara = GameObject.Find ("ShironeWorld(Clone)");
			}
			break;
        case "Procuradora":
            if (procuradoraGO != null)
            {
                chara = procuradoraGO;
            }else{
				chara = GameObject.Find ("ProcuradoraWorld(Clone)");
			}
			break;

        case "Procurador":
            if (procuradorGO != null)
            {
                chara = procuradorGO;
            }else{
				chara = GameObject.Find ("ProcuradorWorld(Clone)");
			}
			break;

		case "Iria":
			if(iriaGO!=null){
				chara = iriaGO;
			}else{
				chara = GameObject.Find ("IriaWorld(Clone)");
			}
			break;

		case "GuardiaShinnEspada":
			if(guardiaShinnEspadaGO!=null){
				chara = guardiaShinnEspadaGO;
			}else{
				chara = GameObject.Find ("GuardiaShinnEspadaWorld(Clone)");
			}
			break;

		case "GuardiaShinnLanza":
			if(guardiaShinnLanzaGO!=null){
				chara = guardiaShinnLanzaGO;
			}else{
				chara = GameObject.Find ("GuardiaShinnLanzaWorld(Clone)");
			}
			break;

		case "GuardiaShinn":
			if(guardiaShinnGO!=null){
				chara = guardiaShinnGO;
			}else{
				chara = GameObject.Find ("GuardiaShinnWorld(Clone)");
			}
			break;

		case "ProMaquina":
			if(proMaquinaGO!=null){
				chara = proMaquinaGO;
			}else{
				chara = GameObject.Find ("PromaquinaWorld(Clone)");
			}
			break;

        case "Ivanquil":
            if (shadowQuivaluinGO != null)
            {
                chara = shadowQuivaluinGO;
			}
			else {
			    chara = GameObject.Find ("ShadowQuivaluinWorld(Clone)");
			}
			break;
		#endregion

		#region ENEMIES
		// All generic enemy names resolve to the one shared enemyGO node, or else to the first
		// EnemyNode(Clone) the scene search finds.
		case "Enemy":
			if(enemyGO!=null){
				chara = enemyGO;
			}else{
				chara = GameObject.Find ("EnemyNode(Clone)");
			}
			break;

		case "Gorien":
			if(enemyGO!=null){
				chara = enemyGO;
			}else{
				chara = GameObject.Find ("EnemyNode(Clone)");
			}
			break;

		// Named enemies are searched for by the names SpawnActor gives them.
		case "GorienA":
			if(gorienA!=null){
				chara = gorienA;
			}else{
				chara = GameObject.Find ("GorienA");
			}
			break;

		case "GorienB":
			if(gorienB!=null){
				chara = gorienB;
			}else{
				chara = GameObject.Find ("GorienB");
			}
			break;

		case "Odritum_Pinzon":
			if(odritumPinzon!=null){
				chara = odritumPinzon;
			}else{
				chara = GameObject.Find ("Odritum_PinzonWorld(Clone)");
			}
			break;

		case "Odritum":
			if(enemyGO!=null){
				chara = enemyGO;
			}else{
				chara = GameObject.Find ("EnemyNode(Clone)");
			}
			break;

		case "Germaspora":
			if(enemyGO!=null){
				chara = enemyGO;
			}else{
				chara = GameObject.Find ("EnemyNode(Clone)");
			}
			break;

		case "Melkonet":
			if(enemyGO!=null){
				chara = enemyGO;
			}else{
				chara = GameObject.Find ("EnemyNode(Clone)");
			}
			break;

		case "BlackKnight1":
			if(blackKnight1!=null){
				chara = blackKnight1;
			}else{
				chara = GameObject.Find ("BlackKnight1");
			}
			break;

		case "BlackKnight2":
			if(blackKnight2!=null){
				chara = blackKnight2;
			}else{
				chara = GameObject.Find ("BlackKnight2");
			}
			break;
			#endregion

		}

		if(chara!=null){
			return chara;
		}else{
            Debug.Log ("'NarrativeAction.GetCharacter' can't find a character named "+characterName);
			return null;
		}
	}













	public void ParseActorFall(string character){
		ActorFall (character);

	}





	/// <summary>
	/// Lets the actor drop out of the scene and completes at once, without waiting for the fall.
	/// Throws when the name is not found.
	/// </summary>
	void ActorFall(string character){
		GameObject characterGOTemp = GetCharacter (character);

		if (characterGOTemp != null) {
			SetLayerRecursively(characterGOTemp, 19);
			// Disabling the NavMeshAgent stops it from holding the object on the mesh. The added
			// Rigidbody then lets physics move the object.
			characterGOTemp.GetComponent<NavMeshAgent>().enabled = false;
			characterGOTemp.AddComponent<Rigidbody>();
			// The object is removed five seconds later. Its cached field then compares equal to
			// null.
			GameObject.Destroy (characterGOTemp, 5.0f);
			StopAction();
		} else {
			throw new  Exception ("'NarrativeAction.GetCharacter' can't find a character named "+characterGOTemp);
		}

	}

	/// <summary>
	/// GetComponentsInChildren(true) includes the root and inactive descendants, so every object in
	/// the hierarchy gets the layer.
	/// </summary>
	void SetLayerRecursively(GameObject go, int layerNumber)
	{
		foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
		{
			trans.gameObject.layer = layerNumber;

		}

	}




	/// <summary>
	/// Linear search by exact name over the array built in GetNarrativePoints. Returns the first
	/// match, or null when nothing matches.
	/// </summary>
	Transform GetNarrativePoint(string narrativePointName){

		Transform pointOut = null;
		bool pointFound = false;
		for(int i=0; i< narrativePoint.Length;i++){
			// Null entries, including destroyed objects, are skipped. Later duplicates of a name
			// only log.
			if(narrativePoint[i]!=null && narrativePoint[i].name == narrativePointName){
				if(!pointFound){
					pointOut = narrativePoint[i];
					pointFound = true;
				}else{
					Debug.Log("There are two narrative points with the same name: '" +narrativePointName +"'. Narrative points shouldn't share a name in a scene");
				}
			}else if(!pointFound && i==narrativePoint.Length-1){
				Debug.Log ("NO POINT called "+narrativePointName+" in scene");
			}
		}
      		
		return pointOut;
	}

	/// <summary>
	/// Case-sensitive map from Forward, Back, Right or Left. Any other text, including null, yields
	/// Back.
	/// </summary>
	NodeDirection SetFacing(string facing){
		NodeDirection dir = NodeDirection.Back;
		switch (facing){
		case "Forward":
			dir = NodeDirection.Forward;
			break;
		case "Back":
			dir = NodeDirection.Back;
			break;
		case "Right":
			dir = NodeDirection.Right;
			break;
		case "Left":
			dir = NodeDirection.Left;
			break;
		}
		return dir;
	}



	#region NarrativeFunctions




	/// <summary>
	/// Looks the object up under container by child name or slash path, as Transform.Find allows.
	/// The trigger fires on the first Animator in that object or its children.
	/// </summary>
	public void ParseGenericAnimation(string animatedObject, string animationTrigger){
		Animator anim = container.Find(animatedObject).GetComponentInChildren<Animator>();
		if(anim!=null){
			TriggerGenericAnimation(anim,animationTrigger);
		}else{
			throw new  Exception ("GenericAnimation: Can't find a gameObject named '"+animatedObject+"'");
		}
	}

	void TriggerGenericAnimation(Animator anim, string trigger){
		anim.SetTrigger (trigger);
		StopAction ();
	}




	/// <summary>
	/// This and the pose actions below each set one animator bool (CombatPose, Scared, DefeatPose,
	/// DeadPose) on the first Animator in the character's hierarchy and finish at once.
	/// </summary>
	public void ParseCombatPoseOn(string characterName) {
		GameObject character = GetCharacter(characterName);

		if(character!= null){
			Animator characterAnim = character.GetComponentInChildren<Animator>();
			CombatPoseOn(characterAnim);
		}else{
			throw new  Exception ("'NarrativeAction.GetCharacter' can't find a character named "+characterName);
		}
	}
		
	void CombatPoseOn(Animator characterAnim){
		characterAnim.SetBool("CombatPose",true);
		StopAction();
	}
		



	public void ParseCombatPoseOff(string characterName){
		GameObject character = GetCharacter(characterName);

		if(character!= null){
			Animator characterAnim = character.GetComponentInChildren<Animator>();
			CombatPoseOff(characterAnim);

		}else{
			throw new  Exception ("'NarrativeAction.GetCharacter' can't find a character named "+characterName);
		}
	}

	void CombatPoseOff(Animator characterAnim){
		characterAnim.SetBool("CombatPose",false);
		StopAction();
	}

	public void ParseFearPoseOff(string characterName){
		GameObject character = GetCharacter(characterName);

		if(character!= null){
			Animator characterAnim = character.GetComponentInChildren<Animator>();
			FearPoseOff(characterAnim);
		}else{
			throw new  Exception ("'NarrativeAction.GetCharacter' can't find a character named "+characterName);
		}
	}

	void FearPoseOff(Animator characterAnim){
		characterAnim.SetBool("Scared",false);
		StopAction();
	}

	public void ParseFearPoseOn(string characterName){
		GameObject character = GetCharacter(characterName);

		if(character!= null){
			Animator characterAnim = character.GetComponentInChildren<Animator>();

			FearPoseOn(characterAnim);

		}else{
			throw new  Exception ("'NarrativeAction.GetCharacter' can't find a character named "+characterName);
		}
	}

	void FearPoseOn(Animator characterAnim){
		characterAnim.SetBool("Scared",true);
		StopAction();
	}

	public void ParseDefeatPoseOn(string characterName){
		GameObject character = GetCharacter(characterName);

		if(character!= null){
			Animator characterAnim = character.GetComponentInChildren<Animator>();

			DefeatPoseOn(characterAnim);

		}else{
			throw new  Exception ("'NarrativeAction.GetCharacter' can't find a character named "+characterName);
		}
	}

	void DefeatPoseOn(Animator characterAnim){
		characterAnim.SetBool("DefeatPose",true );
		StopAction();
	}



	public void ParseDefeatPoseOff(string characterName){
		GameObject character = GetCharacter(characterName);

		if(character!= null){
			Animator characterAnim = character.GetComponentInChildren<Animator>();
			DefeatPoseOff(characterAnim);

		}else{
			throw new  Exception ("'NarrativeAction.GetCharacter' can't find a character named "+characterName);
		}
	}

	void DefeatPoseOff(Animator characterAnim){
		characterAnim.SetBool("DefeatPose",false);
		StopAction();
	}


	public void ParseDeadPoseOn(string characterName){
		GameObject character = GetCharacter(characterName);

		if(character!= null){
			Animator characterAnim = character.GetComponentInChildren<Animator>();

			DeadPoseOn(characterAnim);

		}else{
			throw new  Exception ("'NarrativeAction.GetCharacter' can't find a character named "+characterName);
		}
	}

	void DeadPoseOn(Animator characterAnim){
		characterAnim.SetBool("DeadPose",true );
		StopAction();
	}



	public void ParseDeadPoseOff(string characterName){
		GameObject character = GetCharacter(characterName);

		if(character!= null){
			Animator characterAnim = character.GetComponentInChildren<Animator>();
			DeadPoseOff(characterAnim);

		}else{
			throw new  Exception ("'NarrativeAction.GetCharacter' can't find a character named "+characterName);
		}
	}

	void DeadPoseOff(Animator characterAnim){
		characterAnim.SetBool("DeadPose",false);
		StopAction();
	}






	public void ParsePlayAnimation(string characterName, string animationName){
		PlayAnimation (characterName, animationName);
	}

	/// <summary>
	/// Fires an animator trigger and completes immediately. ParseWaitForAnimation can follow it to
	/// hold the dialogue until the animator is back to idle.
	/// </summary>
	void PlayAnimation (string character, string trigger, bool cont = false){


		GameObject characterGO = GetCharacter(character);

		if(characterGO!= null){


			Animator characterAnim = characterGO.GetComponentInChildren<Animator>();
			characterAnim.SetTrigger(trigger);
			StopAction();
		}else{
			throw new  Exception ("'NarrativeAction.GetCharacter' can't find a character named "+characterGO);
		}

	}

	/// <summary>
	/// Called at the end of the narrative action to allow for more actions in the queue
	/// </summary>
	public void StopAction(){
		// Finishing actions funnel through here. onAction false frees the action slot, and
		// readyForInput true lets the dialogue manager take input again.
		GameInfo.current.onAction = false;

        if (isMood)
        {
            // Do not advance to next sentence:
            GameInfo.current.dm.readyForInput = true;
            // isMood works for one completion only: it is cleared here, so it suppresses Continue
            // just this once.
            isMood = false;


        }else{
            // Advance to next sentence:
            GameInfo.current.dm.readyForInput = true;
            // Moves the dialogue manager on to its next line.
            GameInfo.current.dm.Continue();
        }
	}



	/// <summary>
	/// Marks the coming text as a thought: the speaker's TalkingActive bool is cleared and the
	/// dialogue manager switches to italic.
	/// </summary>
	public void ParseThinking(string characterName){
		GameObject characterGO = GetCharacter(characterName);
		Animator characterAnim = characterGO.GetComponentInChildren<Animator>();
		Thinking (characterAnim);
	}

	void Thinking(Animator anim){
		anim.SetBool("TalkingActive",false);
		GameInfo.current.dm.italic = true;
		StopAction();
	}




	/// <summary>
	/// The only action Execute lets run with fewer tokens than parameters. Missing members arrive
	/// as null, not as the empty-string defaults.
	/// </summary>
	public void ParseNewParty(string member0, string member1 = "", string member2 = ""){
		NewParty(member0, member1, member2);
	}

	/// <summary>
	/// Accepts only Galina, Berani or Stalos, and each later slot is considered only if the
	/// previous one was valid. Example: ("Stalos","Galina",null) gives [Stalos, Galina, ""], and
	/// ("Berani","","Galina") gives [Berani, "", ""]. An invalid first member leaves the party
	/// untouched. partyMembers needs at least three slots.
	/// </summary>
	void NewParty(string member0, string member1 = "", string member2 = ""){
		if (member0 == "Galina" || member0 == "Berani" || member0 == "Stalos") {
			GameInfo.current.currentParty.partyMembers [0] = member0;

			if (member1 == "Galina" || member1 == "Berani" || member1 == "Stalos") {
				GameInfo.current.currentParty.partyMembers [1] = member1;

				if (member2 == "Galina" || member2 == "Berani" || member2 == "Stalos") {
					GameInfo.current.currentParty.partyMembers [2] = member2;
				} else {
					GameInfo.current.currentParty.partyMembers [2] = string.Empty;
				}
			} else {
				GameInfo.current.currentParty.partyMembers [1] = string.Empty;
				GameInfo.current.currentParty.partyMembers [2] = string.Empty;
			}



		}
		StopAction ();
	}





	public void ParseClearInventory(){
		ClearInventory ();
	}

	/// <summary>
	/// Hands the player inventory to ReservedInventory.ReserveAndClear on the same object.
	/// ParseRecoverInventory calls the matching RecoverInventory.
	/// </summary>
	void ClearInventory(){
		ReservedInventory rInv = GameInfo.current.playerInventory.gameObject.GetComponent<ReservedInventory> ();
		rInv.ReserveAndClear (GameInfo.current.playerInventory);
		StopAction ();
	}






	public void ParseRecoverInventory(){
		RecoverInventory ();
	}

	void RecoverInventory(){
		ReservedInventory rInv = GameInfo.current.playerInventory.gameObject.GetComponent<ReservedInventory> ();
		rInv.RecoverInventory ();
		StopAction ();
	}






	/// <summary>
	/// nodePosition is "x,y,z", stored as IntVector3(x,y,z) like the other node actions. Here a
	/// token that parses to -1 is only logged, and fewer than three tokens make the IntVector3 line
	/// throw.
	/// </summary>
	public void ParseChangeZone(string zoneName, string nodePosition, string facing){




		string[] splittedNode = nodePosition.Split (',');
		int[] parsedNode = new int[splittedNode.Length];

		for (int i = 0; i < splittedNode.Length; i++) {
			parsedNode [i] = -1;
			int.TryParse (splittedNode [i], out parsedNode [i]);
			if (parsedNode[i] == -1){
				Debug.Log("Could not parse numbers["+i+"]("+splittedNode[i]+") into an 'int'");
			}
		}

		IntVector3 node = new IntVector3 (parsedNode [0], parsedNode [1], parsedNode [2]);


		NodeDirection dir = SetFacing(facing);

		ChangeZone (zoneName, node, dir);
	}


	/// <summary>
	/// Only records the destination in GameInfo and raises SceneController.scene.changeZone;
	/// nothing here loads a scene, and the action completes right after the flag is set. facing is
	/// written both as the zone-link facing and as the current facing.
	/// </summary>
	void ChangeZone(string zone, IntVector3 nodePosition, NodeDirection facing){
		GameInfo.current.dungeonSceneName = zone;
		GameInfo.current.zoneLinkNodePosition = nodePosition;
		GameInfo.current.zoneLinkFacing = facing;
		GameInfo.current.facing = facing;
		Debug.Log("=============================> CHANGEZONE ");
		SceneController.scene.changeZone = true;
		StopAction();
	}

	void GetMusic(){
		GameObject cont = GameObject.Find("GameAudio");
		StopAction();
	}


	/// <summary>
	/// Matches on AudioClip name, not GameObject name. A missing source only logs and completes, so
	/// the dialogue goes on without the music.
	/// </summary>
	public void ParsePlayMusic(string audioSource){
		AudioSource audioSourceTemp = null;
		bool found = false;
		for(int i=0; i<audioSources.Count;i++){
            Debug.Log("AudioSource name: " + audioSources[i].clip.name);
            if (audioSources[i].clip.name == audioSource){
				if (!found) {
					audioSourceTemp = audioSources [i];
				} else {
					Debug.Log ("There are two audioSources with the same name!!. Don't do that!!");
				}
			}
		}
		if (audioSourceTemp != null) {
					PlayMusic (audioSourceTemp);
		} else {
			Debug.Log ("Could not find an AudioSource named " + audioSource);
            StopAction();
		}
	}



	/// <summary>
	/// turnoffMusic is raised before the scene's own source is played through
	/// AudioController.audioPS.
	/// </summary>
	void PlayMusic(AudioSource musicAudioSource){
		GameInfo.current.turnoffMusic = true;
		AudioController.current.audioPS(musicAudioSource, true);
		StopAction();
	}

	public void ParseStopMusic(string audioSource){
		AudioSource audioSourceTemp = null;
		bool found = false;
		for(int i=0; i<audioSources.Count;i++){
			if (audioSources [i].clip.name == audioSource){
				if (!found) {
					audioSourceTemp = audioSources [i];
				} else {
					Debug.Log ("There are two audioSources with the same name!!. Don't do that!!");
				}
			}
		}
		if (audioSourceTemp != null) {
			StopMusic (audioSourceTemp);
		} else {
			Debug.Log ("Could not find an AudioSource named " + audioSource);
            StopAction();
		}
	}



	/// <summary>
	/// Fades the source to volume 0 over 2 seconds in a coroutine on this component. The action
	/// completes at once, so the dialogue does not wait for the fade.
	/// </summary>
	void StopMusic(AudioSource musicAudioSource){
		StartCoroutine(AudioController.audioFadeOutToMin(musicAudioSource, 2.0f, 0.0f));
		StopAction();
	}



	public void ParseStopDungeonMusic(){
		StopDungeonMusic ();

	}
	/// <summary>
	/// Only raises GameInfo.turnoffMusic and leaves the scene's audio sources untouched.
	/// </summary>
	void StopDungeonMusic(){
		GameInfo.current.turnoffMusic = true;
		StopAction();
	}



	/// <summary>
	/// Unlike the music actions, this skips sources that have no clip instead of reading a name
	/// from them.
	/// </summary>
	public void ParsePlaySound(string audioSource){
		AudioSource audioSourceTemp = null;
		bool found = false;
		for(int i=0; i<audioSources.Count;i++){
			if (audioSources [i].clip != null) {
				if (audioSources [i].clip.name == audioSource) {
					if (!found) {
						audioSourceTemp = audioSources [i];
					} else {
						Debug.Log ("There are two audioSources with the same name!!. Don't do that!!");
					}
				}
			}
		}
		if (audioSourceTemp != null) {
			PlaySound (audioSourceTemp);
		} else {
			Debug.Log ("Could not find an AudioSource named " + audioSource);
            StopAction();
		}
	}



	void PlaySound(AudioSource source){
		AudioController.current.audioPS(source, true);
		StopAction();
	}






	public void ParseHidePartyMembers(){
		HidePartyMembers ();
	}

	/// <summary>
	/// Points the camera at the current node, flags the character as hidden, and deactivates each
	/// party member. Each member is stored in its field before SetActive(false). A scene search
	/// misses inactive objects, so this is what lets GetCharacter and SpawnActor find the member
	/// again.
	/// </summary>
	void HidePartyMembers() {
		ChangeCameraTarget (GameInfo.current.node.transform);
		GameInfo.current.dm.characterHidden = true;
		container = GameObject.Find ("SceneContainer").transform;
		// Slots holding anything other than the three party names are passed over.
		for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++) {
			if (GameInfo.current.currentParty.partyMembers [i] == "Galina"){
				galinaGO = GetCharacter("Galina");
				if(galinaGO!=null){
					galinaGO.SetActive(false);
				}
			}else if (GameInfo.current.currentParty.partyMembers [i] == "Stalos"){
				stalosGO = GetCharacter("Stalos");
				if(stalosGO!=null){
					stalosGO.SetActive(false);
				}
			}else if (GameInfo.current.currentParty.partyMembers [i] == "Berani"){
				beraniGO = GetCharacter("Berani");
				if(beraniGO!=null){
					beraniGO.SetActive(false);
				}
			}
		}
		StopAction();
	}



    void ChangeCameraTarget(Transform newTarget)
	{
		NodeWorldCam cam_world = MainCameraController.mainCam.GetComponent<NodeWorldCam>();
		cam_world.ShowSomething(newTarget, -1f);
	}


	/// <summary>
	/// container is looked up lazily when it is missing. Transform.Find searches direct children,
	/// or a slash path, under it.
	/// </summary>
	public void ParseActivateObject(string gameObjectName){
        if (container == null){container = GameObject.Find("SceneContainer").transform;}

        Transform gameObjectTransform = container.Find (gameObjectName);
		GameObject theGameObject = null;
		if (gameObjectTransform != null) {
			theGameObject = gameObjectTransform.gameObject;
		}
		if (theGameObject != null) {
			ActivateObject (theGameObject);
		} else {
			// A missing object only logs and completes, unlike ParseShow, which throws.
			Debug.Log ("The GameObject you want to activate ("+gameObjectName+") is null");
			StopAction ();
		}
	}

	/// <summary>
	/// Objects with a ChangedObject component also get their changed flag set: true here, false in
	/// DeactivateObject.
	/// </summary>
	void ActivateObject(GameObject theGameObject){
		if (theGameObject.GetComponent<ChangedObject> () != null) {
			theGameObject.SetActive (true);
			theGameObject.GetComponent<ChangedObject> ().SetObjectChanged (true);
		} else {
			theGameObject.SetActive (true);
		}
		StopAction ();
	}

	public void ParseDeactivateObject(string gameObjectName){
        if (container == null) { container = GameObject.Find("SceneContainer").transform; }

        Transform gameObjectTransform = container.Find (gameObjectName);
		GameObject theGameObject = null;
		if (gameObjectTransform != null) {
			theGameObject = gameObjectTransform.gameObject;
		}

		if (theGameObject != null) {
			DeactivateObject (theGameObject);
		} else {
		    Debug.Log ("The GameObject you want to deactivate ("+gameObjectName+") is null" );
			StopAction ();
		}
	}

	void DeactivateObject(GameObject theGameObject){
		if (theGameObject.GetComponent<ChangedObject> () != null) {
			theGameObject.SetActive (false);
			theGameObject.GetComponent<ChangedObject> ().SetObjectChanged (false);
		} else {
			theGameObject.SetActive (false);
		}
		StopAction ();
	}



	public void ParseDeactivateCameraFollow(){
		DeactivateCameraFollow ();
	}
	/// <summary>
	/// isCameraOverridden is also set and cleared by CameraShake, StopShake, Show and
	/// ReturnToTarget. The last writer wins.
	/// </summary>
	void DeactivateCameraFollow(){
		GameInfo.current.isCameraOverridden = true;
		StopAction ();
	}

	public void ParseActivateCameraFollow(){
		ActivateCameraFollow ();
	}
	void ActivateCameraFollow(){
		GameInfo.current.isCameraOverridden = false;
		StopAction ();
	}



	public void ParseCameraZoom(string zoomValue){
		float parsedValue = -1;
		float.TryParse(zoomValue, out parsedValue);
		if(parsedValue!=-1){
			CameraZoom (parsedValue);
		}else{
			throw new  Exception ("Camera zoom not set properly. Value: "+zoomValue);
		}
	}

	/// <summary>
	/// Calls NodeWorldCam.ZoomTo with 1.0 as its second argument and completes without waiting for
	/// the zoom.
	/// </summary>
	void CameraZoom(float value){
		NodeWorldCam cam = MainCameraController.mainCam.GetComponent<NodeWorldCam>();
		cam.ZoomTo (value, 1.0f);
		StopAction ();
	}






	/// <summary>
	/// Fires the DialogueStarts trigger on the character's animator. A name GetCharacter can't find
	/// makes this throw.
	/// </summary>
	public void ParseDialogueStart(string characterName){
		GameObject characterGO = GetCharacter(characterName);
		Animator characterAnim = characterGO.GetComponentInChildren<Animator>();
		DialogueStart (characterAnim);
	}

	void DialogueStart(Animator anim){
		anim.SetTrigger ("DialogueStarts");
		StopAction();
	}







	/// <summary>
	/// Teleports the party to a node given as "x,y,z". With fewer than three tokens only a log is
	/// written, and the lookup that follows still reads three entries.
	/// </summary>
	public void ParseCurrentNode(string nodePosition){

		string[] splittedNode = nodePosition.Split (',');
		int[] parsedNode = new int[splittedNode.Length];
		if (parsedNode.Length < 3) {
			Debug.Log ("nodePosition parameter must have only 3 integers, splited by a comma character (',') ");
		} else {
			for (int i = 0; i < splittedNode.Length; i++) {
				parsedNode [i] = -1;
				int.TryParse (splittedNode [i], out parsedNode [i]);
				if (parsedNode [i] == -1) {
					throw new Exception ("Could not parse numbers[" + i + "](" + splittedNode [i] + ") into an 'int'");
				}
			}
		}

		// Same addressing as LinkEnemyToCombat: index 1 selects GridLayer<y>, and indices 0 and 2
		// form Node_x_z.
		WorldNode node = GameObject.FindGameObjectWithTag("Grid").transform.Find("GridLayer" + parsedNode[1]).Find("Node_" + parsedNode[0] + "_" + parsedNode[2]).GetComponent<WorldNode>();

		CurrentNode (node);

	}

	/// <summary>
	/// Teleports through PCController, then updates Movement's node twice: the currentNode field
	/// directly and SetCurrentNode. Both components live on PlayingCharacterISO under container.
	/// </summary>
	void CurrentNode(WorldNode node){
	
		Movement mov = container.Find ("PlayingCharacterISO").GetComponent<Movement> ();
		PCController pcc = mov.GetComponent<PCController> ();

		pcc.TeletransportCharactersAtNode (node);
		mov.currentNode = node;

		mov.SetCurrentNode (node);
		StopAction();

	}







	#endregion




	#region Fades
	/// <summary>
	/// The four fade actions differ only in the two flags passed to Fade, which picks the camera
	/// call from those flags alone.
	/// </summary>
	public void ParseFadeIn(string fadeValue)
	{
		float parsedValue = -1;
		float.TryParse(fadeValue, out parsedValue);
		Transform fadingTransform = MainCameraController.mainCam.cam_World.transform.Find("_Fades").Find("FadeImage");
		if (parsedValue != -1)
		{
			Fade(fadingTransform, parsedValue, true, true);
		}
		else
		{
			throw new Exception("Could not parse " + fadeValue + " into a 'float' for 'ParseFadeIn' method.");
		}
	}

	public void ParseFadeOut(string fadeValue)
	{
		float parsedValue = -1;
		float.TryParse(fadeValue, out parsedValue);
		Transform fadingTransform = MainCameraController.mainCam.cam_World.transform.Find("_Fades");
		if (parsedValue != -1)
		{
			Fade(fadingTransform, parsedValue, false, true);
		}
		else
		{
			throw new Exception("Could not parse " + fadeValue + " into a 'float' for 'ParseFadeOut' method.");
		}
	}

	public void ParseWhiteFadeIn(string fadeValue)
	{
		float parsedValue = -1;
		float.TryParse(fadeValue, out parsedValue);
		Transform fadingTransform = MainCameraController.mainCam.cam_World.transform.Find("_Fades").Find("FadeImage");
		if (parsedValue != -1)
		{
			Fade(fadingTransform, parsedValue, true, false);
		}
		else
		{
			throw new Exception("Could not parse " + fadeValue + " into a 'float' for 'ParseWhiteFadeIn' method.");
		}
	}

	public void ParseWhiteFadeOut(string fadeValue)
	{
		float parsedValue = -1;
		float.TryParse(fadeValue, out parsedValue);
		Transform fadingTransform = MainCameraController.mainCam.cam_World.transform.Find("_Fades");
		if (parsedValue != -1)
		{
			Fade(fadingTransform, parsedValue, false, false);
		}
		else
		{
			throw new Exception("Could not parse " + fadeValue + " into a 'float' for 'ParseWhiteFadeOut' method.");
		}

	}

	/// <summary>
	/// The four combinations of fadeIn and black each start the matching camera animation, then
	/// WaitForFade completes the action.
	/// </summary>
	void Fade(Transform objectToFade, float fadeDuration, bool fadeIn, bool black)
	{
		if (fadeIn && black)
		{
			MainCameraController.mainCam.fadeinBlack();
			StartCoroutine(WaitForFade(true, true));
		}
		else if (!fadeIn && black)
		{
			MainCameraController.mainCam.fadeoutBlack();
			StartCoroutine(WaitForFade(false, true));
		}
		else if (fadeIn && !black)
		{
			MainCameraController.mainCam.fadeinWhite();
			StartCoroutine(WaitForFade(true, false));
		}
		else if (!fadeIn && !black)
		{
			MainCameraController.mainCam.fadeoutWhite();
			StartCoroutine(WaitForFade(false, false));
		}
	}

	/// <summary>
	/// After a 0.5-second pause a fade-in completes at once, while a fade-out polls each frame
	/// until the FadeImage animator's base layer is in the nofade state. A fade-in therefore holds
	/// the dialogue for half a second whatever its actual length.
	/// </summary>
	public IEnumerator WaitForFade(bool fadeIn, bool black)
	{

		yield return new WaitForSeconds(0.5f);
		Animator fadeAnim = MainCameraController.mainCam.transform.Find("Camera_World").Find("_Fades").Find("FadeImage").GetComponent<Animator>();
		string state = string.Empty;
		if (!fadeIn)
		{
			state = "nofade";
		}
		else if (black)
		{
			state = "cameraBlack";
		}
		else
		{
			state = "cameraWhite";
		}
		bool fadeIsOver = false;
		while (!fadeIsOver)
		{

			// The fade-in branch leaves the loop without yielding, so it finishes in the same
			// frame as the pause ends.
			if (!fadeIn)
			{
                fadeIsOver = fadeAnim.GetCurrentAnimatorStateInfo(0).IsName(state);
                yield return null;
			}
			else
			{
				fadeIsOver = true;
			}
		}
		StopAction();
	}



	/// <summary>
	/// Uses the same clip-name lookup as ParsePlayMusic. float.TryParse leaves 0 in its out value
	/// when the text doesn't parse, so a bad time or volume becomes 0.
	/// </summary>
	public void ParseFadeInAudio(string audioSource, string fadeTime, string maxVolume){
		AudioSource audioSourceTemp = null;
		bool found = false;
		for(int i=0; i<audioSources.Count;i++){
			if (audioSources [i].clip.name == audioSource){
				if (!found) {
					audioSourceTemp = audioSources [i];
				} else {
					Debug.Log ("There are two audioSources with the same name!!. Don't do that!!");
				}
			}
		}
		float parsedFadeTime;
		float parsedMaxVol;
		float.TryParse(fadeTime, out parsedFadeTime);
		float.TryParse(maxVolume, out parsedMaxVol);
		if (audioSourceTemp != null) {
			FadeInAudio (audioSourceTemp, parsedFadeTime, parsedMaxVol);    
		} else {
			Debug.Log ("Could not find an AudioSource named " + audioSource);
			StopAction ();
		}
	}

	/// <summary>
	/// Starts the fade and completes immediately, without waiting for it.
	/// </summary>
	void FadeInAudio(AudioSource source, float fadeTime, float maxVolume){
		StartCoroutine (AudioController.audioFadeIn (source, fadeTime, maxVolume));
		StopAction ();
	}

	public void ParseFadeOutAudio(string audioSource, string fadeTime){
		AudioSource audioSourceTemp = null;
		bool found = false;
		for(int i=0; i<audioSources.Count;i++){
			if (audioSources [i].clip.name == audioSource){
				if (!found) {
					audioSourceTemp = audioSources [i];
				} else {
					Debug.Log ("There are two audioSources with the same name!!. Don't do that!!");
				}
			}
		}
		float parsedFadeTime;
		float.TryParse(fadeTime, out parsedFadeTime);
		if (audioSourceTemp != null) {
			FadeOutAudio(audioSourceTemp, parsedFadeTime);
		} else {
			Debug.Log ("Could not find an AudioSource named " + audioSource);
			StopAction ();
		}

	}

	void FadeOutAudio(AudioSource source, float fadeTime){
		StartCoroutine(AudioController.audioFadeOut(source, fadeTime));
		StopAction();
	}




	/// <summary>
	/// Shows an emote bubble over the actor and holds the dialogue until the bubble's animation
	/// ends.
	/// </summary>
	public void ParseReaction(string actor, string reaction){
		GameObject theActor = GetCharacter(actor);
		if(theActor!= null){
			Reaction (theActor, reaction);
		}else{
			throw new  Exception ("'NarrativeAction.GetCharacter' can't find a character named "+theActor);
		}
	}

	/// <summary>
	/// The bubble spawns at ReactionPointSitted when the first child's animator is in Sitted, and
	/// otherwise at ReactionPoint, always with the fixed Euler rotation (30, 45, 0).
	/// </summary>
	void Reaction(GameObject theActor, string reaction){
		GameObject reactionsPrefab = (GameObject)Resources.Load ("ReactionsBubble");
		Transform spawnPoint;
		if (theActor.transform.GetChild(0).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Sitted")) {
			spawnPoint = theActor.transform.Find ("ReactionPointSitted");
		} else {
			spawnPoint = theActor.transform.Find ("ReactionPoint");
		}

		GameObject reac = (GameObject)GameObject.Instantiate (reactionsPrefab, spawnPoint.position, Quaternion.Euler(30.0f, 45.0f, 0.0f));
		Animator anim = reac.transform.Find ("CH_Reactions_WLD").Find ("Sprites").GetComponent<Animator> ();


		// The nine accepted names. Each fires the animator trigger <name>_ON, for example
		// Question_ON.
		string[] reactionsList = {"Exclamation","Question","Angry","Upset","Dots","Happy","Drop","Idea","Confusion"};
		bool exists = false;
		for(int i=0; i< reactionsList.Length;i++){
			if(reaction == reactionsList[i]){
				exists = true;
			}
		}

		if (!exists) {
			throw new  Exception ("No reaction named "+reaction+" found");
		} else {
			anim.SetTrigger (reaction + "_ON");

			StartCoroutine(WaitForReaction(reac, anim));

		}
	}

	/// <summary>
	/// Two phases: first wait for the animator to leave EmptyBase, which shows the trigger took
	/// effect, then wait for it to return there. Checking only for EmptyBase would end on the first
	/// frame, before the trigger has moved the animator. The bubble is destroyed before StopAction.
	/// </summary>
	public IEnumerator WaitForReaction(GameObject reaction, Animator anim){


		bool reactionEnded = false;
		bool initialized = false;

		while(!reactionEnded){
			if(!initialized){
				if (!anim.GetCurrentAnimatorStateInfo (0).IsName ("EmptyBase")) {
					initialized = true;
				}
				yield return null;
			}else{
				if(!anim.GetCurrentAnimatorStateInfo(0).IsName("EmptyBase")){
					yield return null;
				}else{
					reactionEnded = true;
					GameObject.Destroy(reaction);
				}
			}
		}
		StopAction();
	}


	/// <summary>
	/// Unparsable numbers become 0. A duration of 0 skips the shake loop and restores the camera on
	/// the first call.
	/// </summary>
	public void ParseCameraShake(string duration, string intensity){
		float dur;
		float.TryParse(duration, out dur);
		float inte;
		float.TryParse(intensity, out inte);
		CameraShake(dur, inte);
	}

	/// <summary>
	/// A call made while a shake is running starts nothing. Otherwise the camera position is saved
	/// and camera following is overridden, so the shake can offset the camera freely.
	/// </summary>
	void CameraShake(float duration, float shakeAmount)
	{
		if(!camPositionSet){
			GameInfo.current.isCameraOverridden = true;
			shakePosition = MainCameraController.mainCam.cam_World.transform.position;
			camPositionSet = true;
			shakeFree = false;
			StartCoroutine (CamShake(duration, shakeAmount));
		}
	}

	/// <summary>
	/// Each frame offsets the camera on x and y by a random point inside a circle of radius
	/// shakeAmount around the saved position. Example: duration 0.5 and intensity 0.2 give offsets
	/// of at most 0.2 units for about 30 frames at 60 fps.
	/// </summary>
	IEnumerator CamShake(float duration, float shakeAmount){
		while (duration > 0)
		{
			Vector2 shake = UnityEngine.Random.insideUnitCircle * shakeAmount;
			MainCameraController.mainCam.cam_World.transform.position = new Vector3(shakePosition.x + shake.x, shakePosition.y + shake.y, shakePosition.z);
			duration -= Time.deltaTime;
			yield return null;
		}
		StopShake ();
	}

	/// <summary>
	/// Restores the saved position and camera following. shakeFree keeps a repeated call from
	/// restoring twice, and every call still completes the action.
	/// </summary>
	void StopShake(){
		if(!shakeFree){
			GameInfo.current.isCameraOverridden = false;
			MainCameraController.mainCam.cam_World.transform.position = shakePosition;
			shakeFree = true;
			camPositionSet = false;
		}
		StopAction ();
	}



	/// <summary>
	/// Throws when nothing under container has that name or path.
	/// </summary>
	public void ParseShow(string someTransform){
		Transform shownTransform = container.Find (someTransform);
		if(shownTransform != null){
			Show (shownTransform);
		}else{
			Debug.Log("Could not find a transform named " + someTransform);
            throw new Exception("Could not find a transform named " + someTransform);
		}

	}

	/// <summary>
	/// Points NodeWorldCam at the object and overrides normal camera following. ParseReturnToTarget
	/// clears camShowingSomething and the override.
	/// </summary>
	void Show(Transform something){
		GameInfo.current.isCameraOverridden = true;
		NodeWorldCam cam_world = MainCameraController.mainCam.GetComponent<NodeWorldCam>();
		cam_world.camShowingSomething = true;
		cam_world.cameraTarget = something;
		cam_world.target.position = cam_world.cameraTarget.position;
		// Parenting the camera target under the shown object makes the camera follow it if it
		// moves.
		cam_world.target.parent = cam_world.cameraTarget;
		StopAction ();
	}

	public void ParseReturnToTarget(){
		ReturnToTarget ();
	}

	void ReturnToTarget(){
		NodeWorldCam cam_world = MainCameraController.mainCam.GetComponent<NodeWorldCam>();
		cam_world.camShowingSomething = false;
		GameInfo.current.isCameraOverridden = false;
		StopAction ();
	}


	public void ParseResetGame()
	{
		ResetGame();
	}

	/// <summary>
	/// Hands the reset to the current FSM state.
	/// </summary>
	void ResetGame()
	{
		FSM.currentState.Reset();
	}

	public void ParseChangePartyLeader(string newLeader){
		ChangePartyLeader (newLeader);
	}

	void ChangePartyLeader(string newLeader){
		GameInfo.current.currentParty.ChangePartyLeader (newLeader);
		StopAction();
	}

	/// <summary>
	/// Loads WorldDialogueEffects/&lt;prefabName&gt; and spawns it at a child of container.
	/// </summary>
	public void ParseParticleEffect(string prefabName, string transform){
		GameObject particlesPrefab = (GameObject)Resources.Load ("WorldDialogueEffects/"+prefabName);
		Transform spawnPoint = container.Find (transform);

		ParticleEffect (particlesPrefab, spawnPoint);
	}

	/// <summary>
	/// Parenting to the point and zeroing localPosition places the effect exactly on the point.
	/// Reparenting to container keeps that world position, so the effect stays put if the point
	/// later moves.
	/// </summary>
	void ParticleEffect(GameObject prefab, Transform effectPosition){
		GameObject particlesEffect = (GameObject)GameObject.Instantiate (prefab, effectPosition.position, Quaternion.identity);
		particlesEffect.transform.SetParent(effectPosition);
		particlesEffect.transform.localPosition = Vector3.zero;
		particlesEffect.transform.SetParent(container);
		StopAction ();
	}

	/// <summary>
	/// Places an effect on a named transform anywhere inside an actor. FindTransform writes its
	/// result to actorInnerTransform, which ActorParticle reads, so the two calls must stay in this
	/// order.
	/// </summary>
	public void ParseActorParticle(string actor, string prefabName, string actorTransform){
		GameObject particlesPrefab = (GameObject)Resources.Load ("WorldDialogueEffects/"+prefabName);
		Transform actorRoot = GetCharacter (actor).transform;

		FindTransform (actorTransform, actorRoot);

		ActorParticle (actor, particlesPrefab, actorInnerTransform);

	}

	/// <summary>
	/// Result slot for FindTransform; null means no match was found.
	/// </summary>
	Transform actorInnerTransform;

	/// <summary>
	/// Instantiates with the prefab's own rotation and parents to the found transform, so the
	/// effect moves with that part of the actor. A missing transform throws.
	/// </summary>
	void ActorParticle(string actor, GameObject prefab, Transform effectPosition){
		if (actorInnerTransform != null) {
			Quaternion prefRot = prefab.transform.rotation;

			GameObject particlesEffect = (GameObject)GameObject.Instantiate (prefab, actorInnerTransform.position, prefRot);
			particlesEffect.transform.SetParent (actorInnerTransform);
			particlesEffect.transform.localPosition = Vector3.zero;
			StopAction ();
		}else{
			throw new  Exception ("Can't find a transform named " + effectPosition + " in actor " + actor);
		}
	}

	/// <summary>
	/// Depth-first search that stops descending once a match is stored. Example: with root children
	/// Body and Weapon, and Hand under Body, searching for Hand checks Body, then Body's children,
	/// finds Hand and skips Weapon. The root itself is never compared.
	/// </summary>
	void FindTransform(string transformName, Transform root){
		actorInnerTransform = null;
		foreach (Transform child in root) {
			if (actorInnerTransform == null) {
				if (child.name == transformName) {
					actorInnerTransform = child;
					print (" ================================================================= FOUND_TRANSFORM: " + child.name);
				}else{
					FindTransform(transformName, child);
				}
			}
		}
	}

	public void ParseWaterfall(){
		WaterfallController wControl = GameObject.Find("WaterfallControl").GetComponent<WaterfallController>();
		Waterfall (wControl);
	}

	/// <summary>
	/// Only raises goActive on the controller of the WaterfallControl object.
	/// </summary>
	void Waterfall(WaterfallController controller){
		controller.goActive = true;
		StopAction ();
	}

	public void ParseSayMessage(string code){
		SayMessage (code);
	}

	/// <summary>
	/// SystemMessage.Show receives the code exactly as the script gave it.
	/// </summary>
	void SayMessage(string code){
		SystemMessage.Show (code);
		StopAction ();
	}

	/// <summary>
	/// Polled once per frame after ParseLevelUp opens the level-up panel. While the panel exists, a
	/// press before everything is shown calls ForceFinish to complete the reveal. A press after
	/// that applies LevelUp, which completes the action.
	/// </summary>
	IEnumerator WaitForInput(int levelToAdd){
		bool pressed = false;
		while (!pressed) {
			if (MenuInfo.current.levelUpInstance != null) {
				if (MenuInfo.current.levelUpInstance.GetComponent<LevelUpController> () != null) {
					// Without a panel, any press ends the loop but applies no level.
					if (InputController.current.playerInput.worldAction.buttonDown) {
						if (MenuInfo.current.levelUpInstance.GetComponent<LevelUpController> ().everythingShown) {
							pressed = true;
							LevelUp (levelToAdd);
						} else {
							MenuInfo.current.levelUpInstance.GetComponent<LevelUpController> ().ForceFinish ();
						}
					}
				}
			}else if(InputController.current.playerInput.worldAction.buttonDown){
				pressed = true;
			}

			yield return null;
		}
		// The panel is destroyed whichever way the loop ended.
		if(MenuInfo.current.levelUpInstance!=null){
			Destroy (MenuInfo.current.levelUpInstance);
		}
	}

	public void ParseSitDown(string character){
		GameObject characterGO = GetCharacter(character);
		Animator characterAnim = characterGO.GetComponentInChildren<Animator>();
		SitDown (characterAnim);
	}

	/// <summary>
	/// Sets the Sit bool. ParseWaitForSitDown can hold the dialogue until the animator reaches the
	/// Sit state.
	/// </summary>
	void SitDown(Animator anim){
		anim.SetBool("Sit", true);
		StopAction ();
	}

	public void ParseGetUp(string character){
		GameObject characterGO = GetCharacter(character);
		Animator characterAnim = characterGO.GetComponentInChildren<Animator>();
		GetUp (characterAnim);
	}

	void GetUp(Animator anim){
		anim.SetBool("Sit", false);
		StopAction ();
	}

	public void ParseWaitForSitDown(string character){
		GameObject characterGO = GetCharacter(character);
		Animator characterAnim = characterGO.GetComponentInChildren<Animator>();
		StartCoroutine (WaitForSitDown(characterAnim));
	}

	/// <summary>
	/// Polls every frame until the base-layer state is named Sit, logging the state each frame.
	/// </summary>
	public IEnumerator WaitForSitDown(Animator anim)
	{

		bool finished = false;
		Debug.Log("Animator state: "+ anim.GetCurrentAnimatorStateInfo(0).ToString());
		while (!finished)
		{
			
			Debug.Log("Animator state: "+ anim.GetCurrentAnimatorStateInfo(0).ToString());

			if (anim.GetCurrentAnimatorStateInfo (0).IsName ("Sit")) {
				finished = true;
			} 

			yield return null;
		}

        StopAction();
	}

	/// <summary>
	/// Any value other than "true" counts as inactive.
	/// </summary>
	public void ParseDialogueBackground(string active, string color){
		
		bool act = false;
		if(active == "true"){
			act = true;
		}else if(active == "false"){
			act = false;
		}
		DialogueBackground (act, color);
	}


	/// <summary>
	/// Black or White with active true gives an opaque background. Any other combination makes it
	/// fully transparent.
	/// </summary>
	void DialogueBackground(bool active, string color){
		//Da igual qué cámara escojas, ya que en ambos casos pillas el mismo background.
        SpriteRenderer backgr = MainCameraController.mainCam.transform.Find("Camera_World").Find("Background").GetComponent<SpriteRenderer>();
        if (active && color == "Black"){
			backgr.color = new Color32(0,0,0,255);
        }else if(active && color == "White"){
            backgr.color = new Color32(255, 255, 255, 255);
        }else{
            backgr.color = new Color32(0,0,0,0);
        }
		StopAction ();
	}




	/// <summary>
	/// Only "true" or "false" take effect; any other value is just logged.
	/// </summary>
	public void ParseActivateGalinaScroll(string activateScroll){
		if(activateScroll == "true"){
			ActivateGalinaScroll (true);
		}else if(activateScroll == "false"){
			ActivateGalinaScroll (false);
		}else{
			Debug.Log("'ActivateGalinaScroll' parameter must be 'true' or 'false'. Current value is "+activateScroll);
		}
	}

	/// <summary>
	/// The flag is written on the scene's Galina and on the GalinaWorld prefab loaded from
	/// Resources. Instances SpawnActor creates later in the session therefore start with the same
	/// value.
	/// </summary>
	void ActivateGalinaScroll(bool activate){
		if (activate) {
			GameObject galina = GetCharacter ("Galina");
			galina.GetComponent<GalinaScroll> ().showScrollAnyway = true;
			galina = Resources.Load <GameObject>("Characters/GalinaWorld");
			galina.GetComponent<GalinaScroll> ().showScrollAnyway = true;
		} else {
			GameObject galina = GetCharacter ("Galina");
			galina.GetComponent<GalinaScroll> ().showScrollAnyway = false;
			galina = Resources.Load <GameObject>("Characters/GalinaWorld");
			galina.GetComponent<GalinaScroll> ().showScrollAnyway = false;
		}
		StopAction ();
	}





	/// <summary>
	/// follow must be "true" or "false" and is checked before the character. A missing character or
	/// a missing FollowPlayer component only logs.
	/// </summary>
	public void ParseFollowPlayer(string character, string follow){

		GameObject chara = GetCharacter (character);
		bool foll = false;
		switch (follow) {
		case "true":
			foll = true;
			break;
		case "false":
			foll = false;
			break;
		default:
			throw new Exception("FollowPlayer second parameter MUST be 'true' or 'false'. It is NOT!!!");
		}

		if(chara!=null){
			FollowPlayer script = chara.GetComponent<FollowPlayer> ();
			if (script != null) {
				FollowPlayer(script, foll);
			} else {
				Debug.Log ("Character " + chara + " doesn't have a 'FollowPlayer' script attached!!!");
			}
		}else{ 
			Debug.Log ("Can't find a character named " + character);
		}
	}

	void FollowPlayer(FollowPlayer follower, bool willFollow){
		follower.follow = willFollow;
        StopAction();
	}




	/// <summary>
	/// Appends the prefab name to GameInfo.followingStrings and completes at once.
	/// </summary>
	public void ParseAddFollower(string prefabName){
		GameInfo.current.followingStrings.Add (prefabName);
		StopAction ();
	}





	public void ParseRegenerate(){
		Regenerate ();
	}

	/// <summary>
	/// Flags the event at the controller's current counter for immediate regeneration.
	/// </summary>
	void Regenerate(){
		NodeEventController.eventController.events[NodeEventController.eventController.counter].regenerateImmediately = true;
		StopAction ();
	}






	public void ParseAdvanceShinnTime(){
		AdvanceShinnTime ();
	}

	/// <summary>
	/// Moves to the next Shinn time index. No upper bound is applied here.
	/// </summary>
	void AdvanceShinnTime(){
		GameInfo.current.currentShinnIndex++;
		StopAction ();
	}




	public void ParseAdvanceDiary(){
		AdvanceDiary ();
	}
	/// <summary>
	/// For the current narrative turn t, the diary counter rises by one only while counter + 1 is
	/// below that item's number of thresholds, so it stops at the last index. Example: with four
	/// thresholds it goes 0, 1, 2, 3 and stays at 3.
	/// </summary>
	void AdvanceDiary(){
		if (ArtisticVariablesController.current.gameObject.GetComponent<BestdiaryController> ().diary_thresholdCounters [GameInfo.current.currentNarrativeTurn] + 1 < ArtisticVariablesController.current.gameObject.GetComponent<BestdiaryController> ().diary_items [GameInfo.current.currentNarrativeTurn].activationThresholds.Length) {
			ArtisticVariablesController.current.gameObject.GetComponent<BestdiaryController> ().diary_thresholdCounters [GameInfo.current.currentNarrativeTurn]++;
		}

		// Counters for every earlier turn are set to their full threshold count.
		for(int i = 0; i< GameInfo.current.currentNarrativeTurn; i++){
			ArtisticVariablesController.current.gameObject.GetComponent<BestdiaryController> ().diary_thresholdCounters [i] = ArtisticVariablesController.current.gameObject.GetComponent<BestdiaryController> ().diary_items [i].activationThresholds.Length;
		}

		StopAction ();
	}




	/// <summary>
	/// Branches on markers in the conversation file name and on the current turn. Every path calls
	/// AdvanceNarrativeTurn once with the current turn: a branch whose bound holds calls it and
	/// returns, and every other case reaches the final call.
	/// </summary>
	public void ParseAdvanceNarrativeTurn(){

		string file = GameInfo.current.dm.conversation.file.name;


		if (file.Contains ("13.-")) {
			if (GameInfo.current.currentNarrativeTurn < 1) {
				AdvanceNarrativeTurn (GameInfo.current.currentNarrativeTurn);
				return;
			} 



		} else if (file.Contains ("28.-")) {
			if (GameInfo.current.currentNarrativeTurn < 2) {
				AdvanceNarrativeTurn (GameInfo.current.currentNarrativeTurn);
				return;
			} 


		} else if (file.Contains ("46.-")) {
			if (GameInfo.current.currentNarrativeTurn < 3) {
				AdvanceNarrativeTurn (GameInfo.current.currentNarrativeTurn);
				return;
			}


		} else if (file.Contains ("52.-")) {
			if (GameInfo.current.currentNarrativeTurn < 4) {
				AdvanceNarrativeTurn (GameInfo.current.currentNarrativeTurn);
				return;
			}
		} else if (file.Contains ("56.-")) {
			if (GameInfo.current.currentNarrativeTurn < 5) {
				AdvanceNarrativeTurn (GameInfo.current.currentNarrativeTurn);
				return;
			} 
		} else if (file.Contains ("63.-")) {
			if (GameInfo.current.currentNarrativeTurn < 6) {
				AdvanceNarrativeTurn (GameInfo.current.currentNarrativeTurn);
				return;
			} 
		} 

		AdvanceNarrativeTurn (GameInfo.current.currentNarrativeTurn);
	}

	/// <summary>
	/// When SteamManager reports it is enabled, unlocks the achievement EndTurn_&lt;turn&gt; for
	/// the turn being finished. Then the turn is incremented.
	/// </summary>
	void AdvanceNarrativeTurn(int turn){
		string umm = turn.ToString();
		if (SteamManager.IsSteamEnabled()) {
			SteamManager.UnlockSteamAchievement("EndTurn_"+ umm);
		}

		GameInfo.current.currentNarrativeTurn ++;
		// Clamped at 7. Example: turn 2 unlocks EndTurn_2 and becomes 3, while turn 7 stays 7.
		if (GameInfo.current.currentNarrativeTurn > 7) {
			GameInfo.current.currentNarrativeTurn = 7;
		}
		StopAction ();
	}







	/// <summary>
	/// Creates the level-up panel, tells it how many levels to add, and leaves completion to
	/// WaitForInput.
	/// </summary>
	public void ParseLevelUp(string level){
		int parsedNumber = -1;
		int.TryParse(level, out parsedNumber);
		if(parsedNumber!=-1){

			MenuInfo.current.levelUpInstance = Instantiate(MenuInfo.current.levelUpUI);
			MenuInfo.current.levelUpInstance.GetComponent<LevelUpController> ().levelToAdd = parsedNumber;
			StartCoroutine(WaitForInput(parsedNumber));


		}else{
			throw new  Exception ("Error parsing 'level' at NarrativeAction.ParseLevelUp: level is "+level);
		}
	}

	/// <summary>
	/// Adds the levels to each party member's tree by name. Empty or unrecognised slots are
	/// skipped.
	/// </summary>
	void LevelUp(int level){
        for (int i = 0; i<GameInfo.current.currentParty.partyMembers.Length;i++){
			switch (GameInfo.current.currentParty.partyMembers [i]) {
			case "Galina":
				GameInfo.current.galina.tree.AddLevel (level);
				break;
			case "Berani":
				GameInfo.current.berani.tree.AddLevel (level);
				break;
			case "Stalos":
				GameInfo.current.stalos.tree.AddLevel (level);
				break;
			}
		}
		StopAction ();
	}

    /// <summary>
    /// Sets the dialogue manager's loruncKnown flag; ParseKnownUnifier sets iquiesKnown the same
    /// way.
    /// </summary>
    public void ParseKnownDivider()
    {
        GameInfo.current.dm.loruncKnown = true;
        StopAction();
    }

    public void ParseKnownUnifier()
    {
        GameInfo.current.dm.iquiesKnown = true;
        StopAction();
    }






	/// <summary>
	/// All BattleBoard children are disabled first, then Board_dojo is enabled. The order matters
	/// because Board_dojo is one of those direct children.
	/// </summary>
	public void ParseActivateDojo(){
        Transform battleBoard = GameObject.Find ("BattleBoard").transform;
		for (int i = 0; i < battleBoard.childCount; i++) {
			battleBoard.GetChild(i).gameObject.SetActive(false);
		}
		battleBoard.Find ("Board_dojo").gameObject.SetActive (true);
		StopAction ();
	}


	/// <summary>
	/// Mirror of ParseActivateDojo: enable every child, then turn Board_dojo off.
	/// </summary>
	public void ParseDeactivateDojo(){
        Transform battleBoard = GameObject.Find ("BattleBoard").transform;
		for (int i = 0; i < battleBoard.childCount; i++) {
			battleBoard.GetChild(i).gameObject.SetActive(true);
		}
		battleBoard.Find ("Board_dojo").gameObject.SetActive (false);
		StopAction ();
	}







	/// <summary>
	/// The parsed index is passed unchanged to GameStateCinematic on the current FSM state.
	/// </summary>
	public void ParsePlayCinematic(string videoIndex){
		int parsedIndex = -1;
		int.TryParse(videoIndex, out parsedIndex);
		if (parsedIndex != -1) {
			PlayCinematic (parsedIndex);
		} else {
			throw new  Exception ("Error parsing 'videoIndex' at NarrativeAction.ParseLevelUp: videoIndex is "+videoIndex);
		}
	}

	public void PlayCinematic(int video)
	{
		FSM.currentState.GetComponent<GameStateCinematic>().PlayCinematic(video);
		StopAction();

	}




	/// <summary>
	/// Maps None, Rain, Snow, Clouds and Autumn to profile indices 0 to 4. Any other name throws.
	/// </summary>
	public void ParseMeteoEffect(string effect){

		int parsedEffect = -1;
		switch (effect) {
		case "None":
			parsedEffect = 0;
			break;
		case "Rain":
			parsedEffect = 1;
			break;
		case "Snow":
			parsedEffect = 2;
			break;
		case "Clouds":
			parsedEffect = 3;
			break;
        case "Autumn":
            parsedEffect = 4;
            break;
        default:
			parsedEffect = -1;
			break;
		}

		if (parsedEffect != -1) {
			MeteoEffect (parsedEffect);
		} else {
			throw new  Exception ("Error parsing 'MeteoEffect' at NarrativeAction.MeteoEffect: meteoEffect is "+effect+
			                     "\nValid meteo effects are: 'None', 'Rain', 'Snow', 'Clouds' and 'Autumn'");
		}
	}

	/// <summary>
	/// Sets the target profile and raises transit on the EnvironmentController under
	/// Camera_World/MeteorologicalEffects. The transition itself runs in that controller.
	/// </summary>
	void MeteoEffect(int effect){
		Transform meteoTransform = MainCameraController.mainCam.transform.Find ("Camera_World").Find ("MeteorologicalEffects");
		if(meteoTransform!=null){
			EnvironmentController envContr = meteoTransform.GetComponent<EnvironmentController> ();
			envContr.targetProfileIndex = effect;
			envContr.transit = true;
		}else{
			throw new  Exception ("METEOTRANSFORM IS NULL");
		}
		StopAction ();
	}








	/// <summary>
	/// Only sets GameInfo.promaquinaAvailiable.
	/// </summary>
	public void ParseActivatePromaquina(){
		GameInfo.current.promaquinaAvailiable = true;
		StopAction ();
	}





	/// <summary>
	/// Switches the FSM to its GameEnd state, then completes the action.
	/// </summary>
	public void ParseGameEnd(){
		FSM.currentState.ChangeState (FSM.State.GameEnd);
		StopAction ();
	}


	#endregion












}
