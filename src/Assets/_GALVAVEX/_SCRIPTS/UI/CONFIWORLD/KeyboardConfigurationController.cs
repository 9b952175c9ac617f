/*
 * Validates and applies player keyboard rebindings. Each button's binding is a KeyCode array in
 * InputController.current.playerKeyboardConfig, holding either one key or a two-key sequence.
 * SetNewKey is the entry point: it checks the sequence length and which keys may serve as the main
 * key, and puts a two-key sequence into modifier-then-main order. It then hands off to
 * SetKeyConfig, which runs HasConflicts for the button's InputMode group before writing the entry.
 * Results are message keys such as "OI_MSG2"; the helper checks report failure by throwing
 * exceptions whose message is such a key, which SetNewKey returns. After each successful write or
 * reset, SetWorldTrapKeys re-derives the trap entries from movement and menu bindings.
 */
using System;
using UnityEngine;

/// <summary>
/// Holds no state of its own. Every method reads and writes InputController.current's keyboard
/// configurations, so InputController.current must be set before any call.
/// </summary>
public class KeyboardConfigurationController : MonoBehaviour {
	/// <summary>
	/// Groups of buttons whose bindings are checked against each other for conflicts. GetMode picks
	/// the group for a button, and HasConflicts treats None as an automatic conflict.
	/// </summary>
	private enum InputMode {
		World, 
		WorldMenu, 
		Battle,
		Common,
		None
	}

	public KeyboardConfigurationController() { }

	/// <summary>
	/// Returns a message key describing the outcome, or the message of an exception thrown by the
	/// checks below. The configuration is saved only when SetKeyConfig succeeds. Example:
	/// [LeftShift, A] for Skill_A passes KeyCanHaveSequence, keeps its order, and is stored if no
	/// battle entry already holds the same pair.
	/// </summary>
	public string SetNewKey(
		InputController.InputButtonType buttonType, 
		KeyCode[] newSequence
	) {
		string result = "";

		// ReorderSequence and HasConflicts report failure by throwing. The catch turns their
		// message (OI_MSG3, OI_MSG6 or OI_MSG8) into the return value, so both failure styles
		// reach the caller as message keys.
		try {
			if (newSequence != null && newSequence.Length > 0) {
				// A lone key must be usable as a main key. Modifiers, mouse buttons and Space are
				// refused with OI_MSG4 before any conflict check, so nothing is written.
				if (newSequence.Length == 1) {
					// Setting single key
					if (this.KeyIsAllowedAsMain(newSequence[0])) {
						if (this.SetKeyConfig(buttonType, newSequence)) {
							// Runs only after the entry and the derived trap entries have been
							// written, so both are persisted together.
							InputController.current.SavePlayerPrefs();

							// Message: The key was successfully configured
							result = "OI_MSG2";
						} else {
							// Message: The key cannot be set
							result = "OI_MSG3";
						}
					} else {
						// Message: That key is not allowed
						result = "OI_MSG4";
					}
				} else if (newSequence.Length == 2) {

					// Only the basic action, skill, attack direction and battle item buttons
					// accept a two-key sequence. A pair for any other button is refused here
					// without being reordered.
					if (this.KeyCanHaveSequence(buttonType)) {
						// After reordering, index 0 holds the key that cannot be a main key and
						// index 1 the main key. HasConflicts compares pairs position by position,
						// so this normal form makes [A, LeftShift] and [LeftShift, A] compare as
						// equal.
						newSequence = this.ReorderSequence(newSequence);
						if (this.SetKeyConfig(buttonType, newSequence)) {
							InputController.current.SavePlayerPrefs();

							// Message: The key was successfully configured
							result = "OI_MSG2";
						} else {
							// Message: The key cannot be set
							result = "OI_MSG3";
						}
					} else {
						// Message: That key cannot have input sequence
						result = "OI_MSG5";
					}
				} else {
					// Message: Input sequence cannot exceed two keys
					result = "OI_MSG6";
				}
			} else {
				// Message: No keys selected
				result = "OI_MSG7";
			}
		} catch (Exception ex) {
			// Exceptions thrown by the checks carry message keys, so callers can treat them like
			// the codes above. Any other runtime exception returns its own message text instead.
			result = ex.Message;
		}

		return result;
	}

