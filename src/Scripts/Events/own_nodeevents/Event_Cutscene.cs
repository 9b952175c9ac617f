/*
 * A NodeEvent that carries a cutsceneID and starts with an empty conditions list created in its
 * constructor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Event_Cutscene : NodeEvent
{

	public int cutsceneID;
	
	// Constructor
	public Event_Cutscene(){
		conditions = new List<EventCondition>();
	}
	// Execute event function
	public override void Execute(){
	}
	
}
