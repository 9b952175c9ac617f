/*
 * A NodeEvent whose constructor gives it an empty conditions list; it adds no fields of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Event_Surprise : NodeEvent
{

	// Constructor
	public Event_Surprise(){
		conditions = new List<EventCondition>();
	}
	// Execute event function
	public override void Execute(){
	}
	
}
