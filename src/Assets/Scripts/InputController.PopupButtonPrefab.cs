/*
 * Picks the on-screen button graphic for a game action and fills it with the active controller's
 * icon or the player's keyboard binding. A check on the shared controller flags chooses between
 * two branches. The gamepad branch sets an Image sprite through GetGamePadButtonIcon. The keyboard
 * branch reads key arrays from playerKeyboardConfig, turns them into text with KeyToString and
 * writes that text into named child objects. Each result is one of a fixed set of GameObject
 * fields that is edited in place, not created, so each call overwrites the sprite and text the
 * previous call left on that same object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public partial class InputController : MonoBehaviour 
{
	#region Button Prefab getter 
	/// <summary>
	/// Returns the object to show for one action. reduced picks the smaller variant of the
	/// single-button objects. canUseComposed lets the gamepad skill and ultimate buttons use the
	/// two-icon object, and lets keyboard bindings with several keys show all of them joined by
	/// "+". The result is null only when the field chosen for it holds null.
	/// </summary>
	private GameObject GetPopupButtonPrefab(InputButtonType button, bool reduced, bool canUseComposed)
	{
		// Both branches assign one of the object fields before their switch runs, so this null
		// survives to the return only if that field is null.
		GameObject returnObject = null;
		// A gamepad counts as active when xbox_One_Controller or ps4_Controller is exactly 1, or
		// customController is anything but -1. The keyboard branch runs only when neither flag is
		// 1 and customController is -1; for example, flags of 2 and 0 with customController -1
		// still give keyboard graphics.
		if (xbox_One_Controller == 1 || ps4_Controller == 1 || customController != -1)
		{
			//Its a gamepad prefab
			if (reduced)
			{
				// The reduced and full-size console objects are separate fields and only one is
				// edited per call, so a full-size request leaves consoleButtonReduced with
				// whatever sprite it had before.
				returnObject = consoleButtonReduced;
			}
			else
			{
				returnObject = consoleButton;
			}

			// There is no default case, so an InputButtonType with no case here returns the chosen
			// console object with the sprite the last call left on it.
			switch (button)
			{
				case InputButtonType.Attack:
					// Attack shows the whole right stick. Attack_Up to Attack_Right further down
					// show its directional icons instead.
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.rightStick);
					break;

				// The three basic actions map to X, A and B in that order, so the icon letter does
				// not match the action's letter suffix. Changing one of these changes which button
				// players are told to press.
				case InputButtonType.BasicAction_A:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonX);
					break;

				case InputButtonType.BasicAction_B:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonA);
					break;

				case InputButtonType.BasicAction_C:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonB);
					break;

				// BattleItems shows a single d-pad icon on gamepads, while the keyboard branch
				// shows a four-key cluster for the same action.
				case InputButtonType.BattleItems:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.dPad);
					break;

				// Pause and exit use the start and back icons; both are single icons with no
				// composed form.
				case InputButtonType.BattlePause:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonStart);
					break;

				case InputButtonType.BattleExit:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonBack);
					break;

				// ChangeCharacter, Dodge, FlipCharacter and SkillMode use the trigger and shoulder
				// icons LT, LB, RB and RT.
				case InputButtonType.ChangeCharacter:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonLT);
					break;

				case InputButtonType.Dodge:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonLB);
					break;

				case InputButtonType.FlipCharacter:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonRB);
					break;

				// The menu options map 0 to A, 1 to B, 2 to Y and 3 to X. Trap, world and
				// basic-action cases reuse the same icons, so several actions can show an
				// identical graphic.
				case InputButtonType.GameMenuOption_0:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonA);
					break;

				case InputButtonType.GameMenuOption_1:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonB);
					break;

				case InputButtonType.GameMenuOption_2:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonY);
					break;

				case InputButtonType.GameMenuOption_3:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonX);
					break;

				// Guard shares the Y icon with GameMenuOption_2, WorlGameMenu and TrapButton_Y.
				case InputButtonType.Guard:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonY);
					break;

				// Movement shows the whole left stick, and the per-direction movement cases below
				// use its directional icons.
				case InputButtonType.Movement:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.leftStick);				
					break;

				// RT is also the first icon placed in every composed case below: Skill_A, Skill_B,
				// Skill_C and Ultimate.
				case InputButtonType.SkillMode:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonRT);
					break;

				// With canUseComposed the result becomes popupConsoleComposed, whose "FirstButton"
				// and "SecondButton" children get RT and X. Without it, the single console object
				// chosen above shows X alone.
				case InputButtonType.Skill_A:
					if (canUseComposed) {
						// This replaces the object chosen from reduced, so reduced has no effect
						// on composed results, and the unused single-button object keeps its
						// earlier sprite.
						returnObject = popupConsoleComposed;
						// Transform.Find looks only at direct children by name. If the composed
						// object lacks a child called "FirstButton" or "SecondButton", Find
						// returns null and the GetComponent call throws.
						returnObject.transform.Find ("FirstButton").GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonRT);
						returnObject.transform.Find ("SecondButton").GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonX);
					} else {
						// Without composition only the face button appears: X for Skill_A, the
						// same icon BasicAction_A and GameMenuOption_3 show.
						returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonX);
					}
					break;

				// Skill_B follows the Skill_A shape with A as the second icon, or A alone.
				case InputButtonType.Skill_B:
					if (canUseComposed) {
						returnObject = popupConsoleComposed;
						returnObject.transform.Find ("FirstButton").GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonRT);
						returnObject.transform.Find ("SecondButton").GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonA);
					} else {
						returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonA);
					}
					break;

				// Skill_C pairs RT with B, or shows B alone.
				case InputButtonType.Skill_C:
					if (canUseComposed) {
						returnObject = popupConsoleComposed;
						returnObject.transform.Find ("FirstButton").GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonRT);
						returnObject.transform.Find ("SecondButton").GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonB);
					} else {
						returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonB);
					}
					break;

				// Trap buttons map one-to-one onto the gamepad button of the same name: A, B, LB,
				// LT, RB, RT, X and Y.
				case InputButtonType.TrapButton_A:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonA);
					break;

				case InputButtonType.TrapButton_B:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonB);
					break;

				case InputButtonType.TrapButton_LB:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonLB);
					break;

				case InputButtonType.TrapButton_LT:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonLT);
					break;

				case InputButtonType.TrapButton_RB:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonRB);
					break;

				case InputButtonType.TrapButton_RT:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonRT);
					break;

				case InputButtonType.TrapButton_X:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonX);
					break;

				case InputButtonType.TrapButton_Y:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonY);
					break;

				// Ultimate follows the composed skill shape with Y as the second icon, or Y alone
				// when composition is off.
				case InputButtonType.Ultimate:
					if (canUseComposed) {
						returnObject = popupConsoleComposed;
						returnObject.transform.Find ("FirstButton").GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonRT);
						returnObject.transform.Find ("SecondButton").GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonY);
					} else {
						returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonY);
					}
					break;

				// World actions reuse the face buttons: action on A, skill on B, game menu on Y
				// and map on X.
				case InputButtonType.WorldAction:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonA);
					break;

				case InputButtonType.WorldSkill:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonB);
					break;

				case InputButtonType.WorlGameMenu:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonY);
					break;

				case InputButtonType.WorldMap:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonX);
					break;

				// Each movement direction is requested separately and gets its own left-stick
				// direction icon.
				case InputButtonType.Movement_Up:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.LeftStick_UP);
					break;

				case InputButtonType.Movement_Down:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.LeftStick_DOWN);
					break;

				case InputButtonType.Movement_Left:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.LeftStick_LEFT);
					break;

				case InputButtonType.Movement_Right:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.LeftStick_RIGHT);
					break;

				// The attack directions mirror the movement directions on the right stick.
				case InputButtonType.Attack_Up:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.RightStick_UP);
					break;

				case InputButtonType.Attack_Down:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.RightStick_DOWN);
					break;

				case InputButtonType.Attack_Left:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.RightStick_LEFT);
					break;

				case InputButtonType.Attack_Right:
					returnObject.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.RightStick_RIGHT);
					break;
			}
		}
		else
		{
			//Its a keyboard
			if (reduced)
			{
				// Keyboard results start from keyboardKey or keyboardKeyReduced. Most cases below
				// may still swap to a wider key or to a multi-key object, depending on the text
				// they build.
				returnObject = keyboardKeyReduced;
			}
			else
			{
				returnObject = keyboardKey;
			}

			// keyText gathers the label for the current case. The loop cases clear it after each
			// child so one child's text does not carry into the next.
			string keyText = string.Empty;

			switch (button)
			{
				// On keyboard, Attack is a composite: one key for the first part and a four-key
				// cluster for the directions, both attached to popupKeyComposed.
				case InputButtonType.Attack:
					{
						// This ignores reduced; the composite is always the full popupKeyComposed
						// object.
						returnObject = popupKeyComposed;

						// popup_FirstKey is the same object as keyboardKey. Setting its sprite to
						// largeKey here changes what later keyboardKey results start with, until a
						// single-key case overwrites that sprite.
						GameObject popup_FirstKey = keyboardKey;
						popup_FirstKey.GetComponent<Image> ().sprite = largeKey;
						// The first key shows element 0 of characterAttack_Down, while the cluster
						// shows the last element of each direction; for a one-key binding they are
						// the same key. An empty characterAttack_Down throws
						// IndexOutOfRangeException here.
						popup_FirstKey.transform.Find ("Name").GetComponent<Text> ().text = KeyToString (playerKeyboardConfig.characterAttack_Down[0]);

						// keyboard4Keys is the shared four-key cluster that BattleItems and
						// Movement also rewrite. After either of those runs, the cluster
						// referenced by this composite shows their labels instead.
						GameObject popup_SecondButton = keyboard4Keys;
						for (int i = 0; i < 4; i++)
						{							
							// The loop index doubles as the child name, so reordering the cases
							// moves labels between positions. Each case reads Length - 1, the last
							// key of that direction. A binding of [k0, k1] shows only k1, and an
							// empty array gives index -1 and throws.
							switch (i)
							{
							/*down*/		case 0: keyText += KeyToString (playerKeyboardConfig.characterAttack_Down[playerKeyboardConfig.characterAttack_Down.Length - 1]); break;
							/*right*/		case 1: keyText += KeyToString (playerKeyboardConfig.characterAttack_Right[playerKeyboardConfig.characterAttack_Right.Length - 1]); break;
							/*up*/		case 2: keyText += KeyToString (playerKeyboardConfig.characterAttack_Up[playerKeyboardConfig.characterAttack_Up.Length - 1]); break;
							/*left*/		case 3: keyText += KeyToString (playerKeyboardConfig.characterAttack_Left[playerKeyboardConfig.characterAttack_Left.Length - 1]); break;
							}
							// Each child is found by i.ToString() and then its own "Text" child.
							// keyText holds exactly one key name at this point because it is
							// cleared on the next line.
							popup_SecondButton.transform.Find (i.ToString ()).Find ("Text").GetComponent<Text> ().text = keyText;
							// Without this reset, += would keep appending, and child "3" would
							// show all four direction keys run together.
							keyText = string.Empty;
						}

						// The composite's KeyboardComposedObject gets references to the two
						// sub-objects, not their text. The component is looked up once for each
						// assignment on the same object.
						returnObject.GetComponent<KeyboardComposedObject> ().firstButton = popup_FirstKey;
						returnObject.GetComponent<KeyboardComposedObject> ().secondbutton = popup_SecondButton;
					}
					break;

				// Every single-action keyboard case follows this shape with a different config
				// array: choose the key sprite, build the label, widen the object if the label is
				// long, then write the label to the "Name" child.
				case 	InputButtonType.BasicAction_A:
					{
						// largeKey is used only when the binding has more than one key and all of
						// them will be shown. For example, a two-key binding with canUseComposed
						// false still gets normalKey because only one key is displayed.
						if (playerKeyboardConfig.basicAction_A.Length > 1 && canUseComposed)
						{
							// The sprite goes on the object chosen before this case. If the width
							// check below swaps to largeKBKey or largeKBKeyReduced, that object
							// keeps its own sprite, and this sprite stays on keyboardKey or
							// keyboardKeyReduced.
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						// In composed mode the label covers the whole binding. Otherwise it shows
						// one chosen key.
						if (canUseComposed)
						{
							// Joins every key, so a three-key binding whose names render as "A",
							// "B" and "C" becomes "A+B+C".
							for (int i = 0; i < playerKeyboardConfig.basicAction_A.Length; i++)
							{
								// The separator is added before every key after the first, so the
								// label has no leading or trailing "+", and a one-key binding
								// gives just that key's name.
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.basicAction_A [i]);
							}
						}
						else
						{
							// Without composition a multi-key binding shows element 1, the second
							// key, not the first. For [k0, k1, k2] only k1 appears.
							if (playerKeyboardConfig.basicAction_A.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.basicAction_A [1]);
							}
							else
							{
								// An empty binding reaches this branch, and index 0 throws
								// IndexOutOfRangeException. A null array has already thrown at the
								// Length check above.
								keyText += KeyToString (playerKeyboardConfig.basicAction_A [0]);
							}
						}

						// The width test counts characters. A single key rendered with one or two
						// characters keeps the normal object. Two one-character names joined as
						// "A+B" make three characters and move to the wide object, as does a
						// single key rendered with three or more characters.
						if (keyText.Length > 2)
						{
							if (reduced)
							{
								// reduced carries through to the wide variant, so in these
								// single-action cases a reduced request never returns the
								// full-size largeKBKey.
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						// Writing the text last puts it on whichever object survived the width
						// test. keyboardKey, keyboardKeyReduced, largeKBKey and largeKBKeyReduced
						// each need a "Name" child; otherwise Find returns null and this line
						// throws.
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// BasicAction_B repeats the pattern on basicAction_B. A single bound key with
				// canUseComposed true gets normalKey and that key's name alone, the same as with
				// composition off.
				case 	InputButtonType.BasicAction_B:
					{
						if (playerKeyboardConfig.basicAction_B.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.basicAction_B.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.basicAction_B [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.basicAction_B.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.basicAction_B [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.basicAction_B [0]);
							}
						}

						// For a two-key basicAction_B shown without composition, only the second
						// key's name is measured, so the first key never affects the width.
						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// BasicAction_C runs the same steps on basicAction_C.
				case 	InputButtonType.BasicAction_C:
					{
						if (playerKeyboardConfig.basicAction_C.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.basicAction_C.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.basicAction_C [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.basicAction_C.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.basicAction_C [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.basicAction_C [0]);
							}
						}

						// A label of exactly two characters stays on the normal object; the wide
						// object starts at three.
						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// BattleItems puts the four item bindings into the four-key cluster, item_A to
				// item_D, in children "0" to "3".
				case 	InputButtonType.BattleItems:
					{
						// Both locals point at keyboard4Keys, so the result is the cluster itself,
						// not a composite. reduced has no effect, and the object chosen at the top
						// of the branch is discarded.
						GameObject popup_FirstKey = keyboard4Keys;

						GameObject popup_SecondButton = keyboard4Keys;
						for (int i = 0; i < 4; i++)
						{							
							switch (i)
							{
								// Only the last key of each item binding appears. If item_C holds
								// two keys, child "2" shows the second one, and an empty item
								// array throws on index -1.
								case 0: keyText += KeyToString (playerKeyboardConfig.item_A[playerKeyboardConfig.item_A.Length - 1]); break;
								case 1: keyText += KeyToString (playerKeyboardConfig.item_B[playerKeyboardConfig.item_B.Length - 1]); break;
								case 2: keyText += KeyToString (playerKeyboardConfig.item_C[playerKeyboardConfig.item_C.Length - 1]); break;
								case 3: keyText += KeyToString (playerKeyboardConfig.item_D[playerKeyboardConfig.item_D.Length - 1]); break;
							}
							popup_SecondButton.transform.Find (i.ToString ()).Find ("Text").GetComponent<Text> ().text = keyText;
							keyText = string.Empty;
						}

						// All four children were rewritten above, so labels from an earlier Attack
						// or Movement call on this shared cluster are fully replaced.
						returnObject = popup_FirstKey;
					}
					break;

				// BattlePause follows the single-action pattern on battlePause.
				case 	InputButtonType.BattlePause:
					{
						if (playerKeyboardConfig.battlePause.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.battlePause.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.battlePause [i]);
							}
						}
						else
						{
							// Without composition, pause shows battlePause[1] whenever two or more
							// keys are bound.
							if (playerKeyboardConfig.battlePause.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.battlePause [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.battlePause [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// BattleExit uses the same steps on battleExit. A two-key binding shown in full
				// gets largeKey, and its joined label of at least three characters also moves it
				// to the wide object.
				case 	InputButtonType.BattleExit:
					{
						if (playerKeyboardConfig.battleExit.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.battleExit.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.battleExit [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.battleExit.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.battleExit [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.battleExit [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// ChangeCharacter reads changeCharacter. Composition on keyboard only joins keys;
				// it never returns a composite object here.
				case 	InputButtonType.ChangeCharacter:
					{
						if (playerKeyboardConfig.changeCharacter.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.changeCharacter.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.changeCharacter [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.changeCharacter.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.changeCharacter [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.changeCharacter [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// Dodge reads dodge. With three bound keys and composition on, the label has two
				// "+" separators.
				case 	InputButtonType.Dodge:
					{
						if (playerKeyboardConfig.dodge.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.dodge.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.dodge [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.dodge.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.dodge [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.dodge [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// FlipCharacter reads flipCharacter with the same sprite, label and width rules.
				case 	InputButtonType.FlipCharacter:
					{
						if (playerKeyboardConfig.flipCharacter.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.flipCharacter.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.flipCharacter [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.flipCharacter.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.flipCharacter [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.flipCharacter [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// The menu options read gameMenuButton_0 to gameMenuButton_3, matched by index to
				// GameMenuOption_0 to GameMenuOption_3.
				case 	InputButtonType.GameMenuOption_0:
					{
						if (playerKeyboardConfig.gameMenuButton_0.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.gameMenuButton_0.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.gameMenuButton_0 [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.gameMenuButton_0.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.gameMenuButton_0 [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.gameMenuButton_0 [0]);
							}
						}


						// Even with composition off, a single key whose name has three or more
						// characters still moves to the wide object here.
						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// GameMenuOption_1 reads gameMenuButton_1.
				case 	InputButtonType.GameMenuOption_1:
					{
						if (playerKeyboardConfig.gameMenuButton_1.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.gameMenuButton_1.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.gameMenuButton_1 [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.gameMenuButton_1.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.gameMenuButton_1 [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.gameMenuButton_1 [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// GameMenuOption_2 reads gameMenuButton_2.
				case 	InputButtonType.GameMenuOption_2:
					{
						if (playerKeyboardConfig.gameMenuButton_2.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.gameMenuButton_2.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.gameMenuButton_2 [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.gameMenuButton_2.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.gameMenuButton_2 [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.gameMenuButton_2 [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// GameMenuOption_3 reads gameMenuButton_3.
				case 	InputButtonType.GameMenuOption_3:
					{
						if (playerKeyboardConfig.gameMenuButton_3.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.gameMenuButton_3.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.gameMenuButton_3 [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.gameMenuButton_3.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.gameMenuButton_3 [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.gameMenuButton_3 [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// Guard reads guard. Because label and sprite are set separately, a wide guard
				// label appears on largeKBKey with that object's existing sprite.
				case 	InputButtonType.Guard:
					{
						if (playerKeyboardConfig.guard.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.guard.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.guard [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.guard.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.guard [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.guard [0]);
							}
						}


						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// Movement puts the last key of each movement direction into the shared four-key
				// cluster, in the same child order the Attack composite uses. Both actions
				// therefore show directions in identical positions.
				case 	InputButtonType.Movement:
					{
						GameObject popup_FirstKey = keyboard4Keys;

						GameObject popup_SecondButton = keyboard4Keys;

						for (int i = 0; i < 4; i++)
						{							
							switch (i)
							{
							/*down*/		case 0: keyText += KeyToString (playerKeyboardConfig.characterMovement_Down[playerKeyboardConfig.characterMovement_Down.Length - 1]); break;
							/*right*/		case 1: keyText += KeyToString (playerKeyboardConfig.characterMovement_Right[playerKeyboardConfig.characterMovement_Right.Length - 1]); break;
							/*up*/		case 2: keyText += KeyToString (playerKeyboardConfig.characterMovement_Up[playerKeyboardConfig.characterMovement_Up.Length - 1]); break;
							/*left*/		case 3: keyText += KeyToString (playerKeyboardConfig.characterMovement_Left[playerKeyboardConfig.characterMovement_Left.Length - 1]); break;
							}
							popup_SecondButton.transform.Find (i.ToString ()).Find ("Text").GetComponent<Text> ().text = keyText;
							keyText = string.Empty;
						}

						// The cluster itself is returned, so reduced is ignored, as it is for
						// BattleItems.
						returnObject = popup_FirstKey;
					}
					break;


				// SkillMode reads skillMode with the single-action rules.
				case 	InputButtonType.SkillMode:
					{
						if (playerKeyboardConfig.skillMode.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.skillMode.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.skillMode [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.skillMode.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.skillMode [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.skillMode [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// Unlike the gamepad branch, keyboard skills never use a composite object;
				// canUseComposed only decides whether every key of skill_A is listed.
				case 	InputButtonType.Skill_A:
					{
						if (playerKeyboardConfig.skill_A.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.skill_A.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.skill_A [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.skill_A.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.skill_A [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.skill_A [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}

					break;


				// Skill_B reads skill_B.
				case 	InputButtonType.Skill_B:
					{
						if (playerKeyboardConfig.skill_B.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.skill_B.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.skill_B [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.skill_B.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.skill_B [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.skill_B [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// Skill_C reads skill_C.
				case 	InputButtonType.Skill_C:
					{
						if (playerKeyboardConfig.skill_C.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.skill_C.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.skill_C [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.skill_C.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.skill_C [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.skill_C [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}

					break;


				// The eight trap cases read trap_A to trap_Y, one array per TrapButton value, and
				// all follow the single-action rules.
				case 	InputButtonType.TrapButton_A:
					{
						if (playerKeyboardConfig.trap_A.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.trap_A.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.trap_A [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.trap_A.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.trap_A [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.trap_A [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// TrapButton_B reads trap_B.
				case 	InputButtonType.TrapButton_B:
					{
						if (playerKeyboardConfig.trap_B.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.trap_B.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.trap_B [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.trap_B.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.trap_B [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.trap_B [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// TrapButton_LB reads trap_LB.
				case 	InputButtonType.TrapButton_LB:
					{
						if (playerKeyboardConfig.trap_LB.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.trap_LB.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.trap_LB [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.trap_LB.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.trap_LB [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.trap_LB [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// TrapButton_LT reads trap_LT.
				case 	InputButtonType.TrapButton_LT:
					{
						if (playerKeyboardConfig.trap_LT.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.trap_LT.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.trap_LT [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.trap_LT.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.trap_LT [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.trap_LT [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// TrapButton_RB reads trap_RB.
				case 	InputButtonType.TrapButton_RB:
					{
						if (playerKeyboardConfig.trap_RB.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.trap_RB.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.trap_RB [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.trap_RB.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.trap_RB [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.trap_RB [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// TrapButton_RT reads trap_RT.
				case 	InputButtonType.TrapButton_RT:
					{
						if (playerKeyboardConfig.trap_RT.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.trap_RT.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.trap_RT [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.trap_RT.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.trap_RT [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.trap_RT [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// TrapButton_X reads trap_X.
				case 	InputButtonType.TrapButton_X:
					{
						if (playerKeyboardConfig.trap_X.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.trap_X.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.trap_X [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.trap_X.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.trap_X [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.trap_X [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// TrapButton_Y reads trap_Y.
				case 	InputButtonType.TrapButton_Y:
					{
						if (playerKeyboardConfig.trap_Y.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.trap_Y.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.trap_Y [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.trap_Y.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.trap_Y [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.trap_Y [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// Ultimate reads ultimate. On keyboard it has no two-part form, unlike the gamepad
				// RT-plus-Y icon.
				case 	InputButtonType.Ultimate:
					{
						if (playerKeyboardConfig.ultimate.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.ultimate.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.ultimate [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.ultimate.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.ultimate [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.ultimate [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// WorldAction reads worldAction.
				case 	InputButtonType.WorldAction:
					{
						if (playerKeyboardConfig.worldAction.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.worldAction.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.worldAction [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.worldAction.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.worldAction [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.worldAction [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// WorldSkill reads worldSkill.
				case 	InputButtonType.WorldSkill:
					{
						if (playerKeyboardConfig.worldSkill.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.worldSkill.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.worldSkill [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.worldSkill.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.worldSkill [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.worldSkill [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// WorlGameMenu reads gameMenu, not one of the gameMenuButton arrays.
				case 	InputButtonType.WorlGameMenu:
					{
						if (playerKeyboardConfig.gameMenu.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.gameMenu.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.gameMenu [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.gameMenu.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.gameMenu [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.gameMenu [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// A single movement direction reads characterMovement_Up directly. Unlike the
				// Movement cluster, which shows the last key, it uses element 1 or 0, or all keys
				// when composed.
				case 	InputButtonType.Movement_Up:
					{
						if (playerKeyboardConfig.characterMovement_Up.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.characterMovement_Up.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.characterMovement_Up [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.characterMovement_Up.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.characterMovement_Up [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.characterMovement_Up [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// Movement_Down reads characterMovement_Down.
				case 	InputButtonType.Movement_Down:
					{
						if (playerKeyboardConfig.characterMovement_Down.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.characterMovement_Down.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.characterMovement_Down [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.characterMovement_Down.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.characterMovement_Down [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.characterMovement_Down [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// Movement_Left reads characterMovement_Left.
				case 	InputButtonType.Movement_Left:
					{
						if (playerKeyboardConfig.characterMovement_Left.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.characterMovement_Left.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.characterMovement_Left [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.characterMovement_Left.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.characterMovement_Left [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.characterMovement_Left [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// Movement_Right reads characterMovement_Right.
				case 	InputButtonType.Movement_Right:
					{
						if (playerKeyboardConfig.characterMovement_Right.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.characterMovement_Right.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.characterMovement_Right [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.characterMovement_Right.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.characterMovement_Right [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.characterMovement_Right [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// Attack_Up reads characterAttack_Up with the single-action rules.
				case 	InputButtonType.Attack_Up:
					{
						if (playerKeyboardConfig.characterAttack_Up.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.characterAttack_Up.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.characterAttack_Up [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.characterAttack_Up.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.characterAttack_Up [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.characterAttack_Up [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// Attack_Down reads the array the Attack composite also uses. Here, with
				// composition off and two keys bound, element 1 is shown, while the composite's
				// first key shows element 0.
				case 	InputButtonType.Attack_Down:
					{
						if (playerKeyboardConfig.characterAttack_Down.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.characterAttack_Down.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.characterAttack_Down [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.characterAttack_Down.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.characterAttack_Down [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.characterAttack_Down [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// Attack_Left reads characterAttack_Left.
				case 	InputButtonType.Attack_Left:
					{
						if (playerKeyboardConfig.characterAttack_Left.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.characterAttack_Left.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.characterAttack_Left [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.characterAttack_Left.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.characterAttack_Left [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.characterAttack_Left [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// Attack_Right reads characterAttack_Right.
				case 	InputButtonType.Attack_Right:
					{										
						if (playerKeyboardConfig.characterAttack_Right.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.characterAttack_Right.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.characterAttack_Right [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.characterAttack_Right.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.characterAttack_Right [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.characterAttack_Right [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;


				// WorldMap reads worldMap. Its position at the end of the switch has no effect on
				// which case runs.
				case 	InputButtonType.WorldMap:
					{
						if (playerKeyboardConfig.worldMap.Length > 1 && canUseComposed)
						{
							returnObject.GetComponent<Image> ().sprite = largeKey;
						}
						else
						{
							returnObject.GetComponent<Image> ().sprite = normalKey;
						}

						if (canUseComposed)
						{
							for (int i = 0; i < playerKeyboardConfig.worldMap.Length; i++)
							{
								if (i > 0)
								{
									keyText += "+";
								}
								keyText += KeyToString (playerKeyboardConfig.worldMap [i]);
							}
						}
						else
						{
							if (playerKeyboardConfig.worldMap.Length > 1)
							{
								keyText += KeyToString (playerKeyboardConfig.worldMap [1]);
							}
							else
							{
								keyText += KeyToString (playerKeyboardConfig.worldMap [0]);
							}
						}

						if (keyText.Length > 2)
						{
							if (reduced)
							{
								returnObject = largeKBKeyReduced;
							}
							else
							{
								returnObject = largeKBKey;
							}
						}
						returnObject.transform.Find ("Name").GetComponent<Text> ().text = keyText;
					}
					break;
			}
		}

		// The returned object is a shared field, not a new instance, so its sprite and text stay
		// as set here until the next call edits the same object.
		return returnObject;
	}
	#endregion
}
