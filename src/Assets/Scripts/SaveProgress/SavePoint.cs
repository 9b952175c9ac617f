using UnityEngine;

public class SavePoint : ActivableObject {

    public override void Activate()
    {
        GameInfo.current.saving = true;
        FSM.currentState.ChangeState(FSM.State.SaveLoad);
    }


}
