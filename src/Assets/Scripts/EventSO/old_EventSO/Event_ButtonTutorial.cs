/*
 * Shows a tutorial message for one input button and waits until the player presses that button. It
 * then destroys the message and ends the event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Event_ButtonTutorial : EventSO {
	public InputController.InputButtonType buttonToPress;
	public string actionLocCode;

	private GameObject tutorialDisplay;

	public override void Execute (){
		// The wait runs as a coroutine hosted by NodeEventController, so Execute returns at once.
		// The event ends only when the coroutine calls EndOfEventExecution.
		NodeEventController.eventController.StartCoroutine(TutorialButton(buttonToPress, actionLocCode));
	}
	
	public IEnumerator TutorialButton(InputController.InputButtonType button, string locCode)
	{
		bool buttonPressed = false;
		
		TutorialMessage.ShowTutorialMessage(locCode, button, true);
		// The canvas reference is kept so it can be destroyed after the button press.
		tutorialDisplay = TutorialMessage.tutorialCanvas;
		
		// Polled once per frame, and presses are ignored while GameInfo.current.isSkipping is set.
		// WorldAction is read from playerInput's buttonDown; other buttons go through
		// GetButtonDown.
		while(!buttonPressed){
			if(button == InputController.InputButtonType.WorldAction){
				if(InputController.current.playerInput.worldAction.buttonDown && !GameInfo.current.isSkipping){
					buttonPressed = true;
				}
			}else{
				if(InputController.current.GetButtonDown(button) && !GameInfo.current.isSkipping){
					buttonPressed = true;
				}
			}
			yield return null;
		}
		
		GameObject.Destroy(tutorialDisplay);
		NodeEventController.eventController.EndOfEventExecution(true);
	}
}
