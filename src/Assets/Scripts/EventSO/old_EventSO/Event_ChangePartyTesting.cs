/*
 * Replaces the current party with one built from the first three names in party, then ends the
 * event.
 */
using UnityEngine;

public class Event_ChangePartyTesting : EventSO {
	/// <summary>
	/// Execute reads indices 0 to 2, so the array needs at least three entries.
	/// </summary>
	public string[] party = new string[3];

	public override void Execute() {
		PCController pc = GameObject.Find("PlayingCharacterISO").GetComponent<PCController>();
		GameInfo.current.currentParty = new PartyController(party[0], party[1], party[2]);
		NodeEventController.eventController.EndOfEventExecution(true);
	}
}
