/*
 * Checks whether the chosen character's name appears in the current party's members. It returns
 * that result for inParty, or its negation for NOTInParty. When GameInfo.current is null it
 * returns false in both modes.
 */
using UnityEngine;

public class Condition_CharRequired : EventSO_Condition {

	public enum characters{Galina, Berani, Stalos}
	public enum CharacterInParty {inParty, NOTInParty}

	public characters characterRequired;
	public CharacterInParty characterIs;

	bool inParty;

	public override bool Check(){
		inParty = false;
		string character = string.Empty;
		bool result = false;

		if(GameInfo.current != null){
			// The enum value becomes the exact name string that is compared against each
			// partyMembers entry.
			switch(characterRequired)
			{
			case characters.Galina:
				character = "Galina";
				break;
			case characters.Berani:
				character = "Berani";
				break;
			case characters.Stalos:
				character = "Stalos";
				break;
			}
			
			for(int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
			{
				if(GameInfo.current.currentParty.partyMembers[i] == character)
				{
					inParty = true;
				}
			}

			// For example, with Berani in the party, inParty gives true and NOTInParty gives
			// false.
			if(characterIs == CharacterInParty.inParty)
			{
				if(inParty)
				{
					result = true;
				}else{
					result = false;
				}
			}else{
				if(characterIs == CharacterInParty.NOTInParty)
				{
					if(inParty)
					{
						result = false;
					}else{
						result = true;
					}
				}
			}
		}else{
			result = false;
		}
		
		return result;
	}
}
