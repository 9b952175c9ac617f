/*
 * Lets the player pick one of up to three character banners on menu screen 1. Entry gathers the
 * active "Character_" children in order and highlights the banner at preSelectedIndex by turning
 * its background red. Each update moves that index left or right under a cooldown, repaints the
 * banners when the index changes, and then either confirms or returns to the sub-menu. Confirming
 * stores the party member name at the same index in InterfaceInfo and switches to
 * FSM.currentState.nextState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuStateCharacter : GameState
{
	private GameObject menuScreen;

	public List<GameObject> selectableCharacters = new List<GameObject>();

	public GameObject preSelectedCharacter;

	public GameObject selectedCharacter;

	/// <summary>
	/// Kept between entries, so the menu reopens on the last highlighted banner. It indexes both
	/// selectableCharacters and partyMembers, pairing banner i with party member i.
	/// </summary>
	public int preSelectedIndex;

	public GameObject[] buttons;

	private bool moved;

	public float cooldown;

	private float cooldown_;

	public override void OnStateEnter()
	{
		this.selectableCharacters.Clear();
		this.menuScreen = FSM.currentState.screen[1];
		if (!this.menuScreen.activeSelf)
		{
			this.menuScreen.SetActive(true);
		}
		this.buttons = new GameObject[7];
		for (int i = 0; i < 3; i++)
		{
			if (this.menuScreen.transform.Find("Character_" + i).gameObject.activeSelf)
			{
				this.selectableCharacters.Add(this.menuScreen.transform.Find("Character_" + i).gameObject);
			}
		}
		// With no active banner, or with preSelectedIndex past the list, this indexing throws
		// ArgumentOutOfRangeException.
		this.preSelectedCharacter = this.selectableCharacters[this.preSelectedIndex];
		this.Select(this.selectableCharacters[this.preSelectedIndex]);
		this.buttons = new GameObject[7];
		for (int j = 0; j < this.buttons.Length; j++)
		{
			this.buttons[j] = GameObject.Find("SubMenu (" + (j + 1) + ")");
		}
	}

	public override void OnStateUpdate()
	{
		// The cooldown uses unscaled time, so it runs whatever timeScale is. Directions are read
		// only after it expires, so holding right moves one banner per cooldown period.
		if (this.cooldown_ > 0f)
		{
			this.cooldown_ -= Time.unscaledDeltaTime;
			this.moved = true;
		}
		else
		{
			this.moved = false;
		}
		if (!this.moved)
		{
			if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Right)
			{
				if (!this.moved)
				{
					this.SelectRight();
				}
			}
			if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Left)
			{
				if (!this.moved)
				{
					this.SelectLeft();
				}
			}
			if (InputController.current.playerInput.characterMovement == InputController.InputDirection.None)
			{
				this.cooldown_ = 0f;
			}
		}
		// The confirm check is outside the cooldown, so it works on any frame.
		if (InputController.current.playerInput.worldAction.buttonDown)
		{
			this.selectedCharacter = this.preSelectedCharacter;
			InterfaceInfo.current.characterName = GameInfo.current.currentParty.partyMembers[this.preSelectedIndex];
			AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
			FSM.currentState.ChangeState(FSM.currentState.nextState);
		}
		// Clears the highlight before leaving, because the sub-menu state does not pass through
		// this state's exit repaint order.
		if (InputController.current.playerInput.worldSkill.buttonDown)
		{
			this.UnSelect(this.preSelectedCharacter);
			FSM.currentState.ChangeState(FSM.State.SubMenu);
			AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
		}
		// preSelectedCharacter is compared with the entry at the new index, so the repaint happens
		// exactly once per change.
		if (this.preSelectedCharacter != this.selectableCharacters[this.preSelectedIndex])
		{
			this.UnSelect(this.preSelectedCharacter);
			this.Select(this.selectableCharacters[this.preSelectedIndex]);
			this.preSelectedCharacter = this.selectableCharacters[this.preSelectedIndex];
		}
	}

	/// <summary>
	/// Resets every banner to white so no highlight remains when the screen is shown again.
	/// </summary>
	public override void OnStateExit()
	{
		for (int i = 0; i < this.selectableCharacters.Count; i++)
		{
			this.UnSelect(this.selectableCharacters[i]);
		}
	}

	private void Select(GameObject selectedObject)
	{
		selectedObject.transform.Find("Banner").Find("Background").GetComponent<Image>().color = Color.red;
	}

	private void UnSelect(GameObject unselectedObject)
	{
		unselectedObject.transform.Find("Banner").Find("Background").GetComponent<Image>().color = Color.white;
	}

	/// <summary>
	/// Clamps rather than wraps. With three banners at index 2, the index stays 2, but the move
	/// sound still plays and the cooldown restarts.
	/// </summary>
	private void SelectRight()
	{
		this.cooldown_ = this.cooldown;
		this.preSelectedIndex++;
		if (this.preSelectedIndex >= this.selectableCharacters.Count)
		{
			this.preSelectedIndex = this.selectableCharacters.Count - 1;
		}
		AudioController.current.audioPSW(AudioController.current.interfaceAudio[2], true);
	}

	private void SelectLeft()
	{
		this.cooldown_ = this.cooldown;
		this.preSelectedIndex--;
		if (this.preSelectedIndex < 0)
		{
			this.preSelectedIndex = 0;
		}
		AudioController.current.audioPSW(AudioController.current.interfaceAudio[2], true);
	}
}
