using UnityEngine;
using System.Collections.Generic;

public class Event_Dialogue : EventSO 
{
	public TextAsset dialogueFile;
	public SkipData skipDialogueData;
	public bool skippable;

	[HideInInspector]public DialogueManager manager;
	public int dialogueIndex = 0;

	public bool launched = false;
	public bool repeat = false;

	public bool NPCDialogue;		// Cuando se reporduce un dialogo mientras el personaje está hablando con un NPC
	public bool cameraSpecial;		// Cuando se reporduce un dialogo mientras se está vinculado a un actor Dialogoso
	public List<Transform> NPCTalkers = new List<Transform>();		// El personaje y el diálogo

	public override void Execute()
	{
		launched = false;
		if (!launched)
		{
			launched = true;
		
			if (!manager) 
			{
				// The manager is taken from GameInfo only on the first run and reused afterwards.
				manager = GameInfo.current.dm;
			}

			if (cameraSpecial) 
			{
				manager.camSpecial = true;
			}
			else
			{
				manager.camSpecial = false;
			}

			manager.launcher = this;

			if (NPCDialogue) 
			{
				manager.NPCDialogue = true;
				// With an empty NPCTalkers list, the manager keeps its previous talkers.
				if (NPCTalkers.Count > 0) 
				{
					manager.NPCTalkers.Clear();
					for (int i = 0; i < NPCTalkers.Count; i++) 
					{
						manager.NPCTalkers.Add (NPCTalkers[i]);
					}
				}
			}
			else
			{
				manager.NPCDialogue = false;
			}
				
			// Stores the current node and facing, so the dialogue can be replayed from the same
			// node and edge.
			if (repeat)
			{
				NodeEvent nodeEvent = new NodeEvent();
				nodeEvent.dialogueFile = dialogueFile;
				nodeEvent.repeat = true;
				manager.repeatEvent = nodeEvent;
				manager.repeatNode = GameInfo.current.node.positionIndex;
				manager.repeatEdge = (int)GameInfo.current.facing;
			}
			manager.StartDialogue(dialogueIndex);
		}
	}

}
