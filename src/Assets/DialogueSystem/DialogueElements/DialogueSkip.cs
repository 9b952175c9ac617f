using TMPro;
using UnityEngine;

/// \File DialogueSkip.cs
/// Clase que permite a una conversación indicar que cambios debería de producir un salto a ese punto de esta
public class DialogueSkip{
    private PartyController party;
    private string sceneToChange;
    private WorldNode node;
    private IntVector3 nodeIndex;
    private NodeDirection facing;
    private string special;

    //Constructores, por defecto, con todo
    public DialogueSkip(){
        party = null;
        sceneToChange = string.Empty;
        // (-1,-1,-1) marks "no node to move to"; ActionsAtSkip skips the in-zone move on it.
        nodeIndex = new IntVector3(-1, -1, -1);
        facing = NodeDirection.Back;
        special = string.Empty;
    }
    public DialogueSkip(PartyController partyAtSkip, string sceneAtSkip, IntVector3 nodeIndexAtSkip, NodeDirection facingAtSkip, string specialActions = ""){
        party = partyAtSkip;
        sceneToChange = sceneAtSkip;
        nodeIndex = nodeIndexAtSkip;
        facing = facingAtSkip;
        special = specialActions;
    }
    //Constructor sin cambio de zona
    public DialogueSkip(IntVector3 nodeIndexAtSkip, NodeDirection facingAtSkip, string specialActions = ""){
        party = null;
        sceneToChange = string.Empty;
        nodeIndex = nodeIndexAtSkip;
        facing = facingAtSkip;
        special = specialActions;
    }
    //Constructor sin cambio de grupo
    public DialogueSkip(string sceneAtSkip, IntVector3 nodeIndexAtSkip, NodeDirection facingAtSkip, string specialActions = ""){
        party = null;
        sceneToChange = sceneAtSkip;
        nodeIndex = nodeIndexAtSkip;
        facing = facingAtSkip;
        special = specialActions;
    }
    //Constructor solo con el grupo y los nodos
    public DialogueSkip(PartyController partyAtSkip, IntVector3 nodeIndexAtSkip, NodeDirection facingAtSkip, string specialActions = ""){
        party = partyAtSkip;
        sceneToChange = string.Empty;
        nodeIndex = nodeIndexAtSkip;
        facing = facingAtSkip;
        special = specialActions;
    }

    //Constructor solo con el Party, queda el resto por defecto
    public DialogueSkip(PartyController partyAtSkip, string specialActions = ""){
        party = partyAtSkip;
        sceneToChange = string.Empty;
        nodeIndex = new IntVector3(-1, -1, -1);
        facing = NodeDirection.Back;
        special = specialActions;
    }

    //Función que se encarga de todo el proceso del salto
    public void ActionsAtSkip(){
        NarrativeAction aux = GameInfo.current.dm.action;
        if(aux != null){

        }
        //Comprobamos que cambios se deben hacer en relación al party
        //Si hay un nuevo party, carga los miembros del party nuevo
        if(party != null){
            // Copies member by member into the existing array, bounded by the current party's
            // length, so the new party needs at least that many members.
            for(int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; ++i){
                GameInfo.current.currentParty.partyMembers[i] = party.partyMembers[i];
            }
        }
        //Si cambiamos de zona, carga la nueva zona a la que accedemos, con el nodo y el facing correspondientes
        if(sceneToChange != string.Empty){
            GameInfo.current.dungeonSceneName = sceneToChange;
            GameInfo.current.zoneLinkNodePosition = nodeIndex;
            GameInfo.current.zoneLinkFacing = facing;
            SceneController.scene.changeZone = true;
        //Si no cambiamos de zona, movemos el party a ese nodo
        }else if(nodeIndex != new IntVector3(-1, -1, -1)){
            // The lookup follows the grid hierarchy, layer by y and then node by x and z, so
            // (2,1,5) finds GridLayer1/Node_2_5.
            WorldNode newNode = GameObject.FindGameObjectWithTag("Grid").transform.Find("GridLayer" + nodeIndex.y).Find("Node_" + nodeIndex.x + "_"  + nodeIndex.z).GetComponent<WorldNode>();
            GameInfo.current.node = newNode;
            PCController character = GameObject.Find("PlayingCharacterISO").GetComponent<PCController>();
            // If galina already exists the characters are teleported, otherwise they are spawned
            // at the node.
            if(character.galina != null && character.stalos != null){
                character.TeletransportCharactersAtNode(newNode);
            }else if(character.galina != null){
                character.TeletransportCharactersAtNode(newNode);
            }else{
                character.SpawnCharactersAtNode(newNode);
            }
            character.gameObject.GetComponent<Movement>().SetCurrentNode(newNode);
            
        }
        //Si hay alguna acción especial que realizar, la realiza
        if(special != string.Empty){
            // special is the name of a method on the narrative action, called with no delay.
            GameInfo.current.dm.action.Invoke(special, 0.0f);
        }

        // Runs for every skip, whichever changes were applied.
        MainCameraController.mainCam.fadeoutBlack();
    }
    
}
