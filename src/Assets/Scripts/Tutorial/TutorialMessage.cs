/*
 * Shows and hides one on-screen tutorial prompt through static methods, so only one prompt canvas
 * exists at a time. ShowTutorialMessage replaces any current canvas, positions it, sets the button
 * image and localized text, and sets GameInfo's context-shown flag; HideMessage clears that flag,
 * disables the display and destroys the canvas.
 */
using UnityEngine;

public class TutorialMessage : MonoBehaviour
{
    public NodeEvent.Button button;
    public string action;
    GameObject messageCanvasGO;
    [HideInInspector]
    public static GameObject tutorialCanvas;
    static TutorialMessageDisplay display;
    Transform position;

    public enum buttonToPress { mandoA, mandoB, mandoX, mandoY, mandoRB, mandoLB, mandoRT, mandoLT, mandoStart, mandoBack, stickR, stickL};

    void Start ()
    {
        messageCanvasGO = Resources.Load("TutorialMessage") as GameObject;
    }

    public static void ShowTutorialMessage(string locCode, InputController.InputButtonType button, bool up = true)
    {
        GameInfo.current.isContextShown = true;

        // Destroying the previous canvas first keeps repeated calls from stacking prompts.
        if (tutorialCanvas)
        {
            Destroy(tutorialCanvas);
        }

        tutorialCanvas = Instantiate(Resources.Load("TutorialMessage")) as GameObject;

        if (up)
        {
            // When up is true, the prompt image moves to the canvas's UpPosition marker; otherwise
            // it keeps its prefab position.
            tutorialCanvas.transform.Find("Image").localPosition = tutorialCanvas.transform.Find("UpPosition").localPosition;
        }

        display = tutorialCanvas.GetComponent<TutorialMessageDisplay>();
        display.thisImage = display.transform.Find("Image").Find("Custom").GetComponent<UnityEngine.UI.Image>();
        InputController.current.SetPopupButtonImage("TutorialMessageButton", display.transform.Find("Image").Find("Custom").gameObject, button, false, true);
        // The button image starts fully transparent (alpha zero).
        display.thisImage.color = new Color(0f, 0f, 0f, 0f);

        display.thisAction = LocalizedText.LocalizeCode(locCode);
        display.showing = true;
    }

    public static void HideMessage()
    {
        GameInfo.current.isContextShown = false;

        if (display)
        {
            display.enabled = false;
        }

        Destroy(tutorialCanvas);
    }
}
