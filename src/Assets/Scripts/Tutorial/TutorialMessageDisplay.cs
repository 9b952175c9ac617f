/*
 * Shows a tutorial prompt: a controller button sprite chosen from tutoButton in Start, next to the
 * text in thisAction. Update calls ShowMessage or HideMessage each frame according to showing.
 * ShowMessage needs the text and image references that Start looks up, so the two work only after
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TutorialMessageDisplay : MonoBehaviour
{
    [HideInInspector]
    public Image thisImage;
    Text thisText;

    public Sprite A;
    public Sprite B;
    public Sprite X;
    public Sprite Y;
    public Sprite RB;
    public Sprite LB;
    public Sprite RT;
    public Sprite LT;
    public Sprite start;
    public Sprite back;
    public Sprite stickR;
    public Sprite stickL;
    public Sprite composeCenter;
    public Sprite composeDown;

    /// <summary>
    /// Public, so any tutoButton value without a case below keeps whatever sprite was assigned in
    /// the Inspector.
    /// </summary>
    public Sprite buttonSprite;
    public NodeEvent.Button tutoButton;

    public string thisAction;

    public bool showing;
    bool animate;
    bool animateCustom;

    float startTime;
    float targetTime = 0.5f;

    // Use this for initialization
    void Start () {
        startTime = Time.time;

        // Each case picks the matching sprite and clears both animation flags.
        switch (tutoButton)
        {
            case NodeEvent.Button.buttonA:
                buttonSprite = A;
                animate = false;
                animateCustom = false;
                break;
            case NodeEvent.Button.buttonB:
                buttonSprite = B;
                animate = false;
                animateCustom = false;
                break;
            case NodeEvent.Button.buttonX:
                buttonSprite = X;
                animate = false;
                animateCustom = false;
                break;
            case NodeEvent.Button.buttonY:
                buttonSprite = Y;
                animate = false;
                animateCustom = false;
                break;
            case NodeEvent.Button.buttonStart:
                buttonSprite = start;
                animate = false;
                animateCustom = false;
                break;
            case NodeEvent.Button.buttonBack:
                buttonSprite = back;
                animate = false;
                animateCustom = false;
                break;
            case NodeEvent.Button.buttonRB:
                buttonSprite = RB;
                animate = false;
                animateCustom = false;
                break;
            case NodeEvent.Button.buttonLB:
                buttonSprite = LB;
                animate = false;
                animateCustom = false;
                break;
            case NodeEvent.Button.buttonRT:
                buttonSprite = RT;
                animate = false;
                animateCustom = false;
                break;
            case NodeEvent.Button.buttonLT:
                buttonSprite = LT;
                animate = false;
                animateCustom = false;
                break;
            case NodeEvent.Button.stickL:
                buttonSprite = stickL;
                animate = false;
                animateCustom = false;
                break;
            case NodeEvent.Button.stickR:
                buttonSprite = stickR;
                animate = false;
                animateCustom = false;
                break;
        }

        // The first Text found among this object's children receives thisAction.
        thisText = GetComponentInChildren<Text>();
        // Needs a child named Image that contains one named Custom.
        thisImage = transform.Find("Image").Find("Custom").GetComponent<Image>();
    }
    
    // Update is called once per frame
    void Update () {

        // Checked every frame, so changing showing takes effect on the next Update.
        if (showing)
        {
            ShowMessage();
        }
        else
        {
            HideMessage();
        }
    }

    public void PlaceInSprite()
    {
        // Both lookups need a child under Image/Text, and the panel is that child's own first
        // child.
        Transform inLinePanel = transform.Find("Image").Find("Text").GetChild(0).GetChild(0);
        TextMeshProUGUI auxText = transform.Find("Image").Find("Text").GetChild(0).GetComponent<TextMeshProUGUI>();

        for (int i = 0; i < auxText.textInfo.characterCount; ++i)
        {
        }

        // Registers the inner panel as a popup image for the WorldAction button under the key
        // inLine.
        InputController.current.SetPopupButtonImage("inLine", inLinePanel.gameObject, InputController.InputButtonType.WorldAction, false, true);
    }

    public void ShowMessage()
    {
        thisImage.enabled = true;
        // The sprite and text are set again on every frame that showing is true.
        thisImage.sprite = buttonSprite;
        thisText.text = thisAction;

    }

    public void HideMessage()
    {

    }
}
