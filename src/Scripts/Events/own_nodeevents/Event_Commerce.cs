/*
 * A NodeEvent that carries a merchant reference and starts with an empty conditions list created
 * in its constructor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Event_Commerce : NodeEvent
{
    public GameObject merchant;

	// Constructor
	public Event_Commerce(){
		conditions = new List<EventCondition>();
	}
	// Execute event function
	public override void Execute(){
	}
	
}
