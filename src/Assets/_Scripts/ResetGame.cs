/*
 * Resets the running game to a fresh-start state each time this component is enabled. OnEnable
 * finds persistent scene objects by name, loads matching prefabs from Resources, and passes each
 * prefab component to CopyComponent with the live object that should receive its values.
 * CopyComponent chooses a reset by the component's runtime type name: some types get hand-set
 * fields, some get every public field copied by reflection, and some only trigger a side effect
 * such as a state change or camera switch. Character stats and inventories are reset directly
 * between copies, and FSM and camera handling come last, followed by a fade trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResetGame : MonoBehaviour
{
    /// <summary>
    /// Filled in OnEnable by exact object name; GameObject.Find returns null for a missing or
    /// inactive object, and the later GetComponent calls on it would then throw.
    /// </summary>
    private GameObject GCPGO, interfGO, statsGO, managerGO, audioGO, infoGO, eventControllerGO, GeneralVariablesGO, camGO, scenesGO;

    static Dictionary<string, int> restartProgress;
    static Dictionary<string, int> restartProgressBonos;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Runs on every enable, so each enable repeats the whole reset. The resetFromLostBattle flag
    /// is consumed here: when set it is cleared and the BlackStart fade is skipped, otherwise
    /// BlackStart is triggered.
    /// </summary>
    void OnEnable()
    {        
        if(FSM.currentState.resetFromLostBattle){
            FSM.currentState.resetFromLostBattle = false;
        } else{
             // The fade animator is reached through the child names "_Fades" and "FadeImage";
             // renaming either makes Find return null and this line throw.
             MainCameraController.mainCam.cam_World.transform.Find("_Fades").Find("FadeImage").GetComponent<Animator>().SetTrigger("BlackStart");
            Debug.Log("BLACKSTART EN RESET");
        }

        interfGO = GameObject.Find("Interface");
        statsGO = GameObject.Find("GameStats");
        managerGO = GameObject.Find("GameMaster");
        audioGO = GameObject.Find("GameAudio");
        infoGO = GameObject.Find("GameInfo");
        eventControllerGO = GameObject.Find("NodeEventController");
        GeneralVariablesGO = GameObject.Find("GeneralVariables");
        camGO = GameObject.Find("CameraSystem");
        scenesGO = GameObject.Find("SceneController");

        // Resources.Load returns the prefab asset, whose components act as the template values.
        // InterfaceInfo is copied field by field with its current language kept.
        CopyComponent(((GameObject)Resources.Load("Interface")).GetComponent<InterfaceInfo>(), interfGO);
        CopyComponent(((GameObject)Resources.Load("GameInfo")).GetComponent<GameInfo>(), infoGO);

        //stats reset:
        Debug.Log("----------------------------- RESETGAME STATS INIT ---------------------------------------");
        // Weapons and gear are assigned before CharacterInit is called for each character.
        statsGO.GetComponent<StatsGameObject>().galinaStats.equipedWeapon = null;
        statsGO.GetComponent<StatsGameObject>().stalosStats.equipedWeapon = null;
        statsGO.GetComponent<StatsGameObject>().beraniStats.equipedWeapon = null;

        // The first entry of each gear list becomes the starting gear, so an empty gear list makes
        // this index throw.
        statsGO.GetComponent<StatsGameObject>().galinaStats.equipedGear1 = ArtisticVariablesController.current.GetComponent<EquipableItems_Variables>().belts.GetComponent<EquipableGear>().gear[0];
        statsGO.GetComponent<StatsGameObject>().stalosStats.equipedGear1 = ArtisticVariablesController.current.GetComponent<EquipableItems_Variables>().vests.GetComponent<EquipableGear>().gear[0];
        statsGO.GetComponent<StatsGameObject>().beraniStats.equipedGear1 = ArtisticVariablesController.current.GetComponent<EquipableItems_Variables>().breastplates.GetComponent<EquipableGear>().gear[0];

        statsGO.GetComponent<StatsGameObject>().galinaStats.equipedGear2 = null;
        statsGO.GetComponent<StatsGameObject>().stalosStats.equipedGear2 = null;
        statsGO.GetComponent<StatsGameObject>().beraniStats.equipedGear2 = null;

        // The tree flag is cleared before CharacterInit runs, and active condition effects are
        // stopped afterwards, in the same order for all three characters.
        statsGO.GetComponent<StatsGameObject>().galinaStats.treeAlreadyCreated = false;
        statsGO.GetComponent<StatsGameObject>().galinaStats.CharacterInit();
        statsGO.GetComponent<StatsGameObject>().galinaConds.StopAllEffects();

        statsGO.GetComponent<StatsGameObject>().beraniStats.treeAlreadyCreated = false;
        statsGO.GetComponent<StatsGameObject>().beraniStats.CharacterInit();
        statsGO.GetComponent<StatsGameObject>().beraniConds.StopAllEffects();

        statsGO.GetComponent<StatsGameObject>().stalosStats.treeAlreadyCreated = false;
        statsGO.GetComponent<StatsGameObject>().stalosStats.CharacterInit();
        statsGO.GetComponent<StatsGameObject>().stalosConds.StopAllEffects();

        FSM.currentState.GetComponent<MenuStateInventory>().ResetAllInventories();

        // NodeEventController and SceneController receive a full reflection copy.
        // ArtisticVariablesController has no case that acts, BestdiaryController gets only its
        // counters cloned, and Inventory gets a rebuilt slot list.
        CopyComponent(((GameObject)Resources.Load("NodeEventController")).GetComponent<NodeEventController>(), eventControllerGO);
        CopyComponent(((GameObject)Resources.Load("GeneralVariables")).GetComponent<ArtisticVariablesController>(), GeneralVariablesGO);
        CopyComponent(((GameObject)Resources.Load("GeneralVariables")).GetComponent<BestdiaryController>(), GeneralVariablesGO);
        CopyComponent(((GameObject)Resources.Load("GeneralVariables")).GetComponent<Inventory>(), GeneralVariablesGO);
        CopyComponent(((GameObject)Resources.Load("SceneController")).GetComponent<SceneController>(), scenesGO);

        // These flags are set after the SceneController copy, so any values that copy wrote are
        // replaced here by false.
        GameInfo.current.loading = false;
        SceneController.scene.sceneLoaded = false;
        SceneController.scene.initialized = false;
        InterfaceInfo.current.initialized = false;

        // The FSM case only sends the state machine to Start, and the camera case switches to the
        // menu camera and moves any tracked target. The closing fade is triggered after both.
        CopyComponent(((GameObject)Resources.Load("GameMaster")).GetComponent<FSM>(), managerGO);
        CopyComponent(((GameObject)Resources.Load("CameraSystem")).GetComponent<MainCameraController>(), camGO);
        MainCameraController.mainCam.cam_World.transform.Find("_Fades").Find("FadeImage").GetComponent<Animator>().SetTrigger("fundidoDNegro");

    }

    /// <summary>
    /// Returns the component that received a reflection copy, or null for the cases that reset
    /// values by hand or only cause side effects.
    /// </summary>
    public Component CopyComponent(Component original, GameObject destination)
    {
        System.Type type = original.GetType();
        Component copy = null;

        // Holds the live language for the InterfaceInfo case across the reflection copy, which
        // would otherwise overwrite it with the prefab's value. The SPA default is never applied
        // for any other type.
        InterfaceInfo.Lang lang = InterfaceInfo.Lang.SPA;

        // Type.ToString gives the namespace-qualified name, so these cases match only while the
        // classes stay in the global namespace.
        switch (type.ToString())
        {
            case "GameInfo":
                destination.GetComponent<GameInfo>().dungeonSceneName = ((GameInfo)original).dungeonSceneName;
                destination.GetComponent<GameInfo>().zoneLinkNodePosition = ((GameInfo)original).zoneLinkNodePosition;
                destination.GetComponent<GameInfo>().zoneLinkFacing = ((GameInfo)original).zoneLinkFacing;
                destination.GetComponent<GameInfo>().isCameraOverridden = false;
                destination.GetComponent<GameInfo>().cameraType = GameInfo.CameraType.Menu;
                destination.GetComponent<GameInfo>().playTimeHours = 0;
                destination.GetComponent<GameInfo>().playTimeMinutes = 0;
                destination.GetComponent<GameInfo>().playTimeSeconds = 0;
                // New arrays are zero-filled, so every character starts with four skill values of
                // 0.
                destination.GetComponent<GameInfo>().stalosSkills = new int[4];
                destination.GetComponent<GameInfo>().galinaSkills = new int[4];
                destination.GetComponent<GameInfo>().beraniSkills = new int[4];
                destination.GetComponent<GameInfo>().node = null;
                destination.GetComponent<GameInfo>().currentTurn = 0;
                destination.GetComponent<GameInfo>().currentZoneTurn = 0;
                destination.GetComponent<GameInfo>().currentNarrativeTurn = 0;
                destination.GetComponent<GameInfo>().currentParty.dungeonCharacter = ((GameInfo)original).currentParty.dungeonCharacter;
                // Elements are copied into the existing partyMembers array, which must already
                // hold at least three entries.
                destination.GetComponent<GameInfo>().currentParty.partyMembers[0] = ((GameInfo)original).currentParty.partyMembers[0];
                destination.GetComponent<GameInfo>().currentParty.partyMembers[1] = ((GameInfo)original).currentParty.partyMembers[1];
                destination.GetComponent<GameInfo>().currentParty.partyMembers[2] = ((GameInfo)original).currentParty.partyMembers[2];
                destination.GetComponent<GameInfo>().characterLoadedIndex = 0;
                destination.GetComponent<GameInfo>().ResetAchievementsCount();
                destination.GetComponent<GameInfo>().deadHearts = new bool[4];
                break;
            case "InterfaceInfo":
                copy = destination.GetComponent<InterfaceInfo>();
                lang = destination.GetComponent<InterfaceInfo>().languaje;
                break;
            case "StatsGameObject":
                break;
            case "FSM":


                // No fields are copied for FSM; the live state machine is sent to its Start state.
                FSM.currentState.ChangeState(FSM.State.Start);

                break;
            case "AudioController":
                copy = destination.GetComponent<AudioController>();
                break;
            case "NodeEventController":
                copy = destination.GetComponent<NodeEventController>();
                break;
            case "ArtisticVariablesController":
                break;
            case "BestdiaryController":
                // Clone gives the live controller its own array, so later counter changes do not
                // write into the prefab's array.
                destination.GetComponent<BestdiaryController>().diary_thresholdCounters = (int[])((BestdiaryController)original).diary_thresholdCounters.Clone();
                break;
            case "MainCameraController":
                MainCameraController.mainCam.ChangeCamera(MainCameraController.mainCam.GetComponent<MenuCam>());

                //Para eliminar a la cámara el target (personaje) que recupera, sin que se destruya al recargar
                Transform target = destination.GetComponent<BattleCam>().target;
                // Only one target is moved: NodeWorldCam's target is used only when BattleCam has
                // none.
                Transform target2 = destination.GetComponent<NodeWorldCam>().target;
                if (target != null)
                {
                    // Parenting the target to the camera system object keeps it with that object.
                    target.SetParent(destination.transform);
                }
                else if (target2 != null)
                {
                    target2.SetParent(destination.transform);
                }
                break;
            case "SceneController":
                copy = destination.GetComponent<SceneController>();
                break;
            case "Inventory":
                Inventory copyInv = destination.GetComponent<Inventory>();
                // A new list means adding or removing slots later leaves the prefab's list
                // unchanged; the slot entries themselves are added as they are.
                copyInv.slots = new List<InventorySlot>();

                for (int i = 0; i < ((Inventory)original).slots.Count; i++)
                {
                    copyInv.slots.Add(((Inventory)original).slots[i]);
                }
                break;
        }


        if(copy != null)
        {
            // Type.GetFields with no flags returns only public fields, static ones included, so
            // private serialized fields and properties keep their live values.
            System.Reflection.FieldInfo[] fields = type.GetFields();
            foreach (System.Reflection.FieldInfo field in fields) field.SetValue(copy, field.GetValue(original));
        }
       


        // Only InterfaceInfo acts in this second pass, putting back the language saved before the
        // reflection copy.
        switch (type.ToString())
        {
            case "GameInfo":

                break;
            case "InterfaceInfo":
                destination.GetComponent<InterfaceInfo>().languaje = lang;
                break;
            case "StatsGameObject":
                break;
            case "FSM":
                break;
            case "AudioController":
                break;
            case "NodeEventController":
                break;
            case "ArtisticVariablesController":
                break;
            case "MainCameraController":
                break;
            case "SceneController":
                break;
        }

        return copy;
    }

}
