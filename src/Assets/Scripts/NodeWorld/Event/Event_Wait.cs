/*
 * Pauses the event chain for timeToWait seconds: Execute starts a coroutine on the node event
 * controller, which ends the event after the delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* Event for waiting a certain amount of time in seconds
	 */
public class Event_Wait : EventSO
{

    public float timeToWait;

    NodeEventController control;


    public Event_Wait()
    {

    }

    public override void Execute()
    {
        NodeEventController.eventController.StartCoroutine(WaitTime(timeToWait));
    }

    public IEnumerator WaitTime(float time)
    {
        yield return new WaitForSeconds(time);
        NodeEventController.eventController.EndOfEventExecution(true);

    }
}
