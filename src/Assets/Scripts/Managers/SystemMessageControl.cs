/*
 * A popup that shows a localized message next to the image of one input button, then waits for
 * that exact button before destroying itself. Start writes the text, registers the button image
 * under the key "SystemMessageButton" and starts a coroutine that polls the input. OnDestroy stops
 * the coroutine and removes the image under the same key. The fields button and message must be
 * set before Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SystemMessageControl : MonoBehaviour
{
    /// <summary>
    /// The coroutine handle is kept so that OnDestroy can stop polling if the object is destroyed
    /// some other way.
    /// </summary>
    Coroutine inputChecker = null;
    public InputController.InputButtonType button;
    public string message;
    // Start is called before the first frame update
    void Start()
    {
        // Expects a child named "Image" that has a child named "Text". The message field holds a
        // localization code, not display text.
        transform.Find("Image").Find("Text").GetComponent<Text>().text = LocalizedText.LocalizeCode(message);
        // The key "SystemMessageButton" here must match the one removed in OnDestroy.
        InputController.current.SetPopupButtonImage("SystemMessageButton", transform.Find("Image").gameObject, button, false, true);

        inputChecker = StartCoroutine(WaitForInput());
    }

    IEnumerator WaitForInput()
    {
        bool pressed = false;

        while (!pressed)
        {

            // Maps the chosen button type to its playerInput field; for example, BattleItems_0 to
            // 3 read item_A to item_D. For a type not listed, pressed stays false and polling
            // continues until the object is destroyed elsewhere.
            switch (button)
            {
                case InputController.InputButtonType.BasicAction_A:
                    pressed = InputController.current.playerInput.basicAction_A.buttonDown;
                    break;
                case InputController.InputButtonType.BasicAction_B:
                    pressed = InputController.current.playerInput.basicAction_B.buttonDown;
                    break;
                case InputController.InputButtonType.BasicAction_C:
                    pressed = InputController.current.playerInput.basicAction_C.buttonDown;
                    break;
                case InputController.InputButtonType.BattleItems_0:
                    pressed = InputController.current.playerInput.item_A.buttonDown;
                    break;
                case InputController.InputButtonType.BattleItems_1:
                    pressed = InputController.current.playerInput.item_B.buttonDown;
                    break;
                case InputController.InputButtonType.BattleItems_2:
                    pressed = InputController.current.playerInput.item_C.buttonDown;
                    break;
                case InputController.InputButtonType.BattleItems_3:
                    pressed = InputController.current.playerInput.item_D.buttonDown;
                    break;
                case InputController.InputButtonType.BattlePause:
                    pressed = InputController.current.playerInput.battlePause.buttonDown;
                    break;
                case InputController.InputButtonType.BattleExit:
                    pressed = InputController.current.playerInput.battleExit.buttonDown;
                    break;
                case InputController.InputButtonType.ChangeCharacter:
                    pressed = InputController.current.playerInput.changeCharacter.buttonDown;
                    break;
                case InputController.InputButtonType.Dodge:
                    pressed = InputController.current.playerInput.dodge.buttonDown;
                    break;
                case InputController.InputButtonType.FlipCharacter:
                    pressed = InputController.current.playerInput.flipCharacter.buttonDown;
                    break;
                case InputController.InputButtonType.Guard:
                    pressed = InputController.current.playerInput.guard.buttonDown;
                    break;
                case InputController.InputButtonType.SkillMode:
                    pressed = InputController.current.playerInput.skillMode.buttonDown;
                    break;
                case InputController.InputButtonType.Skill_A:
                    pressed = InputController.current.playerInput.skill_A.buttonDown;
                    break;
                case InputController.InputButtonType.Skill_B:
                    pressed = InputController.current.playerInput.skill_B.buttonDown;
                    break;
                case InputController.InputButtonType.Skill_C:
                    pressed = InputController.current.playerInput.skill_C.buttonDown;
                    break;
                case InputController.InputButtonType.Ultimate:
                    pressed = InputController.current.playerInput.ultimate.buttonDown;
                    break;
                case InputController.InputButtonType.WorldAction:
                    pressed = InputController.current.playerInput.worldAction.buttonDown;
                    break;
                case InputController.InputButtonType.WorldSkill:
                    pressed = InputController.current.playerInput.worldSkill.buttonDown;
                    break;
                case InputController.InputButtonType.WorlGameMenu:
                    pressed = InputController.current.playerInput.gameMenu.buttonDown;
                    break;
                case InputController.InputButtonType.WorldMap:
                    pressed = InputController.current.playerInput.worldMap.buttonDown;
                    break;
                default:
                    break;
            }
       

            // Waiting one frame between checks means buttonDown is read once per frame.
            yield return null;
        }

        if (pressed)
        {
            // Destroying the object triggers OnDestroy, which removes the button prompt.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The removal of the button image runs on every destruction, whatever caused it.
    /// </summary>
    private void OnDestroy()
    {
        if (inputChecker != null)
        {
            StopCoroutine(inputChecker);
        }
        InputController.current.RemoveButtonImage("SystemMessageButton");
    }
}
