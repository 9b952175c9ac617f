/*
 * Shows a button prompt above the player while the player stands in this object's trigger, and
 * turns a press of that button into activation. Entering the trigger instantiates the
 * ContextMessage prefab from Resources above the player and fills in its ContextMessageDisplay.
 * Update keeps the prompt offsetUp above the player. Leaving the trigger or pressing the button
 * destroys it, and GameInfo.current.isContextShown is set on show and cleared on hide.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(BoxCollider2D))]
public class ContextMessage : MonoBehaviour
{

    public enum buttonToPress
    {
        mandoA,mandoB,mandoX,mandoY,mandoRB,mandoLB,mandoRT,mandoLT,mandoStart,mandoBack,mandoArriba,mandoAbajo,mandoIzquierda,mandoDerecha,customImage,stickR,stickL
    }

    public buttonToPress button;
    public string action;
    public Sprite customImage;

    GameObject messageCanvasGO;
    
    [HideInInspector]
    public GameObject messageCanvas;

    ContextMessageDisplay display;

    Collider2D thisCollider;
    
    Transform player;

    void Start()
    {
        // Overrides any inspector value, so every prompt sits 3.5 units above the player.
        offsetUp = 3.5f;
        thisCollider = GetComponent<Collider2D>();
        thisCollider.isTrigger = true;
        messageCanvasGO = Resources.Load("ContextMessage") as GameObject;
    }

    void Update()
    {
        if (messageCanvas)
        {
            Follow(player);
            // Only values declared before mandoArriba (mandoA to mandoBack) are polled. The enum
            // name is used as the input button name, so each one must exist in the input settings.
            if (button < buttonToPress.mandoArriba)
                if (Input.GetButtonDown(button.ToString()))
                {
                    // Requires an ActivableObject on the same GameObject.
                    GetComponent<ActivableObject>().activate = true;
                    HideMessage();
                }
            if (changeLang == true)
            {
                messageCanvas.GetComponent<ContextMessageDisplay>().ShowMessage();
                changeLang = false;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D otherCollider)
    {
        // While this component is not active and enabled, a player entering hides any prompt
        // instead of showing one.
        if (otherCollider.tag == "Player" && this.isActiveAndEnabled)
        {
            player = otherCollider.transform;
            ShowMessage();

        }
        else if (otherCollider.tag == "Player")
        {
            HideMessage();
        }
    }

    void OnTriggerExit2D(Collider2D otherCollider)
    {
        if (otherCollider.tag == "Player")
        {
            HideMessage();
        }
    }

    public void ShowMessage()
    {
		GameInfo.current.isContextShown = true;

        // Destroying the old instance first keeps at most one prompt per ContextMessage. player
        // must already have been set by OnTriggerEnter2D.
        if (messageCanvas)
        {
            Destroy(messageCanvas);
        }
        
        messageCanvas = Instantiate(messageCanvasGO, player.position + Vector3.up * offsetUp, Quaternion.identity);
        display = messageCanvas.GetComponent<ContextMessageDisplay>();
        // These fields are set right after Instantiate, before the display's Start runs, so Start
        // sees the chosen button.
        display.button = button;
        display.thisAction = InterfaceInfo.current.textArray[localizationIndex];
        display.buttonSprite = customImage;
        display.showing = true;
        display.localizationIndex = localizationIndex;

    }
    public void HideMessage()
    {
		GameInfo.current.isContextShown = false;
        if(display)
            display.enabled = false;
        Destroy(messageCanvas);
    }

    void Follow (Transform player)
    {
        messageCanvas.transform.position = player.position + Vector3.up * offsetUp;
    }

    public int localizationIndex;
    
    GameController GCP;
    bool changeLang;
	public float offsetUp;
}
