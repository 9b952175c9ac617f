/*
 * Activating it flags the save menu state for saving and switches to SaveLoad.
 */
using UnityEngine;

public class SavePoint : ActivableObject {

    public override void Activate()
    {
        FSM.currentState.gameObject.GetComponent<MenuStateSave>().saving = true;
        FSM.currentState.ChangeState(FSM.State.SaveLoad);
    }


}
