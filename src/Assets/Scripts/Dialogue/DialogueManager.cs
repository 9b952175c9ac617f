// DialogueManager: runs the conversations of the scene (typed lines, options, skip, narrative actions) in the Dialogue state.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogueManager : MonoBehaviour {

	/// <summary>
	/// Signature of the handler for DialoguesLoaded: no arguments and no result.
	/// </summary>
	public delegate void mydelegate();
	/// <summary>
	/// Raised once LoadDialogues has rebuilt the conversations list and handed every dialogue event
	/// and launcher its dialogueIndex.
	/// </summary>
	public static event mydelegate DialoguesLoaded;

	// conversaciones de la escena (el dialogueIndex de cada lanzador apunta aquí)
	public List<Dialogue> conversations = new List<Dialogue>();
	/// <summary>
	/// The conversation now running, taken from conversations by the index given to StartDialogue.
	/// </summary>
	public Dialogue conversation;
	/// <summary>
	/// Runs the actions and moods named by the nodes and lines; ShowNode and TypeLine call its
	/// Execute.
	/// </summary>
	public NarrativeAction action;

	// quién lanzó el diálogo
	public Event_Dialogue launcher;
	public NodeEvent repeatEvent;
	public IntVector3 repeatNode;
	public int repeatEdge;

	public bool NPCDialogue;
	public bool camSpecial;
	/// <summary>
	/// GetSpeaker searches NPCTalkers after speakersTransform, matching the start of each
	/// transform's name against the actor.
	/// </summary>
	public List<Transform> NPCTalkers = new List<Transform>();
	public List<Transform> speakersTransform = new List<Transform>();
	public List<Pair<string, Coroutine>> actorsMovement = new List<Pair<string, Coroutine>>();

	// estado del diálogo
	public bool dialogueOnCourse;
	/// <summary>
	/// True while a line is being typed or waiting on screen; false while a node action runs and
	/// after EndDialogue.
	/// </summary>
	public bool readyForInput;
	public bool typing;
	/// <summary>
	/// Setting fullText while TypeLine runs ends its letter loop, and the whole line is written at
	/// once.
	/// </summary>
	public bool fullText;
	/// <summary>
	/// Read and cleared by Update; it only ends the dialogue if one is running.
	/// </summary>
	public bool skipDialogue;
	/// <summary>
	/// Applies to the next typed line only, because TypeLine clears it after use.
	/// </summary>
	public bool italic;
	/// <summary>
	/// When set, EndDialogue shows the party members again and then clears it.
	/// </summary>
	public bool characterHidden;
	/// <summary>
	/// Unless the matching flag is set, TypeLine shows the name of Lorunc or Iquies as "???".
	/// </summary>
	public bool loruncKnown;
	public bool iquiesKnown;

	// opciones
	public bool chooseOption;
	/// <summary>
	/// Position of the cursor in options, kept within 0 and options.Count - 1 by OptionUp and
	/// OptionDown.
	/// </summary>
	public int optionIndex;
	/// <summary>
	/// The option nodes Continue gathered from the current node's nextNode IDs, in that order.
	/// </summary>
	private List<DialogueNode> options = new List<DialogueNode>();
	/// <summary>
	/// Node index that SetOptions picked, shown by the next Continue; -1 means none is waiting.
	/// </summary>
	private int chosenNode = -1;

	/// <summary>
	/// Seconds between letters: at 0.02 a 50-letter line takes about one second to type.
	/// </summary>
	public float letterPause = 0.02f;

	/// <summary>
	/// Index in conversation.nodes of the node on screen; Continue reads it to find what follows.
	/// </summary>
	private int currentNode;
	/// <summary>
	/// The dialogue canvas, made from Resources the first time StartDialogue runs and reused
	/// afterwards.
	/// </summary>
	private GameObject box;
	private Animator talkingAnim;

	void Awake() {
		GridInfo.GridInfoLoaded += LoadDialogues;
	}

	// Carga las conversaciones de los eventos de la escena y de los lanzadores.
	void LoadDialogues() {
		// Rebuilding clears the list first, so every event's dialogueIndex matches its place in
		// this new list.
		if (!SceneController.scene.sceneLoaded) {
			conversations.Clear();
			foreach (WorldNode node in FindObjectsOfType<WorldNode>()) {
				AddDialogues(node.myEvents);
				foreach (NodeEdge edge in node.nodeEdges) {
					AddDialogues(edge.edgeEvents);
				}
			}
			foreach (DialogueLauncher dialogueLauncher in FindObjectsOfType<DialogueLauncher>()) {
				// Launchers are appended after the node and edge dialogues, each taking the next
				// free index.
				dialogueLauncher.dialogueIndex = conversations.Count;
				conversations.Add(new Dialogue(dialogueLauncher.file, null, false));
			}
			DialoguesLoaded();
		}
	}

	/// <summary>
	/// Recurses into the event lists of Event_CreateEvent, so dialogues nested in created events
	/// get indices as well.
	/// </summary>
	void AddDialogues(List<EventSO> events) {
		foreach (EventSO nodeEvent in events) {
			if (nodeEvent is Event_Dialogue) {
				Event_Dialogue dialogueEvent = (Event_Dialogue)nodeEvent;
				dialogueEvent.dialogueIndex = conversations.Count;
				conversations.Add(new Dialogue(dialogueEvent.dialogueFile, dialogueEvent.skipDialogueData, dialogueEvent.skippable));
			} else if (nodeEvent is Event_CreateEvent) {
				AddDialogues(((Event_CreateEvent)nodeEvent).eventList);
			}
		}
	}

	/// <summary>
	/// Resets the option and typing flags left from a previous conversation, then shows node 0.
	/// </summary>
	public void StartDialogue(int index) {
		conversation = conversations[index];
		dialogueOnCourse = true;
		chooseOption = false;
		skipDialogue = false;
		fullText = false;
		typing = false;
		chosenNode = -1;

		if (box == null) {
			box = Instantiate(Resources.Load("Interface/DialogueCanvas")) as GameObject;
		}
		box.SetActive(true);
		// Options stay hidden until Continue finds option nodes to offer.
		box.transform.Find("Options").gameObject.SetActive(false);

		FSM.currentState.ChangeState(FSM.State.Dialogue);
		ShowNode(0);
	}

	void Update() {
		if (skipDialogue) {
			skipDialogue = false;
			if (dialogueOnCourse) {
				// Stopping the coroutines ends any line still being typed before the skip actions
				// run.
				StopAllCoroutines();
				conversation.skip.ActionsAtSkip();
				EndDialogue();
			}
		}
	}

	// Pasa al siguiente nodo de la conversación (o al elegido en las opciones).
	public void Continue() {
		if (!dialogueOnCourse) {
			return;
		}
		StopTalking();

		// A choice made in SetOptions takes priority over the normal search for the next node.
		if (chosenNode >= 0) {
			int chosen = chosenNode;
			chosenNode = -1;
			ShowNode(chosen);
			return;
		}

		List<DialogueNode> nodes = conversation.nodes;
		DialogueNode node = nodes[currentNode];

		// el mismo entry puede tener acción y texto
		if (currentNode + 1 < nodes.Count && nodes[currentNode + 1].ID == node.ID && !IsOption(nodes[currentNode + 1])) {
			ShowNode(currentNode + 1);
			return;
		}

		// If any next ID names an option node, the menu is shown and Continue stops here until
		// SetOptions is called.
		options.Clear();
		foreach (int id in node.nextNode) {
			int option = FindNode(id, true);
			if (option >= 0) {
				options.Add(nodes[option]);
			}
		}
		if (options.Count > 0) {
			optionIndex = 0;
			chooseOption = true;
			ShowOptions();
			return;
		}

		// Otherwise the first non-option next node whose condition holds is shown; when none
		// qualifies, the dialogue ends.
		foreach (int id in node.nextNode) {
			int next = FindNode(id, false);
			if (next >= 0 && MeetsCondition(nodes[next])) {
				ShowNode(next);
				return;
			}
		}
		EndDialogue();
	}

	// Elige la opción: su script de usuario y el nodo al que lleva.
	public void SetOptions(int index) {
		// Records the choice without advancing; the following Continue call shows chosenNode.
		chooseOption = false;
		box.transform.Find("Options").gameObject.SetActive(false);

		DialogueNode option = options[index];
		DialogueLine line = option.lines[0];
		// Stores the option's value in the conversation variables, where MeetsCondition later
		// checks it.
		if (!string.IsNullOrEmpty(line.conditionKey)) {
			conversation.variab[line.conditionKey] = line.conditionValue;
		}

		// Goes to the non-option node with the option's own ID, or failing that to the node named
		// by the option line's nextNode.
		chosenNode = FindNode(option.ID, false);
		if (chosenNode < 0) {
			chosenNode = FindNode(line.nextNode, false);
		}
		currentNode = conversation.nodes.IndexOf(option);
	}

	public void OptionUp() {
		if (optionIndex > 0) {
			optionIndex--;
		}
		ShowOptions();
	}

	public void OptionDown() {
		if (optionIndex < options.Count - 1) {
			optionIndex++;
		}
		ShowOptions();
	}

	/// <summary>
	/// Children beyond options.Count are hidden, so the number of child slots caps how many options
	/// can be shown.
	/// </summary>
	void ShowOptions() {
		Transform optionsBox = box.transform.Find("Options");
		optionsBox.gameObject.SetActive(true);
		for (int i = 0; i < optionsBox.childCount; i++) {
			Transform optionText = optionsBox.GetChild(i);
			optionText.gameObject.SetActive(i < options.Count);
			if (i < options.Count) {
				optionText.GetComponent<Text>().text = options[i].lines[0].dialogueText;
				optionText.Find("Cursor").gameObject.SetActive(i == optionIndex);
			}
		}
	}

	/// <summary>
	/// A node runs its action if it has one, otherwise types its first line; a node with neither
	/// moves straight on through Continue.
	/// </summary>
	void ShowNode(int index) {
		currentNode = index;
		DialogueNode node = conversation.nodes[index];

		if (!string.IsNullOrEmpty(node.action)) {
			// la acción llama a Continue al terminar (NarrativeAction.StopAction)
			readyForInput = false;
			// Takes input away from the player while the action runs.
			GameInfo.current.onAction = true;
			action.Execute(node.action);
		} else if (node.lines.Count > 0) {
			StartCoroutine(TypeLine(node.lines[0]));
		} else {
			Continue();
		}
	}

	/// <summary>
	/// Sets the speaker's name and image, starts their talking animation, applies any mood, then
	/// adds one letter per letterPause.
	/// </summary>
	IEnumerator TypeLine(DialogueLine line) {
		typing = true;
		fullText = false;
		readyForInput = true;

		string actor = line.talkingActor;
		Text nameText = box.transform.Find("Name").GetComponent<Text>();
		// Both spellings of the name are hidden until iquiesKnown is set.
		if ((actor == "Lorunc" && !loruncKnown) || ((actor == "Iquies" || actor == "Íquies") && !iquiesKnown)) {
			nameText.text = "???";
		} else {
			nameText.text = actor;
		}
		box.transform.Find("CharacterImage").GetComponent<ShowCharacterImage>().ShowTalkerImage(actor);

		Text lineText = box.transform.Find("Text").GetComponent<Text>();
		lineText.fontStyle = italic ? FontStyle.Italic : FontStyle.Normal;

		// el que habla mueve la boca, salvo si piensa (cursiva)
		Transform speaker = GetSpeaker(actor);
		if (speaker != null && !italic) {
			talkingAnim = speaker.GetComponentInChildren<Animator>();
			if (talkingAnim != null) {
				talkingAnim.SetBool("TalkingActive", true);
			}
		}
		italic = false;

		// A mood line runs through the same NarrativeAction with isMood set.
		if (!string.IsNullOrEmpty(line.mood)) {
			action.isMood = true;
			action.Execute(line.mood);
		}

		lineText.text = string.Empty;
		for (int i = 0; i < line.dialogueText.Length && !fullText; i++) {
			lineText.text += line.dialogueText[i];
			yield return new WaitForSeconds(letterPause);
		}
		// Writes the complete text, because the loop may have stopped early when fullText was set.
		lineText.text = line.dialogueText;

		typing = false;
		fullText = false;
		StopTalking();
	}

	void StopTalking() {
		if (talkingAnim != null) {
			talkingAnim.SetBool("TalkingActive", false);
			talkingAnim = null;
		}
	}

	/// <summary>
	/// Search order: speakersTransform, then NPCTalkers, then a scene object named actor +
	/// "World(Clone)"; the first match wins, and the result is null if nothing matches.
	/// </summary>
	Transform GetSpeaker(string actor) {
		foreach (Transform t in speakersTransform) {
			if (t != null && t.name.StartsWith(actor)) {
				return t;
			}
		}
		foreach (Transform t in NPCTalkers) {
			if (t != null && t.name.StartsWith(actor)) {
				return t;
			}
		}
		GameObject go = GameObject.Find(actor + "World(Clone)");
		return go != null ? go.transform : null;
	}

	/// <summary>
	/// Returns the first node with this ID whose option flag equals the one asked for, or -1.
	/// </summary>
	int FindNode(int id, bool option) {
		for (int i = 0; i < conversation.nodes.Count; i++) {
			if (conversation.nodes[i].ID == id && IsOption(conversation.nodes[i]) == option) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// A node is an option when its first line's talkingActor is "OPTION".
	/// </summary>
	bool IsOption(DialogueNode node) {
		return node.lines.Count > 0 && node.lines[0].talkingActor == "OPTION";
	}

	/// <summary>
	/// A node with no condition key always passes; otherwise the stored variable must exist and
	/// equal conditionValue.
	/// </summary>
	bool MeetsCondition(DialogueNode node) {
		if (string.IsNullOrEmpty(node.conditionKey)) {
			return true;
		}
		string value;
		return conversation.variab.TryGetValue(node.conditionKey, out value) && value == node.conditionValue;
	}

	/// <summary>
	/// Clears every dialogue flag and hides the box before any party members come back or the state
	/// changes.
	/// </summary>
	void EndDialogue() {
		StopTalking();
		dialogueOnCourse = false;
		readyForInput = false;
		typing = false;
		fullText = false;
		chooseOption = false;
		box.SetActive(false);

		// vuelven los personajes escondidos por HidePartyMembers
		if (characterHidden) {
			characterHidden = false;
			Transform container = GameObject.Find("SceneContainer").transform;
			foreach (string member in GameInfo.current.currentParty.partyMembers) {
				Transform character = container.Find(member + "World(Clone)");
				if (character != null) {
					character.gameObject.SetActive(true);
				}
			}
		}

		// Returns to NodeWorld only when the state is still Dialogue, so a state set during the
		// dialogue is left alone.
		if (FSM.currentState.current == FSM.State.Dialogue) {
			FSM.currentState.ChangeState(FSM.State.NodeWorld);
		}
		// Closes the node event that launched this dialogue, if an event is still executing.
		if (NodeEventController.eventController.executingEvent) {
			NodeEventController.eventController.EndOfEventExecution(true);
		}
	}
}
