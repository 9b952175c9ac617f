/*
 * Drives a menu page that lists up to ten entries from the controller's Diary-mode owner list and
 * shows the chosen entry's text in a scroll view. OnStateEnter caches UI references by child path
 * under the "Diary" object of screen[1], resets the selection and scrolling, and registers the
 * helper button prompts. The first OnStateUpdate fills the slot labels. Later updates run in one
 * of two modes chosen by pageSelected: list browsing, with wrap-around steps and an input
 * cooldown, or reading, where up and down nudge the scrollbar. OnStateExit restores the slots and
 * hides the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using TMPro;

public class MenuStateDiary : GameState
{
	private GameObject menuScreen;
	private GameObject scrollView;
	private bool itemsSet;
	/// <summary>
	/// Ten slots, matching the children "Titles1" to "Titles10". OnStateEnter chains Transform.Find
	/// by name, so a missing child makes the lookup throw.
	/// </summary>
	private GameObject[] infoBg = new GameObject[10];
	/// <summary>
	/// Local positions cached on entry so that OnStateExit can put the selected slot back where it
	/// started.
	/// </summary>
	private Vector3[] infoBgPositions = new Vector3[10];
	private Text[] characterName = new Text[10];
	private Text[] characterNum = new Text[10];

	private Scrollbar scrollBar;
	private Text characterDescription;
	private Text turnNum;
	private Text turnTitle;
	private int index;
	/// <summary>
	/// Set whenever the highlighted index moves, so the next list-mode update refreshes the titles
	/// and clears the description.
	/// </summary>
	private bool pageChanged = true;
	private BestdiaryController bestiaryController;
	/// <summary>
	/// Chooses the OnStateUpdate branch: false for list navigation, true for reading the opened
	/// entry.
	/// </summary>
	private bool pageSelected;
	/// <summary>
	/// Seconds left before list navigation accepts another step. It counts down only in list mode
	/// and is reset to 0.25 after each move.
	/// </summary>
	private float inputCD = 0.2f;

	private Image Handler_UP;
	private Image Handler_DOWN;
	private Image Handler_GEAR;

	/// <summary>
	/// One-frame scroll request. Input sets it, it is applied to the scrollbar after being scaled
	/// again by scrollSens, and then it is cleared.
	/// </summary>
	private float scrollFloat;
	/// <summary>
	/// Worked example: Up sets scrollFloat to 0.2, so the scrollbar value moves by 0.2 × 0.2 = 0.04
	/// on each frame the input holds.
	/// </summary>
	private float scrollSens = 0.2f;

	public Sprite[] buttons;

	private Transform helpers;

	private Image helperImage0;
	private Image helperImage1;
	private Image helperImage2;

	private Text helperText0;
	private Text helperText1;
	private Text helperText2;

	public override void OnStateEnter()
	{
		Time.timeScale = 1;
		menuScreen = FSM.currentState.screen[1].transform.Find("Diary").gameObject;
		menuScreen.SetActive(true);
		pageChanged = true;
		index = 0;
		
		// i runs from 1 to 10 because the children are numbered from 1, while the arrays are
		// indexed from 0.
		for (int i = 1; i <= characterName.Length; i++)
		{
			characterName[i - 1] = menuScreen.transform.Find("Frame").Find("BackgroundTitles").Find("Titles" + i).Find("NameInfo").GetComponent<Text>();
			infoBg[i - 1] = menuScreen.transform.Find("Frame").Find("BackgroundTitles").Find("Titles" + i).gameObject;
			infoBgPositions[i - 1] = infoBg[i - 1].transform.localPosition;
			characterNum[i - 1] = menuScreen.transform.Find("Frame").Find("BackgroundTitles").Find("Titles" + i).Find("NameNum").GetComponent<Text>();
		}

		characterDescription = menuScreen.transform.Find("Frame").Find("Text").Find("Scroll View").Find("Viewport").Find("Content").GetComponent<Text>();
		turnNum = menuScreen.transform.Find("Frame").Find("TurnNum").GetComponent<Text>();
		turnTitle = menuScreen.transform.Find("Frame").Find("TurnTitle").GetComponent<Text>();

		pageSelected = false;	

		if (bestiaryController == null)
		{
			bestiaryController = ArtisticVariablesController.current.gameObject.GetComponent<BestdiaryController>();
		}

		scrollView = menuScreen.transform.Find("Frame").Find("Text").Find("Scroll View").gameObject;

		// GameObject.Find only sees active objects, so the scrollbar and the three handle images
		// are cached only while an object with that name is active.
		if (GameObject.Find("Scrollbar Vertical") != null)
		{
			scrollBar = menuScreen.transform.Find("Frame").Find("Text").Find("Scroll View").Find("Scrollbar Vertical").GetComponent<Scrollbar>();
			Handler_UP = GameObject.Find("ArrowUP").GetComponent<Image>();
			Handler_DOWN = GameObject.Find("ArrowDOWN").GetComponent<Image>();
			Handler_GEAR = GameObject.Find("HandlerGEAR").GetComponent<Image>();
		}

		scrollFloat = 0;
		scrollBar.value = 0;

		// Hides the scrollbar, sets the handle arrows, stops every wheel and highlights slot 0.
		ScrollBarControl(false);
		HandlerPosition();
		DeactivateWheels();
		ActivateGlow(0, true);

		helpers = FSM.currentState.screen[1].transform.Find("Helpers");
		helperText0 = helpers.Find("Image (0)").Find("Text").GetComponent<Text>();
		helperText1 = helpers.Find("Image (1)").Find("Text").GetComponent<Text>();
		helperText2 = helpers.Find("Image (2)").Find("Text").GetComponent<Text>();
		helperImage0 = helpers.Find("Image (0)").GetComponent<Image>();
		helperImage1 = helpers.Find("Image (1)").GetComponent<Image>();
		helperImage2 = helpers.Find("Image (2)").GetComponent<Image>();
		ShowOptionsHelpers();
	}

	public override void OnStateUpdate()
	{
		// Labels are filled once per visit, on the first update. OnStateExit clears itemsSet
		// again.
		if (!itemsSet)
		{
			if (menuScreen != null)
			{
				itemsSet = true;
				List<string> names = bestiaryController.GetOwnersWithDataToShow(BestdiaryController.BestDiaryMode.Diary);

				for (int i = 0; i < characterName.Length; i++)
				{
					if (characterName[i] != null)
					{					

						// Slots past the owner count are blanked and hidden. For example, with 3
						// names, slots 0 to 2 are shown and slot 2 reads "T" and "2", while slots
						// 3 to 9 are hidden. Slot 0 gets "P" and its number text is never set.
						if (i < names.Count)
						{
							if (i == 0)
							{
								characterName[i].text = "P";
							}
							else
							{
								characterName[i].text = "T";
								characterNum[i].text = "" + i;
							}
							infoBg[i].gameObject.SetActive(true);

						}
						else
						{
							characterName[i].text = "";
							infoBg[i].gameObject.SetActive(false);
						}
					}
				}
			}
		}
		else
		{
			InputController.PlayerInput input = InputController.current.playerInput;

			// This check runs in both modes. It opens the entry at index: titles are hidden, only
			// that slot's wheel spins, text is loaded through GetItemData by the owner name, and
			// scrolling is reset to 0.
			if (input.worldAction.buttonDown)
			{
				AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
				ActivateTitles(false);
				pageSelected = true;
				DeactivateWheels();
				ActivateWheel(index, true);

				string name = bestiaryController.GetOwnersWithDataToShow(BestdiaryController.BestDiaryMode.Diary)[index];
				characterDescription.text = bestiaryController.GetItemData(name, BestdiaryController.BestDiaryMode.Diary);

				scrollFloat = 0;
				scrollBar.value = 0;
				ScrollBarControl(true);
				HandlerPosition();
			}

			if (pageSelected)
			{
				// Runs every frame. Width is fixed at 450 and the height follows the text's
				// preferred height, so the content grows with the loaded text, and HandlerPosition
				// reads that height.
				characterDescription.GetComponent<RectTransform>().sizeDelta = new Vector2(450, LayoutUtility.GetPreferredHeight(characterDescription.rectTransform));

				// && binds tighter than ||, so the item_C and item_A buttons count only when
				// myInput is nonzero, while a direction always counts.
				if (input.characterMovement == InputController.InputDirection.Up || InputController.current.myInput != 0 && InputController.current.playerInput.item_C.buttonDown)
				{
					scrollFloat = scrollSens;
				}
				else if (input.characterMovement == InputController.InputDirection.Down || InputController.current.myInput != 0 && InputController.current.playerInput.item_A.buttonDown)
				{
					scrollFloat = -scrollSens;
				}
				else if (input.worldSkill.buttonDown)
				{
					AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
					DeactivateWheels();
					pageSelected = false;
					characterDescription.text = "";
					characterDescription.GetComponent<RectTransform>().sizeDelta = Vector3.zero;
					scrollBar.value = 0;
					scrollFloat = 0;
					ScrollBarControl(false);
					HandlerPosition();
					ActivateTitles(true);
				}

				if (scrollFloat != 0)
				{
					scrollBar.value += scrollFloat * scrollSens;
					scrollFloat = 0;
				}

				HandlerPosition();
			}
			else if (!pageSelected)
			{
				// True when a direction is held, when item_C is pressed with myInput nonzero, or
				// when item_A is pressed whatever myInput is. The WorldSkill exit is checked only
				// when all of these are idle.
				if (!(input.characterMovement == InputController.InputDirection.None && !(InputController.current.myInput != 0 && InputController.current.playerInput.item_C.buttonDown) && !(InputController.current.playerInput.item_A.buttonDown)))
				{

					if (input.characterMovement == InputController.InputDirection.Up || InputController.current.myInput != 0 && InputController.current.playerInput.item_C.buttonDown)
					{
						// Steps wrap around. With 4 entries, Up at index 0 jumps to 3, and Down at
						// index 3 returns to 0.
						if (inputCD <= 0)
						{
							AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
							if (index > 0)
							{
								ActivateGlow(index, false);
								index--;
								pageChanged = true;
								ActivateGlow(index, true);
							}
							else
							{
								ActivateGlow(index, false);
								index = bestiaryController.GetOwnersWithDataToShow(BestdiaryController.BestDiaryMode.Diary).Count - 1;
								pageChanged = true;
								ActivateGlow(index, true);
							}
							inputCD = 0.25f;
						}
					}

					if (input.characterMovement == InputController.InputDirection.Down || InputController.current.myInput != 0 && InputController.current.playerInput.item_A.buttonDown)
					{
						if (inputCD <= 0)
						{
							AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
							if (index < bestiaryController.GetOwnersWithDataToShow(BestdiaryController.BestDiaryMode.Diary).Count - 1)
							{
								ActivateGlow(index, false);
								index++;
								pageChanged = true;
								ActivateGlow(index, true);
							}
							else
							{
								ActivateGlow(index, false);
								index = 0;
								pageChanged = true;
								ActivateGlow(index, true);
							}
							inputCD = 0.25f;
						}
					}
				}
				else if (input.worldSkill.buttonDown && inputCD <= 0)
				{
					AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
					scrollFloat = 1;
					scrollBar.value = 1;
					DeactivateWheels();
					ActivateGlow(index, false);
					characterDescription.text = "";
					characterDescription.GetComponent<RectTransform>().sizeDelta = Vector3.zero;

					ScrollBarControl(false);
					HandlerPosition();
					ActivateTitles(false);
					FSM.currentState.ChangeState(FSM.State.SubMenu);

				}

				// pageChanged is cleared only when at least one entry exists, so with an empty
				// list the titles are refreshed every frame.
				if (pageChanged)
				{
					ActivateTitles(true);

					if (bestiaryController.GetOwnersWithDataToShow(BestdiaryController.BestDiaryMode.Diary).Count > 0)
					{
						characterDescription.text = "";
						characterDescription.GetComponent<RectTransform>().sizeDelta = Vector3.zero;
						pageChanged = false;
					}
				}

				if (inputCD > 0)
				{
					inputCD -= Time.deltaTime;
				}
			}
		}
	}

	public override void OnStateExit()
	{
		InputController.current.RemoveAllButtonImagesContaining("HelperButton");

		// Puts the selected slot back at its cached position and reactivates every slot, so the
		// next visit starts with all ten before the first update hides the unused ones.
		infoBg[index].transform.localPosition = infoBgPositions[index];
		index = 0;

		for (int i = 0; i < infoBg.Length; i++)
		{
			infoBg[i].gameObject.SetActive(true);
		}

		itemsSet = false;
		menuScreen.SetActive(false);
	}

	private void HandlerPosition()
	{
		// A zero content height hides all three handles, but only while "Scrollbar Vertical" is
		// found as an active object. Otherwise the gear shows and the arrows follow the value: at
		// 0 only UP, at 1 only DOWN, and in between both.
		if (characterDescription.GetComponent<RectTransform>().sizeDelta.y == 0 && GameObject.Find("Scrollbar Vertical") != null)
		{
			Handler_UP.enabled = false;
			Handler_DOWN.enabled = false;
			Handler_GEAR.enabled = false;
		}
		else
		{
			Handler_GEAR.enabled = true;
			if (scrollBar.value <= 0)
			{
				Handler_UP.enabled = true;
				Handler_DOWN.enabled = false;

			}
			else if (scrollBar.value >= 1)
			{
				Handler_UP.enabled = false;
				Handler_DOWN.enabled = true;
			}
			else 
			{
				Handler_UP.enabled = true;
				Handler_DOWN.enabled = true;
			}
		}
	}

	private void DeactivateWheels()
	{
		List<string> names = bestiaryController.GetOwnersWithDataToShow(BestdiaryController.BestDiaryMode.Diary);

		for (int i = 0; i < characterName.Length; i++)
		{
			if (i < names.Count)
			{
				ActivateWheel(i, false);
			}
		}
	}

	private void ActivateWheel(int num, bool act)
	{
		if (act)
		{
			// RotateWheel speed 20 spins the wheel and 0 stops it.
			infoBg[num].transform.Find("Wheel").GetComponent<RotateWheel>().speed = 20;
		}
		else if (!act)
		{
			infoBg[num].transform.Find("Wheel").GetComponent<RotateWheel>().speed = 0;
		}
	}

	private void ActivateGlow(int num, bool act)
	{
		// Highlighting toggles the Image on the slot's "Glow" child.
		infoBg[num].transform.Find("Glow").GetComponent<Image>().enabled = act;
	}

	private void ScrollBarControl(bool what)
	{
		// Toggles the scrollbar's parent object as well as the scrollbar's own Image.
		scrollBar.transform.parent.gameObject.SetActive(what);
		scrollBar.GetComponent<Image>().enabled = what;
	}

	private void ActivateTitles(bool what)
	{
		if (what)
		{
            // The key is built from index. Index 3 gives "DIA_T3" and a number text of the
            // localized "DIA_TURN" plus " 3". Index 0 uses "DIA_PRO" instead.
            string diaryT = "DIA_T"+index;

			turnTitle.text = LocalizedText.LocalizeCode(diaryT);

			if (index == 0)
			{
				turnNum.text = LocalizedText.LocalizeCode("DIA_PRO");
			}
			else
			{
				turnNum.text = LocalizedText.LocalizeCode("DIA_TURN");
				turnNum.text += " " + index;
			}
		}

		// Passing false hides both texts without changing their content.
		turnTitle.enabled = what;
		turnNum.enabled = what;		
	}

	private void ShowOptionsHelpers()
	{
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");
        // Takes the sprite array from a MenuStateSubMenu component on the same GameObject.
        buttons = GetComponent<MenuStateSubMenu>().buttons;

        //so we can do the thing with the helpers
        helperImage0.color = new Color(0, 0, 0, 0);
        // Each helper image is made transparent, then registered with InputController under its
        // own key for ChangeCharacter, WorldAction or WorldSkill. All three keys start with
        // "HelperButton", which RemoveAllButtonImagesContaining clears on re-entry and exit.
        InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.ChangeCharacter, false, true);
        helperImage1.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton1", helperImage1.gameObject, InputController.InputButtonType.WorldAction, false, true);
        helperImage2.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton2", helperImage2.gameObject, InputController.InputButtonType.WorldSkill, false, true);

        // Each of the three helper labels is filled from its own localization key.
        helperText0.text = LocalizedText.LocalizeCode("OI_G7L5");
		helperText1.text = LocalizedText.LocalizeCode("OM_HLP1");
		helperText2.text = LocalizedText.LocalizeCode("OM_HLP2");
	}
}
