/*
 * When activated, registers this object's Inventory as the seller and switches the state machine
 * to Commerce.
 */
using UnityEngine;

public class CommerceLauncher : ActivableObject
{
    public override void Activate()
    {
        GameInfo.current.sellerInventory = GetComponent<Inventory>();
        FSM.currentState.ChangeState(FSM.State.Commerce);
    }
}
