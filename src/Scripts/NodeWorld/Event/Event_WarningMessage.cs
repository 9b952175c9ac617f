/*
 * Shows a localized warning canvas and ends the event once the player presses the action button.
 * ShowMessage fills the canvas text from locCode and starts WaitForInput on the node event
 * controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Event_WarningMessage : EventSO {
    public GameObject messageInstance;
    public string locCode;

    public Event_WarningMessage()
    {

    }

    public override void Execute()
    {
        ShowMessage();
    }
    public void ShowMessage()
    {
        messageInstance = (GameObject)Instantiate(Resources.Load("WarningCanvas"));
        
        var text = (Text)messageInstance.transform.Find("Text").GetComponent<Text>();
        text.text = LocalizedText.LocalizeCode(locCode);
        NodeEventController.eventController.StartCoroutine(WaitForInput());
    }

    public IEnumerator WaitForInput()
    {
        bool pressed = false;
        // Input is ignored for the first second; afterwards the action button is polled once per
        // frame until pressed.
        yield return new WaitForSeconds(1f);
        while (!pressed)
        {
            if (InputController.current.playerInput.worldAction.buttonDown)
            {
                Destroy(messageInstance);
                pressed = true;
            }
            yield return null;
        }
        NodeEventController.eventController.EndOfEventExecution(true);
    }
}
