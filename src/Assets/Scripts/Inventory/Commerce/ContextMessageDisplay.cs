/*
 * Draws the prompt that ContextMessage creates: a button icon and an action text that stays in
 * step with the current localized string. Start maps the button value to one of the inspector
 * sprites. While showing is true, Update calls ShowMessage every frame; it picks the child image
 * to use, assigns the sprite at native size and writes the text. The prefab needs child objects
 * named "Image" and "Custom", each with an Image, and a Text somewhere below them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContextMessageDisplay : MonoBehaviour {

    Image thisImage;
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
    /// ContextMessage fills this with its custom image. Start replaces it for the standard buttons
    /// and sticks, and keeps it for customImage and the four direction values, which have no case.
    /// </summary>
    public Sprite buttonSprite;

    public ContextMessage.buttonToPress button;
    public TutorialMessage.buttonToPress tutoButton;

    public string thisAction;

    public bool showing;

    bool animate;
    bool animateCustom;

    public int localizationIndex;

    float startTime;
    float targetTime = 0.5f;

    void Start () {

        startTime = Time.time;

        switch (button)
        {
            case ContextMessage.buttonToPress.mandoA:
            {
                buttonSprite = A;
                animate = false;
                animateCustom = false;
                break;
            }
            case ContextMessage.buttonToPress.mandoB:
            {
                buttonSprite = B;
                animate = false;
                animateCustom = false;
                break;
            }
            case ContextMessage.buttonToPress.mandoX:
            {
                buttonSprite = X;
                animate = false;
                animateCustom = false;
                break;
            }
            case ContextMessage.buttonToPress.mandoY:
            {
                buttonSprite = Y;
                animate = false;
                animateCustom = false;
                break;
            }
            case ContextMessage.buttonToPress.mandoStart:
            {
                buttonSprite = start;
                animate = false;
                animateCustom = false;
                break;
            }
            case ContextMessage.buttonToPress.mandoBack:
            {
                buttonSprite = back;
                animate = false;
                animateCustom = false;
                break;
            }



            case ContextMessage.buttonToPress.mandoRB:
            {
                buttonSprite = RB;
                animate = false;
                animateCustom = false;
                break;
            }
             
            case ContextMessage.buttonToPress.mandoLB:
            {
                buttonSprite = LB;
                animate = false;
                animateCustom = false;
                break;
            }
             
            case ContextMessage.buttonToPress.mandoRT:
            {
                buttonSprite = RT;
                animate = false;
                animateCustom = false;
                break;
            }
             
            case ContextMessage.buttonToPress.mandoLT:
            {
                buttonSprite = LT;
                animate = false;
                animateCustom = false;
                break;
            }

            case ContextMessage.buttonToPress.stickL:
            {
                buttonSprite = stickL;
                animate = false;
                animateCustom = false;
                break;
            }
            case ContextMessage.buttonToPress.stickR:
            {
                buttonSprite = stickR;
                animate = false;
                animateCustom = false;
                break;
            }  


        }
    }
    private void Update()
    {
        if (showing)
        {
            ShowMessage();
        }else
        {
            HideMessage();
        }

        // Reloads the action text when the localized entry at localizationIndex differs from what
        // is shown, as after a language change. thisText stays null until the first ShowMessage.
        if (thisText && thisText.text != InterfaceInfo.current.textArray[localizationIndex])
        {
            thisAction = InterfaceInfo.current.textArray[localizationIndex];
            ShowMessage();
        }
    }

    public void ShowMessage()
    {
        // Components are looked up again on every call, which means every frame while showing is
        // true.
        thisText = GetComponentInChildren<Text>();


        // A custom image goes on the "Custom" child and a standard icon on "Image"; the other
        // child is switched off so only one shows.
        if (button == ContextMessage.buttonToPress.customImage)
        {
            thisImage = transform.Find("Custom").GetComponent<Image>();
            thisImage.enabled = true;
            transform.Find("Image").GetComponent<Image>().enabled = false;
        }
        else
        {
            thisImage = transform.Find("Image").GetComponent<Image>();
            thisImage.enabled = true;
            transform.Find("Custom").GetComponent<Image>().enabled = false;
        }
        
        thisImage.sprite = buttonSprite;
        // Resizes the image to the sprite's own pixel size, so sprites of different sizes are not
        // stretched.
        thisImage.SetNativeSize();
        thisText.text = thisAction;
        
    }
    public void HideMessage()
    {

    }
}
