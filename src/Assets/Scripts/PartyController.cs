/*
 * Stores a party of up to three named members in fixed slots, where an empty string marks a free
 * slot and slot 0 is the leader. Leader changes rotate the slots, adding fills the first free
 * slot, and removing shifts later members forward.
 */
using UnityEngine;

[System.Serializable]
public class PartyController {

	public string dungeonCharacter;
	public string[] partyMembers = new string[3];

	public PartyController(string leader, string member2 = "", string member3 = ""){
		dungeonCharacter = leader;

		partyMembers[0] = leader;
		partyMembers[1] = member2;
		partyMembers[2] = member3;
	}

	/// <summary>
	/// Rotates recognised members forward: [Galina, Stalos, Berani] becomes [Stalos, Berani,
	/// Galina], and [Galina, "", Berani] becomes [Berani, Galina, ""]. If neither slot 1 nor slot 2
	/// holds a known name, the order is left as it is.
	/// </summary>
	public void ChangePartyLeader(){
        if (partyMembers != null){
            string oldLeader = partyMembers[0];

            if (partyMembers[1] == "Galina" || partyMembers[1] == "Stalos" || partyMembers[1] == "Berani") {
                partyMembers[0] = partyMembers[1];
                if (partyMembers[2] == "Galina" || partyMembers[2] == "Stalos" || partyMembers[2] == "Berani") {
                    partyMembers[1] = partyMembers[2];
                    partyMembers[2] = oldLeader;
                } else {
                    partyMembers[1] = oldLeader;
                }
            }
            else if (partyMembers[2] == "Galina" || partyMembers[2] == "Stalos" || partyMembers[2] == "Berani") {
                partyMembers[0] = partyMembers[2];
                partyMembers[1] = oldLeader;
                partyMembers[2] = string.Empty;
            }

            dungeonCharacter = partyMembers[0];
        }
	}

	/// <summary>
	/// Rotates at most three times; if leader is not reached by then, the order left is whatever
	/// those rotations produced.
	/// </summary>
	public void ChangePartyLeader(string leader){
		int i = 0;
		while (partyMembers[0] != leader && i < 3){
			ChangePartyLeader();
			i++;
		}
	}

	/// <summary>
	/// Fails when the party already has three members or already contains the name.
	/// </summary>
	public bool AddMember(string member){
		bool added = false;
		if (PartyCount() < 3 && !IsInParty(member)){
			for (int i = 0; i < partyMembers.Length; i++){
				if (partyMembers[i] == string.Empty){
					partyMembers[i] = member;
					added = true;
					break;
				}
			}
		}
		return added;
	}

	/// <summary>
	/// Refuses to remove the last member. After the match, each later slot is swapped back one
	/// place, so removing Galina from [Galina, Stalos, Berani] gives [Stalos, Berani, ""].
	/// </summary>
	public bool RemoveMember(string member){
		bool removed = false;		
		bool youMissed = false;
		if(PartyCount() > 1){
			for (int i = 0; i < partyMembers.Length; i++){
				if(!youMissed){
					if (partyMembers[i] == member){
						partyMembers[i] = string.Empty;
						removed = true;
						youMissed = true;
					}
				} else {
					string temp = partyMembers[i - 1];
					partyMembers[i - 1] = partyMembers[i];
					partyMembers[i] = temp;
				}
			}
		}
		return removed;
	}

	public int PartyCount(){
		int count = 0;
		for (int i = 0; i < partyMembers.Length; i++){
			if (partyMembers[i] != string.Empty){
				count++;
			}
		}
		return count;
	}

	public bool IsInParty(string member){
		bool isIn = false;
		for (int i = 0; i < partyMembers.Length && !isIn; i++){
			if (partyMembers[i] == member){
				isIn = true;
			}
		}
		return isIn;
	}
}
