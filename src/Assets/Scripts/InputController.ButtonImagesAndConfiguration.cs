/*
 * Builds and tracks the on-screen button prompt objects for this input controller, and saves and
 * loads the keyboard bindings and custom gamepad mappings through PlayerPrefs. Each prompt is
 * instantiated from a prefab under a parent, then registered by name in the parallel lists
 * instancesTag and instancesStorage, and removed through those lists. The removal helpers rely on
 * the same index in both lists referring to one entry. SavePlayerPrefs flattens
 * playerKeyboardConfig and savedControllers into delimited strings, and LoadPlayerPrefs parses
 * those strings back. Custom gamepad calibration runs in order: GetNewGamepad takes a baseline,
 * GetCustomGamepadInput and SaveCustomGamepadButton fill newGamepadButtons, and
 * SaveCustomGamepadConfiguration stores and persists the result.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;


public partial class InputController : MonoBehaviour {

	#region OTHERS_VARIABLES

    #region BUTTON_TEXT_VARIABLES

    /// <summary>
    /// Turns a key into a short label for button prompts. Digits, arrows and a few common keys get
    /// compact symbols or abbreviations, and any other key falls back to its enum name, so a
    /// two-key binding of LeftShift and Space is shown as "LS␣".
    /// </summary>
    string KeyToString(KeyCode key) {
        switch (key) {
            case KeyCode.Alpha0:                    return "0";
            case KeyCode.Alpha1:                    return "1";
            case KeyCode.Alpha2:                    return "2";
            case KeyCode.Alpha3:                    return "3";
            case KeyCode.Alpha4:                    return "4";
            case KeyCode.Alpha5:                    return "5";
            case KeyCode.Alpha6:                    return "6";
            case KeyCode.Alpha7:                    return "7";
            case KeyCode.Alpha8:                    return "8";
            case KeyCode.Alpha9:                    return "9";
            case KeyCode.Space:                     return "␣";
            case KeyCode.LeftShift:                 return "LS";
            case KeyCode.DownArrow:                 return "▼";
            case KeyCode.LeftArrow:                 return "◀";
            case KeyCode.RightArrow:                return "▶";
            case KeyCode.UpArrow:                   return "▲";
            case KeyCode.Backslash:                 return "\\";
            case KeyCode.Escape:                    return "ESC";
            case KeyCode.Backspace:                 return "←";
            default:                                return key.ToString();
        }
    }

    #endregion

	#region BUTTON_IMAGES_OPERATIONS

	/// <summary>
	/// Shows the prompt for a single button under parent and registers it under name. A button of
	/// none does nothing, and so does a prefab lookup that returns null, in which case any prompt
	/// already registered under that name is still removed first.
	/// </summary>
	public void SetButtonImage(string name, GameObject parent, InputButtonType button, bool reduced = false, bool canUseComposedButton = false) {
        if (button != InputButtonType.none) {

            // Names are unique keys, so an existing prompt with this name is destroyed and
            // unregistered first. Both lists are trimmed at the same index to keep them aligned.
            if (instancesTag.Count > 0 && instancesTag.Contains(name)) {
                int index = instancesTag.IndexOf(name);

                Destroy(instancesStorage[index]);
                instancesStorage.RemoveAt(index);
                instancesTag.RemoveAt(index);
            }

            GameObject buttonPrefab = GetButtonPrefab(button, reduced, canUseComposedButton);
            if (buttonPrefab != null) {
				GameObject go = Instantiate(buttonPrefab);
				if (go != null) {
					go.transform.position = parent.transform.position;
					// Assigning transform.parent keeps the world transform, so the local scale
					// would absorb the parent's scale. Resetting scale and rotation afterwards
					// makes the prompt match the parent's own size and orientation.
					go.transform.parent = parent.transform;
	
					go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
					go.transform.localRotation = Quaternion.identity;
	
	                // With a nonzero myInput, the prefab carries an Animator, and a trigger picks
	                // which stick direction animation plays. Movement shows the left stick and
	                // Attack the right stick.
	                if (myInput != 0) {
	                    switch (button) {
	                        case InputButtonType.Movement:
	                            go.GetComponent<Animator>().SetTrigger("LeftStickUP");
	                            break;
	                        case InputButtonType.Attack:
	                            go.GetComponent<Animator>().SetTrigger("RightStickUP");
	                            break;
	                        // Skill prompts animate only when inputSkillsWithRS and
	                        // canUseComposedButton are both set. The trigger goes to the
	                        // SecondButton child, so the prefab must have that child with an
	                        // Animator.
	                        case InputButtonType.Skill_A: {
	                                if (inputSkillsWithRS && canUseComposedButton) go.transform.Find("SecondButton").GetComponent<Animator>().SetTrigger("RightStickLEFT");
							}
	                            break;
						case InputButtonType.Skill_B: {
							if (inputSkillsWithRS && canUseComposedButton) go.transform.Find("SecondButton").GetComponent<Animator>().SetTrigger("RightStickDOWN");
	                        }
	                        break;
	                        case InputButtonType.Skill_C: {
							if (inputSkillsWithRS && canUseComposedButton) go.transform.Find("SecondButton").GetComponent<Animator>().SetTrigger("RightStickRIGHT");
	                        }
	                        break;
	                    }
	                }
	
					// The prompt is registered only after it has been fully set up. Failed lookups
					// or instantiations leave no entry behind.
					instancesStorage.Add(go);
					instancesTag.Add(name);
				}
			}
		}
    }

    /// <summary>
    /// Shows a two-button combination under parent. Both button1 and button2 must be other than
    /// none, or nothing happens and any existing prompt with that name stays in place.
    /// </summary>
    public void SetButtonImage(string name, GameObject parent, InputButtonType button1, InputButtonType button2, bool reduced, bool canUseComposedButton) {
        if (button1 != InputButtonType.none && button2 != InputButtonType.none) {

            if (instancesTag.Count > 0 && instancesTag.Contains(name)) {
                int index = instancesTag.IndexOf(name);

                Destroy(instancesStorage[index]);
                instancesStorage.RemoveAt(index);
                instancesTag.RemoveAt(index);
            }

            // When myInput is 0, each half comes from its own prefab. If either lookup returns
            // null, no prompt is made, although any earlier prompt with this name has already been
            // removed.
            if (myInput == 0) {
                GameObject buttonPrefab1 = GetButtonPrefab(button1, reduced, canUseComposedButton);
                GameObject buttonPrefab2 = GetButtonPrefab(button2, reduced, canUseComposedButton);
                if (buttonPrefab1 != null && buttonPrefab2 != null) {
                    GameObject composedButton = Instantiate(consoleButtonComposed);
					if (composedButton != null) {
						composedButton.transform.position = parent.transform.position;
						composedButton.transform.parent = parent.transform;

						// The composed holder is scaled to 2 in local space, where the
						// single-button overloads use 1.
						composedButton.GetComponent<RectTransform>().localScale = new Vector3(2, 2, 2);
						composedButton.transform.localRotation = Quaternion.identity;

						// The slot Images are made fully transparent so that only the button
						// prefabs instantiated inside them are visible. Instantiate with a parent
						// places each copy directly under its slot.
						Color emptyColor = new Color(0, 0, 0, 0);
						composedButton.transform.Find("FirstButton").GetComponent<Image>().color = emptyColor;
						GameObject firstButton = Instantiate(buttonPrefab1, composedButton.transform.Find("FirstButton"));

						composedButton.transform.Find("SecondButton").GetComponent<Image>().color = emptyColor;
						GameObject secondButton = Instantiate(buttonPrefab2, composedButton.transform.Find("SecondButton"));

                        // Only BasicAction_A gets its label rewritten, and the label comes from
                        // the current keyboard binding. Two keys are joined, so LeftShift and
                        // Space give "LS␣", and any other length shows only the first key, which
                        // needs at least one key bound.
                        if (button1 == InputButtonType.BasicAction_A) {
                            if (playerKeyboardConfig.basicAction_A.Length == 2) {
                                firstButton.transform.Find("Name").GetComponent<Text>().text = KeyToString(playerKeyboardConfig.basicAction_A[0]) + KeyToString(playerKeyboardConfig.basicAction_A[1]);
                            } else {
                                firstButton.transform.Find("Name").GetComponent<Text>().text = KeyToString(playerKeyboardConfig.basicAction_A[0]);
                            }
                        }

						instancesStorage.Add(composedButton);
						instancesTag.Add(name);
					}
				}
			}
			else {
				// This branch sets the sprites on the consoleButtonComposed prefab object itself
				// before copying it, so the copy gets the X and B icons whatever button1 and
				// button2 are. The prefab keeps these sprites for later calls too.
				consoleButtonComposed.transform.Find("FirstButton").GetComponent<Image>().sprite = GetGamePadButtonIcon(InputButtonIcon.buttonX);
				consoleButtonComposed.transform.Find("SecondButton").GetComponent<Image>().sprite = GetGamePadButtonIcon(InputButtonIcon.buttonB);

				GameObject composedButton = Instantiate(consoleButtonComposed);
				if (composedButton != null) {
					composedButton.transform.position = parent.transform.position;
					composedButton.transform.parent = parent.transform;

					composedButton.GetComponent<RectTransform>().localScale = new Vector3(2, 2, 2);
					composedButton.transform.localRotation = Quaternion.identity;

					instancesStorage.Add(composedButton);
					instancesTag.Add(name);
				}
			}
		}
	}

	/// <summary>
	/// Same flow as the single-button overload, but the caller supplies the local scale and
	/// position. Rotation is not reset, and only Movement and Attack get stick animations.
	/// </summary>
	public void SetButtonImage(string name, GameObject parent, InputButtonType button, bool reduced, bool canUseComposedButton, Vector3 scale, Vector3 localPosition) {
        if (button != InputButtonType.none) {

            if (instancesTag.Count > 0 && instancesTag.Contains(name)) {
                int index = instancesTag.IndexOf(name);

                Destroy(instancesStorage[index]);
                instancesStorage.RemoveAt(index);
                instancesTag.RemoveAt(index);
            }

            GameObject buttonPrefab = GetButtonPrefab(button, reduced, canUseComposedButton);
            if (buttonPrefab != null) {
				GameObject go = Instantiate(buttonPrefab);
				if (go != null) {
					go.transform.position = parent.transform.position;
					go.transform.parent = parent.transform;

					// Local position is applied after parenting, so it is relative to parent. For
					// example, a localPosition of (0, 20, 0) places the prompt 20 units above the
					// parent's origin.
					go.GetComponent<RectTransform>().localScale = scale;
					go.GetComponent<RectTransform>().localPosition = localPosition;

					if (myInput != 0) {
						switch (button) {
							case InputButtonType.Movement:
								go.GetComponent<Animator>().SetTrigger("LeftStickUP");
								break;
							case InputButtonType.Attack:
								go.GetComponent<Animator>().SetTrigger("RightStickUP");
								break;
						}
					}

					instancesStorage.Add(go);
					instancesTag.Add(name);
				}
			}
        }
    }

	/// <summary>
	/// Shows a button prompt for popups and registers it under name, replacing any earlier prompt
	/// with that name. The prompt comes from GetPopupButtonPrefab instead of GetButtonPrefab, and
	/// its scale depends on myInput and the button.
	/// </summary>
	public void SetPopupButtonImage(string name, GameObject parent, InputButtonType button, bool reduced = false, bool canUseComposedButton = true) {
        if (button != InputButtonType.none) {

            if (instancesTag.Count > 0 && instancesTag.Contains(name)) {
                int index = instancesTag.IndexOf(name);

                Destroy(instancesStorage[index]);
                instancesStorage.RemoveAt(index);
                instancesTag.RemoveAt(index);
            }

            // Every branch below calls GetPopupButtonPrefab with the same arguments, so the prefab
            // depends only on button, reduced and canUseComposedButton.
            GameObject buttonPrefab = null;

            if (myInput == 0) {
                if (button == InputButtonType.Attack || button == InputButtonType.Skill_A || button == InputButtonType.Skill_B || button == InputButtonType.Skill_C) {
                    buttonPrefab = GetPopupButtonPrefab(button, reduced, canUseComposedButton);
                }
                else {
                    buttonPrefab = GetPopupButtonPrefab(button, reduced, canUseComposedButton);
                }
            }
            else {
                buttonPrefab = GetPopupButtonPrefab(button, reduced, canUseComposedButton);
            }

            if (buttonPrefab != null) {
                GameObject go = Instantiate(buttonPrefab);
                if (go != null) {
                    go.transform.position = parent.transform.position;
                    go.transform.parent = parent.transform;

                    // Unlike SetButtonImage, the prompt is registered before it is scaled and
                    // filled. Removing it by name later also destroys any children added below.
                    instancesStorage.Add(go);
                    instancesTag.Add(name);

                    // With myInput at 0, an Attack prompt is built from a KeyboardComposedObject.
                    // The two prefabs it references are copied into the FirstButton and
                    // SecondButton slots, at scales of 0.8 and 0.4, and the prompt's rotation is
                    // left as instantiated.
                    if (myInput == 0 && (button == InputButtonType.Attack)) {
                        go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

                        // The component's firstButton and secondbutton fields must reference
                        // prefabs, and the popup prefab must have FirstButton and SecondButton
                        // children. Otherwise Find or GetComponent yields null and the calls that
                        // follow throw.
                        GameObject firstButton = Instantiate(go.GetComponent<KeyboardComposedObject>().firstButton);
                        GameObject secondbutton = Instantiate(go.GetComponent<KeyboardComposedObject>().secondbutton);

                        firstButton.transform.position = go.transform.Find("FirstButton").position;
                        secondbutton.transform.position = go.transform.Find("SecondButton").position;

                        firstButton.transform.parent = go.transform.Find("FirstButton").transform;
                        secondbutton.transform.parent = go.transform.Find("SecondButton").transform;

                        firstButton.GetComponent<RectTransform>().localScale = new Vector3(.8f, .8f, .8f);
                        secondbutton.GetComponent<RectTransform>().localScale = new Vector3(.4f, .4f, .4f);
                    }
                    else {
                        // For keyboard prompts, BasicAction_A is shrunk to 0.4 and ChangeCharacter
                        // to 0.8, and every other button uses scale 1. With a nonzero myInput, the
                        // scale is always 1, plus a stick animation trigger for Movement or
                        // Attack.
                        if (myInput == 0) {
                            switch (button) {
                                case InputButtonType.BasicAction_A:
                                    go.GetComponent<RectTransform>().localScale = new Vector3(.4f, .4f, .4f);
                                    break;
                                case InputButtonType.ChangeCharacter:
                                    go.GetComponent<RectTransform>().localScale = new Vector3(.8f, .8f, .8f);
                                    break;
                                default:
                                    go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                                    break;
                            }
                        }
                        else {
                            go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

                            switch (button) {
                                case InputButtonType.Movement:
                                    go.GetComponent<Animator>().SetTrigger("LeftStickUP");
                                    break;
                                case InputButtonType.Attack:
                                    go.GetComponent<Animator>().SetTrigger("RightStickUP");
                                    break;
                            }
                        }

                        go.transform.localRotation = Quaternion.identity;
                    }
                }
            }
        }
    }

	/// <summary>
	/// Destroys and unregisters the prompt with exactly this name. An unknown name does nothing.
	/// </summary>
	public void RemoveButtonImage(string name) {
        if (instancesTag.Count > 0 && instancesTag.Contains(name)) {
            int index = instancesTag.IndexOf(name);

			Destroy(instancesStorage[index]);
			instancesStorage.RemoveAt(index);
			instancesTag.RemoveAt(index);
		}
	}

	/// <summary>
	/// Removes every prompt whose tag contains name as a substring. For example, "hud" matches
	/// "hudA" and "myhud", so a call with "" removes everything.
	/// </summary>
	public void RemoveAllButtonImagesContaining(string name) {
		if (instancesTag.Count > 0) {
			for (int i = 0, j = instancesTag.Count; i < j; i++) {
				if (instancesTag[i].Contains(name)) {
					// An object destroyed elsewhere compares equal to null in Unity, so only live
					// objects are destroyed. The stale entry is still removed from both lists.
					if (instancesStorage[i] != null) {
						Destroy(instancesStorage[i]);
					}

					instancesStorage.RemoveAt(i);
					instancesTag.RemoveAt(i);
					// RemoveAt shifts the later entries down by one, so the end bound shrinks and
					// i steps back. That way the entry that moved into slot i is checked too. For
					// tags ["a1","a2","b"] and "a", both a-entries go and "b" is then checked at
					// index 0.
					j--;
					i--;
				}
			}
		}
	}

	#endregion

	#region INPUT_HANDLING_GERENCE

	/// <summary>
	/// Writes both PlayerPrefs strings: KeyboardConfig from playerKeyboardConfig and
	/// SavedControllers from savedControllers. It reads the bindings through
	/// InputController.current, not through this instance.
	/// </summary>
	public void SavePlayerPrefs() {
		Debug.Log("SAVE KEYBOARD PLAYER PREFS");

		string data = string.Empty;

		// The loop runs from 0 up to the number of InputButtonType values, and it casts each
		// integer back to the enum. Values that have no case here, such as none, leave keyCodes
		// null and write nothing.
		for (int i = 0; i < Enum.GetValues(typeof(InputButtonType)).Length; i++) {
			KeyCode[] keyCodes = null;

			switch ((InputButtonType)i) {
				case InputButtonType.BasicAction_A:
					keyCodes = InputController.current.playerKeyboardConfig.basicAction_A;
					break;
				case InputButtonType.BasicAction_B:
					keyCodes = InputController.current.playerKeyboardConfig.basicAction_B;
					break;
				case InputButtonType.BasicAction_C:
					keyCodes = InputController.current.playerKeyboardConfig.basicAction_C;
					break;
				case InputButtonType.Skill_A:
					keyCodes = InputController.current.playerKeyboardConfig.skill_A;
					break;
				case InputButtonType.Skill_B:
					keyCodes = InputController.current.playerKeyboardConfig.skill_B;
					break;
				case InputButtonType.Skill_C:
					keyCodes = InputController.current.playerKeyboardConfig.skill_C;
					break;
				case InputButtonType.Ultimate:
					keyCodes = InputController.current.playerKeyboardConfig.ultimate;
					break;
				case InputButtonType.BattlePause:
					keyCodes = InputController.current.playerKeyboardConfig.battlePause;
					break;
				case InputButtonType.Dodge:
					keyCodes = InputController.current.playerKeyboardConfig.dodge;
					break;
				case InputButtonType.Guard:
					keyCodes = InputController.current.playerKeyboardConfig.guard;
					break;
				case InputButtonType.ChangeCharacter:
					keyCodes = InputController.current.playerKeyboardConfig.changeCharacter;
					break;
				case InputButtonType.FlipCharacter:
					keyCodes = InputController.current.playerKeyboardConfig.flipCharacter;
					break;
				case InputButtonType.WorldSkill:
					keyCodes = InputController.current.playerKeyboardConfig.worldSkill;
					break;
				case InputButtonType.WorldAction:
					keyCodes = InputController.current.playerKeyboardConfig.worldAction;
					break;
				case InputButtonType.WorlGameMenu:
					keyCodes = InputController.current.playerKeyboardConfig.gameMenu;
					break;
				case InputButtonType.GameMenuOption_0:
					keyCodes = InputController.current.playerKeyboardConfig.worldAction;
					break;
				case InputButtonType.GameMenuOption_1:
					keyCodes = InputController.current.playerKeyboardConfig.worldSkill;
					break;
				case InputButtonType.GameMenuOption_2:
					keyCodes = InputController.current.playerKeyboardConfig.gameMenu;
					break;
				case InputButtonType.GameMenuOption_3:
					keyCodes = InputController.current.playerKeyboardConfig.worldMap;
					break;
				case InputButtonType.BattleExit:
					keyCodes = InputController.current.playerKeyboardConfig.battleExit;
					break;
				case InputButtonType.BattleItems_0:
					keyCodes = InputController.current.playerKeyboardConfig.item_A;
					break;
				case InputButtonType.BattleItems_1:
					keyCodes = InputController.current.playerKeyboardConfig.item_B;
					break;
				case InputButtonType.BattleItems_2:
					keyCodes = InputController.current.playerKeyboardConfig.item_C;
					break;
				case InputButtonType.BattleItems_3:
					keyCodes = InputController.current.playerKeyboardConfig.item_D;
					break;
				case InputButtonType.Attack_Up:
					keyCodes = InputController.current.playerKeyboardConfig.characterAttack_Up;
					break;
				case InputButtonType.Attack_Down:
					keyCodes = InputController.current.playerKeyboardConfig.characterAttack_Down;
					break;
				case InputButtonType.Attack_Left:
					keyCodes = InputController.current.playerKeyboardConfig.characterAttack_Left;
					break;
				case InputButtonType.Attack_Right:
					keyCodes = InputController.current.playerKeyboardConfig.characterAttack_Right;
					break;
				case InputButtonType.Movement_Down:
					keyCodes = InputController.current.playerKeyboardConfig.characterMovement_Down;
					break;
				case InputButtonType.Movement_Left:
					keyCodes = InputController.current.playerKeyboardConfig.characterMovement_Left;
					break;
				case InputButtonType.Movement_Right:
					keyCodes = InputController.current.playerKeyboardConfig.characterMovement_Right;
					break;
				case InputButtonType.Movement_Up:
					keyCodes = InputController.current.playerKeyboardConfig.characterMovement_Up;
					break;
				case InputButtonType.WorldMap:
					keyCodes = InputController.current.playerKeyboardConfig.worldMap;
					break;
			}

			// Each binding is written as index, count, then key codes as integers, joined by
			// "|$$|" and closed by "|##|". For example, index 3 with codes 97 and 98 gives
			// "3|$$|2|$$|97|$$|98|##|", and an empty array gives "3|$$|0|##|".
			if (keyCodes != null) {
				data += i.ToString() + "|$$|" + keyCodes.Length;

				if (keyCodes.Length == 0)
					data += "|##|";
				else
					data += "|$$|";

				for (int j = 0; j < keyCodes.Length; j++) {
					data += ((int)keyCodes[j]);

					if (j == keyCodes.Length - 1)
						data += "|##|";
					else
						data += "|$$|";
				}
			}
		}

		// "%%%" marks the end of the keyboard data. LoadPlayerPrefs stops parsing when it reaches
		// it.
		data += "%%%";

		PlayerPrefs.SetString("KeyboardConfig", data);


		// Each controller's strings are joined by "|##|", controllers are separated by "@@@", and
		// the last one ends with "%%%". Two controllers [P, a] and [Q, b] give
		// "P|##|a@@@Q|##|b%%%", and an empty list gives an empty string. Null entries concatenate
		// as empty text.
		string savedControllersData = string.Empty;

		for (int i = 0; i < savedControllers.Count; i++) {
			for (int j = 0; j < savedControllers[i].Count; j++) {
				savedControllersData += savedControllers[i][j];

				if (j < savedControllers[i].Count - 1)
					savedControllersData += "|##|";
			}

			if (i < savedControllers.Count - 1)
				savedControllersData += "@@@";
			else
				savedControllersData += "%%%";
		}

		Debug.Log("SALVAR A PLAYER PREFS: " + savedControllersData);

		PlayerPrefs.SetString("SavedControllers", savedControllersData);
	}

	/// <summary>
	/// Reads both strings written by SavePlayerPrefs and applies them. Keyboard bindings are
	/// assigned to InputController.current.playerKeyboardConfig, and the controller lists are
	/// appended to savedControllers without removing entries already there.
	/// </summary>
	public void LoadPlayerPrefs() {
		string data = PlayerPrefs.GetString("KeyboardConfig");

		int index = 0;
		int j = 0;
		int comandIndex = 0;
		string auxString = string.Empty;
		bool end = false;

		int tempArraySize = 0;
		KeyCode[] tempArray = new KeyCode[0];

		// A character scanner collects text in auxString until a delimiter. comandIndex counts
		// fields within one binding: 0 is the button index, 1 is the array size, and 2 and up are
		// key codes.
		while (j < data.Length && !end) {
			if (data[j] == '|') {
				string temp = data.Substring(j, 4);

				if (temp == "|$$|") {
					// Tracing "3|$$|2|$$|97|$$|98|##|": the first delimiter sets index to 3, the
					// second allocates 2 slots, the third stores 97 in slot 0, and the closing
					// "|##|" stores 98 in slot 1 and assigns the array.
					if (comandIndex == 0) {
						index = int.Parse(auxString);
					}
					else if (comandIndex == 1) {
						tempArraySize = int.Parse(auxString);
						tempArray = new KeyCode[tempArraySize];
					}
					else {
						// Enum.Parse accepts the numeric text written by SavePlayerPrefs, so "97"
						// yields the KeyCode whose value is 97.
						tempArray[comandIndex-2] = (KeyCode)Enum.Parse(typeof(KeyCode), auxString);
					}

					j += 4;
					auxString = string.Empty;
					comandIndex++;
				}
				else if (temp == "|##|") {
					// A closing delimiter reached while comandIndex is 1 belongs to a zero-length
					// entry such as "3|$$|0|##|". It assigns nothing, so that binding keeps its
					// current value.
					if (comandIndex > 1) {
						tempArray[comandIndex-2] = (KeyCode)Enum.Parse(typeof(KeyCode), auxString);

						switch ((InputButtonType)index) {
							case InputButtonType.BasicAction_A:
								InputController.current.playerKeyboardConfig.basicAction_A = tempArray;
								break;
							case InputButtonType.BasicAction_B:
								InputController.current.playerKeyboardConfig.basicAction_B = tempArray;
								break;
							case InputButtonType.BasicAction_C:
								InputController.current.playerKeyboardConfig.basicAction_C = tempArray;
								break;
							case InputButtonType.Skill_A:
								InputController.current.playerKeyboardConfig.skill_A = tempArray;
								break;
							case InputButtonType.Skill_B:
								InputController.current.playerKeyboardConfig.skill_B = tempArray;
								break;
							case InputButtonType.Skill_C:
								InputController.current.playerKeyboardConfig.skill_C = tempArray;
								break;
							case InputButtonType.Ultimate:
								InputController.current.playerKeyboardConfig.ultimate = tempArray;
								break;
							case InputButtonType.BattlePause:
								InputController.current.playerKeyboardConfig.battlePause = tempArray;
								break;
							case InputButtonType.Dodge:
								InputController.current.playerKeyboardConfig.dodge = tempArray;
								break;
							case InputButtonType.Guard:
								InputController.current.playerKeyboardConfig.guard = tempArray;
								break;
							case InputButtonType.ChangeCharacter:
								InputController.current.playerKeyboardConfig.changeCharacter = tempArray;
								break;
							case InputButtonType.FlipCharacter:
								InputController.current.playerKeyboardConfig.flipCharacter = tempArray;
								break;
							case InputButtonType.WorldSkill:
								InputController.current.playerKeyboardConfig.worldSkill = tempArray;
								break;
							case InputButtonType.WorldAction:
								InputController.current.playerKeyboardConfig.worldAction = tempArray;
								break;
							case InputButtonType.WorlGameMenu:
								InputController.current.playerKeyboardConfig.gameMenu = tempArray;
								break;
							case InputButtonType.GameMenuOption_0:
								InputController.current.playerKeyboardConfig.gameMenuButton_0 = tempArray;
								break;
							case InputButtonType.GameMenuOption_1:
								InputController.current.playerKeyboardConfig.gameMenuButton_1 = tempArray;
								break;
							case InputButtonType.GameMenuOption_2:
								InputController.current.playerKeyboardConfig.gameMenuButton_2 = tempArray;
								break;
							case InputButtonType.GameMenuOption_3:
								InputController.current.playerKeyboardConfig.gameMenuButton_3 = tempArray;
								break;
							case InputButtonType.BattleExit:
								InputController.current.playerKeyboardConfig.battleExit = tempArray;
								break;
							case InputButtonType.BattleItems_0:
								InputController.current.playerKeyboardConfig.item_A = tempArray;
								break;
							case InputButtonType.BattleItems_1:
								InputController.current.playerKeyboardConfig.item_B = tempArray;
								break;
							case InputButtonType.BattleItems_2:
								InputController.current.playerKeyboardConfig.item_C = tempArray;
								break;
							case InputButtonType.BattleItems_3:
								InputController.current.playerKeyboardConfig.item_D = tempArray;
								break;
							case InputButtonType.Attack_Up:
								InputController.current.playerKeyboardConfig.characterAttack_Up = tempArray;
								break;
							case InputButtonType.Attack_Down:
								InputController.current.playerKeyboardConfig.characterAttack_Down = tempArray;
								break;
							case InputButtonType.Attack_Left:
								InputController.current.playerKeyboardConfig.characterAttack_Left = tempArray;
								break;
							case InputButtonType.Attack_Right:
								InputController.current.playerKeyboardConfig.characterAttack_Right = tempArray;
								break;
							case InputButtonType.Movement_Down:
								InputController.current.playerKeyboardConfig.characterMovement_Down = tempArray;
								break;
							case InputButtonType.Movement_Left:
								InputController.current.playerKeyboardConfig.characterMovement_Left = tempArray;
								break;
							case InputButtonType.Movement_Right:
								InputController.current.playerKeyboardConfig.characterMovement_Right = tempArray;
								break;
							case InputButtonType.Movement_Up:
								InputController.current.playerKeyboardConfig.characterMovement_Up = tempArray;
								break;
							case InputButtonType.WorldMap:
								InputController.current.playerKeyboardConfig.worldMap = tempArray;
								break;
						}
					}

					// Resetting comandIndex to 0 makes the next text read the index of the next
					// binding.
					j += 4;
					auxString = string.Empty;
					comandIndex = 0;
				}
				else {
					// A '|' that does not start a four-character delimiter is kept as ordinary
					// text.
					auxString += data[j];
					j++;
				}
			}
			else if (data[j] == '%') {
				// Only a full "%%%" ends the keyboard parse. A single '%' is kept as text, and an
				// empty string never enters the loop.
				string temp = data.Substring(j, 3);

				if (temp == "%%%") {
					end = true;
				}
				else {
					auxString += data[j];
					j++;
				}
			}
			else {
				auxString += data[j];
				j++;
			}
		}

		// Rebuilds each controller's list of strings from the format written by SavePlayerPrefs. A
		// missing or empty value adds nothing.
		string savedControllersData = PlayerPrefs.GetString("SavedControllers");

		if (savedControllersData.Length > 0) {
			List<string> controllersTemp = new List<string>();

			j = 0;
			end = false;
			auxString = string.Empty;

			for (; j < savedControllersData.Length && !end; j++) {
				// The length check lets Substring read four characters safely. On a match, j skips
				// three more, and the loop's j++ covers the fourth.
				if (savedControllersData.Length - j > 3 && savedControllersData.Substring(j, 4) == "|##|") {
					controllersTemp.Add(auxString);
					auxString = string.Empty;
					j += 3;
				}
				else if (savedControllersData.Substring(j, 3) == "@@@") {
					// "@@@" closes the current controller: its last field is added, the list is
					// appended, and a fresh list starts. The j += 2 together with the loop's j++
					// skips all three characters.
					controllersTemp.Add(auxString);

					string pass = "CARGAR: ";
					for (int u = 0; u < controllersTemp.Count; u++) {
						pass += controllersTemp[u] + ",";
					}
					Debug.Log(pass);

					savedControllers.Add(controllersTemp);
					controllersTemp = new List<string>();
					auxString = string.Empty;
					j += 2;
				}
				else if (savedControllersData.Substring(j, 3) == "%%%") {
					controllersTemp.Add(auxString);

					string pass = "CARGAR Y FIN: ";
					for (int u = 0; u < controllersTemp.Count; u++) {
						pass += controllersTemp[u] + ",";
					}
					Debug.Log(pass);

					savedControllers.Add(controllersTemp);
					auxString = string.Empty;
					// "%%%" closes the final controller, and setting j to the length ends the
					// loop.
					j = savedControllersData.Length;
				}
				else {
					auxString += savedControllersData[j];
				}
			}
		}
    }

    #endregion

    #region BUTTON_CONFIGURATION_CONFIGURATION

    /// <summary>
    /// Gets the new gamepad.
    /// </summary>
    /// <returns><c>true</c>, if new gamepad was gotten, <c>false</c> otherwise.</returns>
    public bool GetNewGamepad() {
		// Picks the first connected joystick whose name is not one of the three listed names and
		// is not blank. It then starts calibration by clearing the 18 mapping slots and recording
		// a baseline of every axis and button. It returns false when no name qualifies.
		string[] joysticks = Input.GetJoystickNames();
		newGamepadName = string.Empty;

		if (joysticks != null && joysticks.Length > 0) {
			for (int i = 0; i < joysticks.Length; i++) {
				if (joysticks[i] != "Wireless Controller" && joysticks[i] != "Xbox Bluetooth Gamepad" && 
					joysticks[i] != "Controller (XBOX 360 For Windows)" && NotEmpty(joysticks[i])) {
                    newGamepadName = joysticks[i];
                    // The 18 slots are indexed by (int)CustomInputButton in
                    // SaveCustomGamepadButton, and they stay null until they are assigned.
                    newGamepadButtons = new string[18];

					SetCustomGamepadInitialStatus();

					return true;
				}
			}
		} else {
			// This logging runs when the joystick array is null or empty. It does not run when
			// joysticks exist but none of them qualify.
			string pass = "Joysticks array:";
			for (int i = 0; i < joysticks.Length; i++) {
				pass += "[" + i + "]:" + joysticks[i] + "\n";
			}
			Debug.Log(pass);
		}

		return false;
    } 

	/// <summary>
	/// Returns true only if the name has at least one character other than a space. For example, "
	/// " gives false and " a" gives true. Only the space character counts, so tabs count as
	/// content.
	/// </summary>
	private bool NotEmpty(string name) {
		if (name == string.Empty)
			return false;

		bool notEmpty = false;
		for (int i = 0; i < name.Length; i++) {
			if (name[i] != ' ')
				notEmpty = true;
		}

		return notEmpty;
	}

	/// <summary>
	/// Sets the custom gamepad initial status.
	/// </summary>
	private void SetCustomGamepadInitialStatus() {
		// Records a resting value for each axis and button, so that GetCustomGamepadInput can
		// detect changes against it. Each axis name must be defined in the Input Manager, or
		// Input.GetAxisRaw throws.
		int axisCountMax = 10;
		customGamepadInitialAxis = new List<Pair<string, float>>();
		customGamepadInitialButtons = new List<Pair<string, bool>>();

		customGamepadInitialAxis.Add(new Pair<string, float>("AxisX", Input.GetAxisRaw("AxisX")));
		customGamepadInitialAxis.Add(new Pair<string, float>("AxisY", Input.GetAxisRaw("AxisY")));

		// Besides AxisX and AxisY, axes 3 through 10 are each read under an Inv and a NoInv name,
		// for 2 + 8 × 2 = 18 axis entries.
		for (int i = 3; i < axisCountMax + 1; i++) {
			customGamepadInitialAxis.Add(new Pair<string, float>("Axis" + i + "Inv", Input.GetAxisRaw("Axis" + i + "Inv")));
			customGamepadInitialAxis.Add(new Pair<string, float>("Axis" + i + "NoInv", Input.GetAxisRaw("Axis" + i + "NoInv")));
		}

		// Twenty buttons, Button0 to Button19, are recorded in index order, so index i matches the
		// "Button" + i used in GetCustomGamepadInput.
		for (int i = 0; i < 20; i++) {
			customGamepadInitialButtons.Add(new Pair<string, bool>("Button" + i, Input.GetButton("Button" + i)));
		}
	}

	/// <summary>
	/// Gets the custom gamepad input.
	/// </summary>
	/// <returns>The custom gamepad input.</returns>
	/// <param name="buttonToCalibrate">Button to calibrate.</param>
	public string GetCustomGamepadInput(CustomInputButton buttonToCalibrate) {
		// Returns the name of the axis or button that has moved away from the baseline, or an
		// empty string if nothing changed. SetCustomGamepadInitialStatus must have run first, or
		// the baseline lists are null.
		string axisToCalibrate = string.Empty;

		for (int i = 0; i < customGamepadInitialAxis.Count; i++) {
			if (buttonToCalibrate == CustomInputButton.rightStick_X_Axis || buttonToCalibrate == CustomInputButton.rightStick_Y_Axis || 
				buttonToCalibrate == CustomInputButton.leftStick_X_Axis || buttonToCalibrate == CustomInputButton.leftStick_Y_Axis) {
                // Stick calibration counts only a positive push. With baseline 0, a reading of 0.9
                // matches (0.9 − 0 > 0.5), but −0.9 does not.
                if (customGamepadInitialAxis[i].Second < 0.5f && Input.GetAxisRaw(customGamepadInitialAxis[i].First) - customGamepadInitialAxis[i].Second > 0.5f) {
                    axisToCalibrate = customGamepadInitialAxis[i].First;
				}
            } else {
                // For other inputs, movement in either direction counts, provided the axis rested
                // near zero. Baseline 0 with a reading of −0.9 matches, while an axis resting at
                // −1 never matches.
                if (Mathf.Abs(customGamepadInitialAxis[i].Second) < 0.5f && Mathf.Abs(Input.GetAxisRaw(customGamepadInitialAxis[i].First) - customGamepadInitialAxis[i].Second) > 0.5f) {
                    axisToCalibrate = customGamepadInitialAxis[i].First;
				}
            }
		}

		// Button checks run after the axes and overwrite the result. A changed button therefore
		// wins over a moved axis, and among several matches the highest index wins.
		for (int i = 0; i < 20; i++) {
			if (Input.GetButton("Button" + i) != customGamepadInitialButtons[i].Second) {
				axisToCalibrate = customGamepadInitialButtons[i].First;
			}
		}

		return axisToCalibrate;
	}

    /// <summary>
    /// Saves the custom gamepad button.
    /// </summary>
    /// <returns><c>true</c>, if gamepad buttons was saved, <c>false</c> otherwise.</returns>
    /// <param name="buttonType">Button type.</param>
    /// <param name="buttonName">Button name.</param>
    public bool SaveCustomGamepadButton(CustomInputButton buttonType, string buttonName) {
		// Stores the detected input name at the slot for buttonType. It returns false, storing
		// nothing, when the enum value is not below the 18 slots.
		if (newGamepadButtons.Length > (int)buttonType) {
			newGamepadButtons[(int)buttonType] = buttonName;

			return true;
		}

		return false;
    }

	/// <summary>
	/// Saves the custom gamepad configuration.
	/// </summary>
	public void SaveCustomGamepadConfiguration() {
        // Builds a list for the calibrated gamepad, with the name at index 0 followed by the 18
        // mapped names, for 19 entries. It replaces an earlier entry with the same name and then
        // saves everything to PlayerPrefs.
        List<string> temp = new List<string> ();
        
        // Only the first entry whose name matches is removed, and the new entry is appended at the
        // end, so that controller's index in savedControllers changes.
        for (int i = 0; i < savedControllers.Count; i++) {
            if (savedControllers[i][0] == newGamepadName) {
                savedControllers.RemoveAt(i);
                break;
            }
        }

		temp.Add(newGamepadName);
		for (int i = 0; i < newGamepadButtons.Length; i++) {
			temp.Add(newGamepadButtons[i]);
		}

		savedControllers.Add(temp);

		// SavePlayerPrefs rewrites both PlayerPrefs strings, so the keyboard bindings are saved
		// again as well.
		SavePlayerPrefs();
	}

	/// <summary>
	/// Reads the stick of saved controller index from the axis names stored in that controller's
	/// list. Because index 0 holds the gamepad name, list entries 15 and 16 are newGamepadButtons
	/// slots 14 and 15.
	/// </summary>
	protected Vector2 GetCustomStickInput(int index) {
		float deadZone = .5f;

		float posX;
		float posY;


		// Each entry must be the name of an axis defined in the Input Manager. A slot left unset
		// is null, so it is saved and reloaded as an empty name.
		List<string> controllerInfo = savedControllers[index]; 
		Vector2 leftStickPos = new Vector2(Input.GetAxisRaw(controllerInfo[15]), Input.GetAxisRaw(controllerInfo[16]));

		// Each component is zeroed separately when its magnitude is below 0.5. For example, (0.3,
		// −0.8) becomes (0, −0.8), while values at or above the threshold pass through unchanged.
		if (Mathf.Abs(leftStickPos.x) < deadZone) {
			posX = 0;
		} else {
			posX = leftStickPos.x;
		}

		if (Mathf.Abs(leftStickPos.y) < deadZone) {
			posY = 0;
		} else {
			posY = leftStickPos.y;
		}

		leftStickPos = new Vector2(posX, posY);


		return leftStickPos;
	}

	#endregion

	#endregion
}
