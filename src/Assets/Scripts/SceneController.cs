/*
 * Keeps one persistent controller that records, for each visited scene, which nodes and edge
 * events were used, which doors, chests and mechanisms changed, which objects were picked or
 * toggled, which walls were opened, whether the waterfall opened, and merchant stock. When a world
 * scene finishes loading, SceneLoadEnds calls SetActiveScene. That either registers a fresh
 * SceneInfo or calls SetSceneChanges to replay the stored state onto the newly loaded grid
 * objects. SaveInfo flattens every SceneInfo into tagged string records in one pack, and LoadInfo
 * rebuilds the list by reading those records strictly in order. When LoadInfo ends it raises
 * SceneControllerLoadedFromData, which sets changeZone. Update then drives ChangeZone over several
 * frames: fade to black, load the dungeon scene, fade back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Singleton MonoBehaviour that survives scene loads; scenes is the in-memory record of every
/// visited scene, and activeScene is the entry applied to the scene that is currently loaded.
/// </summary>
public class SceneController : MonoBehaviour, GameInfo.Isaveable<SaveData>
{

    /// <summary>
    /// The one live instance, set in Awake by the first controller; every handler checks it so that
    /// a duplicate copy does nothing before it is destroyed.
    /// </summary>
    public static SceneController scene;
    /// <summary>
    /// Replaced by SetActiveScene on each world load and written back into scenes by SaveScene.
    /// </summary>
    public SceneInfo activeScene;
    /// <summary>
    /// One SceneInfo per scene name, matched on sceneName; LoadInfo appends entries and always
    /// fills the last element.
    /// </summary>
    public List<SceneInfo> scenes = new List<SceneInfo>();
    /// <summary>
    /// Animator of the FadeImage under the world camera's _Fades object, looked up the first time
    /// ChangeZone needs it.
    /// </summary>
    Animator fade;
    /// <summary>
    /// True between the fade-to-black trigger and the scene load in ChangeZone; it splits
    /// ChangeZone into its start phase and its waiting phase.
    /// </summary>
    bool faiding;
    /// <summary>
    /// Root holding the PJStats children; Init falls back to StatsGameObject.current when it is not
    /// assigned.
    /// </summary>
    public Transform stats;
    public NodeWorldState state;
    public GridMap grid;
    public PCController playerController;
    public Movement mov;
    /// <summary>
    /// False from Init or LoadScene until SceneLoadEnds completes; two different events call
    /// SceneLoadEnds, and this flag lets only the first one in a load do the work.
    /// </summary>
    public bool sceneLoaded;
    public int timesLoaded;
    /// <summary>
    /// Set by Init and cleared at the end of SceneLoadEnds, so Init runs at most once per level
    /// load.
    /// </summary>
    public bool initialized;
    /// <summary>
    /// While true, Update calls ChangeZone every frame; ChangeZone clears it once the new scene
    /// load has been issued.
    /// </summary>
    public bool changeZone;
    /// <summary>
    /// LoadingAnim image under the world camera's _Fades object; ChangeZone assigns it before
    /// ShowLoadScreen and FadeLoadScreen use it.
    /// </summary>
    Transform loadAnim;
    #region Comunication With Other Controllers  
    public delegate void mydelegate();

    /// <summary>
    /// Raised by LoadScene without a null check, so some controller must have subscribed before
    /// LoadScene is called.
    /// </summary>
    public static event mydelegate LoadSceneStart;
    public static event mydelegate GameInfoLoaded;
    public static event mydelegate GridInfoLoaded;
    public static event mydelegate InterfaceLoaded;
    public static event mydelegate GameStateLoaded;
    public static event mydelegate DialoguesLoaded;
    public static event mydelegate CharacterLoaded;
    public static event mydelegate CameraLoaded;
    public delegate void loadOKDelegate();
    /// <summary>
    /// Raised at the end of LoadInfo; Awake subscribes AllLoadFromDataOK, so finishing a load from
    /// data starts a zone change.
    /// </summary>
    public static event loadOKDelegate SceneControllerLoadedFromData;
    #endregion 
    #region Primeros 
    /// <summary>
    /// The first instance becomes the singleton, hooks its handlers onto other controllers' static
    /// events and is kept across loads. Later copies destroy themselves, so the handlers are bound
    /// only once.
    /// </summary>
    void Awake()
    {      
        if (scene == null)
        {            
            scene = this; 
            // Either a node-world state load or a non-world interface load marks the end of a
            // scene load; both go to SceneLoadEnds.
            NodeWorldState.StateLoaded += SceneLoadEnds;
            InterfaceInfo.NonWorldSceneLoaded += SceneLoadEnds;
            GameInfo.SaveGame += SaveInfo;
            // Loading from a save waits until every character's stats are loaded, then LoadInfo
            // reads this controller's pack.
            CharacterStats.AllCharactersLoaded += LoadInfo; 
            SceneControllerLoadedFromData += AllLoadFromDataOK;
            // Keeps scenes and activeScene alive when SceneManager.LoadScene replaces the scene.
            DontDestroyOnLoad(gameObject);
        }
        else if (scene != null && scene != this)
        {           
            Destroy(gameObject);
        }       
    }

    /// <summary>
    /// Only the very first load (index 0) initializes from Start; every later level load goes
    /// through OnLevelWasLoaded.
    /// </summary>
    private void Start()
    {
        
        if (scene != null && scene == this)
        {
            // GameInfo.current.index counts completed scene loads, because SceneLoadEnds
            // increments it each time.
            if (GameInfo.current.index == 0 && !initialized )
            {
                Init();                
            }
        }
    }

    private void Update()
    {
        // Polling flag set by AllLoadFromDataOK; ChangeZone is spread over frames because it waits
        // on the fade animator.
        if(changeZone)
            ChangeZone();
    }

    /// <summary>
    /// Skipped while GameInfo.current.loading is set. Otherwise it binds the two player inventories
    /// and the three character stats found under PJStats into GameInfo.current, then starts the
    /// scene-load chain through LoadScene.
    /// </summary>
    void Init()
    {
        if (!GameInfo.current.loading)
        {
            // Reopens SceneLoadEnds for the next completion event.
            sceneLoaded = false;
            initialized = true;
            if (stats == null)           
                stats = StatsGameObject.current.transform;
            // Transform.Find returns null for a missing child, so the stats object must contain
            // PJStats with these exact child names or the GetComponent call throws.
            GameInfo.current.playerInventory = stats.transform.Find("PJStats").Find("PlayerInventory").GetComponent<Inventory>();
            GameInfo.current.battleItems = stats.transform.Find("PJStats").Find("PlayerBattleItems").GetComponent<Inventory>();
            GameInfo.current.stalos = stats.Find("PJStats").Find("GSStalos").GetComponent<CharacterStats>();
            GameInfo.current.galina = stats.Find("PJStats").Find("GSGalina").GetComponent<CharacterStats>();
            GameInfo.current.berani = stats.Find("PJStats").Find("GSBerani").GetComponent<CharacterStats>();
            // LoadScene does not load a Unity scene itself; it prepares flags and raises
            // LoadSceneStart for the subscribed controllers.
            LoadScene(GameInfo.current.dungeonSceneName);
        }
        
    }
    /// <summary>
    /// Unity message sent after a level loads; it runs Init once for every load other than the
    /// first.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (scene != null && scene == this)
        {
            if (GameInfo.current.index != 0 && !initialized)
            {
                Init();
            }
        }
    }
    #endregion 

    #region Carga de Escenas

    /// <summary>
    /// Marks the scene unloaded and clears initiated on the NodeWorldState found on the FSM's
    /// current state object. It caches the tagged Grid when the FSM is in the node world, then
    /// raises LoadSceneStart.
    /// </summary>
    public void LoadScene(string sceneName)
    {
        sceneLoaded = false;
        FSM.currentState.gameObject.GetComponent<NodeWorldState>().initiated = false;
    
        // The grid is cached once; later calls keep the existing reference.
        if(grid == null && FSM.currentState.activeState.GetType() == typeof(NodeWorldState))
            grid = GameObject.FindGameObjectWithTag("Grid").GetComponent<GridMap>();
        LoadSceneStart();

    }

    /// <summary>
    /// Handler for both load-finished events; the sceneLoaded check makes repeat calls within one
    /// load do nothing. In the world state it restores scene data and places the player on
    /// GameInfo.current.node. In every state it marks the load done, increments the load counter
    /// and clears initialized so the next level load can run Init.
    /// </summary>
    private void SceneLoadEnds()
    {

        if (scene != null && scene == this && (sceneLoaded == false))
        {
            // Only world scenes contain the object tagged Grid, so the lookup is limited to that
            // game state.
            if (grid == null && GameInfo.current.gameState == GameInfo.GameState.World )
                grid = GameObject.FindGameObjectWithTag("Grid").GetComponent<GridMap>();
            if (GameInfo.current.gameState == GameInfo.GameState.World && sceneLoaded == false)
            {
                // This local hides the mov field, which this method leaves unchanged; the
                // character must be PlayingCharacterISO directly under SceneContainer.
                Movement mov = GameObject.Find("SceneContainer").transform.Find("PlayingCharacterISO").GetComponent<Movement>();
                // Scene state is restored before the player is put on the node, so node and edge
                // flags are already in place.
                SetActiveScene(SceneManager.GetActiveScene().name);
                mov.SetCurrentNode(GameInfo.current.node);                
            }
            sceneLoaded = true;
            Debug.Log("------------------------------------------------------------------------------------------- Scene Load Ends " + GameInfo.current.index);
            GameInfo.current.index++;
            initialized = false;
        }
    }

    public void SetActiveScene(string sceneName)
    {

        // Cleared first so the null test after the loop detects a scene that has no entry yet.
        activeScene = null;
        string thisSceneName = sceneName;
        // The loop does not stop at a match, so if two entries share a name the last one becomes
        // active.
        for(int i=0; i< scenes.Count;i++)
        {
            if(scenes[i].sceneName == sceneName)
            {
               
                activeScene = scenes[i];
                GridInfo zone = GameObject.FindGameObjectWithTag("Grid").GetComponent<GridInfo>();
                // In both branches the dialogue manager's action comes from the NarrativeAction on
                // the grid object.
                GameInfo.current.dm.action = zone.GetComponent<NarrativeAction>();
                // Refreshes the stored GridInfo reference, since the previous one belonged to the
                // unloaded scene.
                if (zone != null)
                    activeScene.grid = zone;
            }
        }
        // First visit: a new entry starts at preset 0 and has no recorded changes to replay.
        if(activeScene == null)
        {
            activeScene =new SceneInfo( thisSceneName);
            scenes.Add(activeScene);
            GridInfo zone = GameObject.FindGameObjectWithTag("Grid").GetComponent<GridInfo>();
            GameInfo.current.dm.action = zone.GetComponent<NarrativeAction>();
            activeScene.grid = zone;         
            activeScene.activePresetIndex = 0;
        }
        else
        {
            // Known scene: replay its recorded state onto the freshly loaded objects through the
            // refreshed grid.
            SetSceneChanges(activeScene.grid);
        }
    }
    /// <summary>
    /// Replays the active scene's records onto live objects under zone. A record at position (x, y,
    /// z) is found at GridLayer{y}/Node_{x}_{z}; for example (3, 1, 5) resolves to
    /// GridLayer1/Node_3_5. The order is node and edge flags, doors, waterfall, chests, picked
    /// objects, mechanisms, changed objects, used walls, merchants, then the enemy preset.
    /// </summary>
    void SetSceneChanges(GridInfo zone)
    {
        //analizamos los nodos visitados
        if (activeScene.myNodes.nodes != null)
        {
            for (int i = 0; i < activeScene.myNodes.nodes.Count; i++)
            {
                // The layer is chosen by y; x and z name the node inside it.
                string search = "GridLayer" + (activeScene.myNodes.nodes[i].gridPosition.y);
                string search2 = "Node_" + activeScene.myNodes.nodes[i].gridPosition.x + "_" + activeScene.myNodes.nodes[i].gridPosition.z;
                WorldNode node = zone.transform.Find(search).Find(search2).GetComponent<WorldNode>();
                if (node != null)
                {
                    // The node's flag list is rebuilt from the saved list, so it ends with exactly
                    // as many flags as were saved.
                    node.myExecutedEvents.Clear();
                    // Every node with a saved record is shown on the map.
                    node.showOnMap = true;

                     for (int j = 0; j < activeScene.myNodes.nodes[i].executedEvents.Count; j++)
                     {
                         node.myExecutedEvents.Add(false);
                         node.myExecutedEvents[j] = activeScene.myNodes.nodes[i].executedEvents[j];

                     }  
                    //busqueda de edges de eventos
                    for (int j = 0; j < node.nodeEdges.Length; j++)
                    {
                        // Edge flags are rebuilt with one entry per live edge event k, so the
                        // length follows the scene's edgeEvents, not the saved count. Extra saved
                        // flags are dropped, and missing ones stay false.
                        node.nodeEdges[j].executedEvents.Clear();

                        for (int k = 0; k < node.nodeEdges[j].edgeEvents.Count; k++)
                        {
                            // A treasure event keeps its saved flag only while the player's
                            // current node holds an Event_Rest event; otherwise its flag is reset
                            // to false and it can trigger again.
                            if (node.nodeEdges[j].edgeEvents[k].GetType() == typeof(Event_Treasure))
                            {
                                bool inCampfireRoom = false;

                                //This part of the code checks if the player is camping or if the campire is on the same room.
                               WorldNode playerPosition= GameInfo.current.node;
                                if(playerPosition != null)
                                {
                                    for (int n = 0; n < playerPosition.myEvents.Count; n++)
                                    {
                                        if (playerPosition.myEvents[n].GetType() == typeof(Event_Rest))
                                        {
                                            inCampfireRoom = true;
                                        }
                                    }
                                }
                                
                                if (inCampfireRoom)
                                {
                                    node.nodeEdges[j].executedEvents.Add(false);
                                    // Guards against a saved edge that has fewer flags than the
                                    // live edge has events.
                                    if (k < activeScene.myNodes.nodes[i].nodeEdges[j].executedEvents.Count)
                                        node.nodeEdges[j].executedEvents[k] = activeScene.myNodes.nodes[i].nodeEdges[j].executedEvents[k];
                                }
                                else
                                {
                                    node.nodeEdges[j].executedEvents.Add(false);
                                }


                            }
                            else
                            {
                                // All other event types take the saved flag whenever one exists at
                                // index k.
                                node.nodeEdges[j].executedEvents.Add(false);
                                if (k < activeScene.myNodes.nodes[i].nodeEdges[j].executedEvents.Count)
                                    node.nodeEdges[j].executedEvents[k] = activeScene.myNodes.nodes[i].nodeEdges[j].executedEvents[k];

                            }
                        }
                    }
                }
            }
        }   

        //Analizamos las puertas abiertas
        for(int i = 0; i < activeScene.openedDoors.Count;i++)
        {             
            // For each opened door, the Door under the node's first child is marked open and the
            // edge in the saved NodeDirection is unblocked.
            Transform nodeParent = zone.transform.Find("GridLayer"+activeScene.openedDoors[i].nodeIndex.y).transform.Find("Node_" + activeScene.openedDoors[i].nodeIndex.x + "_" + activeScene.openedDoors[i].nodeIndex.z);
            Door thisDoor = nodeParent.GetChild(0).GetComponentInChildren<Door>();         
            thisDoor.alreadyOpen = true;
            nodeParent.GetComponent<WorldNode>().GetEdge(activeScene.openedDoors[i].edge).closed = false;
        }
        //Analizamos la cascada
        if(activeScene.openWaterfall){
            
           // Found beside the grid field's object rather than under zone; setting goActive leaves
           // the opening to the WaterfallController.
           WaterfallController wfc = grid.transform.parent.Find("WaterfallControl").GetComponent<WaterfallController>();
            wfc.goActive = true;
            
        }
        //Analizamos los cofres abiertos 
        for(int i = 0; i < activeScene.openedChests.Count;i++)
        {
            Transform nodeParent = zone.transform.Find("GridLayer" + activeScene.openedChests[i].nodeIndex.y).transform.Find("Node_" + activeScene.openedChests[i].nodeIndex.x + "_" + activeScene.openedChests[i].nodeIndex.z);
            // The chest must be an EventChest child of the node's first child.
            Chest thisChest = nodeParent.GetChild(0).Find("EventChest").GetComponent<Chest>();
            thisChest.alreadyOpen = true;
           
        }
        for(int i=0;i<activeScene.pickedObjects.Count;i++)
        {
            Transform nodeParent = zone.transform.Find("GridLayer" + activeScene.pickedObjects[i].nodeIndex.y).transform.Find("Node_" + activeScene.pickedObjects[i].nodeIndex.x + "_" + activeScene.pickedObjects[i].nodeIndex.z);
            // A picked object is hidden by disabling the node's ObjecOnFloor child; a missing node
            // or child is skipped.
            if (nodeParent!= null && nodeParent.Find("ObjecOnFloor") != null)
                nodeParent.Find("ObjecOnFloor").gameObject.SetActive(false);
        }
        for(int i=0;i<activeScene.activeMechanisms.Count; i++)
        {
            
            Transform nodeParent = zone.transform.Find("GridLayer" + activeScene.activeMechanisms[i].nodeIndex.y).transform.Find("Node_" + activeScene.activeMechanisms[i].nodeIndex.x + "_" + activeScene.activeMechanisms[i].nodeIndex.z);
            // Each active mechanism is the orbe object under Nodo_Orbe; it is restored both active
            // and holding the dagger.
            LightningMechanism lm = nodeParent.Find("Nodo_Orbe").Find("orbe").GetComponent<LightningMechanism>();
            lm.active = true;
            lm.hasDagger = true;
        }
        // Saved names are matched against the direct children of the grid's parent; every child
        // with a matching name is collected, so duplicate names all change.
        List<ChangedObject> changedObjectsToMove = new List<ChangedObject>();
        for(int i=0; i < activeScene.changedObjects.Count; i++)
        {
            for(int j=0; j < grid.transform.parent.childCount; j++)
            {
                if(grid.transform.parent.GetChild(j).name == activeScene.changedObjects[i].objectName)
                {
                    changedObjectsToMove.Add(grid.transform.parent.GetChild(j).GetComponent<ChangedObject>());
                }
            }
        }
        for(int i=0; i < changedObjectsToMove.Count; i++)
        {
            // Objects whose change is animated keep their current active state here. For the rest,
            // activate decides enabled or disabled and changed records that the change was
            // applied. needToChange is set on all of them.
            if (!changedObjectsToMove[i].animationChanged)
            {
                if (changedObjectsToMove[i].activate)
                {
                    changedObjectsToMove[i].gameObject.SetActive(true);
                    changedObjectsToMove[i].changed = true;
                }
                else
                {
                    changedObjectsToMove[i].gameObject.SetActive(false);
                    changedObjectsToMove[i].changed = true;
                }
            }
            changedObjectsToMove[i].needToChange = true;
        }

       
        if(activeScene != null)
        {
            // Only reports a missing preset; the preset itself is restored at the end of this
            // method.
            if (activeScene.activePreset.preset != null)
            {
            }
            else
            {
                Debug.Log("activeScene.activePreset.preset es NULL");
            }
        }
        else
        {
            Debug.Log("activeScene es NULL");
        }

        // For each used wall, its BeraniWall visual is opened if present. Both closed and
        // beraniEdge are cleared on the edge indexed by myDirection, so the passage is open and no
        // longer counts as a wall edge.
        for (int n = 0; n < activeScene.usedBeraniWalls.Count; n++)
        {
            Transform nodeParent = zone.transform.Find("GridLayer" + activeScene.usedBeraniWalls[n].nodeIndex.y).transform.Find("Node_" + activeScene.usedBeraniWalls[n].nodeIndex.x + "_" + activeScene.usedBeraniWalls[n].nodeIndex.z);
            if (nodeParent != null)
            {
                BeraniWall wall = nodeParent.GetComponentInChildren<BeraniWall>();
                if (wall != null)
                {
                    wall.SetOpened();
                }
                nodeParent.GetComponent<WorldNode>().nodeEdges[activeScene.usedBeraniWalls[n].myDirection].closed = false;
                nodeParent.GetComponent<WorldNode>().nodeEdges[activeScene.usedBeraniWalls[n].myDirection].beraniEdge = false;
            }
        }


        if (activeScene.grid != null)
        {
            // Merchants are the children of a Merchants object beside the grid; child i receives
            // saved inventory i, so the saved data depends on child order.
            Transform merchantSet = activeScene.grid.gameObject.transform.parent.Find("Merchants");
            if (merchantSet != null)
            {
                GameObject[] merchants = new GameObject[merchantSet.childCount];
                for (int i = 0; i < merchantSet.childCount; i++)
                {
                    merchants[i] = merchantSet.GetChild(i).gameObject;
                }
                //Get rid of the old inventory to store the new one
                for (int i = 0; i < merchants.Length; i++)
                {
                    // Merchants beyond the saved count keep the inventory the scene was built
                    // with.
                    if (i < activeScene.currentMerchantInventories.Count)
                    {
                        Inventory currentMerchantInventory = merchants[i].GetComponent<MerchantInfo>().merchantInventory;
                        currentMerchantInventory.slots.Clear();
                        List<InventorySlot> merchantInventory = new List<InventorySlot>();
                        merchantInventory = activeScene.currentMerchantInventories[i];
                        // The merchant now refers to the same List instance stored in activeScene,
                        // so later purchases change the stored inventory directly.
                        currentMerchantInventory.slots = merchantInventory;
                    }
                }
            }
        }


        // Restores the enemy preset chosen on the last visit, but only if the grid defines any
        // presets.
        if (activeScene.grid.presets.Count>0)
            activeScene.activePreset = activeScene.grid.presets[activeScene.activePresetIndex];
    }

    /// <summary>
    /// Writes activeScene back into scenes under the active Unity scene name. The enemy preset is
    /// stored first when the EnemyController has a non-empty one, then same-named entries are
    /// removed and activeScene is appended last.
    /// </summary>
    public void SaveScene()
    {
        if(EnemyController.current != null)
        {
            if (EnemyController.current.activePreset.preset.Count>0)
                activeScene.SaveEnemyPreset();
        }
        else
        {
            Debug.Log("--------------------------------- 'EnemyController.current' es NULL");
        }
        


        string nameScene = SceneManager.GetActiveScene().name;
        
        // Entries are matched by name against the Unity scene that is active now, not against
        // activeScene.sceneName.
        for(int i = 0; i < scenes.Count; i++)
        {
            if(scenes[i].sceneName == nameScene)
            {
                scenes.Remove(scenes[i]);
            }
        }
        scenes.Add(activeScene);
    }

  

    /// <summary>
    /// Runs once per frame from Update while changeZone is set. The first call triggers the fade to
    /// black, shows the loader and fades out world music. Later calls wait until the fade animator
    /// reaches cameraBlack. Then the method fades music back in, resets the zone turn unless a
    /// saved game is loading, applies the zone link facing, loads the dungeon scene, switches the
    /// FSM to NodeWorld and triggers the fade back.
    /// </summary>
    public void ChangeZone()
    {
        NodeWorldCam camera = MainCameraController.mainCam.GetComponent<NodeWorldCam>();
        // Assigned before ShowLoadScreen, which reads loadAnim without a null check.
        loadAnim = MainCameraController.mainCam.cam_World.transform.Find("_Fades").Find("LoadingAnim");
        // The camera target is detached on every call, so it is not carried along with any parent
        // while the scene changes.
        camera.target.SetParent(null);
        if (!faiding)
        {
            if (!fade)            
                fade = MainCameraController.mainCam.cam_World.transform.Find("_Fades").Find("FadeImage").GetComponent<Animator>();
            fade.SetTrigger("fundidoANegro");
            faiding = true;
            ShowLoadScreen();
            StartCoroutine(AudioController.audioFadeOut(AudioController.current.worldMusic, 0.5f));
        }
        else if (fade.GetCurrentAnimatorStateInfo(0).IsName("cameraBlack"))
        {
            StartCoroutine(AudioController.audioFadeIn(AudioController.current.worldMusic, 0.5f,1f));
            changeZone = false;
            // A saved-game load keeps its restored turn data; the flag is consumed here so the
            // next ordinary zone change resets the turn.
            if (GameInfo.current.loadingSavedGame)
            {
                GameInfo.current.loadingSavedGame = false;
            }
            else
            {
                GameInfo.current.ResetZoneTurn();
            }
            MainCameraController.mainCam.currentCamera.target.SetParent(null);
            // Zeroes the target's local position after detaching it, which places it at the world
            // origin.
            MainCameraController.mainCam.currentCamera.target.localPosition = Vector3.zero;
            GameInfo.current.facing = GameInfo.current.zoneLinkFacing;

			// Unity finishes this load on a following frame, after which OnLevelWasLoaded runs
			// Init and the chain that ends in SceneLoadEnds.
			SceneManager.LoadScene(GameInfo.current.dungeonSceneName);
            FSM.currentState.ChangeState(FSM.State.NodeWorld);
            // Starts the fade back from black; the loading animation follows it through
            // FadeLoadScreen.
            fade.SetTrigger("fundidoDNegro");
            faiding = false;
            HideLoadingAnim();
        }
    }    
    #endregion

    #region Loadinng And Saving 
    /// <summary>
    /// Signature of the event raised when SaveInfo has added its pack.
    /// </summary>
    public delegate void ScenecontrollerSaved(SaveDataStrings saveData, int fileIndex);    
    /// <summary>
    /// Raised at the end of SaveInfo without a null check, passing the same data and fileIndex on
    /// to the next saver.
    /// </summary>
    public static event ScenecontrollerSaved scenecontrollerOK;
    /// <summary>
    /// Appends one pack named SceneController to data. Each scene is a flat run of records whose
    /// first item is a tag: SceneName, then per node Node, Events and EdgeK/EdgeEventsK for each
    /// edge k. After those come OpenChest, OpenDoor, PickedObject, ActiveMech, ChangedObject and
    /// UsedBeraniWall records, plus an optional OpenedWaterfall. LoadInfo reads by position, so
    /// everything for a scene follows its SceneName.
    /// </summary>
    public void SaveInfo(SaveDataStrings data, int fileIndex)
    {
        List<SaveDataStrings.DataString> dataInfo = new List<SaveDataStrings.DataString>();

        for(int i=0; i < scenes.Count; i++)
        {
            dataInfo.Add(data.SetData("SceneName", scenes[i].sceneName));
            // A scene with a null node list writes only its SceneName; its chests, doors and other
            // lists are inside this check too.
            if (scenes[i].myNodes.nodes != null)
            {
                for (int j = 0; j < scenes[i].myNodes.nodes.Count; j++)
                {

                    dataInfo.Add(data.SetData(
                        "Node"
                       , scenes[i].myNodes.nodes[j].gridPosition.x.ToString()
                       , scenes[i].myNodes.nodes[j].gridPosition.y.ToString()
                       , scenes[i].myNodes.nodes[j].gridPosition.z.ToString())

                   );





                    List<string> nodeeventsinformationtosave = new List<string>();
                    if (scenes[i].myNodes.nodes[j].executedEvents != null)
                    {
                        for (int k = 0; k < scenes[i].myNodes.nodes[j].executedEvents.Count; k++)
                        {
                            // bool.ToString gives "True" or "False", and LoadInfo treats only
                            // "True" as set.
                            nodeeventsinformationtosave.Add(scenes[i].myNodes.nodes[j].executedEvents[k].ToString());
                        }
                    }

                    // An empty flag list is written as the single item None, so the record always
                    // has a value.
                    if (nodeeventsinformationtosave.Count > 0)
                        dataInfo.Add(data.SetData(
                             "Events", nodeeventsinformationtosave
                        ));
                    else
                        dataInfo.Add(data.SetData(
                             "Events", "None"
                        ));

                    for (int k = 0; k < scenes[i].myNodes.nodes[j].nodeEdges.Length; k++)
                    {
                        List<string> edgeinformationtosave = new List<string>();
                        // Item order is type, closed, visual, listIndex; LoadInfo reads them back
                        // as items 1 to 4.
                        edgeinformationtosave.Add(scenes[i].myNodes.nodes[j].nodeEdges[k].edgeType.ToString());
                        edgeinformationtosave.Add(scenes[i].myNodes.nodes[j].nodeEdges[k].closed.ToString());
                        edgeinformationtosave.Add(scenes[i].myNodes.nodes[j].nodeEdges[k].visual.ToString());
                        edgeinformationtosave.Add(scenes[i].myNodes.nodes[j].nodeEdges[k].listIndex.ToString());
                        List<string> edgeeventsinformationtosave = new List<string>();
                        for (int l = 0; l < scenes[i].myNodes.nodes[j].nodeEdges[k].executedEvents.Count; l++)
                        {

                            edgeeventsinformationtosave.Add(scenes[i].myNodes.nodes[j].nodeEdges[k].executedEvents[l].ToString());
                        }

                        // The tag carries the edge index, such as Edge2; LoadInfo recognizes Edge0
                        // to Edge3.
                        dataInfo.Add(data.SetData(
                            "Edge" + k.ToString(), edgeinformationtosave
                       ));
                        if (edgeeventsinformationtosave.Count > 0)
                            dataInfo.Add(data.SetData(
                                "EdgeEvents" + k.ToString(), edgeeventsinformationtosave
                           ));
                        else dataInfo.Add(data.SetData(
                                "EdgeEvents" + k.ToString(), "None"
                           ));


                    }
                }

                for (int j = 0; j < scenes[i].openedChests.Count; j++)
                {
                    dataInfo.Add(data.SetData("OpenChest"
                        , scenes[i].openedChests[j].nodeIndex.x.ToString()
                        , scenes[i].openedChests[j].nodeIndex.y.ToString()
                        , scenes[i].openedChests[j].nodeIndex.z.ToString()));

                }

                for (int j = 0; j < scenes[i].openedDoors.Count; j++)
                {
                    List<string> thing = new List<string>();
                    thing.Add(scenes[i].openedDoors[j].nodeIndex.x.ToString());
                    thing.Add(scenes[i].openedDoors[j].nodeIndex.y.ToString());
                    thing.Add(scenes[i].openedDoors[j].nodeIndex.z.ToString());
                    // The door direction is stored as the enum's integer value, and LoadInfo casts
                    // it back to NodeDirection.
                    thing.Add(((int)scenes[i].openedDoors[j].edge).ToString());
                    dataInfo.Add(data.SetData("OpenDoor", thing));

                }

                for (int j = 0; j < scenes[i].pickedObjects.Count; j++)
                {
                    List<string> pickedInfo = new List<string>();
                    pickedInfo.Add(scenes[i].pickedObjects[j].nodeIndex.x.ToString());
                    pickedInfo.Add(scenes[i].pickedObjects[j].nodeIndex.y.ToString());
                    pickedInfo.Add(scenes[i].pickedObjects[j].nodeIndex.z.ToString());
                    dataInfo.Add(data.SetData("PickedObject", pickedInfo));


                }

                for (int j = 0; j < scenes[i].activeMechanisms.Count; j++)
                {
                    dataInfo.Add(data.SetData("ActiveMech"
                      , scenes[i].activeMechanisms[j].nodeIndex.x.ToString()
                      , scenes[i].activeMechanisms[j].nodeIndex.y.ToString()
                      , scenes[i].activeMechanisms[j].nodeIndex.z.ToString()));
                }
                for (int j = 0; j < scenes[i].changedObjects.Count; j++)
                {
                    dataInfo.Add(data.SetData("ChangedObject"
                        , scenes[i].changedObjects[j].objectName));

                }

                for (int j = 0; j < scenes[i].usedBeraniWalls.Count; j++)
                {
                    List<string> thing = new List<string>();
                    thing.Add(scenes[i].usedBeraniWalls[j].nodeIndex.x.ToString());
                    thing.Add(scenes[i].usedBeraniWalls[j].nodeIndex.y.ToString());
                    thing.Add(scenes[i].usedBeraniWalls[j].nodeIndex.z.ToString());
                    thing.Add(scenes[i].usedBeraniWalls[j].myDirection.ToString());

                    dataInfo.Add(data.SetData("UsedBeraniWall", thing));
                }

                // Written only when the waterfall is open; LoadInfo sets the flag only when it
                // sees this record.
                if(scenes[i].openWaterfall)
                    dataInfo.Add(data.SetData("OpenedWaterfall", "True"));
            }
        }
        SaveDataStrings.DataPack thispack = new SaveDataStrings.DataPack("SceneController", dataInfo);
        data.SetPack(thispack);
        // Chains the save to the next subscriber, which receives the pack just added.
        scenecontrollerOK(data, fileIndex);
    }
    /// <summary>
    /// Rebuilds scenes from the SceneController pack, record by record. A SceneName record starts a
    /// new entry; every other record goes into the last scene and, for node data, into that scene's
    /// last node. So a Node must come before its Events and Edge records. TryParse yields 0 for bad
    /// numbers, while Enum.Parse, bool.Parse and int.Parse throw on bad text.
    /// </summary>
    public void LoadInfo(SaveDataStrings data)
    {
        SaveDataStrings.DataPack loadedPack = data.GetDataPack("SceneController");
        for (int i = 0; i < loadedPack.datalist.Count; i++)
        {
            /**Aqui empezamos a cargar la data de los nodos de cada escena. **/
            if (loadedPack.datalist[i].datalist[0] == "SceneName")
            {
                // Any existing entry with this name is dropped so the loaded data replaces it.
                for (int j = 0; j < scenes.Count; j++)
                {
                    if (scenes[j].sceneName == loadedPack.datalist[i].datalist[1])
                    {
                        scenes.Remove(scenes[j]);
                    }
                }
                // The new entry gets a fresh node list and sits last, where the following records
                // are written.
                scenes.Add(new SceneInfo(loadedPack.datalist[i].datalist[1]));
                scenes[scenes.Count - 1].myNodes.nodes = new List<SavedNode>();

            }
            if (loadedPack.datalist[i].datalist[0] == "Node")
            {
                int x, y, z;
                int.TryParse(loadedPack.datalist[i].datalist[1], out x);
                int.TryParse(loadedPack.datalist[i].datalist[2], out y);
                int.TryParse(loadedPack.datalist[i].datalist[3], out z);

                IntVector3 position = new IntVector3(x, y, z);

                // The node is tagged with its scene's name and saved grid position.
                scenes[scenes.Count - 1].myNodes.nodes.Add(new SavedNode(scenes[scenes.Count - 1].sceneName, position));
            }
            if (loadedPack.datalist[i].datalist[0] == "Events")
            {
                // None becomes an empty flag list rather than a list holding that word.
                if (loadedPack.datalist[i].datalist[1] == "None")
                { scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].executedEvents = new List<bool>(); }
                else
                {
                    scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].executedEvents = new List<bool>();
                    for (int j = 1; j < loadedPack.datalist[i].datalist.Count; j++)
                    {
                        // Any item other than the exact text "True" is read as false.
                        if (loadedPack.datalist[i].datalist[j] == "True")
                            scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].executedEvents.Add(true);
                        else scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].executedEvents.Add(false);
                    }
                }
            }

            // A new NodeEdge replaces whatever was at edge index 0, then gets type, closed, visual
            // and listIndex from items 1 to 4.
            if (loadedPack.datalist[i].datalist[0] == "Edge0")
            {
                NodeEdge.EdgeType enumtype = (NodeEdge.EdgeType)System.Enum.Parse(typeof(NodeEdge.EdgeType), loadedPack.datalist[i].datalist[1]);
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[0] = new NodeEdge();
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[0].edgeType = enumtype;
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[0].closed = bool.Parse(loadedPack.datalist[i].datalist[2]);
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[0].visual = bool.Parse(loadedPack.datalist[i].datalist[3]);
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[0].listIndex = int.Parse(loadedPack.datalist[i].datalist[4]);
            }

            // For edge 0 a new flag list is created; None leaves the NodeEdge's own list as it is.
            if (loadedPack.datalist[i].datalist[0] == "EdgeEvents0")
            {
                if (loadedPack.datalist[i].datalist[1] != "None")
                {
                    scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[0].executedEvents = new List<bool>();
                    for (int j = 1; j < loadedPack.datalist[i].datalist.Count; j++)
                    {
                        if (loadedPack.datalist[i].datalist[j] == "True")
                            scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[0].executedEvents.Add(true);
                        else scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[0].executedEvents.Add(false);
                    }
                }
            }

            if (loadedPack.datalist[i].datalist[0] == "Edge1")
            {
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[1] = new NodeEdge();
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[1].edgeType = (NodeEdge.EdgeType)System.Enum.Parse(typeof(NodeEdge.EdgeType), loadedPack.datalist[i].datalist[1]);
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[1].closed = bool.Parse(loadedPack.datalist[i].datalist[2]);
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[1].visual = bool.Parse(loadedPack.datalist[i].datalist[3]);
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[1].listIndex = int.Parse(loadedPack.datalist[i].datalist[4]);
            }

            // Unlike edge 0, the flags for edges 1 to 3 are appended to the executedEvents of the
            // NodeEdge created by the matching EdgeN record.
            if (loadedPack.datalist[i].datalist[0] == "EdgeEvents1")
            {
                if (loadedPack.datalist[i].datalist[1] != "None")
                {
                    for (int j = 1; j < loadedPack.datalist[i].datalist.Count; j++)
                    {
                        if (loadedPack.datalist[i].datalist[j] == "True")
                            scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[1].executedEvents.Add(true);
                        else scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[1].executedEvents.Add(false);
                    }
                }
            }

            if (loadedPack.datalist[i].datalist[0] == "Edge2")
            {
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[2] = new NodeEdge();
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[2].edgeType = (NodeEdge.EdgeType)System.Enum.Parse(typeof(NodeEdge.EdgeType), loadedPack.datalist[i].datalist[1]);
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[2].closed = bool.Parse(loadedPack.datalist[i].datalist[2]);
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[2].visual = bool.Parse(loadedPack.datalist[i].datalist[3]);
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[2].listIndex = int.Parse(loadedPack.datalist[i].datalist[4]);
            }

            if (loadedPack.datalist[i].datalist[0] == "EdgeEvents2")
            {
                if (loadedPack.datalist[i].datalist[1] != "None")
                {
                    for (int j = 1; j < loadedPack.datalist[i].datalist.Count; j++)
                    {
                        if (loadedPack.datalist[i].datalist[j] == "True")
                            scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[2].executedEvents.Add(true);
                        else scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[2].executedEvents.Add(false);
                    }
                }
            }

            if (loadedPack.datalist[i].datalist[0] == "Edge3")
            {
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[3] = new NodeEdge();
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[3].edgeType = (NodeEdge.EdgeType)System.Enum.Parse(typeof(NodeEdge.EdgeType), loadedPack.datalist[i].datalist[1]);
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[3].closed = bool.Parse(loadedPack.datalist[i].datalist[2]);
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[3].visual = bool.Parse(loadedPack.datalist[i].datalist[3]);
                scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[3].listIndex = int.Parse(loadedPack.datalist[i].datalist[4]);
            }
            if (loadedPack.datalist[i].datalist[0] == "EdgeEvents3")
            {
                if (loadedPack.datalist[i].datalist[1] != "None")
                {
                    for (int j = 1; j < loadedPack.datalist[i].datalist.Count; j++)
                    {
                        if (loadedPack.datalist[i].datalist[j] == "True")
                            scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[3].executedEvents.Add(true);
                        else scenes[scenes.Count - 1].myNodes.nodes[scenes[scenes.Count - 1].myNodes.nodes.Count - 1].nodeEdges[3].executedEvents.Add(false);
                    }
                }
            }
            /**Primero cargamos los cofres abiertos y las puertas abiertas. */
            if (loadedPack.datalist[i].datalist[0] == "OpenChest")
            {
                int x, y, z;
                int.TryParse(loadedPack.datalist[i].datalist[1], out x);
                int.TryParse(loadedPack.datalist[i].datalist[2], out y);
                int.TryParse(loadedPack.datalist[i].datalist[3], out z);

                IntVector3 position = new IntVector3(x, y, z);

                SceneInfo.OpenChest newOpenedc = new SceneInfo.OpenChest(position);
                scenes[scenes.Count - 1].openedChests.Add(newOpenedc);

            }
            // The fifth item is the integer written by SaveInfo and is cast back to NodeDirection.
            if (loadedPack.datalist[i].datalist[0] == "OpenDoor")
            {
                int x, y, z;
                int.TryParse(loadedPack.datalist[i].datalist[1], out x);
                int.TryParse(loadedPack.datalist[i].datalist[2], out y);
                int.TryParse(loadedPack.datalist[i].datalist[3], out z);

                IntVector3 position = new IntVector3(x, y, z);

                int n;
                int.TryParse(loadedPack.datalist[i].datalist[4], out n);
                NodeDirection edge = (NodeDirection)n;
                SceneInfo.OpenDoor newOpenD = new SceneInfo.OpenDoor(position, edge);
                scenes[scenes.Count - 1].openedDoors.Add(newOpenD);

            }

            if (loadedPack.datalist[i].datalist[0] == "PickedObject")
            {
                int x, y, z;
                int.TryParse(loadedPack.datalist[i].datalist[1], out x);
                int.TryParse(loadedPack.datalist[i].datalist[2], out y);
                int.TryParse(loadedPack.datalist[i].datalist[3], out z);

                IntVector3 position = new IntVector3(x, y, z);
                SceneInfo.PickedObject picked = new SceneInfo.PickedObject(position);
                scenes[scenes.Count - 1].pickedObjects.Add(picked);
            }

            if (loadedPack.datalist[i].datalist[0] == "ActiveMech")
            {
                int x, y, z;
                int.TryParse(loadedPack.datalist[i].datalist[1], out x);
                int.TryParse(loadedPack.datalist[i].datalist[2], out y);
                int.TryParse(loadedPack.datalist[i].datalist[3], out z);

                IntVector3 position = new IntVector3(x, y, z);
                SceneInfo.ActiveMechanism active = new SceneInfo.ActiveMechanism(position);
                scenes[scenes.Count - 1].activeMechanisms.Add(active);

            }
            if (loadedPack.datalist[i].datalist[0] == "ChangedObject")
            {
                scenes[scenes.Count - 1].changedObjects.Add(new SceneInfo.ChangedGameObject(loadedPack.datalist[i].datalist[1]));
            }

            // The fifth item is the wall's direction index, used later to pick the edge in
            // nodeEdges.
            if (loadedPack.datalist[i].datalist[0] == "UsedBeraniWall")
            {
                int x, y, z, dir;
                int.TryParse(loadedPack.datalist[i].datalist[1], out x);
                int.TryParse(loadedPack.datalist[i].datalist[2], out y);
                int.TryParse(loadedPack.datalist[i].datalist[3], out z);
                int.TryParse(loadedPack.datalist[i].datalist[4], out dir);
                IntVector3 position = new IntVector3(x, y, z);
                SceneInfo.UsedBeraniWall beran = new SceneInfo.UsedBeraniWall(position, dir);
                scenes[scenes.Count - 1].usedBeraniWalls.Add(beran);

            }
            // Seen only when the saved scene had the waterfall open.
            if (loadedPack.datalist[i].datalist[0] == "OpenedWaterfall")
            {
                scenes[scenes.Count - 1].openWaterfall = true;
            }


        }
        //Calls all the functions that need to execute after this controller was loaded.              
        SceneControllerLoadedFromData();        
    }

    /// <summary>
    /// Runs after LoadInfo has finished. It puts the FSM in NodeWorld and sets changeZone, so the
    /// next Update starts the fade and loads the saved dungeon scene.
    /// </summary>
    void AllLoadFromDataOK()
    {
		FSM.currentState.ChangeState(FSM.State.NodeWorld);
        changeZone = true;
    }
    /// <summary>
    /// On every edgeEvent-type edge, resets the executed flag of each event marked
    /// regenerateImmediately. Index k walks executedEvents and also indexes edgeEvents, so
    /// edgeEvents must have at least as many entries.
    /// </summary>
    void RegenerateEdgeEvents(SceneInfo scene)
    {
        for (int j = 0; j < scene.myNodes.nodes.Count; j++)
        {
            for (int i = 0; i < scene.myNodes.nodes[j].nodeEdges.Length; i++)
            {
                if (scene.myNodes.nodes[j].nodeEdges[i].edgeType == NodeEdge.EdgeType.edgeEvent)
                {
                    for (int k = 0; k < scene.myNodes.nodes[j].nodeEdges[i].executedEvents.Count; k++)
                    {
                        if (scene.myNodes.nodes[j].nodeEdges[i].edgeEvents[k].regenerateImmediately == true)
                        {
                            scene.myNodes.nodes[j].nodeEdges[i].executedEvents[k] = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets the executed flag of one event wherever it appears on an edgeEvent, path or sameRoom
    /// edge of any saved node in the scene, comparing events with ==. The change applies to the
    /// stored SceneInfo and reaches the live nodes when SetSceneChanges next runs.
    /// </summary>
    public void RegenerateEdgeEvent(SceneInfo scene, EventSO eventToRegenerate)
    {
        for (int j = 0; j < scene.myNodes.nodes.Count; j++)
        {
            for (int i = 0; i < scene.myNodes.nodes[j].nodeEdges.Length; i++)
            {
                if (scene.myNodes.nodes[j].nodeEdges[i].edgeType == NodeEdge.EdgeType.edgeEvent ||
                   scene.myNodes.nodes[j].nodeEdges[i].edgeType == NodeEdge.EdgeType.path ||
                   scene.myNodes.nodes[j].nodeEdges[i].edgeType == NodeEdge.EdgeType.sameRoom)
                {
                    for (int k = 0; k < scene.myNodes.nodes[j].nodeEdges[i].executedEvents.Count; k++)
                    {
                        if (scene.myNodes.nodes[j].nodeEdges[i].edgeEvents[k] == eventToRegenerate)
                        {
                            scene.myNodes.nodes[j].nodeEdges[i].executedEvents[k] = false;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// If the loading animation is hidden, it is shown fully transparent and faded in with the
    /// black fade. Needs loadAnim, which ChangeZone sets first.
    /// </summary>
    public void ShowLoadScreen()
    {

        
        loadAnim.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        
        
        if (!loadAnim.gameObject.activeSelf)
        {
            loadAnim.gameObject.SetActive(true);
            StartCoroutine(FadeLoadScreen(false)); 
        }

    }
    /// <summary>
    /// Safe to call before any zone change because of the null check; the animation is faded out
    /// and disabled by FadeLoadScreen.
    /// </summary>
    public void HideLoadingAnim()
    {
        if(loadAnim != null)
        {
            loadAnim.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            if (loadAnim.gameObject.activeSelf)
            {
                StartCoroutine(FadeLoadScreen(true));
            }
        }
        
    }
    /// <summary>
    /// Coroutine that copies the FadeImage's alpha onto the loading animation every frame, so the
    /// animation tracks the black fade. Fading in ends once alpha goes above 0.9. Fading out ends
    /// once alpha drops below 0.2 and then disables the animation. For example, with fadeToImage
    /// false and the fade going 0.5, 0.8, 0.95, the loop ends on the 0.95 frame.
    /// </summary>
    IEnumerator FadeLoadScreen(bool fadeToImage)
    {
        bool fadeExecuted = false;
        Image fadeImage = loadAnim.parent.Find("FadeImage").GetComponent<Image>();
        float alpha=fadeImage.color.a;
        loadAnim.GetComponent<Image>().color = new Color(1, 1, 1, alpha);

        while (!fadeExecuted)
        {
            alpha = fadeImage.color.a;

            if (fadeToImage)
            {
                if(alpha < 0.2f)
                {
                    fadeExecuted = true;
                    loadAnim.gameObject.SetActive(false);
                }
            }
            else
            {
                if (alpha > 0.9f)
                {
                    fadeExecuted = true;

                }              
            }
            loadAnim.GetComponent<Image>().color = new Color(1, 1, 1, alpha);

            // Waits one frame between reads of the fade image's alpha.
            yield return null;
        }
    }
    /// <summary>
    /// Maps a scene name to a localized title through substring tests checked in order, where the
    /// first match wins. JardinDelDescenso_Tuberias is tested before JardinDelDescenso because it
    /// also contains that shorter name. An unmatched name returns an empty string.
    /// </summary>
    string SceneNameLocalized(string location)
    {
        string theLocation=string.Empty;
        if (location.Contains("Shinn_570"))
        {
             theLocation = LocalizedText.LocalizeCode("SCE_570");
        }
        else if (location.Contains("Shinn_566"))
        {
            theLocation = LocalizedText.LocalizeCode("SCE_566");
        }
        else if (location.Contains("Shinn_567"))
        {
            theLocation = LocalizedText.LocalizeCode("SCE_567");
        }
        else if (location.Contains("Shinn_568"))
        {
            theLocation = LocalizedText.LocalizeCode("SCE_568");
        }
        else if (location.Contains("CostaPenumbra"))
        {
            theLocation = LocalizedText.LocalizeCode("SCE_COST");
        }
        else if (location.Contains("EntradaRuinosa"))
        {
            theLocation = LocalizedText.LocalizeCode("SCE_RUI");
        }
        else if (location.Contains("JardinDelDescenso_Tuberias"))
        {
            theLocation = LocalizedText.LocalizeCode("SCE_TUB");
        }
        else if (location.Contains("JardinDelDescenso"))
        {
            theLocation = LocalizedText.LocalizeCode("SCE_JAR");
        }
        else if (location.Contains("GaleriasDelReto"))
        {
            theLocation = LocalizedText.LocalizeCode("SCE_GAL");
        }
        else if (location.Contains("Laboratorio"))
        {
            theLocation = LocalizedText.LocalizeCode("SCE_LAB");
        }
        else if (location.Contains("Descanso"))
        {
            theLocation = LocalizedText.LocalizeCode("SCE_DES");
        }
        else if (location.Contains("Defensa"))
        {
            theLocation = LocalizedText.LocalizeCode("SCE_ULT");
        }
        else if (location.Contains("Trono"))
        {
            theLocation = LocalizedText.LocalizeCode("SCE_TRO");
        }
        else if (location.Contains("Ranura"))
        {
            theLocation = LocalizedText.LocalizeCode("SCE_RAN");
        }
        else
        {
            theLocation = string.Empty;
        }
        return theLocation;
    }
    /// <summary>
    /// Sets the localized name on the Text of the loaded SceneNameIntro prefab itself, so the
    /// instance carries it. Only a non-empty name is instantiated, and the copy is destroyed after
    /// 10 seconds.
    /// </summary>
    void ShowSceneName()
    {
        GameObject name =(GameObject)Resources.Load("Interface/SceneNameIntro");
        Text sceneNameText = name.transform.Find("SceneNameText").GetComponent<Text>();

        if ((sceneNameText.text = SceneNameLocalized(activeScene.sceneName)) != string.Empty)
        {
            GameObject introInfo = Instantiate(name);
            Destroy(introInfo, 10);

        }
    }
    #endregion

    
}
