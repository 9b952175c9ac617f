/*
 * Shows bestiary entries one page at a time on menu screen 6. Up and down move an index through
 * the names the BestdiaryController lists for Bestiary mode, and each name and its text are
 * written to the "NameInfo" and "Info" labels. Setup is spread across updates: the first fetches
 * the controller, the next caches the labels, and input is handled only after that. Leaving
 * re-arms every Event_Bestiary on the current node's event edges so it can fire again.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuStateBestiaryMenu : GameState
{
	private GameObject menuScreen;

	private bool itemsSet;

	private Text characterName;

	private Text characterDescription;

	private int index;

	private BestdiaryController bestiaryController;

	/// <summary>
	/// Set on entry and after each index change, and cleared only once a page has actually been
	/// written.
	/// </summary>
	private bool pageChanged = true;

	/// <summary>
	/// Seconds before navigation or quit input is accepted again. The starting 0.2 is set only at
	/// construction, since OnStateEnter does not reset it.
	/// </summary>
	private float inputCD = 0.2f;

	public override void OnStateEnter()
	{
		Time.timeScale = 1f;
		this.menuScreen = FSM.currentState.screen[6];
		this.menuScreen.SetActive(true);
		this.pageChanged = true;
	}

	public override void OnStateUpdate()
	{
		if (this.bestiaryController == null)
		{
			this.bestiaryController = ArtisticVariablesController.current.gameObject.GetComponent<BestdiaryController>();
		}
		else if (!this.itemsSet)
		{
			if (this.menuScreen != null)
			{
				this.characterName = this.menuScreen.transform.Find("NameInfo").GetComponent<Text>();
				this.characterDescription = this.menuScreen.transform.Find("Info").GetComponent<Text>();
				this.itemsSet = true;
			}
		}
		else
		{
			InputController.PlayerInput playerInput = InputController.current.playerInput;
			if (playerInput.characterMovement != InputController.InputDirection.None && this.inputCD <= 0f)
			{
				Debug.Log("---------------- BESTIARY MOVEMENT ------------");
				if (playerInput.characterMovement == InputController.InputDirection.Up)
				{
					// The index stays within 0 to count-1; a press at either end still restarts
					// the 0.2-second cooldown.
					if (this.index > 0)
					{
						this.index--;
						this.pageChanged = true;
					}
					this.inputCD = 0.2f;
				}
				else if (playerInput.characterMovement == InputController.InputDirection.Down)
				{
					if (this.index < this.bestiaryController.GetOwnersWithDataToShow(BestdiaryController.BestDiaryMode.Bestiary).Count - 1)
					{
						this.index++;
						this.pageChanged = true;
					}
					this.inputCD = 0.2f;
				}
			}
			else if (playerInput.worldSkill.buttonDown && this.inputCD <= 0f)
			{
				Debug.Log("---------------- BESTIARY QUIT ------------");
				AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
				FSM.currentState.ChangeState(FSM.State.NodeWorld);
			}
			if (this.pageChanged)
			{
				// With no entries, the labels keep their old text and pageChanged stays true, so
				// the check repeats every frame.
				if (this.bestiaryController.GetOwnersWithDataToShow(BestdiaryController.BestDiaryMode.Bestiary).Count > 0)
				{
					string text = this.bestiaryController.GetOwnersWithDataToShow(BestdiaryController.BestDiaryMode.Bestiary)[this.index];
					this.characterName.text = text;
					this.characterDescription.text = this.bestiaryController.GetItemData(text, BestdiaryController.BestDiaryMode.Bestiary);
					this.pageChanged = false;
				}
			}
			if (this.inputCD > 0f)
			{
				this.inputCD -= Time.deltaTime;
			}
		}
	}

	public override void OnStateExit()
	{
		// Clears the executed flag of each bestiary event on event edges, leaving other events as
		// executed.
		NodeEventController.eventController.EndOfEventExecution(true);
		WorldNode nodeData = GameInfo.current.node;
		if (nodeData != null)
		{
			for (int i = 0; i < nodeData.nodeEdges.Length; i++)
			{
				if (nodeData.nodeEdges[i].edgeType == NodeEdge.EdgeType.edgeEvent)
				{
					for (int j = 0; j < nodeData.nodeEdges[i].edgeEvents.Count; j++)
					{
						if (nodeData.nodeEdges[i].edgeEvents[j].GetType() == typeof(Event_Bestiary))
						{
							nodeData.nodeEdges[i].executedEvents[j] = false;
						}
					}
				}
			}
		}
		this.menuScreen.SetActive(false);
	}
}
