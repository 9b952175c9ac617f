/*
 * Keeps a world-space prompt turned relative to the battle camera and shows an input button image
 * on it. The image is registered again whenever InputController.current.myInput changes.
 * tutorialMode picks the registration key, "TutorialPopupButton" or "ResurrectButton", and also
 * which buttons and offsets are shown. OnDestroy removes the image under the same key.
 */
using UnityEngine;

public class ResurrectUIBillboard : MonoBehaviour {

    RectTransform myUI;
    public GameObject button;
    /// <summary>
    /// The myInput value the current button image was built for; Update compares against it to
    /// detect a change.
    /// </summary>
    int inputState;

    public bool tutorialMode;
    public InputController.InputButtonType buttonType;


    // Use this for initialization
    void Start() {
        myUI = GetComponent<RectTransform>();
        SetButtonSprite();
        inputState = InputController.current.myInput;
        

    }

    void Update() {
        // The added offset (0, dy, dz) is the camera-to-object vector with x dropped, so LookAt
        // turns the forward axis only within the y-z plane. For example, an object at y 0, z 0
        // with the camera at y 5, z -10 gives an offset of (0, -5, 10).
        Vector3 p = this.transform.position + new Vector3(0, this.transform.position.y - MainCameraController.mainCam.cam_Battle.transform.position.y, this.transform.position.z - MainCameraController.mainCam.cam_Battle.transform.position.z);

        myUI.LookAt(p);

        // On a change, the old image is removed under the mode's key before SetButtonSprite adds
        // the new one. The stored value is then refreshed, so this runs once per change.
        if (inputState != InputController.current.myInput) {
            if (tutorialMode) {
                InputController.current.RemoveButtonImage("TutorialPopupButton");
            }
            else {
                InputController.current.RemoveButtonImage("ResurrectButton");
            }
            SetButtonSprite();
            inputState = InputController.current.myInput;

        }
    }

    private void SetButtonSprite() {
        if (tutorialMode) {
            // When myInput is 0, movement and attack prompts read the down-binding arrays in
            // playerKeyboardConfig; other myInput values skip those arrays.
            if (InputController.current.myInput == 0) {
                if (buttonType == InputController.InputButtonType.Movement) {
                    // More than one binding gets an offset of 60 instead of 40 and moves the child
                    // named Text 0.3 along x.
                    if (InputController.current.playerKeyboardConfig.characterMovement_Down.Length > 1) {
                        InputController.current.SetButtonImage("TutorialPopupButton", button, buttonType, false, true, new Vector3(.5f, .5f, .5f), new Vector3(60, 0, 0));
                        RectTransform uiTransform = transform.Find("Text").GetComponent<RectTransform>();
                        uiTransform.position = uiTransform.position + new Vector3(0.3f, 0, 0);
                    }
                    else {
                        InputController.current.SetButtonImage("TutorialPopupButton", button, buttonType, false, true, new Vector3(.5f, .5f, .5f), new Vector3(40, 0, 0));
                    }
                }
                else if (buttonType == InputController.InputButtonType.Attack) {
                    if (InputController.current.playerKeyboardConfig.characterAttack_Down.Length > 1) {
                        InputController.current.SetButtonImage("TutorialPopupButton", button, buttonType, false, true, new Vector3(.5f, .5f, .5f), new Vector3(60, 0, 0));
                        RectTransform uiTransform = transform.Find("Text").GetComponent<RectTransform>();
                        uiTransform.position = uiTransform.position + new Vector3(0.3f, 0, 0);
                    }
                    else {
                        InputController.current.SetButtonImage("TutorialPopupButton", button, buttonType, false, true, new Vector3(.5f, .5f, .5f), new Vector3(40, 0, 0));
                    }
                }
                else if (buttonType == InputController.InputButtonType.Ultimate) {
                    // Ultimate is shown as the BasicAction_A and BasicAction_C pair in both
                    // myInput branches.
                    InputController.current.SetButtonImage("TutorialPopupButton", button, InputController.InputButtonType.BasicAction_A, InputController.InputButtonType.BasicAction_C, false, true);
                }
                else {
                    InputController.current.SetButtonImage("TutorialPopupButton", button, buttonType, false, true);
                }
            }
            else {
                if (buttonType == InputController.InputButtonType.Ultimate) {
                    InputController.current.SetButtonImage("TutorialPopupButton", button, InputController.InputButtonType.BasicAction_A, InputController.InputButtonType.BasicAction_C, false, true);
                }
                else if (buttonType == InputController.InputButtonType.Skill_A || buttonType == InputController.InputButtonType.Skill_B || buttonType == InputController.InputButtonType.Skill_C) {
                    InputController.current.SetButtonImage("TutorialPopupButton", button, buttonType, false, true, new Vector3(1.5f, 1.5f, 1.5f), new Vector3(60, 0, 0));
                }
                else {
                    InputController.current.SetButtonImage("TutorialPopupButton", button, buttonType, false, true);
                }
            }
        }
        else {
            // Outside tutorial mode the prompt always shows BasicAction_B, whatever buttonType
            // holds.
            InputController.current.SetButtonImage("ResurrectButton", button, InputController.InputButtonType.BasicAction_B, false, false);
        }
    }

    public void OnDestroy() {
        if (tutorialMode) {
            InputController.current.RemoveButtonImage("TutorialPopupButton");
        }
        else {
            InputController.current.RemoveButtonImage("ResurrectButton");
        }

    }
}
