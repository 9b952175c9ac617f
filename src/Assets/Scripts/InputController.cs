/*
 * Builds the on-screen hint that shows which control performs a game action, either as a gamepad
 * icon or as keyboard key text. GetButtonPrefab first uses the controller flags to pick the
 * gamepad path or the keyboard path, then switches on the requested InputButtonType. Gamepad cases
 * set sprites resolved by GetGamePadButtonIcon. Keyboard cases read the key arrays in
 * playerKeyboardConfig, turn each key into text with KeyToString, and write that text into named
 * child objects. The prefab fields are shared by every call, so each call rewrites the sprite or
 * text on the same objects that later calls and any holder of an earlier returned reference will
 * see.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;

//This class handles input for the keyboard and gamepads. This includes key combinations, key changes, keyboard values, and configurations.
public partial class InputController : MonoBehaviour
{
	#region INPUT BUTTON HELPER
	/// <summary>
	/// Returns one of the prefab fields after writing this button's graphic into it. Nothing is
	/// instantiated here, so the object returned is the field's own GameObject. reduced selects the
	/// smaller variant of a prefab where the code offers one. canUseComposed lets multi-part
	/// bindings be shown in full: on a gamepad it turns the skill and ultimate hints into a
	/// two-icon RT-plus-button hint, and on the keyboard it joins every key of a binding with "+".
	/// A caller that keeps the result and calls again for another button will see its contents
	/// replaced.
	/// </summary>
	private GameObject GetButtonPrefab(InputButtonType button, bool reduced, bool canUseComposed)
	{
		// Both branches below assign a base prefab before their switch. A button type with no
		// matching case therefore returns that base prefab unchanged, still showing whatever
		// sprite or text an earlier call left on it.
		GameObject prefab = null;

		// Any one of these three conditions selects gamepad icons: the Xbox One flag equal to 1,
		// the PS4 flag equal to 1, or customController different from -1. For example, 0, 0 and 2
		// still takes this branch. Only when none of them holds, such as 0, 0 and -1, does the
		// code fall through to keyboard text.
		if (xbox_One_Controller == 1 || ps4_Controller == 1 || customController != -1) 
		{
			//Get button graphics for controllers
			if (reduced == true)
				prefab = consoleButtonReduced;
			else
				prefab = consoleButton;

			// Each case names a logical icon and lets GetGamePadButtonIcon resolve the actual
			// sprite. The mapping here is fixed and reads no player configuration, so rebinding
			// the keyboard never changes what a gamepad hint shows.
			switch(button)
			{
			// Attack as a whole shows the right stick. The Attack_Up, Attack_Down, Attack_Left and
			// Attack_Right cases near the end show one stick direction each instead.
			case InputButtonType.Attack:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.rightStick);
				break;

			// The three basic actions map to X, A and B in that order. The face-button letters
			// therefore do not follow the A/B/C suffixes of the enum names, and this order is
			// repeated by the second icon of the composed skill hints.
			case InputButtonType.BasicAction_A:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonX);
				break;

			case InputButtonType.BasicAction_B:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonA);
				break;

			case InputButtonType.BasicAction_C:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonB);
				break;

			// The grouped BattleItems entry and the four single item slots all share one d-pad
			// icon. The pad path does not tell the slots apart, whereas the keyboard path shows
			// each slot's own keys.
			case InputButtonType.BattleItems:
			case InputButtonType.BattleItems_0:
			case InputButtonType.BattleItems_1:
			case InputButtonType.BattleItems_2:
			case InputButtonType.BattleItems_3:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.dPad);
				break;

			// Pause uses the Start icon and exit uses the Back icon, with no composed form for
			// either.
			case InputButtonType.BattlePause:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonStart);
				break;

			case InputButtonType.BattleExit:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonBack);
				break;

			// The shoulder and trigger icons are spread over three actions: ChangeCharacter uses
			// LT, Dodge uses LB and FlipCharacter uses RB. RT is left for SkillMode and for the
			// first part of the composed skill hints.
			case InputButtonType.ChangeCharacter:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonLT);
				break;

			case InputButtonType.Dodge:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonLB);
				break;

			case InputButtonType.FlipCharacter:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonRB);
				break;

			// The four game menu options use A, B, Y and X for indices 0 to 3 in that order.
			case InputButtonType.GameMenuOption_0:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonA);
				break;

			case InputButtonType.GameMenuOption_1:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonB);
				break;
				
			case InputButtonType.GameMenuOption_2:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonY);
				break;
				
			case InputButtonType.GameMenuOption_3:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonX);
				break;	

			// Guard shares the Y icon with GameMenuOption_2, WorlGameMenu and the single-icon form
			// of Ultimate.
			case InputButtonType.Guard:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonY);
				break;

			// Movement as a whole shows the left stick. The per-direction movement cases further
			// down pick one left-stick direction each.
			case InputButtonType.Movement:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.leftStick);
				break;

			// SkillMode shows RT alone. The composed skill and ultimate hints below use the same
			// RT icon as their first part.
			case InputButtonType.SkillMode:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonRT);
				break;

			// With canUseComposed the hint becomes two icons. The prefab is switched to the
			// composed variant, sized by reduced, and its children FirstButton and SecondButton
			// receive RT and X. Without canUseComposed, only X is drawn on the plain console
			// prefab chosen above. Transform.Find returns null when no child has that name, so
			// both composed prefabs must contain children with exactly these names or the
			// GetComponent call fails.
			case InputButtonType.Skill_A:
				if(canUseComposed == true)
				{
					if (reduced == true)
						prefab = consoleButtonComposedReduced;
					else
						prefab = consoleButtonComposed;

					// The first child always gets RT in every composed case. Only the second
					// child's icon differs between the skills and the ultimate.
					prefab.transform.Find ("FirstButton").GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonRT);
					prefab.transform.Find ("SecondButton").GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonX);
				}
				else
				{
					prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonX);
				}
				break;

			// Skill_B follows the same two-part scheme as Skill_A, with A as the second icon, or A
			// alone when composition is not allowed.
			case InputButtonType.Skill_B:
				if(canUseComposed == true)
				{
					if (reduced == true)
						prefab = consoleButtonComposedReduced;
					else
						prefab = consoleButtonComposed;
					
					prefab.transform.Find ("FirstButton").GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonRT);
					prefab.transform.Find ("SecondButton").GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonA);
				}
				else
				{
					prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonA);
				}
				break;

			// Skill_C pairs RT with B. Skills A, B and C therefore pair RT with X, A and B, the
			// same face buttons that BasicAction_A, B and C use on their own.
			case InputButtonType.Skill_C:
				if(canUseComposed == true)
				{
					if (reduced == true)
						prefab = consoleButtonComposedReduced;
					else
						prefab = consoleButtonComposed;
					
					prefab.transform.Find ("FirstButton").GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonRT);
					prefab.transform.Find ("SecondButton").GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonB);
				}
				else
				{
					prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonB);
				}
				break;	

			// Each trap button maps directly to the icon of the same name: A, B, LB, LT, RB, RT, X
			// and Y. None of them has a composed form, and reduced only affects which console
			// prefab was chosen above.
			case InputButtonType.TrapButton_A:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonA);
				break;
				
			case InputButtonType.TrapButton_B:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonB);
				break;

			case InputButtonType.TrapButton_LB:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonLB);
				break;
				
			case InputButtonType.TrapButton_LT:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonLT);
				break;
				
			case InputButtonType.TrapButton_RB:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonRB);
				break;
				
			case InputButtonType.TrapButton_RT:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonRT);
				break;
				
			case InputButtonType.TrapButton_X:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonX);
				break;
				
			case InputButtonType.TrapButton_Y:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonY);
				break;	

			// Ultimate follows the skill pattern with Y as the second icon. It gives RT plus Y
			// when composed and Y alone otherwise.
			case InputButtonType.Ultimate:
				if(canUseComposed == true)
				{
					if (reduced == true)
						prefab = consoleButtonComposedReduced;
					else
						prefab = consoleButtonComposed;
					
					prefab.transform.Find ("FirstButton").GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonRT);
					prefab.transform.Find ("SecondButton").GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonY);
				}
				else
				{
					prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonY);
				}
				break;	

			// The world actions map WorldAction to A, WorldSkill to B, WorlGameMenu to Y and
			// WorldMap to X. These overlap with the battle and menu icons because the same face
			// buttons serve different screens.
			case InputButtonType.WorldAction:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonA);
				break;

			case InputButtonType.WorldSkill:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonB);
				break;

			case InputButtonType.WorlGameMenu:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonY);
				break;
				
			case InputButtonType.WorldMap:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon (InputButtonIcon.buttonX);
				break;

			// Each movement direction picks the matching left-stick direction icon. The attack
			// directions that follow do the same with the right stick.
			case InputButtonType.Movement_Up:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon(InputButtonIcon.LeftStick_UP);
				break;

			case InputButtonType.Movement_Down:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon(InputButtonIcon.LeftStick_DOWN);
				break;

			case InputButtonType.Movement_Left:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon(InputButtonIcon.LeftStick_LEFT);
				break;

			case InputButtonType.Movement_Right:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon(InputButtonIcon.LeftStick_RIGHT);
				break;

			case InputButtonType.Attack_Up:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon(InputButtonIcon.RightStick_UP);
				break;

			case InputButtonType.Attack_Down:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon(InputButtonIcon.RightStick_DOWN);
				break;

			case InputButtonType.Attack_Left:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon(InputButtonIcon.RightStick_LEFT);
				break;

			case InputButtonType.Attack_Right:
				prefab.GetComponent<Image> ().sprite = GetGamePadButtonIcon(InputButtonIcon.RightStick_RIGHT);
				break;
			}
		}
		else
		{
			//Get button graphics for keyboard and mouse
			if (reduced == true)
				prefab = keyboardKeyReduced;
			else
				prefab = keyboardKey;

			// Collects the text for the label currently being built. The four-slot cases clear it
			// after every slot, so one slot's keys never carry into the next one.
			string key = string.Empty;
			// Only the Attack case uses this. It holds the length of the down-attack binding,
			// which decides both the prefab and which element of every direction array is
			// displayed.
			int keyLength = 0;

			switch(button)
			{
			// Attack fills four direction slots. When the down-attack binding has more than one
			// entry, the variant with an extra Key0 slot is used, and Key0 shows element 0 of
			// characterAttack_Down. Every direction slot then shows the element at index
			// keyLength-1 of its own array. Neither reduced nor canUseComposed is read in this
			// case.
			case InputButtonType.Attack:
				keyLength = playerKeyboardConfig.characterAttack_Down.Length;
				// Worked example: a down binding of length 2 selects keyboard4KeysPlusKey. Key0
				// gets Down[0], and the four slots get index 1 of Down, Right, Up and Left. With
				// length 1 the plain keyboard4Keys is used, the slots show index 0, and no Key0 is
				// written.
				if (keyLength > 1)
				{
					prefab = keyboard4KeysPlusKey;
					// Key0 exists only on the plus-key prefab, so this write must stay inside the
					// branch that selects it.
					prefab.transform.Find("Key0").Find("Text").GetComponent<Text>().text = KeyToString(playerKeyboardConfig.characterAttack_Down[0]);
				}
				else
					prefab = keyboard4Keys;

				// The slot children are named "0" to "3" and are filled in the order Down, Right,
				// Up, Left, so the prefab's layout must match that order. The down array's length
				// is used to index all four arrays, so each of them must hold at least keyLength
				// entries. An empty down array gives index -1, and the access throws.
				for (int i = 0; i < 4; i++)
				{
					switch(i)
					{
					case 0:	
						key += KeyToString(playerKeyboardConfig.characterAttack_Down[keyLength-1]);
						break;

					case 1:
						key += KeyToString(playerKeyboardConfig.characterAttack_Right[keyLength-1]);
						break;

					case 2:
						key += KeyToString(playerKeyboardConfig.characterAttack_Up[keyLength-1]);
						break;

					case 3:
						key += KeyToString(playerKeyboardConfig.characterAttack_Left[keyLength-1]);
						break;
					}

					// Each slot needs a child named "Text" with a Text component. Clearing key
					// afterwards keeps the next direction's text separate.
					prefab.transform.Find(i.ToString()).Find("Text").GetComponent<Text>().text = key;
					key = string.Empty;
				}
				break;

			// This case sets the pattern used by most of the remaining keyboard cases. The
			// background uses the wide largeKey sprite only when the binding has several keys and
			// they will all be shown; otherwise it uses normalKey. With canUseComposed every key
			// is joined with "+". Without it, a binding of two or more keys shows only element 1,
			// and a single key shows element 0. An empty binding makes that index throw, while the
			// composed loop just yields an empty label.
			case InputButtonType.BasicAction_A:
				if (playerKeyboardConfig.basicAction_A.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				// Worked example: if KeyToString returns "Shift" and "Q" for a two-entry binding,
				// the composed text is "Shift+Q" and the non-composed text is "Q". With three
				// entries the non-composed text is still element 1, not the last one.
				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.basicAction_A.Length; i++)
					{
						// The separator goes before every key except the first, so n keys give n-1
						// plus signs and no trailing "+".
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.basicAction_A[i]);
					}
				else if(playerKeyboardConfig.basicAction_A.Length > 1)
					key += KeyToString(playerKeyboardConfig.basicAction_A[1]);
				else
					key += KeyToString(playerKeyboardConfig.basicAction_A[0]);

				// Text longer than two characters moves to the wide largeKBKey prefab, or to its
				// reduced form. The sprite chosen above was written to the base keyboard prefab
				// before this swap, so the wide prefab receives only the text. For example, "Q"
				// stays on the normal key, while "Shift+Q", at 7 characters, switches to the wide
				// one.
				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}

				// Whichever key prefab is finally chosen must have a child named "Name" with a
				// Text component to receive the label.
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// BasicAction_B reads basicAction_B and follows the same sprite, text and width steps
			// as BasicAction_A.
			case InputButtonType.BasicAction_B:
				if (playerKeyboardConfig.basicAction_B.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;
				
				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.basicAction_B.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.basicAction_B[i]);
					}
				else if(playerKeyboardConfig.basicAction_B.Length > 1)
					key += KeyToString(playerKeyboardConfig.basicAction_B[1]);
				else
					key += KeyToString(playerKeyboardConfig.basicAction_B[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}

				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// BasicAction_C reads basicAction_C with the same single-label steps.
			case InputButtonType.BasicAction_C:
				if (playerKeyboardConfig.basicAction_C.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;
				
				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.basicAction_C.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.basicAction_C[i]);
					}
				else if(playerKeyboardConfig.basicAction_C.Length > 1)
					key += KeyToString(playerKeyboardConfig.basicAction_C[1]);
				else
					key += KeyToString(playerKeyboardConfig.basicAction_C[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}

				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// BattleItems fills all four slots of keyboard4Keys from item_A to item_D, writing
			// slots "0" to "3" in that order. Each slot always joins its whole binding with "+",
			// whatever canUseComposed says, and reduced has no effect here. An empty item array
			// leaves that slot's text empty instead of throwing.
			case InputButtonType.BattleItems:
				prefab = keyboard4Keys;

				for (int i = 0; i < 4; i++)
				{
					switch(i)
					{
					case 0:	
						// Worked example: item_A holding two keys whose strings are "Ctrl" and "1"
						// shows "Ctrl+1" in slot 0, and a single key shows just that key's text.
						for (int j = 0; j < playerKeyboardConfig.item_A.Length; j++)
						{
							if (j > 0)
								key += "+";

							key += KeyToString(playerKeyboardConfig.item_A[j]);
						}
						break;

					case 1:
						for (int j = 0; j < playerKeyboardConfig.item_B.Length; j++)
						{
							if (j > 0)
								key += "+";
							
							key += KeyToString(playerKeyboardConfig.item_B[j]);
						}
						break;

					case 2:
						for (int j = 0; j < playerKeyboardConfig.item_C.Length; j++)
						{
							if (j > 0)
								key += "+";
							
							key += KeyToString(playerKeyboardConfig.item_C[j]);
						}
						break;

					case 3:
						for (int j = 0; j < playerKeyboardConfig.item_D.Length; j++)
						{
							if (j > 0)
								key += "+";
							
							key += KeyToString(playerKeyboardConfig.item_D[j]);
						}
						break;
					}

					// Writes the slot text and then clears key, so item_B's text starts from
					// empty.
					prefab.transform.Find(i.ToString()).Find("Text").GetComponent<Text>().text = key;
					key = string.Empty;
				}
				break;

			// BattlePause reads battlePause with the single-label steps, including the widening
			// once the text passes two characters.
			case InputButtonType.BattlePause:
				if (playerKeyboardConfig.battlePause.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.battlePause.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.battlePause[i]);
					}
				else if(playerKeyboardConfig.battlePause.Length > 1)
					key += KeyToString(playerKeyboardConfig.battlePause[1]);
				else
					key += KeyToString(playerKeyboardConfig.battlePause[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// BattleExit reads battleExit with the same steps.
			case InputButtonType.BattleExit:
				if (playerKeyboardConfig.battleExit.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.battleExit.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.battleExit[i]);
					}
				else if(playerKeyboardConfig.battleExit.Length > 1)
					key += KeyToString(playerKeyboardConfig.battleExit[1]);
				else
					key += KeyToString(playerKeyboardConfig.battleExit[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// ChangeCharacter reads changeCharacter with the same steps.
			case InputButtonType.ChangeCharacter:
				if (playerKeyboardConfig.changeCharacter.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.changeCharacter.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.changeCharacter[i]);
					}
				else if(playerKeyboardConfig.changeCharacter.Length > 1)
					key += KeyToString(playerKeyboardConfig.changeCharacter[1]);
				else
					key += KeyToString(playerKeyboardConfig.changeCharacter[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// Dodge reads dodge with the same steps.
			case InputButtonType.Dodge:
				if (playerKeyboardConfig.dodge.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.dodge.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.dodge[i]);
					}
				else if(playerKeyboardConfig.dodge.Length > 1)
					key += KeyToString(playerKeyboardConfig.dodge[1]);
				else
					key += KeyToString(playerKeyboardConfig.dodge[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// FlipCharacter reads flipCharacter with the same steps.
			case InputButtonType.FlipCharacter:
				if (playerKeyboardConfig.flipCharacter.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.flipCharacter.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.flipCharacter[i]);
					}
				else if(playerKeyboardConfig.flipCharacter.Length > 1)
					key += KeyToString(playerKeyboardConfig.flipCharacter[1]);
				else
					key += KeyToString(playerKeyboardConfig.flipCharacter[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// The four game menu options read gameMenuButton_0 to gameMenuButton_3 in turn, each
			// with the single-label steps. A non-composed two-key binding therefore labels the
			// option with its second key.
			case InputButtonType.GameMenuOption_0:
				if (playerKeyboardConfig.gameMenuButton_0.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.gameMenuButton_0.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.gameMenuButton_0[i]);
					}
				else if(playerKeyboardConfig.gameMenuButton_0.Length > 1)
					key += KeyToString(playerKeyboardConfig.gameMenuButton_0[1]);
				else
					key += KeyToString(playerKeyboardConfig.gameMenuButton_0[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			case InputButtonType.GameMenuOption_1:
				if (playerKeyboardConfig.gameMenuButton_1.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.gameMenuButton_1.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.gameMenuButton_1[i]);
					}
				else if(playerKeyboardConfig.gameMenuButton_1.Length > 1)
					key += KeyToString(playerKeyboardConfig.gameMenuButton_1[1]);
				else
					key += KeyToString(playerKeyboardConfig.gameMenuButton_1[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			case InputButtonType.GameMenuOption_2:
				if (playerKeyboardConfig.gameMenuButton_2.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.gameMenuButton_2.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.gameMenuButton_2[i]);
					}
				else if(playerKeyboardConfig.gameMenuButton_2.Length > 1)
					key += KeyToString(playerKeyboardConfig.gameMenuButton_2[1]);
				else
					key += KeyToString(playerKeyboardConfig.gameMenuButton_2[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			case InputButtonType.GameMenuOption_3:
				if (playerKeyboardConfig.gameMenuButton_3.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.gameMenuButton_3.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.gameMenuButton_3[i]);
					}
				else if(playerKeyboardConfig.gameMenuButton_3.Length > 1)
					key += KeyToString(playerKeyboardConfig.gameMenuButton_3[1]);
				else
					key += KeyToString(playerKeyboardConfig.gameMenuButton_3[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;	

			// Guard reads guard with the same steps.
			case InputButtonType.Guard:
				if (playerKeyboardConfig.guard.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.guard.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.guard[i]);
					}				
				else if(playerKeyboardConfig.guard.Length > 1)
					key += KeyToString(playerKeyboardConfig.guard[1]);
				else
					key += KeyToString(playerKeyboardConfig.guard[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// Movement fills keyboard4Keys like BattleItems, taking characterMovement Down, Right,
			// Up and Left for slots "0" to "3". Unlike Attack, there is no Key0 variant, and each
			// slot shows its whole binding joined with "+". canUseComposed and reduced are not
			// read, and an empty direction array just leaves its slot blank.
			case InputButtonType.Movement:
				prefab = keyboard4Keys;

				for (int i = 0; i < 4; i++)
				{
					switch(i)
					{
					case 0:	
						for (int j = 0; j < playerKeyboardConfig.characterMovement_Down.Length; j++)
						{
							if (j > 0)
								key += "+";

							key += KeyToString(playerKeyboardConfig.characterMovement_Down[j]);
						}
						break;

					case 1:
						for (int j = 0; j < playerKeyboardConfig.characterMovement_Right.Length; j++)
						{
							if (j > 0)
								key += "+";

							key += KeyToString(playerKeyboardConfig.characterMovement_Right[j]);
						}
						break;

					case 2:
						for (int j = 0; j < playerKeyboardConfig.characterMovement_Up.Length; j++)
						{
							if (j > 0)
								key += "+";

							key += KeyToString(playerKeyboardConfig.characterMovement_Up[j]);
						}
						break;

					case 3:
						for (int j = 0; j < playerKeyboardConfig.characterMovement_Left.Length; j++)
						{
							if (j > 0)
								key += "+";

							key += KeyToString(playerKeyboardConfig.characterMovement_Left[j]);
						}
						break;
					}

					// Writes the direction's text and clears key before the next direction.
					prefab.transform.Find(i.ToString()).Find("Text").GetComponent<Text>().text = key;
					key = string.Empty;
				}
				break;

			// SkillMode reads skillMode with the single-label steps.
			case InputButtonType.SkillMode:
				if (playerKeyboardConfig.skillMode.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.skillMode.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.skillMode[i]);
					}
				else if(playerKeyboardConfig.skillMode.Length > 1)
					key += KeyToString(playerKeyboardConfig.skillMode[1]);
				else
					key += KeyToString(playerKeyboardConfig.skillMode[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// On the keyboard, Skill_A reads skill_A with the single-label steps. Here
			// canUseComposed only controls whether every key is joined, not a two-icon hint as on
			// the gamepad path.
			case InputButtonType.Skill_A:
				if (playerKeyboardConfig.skill_A.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.skill_A.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.skill_A[i]);
					}
				else if(playerKeyboardConfig.skill_A.Length > 1)
					key += KeyToString(playerKeyboardConfig.skill_A[1]);
				else
					key += KeyToString(playerKeyboardConfig.skill_A[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// Skill_B reads skill_B with the same steps.
			case InputButtonType.Skill_B:
				if (playerKeyboardConfig.skill_B.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.skill_B.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.skill_B[i]);
					}
				else if(playerKeyboardConfig.skill_B.Length > 1)
					key += KeyToString(playerKeyboardConfig.skill_B[1]);
				else
					key += KeyToString(playerKeyboardConfig.skill_B[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// Skill_C reads skill_C with the same steps.
			case InputButtonType.Skill_C:
				if (playerKeyboardConfig.skill_C.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.skill_C.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.skill_C[i]);
					}
				else if(playerKeyboardConfig.skill_C.Length > 1)
					key += KeyToString(playerKeyboardConfig.skill_C[1]);
				else
					key += KeyToString(playerKeyboardConfig.skill_C[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;	

			// The trap buttons read trap_A, trap_B, trap_LB, trap_LT, trap_RB, trap_RT, trap_X and
			// trap_Y in the order of the cases. Each follows the single-label steps.
			case InputButtonType.TrapButton_A:
				if (playerKeyboardConfig.trap_A.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.trap_A.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.trap_A[i]);
					}
				else if(playerKeyboardConfig.trap_A.Length > 1)
					key += KeyToString(playerKeyboardConfig.trap_A[1]);
				else
					key += KeyToString(playerKeyboardConfig.trap_A[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;
				
			case InputButtonType.TrapButton_B:
				if (playerKeyboardConfig.trap_B.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.trap_B.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.trap_B[i]);
					}
				else if(playerKeyboardConfig.trap_B.Length > 1)
					key += KeyToString(playerKeyboardConfig.trap_B[1]);
				else
					key += KeyToString(playerKeyboardConfig.trap_B[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;
				
			case InputButtonType.TrapButton_LB:
				if (playerKeyboardConfig.trap_LB.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.trap_LB.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.trap_LB[i]);
					}
				else if(playerKeyboardConfig.trap_LB.Length > 1)
					key += KeyToString(playerKeyboardConfig.trap_LB[1]);
				else
					key += KeyToString(playerKeyboardConfig.trap_LB[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;
				
			case InputButtonType.TrapButton_LT:
				if (playerKeyboardConfig.trap_LT.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.trap_LT.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.trap_LT[i]);
					}
				else if(playerKeyboardConfig.trap_LT.Length > 1)
					key += KeyToString(playerKeyboardConfig.trap_LT[1]);
				else
					key += KeyToString(playerKeyboardConfig.trap_LT[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;
				
			case InputButtonType.TrapButton_RB:
				if (playerKeyboardConfig.trap_RB.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.trap_RB.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.trap_RB[i]);
					}
				else if(playerKeyboardConfig.trap_RB.Length > 1)
					key += KeyToString(playerKeyboardConfig.trap_RB[1]);
				else
					key += KeyToString(playerKeyboardConfig.trap_RB[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;
				
			case InputButtonType.TrapButton_RT:
				if (playerKeyboardConfig.trap_RT.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.trap_RT.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.trap_RT[i]);
					}
				else if(playerKeyboardConfig.trap_RT.Length > 1)
					key += KeyToString(playerKeyboardConfig.trap_RT[1]);
				else
					key += KeyToString(playerKeyboardConfig.trap_RT[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;
				
			case InputButtonType.TrapButton_X:
				if (playerKeyboardConfig.trap_X.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.trap_X.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.trap_X[i]);
					}
				else if(playerKeyboardConfig.trap_X.Length > 1)
					key += KeyToString(playerKeyboardConfig.trap_X[1]);
				else
					key += KeyToString(playerKeyboardConfig.trap_X[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;
				
			case InputButtonType.TrapButton_Y:
				if (playerKeyboardConfig.trap_Y.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.trap_Y.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.trap_Y[i]);
					}
				else if(playerKeyboardConfig.trap_Y.Length > 1)
					key += KeyToString(playerKeyboardConfig.trap_Y[1]);
				else
					key += KeyToString(playerKeyboardConfig.trap_Y[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;	

			// Ultimate reads ultimate with the single-label steps.
			case InputButtonType.Ultimate:
				if (playerKeyboardConfig.ultimate.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.ultimate.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.ultimate[i]);
					}
				else if(playerKeyboardConfig.ultimate.Length > 1)
					key += KeyToString(playerKeyboardConfig.ultimate[1]);
				else
					key += KeyToString(playerKeyboardConfig.ultimate[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;	

			// WorldAction reads worldAction with the single-label steps.
			case InputButtonType.WorldAction:
				if (playerKeyboardConfig.worldAction.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.worldAction.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.worldAction[i]);
					}
				else if(playerKeyboardConfig.worldAction.Length > 1)
					key += KeyToString(playerKeyboardConfig.worldAction[1]);
				else
					key += KeyToString(playerKeyboardConfig.worldAction[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// WorldSkill reads worldSkill with the same steps.
			case InputButtonType.WorldSkill:
				if (playerKeyboardConfig.worldSkill.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.worldSkill.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.worldSkill[i]);
					}
				else if(playerKeyboardConfig.worldSkill.Length > 1)
					key += KeyToString(playerKeyboardConfig.worldSkill[1]);
				else
					key += KeyToString(playerKeyboardConfig.worldSkill[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// WorlGameMenu reads the gameMenu array, not one of the gameMenuButton arrays, with
			// the same steps.
			case InputButtonType.WorlGameMenu:
				if (playerKeyboardConfig.gameMenu.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.gameMenu.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.gameMenu[i]);
					}
				else if(playerKeyboardConfig.gameMenu.Length > 1)
					key += KeyToString(playerKeyboardConfig.gameMenu[1]);
				else
					key += KeyToString(playerKeyboardConfig.gameMenu[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// The single item slots read item_A to item_D for indices 0 to 3. Unlike the grouped
			// BattleItems case, they respect canUseComposed and reduced and can switch to the wide
			// key.
			case InputButtonType.BattleItems_0:
				if (playerKeyboardConfig.item_A.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.item_A.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.item_A[i]);
					}
				else if(playerKeyboardConfig.item_A.Length > 1)
					key += KeyToString(playerKeyboardConfig.item_A[1]);
				else
					key += KeyToString(playerKeyboardConfig.item_A[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;
			// BattleItems_1 reads item_B with the same steps.
			case InputButtonType.BattleItems_1:
				if (playerKeyboardConfig.item_B.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.item_B.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.item_B[i]);
					}
				else if(playerKeyboardConfig.item_B.Length > 1)
					key += KeyToString(playerKeyboardConfig.item_B[1]);
				else
					key += KeyToString(playerKeyboardConfig.item_B[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			case InputButtonType.BattleItems_2:
				if (playerKeyboardConfig.item_C.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.item_C.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.item_C[i]);
					}
				else if(playerKeyboardConfig.item_C.Length > 1)
					key += KeyToString(playerKeyboardConfig.item_C[1]);
				else
					key += KeyToString(playerKeyboardConfig.item_C[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			case InputButtonType.BattleItems_3:
				if (playerKeyboardConfig.item_D.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.item_D.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.item_D[i]);
					}
				else if(playerKeyboardConfig.item_D.Length > 1)
					key += KeyToString(playerKeyboardConfig.item_D[1]);
				else
					key += KeyToString(playerKeyboardConfig.item_D[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// Each single movement direction reads its own characterMovement array with the
			// single-label steps. These cases can switch to the wide key, unlike the four-slot
			// Movement case.
			case InputButtonType.Movement_Up:
				if (playerKeyboardConfig.characterMovement_Up.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.characterMovement_Up.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.characterMovement_Up[i]);
					}
				else if(playerKeyboardConfig.characterMovement_Up.Length > 1)
					key += KeyToString(playerKeyboardConfig.characterMovement_Up[1]);
				else
					key += KeyToString(playerKeyboardConfig.characterMovement_Up[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			case InputButtonType.Movement_Down:
				if (playerKeyboardConfig.characterMovement_Down.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.characterMovement_Down.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.characterMovement_Down[i]);
					}
				else if(playerKeyboardConfig.characterMovement_Down.Length > 1)
					key += KeyToString(playerKeyboardConfig.characterMovement_Down[1]);
				else
					key += KeyToString(playerKeyboardConfig.characterMovement_Down[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			case InputButtonType.Movement_Left:
				if (playerKeyboardConfig.characterMovement_Left.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.characterMovement_Left.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.characterMovement_Left[i]);
					}
				else if(playerKeyboardConfig.characterMovement_Left.Length > 1)
					key += KeyToString(playerKeyboardConfig.characterMovement_Left[1]);
				else
					key += KeyToString(playerKeyboardConfig.characterMovement_Left[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			case InputButtonType.Movement_Right:
				if (playerKeyboardConfig.characterMovement_Right.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.characterMovement_Right.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.characterMovement_Right[i]);
					}
				else if(playerKeyboardConfig.characterMovement_Right.Length > 1)
					key += KeyToString(playerKeyboardConfig.characterMovement_Right[1]);
				else
					key += KeyToString(playerKeyboardConfig.characterMovement_Right[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// The single attack directions use the single-label rule, which differs from the
			// grouped Attack case. For a three-entry array, grouped Attack shows element 2 in its
			// slot, while non-composed Attack_Up shows element 1, and composed Attack_Up shows all
			// three joined with "+".
			case InputButtonType.Attack_Up:
				if (playerKeyboardConfig.characterAttack_Up.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.characterAttack_Up.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.characterAttack_Up[i]);
					}
				else if(playerKeyboardConfig.characterAttack_Up.Length > 1)
					key += KeyToString(playerKeyboardConfig.characterAttack_Up[1]);
				else
					key += KeyToString(playerKeyboardConfig.characterAttack_Up[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			// Attack_Down reads characterAttack_Down. This is the same array whose length the
			// grouped Attack case uses for all four directions.
			case InputButtonType.Attack_Down:
				if (playerKeyboardConfig.characterAttack_Down.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.characterAttack_Down.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.characterAttack_Down[i]);
					}
				else if(playerKeyboardConfig.characterAttack_Down.Length > 1)
					key += KeyToString(playerKeyboardConfig.characterAttack_Down[1]);
				else
					key += KeyToString(playerKeyboardConfig.characterAttack_Down[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			case InputButtonType.Attack_Left:
				if (playerKeyboardConfig.characterAttack_Left.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.characterAttack_Left.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.characterAttack_Left[i]);
					}
				else if(playerKeyboardConfig.characterAttack_Left.Length > 1)
					key += KeyToString(playerKeyboardConfig.characterAttack_Left[1]);
				else
					key += KeyToString(playerKeyboardConfig.characterAttack_Left[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;

			case InputButtonType.Attack_Right:
				if (playerKeyboardConfig.characterAttack_Right.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.characterAttack_Right.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.characterAttack_Right[i]);
					}
				else if(playerKeyboardConfig.characterAttack_Right.Length > 1)
					key += KeyToString(playerKeyboardConfig.characterAttack_Right[1]);
				else
					key += KeyToString(playerKeyboardConfig.characterAttack_Right[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;
			// WorldMap reads worldMap with the single-label steps.
			case InputButtonType.WorldMap:
				if (playerKeyboardConfig.worldMap.Length > 1 && canUseComposed == true)
					prefab.GetComponent<Image>().sprite = largeKey;
				else
					prefab.GetComponent<Image>().sprite = normalKey;

				if (canUseComposed == true)
					for (int i = 0; i < playerKeyboardConfig.worldMap.Length; i++)
					{
						if (i > 0)
							key += "+";

						key += KeyToString(playerKeyboardConfig.worldMap[i]);
					}
				else if(playerKeyboardConfig.worldMap.Length > 1)
					key += KeyToString(playerKeyboardConfig.worldMap[1]);
				else
					key += KeyToString(playerKeyboardConfig.worldMap[0]);

				if (key.Length > 2)
				{
					if (reduced == true)
						prefab = largeKBKeyReduced;
					else
						prefab = largeKBKey;
				}
				
				prefab.transform.Find ("Name").GetComponent<Text> ().text = key;
				break;
			}
		}

		// Returns the shared prefab with its new sprite or text. Any instantiation happens at the
		// caller, which must copy it before the next call rewrites it.
		return prefab;
	}
	#endregion
}
