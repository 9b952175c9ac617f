/*
 * Opens the chosen menu by entering SubMenu and then the menu's own state, and ends the event once
 * the game is back in the world state.
 */
using UnityEngine;
using System.Collections;

public class Event_OpenMenu : EventSO 
{
	public enum Menu { Status, Skills, Diary, Inventory, Equipment } 
	/// <summary>
	/// new Menu() is the enum's default value, Status.
	/// </summary>
	public Menu menuToOpen = new Menu();

	public override void Execute ()
	{
		switch (menuToOpen) 
		{
		case Menu.Status:
			FSM.currentState.ChangeState (FSM.State.SubMenu);
			FSM.currentState.ChangeState (FSM.State.Status);
			break;
		case Menu.Skills:
			FSM.currentState.ChangeState (FSM.State.SubMenu);
			FSM.currentState.ChangeState (FSM.State.Skills);
			break;
		case Menu.Diary:
			FSM.currentState.ChangeState (FSM.State.SubMenu);
			FSM.currentState.ChangeState (FSM.State.Diary);
			break;
		case Menu.Inventory:
			FSM.currentState.ChangeState (FSM.State.SubMenu);
			FSM.currentState.ChangeState (FSM.State.Inventory);
			break;
		case Menu.Equipment:
			FSM.currentState.ChangeState (FSM.State.SubMenu);
			FSM.currentState.ChangeState (FSM.State.Equipment);
			break;
		}
		NodeEventController.eventController.StartCoroutine(WaitToComeBack());
	}

	public IEnumerator WaitToComeBack ()
	{
		bool letsContinue = false;
		// After a one-second wait it polls each frame. The active state's exact type must be
		// NodeWorldState, so a subclass of it would not end the wait.
		yield return new WaitForSeconds(1f);
		while (!letsContinue)
		{
			if (FSM.currentState.activeState.GetType().Equals (typeof(NodeWorldState)))
				letsContinue = true;
			yield return null;
		}
		NodeEventController.eventController.EndOfEventExecution(true);

	}
}
