/*
 * Returns true only when every deadHearts entry is true; an empty array also gives true.
 */
using UnityEngine;

public class Condition_AllHeartsDead : EventSO_Condition {

	public override bool Check(){
		bool result = true;
		for(int i= 0; i< GameInfo.current.deadHearts.Length; i++){
			result = result && GameInfo.current.deadHearts[i];
		}
		return result;
	}
}