	/// <summary>
	/// Restores every player binding from defaultKeyboardConfig without running any conflict
	/// checks. It then saves and refreshes the trap entries. Nothing is validated, so the player
	/// configuration afterwards matches whatever the defaults hold.
	/// </summary>
	public void SetDefault() {
		Array keys = Enum.GetValues(typeof(InputController.InputButtonType));
		// The loop index itself is cast to a button type, not the values taken from the keys
		// array. A case therefore runs only for a member whose numeric value lies between zero and
		// the member count minus one. Values that match no case fall to the default branch.
		for (int i = 0; i < keys.Length; i++) {
			switch ((InputController.InputButtonType)i) {
				case InputController.InputButtonType.BasicAction_A:
					InputController.current.playerKeyboardConfig.basicAction_A =
						InputController.current.defaultKeyboardConfig.basicAction_A;
					break;
				case InputController.InputButtonType.BasicAction_B:
					InputController.current.playerKeyboardConfig.basicAction_B =
						InputController.current.defaultKeyboardConfig.basicAction_B;
					break;
				case InputController.InputButtonType.BasicAction_C:
					InputController.current.playerKeyboardConfig.basicAction_C =
						InputController.current.defaultKeyboardConfig.basicAction_C;
					break;
				case InputController.InputButtonType.Skill_A:
					InputController.current.playerKeyboardConfig.skill_A =
						InputController.current.defaultKeyboardConfig.skill_A;
					break;
				case InputController.InputButtonType.Skill_B:
					InputController.current.playerKeyboardConfig.skill_B =
						InputController.current.defaultKeyboardConfig.skill_B;
					break;
				case InputController.InputButtonType.Skill_C:
					InputController.current.playerKeyboardConfig.skill_C =
						InputController.current.defaultKeyboardConfig.skill_C;
					break;
				case InputController.InputButtonType.Ultimate:
					InputController.current.playerKeyboardConfig.ultimate =
						InputController.current.defaultKeyboardConfig.ultimate;
					break;
				case InputController.InputButtonType.BattlePause:
					InputController.current.playerKeyboardConfig.battlePause =
						InputController.current.defaultKeyboardConfig.battlePause;
					break;
				case InputController.InputButtonType.Dodge:
					InputController.current.playerKeyboardConfig.dodge =
						InputController.current.defaultKeyboardConfig.dodge;
					break;
				case InputController.InputButtonType.Guard:
					InputController.current.playerKeyboardConfig.guard =
						InputController.current.defaultKeyboardConfig.guard;
					break;
				case InputController.InputButtonType.ChangeCharacter:
					InputController.current.playerKeyboardConfig.changeCharacter =
						InputController.current.defaultKeyboardConfig.changeCharacter;
					break;
				case InputController.InputButtonType.FlipCharacter:
					InputController.current.playerKeyboardConfig.flipCharacter =
						InputController.current.defaultKeyboardConfig.flipCharacter;
					break;
				case InputController.InputButtonType.WorldSkill:
					InputController.current.playerKeyboardConfig.worldSkill =
						InputController.current.defaultKeyboardConfig.worldSkill;
					break;
				case InputController.InputButtonType.WorldAction:
					InputController.current.playerKeyboardConfig.worldAction =
						InputController.current.defaultKeyboardConfig.worldAction;
					break;
				case InputController.InputButtonType.WorlGameMenu:
					InputController.current.playerKeyboardConfig.gameMenu =
						InputController.current.defaultKeyboardConfig.gameMenu;
					break;
				// The menu options have no defaults of their own here. Options 0 to 3 take the
				// default world action, world skill, game menu and world map keys in that order.
				case InputController.InputButtonType.GameMenuOption_0:
					InputController.current.playerKeyboardConfig.gameMenuButton_0 =
						InputController.current.defaultKeyboardConfig.worldAction;
					break;
				case InputController.InputButtonType.GameMenuOption_1:
					InputController.current.playerKeyboardConfig.gameMenuButton_1 =
						InputController.current.defaultKeyboardConfig.worldSkill;
					break;
				case InputController.InputButtonType.GameMenuOption_2:
					InputController.current.playerKeyboardConfig.gameMenuButton_2 =
						InputController.current.defaultKeyboardConfig.gameMenu;
					break;
				case InputController.InputButtonType.GameMenuOption_3:
					InputController.current.playerKeyboardConfig.gameMenuButton_3 =
						InputController.current.defaultKeyboardConfig.worldMap;
					break;
				case InputController.InputButtonType.BattleExit:
					InputController.current.playerKeyboardConfig.battleExit =
						InputController.current.defaultKeyboardConfig.battleExit;
					break;
				case InputController.InputButtonType.BattleItems_0:
					InputController.current.playerKeyboardConfig.item_A =
						InputController.current.defaultKeyboardConfig.item_A;
					break;
				case InputController.InputButtonType.BattleItems_1:
					InputController.current.playerKeyboardConfig.item_B =
						InputController.current.defaultKeyboardConfig.item_B;
					break;
				case InputController.InputButtonType.BattleItems_2:
					InputController.current.playerKeyboardConfig.item_C =
						InputController.current.defaultKeyboardConfig.item_C;
					break;
				case InputController.InputButtonType.BattleItems_3:
					InputController.current.playerKeyboardConfig.item_D =
						InputController.current.defaultKeyboardConfig.item_D;
					break;
				case InputController.InputButtonType.Attack_Up:
					InputController.current.playerKeyboardConfig.characterAttack_Up =
						InputController.current.defaultKeyboardConfig.characterAttack_Up;
					break;
				case InputController.InputButtonType.Attack_Down:
					InputController.current.playerKeyboardConfig.characterAttack_Down =
						InputController.current.defaultKeyboardConfig.characterAttack_Down;
					break;
				case InputController.InputButtonType.Attack_Left:
					InputController.current.playerKeyboardConfig.characterAttack_Left =
						InputController.current.defaultKeyboardConfig.characterAttack_Left;
					break;
				case InputController.InputButtonType.Attack_Right:
					InputController.current.playerKeyboardConfig.characterAttack_Right =
						InputController.current.defaultKeyboardConfig.characterAttack_Right;
					break;
				case InputController.InputButtonType.Movement_Down:
					InputController.current.playerKeyboardConfig.characterMovement_Down =
						InputController.current.defaultKeyboardConfig.characterMovement_Down;
					break;
				case InputController.InputButtonType.Movement_Left:
					InputController.current.playerKeyboardConfig.characterMovement_Left =
						InputController.current.defaultKeyboardConfig.characterMovement_Left;
					break;
				case InputController.InputButtonType.Movement_Right:
					InputController.current.playerKeyboardConfig.characterMovement_Right =
						InputController.current.defaultKeyboardConfig.characterMovement_Right;
					break;
				case InputController.InputButtonType.Movement_Up:
					InputController.current.playerKeyboardConfig.characterMovement_Up =
						InputController.current.defaultKeyboardConfig.characterMovement_Up;
					break;
				case InputController.InputButtonType.WorldMap:
					InputController.current.playerKeyboardConfig.worldMap =
						InputController.current.defaultKeyboardConfig.worldMap;
					break;
				// Types with no player entry, such as none, are left alone.
				default:
					break;
			}
		}
		// SetWorldTrapKeys copies movement and menu option entries into the trap entries, so it
		// must run after those entries are restored.
		InputController.current.SavePlayerPrefs();
		this.SetWorldTrapKeys();
	}

