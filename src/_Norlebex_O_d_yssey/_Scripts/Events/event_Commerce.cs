/*
 * Opens a shop: finds the merchant named by merchant under the grid parent's Merchants object,
 * copies its MerchantInfo inventory, requirement, character and icon into MenuStateCommerce, then
 * switches to the Commerce state.
 */
using UnityEngine;

public class event_Commerce : EventSO 
{
	public string merchant;

	public override void Execute()
	{
		// merchant must match a child's name exactly, or the lookup fails.
		GameObject currentMerchant = GameInfo.current.currentGrid.transform.parent.Find ("Merchants").Find (merchant).gameObject;
		FSM.currentState.gameObject.GetComponent<MenuStateCommerce>().merchantInventory = currentMerchant.GetComponent<MerchantInfo> ().merchantInventory;

		FSM.currentState.gameObject.GetComponent<MenuStateCommerce>().merchantRequeriment = currentMerchant.GetComponent<MerchantInfo> ().myRequeriment;
		FSM.currentState.gameObject.GetComponent<MenuStateCommerce>().merchantCharacter = currentMerchant.GetComponent<MerchantInfo> ().myMCharacter;
		FSM.currentState.gameObject.GetComponent<MenuStateCommerce>().merchanIcon = currentMerchant.GetComponent<MerchantInfo> ().MerchantIcon;

		FSM.currentState.ChangeState(FSM.State.Commerce);
	}
}
