/*
 * Moves a highlight up and down over four slider rows found by name, and lets the world action
 * button pass control to the chosen row's CursorAudioController. The horizontalMoving flag splits
 * Update into two modes: list navigation, or waiting for the action or skill button to take
 * control back. The rows, their Cursor children and the back-button image are all set up in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Audio;

public class MenuKeysController : MonoBehaviour
{
    public GameObject generalSlider;
    public GameObject sfxSlider;
    public GameObject musicSlider;
    public GameObject ambientSlider;

    /// <summary>
    /// cursorsSlider[i] belongs to buttonsSlider[i]; both follow the General, SFX, Music, Ambient
    /// order used by the PressSelected cases.
    /// </summary>
    private GameObject[] buttonsSlider;
    private GameObject[] cursorsSlider;

    public GameObject bfamb;

    /// <summary>
    /// Set on each step and cleared only when input returns to None, so holding a direction moves
    /// one row, not one row per frame.
    /// </summary>
    public bool moved;
    /// <summary>
    /// While true, a slider has control and list navigation is paused.
    /// </summary>
    public bool horizontalMoving;

    /// <summary>
    /// Current row, 0 to 3; -1 hides every row through HideButtons.
    /// </summary>
    public int index;

    // Use this for initialization
    void Start()
    {
        horizontalMoving = false;

        buttonsSlider = new GameObject[4];
        cursorsSlider = new GameObject[buttonsSlider.Length];

        buttonsSlider[0] = GameObject.Find("GeneralSlider");
        buttonsSlider[1] = GameObject.Find("SFXSlider");
        buttonsSlider[2] = GameObject.Find("MusicSlider");
        buttonsSlider[3] = GameObject.Find("AmbientSlider");

        for (int i = 0; i < buttonsSlider.Length; i++)
        {
            // Each slider object must have a direct child named Cursor for this lookup to succeed.
            cursorsSlider[i] = buttonsSlider[i].transform.Find("Cursor").gameObject;
        }

        // Shows the back prompt: bfamb is registered under BackFromAudioMenuButton with the
        // WorldSkill button type.
        InputController.current.SetButtonImage("BackFromAudioMenuButton", bfamb, InputController.InputButtonType.WorldSkill, false, false, Vector3.one, Vector3.zero);
    }

    // Update is called once per frame
    void Update()
    {
        if (!horizontalMoving)
        {
            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Up  && !moved)
            {
                SelectUp();
            }

            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Down && !moved)
            {
                SelectDown();
            }

            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.None)
            {
                moved = false;
            }

            // Re-applied each frame so the highlight follows index.
            ShowSelected();
            PressSelected();
        }
        else
        {
            UnpressSelected();
        }
    }

    private void SelectDown()
    {
        moved = true;
        AudioController.current.audioPSW(AudioController.current.interfaceAudio[2], true);

        // Past the last row, index wraps to 0.
        index++;

        if (index >= buttonsSlider.Length)
        {
            index = 0;
        }

        ShowSelected();
    }

    private void SelectUp()
    {
        moved = true;
        AudioController.current.audioPSW(AudioController.current.interfaceAudio[2], true);

        index--;

        // Above the first row, index wraps to the last, 3.
        if (index < 0)
        {
            index = buttonsSlider.Length - 1;
        }

        ShowSelected();
    }

    private void ShowSelected()
    {
        if (index != -1)
        {
            for (int i = 0; i < buttonsSlider.Length; i++)
            {
                // Clears all highlights before lighting the current row.
                cursorsSlider[i].SetActive(false);
            }

            cursorsSlider[index].SetActive(true);
        }
        else
        {
            HideButtons();
        }
    }

    private void HideButtons()
    {
        for (int i = 0; i < buttonsSlider.Length; i++)
        {
            // Deactivates the slider objects themselves, not only their cursors.
            buttonsSlider[i].gameObject.SetActive(false);
            cursorsSlider[i].gameObject.SetActive(false);
        }
    }

    private void PressSelected()
    {
        if (InputController.current.playerInput.worldAction.buttonDown)
        {
            // The list highlight is hidden while the slider's cursor image is shown.
            cursorsSlider[index].SetActive(false);

            switch (index)
            {
                case 0:
                    GameObject.Find("GeneralCursor").GetComponent<Image>().enabled = true;
                    GameObject.Find("GeneralCursor").GetComponent<CursorAudioController>().selectThis(true);
                    break;
                case 1:
                    GameObject.Find("SFXCursor").GetComponent<Image>().enabled = true;
                    GameObject.Find("SFXCursor").GetComponent<CursorAudioController>().selectThis(true);
                    break;
                case 2:
                    GameObject.Find("MusicCursor").GetComponent<Image>().enabled = true;
                    GameObject.Find("MusicCursor").GetComponent<CursorAudioController>().selectThis(true);
                    break;
                case 3:
                    GameObject.Find("AmbientCursor").GetComponent<Image>().enabled = true;
                    GameObject.Find("AmbientCursor").GetComponent<CursorAudioController>().selectThis(true);
                    break;
            }

            // From the next frame, Update waits for release instead of navigating.
            horizontalMoving = true;
        }
    }

    private void UnpressSelected()
    {
        // Either the action or the skill button gives control back to the list.
        if (InputController.current.playerInput.worldAction.buttonDown || InputController.current.playerInput.worldSkill.buttonDown)
        {
            cursorsSlider[index].SetActive(true);

            AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);

            // All four cursor images are disabled and every cursor deselected, not just the
            // current one.
            GameObject.Find("GeneralCursor").GetComponent<Image>().enabled = false;
            GameObject.Find("SFXCursor").GetComponent<Image>().enabled = false;
            GameObject.Find("MusicCursor").GetComponent<Image>().enabled = false;
            GameObject.Find("AmbientCursor").GetComponent<Image>().enabled = false;

            GameObject.Find("GeneralCursor").GetComponent<CursorAudioController>().selectThis(false);
            GameObject.Find("SFXCursor").GetComponent<CursorAudioController>().selectThis(false);
            GameObject.Find("MusicCursor").GetComponent<CursorAudioController>().selectThis(false);
            GameObject.Find("AmbientCursor").GetComponent<CursorAudioController>().selectThis(false);

            horizontalMoving = false;
        }
    }
}
