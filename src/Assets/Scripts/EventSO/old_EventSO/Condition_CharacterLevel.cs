/*
 * Reads whether the node at index level in a character's skill tree is obtained. It returns that
 * value for LevelObtained and its negation for LevelNOTObtained.
 */
using UnityEngine;

public class Condition_CharacterLevel : EventSO_Condition {
	public enum HasIt { LevelObtained, LevelNOTObtained }

	public string character;
	public int level;
	public HasIt obtained;


	public override bool Check(){
		bool result = false;
		CharacterStats charObj = null;

		// Only these three names map to a stats object; any other name leaves charObj null.
		switch(character){
		case "Galina":
			charObj = GameObject.Find("GSGalina").GetComponent<CharacterStats>();
			break;
		case "Berani":
			charObj = GameObject.Find("GSBerani").GetComponent<CharacterStats>();
			break;
		case "Stalos":
			charObj = GameObject.Find("GSStalos").GetComponent<CharacterStats>();
			break;
		}

		// Level 0 and out-of-range levels count as not obtained, so LevelNOTObtained returns true
		// for them.
		if(level > 0 && level < charObj.tree.obtainedNodes.Length){
			result = charObj.tree.obtainedNodes[level];
		}
		
		if(obtained == HasIt.LevelObtained){
			if(result){
				return true;
			}else{
				return false;
			}
		}else{
			if(result){
				return false;
			}else{
				return true;
			}
		}
	}
}
