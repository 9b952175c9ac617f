/*
 * Shows the button image for an ok or cancel prompt on this object while it exists, registering it
 * under "SpendButton" plus the enum name ("ok" or "cancel") and removing that same key when the
 * object is destroyed.
 */
using UnityEngine;

public class PlaceCorrectInput : MonoBehaviour {

    public InputController.InputButtonType button;
    public enum ok_cancel { ok, cancel };
    public ok_cancel myType;
    
    void Start () {
        InputController.current.SetButtonImage("SpendButton" + myType.ToString(), this.gameObject, button, false,false);
    }

    void OnDestroy()
    {
        InputController.current.RemoveButtonImage("SpendButton"+myType.ToString());
    }
}
