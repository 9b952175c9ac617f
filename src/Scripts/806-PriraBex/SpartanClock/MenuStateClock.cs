/*
 * Runs the clock puzzle menu on screen 4. Entry finds the ClockMechanism under "SadaaClock" in the
 * current node's first child, fills the helper row with button prompts and localized labels, and
 * makes every ring appear. Up and down change the clock's hour. Left and right rotate the ring at
 * the current hour unless the clock is already rotating. The world skill button returns to the
 * node world. After each hour change, the figurine label shows the localized name of the ring at
 * the new hour. Exit hides the rings and the screen and records GameMenu as the last state.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuStateClock : GameState
{
	private GameObject menuScreen;

	public Sprite[] buttons;

	private Image helperImage0;

	private Image helperImage1;

	private Image helperImage2;

	private Image helperImage3;

	private Image helperImage4;

	private Text helperText0;

	private Text helperText1;

	private Text helperText2;

	private Text helperText3;

	private Text helperText4;

	private Text figName;

	public ClockMechanism clock;

	private int silverHandIndex;

	private int goldHandIndex;

	/// <summary>
	/// Countdown between accepted direction inputs. It is set to cooldown (1 second) after each
	/// action and forced to -1 whenever no direction is held, so holding a direction is throttled
	/// but a fresh press acts at once.
	/// </summary>
	private float _cd;

	private float cooldown = 1f;

	public override void OnStateEnter()
	{
		this.clock = GameInfo.current.node.transform.GetChild(0).Find("SadaaClock").GetComponent<ClockMechanism>();
		this.menuScreen = FSM.currentState.screen[4];
		this.helperText0 = this.menuScreen.transform.Find("Helpers").Find("Image (0)").Find("Text").GetComponent<Text>();
		this.helperText1 = this.menuScreen.transform.Find("Helpers").Find("Image (1)").Find("Text").GetComponent<Text>();
		this.helperText2 = this.menuScreen.transform.Find("Helpers").Find("Image (2)").Find("Text").GetComponent<Text>();
		this.helperText3 = this.menuScreen.transform.Find("Helpers").Find("Image (3)").Find("Text").GetComponent<Text>();
		this.helperText4 = this.menuScreen.transform.Find("Helpers").Find("Image (4)").Find("Text").GetComponent<Text>();
		this.figName = this.menuScreen.transform.Find("Helpers").Find("FigImage").Find("FigName").GetComponent<Text>();
		this.helperImage0 = this.menuScreen.transform.Find("Helpers").Find("Image (0)").GetComponent<Image>();
		this.helperImage1 = this.menuScreen.transform.Find("Helpers").Find("Image (1)").GetComponent<Image>();
		this.helperImage2 = this.menuScreen.transform.Find("Helpers").Find("Image (2)").GetComponent<Image>();
		this.helperImage3 = this.menuScreen.transform.Find("Helpers").Find("Image (3)").GetComponent<Image>();
		this.helperImage4 = this.menuScreen.transform.Find("Helpers").Find("Image (4)").GetComponent<Image>();
		// Both hand indexes are set to 0 on entry, which selects the prompt branches and lets
		// HourUp and HourDown act.
		this.goldHandIndex = 0;
		if (this.goldHandIndex == -1)
		{
			this.helperImage0.color = new Color(0f, 0f, 0f, 0f);
			this.helperText0.text = string.Empty;
		}
		else
		{
			// The helper image is made fully transparent before a button prompt is attached to its
			// object.
			this.helperImage0.color = new Color(0f, 0f, 0f, 0f);
			InputController.current.SetPopupButtonImage("HelperButton0", this.helperImage0.gameObject, InputController.InputButtonType.Movement_Down, false, true);
			InputController.current.SetPopupButtonImage("HelperButton3", this.helperImage3.gameObject, InputController.InputButtonType.Movement_Up, false, true);
			this.helperText0.text = LocalizedText.LocalizeCode("CLOCK_RAIL");
		}
		this.silverHandIndex = 0;
		if (this.silverHandIndex == -1)
		{
			this.helperImage1.color = new Color(0f, 0f, 0f, 0f);
			this.helperText1.text = string.Empty;
		}
		else
		{
			this.helperImage1.color = new Color(0f, 0f, 0f, 0f);
			InputController.current.SetPopupButtonImage("HelperButton1", this.helperImage1.gameObject, InputController.InputButtonType.Movement_Right, false, true);
			InputController.current.SetPopupButtonImage("HelperButton4", this.helperImage4.gameObject, InputController.InputButtonType.Movement_Left, false, true);
			this.helperText1.text = LocalizedText.LocalizeCode("CLOCK_ROT");
		}
		this.helperImage2.color = new Color(0f, 0f, 0f, 0f);
		InputController.current.SetPopupButtonImage("HelperButton2", this.helperImage2.gameObject, InputController.InputButtonType.WorldSkill, false, true);
		this.helperText2.text = LocalizedText.LocalizeCode("MN_BACK");
		// Helpers 3 and 4 only carry the opposite-direction button images, so texts 0 and 1 each
		// describe a pair of buttons.
		this.helperText3.text = string.Empty;
		this.helperText4.text = string.Empty;
		this.menuScreen.SetActive(true);
		this.FiguresAppear();
	}

	public override void OnStateExit()
	{
		this.FiguresDesappear();
		this.menuScreen.SetActive(false);
		GameInfo.current.lastState = GameInfo.GameState.GameMenu;
	}

	public override void OnStateUpdate()
	{
		if (this._cd > 0f)
		{
			this._cd -= Time.deltaTime;
		}
		else if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Up)
		{
			this.HourUp();
			this._cd = this.cooldown;
		}
		else if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Down)
		{
			this.HourDown();
			this._cd = this.cooldown;
		}
		else if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Left)
		{
			// While a rotation is running, _cd is not set, so a held direction is tried again
			// every frame until the rotation finishes.
			if (!this.clock.rotating)
			{
				this.clock.rings[this.clock.hour].RotateCounterClockWise();
				this._cd = this.cooldown;
			}
		}
		else if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Right)
		{
			if (!this.clock.rotating)
			{
				this.clock.rings[this.clock.hour].RotateClockWise();
				this._cd = this.cooldown;
			}
		}
		else if (InputController.current.playerInput.worldSkill.buttonDown)
		{
			FSM.currentState.ChangeState(FSM.State.NodeWorld);
		}
		// Releasing all directions cancels any remaining countdown.
		if (InputController.current.playerInput.characterMovement == InputController.InputDirection.None)
		{
			this._cd = -1f;
		}
	}

	private void HourUp()
	{
		if (this.goldHandIndex != -1)
		{
			this.clock.AddHour();
			this.figName.text = this.SetFigurineName();
		}
	}

	private void HourDown()
	{
		if (this.silverHandIndex != -1)
		{
			this.clock.RemoveHour();
			this.figName.text = this.SetFigurineName();
		}
	}

	/// <summary>
	/// Scans the player inventory for slots whose item data name matches the gold or silver hand.
	/// It returns the last matching index, or -1 when none matches.
	/// </summary>
	private int FindHandClock(bool gold)
	{
		int result = -1;
		string handName;
		if (gold)
		{
			handName = "ClockHand-Gold";
		}
		else
		{
			handName = "ClockHand-Silver";
		}
		for (int i = 0; i < GameInfo.current.playerInventory.slots.Count; i++)
		{
			if (GameInfo.current.playerInventory.slots[i].data.name == handName)
			{
				result = i;
			}
		}
		return result;
	}

	/// <summary>
	/// Shows each ring and sets the label to the figurine name for the current hour.
	/// </summary>
	private void FiguresAppear()
	{
		for (int i = 0; i < this.clock.rings.Length; i++)
		{
			this.clock.rings[i].RingAppear();
		}
		this.figName.text = this.SetFigurineName();
	}

	private void FiguresDesappear()
	{
		for (int i = 0; i < this.clock.rings.Length; i++)
		{
			this.clock.rings[i].RingDissapear();
		}
	}

	/// <summary>
	/// Localizes the locCode of the ring at clock.hour, which must be a valid index into rings.
	/// </summary>
	private string SetFigurineName()
	{
		string result = string.Empty;
		result = LocalizedText.LocalizeCode(this.clock.rings[this.clock.hour].locCode);
		return result;
	}
}
