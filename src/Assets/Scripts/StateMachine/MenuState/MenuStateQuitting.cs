/*
 * Runs the quit confirmation popup and the fade-out that follows it. On the first update the popup
 * is loaded from resources, with the world action button bound to OK and the world skill button to
 * Cancel. OK plays an interface sound and sets quitToStart, after which each update raises the
 * alpha of a fade image until it is opaque and then calls Reset on the current state. Cancel
 * destroys the popup and switches back to the SubMenu state.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Class to represent the quit confirmation menu state.
/// </summary>
public class MenuStateQuitting : GameState
{
    Animator fades;

    Image fadeToStart;
    GameObject fadeCanvas;

    bool quitToStart;

    bool confirm;
    bool asking;

    bool fading;
    GameObject display;


    /// <summary>
    /// Processes entering this state.
    /// </summary>
	public override void OnStateEnter()
	{
        // All flags are cleared so each entry builds a new popup and fade.
        quitToStart = false;
        confirm = false;
        fading = false;
        asking = false;
    }

    /// <summary>
    /// Processes state execution logic.
    /// </summary>
	public override void OnStateUpdate()
	{
        // Once set, this runs every frame before input is read, so the fade carries on by itself.
        if (quitToStart)
        {
            QuitToStart();
        }

        if (!confirm)
        {
            AskForConfirm();
        }
        else
        {
            if (InputController.current.playerInput.worldAction.buttonDown)
            {
                AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
                quitToStart = true;
            }
            else if (InputController.current.playerInput.worldSkill.buttonDown)
            {
                AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);

                // Cancel only has an effect once the popup exists.
                if (display != null)
                {
                    confirm = false;
                    Destroy(display);

                    FSM.currentState.ChangeState(FSM.State.SubMenu);
                }
            }
        }
    }

    /// <summary>
    /// Processes exiting this state.
    /// </summary>
	public override void OnStateExit()
	{
    }

    void QuitToStart()
    {
        // The fading flag makes sure the fade canvas is created only on the first frame of the
        // fade.
        if (!fading)
        {
            fadeCanvas = (GameObject)Instantiate(Resources.Load("Interface/FadeCanvas"));
            fadeToStart = fadeCanvas.transform.Find("Fade").GetComponent<Image>();
            fading = true;
        }

        // Alpha rises by unscaled frame time, so a fade starting from 0 takes about one second
        // even when time is paused; at 60 fps each frame adds about 0.0167.
        Color mycol = new Color(fadeToStart.color.r, fadeToStart.color.g, fadeToStart.color.b, fadeToStart.color.a + Time.unscaledDeltaTime);
        fadeToStart.color = mycol;

        if (fadeToStart.color.a >= 1.0f)
        {
            FSM.currentState.Reset();
        }
    }


	void AskForConfirm()
	{
		// Setting confirm first means the popup is built only once per visit to this state.
		confirm = true;
		display = (GameObject)Instantiate(Resources.Load("QuitConfirmCanvas"));
		Image okObject = display.transform.Find("OK").GetComponent<Image>();
		Image cancelObject = display.transform.Find("Cancel").GetComponent<Image>();

		// Both button backgrounds are made fully transparent, and their children other than Text
		// are removed, before the input prompt images are attached.
		okObject.color = new Color(0f,0f,0f,0f);
		cancelObject.color = new Color(0f, 0f, 0f, 0f);

		for(int i=0; i<okObject.transform.childCount;i++)
		{	
			if(okObject.transform.GetChild(i).name != "Text")
			{
				Destroy(okObject.transform.GetChild(i).gameObject);
			}
		}

		for(int i=0; i<cancelObject.transform.childCount;i++)
		{	
			if(cancelObject.transform.GetChild(i).name != "Text")
			{
				Destroy(cancelObject.transform.GetChild(i).gameObject);
			}
		}

		InputController.current.SetPopupButtonImage("QuitOkButton", okObject.gameObject, InputController.InputButtonType.WorldAction, false, true);
		InputController.current.SetPopupButtonImage("QuitCancelButton", cancelObject.gameObject, InputController.InputButtonType.WorldSkill, false, true);
	}

}
