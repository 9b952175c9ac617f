/*
 * Stores one node of a dialogue graph: an ID, an optional condition key and value, an action
 * string, its text lines and the IDs of the nodes that follow it. Each constructor fills a
 * different subset of these fields.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using System.Collections.Generic;
[System.Serializable]
public class DialogueNode {

    public int							ID;
    public string				        conditionKey;
    public string				        conditionValue;
    public string				        action;
    
    public List<DialogueLine>			lines = new List<DialogueLine>();
    /// <summary>
    /// Successors are stored as node IDs, not as references to other nodes.
    /// </summary>
    public List<int>					nextNode = new List<int>();

    //Para nodos de conversación (tienen texto)
    public DialogueNode(int myID, List<DialogueLine> myLines, List<int> myOutNodes, string conditionKey = "", string conditionValue = "") {

        this.ID = myID;
        // This replaces the empty list from the initializer, so passing null leaves lines null.
        this.lines = myLines;
        this.nextNode = myOutNodes;
        this.conditionKey = conditionKey;
        this.conditionValue = conditionValue;
        this.action = string.Empty;

    }

    // Para nodos de tipo action
    public DialogueNode(int myID, List<int> myOutNodes, string action) {

        // This constructor leaves conditionKey and conditionValue null, not empty, and lines keeps
        // its empty list.
        this.ID = myID;
        this.nextNode = myOutNodes;
        this.action = action;

    }

    // Para los nodos de Start, End y Branch
    public DialogueNode(int myID, List<int> myOutNodes) {

        this.ID = myID;
        this.nextNode = myOutNodes;
        this.conditionKey = string.Empty;
        this.conditionValue = string.Empty;
        this.action = string.Empty;

    }

    //Constructor para añadir cadenas
    public DialogueNode() {
        // The lines and nextNode lists stay as the empty lists from their initializers.
        this.ID = 0;
        this.conditionKey = string.Empty;
        this.conditionValue = string.Empty;
        this.action = string.Empty;
    }

}
