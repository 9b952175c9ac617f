/*
 * Shows the on-screen prompt for the flip action: a button image at the first spawn point and a
 * localized label. Update rebuilds the image whenever InputController.myInput changes, and
 * OnDestroy removes every image whose key contains DVPuzzleHelper.
 */
using UnityEngine;
using UnityEngine.UI;


public class PuzzleHelperController : MonoBehaviour {

    public Text button1Text;
    public Text button2Text;

    public GameObject button1SpawnPoint;
    public GameObject button2SpawnPoint;

    private int currentInput = -1;

	// Use this for initialization
	void Start ()
    {
        InputController.current.SetButtonImage("DVPuzzleHelper1", button1SpawnPoint, InputController.InputButtonType.FlipCharacter, false, false);

        button1Text.text = LocalizeCode ("DV_PUZZLE_ACTIVATE");
        button2Text.text = string.Empty;

        currentInput = InputController.current.myInput;

    }
	
	// Update is called once per frame
	void Update ()
    {
        if (currentInput != InputController.current.myInput)
        {
            // Clears the old image before adding one for the new input.
            InputController.current.RemoveAllButtonImagesContaining ("DVPuzzleHelper");

            InputController.current.SetButtonImage("DVPuzzleHelper1", button1SpawnPoint, InputController.InputButtonType.FlipCharacter, false, false);
           

            currentInput = InputController.current.myInput;

        }
    }

    public string LocalizeCode (string code)
    {
        // Linear search over parallel code and text arrays. The last match wins, and an unknown
        // code gives an empty string.
        string r = string.Empty;

        for (int i = 0; i < InterfaceInfo.current.codeArray.Count; i++)
        {
            if (code == InterfaceInfo.current.codeArray [i])
            {
                r = InterfaceInfo.current.textArray [i];
            }
        }

        return r;
    }

    void OnDestroy ()
    {
        InputController.current.RemoveAllButtonImagesContaining ("DVPuzzleHelper");
    }
}
