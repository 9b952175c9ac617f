/*
 * Compares turnNumber with GameInfo.current.currentNarrativeTurn. It returns the match for
 * activeTurn and its negation for NOTActiveTurn.
 */
using UnityEngine;

public class Condition_NarrativeTurn : EventSO_Condition {
	public enum ActiveTurn{activeTurn, NOTActiveTurn}
	public int turnNumber;
	public ActiveTurn currentTurnIs;

	bool isCurrentTurn;

	public override bool Check(){
		bool r = false;
		isCurrentTurn = false;
		// For example, turnNumber 3 during turn 3 gives true for activeTurn and false for
		// NOTActiveTurn.
		if(turnNumber == GameInfo.current.currentNarrativeTurn){
			isCurrentTurn = true;
		}
		
		if(currentTurnIs == ActiveTurn.activeTurn){
			if(isCurrentTurn){
				r = true;
			}else{
				r = false;
			}
		}else{
			if(currentTurnIs == ActiveTurn.NOTActiveTurn){
				if(isCurrentTurn){
					r = false;
				}else{
					r = true;
				}
			}
		}
		return r;
	}
}
