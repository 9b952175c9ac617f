/*
 * Turns keyboard and gamepad state into the shared playerInput record, which holds a ButtonData
 * (down, pressed, up) for each action plus a movement and an attack direction. For keyboard input,
 * GetInputONLYFromKeyboard calls GetKeyboardInput for each binding, and that calls GetKeyInput for
 * each bound key. The gamepad helpers read named Unity axes and buttons, zero small stick values
 * with a 0.5 dead zone and map vectors to four directions. ResetInputData clears the record,
 * MixPlayerInputWith ORs a second PlayerInput into it, and the attack-gated readers compare
 * against playerInput.characterAttack, so that field must be set for the frame before they run. A
 * key-sequence matcher, a battle shortcut and a gamepad icon lookup use the same class state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public partial class InputController : MonoBehaviour 
{
	/// <summary>
	/// Fills every playerInput field from the key arrays in playerKeyboardConfig. If no config is
	/// assigned it throws and leaves playerInput as it was.
	/// </summary>
	protected void GetInputONLYFromKeyboard()
	{
		if(playerKeyboardConfig != null)
		{
			// Directions come first, so characterAttack is already current for this frame when any
			// later reader compares against it.
			playerInput.characterMovement = GetDirectionFromKeyboard(KeyboardDirectionType.Movement);
			playerInput.characterAttack = GetDirectionFromKeyboard(KeyboardDirectionType.Attack);
			
			// Each binding is a key array, and GetKeyboardInput treats a multi-key array as a
			// chord that must be held as a whole.
			playerInput.basicAction_A = GetKeyboardInput(playerKeyboardConfig.basicAction_A);
			playerInput.basicAction_B = GetKeyboardInput(playerKeyboardConfig.basicAction_B);
			playerInput.basicAction_C = GetKeyboardInput(playerKeyboardConfig.basicAction_C);
			playerInput.skillMode = GetKeyboardInput(playerKeyboardConfig.skillMode);
			playerInput.skill_A = GetKeyboardInput(playerKeyboardConfig.skill_A);
			playerInput.skill_B = GetKeyboardInput(playerKeyboardConfig.skill_B);
			playerInput.skill_C = GetKeyboardInput(playerKeyboardConfig.skill_C);
			playerInput.ultimate = GetKeyboardInput(playerKeyboardConfig.ultimate);
			playerInput.item_A = GetKeyboardInput(playerKeyboardConfig.item_A);
			playerInput.item_B = GetKeyboardInput(playerKeyboardConfig.item_B);
			playerInput.item_C = GetKeyboardInput(playerKeyboardConfig.item_C);
			playerInput.item_D = GetKeyboardInput(playerKeyboardConfig.item_D);
			playerInput.battlePause = GetKeyboardInput(playerKeyboardConfig.battlePause);
			playerInput.battleExit = GetKeyboardInput(playerKeyboardConfig.battleExit);
			playerInput.dodge = GetKeyboardInput(playerKeyboardConfig.dodge);
			playerInput.flipCharacter = GetKeyboardInput(playerKeyboardConfig.flipCharacter);
			playerInput.guard = GetKeyboardInput(playerKeyboardConfig.guard);
			playerInput.changeCharacter = GetKeyboardInput(playerKeyboardConfig.changeCharacter);
			playerInput.worldSkill = GetKeyboardInput(playerKeyboardConfig.worldSkill);
			playerInput.worldAction = GetKeyboardInput(playerKeyboardConfig.worldAction);
			playerInput.worldMap = GetKeyboardInput(playerKeyboardConfig.worldMap);
			playerInput.gameMenu = GetKeyboardInput(playerKeyboardConfig.gameMenu);
			// The four menu buttons are aliases of world actions, copied after those are read so
			// that they carry this frame's values.
			playerInput.gameMenuButton_0 = playerInput.worldAction;
			playerInput.gameMenuButton_1 = playerInput.worldSkill;
			playerInput.gameMenuButton_2 = playerInput.gameMenu;
			playerInput.gameMenuButton_3 = playerInput.worldMap;
			playerInput.trap_A = GetKeyboardInput(playerKeyboardConfig.trap_A);
			playerInput.trap_B = GetKeyboardInput(playerKeyboardConfig.trap_B);
			playerInput.trap_X = GetKeyboardInput(playerKeyboardConfig.trap_X);
			playerInput.trap_Y = GetKeyboardInput(playerKeyboardConfig.trap_Y);
			playerInput.trap_LT = GetKeyboardInput(playerKeyboardConfig.trap_LT);
			playerInput.trap_RT = GetKeyboardInput(playerKeyboardConfig.trap_RT);
			playerInput.trap_LB = GetKeyboardInput(playerKeyboardConfig.trap_LB);
			playerInput.trap_RB = GetKeyboardInput(playerKeyboardConfig.trap_RB);

			// anyKey reflects any key at all, independent of the configured bindings.
			playerInput.anyKey = GetAnyKey();
		}
		else{
			throw new Exception("No player keyboard config object found in InputController.");
		}
	}

	/// <summary>
	/// Merges a second input source into playerInput, which should already hold the primary source
	/// for this frame. Directions are taken from pInput only where the current one is None, so the
	/// current source wins any conflict. Buttons OR their three flags.
	/// </summary>
	protected void MixPlayerInputWith(PlayerInput pInput)
	{
		if(playerInput.characterMovement == InputDirection.None)
		{
			playerInput.characterMovement = pInput.characterMovement;
		}
		if(playerInput.characterAttack == InputDirection.None)
		{
			playerInput.characterAttack = pInput.characterAttack;
		}
		
		playerInput.basicAction_A = MixButtonData(playerInput.basicAction_A,pInput.basicAction_A);
		playerInput.basicAction_B = MixButtonData(playerInput.basicAction_B,pInput.basicAction_B);
		playerInput.basicAction_C = MixButtonData(playerInput.basicAction_C,pInput.basicAction_C);
		playerInput.skillMode = MixButtonData(playerInput.skillMode,pInput.skillMode);
		playerInput.skill_A = MixButtonData(playerInput.skill_A,pInput.skill_A);
		playerInput.skill_B = MixButtonData(playerInput.skill_B,pInput.skill_B);
		playerInput.skill_C = MixButtonData(playerInput.skill_C,pInput.skill_C);
		playerInput.ultimate = MixButtonData(playerInput.ultimate,pInput.ultimate);
		playerInput.item_A = MixButtonData(playerInput.item_A,pInput.item_A);
		playerInput.item_B = MixButtonData(playerInput.item_B,pInput.item_B);
		playerInput.item_C = MixButtonData(playerInput.item_C,pInput.item_C);
		playerInput.item_D = MixButtonData(playerInput.item_D,pInput.item_D);
		playerInput.battlePause = MixButtonData(playerInput.battlePause,pInput.battlePause);
		playerInput.battleExit = MixButtonData(playerInput.battleExit,pInput.battleExit);
		playerInput.dodge = MixButtonData(playerInput.dodge,pInput.dodge);
		playerInput.flipCharacter = MixButtonData(playerInput.flipCharacter,pInput.flipCharacter);
		playerInput.guard = MixButtonData(playerInput.guard,pInput.guard);
		playerInput.changeCharacter = MixButtonData(playerInput.changeCharacter,pInput.changeCharacter);
		playerInput.worldSkill = MixButtonData(playerInput.worldSkill,pInput.worldSkill);
		playerInput.worldAction = MixButtonData(playerInput.worldAction,pInput.worldAction);
		playerInput.worldMap = MixButtonData(playerInput.worldMap,pInput.worldMap);
		playerInput.gameMenu = MixButtonData(playerInput.gameMenu,pInput.gameMenu);
		// The menu aliases are recomputed from the merged world actions, so these lines must stay
		// after the merges they copy.
		playerInput.gameMenuButton_0 = playerInput.worldAction;
		playerInput.gameMenuButton_1 = playerInput.worldSkill;
		playerInput.gameMenuButton_2 = playerInput.gameMenu;
		playerInput.gameMenuButton_3 = playerInput.worldMap;
		playerInput.trap_A = MixButtonData(playerInput.trap_A,pInput.trap_A);
		playerInput.trap_B = MixButtonData(playerInput.trap_B,pInput.trap_B);
		playerInput.trap_X = MixButtonData(playerInput.trap_X,pInput.trap_X);
		playerInput.trap_Y = MixButtonData(playerInput.trap_Y,pInput.trap_Y);
		playerInput.trap_LT = MixButtonData(playerInput.trap_LT,pInput.trap_LT);
		playerInput.trap_RT = MixButtonData(playerInput.trap_RT,pInput.trap_RT);
		playerInput.trap_LB = MixButtonData(playerInput.trap_LB,pInput.trap_LB);
		playerInput.trap_RB = MixButtonData(playerInput.trap_RB,pInput.trap_RB);

		playerInput.anyKey = MixButtonData(playerInput.anyKey,pInput.anyKey);
	}
	
	/// <summary>
	/// Field-wise OR: a flag is set if either side has it. Example: A held and B released this
	/// frame gives pressed=true and up=true in the same result.
	/// </summary>
	protected ButtonData MixButtonData(ButtonData dataA,ButtonData dataB)
	{
		return new ButtonData{
			buttonDown = dataA.buttonDown || dataB.buttonDown,
			buttonUp = dataA.buttonUp || dataB.buttonUp,
			buttonPressed = dataA.buttonPressed || dataB.buttonPressed
		};
	}

	/// <summary>
	/// Field-wise AND: a flag is set only when both sides report it. Get2CustomInputs uses this to
	/// require two bindings together.
	/// </summary>
	protected ButtonData ExclusiveMixButtonData(ButtonData dataA,ButtonData dataB)
	{
		return new ButtonData{
			buttonDown = dataA.buttonDown && dataB.buttonDown,
			buttonUp = dataA.buttonUp && dataB.buttonUp,
			buttonPressed = dataA.buttonPressed && dataB.buttonPressed
		};
	}

	/// <summary>
	/// Sets both directions to None and every button, including the menu aliases and anyKey, to
	/// all-false.
	/// </summary>
	protected void ResetInputData()
	{
		playerInput.characterMovement = InputDirection.None;
		playerInput.characterAttack = InputDirection.None;
		
		playerInput.basicAction_A = GetNoInput();
		playerInput.basicAction_B = GetNoInput();
		playerInput.basicAction_C = GetNoInput();
		playerInput.skillMode = GetNoInput();
		playerInput.skill_A = GetNoInput();
		playerInput.skill_B = GetNoInput();
		playerInput.skill_C = GetNoInput();
		playerInput.ultimate = GetNoInput();
		playerInput.item_A = GetNoInput();
		playerInput.item_B = GetNoInput();
		playerInput.item_C = GetNoInput();
		playerInput.item_D = GetNoInput();
		playerInput.battlePause = GetNoInput();
		playerInput.battleExit = GetNoInput();
		playerInput.dodge = GetNoInput();
		playerInput.guard = GetNoInput();
		playerInput.changeCharacter = GetNoInput();
		playerInput.flipCharacter = GetNoInput();
		playerInput.worldSkill = GetNoInput();
		playerInput.worldAction = GetNoInput();
		playerInput.worldMap = GetNoInput();
		playerInput.gameMenu = GetNoInput();
		playerInput.gameMenuButton_0 = GetNoInput();
		playerInput.gameMenuButton_1 = GetNoInput();
		playerInput.gameMenuButton_2 = GetNoInput();
		playerInput.gameMenuButton_3 = GetNoInput();
		playerInput.trap_A = GetNoInput();
		playerInput.trap_B = GetNoInput();
		playerInput.trap_X = GetNoInput();
		playerInput.trap_Y = GetNoInput();
		playerInput.trap_LT = GetNoInput();
		playerInput.trap_RT = GetNoInput();
		playerInput.trap_LB = GetNoInput();
		playerInput.trap_RB = GetNoInput();

		playerInput.anyKey = GetNoInput();
	}

	/// <summary>
	/// Fields are assigned one by one into an unassigned local, which compiles only because
	/// ButtonData is a struct. All three fields must be set before it is returned.
	/// </summary>
	protected ButtonData GetNoInput()
	{
		ButtonData data;
		data.buttonDown = false;
		data.buttonPressed = false;
		data.buttonUp = false;
		return data;
	}

	protected Vector2 GetNoStick()
	{
		Vector2 returnValue = new Vector2(0.0f,0.0f);
		return returnValue;
	}

	/// <summary>
	/// buttonUp is always false because Unity offers anyKey and anyKeyDown but no any-key release
	/// query.
	/// </summary>
	protected ButtonData GetAnyKey()
	{
		ButtonData inputData;
		inputData.buttonDown = Input.anyKeyDown;
		inputData.buttonPressed = Input.anyKey;
		inputData.buttonUp = false;
		return inputData;
	}

	/// <summary>
	/// Reads the left stick unsmoothed from the AxisX and AxisY axes. Each component is zeroed on
	/// its own when its magnitude is below 0.5, so (0.3, -0.8) becomes (0, -0.8) and 0.5 itself
	/// passes through.
	/// </summary>
	protected Vector2 GetStickInput()
	{
		float deadZone = 0.5f;
		float x, y;
		
		Vector2 leftStick = new Vector2(Input.GetAxisRaw("AxisX"),Input.GetAxisRaw ("AxisY"));
		
		if(Mathf.Abs(leftStick.x) < deadZone)
		x = 0.0f;
		else
		x = leftStick.x;
		
		if(Mathf.Abs(leftStick.y) < deadZone)
		y = 0.0f;
		else
		y = leftStick.y;
		
		leftStick = new Vector2(x,y);
		
		return leftStick;
	}

	/// <summary>
	/// Picks the right stick's axis names by platform. Windows and Linux use Axis4NoInv and
	/// Axis5Inv, the macOS player uses Axis3NoInv and Axis4NoInv, and any other platform keeps the
	/// first read. The per-component 0.5 dead zone follows.
	/// </summary>
	protected Vector2 GetStick2Input()
	{
		float deadZone = 0.5f;
		float x, y;

		Vector2 rightStick = new Vector2(Input.GetAxisRaw("Axis4NoInv"),Input.GetAxisRaw ("Axis5Inv"));
		
		if(Application.platform == RuntimePlatform.WindowsPlayer ||  Application.platform ==  RuntimePlatform.WindowsEditor)
		{
			rightStick = new Vector2(Input.GetAxisRaw("Axis4NoInv"),Input.GetAxisRaw ("Axis5Inv"));
		}
		else if(Application.platform == RuntimePlatform.OSXPlayer)
		{
			rightStick = new Vector2(Input.GetAxisRaw("Axis3NoInv"),Input.GetAxisRaw ("Axis4NoInv"));
		}
		else if (Application.platform ==  RuntimePlatform.LinuxPlayer)
		{
			rightStick = new Vector2(Input.GetAxisRaw("Axis4NoInv"),Input.GetAxisRaw ("Axis5Inv"));
		}
		
		if(Mathf.Abs(rightStick.x) < deadZone)
		x = 0.0f;
		else
		x = rightStick.x;
		
		if(Mathf.Abs(rightStick.y) < deadZone)
		y = 0.0f;
		else
		y = rightStick.y;
		
		rightStick = new Vector2(x,y);
		
		return rightStick;
	}

	/// <summary>
	/// Reads the right stick from Axis3NoInv and Axis6Inv with no platform check, then applies the
	/// same 0.5 dead zone per component.
	/// </summary>
	protected Vector2 GetStick2InputPS4()
	{
		float deadZone = 0.5f;
		float x, y;
		Vector2 rightStick = new Vector2(Input.GetAxisRaw("Axis3NoInv"),Input.GetAxisRaw ("Axis6Inv"));

		if(Mathf.Abs(rightStick.x) < deadZone)
		x = 0.0f;
		else
		x = rightStick.x;
		
		if(Mathf.Abs(rightStick.y) < deadZone)
		y = 0.0f;
		else
		y = rightStick.y;
		
		rightStick = new Vector2(x,y);
		
		return rightStick;
	}

	/// <summary>
	/// Reads the d-pad from Axis6NoInv and Axis7NoInv. Components below 0.5 in magnitude are
	/// zeroed, as for the sticks.
	/// </summary>
	protected Vector2 GetDPadInput()
	{
		float deadZone = 0.5f;
		float x, y;
		
		Vector2 dPad = new Vector2(Input.GetAxisRaw("Axis6NoInv"),Input.GetAxisRaw ("Axis7NoInv"));
		
		if(Mathf.Abs(dPad.x) < deadZone)
		x = 0.0f;
		else
		x = dPad.x;
		
		if(Mathf.Abs(dPad.y) < deadZone)
		y = 0.0f;
		else
		y = dPad.y;
		
		dPad = new Vector2(x,y);
		
		return dPad;
	}

	/// <summary>
	/// Tests Up, Down, Right, Left in turn on disjoint regions, so each nonzero vector gets exactly
	/// one direction. Diagonals fall to one side by sign: (1,1) is Right, (-1,1) is Up, (1,-1) is
	/// Down, (-1,-1) is Left and (0,0) is None. Magnitude is ignored, so callers should pass
	/// dead-zoned vectors.
	/// </summary>
	protected InputDirection GetDirectionFromVector(Vector2 myVector)
	{
		//Posible direcciones del analogo
		if(myVector.x <= 0.0f && myVector.y > 0.0f)
		return InputDirection.Up;
		if(myVector.x >= 0.0f && myVector.y < 0.0f)
		return InputDirection.Down;
		if(myVector.x > 0.0f && myVector.y >= 0.0f)
		return InputDirection.Right;
		if(myVector.x < 0.0f && myVector.y <= 0.0f)
		return InputDirection.Left;
		return InputDirection.None;
	}

	/// <summary>
	/// Dispatches on the binding string: names containing "Button" are read as Unity buttons, and
	/// names containing "Axis" are read as axes, using the threshold and the caller's previous
	/// buttonData for edges. "Button" is tested first, so a name containing both words is treated
	/// as a button. Any other name yields no input.
	/// </summary>
	protected ButtonData GetCustomInput(ButtonData buttonData,string button,float axisThreshold)
	{
		if(button.Contains("Button"))
		{
			return GetButtonInput(button);
		}
		else if(button.Contains("Axis"))
		{
			return GetAxisInput(buttonData,button,axisThreshold);
		}
		else
		{
			ButtonData data = new ButtonData{
				buttonDown = false,
				buttonPressed = false,
				buttonUp = false
			};
			return data;
		}
	}

	/// <summary>
	/// Both reads receive the same previous buttonData, which is the combined result. An axis
	/// binding's edges are therefore judged against the pair's state, not its own.
	/// </summary>
	protected ButtonData Get2CustomInputs(ButtonData buttonData,string button1, float axisThreshold1,string button2, float axisThreshold2)
	{
		return ExclusiveMixButtonData(GetCustomInput(buttonData,button1,axisThreshold1),GetCustomInput(buttonData,button2,axisThreshold2));
	}

	/// <summary>
	/// Gates a custom binding on the attack direction: pressed only while the binding is held and
	/// characterAttack equals direction.
	/// </summary>
	protected ButtonData GetAttackAndCustomInput(InputDirection direction,ButtonData buttonData,string button,float axisThreshold)
	{
		ButtonData options = GetCustomInput(buttonData,button,axisThreshold);
		ButtonData data = new ButtonData();

		data.buttonUp = options.buttonUp;
		// buttonDown is set whenever the binding is down or held with the direction matching and
		// no release this frame, so it stays true on every frame of the hold, not just the first.
		data.buttonDown = (options.buttonDown || options.buttonPressed) && playerInput.characterAttack == direction && !data.buttonUp;
		data.buttonPressed = options.buttonPressed && playerInput.characterAttack == direction;

		return data;
	}

	/// <summary>
	/// Maps Unity's three per-frame button queries straight onto the flags.
	/// </summary>
	protected ButtonData GetButtonInput(string button)
	{
		return new ButtonData{
			buttonDown = Input.GetButtonDown(button),
			buttonUp = Input.GetButtonUp(button),
			buttonPressed = Input.GetButton(button)
		};
	}

	/// <summary>
	/// Each flag also requires the smoothed axis to be strictly above the threshold, whatever its
	/// sign. The axis acts as a modifier held with the button.
	/// </summary>
	protected ButtonData GetButtonAndAxisInput(string button,string axis,float axisThreshold)
	{
		return new ButtonData{
			buttonDown = Input.GetAxis(axis) > axisThreshold && Input.GetButtonDown(button),
			buttonUp = Input.GetAxis(axis) > axisThreshold && Input.GetButtonUp(button),
			buttonPressed = Input.GetAxis(axis) > axisThreshold && Input.GetButton(button)
		};
	}

	/// <summary>
	/// Builds button edges from a smoothed axis plus attack direction, with currentButton as the
	/// previous frame's state. Down fires only on the first frame the axis exceeds the threshold
	/// with the direction matching. Up fires once the button was pressed and then the axis falls
	/// below the threshold or the direction changes.
	/// </summary>
	protected ButtonData GetAttackAndAxisInput(ButtonData currentButton,InputDirection direction,string axis,float axisThreshold)
	{
		return new ButtonData{
			buttonDown = !currentButton.buttonPressed &&  (Input.GetAxis(axis) > axisThreshold) && playerInput.characterAttack == direction ,
			buttonUp = currentButton.buttonPressed && (Input.GetAxis(axis) < axisThreshold || playerInput.characterAttack != direction),
			buttonPressed = (Input.GetAxis(axis) > axisThreshold) && playerInput.characterAttack == direction
		};
	}

	/// <summary>
	/// Same gating as GetAttackAndCustomInput, but it reads a Unity button directly. Down also
	/// stays true while the button is held with the direction matching.
	/// </summary>
	protected ButtonData GetAttackAndbuttonInput(InputDirection direction,string button)
	{
		ButtonData data = new ButtonData();

		data.buttonUp =  Input.GetButtonUp(button);
		data.buttonDown = (Input.GetButtonDown(button) ||Input.GetButton(button)) && playerInput.characterAttack == direction &&  !data.buttonUp;
		data.buttonPressed = Input.GetButton(button) && playerInput.characterAttack == direction;
		return data;
	}

	/// <summary>
	/// Treats two buttons as a chord. Up is set if either is released, pressed only while both are
	/// held, and down while each is down or held and neither was released.
	/// </summary>
	protected ButtonData Get2ButtonsInput(string button, string button2)
	{
		ButtonData data = new ButtonData();

		data.buttonUp =  Input.GetButtonUp(button) || Input.GetButtonUp(button2);
		data.buttonDown = (Input.GetButtonDown(button) ||Input.GetButton(button)) && (Input.GetButtonDown(button2) ||Input.GetButton(button2))&&  !data.buttonUp;
		data.buttonPressed = Input.GetButton(button) && Input.GetButton(button2);
		return data;
	}

	/// <summary>
	/// Synthesizes button edges from an axis, which Unity reports only as a value, by comparing it
	/// with the caller's previous ButtonData. The caller must feed the returned value back as
	/// button on the next frame, or down will repeat.
	/// </summary>
	protected ButtonData GetAxisInput(ButtonData button,string axis,float axisThreshold)
	{
		ButtonData data = new ButtonData();
		bool axisCondition = false;
		// A positive threshold needs the axis above it. Zero or negative needs it below, so -0.5
		// catches pushes toward the negative end and 0 catches any negative value.
		if(axisThreshold > 0.0f)
			axisCondition = Input.GetAxis(axis) > axisThreshold;
		else
			axisCondition = Input.GetAxis(axis) < axisThreshold;

		// Trace with threshold 0.5 starting unpressed: axis 0.8 gives down+pressed, the next frame
		// at 0.8 gives pressed only, and a frame at 0.2 gives up only.
		if(axisCondition)
		{
			if(button.buttonPressed)
			{
				data.buttonDown = false;
				data.buttonPressed = true;
				data.buttonUp = false;
			}
			else
			{
				data.buttonDown = true;
				data.buttonPressed = true;
				data.buttonUp = false;
			}
		}
		else if(button.buttonPressed)
		{
			data.buttonDown = false;
			data.buttonPressed = false;
			data.buttonUp = true;
		}
		else
		{
			data.buttonDown = false;
			data.buttonPressed = false;
			data.buttonUp = false;
		}

		return data;
	}


	/// <summary>
	/// Folds every key of a binding into one chord state. Null or empty arrays give all-false.
	/// </summary>
	protected ButtonData GetKeyboardInput(KeyCode[] keys)
	{
		ButtonData buttonData = new ButtonData();

		if(keys != null && keys.Length > 0)
		{
			for(int i = 0; i < keys.Length;i++)
			{
				if(i == 0)
				{
					// The first key's state seeds the result, so a single-key binding reports
					// Unity's key state unchanged.
					buttonData = GetKeyInput(keys[i]);
				}
				else
				{
					ButtonData newData = GetKeyInput(keys[i]);
					buttonData.buttonUp = buttonData.buttonUp || newData.buttonUp;
					// Up is set if any key released. Down needs every key down or held and no
					// release, and pressed needs every key held. With two or more keys, down
					// therefore stays true on every frame the whole chord is held. Example: Ctrl
					// held and S pressed this frame gives down and pressed.
					buttonData.buttonDown = (buttonData.buttonDown|| buttonData.buttonPressed) && (newData.buttonDown|| newData.buttonPressed) && !buttonData.buttonUp;
					buttonData.buttonPressed = buttonData.buttonPressed && newData.buttonPressed;
				}
			}
		}
		// A down without pressed loses its down flag, so callers can rely on down implying
		// pressed.
		if(!buttonData.buttonPressed && buttonData.buttonDown)
		{
			buttonData.buttonDown = false;
		}
		return buttonData;
	}

	protected ButtonData GetKeyInput(KeyCode key)
	{
		return new ButtonData{
			buttonDown = Input.GetKeyDown(key),
			buttonUp = Input.GetKeyUp(key),
			buttonPressed = Input.GetKey(key)
		};
	}

	/// <summary>
	/// Only held state counts, and each direction may itself be a chord. Without a config it
	/// returns None instead of throwing.
	/// </summary>
	protected InputDirection GetDirectionFromKeyboard(KeyboardDirectionType type)
	{
		if(playerKeyboardConfig != null)
		{
			bool direction1Pressed,direction2Pressed,direction3Pressed,direction4Pressed;
			if(type == KeyboardDirectionType.Movement)
			{
				direction1Pressed = GetKeyboardInput(playerKeyboardConfig.characterMovement_Up).buttonPressed;
				direction2Pressed = GetKeyboardInput(playerKeyboardConfig.characterMovement_Down).buttonPressed;
				direction3Pressed = GetKeyboardInput(playerKeyboardConfig.characterMovement_Left).buttonPressed;
				direction4Pressed = GetKeyboardInput(playerKeyboardConfig.characterMovement_Right).buttonPressed;
			}
			else // KeyboardDirectionType.Attack
			{
				direction1Pressed = GetKeyboardInput(playerKeyboardConfig.characterAttack_Up).buttonPressed;
				direction2Pressed = GetKeyboardInput(playerKeyboardConfig.characterAttack_Down).buttonPressed;
				direction3Pressed = GetKeyboardInput(playerKeyboardConfig.characterAttack_Left).buttonPressed;
				direction4Pressed = GetKeyboardInput(playerKeyboardConfig.characterAttack_Right).buttonPressed;
			}
			
			// The first held direction in the order Up, Down, Left, Right wins, so Up+Right gives
			// Up and opposite keys never cancel.
			if(direction1Pressed)
			{
				return InputDirection.Up;
			}
			if(direction2Pressed)
			{
				return InputDirection.Down;
			}
			if(direction3Pressed)
			{
				return InputDirection.Left;
			}
			if(direction4Pressed)
			{
				return InputDirection.Right;
			}
			
			return InputDirection.None;
		}
		return InputDirection.None;
	}

	#region EasterEggCode
	/// <summary>
	/// Matches two fixed key sequences, one key-down event at a time. codeCounter is the index of
	/// the next expected key, and codePoint selects the sequence: 0 for zalvazoCode, 1 for
	/// btModeCode, -1 after a reset. At index 0 either sequence may start. btModeCode keys count
	/// only while the FSM state is NodeWorld.
	/// </summary>
	private void GetInputForCodes()
	{
		if(codeCounter == 0)
		{
			if(Input.GetKeyDown((KeyCode)((int)zalvazoCode[codeCounter])))
			{
				if(codeCounter < zalvazoCode.Length - 1)
				{
					codeCounter++;
					codePoint = 0;
				}
			}
			else if(Input.GetKeyDown((KeyCode)((int)btModeCode[codeCounter])) && FSM.currentState.current == FSM.State.NodeWorld)
			{
				// Starting the second sequence records codePoint 1 so later steps compare against
				// btModeCode.
				if(codeCounter < btModeCode.Length - 1)
				{
					codeCounter++;
					codePoint = 1;
				}
			}
		}
		else 
		{
			// Mid-sequence, only the key at codeCounter of the chosen sequence advances it.
			if(codePoint == 0 && Input.GetKeyDown((KeyCode)((int)zalvazoCode[codeCounter])))
			{
				if(codeCounter < zalvazoCode.Length - 1)
				{
					codeCounter ++;
				}
				else
				{
					// Finishing wraps codeCounter to 0 and leaves codePoint as it was, which has
					// no effect because the index-0 branch never reads codePoint. Each completion
					// flips the mode.
					codeCounter = 0;
					zalvazoModeActive = !zalvazoModeActive;
				}
			}
			else if(codePoint == 1 && Input.GetKeyDown((KeyCode)((int)btModeCode[codeCounter])) && FSM.currentState.current == FSM.State.NodeWorld)
			{
				if(codeCounter < btModeCode.Length - 1)
				{
					codeCounter ++;
				}
				else
				{
					codeCounter = 0;
					// The GameInfo fields for the destination zone, link position, facing and new
					// party are written before changeZone is set, so they are in place whenever
					// the flag is acted on.
					GameInfo.current.dungeonSceneName = "BattleTesting";
					GameInfo.current.zoneLinkNodePosition = new IntVector3(1,0,0);
					GameInfo.current.zoneLinkFacing = GameInfo.current.returnNode.tempFacing; 
					GameInfo.current.currentParty = new PartyController("Galina","Stalos","Berani");
					SceneController.scene.changeZone = true;
				}
			}
			else if(Input.anyKeyDown)
			{
				// Any other key-down mid-sequence drops progress. codePoint -1 matches neither
				// branch until index 0 picks a sequence again.
				codeCounter = 0;
				codePoint = -1;
			}
		}
	}

	/// <summary>
	/// While the toggled mode is on and the FSM is in Battle, holding F8 sets hp to 0 on every
	/// active enemy of the board, then sets zalvazoModeCD to 0.5. That value blocks further use
	/// until it reaches 0 or below, and this method does not decrease it.
	/// </summary>
	private void GetZalvazoCodeInput()
	{
		if(zalvazoModeActive && FSM.currentState.current == FSM.State.Battle)
		{
			// The board is found through the scene object named "NewBattle3D(Clone)" and its child
			// "Board". If that object is absent, boardController stays null and nothing happens.
			GameObject battle = GameObject.Find("NewBattle3D(Clone)");
			BoardController boardController = null;
			if(battle != null)
			{
				boardController = battle.transform.Find("Board").GetComponent<BoardController>();
			}
			if(boardController != null && Input.GetKey(KeyCode.F8) && zalvazoModeCD <= 0.0f)
			{
				List<CharacterController> enemies = boardController.activeEnemies;
				for(int i = 0; i < enemies.Count;i++)
				{
					enemies[i].stats.hp = 0.0f;
				}
				zalvazoModeCD = 0.5f;
			}
		}
	}
	#endregion

	/// <summary>
	/// Maps an icon type to its sprite field. Face, back, start, shoulder and trigger buttons
	/// switch to the PS4 sprites when ps4_Controller is 1. Sticks, the d-pad and stick directions
	/// use one sprite for both pad kinds, and unlisted types return null.
	/// </summary>
	private Sprite GetGamePadButtonIcon (InputButtonIcon iconType)
	{
		switch (iconType) {
		case InputButtonIcon.buttonA:
		{
			if (ps4_Controller == 1)
				return buttonPS4_X;
			else
				return buttonA;
		}
		case InputButtonIcon.buttonB:
		{
			if (ps4_Controller == 1)
				return buttonPS4_Circle;
			else
				return buttonB;
		}
		case InputButtonIcon.buttonX:
		{
			if (ps4_Controller == 1)
				return buttonPS4_Square;
			else
				return buttonX;
		}
		case InputButtonIcon.buttonY:
		{
			if (ps4_Controller == 1)
				return buttonPS4_Triangle;
			else
				return buttonY;
		}
		case InputButtonIcon.leftStick:
		{
				return leftStick;
		}
		case InputButtonIcon.rightStick:
		{
				return rightStick;
		}
		case InputButtonIcon.dPad:
		{
				return dPad;
		}
		case InputButtonIcon.buttonBack:
		{
			if (ps4_Controller == 1)
				return buttonPS4_Touchpad;
			else
				return buttonBack;
		}
		case InputButtonIcon.buttonStart:
		{
			if (ps4_Controller == 1)
				return buttonPS4_Options;
			else
				return buttonStart;
		}
		case InputButtonIcon.buttonLB:
		{
			if (ps4_Controller == 1)
				return buttonPS4_L1;
			else
				return buttonLB;
		}
		case InputButtonIcon.buttonLT:
		{
			if (ps4_Controller == 1)
				return buttonPS4_L2;
			else
				return buttonLT;
		}
		case InputButtonIcon.buttonRB:
		{
			if (ps4_Controller == 1)
				return buttonPS4_R1;
			else
				return buttonRB;
		}
		case InputButtonIcon.buttonRT:
		{
			if (ps4_Controller == 1)
				return buttonPS4_R2;
			else
				return buttonRT;
		}
		case InputButtonIcon.LeftStick_UP:
		{
			return leftStick_UP;
		}
		case InputButtonIcon.LeftStick_DOWN:
		{
			return leftStick_DOWN;
		}
		case InputButtonIcon.LeftStick_LEFT:
		{
			return leftStick_LEFT;
		}
		case InputButtonIcon.LeftStick_RIGHT:
		{
			return leftStick_RIGHT;
		}
		case InputButtonIcon.RightStick_UP:
		{
			return rightStick_UP;
		}
		case InputButtonIcon.RightStick_DOWN:
		{
			return rightStick_DOWN;
		}
		case InputButtonIcon.RightStick_LEFT:
		{
			return rightStick_LEFT;
		}
		case InputButtonIcon.RightStick_RIGHT:
		{
			return rightStick_RIGHT;
		}
		default:
			return null;
		}
	}
}
