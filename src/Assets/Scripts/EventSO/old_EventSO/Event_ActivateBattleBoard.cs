using UnityEngine;

public class Event_ActivateBattleBoard : EventSO {
	public int boardIndex;

	/// <summary>
	/// Shows one child of BattleBoard by index. If there is no BattleBoard or the index is past the
	/// last child, the boards are left untouched, and completion is reported either way.
	/// </summary>
	public override void Execute(){
		GameObject go = GameObject.Find("BattleBoard");
		bool changedBoard = false;

		//this checks that there is a battleboard in the scene and that the selected board is not bigger than the total amount of boards
		if(go != null && boardIndex < go.transform.childCount){

			//Deactivates all boards and activates only the one selected
			for(int i = 0; i < go.transform.childCount; i++){
				if(i == boardIndex){
					go.transform.GetChild(i).gameObject.SetActive(true);
					changedBoard = true;
				}else{
					go.transform.GetChild(i).gameObject.SetActive(false);
				}
			}
			
			//If the board couldn't be changed, turn on the default one
			if(changedBoard == false){                                                         //Solves the negative case
				// With a negative boardIndex no child matches, so every board is switched off and
				// child 0 is turned back on.
				go.transform.GetChild(0).gameObject.SetActive(true);
			}
		}
		NodeEventController.eventController.EndOfEventExecution(true);
	}
}
