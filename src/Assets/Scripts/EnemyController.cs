/*
 * Spawns the current grid's enemy preset as patrolling enemy objects, and advances them one step
 * each time the global turn counter rises. EnemyController loads a preset from the grid's GridInfo
 * and creates an EnemyNode prefab for each living entry, with a world model underneath it.
 * EnemyInfo wraps each instance's EnemyNode and, each frame, moves it onto its next path node once
 * it arrives. EnemyNode holds the patrol state, claims the WorldNode it stands on and picks the
 * next node along its path. Each time it changes node, it writes itself back into
 * activePreset.preset at its controllerIndex.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.AI;

public class EnemyController : MonoBehaviour {
	/// <summary>
	/// Singleton set in Awake; EnemyNode.SetNode reaches the active preset through it.
	/// </summary>
	public static EnemyController current;
	List<string> scenes;
	List<List<GameObject>> presets;
	public int activePresetIndex;
	/// <summary>
	/// Preset taken from GridInfo by LoadEnemyPreset; its entries are replaced by the live
	/// EnemyNode objects as enemies move.
	/// </summary>
	public PresetContainer activePreset;
	int currentSet;
	/// <summary>
	/// Set only after a non-empty preset spawns; while it is false, Update calls LoadEnemyPreset(0)
	/// again every frame.
	/// </summary>
	bool everythingLoaded;
	bool loading;
	/// <summary>
	/// Every spawned enemy object; the hide, show and move loops skip destroyed or inactive ones.
	/// </summary>
	List<GameObject> listGO = new List<GameObject>();
	Scene scene;
	GameObject sceneGrid;

	/// <summary>
	/// Last turn number this controller acted on, so enemies act once per turn increase.
	/// </summary>
	int myTurn;
	int respawnCounter;

	public bool blindTest;
	void Awake(){
		current = this;
        scenes = new List<string>();
		presets = new List<List<GameObject>>();
		everythingLoaded = false;
		loading = false;
	}
	void Start () {
		myTurn = 0;
		if(GameInfo.current.currentGrid != null) {
			sceneGrid = GameInfo.current.currentGrid.gameObject;
		} else {
			sceneGrid = GameObject.FindGameObjectWithTag("Grid");
		}					

		// If the grid is missing or not ready here, the first load is left to Update's retry.
		if(sceneGrid != null){
			if(sceneGrid.GetComponent<GridInfo>().ready) {
				if(!loading){
					loading = true;
					LoadEnemyPreset(0);
					respawnCounter = sceneGrid.GetComponent<GridInfo>().turnsToRespawnEnemies;
					if(respawnCounter == 0){
						respawnCounter = -1;
					}
				}
			}
		}
	}

	void Update () {
		if(everythingLoaded){
			// Runs only when the global turn has passed myTurn: with myTurn 3 and currentTurn 4 it
			// runs once, then myTurn becomes 4.
			if(myTurn < GameInfo.current.currentTurn){
				// Visibility is refreshed each turn before the move orders are issued.
				if(Blindness()){
					HideEnemies();
				} else {
					ShowEnemies();
				}
		        myTurn = GameInfo.current.currentTurn;
		        MoveEnemies();
		    }
		} else {
			LoadEnemyPreset(0);
		}
	}

	/// <summary>
	/// True if any party slot names one of the three heroes and that hero's CharacterConds has a
	/// blind condition set; empty slots match no name.
	/// </summary>
	bool Blindness(){
		bool conditions = false;
		for(int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++){
			if (GameInfo.current.currentParty.partyMembers[i] == "Galina" && GameInfo.current.galina.GetComponent<CharacterConds>().blind != null) {
				conditions = true;
			}
			if (GameInfo.current.currentParty.partyMembers[i] == "Berani" && GameInfo.current.berani.GetComponent<CharacterConds>().blind != null) {
				conditions = true;
			}
			if (GameInfo.current.currentParty.partyMembers[i] == "Stalos" && GameInfo.current.stalos.GetComponent<CharacterConds>().blind != null) {
				conditions = true;
			}
		}
		return conditions;
	}

	void HideEnemies(){
		for (int i = 0; i < listGO.Count; i++) {			
            if (listGO[i] != null && listGO[i].activeSelf) {
				listGO[i].GetComponent<EnemyInfo>().myNode.Hide();
			}
		}
	}

	void ShowEnemies(){
		for (int i = 0; i < listGO.Count; i++) {			
            if (listGO[i] != null && listGO[i].activeSelf) {
				listGO[i].GetComponent<EnemyInfo>().myNode.Show();
			}
		}
	}

	/// <summary>
	/// Spawns every non-dead entry of GridInfo.presets[index], so index must be valid whenever the
	/// grid has presets. Objects already in listGO are kept, and the new ones are appended.
	/// </summary>
	public void LoadEnemyPreset(int index){		
		if(GameInfo.current.currentGrid != null) {
			sceneGrid = GameInfo.current.currentGrid.gameObject;
		} else {
			sceneGrid = GameObject.FindGameObjectWithTag("Grid");
		}
		// Empties the list of the previously active preset before switching to the new one.
		activePreset.preset.Clear();
		GridInfo gridInfo = sceneGrid.GetComponent<GridInfo>();
		if(gridInfo.presets.Count > 0) {
			activePreset = gridInfo.presets[index];
			if(gridInfo.presets[index].preset.Count > 0){
				for (int i = 0; i < gridInfo.presets[index].preset.Count; i++) {
					// Dead entries are skipped, but the loop index i is still passed as the
					// controller index, so it matches the entry's position in the preset.
					if(!gridInfo.presets[index].preset[i].dead){
						GameObject s = Resources.Load<GameObject>("EnemyNode"); 
						GameObject go = Instantiate(s);
						listGO.Add(go);

						EnemyInfo eInfo = go.GetComponent<EnemyInfo>();
						// SetInfo starts the enemy on its first path node. SetNode inside it also
						// replaces activePreset.preset[i] with the new EnemyNode, which shares the
						// same path.
						eInfo.SetInfo(gridInfo.presets[index].preset[i], gridInfo.presets[index].preset[i].enemyPath[0], gridInfo.presets[index].preset[i].enemyPath, i);
						
						// Warp teleports the NavMeshAgent to the P0 anchor under the first path
						// node's first child, without walking a route.
						go.GetComponent<NavMeshAgent>().Warp(activePreset.preset[i].enemyPath[0].transform.GetChild(0).transform.Find("P0").position);
						// The world model is loaded from Resources/WorldEnemies by the first enemy
						// type's object name plus World, and is parented at the enemy's origin.
						GameObject m = (GameObject)Instantiate(Resources.Load("WorldEnemies/" +  eInfo.myNode.battleInfo.enemyTypes[0].gameObject.name + "World"), transform.position, Quaternion.identity);
						m.transform.SetParent(go.transform);
						m.transform.localPosition = Vector3.zero;
					}
				}
				everythingLoaded = true;
			} else {
				Debug.Log("EnemyController.activePreset.Count es 0");
			}
		}
	}

	/// <summary>
	/// Clearing everythingLoaded makes Update load preset 0 again on the next frame.
	/// </summary>
	void OnSceneLoaded(Scene scene, LoadSceneMode mode){		
		everythingLoaded = false;
		this.scene = scene;
	}

	/// <summary>
	/// Returns the index of name in scenes, or -1 when it is absent.
	/// </summary>
	int ExistingSet(string name){
		bool existing = false;
		int i = 0;
		while(i < scenes.Count && !existing){
			if(scenes[i] == name){
				existing = true;
			}
			else{
				i++;
			}
		}
		if(existing){
			return i;
		}
		return -1;
	}

	/// <summary>
	/// Issues one move order per active enemy; arrival is then handled by EnemyInfo.Update.
	/// </summary>
	void MoveEnemies(){
		for (int i = 0; i < listGO.Count; i++) {			
            if (listGO[i] != null && listGO[i].activeSelf) {
				listGO[i].GetComponent<EnemyInfo>().myNode.MoveToNext();
			}
		}
	}

	/// <summary>
	/// Marks the entry dead, so later preset loads skip it, and records the death through the
	/// active scene's save.
	/// </summary>
	public void EnemyDead(EnemyNode enemy){
		enemy.dead = true;
		SceneController.scene.activeScene.SaveEnemyDead(enemy.controllerIndex, enemy.controllerIndex);
	}
}

/// <summary>
/// Component on each spawned enemy object; it owns that enemy's EnemyNode and advances it when the
/// object reaches its next node.
/// </summary>
public class EnemyInfo : MonoBehaviour{	
	public EnemyNode myNode;
	GameObject modelInstance;

	void Start () {		
	}	

	void Update () {
		if(myNode.nextNode != null) {
			myNode.distance = Vector3.Distance(transform.position, myNode.nextNode.transform.GetChild(0).Find("P0").position);
			
			// Arrival counts only within 2 units of the next node's P0 anchor, and only after
			// MoveToNext has set called. SetNode clears called, so each move order advances
			// exactly one node.
			if(myNode.distance < 2f && myNode.called){
				myNode.SetNode(myNode.nextNode);
			}
		}
	}

    /// <summary>
    /// Builds a fresh EnemyNode for this object; from info only battleInfo is copied, and index
    /// becomes controllerIndex. SetNode has to run after both are set, because it claims the node
    /// with battleInfo and writes into the preset at controllerIndex.
    /// </summary>
    public void SetInfo(EnemyNode info, WorldNode currentNode, List<WorldNode> path, int index){
        myNode = new EnemyNode(gameObject, currentNode, path);
		myNode.owner = gameObject;
        myNode.battleInfo = info.battleInfo;
		myNode.controllerIndex = index;
        myNode.SetNode(currentNode);
        myNode.cnMov = GetComponent<CharNodeMovement>();
    }
}

/// <summary>
/// Patrol state of one enemy: its path, the node it holds and the node it heads to, plus paralysis
/// and visibility flags.
/// </summary>
[System.Serializable]
public class EnemyNode {
	public WorldNode currentNode;
	public WorldNode nextNode;
	public Event_Combat battleInfo;
	public float offsetY = 0;
	public List<WorldNode> enemyPath;
	public int currentPathIndex;
	public int nextPathIndex;
	public CharNodeMovement cnMov;
	/// <summary>
	/// Set by MoveToNext and cleared by SetNode; EnemyInfo advances the node only while it is true.
	/// </summary>
	public bool called = false;
	/// <summary>
	/// Whether the patrol is currently walking the path backwards.
	/// </summary>
	bool reverse = false;
	public float distance;
    public bool paralized;
    public int paralizedTurns;
    public int paralizedStartTurn;
	public GameObject owner;
	public int controllerIndex;
	public bool dead = false;
	/// <summary>
	/// When true, SetNode stops claiming nodes with this enemy's object and battle event.
	/// </summary>
	public bool crossedBattler = false;
	public bool ambushedByBlindness = false;

	public EnemyNode(GameObject myOwner, WorldNode node, List<WorldNode> path){
		owner = myOwner;
		currentNode = node;
		enemyPath = path;
	}	

	/// <summary>
	/// Releases the old node only if it holds this enemy or holds no enemy object, so another
	/// enemy's claim is left intact.
	/// </summary>
	public void SetNode(WorldNode node){
		called = false;
		if(currentNode != null){
			if (currentNode.enemyGO != null){
				if (currentNode.enemyGO == owner){
					currentNode.enemyEvent = null;
					currentNode.enemyGO = null;
				}
			} else {
				currentNode.enemyEvent = null;
				currentNode.enemyGO = null;
			}
		}

		currentNode = node;		

		owner.transform.SetParent(node.transform);		

		if (!crossedBattler){
			node.enemyGO = owner;
			node.enemyEvent = battleInfo;
		}

		// nextPathIndex was computed on the previous call, so it becomes the current index before
		// the following target is chosen.
		currentPathIndex = nextPathIndex;		

		nextNode = enemyPath[GetNextNode(currentPathIndex)];

		// Keeps the controller's preset entry pointing at this live node.
		EnemyController.current.activePreset.preset[controllerIndex] = this;
	}

	/// <summary>
	/// Walks the path forward. At either end, it loops round if the end and start nodes are joined
	/// by a path or sameRoom edge, and otherwise turns back. Example with 4 nodes, at index 3 going
	/// forward: if enemyPath[0] is a neighbour over such an edge the result is 0; if not, the
	/// result is 2 and reverse becomes true.
	/// </summary>
	int GetNextNode(int currentIndex){		
		if(enemyPath.Count > 0) {
			if (currentIndex == enemyPath.Count - 1 && !reverse) {
				//Check Edges from current node
				for (int i = 0; i < currentNode.nearWorldNodes.Length; i++) {
					if (enemyPath[0] == currentNode.nearWorldNodes[i]){
						if (currentNode.nodeEdges[i].edgeType == NodeEdge.EdgeType.path || currentNode.nodeEdges[i].edgeType == NodeEdge.EdgeType.sameRoom){
							nextPathIndex = 0;
						}
					}
				}
				//No potential routes to path[0]
				if (nextPathIndex != 0) {
					nextPathIndex = currentIndex - 1;
					reverse = true;
				}
			}
			else
			if (currentIndex == 0 && reverse) {
				//Check Edges from current node
				for (int i = 0; i < currentNode.nearWorldNodes.Length; i++) {
					if (enemyPath[enemyPath.Count - 1] == currentNode.nearWorldNodes[i]) {
						if (currentNode.nodeEdges[i].edgeType == NodeEdge.EdgeType.path || currentNode.nodeEdges[i].edgeType == NodeEdge.EdgeType.sameRoom) {
							nextPathIndex = enemyPath.Count - 1;
						}
					}
				}
				//No potential routes to the last path node
				if (nextPathIndex != enemyPath.Count - 1) {
					nextPathIndex = currentIndex + 1;
					reverse = false;
				}
			}
			else if (reverse == false) {
				nextPathIndex = currentIndex + 1;
			}
			else {
				nextPathIndex = currentIndex - 1;
			}
		}

		return nextPathIndex;
	}

	/// <summary>
	/// Does nothing while paralysed. Otherwise it flags the move and, for paths of at least two
	/// nodes whose next node has a P0 anchor, orders CharNodeMovement there, facing the direction
	/// from the current node.
	/// </summary>
	public void MoveToNext() {
		ParalizedCheck();

		if (!paralized) {			
			called = true;
			if (nextNode != null && enemyPath != null && enemyPath.Count > 1) {
				if (nextNode.transform.GetChild(0) != null) {
					if (nextNode.transform.GetChild(0).transform.Find("P0") != null) {
						NodeDirection direction = NodeDirection.Forward;
						direction = currentNode.GetDirection(currentNode, nextNode);
						
						cnMov.Move(nextNode.transform.GetChild(0).transform.Find("P0").position, direction);
					}
				}
			}
		}
	}

	/// <summary>
	/// Hides only a visible enemy and records it as hidden by blindness; Show reverses both steps.
	/// </summary>
	public void Hide() {
		if (owner.GetComponentInChildren<Renderer>().enabled) {
			ambushedByBlindness = true;
			owner.GetComponentInChildren<Renderer>().enabled = false;
		}
    }
	public void Show() {
		if (!owner.GetComponentInChildren<Renderer>().enabled) {
			ambushedByBlindness = false;
			owner.GetComponentInChildren<Renderer>().enabled = true;
		}
    }

    /// <summary>
    /// Clears paralysis once the turn passes the end of its window: a start of 5 with 2 turns
    /// clears it on turn 8, not on turn 7.
    /// </summary>
    public void ParalizedCheck()  {
        if(paralizedStartTurn + paralizedTurns < GameInfo.current.currentTurn) {
            paralized = false;
        }
    }
}
