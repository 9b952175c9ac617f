using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class Event_Extraction : NodeEvent
{

    public Item ingredientMined;

	// time to for the event to "recharge" so you can once again perform it. (Monkey Island style)
	public float rechargeTimeInSeconds;

	// Constructor
	public Event_Extraction(){
		// Each instance gets its own empty condition list.
		conditions = new List<EventCondition>();
	}
	// Execute event function as extraction type , executed once
	public override void Execute(){
		if(ExecuteConditions() == true){
			if(GameInfo.current.playerInventory != null){
				GameInfo.current.playerInventory.AddItem(ingredientMined);
				// Zero means unset and becomes 60 seconds. The new value stays on the event for
				// later runs.
				if (rechargeTimeInSeconds == 0)
				{
					rechargeTimeInSeconds = 60f;
				}
                used = true;
				NodeEventController.eventController.StartCoroutine(Recharge(rechargeTimeInSeconds, this));
			}
		}
	}
}
