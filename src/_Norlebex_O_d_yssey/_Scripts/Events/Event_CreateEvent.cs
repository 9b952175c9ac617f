/*
 * Appends this asset's events to the world node at nodeIndex, marks each one as not yet executed,
 * then ends the event.
 */
using UnityEngine;
using System.Collections.Generic;

public class Event_CreateEvent : EventSO 
{
	public string zoneName;
	public IntVector3 nodeIndex;
	public List<EventSO> eventList = new List<EventSO>(); 

	public override void Execute ()
	{
		WorldNode nodeEvent = GetNode (nodeIndex);
		for (int i = 0; i < eventList.Count; i++) 
		{
			// myEvents and myExecutedEvents are kept parallel by index, so each added event gets a
			// matching false entry.
			nodeEvent.myEvents.Add (eventList[i]);
			nodeEvent.myExecutedEvents.Add (false);
		}

		NodeEventController.eventController.EndOfEventExecution(true);

	}

	WorldNode GetNode (IntVector3 indexV3)
	{
		WorldNode node = null;
		Transform gridRoot = GameObject.FindGameObjectWithTag ("Grid").transform;
		// The path is GridLayer{y}/Node_{x}_{z}; index (3,1,7) looks up GridLayer1/Node_3_7.
		node = gridRoot.Find("GridLayer" + indexV3.y).Find ("Node_" + indexV3.x + "_" + indexV3.z).GetComponent<WorldNode> ();
		return node;
	}
}