	/// <summary>
	/// Lists the buttons whose entries may be two-key combinations: the basic action, skill, attack
	/// direction and battle item groups. Every other button, including Ultimate and Guard, can only
	/// take a single key through SetNewKey.
	/// </summary>
	private bool KeyCanHaveSequence(
		InputController.InputButtonType buttonType
	) {
		switch (buttonType) {
			case InputController.InputButtonType.BasicAction_A:
			case InputController.InputButtonType.BasicAction_B:
			case InputController.InputButtonType.BasicAction_C:
			case InputController.InputButtonType.Skill_A:
			case InputController.InputButtonType.Skill_B:
			case InputController.InputButtonType.Skill_C:

			case InputController.InputButtonType.Attack_Up:
			case InputController.InputButtonType.Attack_Down:
			case InputController.InputButtonType.Attack_Left:
			case InputController.InputButtonType.Attack_Right:

			case InputController.InputButtonType.BattleItems_0:
			case InputController.InputButtonType.BattleItems_1:
			case InputController.InputButtonType.BattleItems_2:
			case InputController.InputButtonType.BattleItems_3:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Modifier keys, mouse buttons Mouse0 to Mouse6 and Space cannot be a main key. They are
	/// usable only as the first key of a two-key sequence. Every other KeyCode counts as allowed,
	/// including KeyCode.None.
	/// </summary>
	private bool KeyIsAllowedAsMain(KeyCode key) {
		switch (key) {
			case KeyCode.LeftAlt: return false;
			case KeyCode.LeftControl: return false;
			case KeyCode.LeftShift: return false;
			case KeyCode.RightAlt: return false;
			case KeyCode.RightControl: return false;
			case KeyCode.RightShift: return false;
			case KeyCode.AltGr: return false;
			case KeyCode.Mouse0: return false;
			case KeyCode.Mouse1: return false;
			case KeyCode.Mouse2: return false;
			case KeyCode.Mouse3: return false;
			case KeyCode.Mouse4: return false;
			case KeyCode.Mouse5: return false;
			case KeyCode.Mouse6: return false;
			case KeyCode.Space: return false;

			default :
				return true;
		}
	}

	/// <summary>
	/// Puts the one key that is not allowed as main at index 0 and the main key at index 1.
	/// Example: [A, LeftControl] becomes a new array [LeftControl, A], while [LeftControl, A] is
	/// returned as the same array. Two main keys such as [A, B], or two non-main keys such as
	/// [LeftShift, Space], throw OI_MSG8.
	/// </summary>
	private KeyCode[] ReorderSequence(
		KeyCode[] key
	) {
		KeyCode[] ordered = new KeyCode[2];

		if (key.Length == 2) {
			if (this.KeyIsAllowedAsMain(key[0])) {
				if (this.KeyIsAllowedAsMain(key[1])) {
					// Both keys are usable as main
					throw new Exception("OI_MSG8"); // Invalid input configuration
				} else {
					// key[0] is the main key and key[1] the modifier, so the two are swapped into
					// the new array.
					ordered[0] = key[1];
					ordered[1] = key[0];
					return ordered;
				}
			} else {
				if (this.KeyIsAllowedAsMain(key[1])) {
					// Already in modifier-then-main order, so the caller's array is returned
					// unchanged.
					return key;
				} else {
					throw new Exception("OI_MSG8"); // Invalid input configuration
				}
			}
		} else {
			// SetNewKey calls this only for two keys, so this branch throws only for other
			// callers.
			throw new Exception("OI_MSG6"); // Input sequence cannot exceed two keys
		}
	}

	/// <summary>
	/// Returns the player's current entry for a button, or null for a type with no entry, such as
	/// none. HasConflicts indexes the result without a null check, so it only asks for types listed
	/// here.
	/// </summary>
	private KeyCode[] GetKeyConfig(
		InputController.InputButtonType buttonType
	) {
		switch (buttonType) {
			case InputController.InputButtonType.BasicAction_A:
				return InputController.current.playerKeyboardConfig.basicAction_A;
			case InputController.InputButtonType.BasicAction_B:
				return InputController.current.playerKeyboardConfig.basicAction_B;
			case InputController.InputButtonType.BasicAction_C:
				return InputController.current.playerKeyboardConfig.basicAction_C;
			case InputController.InputButtonType.Skill_A:
				return InputController.current.playerKeyboardConfig.skill_A;
			case InputController.InputButtonType.Skill_B:
				return InputController.current.playerKeyboardConfig.skill_B;
			case InputController.InputButtonType.Skill_C:
				return InputController.current.playerKeyboardConfig.skill_C;
			case InputController.InputButtonType.Ultimate:
				return InputController.current.playerKeyboardConfig.ultimate;
			case InputController.InputButtonType.BattlePause:
				return InputController.current.playerKeyboardConfig.battlePause;
			case InputController.InputButtonType.Dodge:
				return InputController.current.playerKeyboardConfig.dodge;
			case InputController.InputButtonType.Guard:
				return InputController.current.playerKeyboardConfig.guard;
			case InputController.InputButtonType.ChangeCharacter:
				return InputController.current.playerKeyboardConfig.changeCharacter;
			case InputController.InputButtonType.FlipCharacter:
				return InputController.current.playerKeyboardConfig.flipCharacter;
			case InputController.InputButtonType.WorldSkill:
				return InputController.current.playerKeyboardConfig.worldSkill;
			case InputController.InputButtonType.WorldAction:
				return InputController.current.playerKeyboardConfig.worldAction;
			case InputController.InputButtonType.WorlGameMenu:
				return InputController.current.playerKeyboardConfig.gameMenu;
			case InputController.InputButtonType.GameMenuOption_0:
				return InputController.current.playerKeyboardConfig.gameMenuButton_0;
			case InputController.InputButtonType.GameMenuOption_1:
				return InputController.current.playerKeyboardConfig.gameMenuButton_1;
			case InputController.InputButtonType.GameMenuOption_2:
				return InputController.current.playerKeyboardConfig.gameMenuButton_2;
			case InputController.InputButtonType.GameMenuOption_3:
				return InputController.current.playerKeyboardConfig.gameMenuButton_3;
			case InputController.InputButtonType.BattleExit:
				return InputController.current.playerKeyboardConfig.battleExit;
			case InputController.InputButtonType.BattleItems_0:
				return InputController.current.playerKeyboardConfig.item_A;
			case InputController.InputButtonType.BattleItems_1:
				return InputController.current.playerKeyboardConfig.item_B;
			case InputController.InputButtonType.BattleItems_2:
				return InputController.current.playerKeyboardConfig.item_C;
			case InputController.InputButtonType.BattleItems_3:
				return InputController.current.playerKeyboardConfig.item_D;
			case InputController.InputButtonType.Attack_Up:
				return InputController.current.playerKeyboardConfig.characterAttack_Up;
			case InputController.InputButtonType.Attack_Down:
				return InputController.current.playerKeyboardConfig.characterAttack_Down;
			case InputController.InputButtonType.Attack_Left:
				return InputController.current.playerKeyboardConfig.characterAttack_Left;
			case InputController.InputButtonType.Attack_Right:
				return InputController.current.playerKeyboardConfig.characterAttack_Right;
			case InputController.InputButtonType.Movement_Down:
				return InputController.current.playerKeyboardConfig.characterMovement_Down;
			case InputController.InputButtonType.Movement_Left:
				return InputController.current.playerKeyboardConfig.characterMovement_Left;
			case InputController.InputButtonType.Movement_Right:
				return InputController.current.playerKeyboardConfig.characterMovement_Right;
			case InputController.InputButtonType.Movement_Up:
				return InputController.current.playerKeyboardConfig.characterMovement_Up;
			case InputController.InputButtonType.WorldMap:
				return InputController.current.playerKeyboardConfig.worldMap;
			default:
				return null;
		}
	}

	/// <returns>Success status.</returns>
	private bool SetKeyConfig(
		InputController.InputButtonType buttonType,
		KeyCode[] sequence
	) {
		// HasConflicts may throw OI_MSG3 instead of returning true. That exception passes through
		// here to SetNewKey, so the switch never runs and no entry changes.
		if (!this.HasConflicts(this.GetMode(buttonType), sequence)) {
			switch (buttonType) {
				case InputController.InputButtonType.BasicAction_A:
					InputController.current.playerKeyboardConfig.basicAction_A = sequence;
					break;
				case InputController.InputButtonType.BasicAction_B:
					InputController.current.playerKeyboardConfig.basicAction_B = sequence;
					break;
				case InputController.InputButtonType.BasicAction_C:
					InputController.current.playerKeyboardConfig.basicAction_C = sequence;
					break;
				case InputController.InputButtonType.Skill_A:
					InputController.current.playerKeyboardConfig.skill_A = sequence;
					break;
				case InputController.InputButtonType.Skill_B:
					InputController.current.playerKeyboardConfig.skill_B = sequence;
					break;
				case InputController.InputButtonType.Skill_C:
					InputController.current.playerKeyboardConfig.skill_C = sequence;
					break;
				case InputController.InputButtonType.Ultimate:
					InputController.current.playerKeyboardConfig.ultimate = sequence;
					break;
				case InputController.InputButtonType.BattlePause:
					InputController.current.playerKeyboardConfig.battlePause = sequence;
					break;
				case InputController.InputButtonType.Dodge:
					InputController.current.playerKeyboardConfig.dodge = sequence;
					break;
				case InputController.InputButtonType.Guard:
					InputController.current.playerKeyboardConfig.guard = sequence;
					break;
				case InputController.InputButtonType.ChangeCharacter:
					InputController.current.playerKeyboardConfig.changeCharacter = sequence;
					break;
				case InputController.InputButtonType.FlipCharacter:
					InputController.current.playerKeyboardConfig.flipCharacter = sequence;
					break;
				case InputController.InputButtonType.WorldSkill:
					InputController.current.playerKeyboardConfig.worldSkill = sequence;
					break;
				case InputController.InputButtonType.WorldAction:
					InputController.current.playerKeyboardConfig.worldAction = sequence;
					break;
				case InputController.InputButtonType.WorlGameMenu:
					InputController.current.playerKeyboardConfig.gameMenu = sequence;
					break;
				case InputController.InputButtonType.GameMenuOption_0:
					InputController.current.playerKeyboardConfig.gameMenuButton_0 = sequence;
					break;
				case InputController.InputButtonType.GameMenuOption_1:
					InputController.current.playerKeyboardConfig.gameMenuButton_1 = sequence;
					break;
				case InputController.InputButtonType.GameMenuOption_2:
					InputController.current.playerKeyboardConfig.gameMenuButton_2 = sequence;
					break;
				case InputController.InputButtonType.GameMenuOption_3:
					InputController.current.playerKeyboardConfig.gameMenuButton_3 = sequence;
					break;
				case InputController.InputButtonType.BattleExit:
					InputController.current.playerKeyboardConfig.battleExit = sequence;
					break;
				case InputController.InputButtonType.BattleItems_0:
					InputController.current.playerKeyboardConfig.item_A = sequence;
					break;
				case InputController.InputButtonType.BattleItems_1:
					InputController.current.playerKeyboardConfig.item_B = sequence;
					break;
				case InputController.InputButtonType.BattleItems_2:
					InputController.current.playerKeyboardConfig.item_C = sequence;
					break;
				case InputController.InputButtonType.BattleItems_3:
					InputController.current.playerKeyboardConfig.item_D = sequence;
					break;
				case InputController.InputButtonType.Attack_Up:
					InputController.current.playerKeyboardConfig.characterAttack_Up = sequence;
					break;
				case InputController.InputButtonType.Attack_Down:
					InputController.current.playerKeyboardConfig.characterAttack_Down = sequence;
					break;
				case InputController.InputButtonType.Attack_Left:
					InputController.current.playerKeyboardConfig.characterAttack_Left = sequence;
					break;
				case InputController.InputButtonType.Attack_Right:
					InputController.current.playerKeyboardConfig.characterAttack_Right = sequence;
					break;
				case InputController.InputButtonType.Movement_Down:
					InputController.current.playerKeyboardConfig.characterMovement_Down = sequence;
					break;
				case InputController.InputButtonType.Movement_Left:
					InputController.current.playerKeyboardConfig.characterMovement_Left = sequence;
					break;
				case InputController.InputButtonType.Movement_Right:
					InputController.current.playerKeyboardConfig.characterMovement_Right = sequence;
					break;
				case InputController.InputButtonType.Movement_Up:
					InputController.current.playerKeyboardConfig.characterMovement_Up = sequence;
					break;
				case InputController.InputButtonType.WorldMap:
					InputController.current.playerKeyboardConfig.worldMap = sequence;
					break;
				default:
					break;
			}
			// Trap entries mirror the movement and menu option entries, so they are refreshed
			// after every successful write, whichever button changed.
			this.SetWorldTrapKeys();
			return true;
		} else {
			// Reached when HasConflicts returns true rather than throwing. This happens when the
			// button maps to InputMode.None or the sequence is longer than its group permits;
			// SetNewKey then reports OI_MSG3.
			return false;
		}
	}

	/// <summary>
	/// Tests whether a key equals the first key of a group's reference entry. The reference is
	/// characterAttack_Down for the attack directions, and basicAction_A, skill_A and item_A for
	/// the other groups. Buttons outside those four groups give false. Indexing [0] requires the
	/// reference entry to hold at least one key.
	/// </summary>
	private bool IsGroupFirstKey(
		InputController.InputButtonType buttonType,
		KeyCode key
	) {
		switch (buttonType) {
			case InputController.InputButtonType.Attack_Up:
			case InputController.InputButtonType.Attack_Down:
			case InputController.InputButtonType.Attack_Left:
			case InputController.InputButtonType.Attack_Right:
				// All four attack directions use the first key of characterAttack_Down as their
				// shared reference.
				return InputController.current.playerKeyboardConfig.characterAttack_Down[0] == key;
			case InputController.InputButtonType.BasicAction_A:
			case InputController.InputButtonType.BasicAction_B:
			case InputController.InputButtonType.BasicAction_C:
				return InputController.current.playerKeyboardConfig.basicAction_A[0] == key;
			case InputController.InputButtonType.Skill_A:
			case InputController.InputButtonType.Skill_B:
			case InputController.InputButtonType.Skill_C:
				return InputController.current.playerKeyboardConfig.skill_A[0] == key;
			case InputController.InputButtonType.BattleItems_0:
			case InputController.InputButtonType.BattleItems_1:
			case InputController.InputButtonType.BattleItems_2:
			case InputController.InputButtonType.BattleItems_3:
				return InputController.current.playerKeyboardConfig.item_A[0] == key;
			default:
				return false;
		}
	}

	/// <summary>
	/// Writes the key into index 0 of each entry in the button's group, assigning into the existing
	/// arrays rather than replacing them. For two-key entries that index is the modifier slot set
	/// by ReorderSequence. Buttons outside the four groups are ignored. Nothing is checked, saved
	/// or mirrored into the trap entries here.
	/// </summary>
	private void SetGroupFirstKey(
		InputController.InputButtonType buttonType,
		KeyCode key
	) {
		switch (buttonType) {
			case InputController.InputButtonType.Attack_Up:
			case InputController.InputButtonType.Attack_Down:
			case InputController.InputButtonType.Attack_Left:
			case InputController.InputButtonType.Attack_Right:
				// Every entry in the group must already hold at least one key, or this indexing
				// throws.
				InputController.current.playerKeyboardConfig.characterAttack_Down[0] = key;
				InputController.current.playerKeyboardConfig.characterAttack_Left[0] = key;
				InputController.current.playerKeyboardConfig.characterAttack_Right[0] = key;
				InputController.current.playerKeyboardConfig.characterAttack_Up[0] = key;
				break;
			case InputController.InputButtonType.BasicAction_A:
			case InputController.InputButtonType.BasicAction_B:
			case InputController.InputButtonType.BasicAction_C:
				InputController.current.playerKeyboardConfig.basicAction_A[0] = key;
				InputController.current.playerKeyboardConfig.basicAction_B[0] = key;
				InputController.current.playerKeyboardConfig.basicAction_C[0] = key;
				break;
			case InputController.InputButtonType.Skill_A:
			case InputController.InputButtonType.Skill_B:
			case InputController.InputButtonType.Skill_C:
				InputController.current.playerKeyboardConfig.skill_A[0] = key;
				InputController.current.playerKeyboardConfig.skill_B[0] = key;
				InputController.current.playerKeyboardConfig.skill_C[0] = key;
				break;
			case InputController.InputButtonType.BattleItems_0:
			case InputController.InputButtonType.BattleItems_1:
			case InputController.InputButtonType.BattleItems_2:
			case InputController.InputButtonType.BattleItems_3:
				InputController.current.playerKeyboardConfig.item_A[0] = key;
				InputController.current.playerKeyboardConfig.item_B[0] = key;
				InputController.current.playerKeyboardConfig.item_C[0] = key;
				InputController.current.playerKeyboardConfig.item_D[0] = key;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Checks a proposed sequence against the current entries of the group for mode. A clash throws
	/// OI_MSG3 instead of returning true. True is returned only for mode None or a sequence too
	/// long for the group, and false means no clash. For battle, world and movement buttons the
	/// button being rebound is among those checked, so re-entering its current binding counts as a
	/// conflict.
	/// </summary>
	private bool HasConflicts(
		InputMode mode,
		KeyCode[] sequence
	) {
		bool result = false;
		KeyCode[] mySequence = null;
		// currentType starts as none and is reset after each check, so a loop index with no
		// matching case is skipped.
		InputController.InputButtonType currentType = InputController.InputButtonType.none;

		switch (mode) {
			case InputMode.Battle:
				if (sequence.Length > 1) {
					// A pair is compared with the battle buttons that can hold a pair, plus Guard
					// and Ultimate. Those two take only single keys through SetNewKey, so they
					// never match by length.
					if (sequence.Length == 2) {
						// BasicAction_A, BasicAction_B, BasicAction_C, Guard, Attack_Down, Attack_Left
						// Attack_Right, Attack_Up, Skill_A, Skill_B, Skill_C, Ultimate, BattleItems_0, 
						// BattleItems_1, BattleItems_2, BattleItems_3
						for (int i = 0; i < 17; i++) {
							// Index 0 has no case, so the first pass leaves currentType as none
							// and is skipped. Indexes 1 to 16 cover the sixteen buttons.
							switch (i) {
								case 1: currentType = InputController.InputButtonType.BasicAction_A; break;
								case 2: currentType = InputController.InputButtonType.BasicAction_B; break;
								case 3: currentType = InputController.InputButtonType.BasicAction_C; break;
								case 4: currentType = InputController.InputButtonType.Guard; break;
								case 5: currentType = InputController.InputButtonType.Attack_Down; break;
								case 6: currentType = InputController.InputButtonType.Attack_Left; break;
								case 7: currentType = InputController.InputButtonType.Attack_Right; break;
								case 8: currentType = InputController.InputButtonType.Attack_Up; break;
								case 9: currentType = InputController.InputButtonType.Skill_A; break;
								case 10: currentType = InputController.InputButtonType.Skill_B; break;
								case 11: currentType = InputController.InputButtonType.Skill_C; break;
								case 12: currentType = InputController.InputButtonType.Ultimate; break;
								case 13: currentType = InputController.InputButtonType.BattleItems_0; break;
								case 14: currentType = InputController.InputButtonType.BattleItems_1; break;
								case 15: currentType = InputController.InputButtonType.BattleItems_2; break;
								case 16: currentType = InputController.InputButtonType.BattleItems_3; break;
							}

							if (currentType != InputController.InputButtonType.none) {
								mySequence = this.GetKeyConfig(currentType);
								// Both positions must match, and a stored single-key entry is
								// never compared because of the length check. Example: [LeftShift,
								// A] clashes with a stored [LeftShift, A] but not with [LeftShift,
								// B] or a single [A].
								if (mySequence.Length == 2 && sequence[0] == mySequence[0] && sequence[1] == mySequence[1]) {
									// Found the conflict
									result = true;
									throw new Exception("OI_MSG3");
								}
								currentType = InputController.InputButtonType.none;
							}
						}
					} else {
						// Cannot have more than 2 keys as sequence
						result = true;
					}
				} else {

					// BasicAction_A, BasicAction_B, BasicAction_C, Guard, Attack_Down, Attack_Left, 
					// Attack_Right, Attack_Up, Skill_A, Skill_B, Skill_C, Ultimate, BattleItems_0, 
					// BattleItems_1, BattleItems_2, BattleItems_3, BattlePause, BattleExit
					// Dodge, ChangeCharacter, FlipCharacter
					for (int i = 0; i < 21; i++) {
						// A single key is compared only with index 0 of each of the 21 battle
						// entries. For a stored pair, index 0 is the modifier. So setting Dodge to
						// A does not clash with Skill_A stored as [LeftShift, A], because A is
						// compared with LeftShift.
						switch (i) {
							case 0: currentType = InputController.InputButtonType.BasicAction_A; break;
							case 1: currentType = InputController.InputButtonType.BasicAction_B; break;
							case 2: currentType = InputController.InputButtonType.BasicAction_C; break;
							case 3: currentType = InputController.InputButtonType.Guard; break;
							case 4: currentType = InputController.InputButtonType.Attack_Down; break;
							case 5: currentType = InputController.InputButtonType.Attack_Left; break;
							case 6: currentType = InputController.InputButtonType.Attack_Right; break;
							case 7: currentType = InputController.InputButtonType.Attack_Up; break;
							case 8: currentType = InputController.InputButtonType.Skill_A; break;
							case 9: currentType = InputController.InputButtonType.Skill_B; break;
							case 10: currentType = InputController.InputButtonType.Skill_C; break;
							case 11: currentType = InputController.InputButtonType.Ultimate; break;
							case 12: currentType = InputController.InputButtonType.BattleItems_0; break;
							case 13: currentType = InputController.InputButtonType.BattleItems_1; break;
							case 14: currentType = InputController.InputButtonType.BattleItems_2; break;
							case 15: currentType = InputController.InputButtonType.BattleItems_3; break;
							case 16: currentType = InputController.InputButtonType.BattlePause; break;
							case 17: currentType = InputController.InputButtonType.BattleExit; break;
							case 18: currentType = InputController.InputButtonType.Dodge; break;
							case 19: currentType = InputController.InputButtonType.ChangeCharacter; break;
							case 20: currentType = InputController.InputButtonType.FlipCharacter; break;
						}

						if (currentType != InputController.InputButtonType.none) {
							mySequence = this.GetKeyConfig(currentType);
							// Each checked entry must hold at least one key. An empty entry throws
							// an indexing exception here, which SetNewKey returns as its message.
							if (sequence[0] == mySequence[0]) {
								// Found the conflict
								result = true;
								throw new Exception("OI_MSG3");
							}
							currentType = InputController.InputButtonType.none;
						}
					}
				}
				// Only reached without a clash, since any clash has already thrown; result is
				// still false unless the pair was too long.
				return result;
			// World buttons take a single key, checked against the four world entries.
			case InputMode.World:
				if (sequence.Length > 1) {
					// Cannot have more than 1 key as sequence
					return true;
				} else {
					// WorldAction, WorldSkill, WorlGameMenu, WorldMap
					for (int i = 0; i < 4; i++) {
						switch (i) {
							case 0: currentType = InputController.InputButtonType.WorldAction; break;
							case 1: currentType = InputController.InputButtonType.WorldSkill; break;
							case 2: currentType = InputController.InputButtonType.WorlGameMenu; break;
							case 3: currentType = InputController.InputButtonType.WorldMap; break;
						}

						if (currentType != InputController.InputButtonType.none) {
							mySequence = this.GetKeyConfig(currentType);
							if (sequence[0] == mySequence[0]) {
								// Found the conflict
								result = true;
								throw new Exception("OI_MSG3");
							}
							currentType = InputController.InputButtonType.none;
						}
					}
				}
				return result;
			// Menu option buttons are checked against the same four world entries as World mode,
			// not against the GameMenuOption entries. So two menu options can end up bound to the
			// same key.
			case InputMode.WorldMenu:
				if (sequence.Length > 1) {
					// Cannot have more than 1 key as sequence
					return true;
				} else {
					// WorldAction, WorldSkill, WorlGameMenu, WorldMap
					for (int i = 0; i < 4; i++) {
						switch (i) {
							case 0: currentType = InputController.InputButtonType.WorldAction; break;
							case 1: currentType = InputController.InputButtonType.WorldSkill; break;
							case 2: currentType = InputController.InputButtonType.WorlGameMenu; break;
							case 3: currentType = InputController.InputButtonType.WorldMap; break;
						}

						if (currentType != InputController.InputButtonType.none) {
							mySequence = this.GetKeyConfig(currentType);
							if (sequence[0] == mySequence[0]) {
								// Found the conflict
								result = true;
								throw new Exception("OI_MSG3");
							}
							currentType = InputController.InputButtonType.none;
						}
					}
				}
				return result;
			// Movement buttons take a single key and are checked only against each other.
			case InputMode.Common:
				if (sequence.Length > 1) {
					// Cannot have more than 1 key as sequence
					return true;
				} else {
					// Movement_Down, Movement_Left, Movement_Right, Movement_Up
					for (int i = 0; i < 4; i++) {
						switch (i) {
							case 0: currentType = InputController.InputButtonType.Movement_Down; break;
							case 1: currentType = InputController.InputButtonType.Movement_Left; break;
							case 2: currentType = InputController.InputButtonType.Movement_Right; break;
							case 3: currentType = InputController.InputButtonType.Movement_Up; break;
						}

						if (currentType != InputController.InputButtonType.none) {
							mySequence = this.GetKeyConfig(currentType);
							if (sequence[0] == mySequence[0]) {
								// Found the conflict
								result = true;
								throw new Exception("OI_MSG3");
							}
							currentType = InputController.InputButtonType.none;
						}
					}
				}
				return result;
			// InputMode.None comes from a button type GetMode does not map. Reporting a conflict
			// makes SetKeyConfig refuse the write.
			default:
				// Cannot add that sequence
				return true;
		}
	}

	/// <summary>
	/// Maps each button to the conflict group HasConflicts uses. Every type it lists is also
	/// handled by GetKeyConfig and SetKeyConfig. Anything else, including none, yields
	/// InputMode.None.
	/// </summary>
	private InputMode GetMode(InputController.InputButtonType buttonType) {
		switch (buttonType) {
			case InputController.InputButtonType.BasicAction_A:
			case InputController.InputButtonType.BasicAction_B:
			case InputController.InputButtonType.BasicAction_C:
			case InputController.InputButtonType.Skill_A:
			case InputController.InputButtonType.Skill_B:
			case InputController.InputButtonType.Skill_C:
			case InputController.InputButtonType.Ultimate:
			case InputController.InputButtonType.BattlePause:
			case InputController.InputButtonType.Dodge:
			case InputController.InputButtonType.Guard:
			case InputController.InputButtonType.ChangeCharacter:
			case InputController.InputButtonType.FlipCharacter:
			case InputController.InputButtonType.BattleExit:
			case InputController.InputButtonType.BattleItems_0:
			case InputController.InputButtonType.BattleItems_1:
			case InputController.InputButtonType.BattleItems_2:
			case InputController.InputButtonType.BattleItems_3:
			case InputController.InputButtonType.Attack_Up:
			case InputController.InputButtonType.Attack_Down:
			case InputController.InputButtonType.Attack_Left:
			case InputController.InputButtonType.Attack_Right:
				return InputMode.Battle;
			case InputController.InputButtonType.WorldSkill:
			case InputController.InputButtonType.WorldAction:
			case InputController.InputButtonType.WorlGameMenu:
			case InputController.InputButtonType.WorldMap:
				return InputMode.World;
			case InputController.InputButtonType.Movement_Up:
			case InputController.InputButtonType.Movement_Down:
			case InputController.InputButtonType.Movement_Left:
			case InputController.InputButtonType.Movement_Right:
				return InputMode.Common;
			case InputController.InputButtonType.GameMenuOption_0:
			case InputController.InputButtonType.GameMenuOption_1:
			case InputController.InputButtonType.GameMenuOption_2:
			case InputController.InputButtonType.GameMenuOption_3:
				return InputMode.WorldMenu;
			default:
				return InputMode.None;
		}
	}

	/// <summary>
	/// Derives the eight trap entries from existing bindings. trap_A, trap_B, trap_X and trap_Y
	/// take movement down, right, left and up. trap_LB, trap_RB, trap_LT and trap_RT take menu
	/// options 0 to 3. It must run after any change to those source entries, which SetKeyConfig and
	/// SetDefault both do.
	/// </summary>
	private void SetWorldTrapKeys() {
		InputController.current.playerKeyboardConfig.trap_A = InputController.current.playerKeyboardConfig.characterMovement_Down;
		InputController.current.playerKeyboardConfig.trap_B = InputController.current.playerKeyboardConfig.characterMovement_Right;
		InputController.current.playerKeyboardConfig.trap_X = InputController.current.playerKeyboardConfig.characterMovement_Left;
		InputController.current.playerKeyboardConfig.trap_Y = InputController.current.playerKeyboardConfig.characterMovement_Up;
		InputController.current.playerKeyboardConfig.trap_LB = InputController.current.playerKeyboardConfig.gameMenuButton_0;
		InputController.current.playerKeyboardConfig.trap_RB = InputController.current.playerKeyboardConfig.gameMenuButton_1;
		InputController.current.playerKeyboardConfig.trap_LT = InputController.current.playerKeyboardConfig.gameMenuButton_2;
		InputController.current.playerKeyboardConfig.trap_RT = InputController.current.playerKeyboardConfig.gameMenuButton_3;
	}
}
