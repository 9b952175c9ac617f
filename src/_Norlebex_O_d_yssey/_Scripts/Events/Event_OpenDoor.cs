/*
 * Opens the Door on a grid node, optionally asking the player first and spending a required item.
 * With askConfirmation, Execute checks the inventory for required and shows either a spend
 * confirmation or a message naming the missing item, each followed by a coroutine that waits for
 * input. Accepting calls OpenDoor; declining or dismissing calls Regenerate, and both end the
 * event.
 */
using UnityEngine;
using System.Collections;

public class Event_OpenDoor : EventSO 
{
	public IntVector3 nodePosition;
	public NodeDirection edge;
	public bool askConfirmation;
	public GameObject messageInstance;

	public override void Execute ()
	{
		if (askConfirmation) 
		{
			if (required != null)
			{
				Item requeriment = new Item (required);
				// FindItemInInventory returns -1 when the item is absent.
				int n = GameInfo.current.playerInventory.FindItemInInventory(requeriment);
				if (n == -1)
					ShowNoItemMessage ();
				else
					ShowMessage();
			}
		}
		else
			OpenDoor ();
	}

	public void ShowMessage()
	{
		messageInstance = Instantiate (Resources.Load ("SpendConfirmCanvas")) as GameObject;
		NodeEventController.eventController.StartCoroutine(WaitForInput());
	}

	void ShowNoItemMessage()
	{
		string indicatorText = string.Empty;
		string requerimentText = string.Empty;
		// codeArray and textArray are parallel. The loop takes the localized text for SP_CANTCHECK
		// and for the required item's name, later matches overwrite earlier ones, and a code that
		// is not found leaves its part empty.
		for (int i = 0; i < InterfaceInfo.current.codeArray.Count; i++) 
		{
			if (InterfaceInfo.current.codeArray [i] == "SP_CANTCHECK") 
			{
				indicatorText = InterfaceInfo.current.textArray [i];
			}
			if (InterfaceInfo.current.codeArray [i] == required.itemName) 
			{
				requerimentText = InterfaceInfo.current.textArray [i];
			}
		}
		indicatorText = indicatorText + " " + requerimentText;

		messageInstance = Instantiate (Resources.Load ("SpendConfirmCanvas_2")) as GameObject;
		messageInstance.transform.Find ("Text").GetComponent<UnityEngine.UI.Text> ().text = indicatorText;
		NodeEventController.eventController.StartCoroutine(WaitForInputWhenItemNeeded());
	}

	public IEnumerator WaitForInput () 
	{
		bool pressed = false;
		int button = -1;
		// Presses during the first second are not read; action accepts and skill declines.
		yield return new WaitForSeconds(1f);
		while (!pressed)
		{
			if (InputController.current.playerInput.worldAction.buttonDown)
			{
				Destroy(messageInstance);
				button = 0;
				pressed = true;
			}
			else if (InputController.current.playerInput.worldSkill.buttonDown)
			{
				Destroy(messageInstance);
				button = 1;
				pressed = true;
			}
			yield return null;
		}


		if (button == 0)
			OpenDoor ();
		else
			Regenerate (); 
	}

	public IEnumerator WaitForInputWhenItemNeeded () 
	{
		bool pressed = false;
		int button = -1;
		// Only the action button dismisses this message, after which the event regenerates.
		yield return new WaitForSeconds(1f);
		while (!pressed)
		{
			if (InputController.current.playerInput.worldAction.buttonDown)
			{
				Destroy(messageInstance);
				button = 0;
				pressed = true;
			}
			yield return null;
		}

		if (button == 0)
			Regenerate (); 
	}

	public void OpenDoor ()
	{
		if (required != null)
		{
			// The required item is removed only here, after confirmation or when no confirmation
			// is asked.
			GameInfo.current.playerInventory.RemoveItem(new Item(required));
		}
		// The node path is GridLayer{y}/Node_{x}_{z}, and the Door is taken from that node's
		// children.
		Transform nodeGO = GameObject.FindGameObjectWithTag ("Grid").transform.Find("GridLayer" + nodePosition.y).Find("Node_" + nodePosition.x + "_" + nodePosition.z);
		Door door = nodeGO.GetComponentInChildren<Door> ();
		door.goActive = true;
		regenerateImmediately = false;
		NodeEventController.eventController.EndOfEventExecution(true);
	}

	void Regenerate ()
	{
		regenerateImmediately = true;
		NodeEventController.eventController.EndOfEventExecution(true);
	}
}
