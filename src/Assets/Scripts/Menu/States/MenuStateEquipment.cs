/*
 * Runs the equipment page of the menu as one state of the menu state machine. The first party
 * member can pick one of three equipment rows (weapon, first gear, second gear), open that row to
 * scroll through matching items from the shared inventory, compare them with what is equipped, and
 * equip one. OnStateEnter must run first, because it looks up every UI element by hierarchy path
 * and builds the item lists that later methods index into. Each OnStateUpdate reads input,
 * switches between row selection and the in-row equip mode, then redraws glows, icons and stat
 * panels from the shared fields selectedObject, selectedEquipment and displayIndex.
 * GetAvailableStuff rebuilds the candidate lists and chooses which CharacterStats to edit whenever
 * the first party member changes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The three GameState overrides below are the entry points; every other method is private and
/// reached only from them.
/// </summary>
public class MenuStateEquipment : GameState {

	/// <summary>
	/// Root of the menu UI, taken from the current state's screen array on entry; every element
	/// lookup in OnStateEnter starts from it.
	/// </summary>
	private GameObject menuScreen;

	private PCController playerController;

	/// <summary>
	/// The three equipped-slot icons in row order (0 weapon, 1 first gear, 2 second gear); its
	/// length sets the lowest row SelectDown can reach.
	/// </summary>
	public UnityEngine.UI.Image[] equipedObjects = new UnityEngine.UI.Image[3];
	private ShowStats showStats;

	/// <summary>
	/// Highlighted row, 0 to 2; every switch in this class branches on it to pick the weapon,
	/// first-gear or second-gear lists and widgets.
	/// </summary>
	public int selectedObject = 0;
	/// <summary>
	/// Scroll offset into the open row's candidate list, i.e. the list index of the item shown in
	/// the first of the four visible slots.
	/// </summary>
	public int selectedEquipment;

	/// <summary>
	/// Highlighted slot among the four visible ones, 0 to 3; the chosen item is always at
	/// selectedEquipment + displayIndex. Example: offset 2 and slot 3 select list item 5.
	/// </summary>
	public int displayIndex;
	/// <summary>
	/// Set by GetAvailableStuff to 0 for Stalos, 1 for Galina and 2 for Berani.
	/// </summary>
	public int characterIndex;

	/// <summary>
	/// False while picking a row with up/down; true while moving through an open row's candidates
	/// with left/right.
	/// </summary>
	public bool equipMode = false;
	/// <summary>
	/// Name the candidate lists were last built for; OnStateUpdate compares it with the first party
	/// member to detect a change.
	/// </summary>
	public string selectedCharacter = "";

	public UnityEngine.UI.Image equipedWeapon;

	public UnityEngine.UI.Image equipedGear1;

	public UnityEngine.UI.Image equipedGear2;

	/// <summary>
	/// Text colours that CompareStats, CompareDefendType and CompareRangeStats apply for a worse,
	/// better or equal candidate.
	/// </summary>
	public Color negativeColour;
	public Color positiveColour;
	public Color sameColour;
	public UnityEngine.UI.Text equipedName;
	bool equipedIsSet = false;

	/// <summary>
	/// Four visible candidate slots per row; lists longer than four are paged through by changing
	/// selectedEquipment.
	/// </summary>
	public UnityEngine.UI.Image[] selectableWeapon = new UnityEngine.UI.Image[4];

	public UnityEngine.UI.Image[] selectableGear1 = new UnityEngine.UI.Image[4];

	public UnityEngine.UI.Image[] selectableGear2 = new UnityEngine.UI.Image[4];
	
	/// <summary>
	/// Index 0 is the left arrow and 1 the right; UpdateArrows shows each one only when more items
	/// lie off that side.
	/// </summary>
	public UnityEngine.UI.Image[] weaponArrows = new 	UnityEngine.UI.Image[2];
	public UnityEngine.UI.Image[] gear1Arrows = new 	UnityEngine.UI.Image[2];
	public UnityEngine.UI.Image[] gear2Arrows = new 	UnityEngine.UI.Image[2];
	
	/// <summary>
	/// Copied on entry from the MenuStateSubMenu component on the same GameObject.
	/// </summary>
	public Sprite[] buttons;

	/// <summary>
	/// Candidate lists rebuilt by GetAvailableStuff from the inventory, filtered to what the
	/// current character can use; all selection indices point into these.
	/// </summary>
	public System.Collections.Generic.List<ItemData> availableWeapons = new System.Collections.Generic.List<ItemData>();

	public System.Collections.Generic.List<ItemData> availableGear1 = new System.Collections.Generic.List<ItemData>();

	public System.Collections.Generic.List<ItemData> availableGear2 = new System.Collections.Generic.List<ItemData>();

	public EquipableItems_Variables iconsScript;

	/// <summary>
	/// Stats of the character being equipped; reassigned by GetAvailableStuff and read by every
	/// info and icon method.
	/// </summary>
	public CharacterStats stats;

	public int[] equipedEquipmentIndex = new int[4];

	/// <summary>
	/// Repeat delay in seconds that each successful navigation step writes into cooldown_.
	/// </summary>
	[HideInInspector]
	public float cooldown;

	/// <summary>
	/// Time left before the next step is accepted; counts down in OnStateUpdate and is refilled
	/// from cooldown, or set to a fixed 1.5 after a character change.
	/// </summary>
	[HideInInspector]
	public float cooldown_;

	/// <summary>
	/// True while cooldown_ is still running; it blocks the Select methods, so a held direction
	/// steps only once per cooldown.
	/// </summary>
	[HideInInspector]
	public bool moved = false;

	float rotationMargin = 5;

	private float rotationSpeed = 150;

	/// <summary>
	/// RotateWheel components under each equipped slot, looked up on entry.
	/// </summary>
	RotateWheel[] wheels = new RotateWheel[3];

	/// <summary>
	/// Glow images of the three equipped slots; in row mode ShowSelected enables only the one for
	/// selectedObject.
	/// </summary>
	UnityEngine.UI.Image[] glows = new UnityEngine.UI.Image[3];

	UnityEngine.UI.Image[] availables = new UnityEngine.UI.Image[3];

	float currentRot = 0;

	public float fadeDuration;

	/// <summary>
	/// Container of the five button hint images, each with a Text child.
	/// </summary>
	Transform helpers;

	UnityEngine.UI.Image helperImage0;
	UnityEngine.UI.Image helperImage1;
	UnityEngine.UI.Image helperImage2;
	UnityEngine.UI.Image helperImage3;
	UnityEngine.UI.Image helperImage4;

	UnityEngine.UI.Text helperText0;
	UnityEngine.UI.Text helperText1;
	UnityEngine.UI.Text helperText2;
	UnityEngine.UI.Text helperText3;
	UnityEngine.UI.Text helperText4;

	/// <summary>
	/// Portraits of the three characters; TurnOffFaces enables only the current one.
	/// </summary>
	UnityEngine.UI.Image faceGalina;
	UnityEngine.UI.Image faceStalos;
	UnityEngine.UI.Image faceBerani;

	UnityEngine.UI.Text nameText;

	/// <summary>
	/// Stat panels: the accessory panel serves the second gear row, the armour panel the first, and
	/// the weapon panel the weapon row for Galina and Berani; for Stalos the Stalos panel replaces
	/// the weapon panel and adds trap rows.
	/// </summary>
	private GameObject accesoryPanel;

	GameObject armourPanel;

	GameObject weaponPanel;

	GameObject stalosPanel;

	/// <summary>
	/// Caches every UI element by hierarchy path, then fills the page. Transform.Find returns null
	/// for a missing child, so renaming any element in the Equipment hierarchy makes the
	/// GetComponent call after it throw. The calls at the end depend on order: GetAvailableStuff
	/// assigns stats, which ShowBaseIcons dereferences.
	/// </summary>
	public override void OnStateEnter()
	{
		iconsScript = ArtisticVariablesController.current.gameObject.GetComponent<EquipableItems_Variables>();

		// Index 1 of the active state's screen array holds the menu root.
		menuScreen = FSM.currentState.screen[1];

		playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PCController>();
		
		// Makes the Equipment sub-page visible before its parts are gathered.
		menuScreen.transform.Find("Equipment").gameObject.SetActive(true);

		// The equipped weapon icon is the Icon child of EquipedWeapon; its parent also holds the
		// candidate slots, arrows, Glow and Gear used below.
		equipedWeapon = menuScreen.transform.Find("Equipment").Find("EquipedWeapon").Find("Icon").GetComponent<UnityEngine.UI.Image>();

		// Candidate slots are children of the same row object, named SelectableEquipment(0) to
		// SelectableEquipment(3).
		for (var i = 0; i < selectableWeapon.Length; i++)
		{
			selectableWeapon[i] = equipedWeapon.transform.parent.Find("SelectableEquipment(" + i + ")").GetComponent<UnityEngine.UI.Image>();
		}

		// Same layout as the weapon row, under EquipedGear(1).
		equipedGear1 = menuScreen.transform.Find("Equipment").Find("EquipedGear(1)").Find("Icon").GetComponent<UnityEngine.UI.Image>();

		for (var i = 0; i < selectableGear1.Length; i++)
		{
			selectableGear1[i] = equipedGear1.transform.parent.Find("SelectableEquipment(" + i + ")").GetComponent<UnityEngine.UI.Image>();
		}

		// Same layout again, under EquipedGear(2).
		equipedGear2 = menuScreen.transform.Find("Equipment").Find("EquipedGear(2)").Find("Icon").GetComponent<UnityEngine.UI.Image>();

		for (var i = 0; i < selectableGear2.Length; i++)
		{
			selectableGear2[i] = equipedGear2.transform.parent.Find("SelectableEquipment(" + i + ")").GetComponent<UnityEngine.UI.Image>();
		}

		// One shared label shows the name of the equipped item or of the highlighted candidate,
		// whichever was written last.
		equipedName = menuScreen.transform.Find("Equipment").Find("NameInfo").GetComponent<UnityEngine.UI.Text>();

		// Row order here matches selectedObject: 0 weapon, 1 first gear, 2 second gear.
		equipedObjects[0] = equipedWeapon;
		equipedObjects[1] =	equipedGear1;
		equipedObjects[2] =	equipedGear2;

		// Each visit starts with the window at the first candidate; selectedObject keeps its value
		// and is reset only when leaving through the back button.
		displayIndex = 0;
		selectedEquipment = 0;



		// Portraits and the name label live under Name&Level.
		faceGalina = menuScreen.transform.Find("Equipment").Find("Name&Level").Find("ImgFaceGalina").GetComponent<UnityEngine.UI.Image>();

		faceStalos = menuScreen.transform.Find("Equipment").Find("Name&Level").Find("ImgFaceStalos").GetComponent<UnityEngine.UI.Image>();

		faceBerani = menuScreen.transform.Find("Equipment").Find("Name&Level").Find("ImgFaceBerani").GetComponent<UnityEngine.UI.Image>();

		nameText = menuScreen.transform.Find("Equipment").Find("Name&Level").Find("NameText").GetComponent<UnityEngine.UI.Text>();

		// Shows the portrait and full name of the first party member.
		TurnOffFaces();

		// Each equipped slot has a Gear child with a RotateWheel and a Glow image; OnStateUpdate
		// reaches them again by path when it opens or closes a row.
		wheels[0] = menuScreen.transform.Find("Equipment").Find("EquipedWeapon").Find("Gear").GetComponent<RotateWheel>();
		wheels[1] = menuScreen.transform.Find("Equipment").Find("EquipedGear(1)").Find("Gear").GetComponent<RotateWheel>();
		wheels[2] = menuScreen.transform.Find("Equipment").Find("EquipedGear(2)").Find("Gear").GetComponent<RotateWheel>();

		glows[0] = menuScreen.transform.Find("Equipment").Find("EquipedWeapon").Find("Glow").GetComponent<UnityEngine.UI.Image>();
		glows[1] = menuScreen.transform.Find("Equipment").Find("EquipedGear(1)").Find("Glow").GetComponent<UnityEngine.UI.Image>();
		glows[2] = menuScreen.transform.Find("Equipment").Find("EquipedGear(2)").Find("Glow").GetComponent<UnityEngine.UI.Image>();

		// Each row has its own LeftArrow and RightArrow next to the equipped icon.
		weaponArrows[0] = equipedWeapon.transform.parent.Find("LeftArrow").GetComponent<UnityEngine.UI.Image>();
		weaponArrows[1] = equipedWeapon.transform.parent.Find("RightArrow").GetComponent<UnityEngine.UI.Image>();
		gear1Arrows[0] = equipedGear1.transform.parent.Find("LeftArrow").GetComponent<UnityEngine.UI.Image>();
		gear1Arrows[1] = equipedGear1.transform.parent.Find("RightArrow").GetComponent<UnityEngine.UI.Image>();
		gear2Arrows[0] =  equipedGear2.transform.parent.Find("LeftArrow").GetComponent<UnityEngine.UI.Image>();
		gear2Arrows[1] =  equipedGear2.transform.parent.Find("RightArrow").GetComponent<UnityEngine.UI.Image>();

		// The four stat panels sit directly under the Equipment page.
		accesoryPanel = menuScreen.transform.Find("Equipment").Find("AccesoryPanel").gameObject;


		armourPanel = menuScreen.transform.Find("Equipment").Find("ArmourPanel").gameObject;

		weaponPanel = menuScreen.transform.Find("Equipment").Find("WeaponPanel").gameObject;

		stalosPanel = menuScreen.transform.Find("Equipment").Find("StalosPanel").gameObject;



		// The hint container sits under the menu root, outside the Equipment page.
		helpers = menuScreen.transform.Find("Helpers");

		// Each hint is an object named Image (n) with its own Image component and a Text child.
		helperText0 = helpers.Find("Image (0)").Find("Text").GetComponent<UnityEngine.UI.Text>();
		helperText1 = helpers.Find("Image (1)").Find("Text").GetComponent<UnityEngine.UI.Text>();
		helperText2 = helpers.Find("Image (2)").Find("Text").GetComponent<UnityEngine.UI.Text>();
		helperText3 = helpers.Find("Image (3)").Find("Text").GetComponent<UnityEngine.UI.Text>();
		helperText4 = helpers.Find("Image (4)").Find("Text").GetComponent<UnityEngine.UI.Text>();

		helperImage0 = helpers.Find("Image (0)").GetComponent<UnityEngine.UI.Image>();
		helperImage1 = helpers.Find("Image (1)").GetComponent<UnityEngine.UI.Image>();
		helperImage2 = helpers.Find("Image (2)").GetComponent<UnityEngine.UI.Image>();
		helperImage3 = helpers.Find("Image (3)").GetComponent<UnityEngine.UI.Image>();
		helperImage4 = helpers.Find("Image (4)").GetComponent<UnityEngine.UI.Image>();

		// Takes the buttons sprite array from the MenuStateSubMenu component on the same
		// GameObject.
		buttons = GetComponent<MenuStateSubMenu>().buttons;

		ShowEquipmentHelpers();
		// ShowStats on the Stats child displays the first party member's stats next to the
		// equipment.
		showStats = menuScreen.transform.Find("Stats").GetComponent<ShowStats>();
		showStats.Show(GameInfo.current.currentParty.partyMembers[0]);
		// GetAvailableStuff must come before ShowBaseIcons, because it sets stats; it also records
		// selectedCharacter, so the first update does not rebuild the lists again.
		GetAvailableStuff();
		ShowBaseIcons();
		InitializePanels();
	}

	/// <summary>
	/// Runs each frame in a fixed order: advance the cooldown, rebuild lists if the first party
	/// member changed, handle input for the current mode, then redraw glows, icons and the info
	/// panel. Input may flip equipMode, and the redraw at the end already follows the mode chosen
	/// in this frame.
	/// </summary>
	public override void OnStateUpdate()
	{

		// Uses unscaled time, so the delay still counts down when Time.timeScale is 0. Example:
		// with a cooldown of 0.2 at 60 fps, about 12 frames pass before the next step.
		if (cooldown_ > 0) 
		{
			cooldown_ -= Time.unscaledDeltaTime;
			moved = true;
		}
		else
		{
			moved = false;
		}

		// A leader switch, whether made here or elsewhere, rebuilds the candidate lists and
		// equipped icons; GetAvailableStuff then updates selectedCharacter, so this runs once per
		// change.
		if(selectedCharacter != GameInfo.current.currentParty.partyMembers[0])
		{
			GetAvailableStuff ();
			ShowBaseIcons();
		}
		
		if(!equipMode)
		{
			#region Non-EquipMode Selection

			// Up comes either from the movement direction or, when myInput is nonzero, from the
			// item_C button; Down uses item_A in the same way.
			if(InputController.current.playerInput.characterMovement == InputController.InputDirection.Up || (InputController.current.myInput != 0 && InputController.current.playerInput.item_C.buttonDown))
			{
				// moved stays true during the cooldown, so a held direction moves only one row per
				// cooldown period.
				if(!moved)
				{
					SelectUp();
				}
			}
			else if(InputController.current.playerInput.characterMovement == InputController.InputDirection.Down || (InputController.current.myInput != 0 && InputController.current.playerInput.item_A.buttonDown))
			{
				if(!moved)
				{
					SelectDown();
				}
			}

			// The back button outside equip mode returns to the sub-menu and resets the row,
			// offset and slot, so the next visit starts at the weapon row.
			if(InputController.current.playerInput.worldSkill.buttonDown)
			{
				AudioController.current.audioPSW(AudioController.current.interfaceAudio[1],true);
				FSM.currentState.ChangeState(FSM.State.SubMenu);
				selectedObject = 0;
				selectedEquipment = 0;
				displayIndex = 0;
			}

			// Confirm opens the highlighted row. Each case fills the visible slots that have an
			// item, starts sliding them out, and enters equip mode only when the row has at least
			// one candidate; an empty row stays in row selection.
			if(InputController.current.playerInput.worldAction.buttonDown)
			{
				// Reset before the sums below, so the first candidate, index 0, is the one
				// highlighted and described.
				selectedEquipment = 0;
				displayIndex = 0;
				switch (selectedObject) 
				{
				   case 0 : //Equiping Weapon

					// Only the first min(4, count) slots are filled; with 2 weapons, slots 0 and 1
					// get icons and slots 2 and 3 keep whatever they showed before.
					for(int i = 0; i < selectableWeapon.Length; i++) 
					{

						if(selectableWeapon[i] != null)
						{
							if(i < availableWeapons.Count)
							{
								AudioController.current.audioPSW(AudioController.current.interfaceAudio[0],true);
								// While the row is open, the equipped slot's glow is off and its
								// gear wheel turns at speed 20; cancel and confirm set them back
								// to on and 0.
								equipedWeapon.transform.parent.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = false;
								equipedWeapon.transform.parent.Find("Gear").GetComponent<RotateWheel>().speed = 20;
								selectableWeapon[i].transform.Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = availableWeapons[i].icon;	

								// Only slot 0 glows on opening, which matches displayIndex 0.
								if(i != 0)
								{
									selectableWeapon[i].transform.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = false;
								}
								else
								{
									selectableWeapon[0].transform.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = true;
								}
								// Slot i waits i times the current deltaTime, then goes to local x
								// = i*86+120: slot 0 to 120, slot 1 to 206, slot 3 to 378.
								StartCoroutine(ShowEquipment(selectableWeapon[i].transform, i*Time.deltaTime, i*86+120));
							}
						}
					}
					// The index below is 0 here, so this check is what makes indexing it valid.
					if(availableWeapons.Count > 0)
					{
						equipMode = true;
						// GetType equality matches WeaponItemData exactly, not subclasses; for any
						// other type no candidate info is drawn.
						if(availableWeapons[selectedEquipment + displayIndex].GetType() == typeof(WeaponItemData))
						{
							ShowWeaponInfo((WeaponItemData)availableWeapons[selectedEquipment + displayIndex]);
						}
					}
				    break;

				   case 1 : //Equiping Gear1

					for(int i = 0; i < selectableGear1.Length; i++) 
					{
						if(selectableGear1[i] != null)
						{
							if(i < availableGear1.Count)
							{
								AudioController.current.audioPSW(AudioController.current.interfaceAudio[0],true);
								equipedGear1.transform.parent.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = false;
								equipedGear1.transform.parent.Find("Gear").GetComponent<RotateWheel>().speed = 20;
								selectableGear1[i].transform.Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = availableGear1[i].icon;	

								if(i != 0)
								{
									selectableGear1[i].transform.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = false;
								}
								else
								{
									selectableGear1[0].transform.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = true;
								}

								StartCoroutine(ShowEquipment(selectableGear1[i].transform, i*Time.deltaTime, i*86+120));
							}
						}
					}
					if(availableGear1.Count > 0)
					{
						equipMode = true;
						// Both gear rows hold AccesoryData; the exact-type check guards the cast.
						if(availableGear1[selectedEquipment + displayIndex].GetType() == typeof(AccesoryData))
						{
							ShowGear1Info((AccesoryData)availableGear1[selectedEquipment + displayIndex]);
						}
					}
					break;

				   case 2 : //Equiping Gear2

					for(int i = 0; i < selectableGear2.Length; i++) 
					{
						if(selectableGear2[i] != null)
						{
							if(i < availableGear2.Count)
							{
								AudioController.current.audioPSW(AudioController.current.interfaceAudio[0],true);
								equipedGear2.transform.parent.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = false;
								equipedGear2.transform.parent.Find("Gear").GetComponent<RotateWheel>().speed = 20;
								selectableGear2[i].transform.Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = availableGear2[i].icon;	

								if(i != 0)
								{
									selectableGear2[i].transform.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = false;
								}
								else
								{
									selectableGear2[0].transform.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = true;
								}

								StartCoroutine(ShowEquipment(selectableGear2[i].transform, i*Time.deltaTime, i*86+120));
							}
						}
					}
					if(availableGear2.Count > 0)
					{
						equipMode = true;
						if(availableGear2[selectedEquipment + displayIndex].GetType() == typeof(AccesoryData))
						{
							ShowGear2Info((AccesoryData)availableGear2[selectedEquipment + displayIndex]);
						}
					}
					break;
				}
				// Sets the opened row's left and right arrows from its scroll offset and length.
				UpdateArrows(selectedObject);
				// Rebuilds the lists after opening; the icons already placed came from the lists
				// as they were before this call.
				GetAvailableStuff();
			}
			else if(InputController.current.playerInput.changeCharacter.buttonDown && cooldown_ <= 0)
			{
				ChangeCharacter();
			}
			#endregion
		}
		else
		{	
			#region EquipMode Selection
			// In equip mode, left and right move through the candidates; item_D and item_B are the
			// button alternatives when myInput is nonzero.
			if(InputController.current.playerInput.characterMovement == InputController.InputDirection.Left || (InputController.current.myInput != 0 && InputController.current.playerInput.item_D.buttonDown))
			{
				if(!moved)
				{
					SelectLeft();
				}
			}
			else if(InputController.current.playerInput.characterMovement == InputController.InputDirection.Right || (InputController.current.myInput != 0 && InputController.current.playerInput.item_B.buttonDown))
			{
				if(!moved)
				{
					SelectRight();
				}
			}

			// Cancel restores the equipped slot's glow, stops its gear wheel, slides every visible
			// slot back and drops the candidate from the info panel, without changing any
			// equipment.
			if(InputController.current.playerInput.worldSkill.buttonDown)
			{
				AudioController.current.audioPSW(AudioController.current.interfaceAudio[1],true);
				//Exiting Equipmode

				switch (selectedObject) 
				{
				    case 0 : 
						equipedWeapon.transform.parent.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = true;
						equipedWeapon.transform.parent.Find("Gear").GetComponent<RotateWheel>().speed = 0;

					for(int i = 0; i < selectableWeapon.Length; i++) 
					{
						// Hide delays run in reverse: with four slots, slot 0 waits 4 deltaTime
						// and slot 3 waits 1, so the rightmost slot moves first.
						StartCoroutine(HideEquipment(selectableWeapon[i].transform, Mathf.Abs(i-selectableWeapon.Length)*Time.deltaTime));
					}
						// With null only the equipped item's values are written; the old
						// comparison text is cleared later in this frame, when ShowSelected runs
						// in row mode and calls InitializePanels.
						ShowWeaponInfo(null);
					    break;

				   case 1 :
						equipedGear1.transform.parent.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = true;
						equipedGear1.transform.parent.Find("Gear").GetComponent<RotateWheel>().speed = 0;

					for(int i = 0; i < selectableGear1.Length; i++) 
					{
						StartCoroutine(HideEquipment(selectableGear1[i].transform, Mathf.Abs(i-selectableGear1.Length)*Time.deltaTime));
					}
						ShowGear1Info(null);
					    break;

				   case 2 :
						equipedGear2.transform.parent.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = true;
						equipedGear2.transform.parent.Find("Gear").GetComponent<RotateWheel>().speed = 0;

					for(int i = 0; i < selectableGear2.Length; i++) 
					{
						StartCoroutine(HideEquipment(selectableGear2[i].transform, Mathf.Abs(i-selectableGear2.Length)*Time.deltaTime));
					}
						ShowGear2Info(null);
					    break;
				}
				// Set after the row switch so that the redraw at the end of this update already
				// uses row mode.
				equipMode = false;
				DeactivateArrows();
				// Both reset, so the row next opens at its first candidate.
				selectedEquipment = displayIndex = 0;
			}

			// Confirm in equip mode equips the highlighted candidate. The previously equipped item
			// goes back to the inventory first, then the candidate is equipped and removed from
			// it, and the lists are rebuilt so the returned item becomes selectable and the newly
			// equipped one drops out.
			if(InputController.current.playerInput.worldAction.buttonDown)
			{
				AudioController.current.audioPSW(AudioController.current.interfaceAudio[0],true);
				switch (selectedObject) 
				{
				    case 0 : //Equiping Weapon
						equipedWeapon.transform.parent.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = true;
						equipedWeapon.transform.parent.Find("Gear").GetComponent<RotateWheel>().speed = 0;
					// Nothing is returned to the inventory when the slot was empty.
					if(stats.equipedWeapon != null)
					{
						GameInfo.current.playerInventory.AddItem(new Item(stats.equipedWeapon));
					}
					// The candidate is read at selectedEquipment + displayIndex before those are
					// reset and before GetAvailableStuff rebuilds the list; moving these steps
					// would equip or remove a different item.
					stats.EquipWeapon((WeaponItemData) availableWeapons[selectedEquipment + displayIndex]);
					GameInfo.current.playerInventory.RemoveItem(new Item(availableWeapons[selectedEquipment + displayIndex]));

					for(int i = 0; i < selectableWeapon.Length; i++) 
					{
						StartCoroutine(HideEquipment(selectableWeapon[i].transform, Mathf.Abs(i-selectableWeapon.Length)*Time.deltaTime));
					}
						ShowWeaponInfo(null);
						equipMode = false;
						GetAvailableStuff();
					    break;

				   case 1 : //Equiping Gear1
						equipedGear1.transform.parent.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = true;
						equipedGear1.transform.parent.Find("Gear").GetComponent<RotateWheel>().speed = 0;
					if(stats.equipedGear1 != null)
					{
						GameInfo.current.playerInventory.AddItem(new Item(stats.equipedGear1));
					}
					// The second argument chooses the gear slot: 1 for the first gear row, 2 for
					// the second.
					stats.EquipGear((AccesoryData)availableGear1[selectedEquipment + displayIndex], 1);
					GameInfo.current.playerInventory.RemoveItem(new Item(availableGear1[selectedEquipment + displayIndex]));

					for(int i = 0; i < selectableGear1.Length; i++) 
					{
						StartCoroutine(HideEquipment(selectableGear1[i].transform, Mathf.Abs(i-selectableGear1.Length)*Time.deltaTime));
					}
						ShowGear1Info(null);
						equipMode = false;
						GetAvailableStuff();
					    break;

				   case 2 : //Equiping Gear2
						equipedGear2.transform.parent.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = true;
						equipedGear2.transform.parent.Find("Gear").GetComponent<RotateWheel>().speed = 0;
					if(stats.equipedGear2 != null)
					{
						GameInfo.current.playerInventory.AddItem(new Item(stats.equipedGear2));
					}
					stats.EquipGear((AccesoryData)availableGear2[selectedEquipment + displayIndex], 2);
					GameInfo.current.playerInventory.RemoveItem(new Item(availableGear2[selectedEquipment + displayIndex]));

					for(int i = 0; i < selectableGear2.Length; i++) 
					{
						StartCoroutine(HideEquipment(selectableGear2[i].transform, Mathf.Abs(i-selectableGear2.Length)*Time.deltaTime));
					}
						ShowGear2Info(null);
						equipMode = false;
						GetAvailableStuff();
					    break;

				}
				// Hides all arrows and resets the window for the next time a row is opened.
				DeactivateArrows();
				selectedEquipment = displayIndex = 0;
				GetAvailableStuff();
			}
			#endregion
		}
		// The redraw runs after input, so a mode or selection change made this frame shows at
		// once.
		ShowSelected();
		ShowBaseIcons();
		// In row mode the panel shows the equipped item of the highlighted row; in equip mode the
		// name label is overwritten with the highlighted candidate's localized name.
		if(!equipMode)
		{
			switch (selectedObject) 
			{
				case 0:
					ShowOnlyEquipedWeaponInfo();
				break;
				case 1:
					ShowOnlyEquipedGear1Info();
				break;
				case 2:
					ShowOnlyEquipedGear2Info();
				break;
			}
		}
		else
		{
			switch (selectedObject) 
			{
				case 0:
				// The count check keeps an empty list from being indexed.
				if(availableWeapons.Count > 0)
				{
					equipedName.text = LocalizedText.LocalizeCode(availableWeapons[selectedEquipment + displayIndex].itemName);
				}
				break;
				case 1:
					if(availableGear1.Count > 0)
					{
						equipedName.text = LocalizedText.LocalizeCode(availableGear1[selectedEquipment + displayIndex].itemName);
					}
				break;
				case 2:
					if(availableGear2.Count > 0)
					{
						equipedName.text = LocalizedText.LocalizeCode(availableGear2[selectedEquipment + displayIndex].itemName);
					}
				break;
			}
		}
	}

	/// <summary>
	/// Removes the hint button images that ShowEquipmentHelpers registered, matched by names that
	/// contain HelperButton.
	/// </summary>
	public override void OnStateExit()
	{
		InputController.current.RemoveAllButtonImagesContaining ("HelperButton");
	}

	/// <summary>
	/// Moves to the previous row and stops at row 0; only a real move plays the sound and restarts
	/// the cooldown.
	/// </summary>
	void SelectUp()
	{
		if(selectedObject > 0 )
		{
			AudioController.current.audioPSW(AudioController.current.interfaceAudio[7],true);
			selectedObject--;
			cooldown_ = cooldown;
		}
	}

	/// <summary>
	/// Moves to the next row up to equipedObjects.Length - 1, which is 2.
	/// </summary>
	void SelectDown()
	{
		if(selectedObject < equipedObjects.Length - 1)
		{
			AudioController.current.audioPSW(AudioController.current.interfaceAudio[7],true);
			selectedObject++;
			cooldown_ = cooldown;
		}
	}

	/// <summary>
	/// Moves the highlight right within the four visible slots first, then scrolls the window.
	/// Example with 6 candidates: displayIndex goes 0, 1, 2, 3, then selectedEquipment goes 0, 1, 2
	/// and stops because 2+4 is not below 6, so the last item reached is index 5. With 2
	/// candidates, displayIndex stops at 1 and the window never scrolls.
	/// </summary>
	void SelectRight()
	{
		int length;
		switch (selectedObject) 
		{
		    case 0:
				length = availableWeapons.Count;
				break;
		    case 1:
				length = availableGear1.Count;
				break;
		    case 2:
				length = availableGear2.Count;
				break;
		    // A row outside 0 to 2 gives length 0, and then neither move condition can pass.
		    default:
				length = 0;
				break;
		}

		if(displayIndex < 3 && displayIndex < (length-1))
		{
			AudioController.current.audioPSW(AudioController.current.interfaceAudio[7],true);
			// The old slot's glow is switched off before displayIndex changes and the new slot's
			// on after, because DeactivateGlow reads displayIndex.
			DeactivateGlow(selectedObject, false);
			displayIndex++;
			DeactivateGlow(selectedObject, true);
		}
		else if(selectedEquipment + 4 < length)
		{
			AudioController.current.audioPSW(AudioController.current.interfaceAudio[7],true);
			selectedEquipment++;
		}
		// The cooldown restarts even when no move happened, so a held direction at either end is
		// still throttled.
		cooldown_ = cooldown;

		// Redraws the comparison for the newly selected candidate.
		switch (selectedObject) 
		{
			case 0:
			if(availableWeapons[selectedEquipment + displayIndex].GetType() == typeof(WeaponItemData))
			{
				ShowWeaponInfo((WeaponItemData)availableWeapons[selectedEquipment + displayIndex]);
			}
		    break;
			case 1:
			if(availableGear1[selectedEquipment+displayIndex].GetType() == typeof(AccesoryData))
			{
				ShowGear1Info((AccesoryData)availableGear1[selectedEquipment+displayIndex]);
			}
			break;
			case 2:
			if(availableGear2[selectedEquipment+displayIndex].GetType() == typeof(AccesoryData))
			{
				ShowGear2Info((AccesoryData)availableGear2[selectedEquipment+displayIndex]);
			}
			break;
		}
	}

	/// <summary>
	/// Mirror of SelectRight: moves the highlight left within the visible slots, and scrolls back
	/// only once it is on slot 0. Example: offset 2 with slot 0 becomes offset 1 with slot 0, i.e.
	/// item 1.
	/// </summary>
	void SelectLeft()
	{
		if(displayIndex > 0)
		{
			AudioController.current.audioPSW(AudioController.current.interfaceAudio[7],true);
			DeactivateGlow(selectedObject, false);
			displayIndex--;
			DeactivateGlow(selectedObject, true);
		}
		else if(selectedEquipment > 0)
		{
			AudioController.current.audioPSW(AudioController.current.interfaceAudio[7],true);
			selectedEquipment--;
		}
		cooldown_ = cooldown;

		switch (selectedObject) 
		{
			case 0:
			if(availableWeapons[selectedEquipment + displayIndex].GetType() == typeof(WeaponItemData))
			{
				ShowWeaponInfo((WeaponItemData)availableWeapons[selectedEquipment + displayIndex]);
			}
			break;
			case 1:
			if(availableGear1[selectedEquipment+displayIndex].GetType() == typeof(AccesoryData))
			{
				ShowGear1Info((AccesoryData)availableGear1[selectedEquipment+displayIndex]);
			}
			break;
			case 2:
			if(availableGear2[selectedEquipment+displayIndex].GetType() == typeof(AccesoryData))
			{
				ShowGear2Info((AccesoryData)availableGear2[selectedEquipment+displayIndex]);
			}
			break;
		}
	}

	/// <summary>
	/// Called every frame after input. In row mode it clears and hides all panels, lights only the
	/// highlighted row's glow and shows that row's equipped item. In equip mode it redraws the four
	/// visible icons from the scroll offset, the comparison and the arrows.
	/// </summary>
	void ShowSelected()
	{
		if(!equipMode)
		{
			// InitializePanels hides every panel; the ShowOnly method below turns on the one for
			// this row again, so only one panel is visible at a time.
			InitializePanels();
			//Hide all Glows
			for(int i = 0; i < equipedObjects.Length; i++)
			{
				glows[i].enabled = false;
			}
			//Show Current's Glow
			glows[selectedObject].enabled = true;

			switch (selectedObject) 
			{
				case 0:
				ShowOnlyEquipedWeaponInfo();
					break;
				case 1:
					ShowOnlyEquipedGear1Info();
					break;
				case 2:
					ShowOnlyEquipedGear2Info();
					break;
			}
		}
		else
		{
			switch (selectedObject) 
			{
				case 0:

				// Slot i shows item i + selectedEquipment. With 6 items and offset 2, slots 0 to 3
				// show items 2 to 5; the i < 4 check keeps i within the slots, and SelectRight
				// keeps offset + 3 inside the list.
				for(int i = 0; i < availableWeapons.Count; i++)
				{
					if(i < selectableWeapon.Length)
					{
				selectableWeapon[i].transform.Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = availableWeapons[i+selectedEquipment].icon;
					}
				}
				if(availableWeapons[selectedEquipment + displayIndex].GetType() == typeof(WeaponItemData))
				{
					ShowWeaponInfo((WeaponItemData)availableWeapons[selectedEquipment + displayIndex]);
				}
					break;

				case 1:

				for(int i = 0; i < availableGear1.Count; i++)
				{
					if(i < selectableGear1.Length)
					{
				selectableGear1[i].transform.Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = availableGear1[i+selectedEquipment].icon;
					}
				}
				if(availableGear1[selectedEquipment+displayIndex].GetType() == typeof(AccesoryData))
				{
					ShowGear1Info((AccesoryData)availableGear1[selectedEquipment+displayIndex]);
				}
					break;

				case 2:

				for(int i = 0; i < availableGear2.Count; i++)
				{
					if(i < selectableGear2.Length)
					{
				selectableGear2[i].transform.Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = availableGear2[i+selectedEquipment].icon;
					}
				}
				if(availableGear2[selectedEquipment+displayIndex].GetType() == typeof(AccesoryData))
				{
					ShowGear2Info((AccesoryData)availableGear2[selectedEquipment+displayIndex]);
				}
					break;
			}
			// Called every frame in equip mode, so the arrows follow each scroll step.
			UpdateArrows(selectedObject);
		}
	}

	/// <summary>
	/// The left arrow shows once the window has scrolled past the first item; the right arrow shows
	/// while items remain beyond the four visible ones. Example: with 6 items, offset 1 shows both
	/// arrows and offset 2 only the left. An empty row leaves its arrows untouched.
	/// </summary>
	void UpdateArrows(int row)
	{
		switch (row) 
		{
			case 0:
			if(availableWeapons.Count > 0)
			{
				if(selectedEquipment == 0)
				{
					weaponArrows[0].enabled = false;
				}
				else if(selectedEquipment > 0)
				{
					weaponArrows[0].enabled = true;
				}

				if(selectedEquipment+4 < availableWeapons.Count)
				{
					weaponArrows[1].enabled = true;
				}
				else
				{
					weaponArrows[1].enabled = false;
				}
			}
			break;
			case 1:
			if(availableGear1.Count > 0)
			{
				if(selectedEquipment == 0)
				{
					gear1Arrows[0].enabled = false;
				}
				else if(selectedEquipment > 0)
				{
					gear1Arrows[0].enabled = true;
				}

				if(selectedEquipment+4 < availableGear1.Count)
				{
					gear1Arrows[1].enabled = true;
				}
				else
				{
					gear1Arrows[1].enabled = false;
				}
			}
			break;
			case 2:
			if(availableGear2.Count > 0)
			{
				if(selectedEquipment == 0)
				{
					gear2Arrows[0].enabled = false;
				}
				else if(selectedEquipment > 0)
				{
					gear2Arrows[0].enabled = true;
				}

				if(selectedEquipment+4 < availableGear2.Count)
				{
					gear2Arrows[1].enabled = true;
				}
				else
				{
					gear2Arrows[1].enabled = false;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Hides all six arrows; used whenever equip mode ends.
	/// </summary>
	void DeactivateArrows()
	{
			weaponArrows[0].enabled = false;
			weaponArrows[1].enabled = false;
			gear1Arrows[0].enabled = false;
			gear1Arrows[1].enabled = false;
			gear2Arrows[0].enabled = false;
			gear2Arrows[1].enabled = false;
	}

	/// <summary>
	/// Sets the Glow image of the slot at displayIndex in row selectedObj to the value of what;
	/// callers pass false before and true after changing displayIndex to move the glow.
	/// </summary>
	void DeactivateGlow(int selectedObj, bool what)
	{
		switch (selectedObj) 
		{
			case 0:

				selectableWeapon[displayIndex].transform.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = what;
			break;
			case 1:

				selectableGear1[displayIndex].transform.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = what;
			break;
			case 2:

				selectableGear2[displayIndex].transform.Find("Glow").GetComponent<UnityEngine.UI.Image>().enabled = what;
			break;
		}		
	}

	#region Equipment

	/// <summary>
	/// Fills the weapon panel, or for Stalos the Stalos panel, with the equipped weapon's values
	/// and, when whichObj is given, with the candidate's name and its differences. Equipped values
	/// are written first, so the candidate's name ends up in equipedName. With no weapon equipped,
	/// the candidate is compared against zeros. Only the Stalos branch shows trap rows: for the
	/// candidate if there is one, otherwise for the equipped weapon.
	/// </summary>
	void ShowWeaponInfo(WeaponItemData whichObj)
	{
		if(GameInfo.current.currentParty.partyMembers[0] != "Stalos")
		{
			weaponPanel.SetActive(true);
			stalosPanel.SetActive(false);

			if(stats.equipedWeapon != null)
			{
				equipedName.text = LocalizedText.LocalizeCode(stats.equipedWeapon.itemName);
				// Damage is written as min ~ max, e.g. 4 ~ 8, and aim as a percentage.
				weaponPanel.transform.Find("Stat0").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedWeapon.damageMin + " ~ " + stats.equipedWeapon.damageMax;
				weaponPanel.transform.Find("Stat1").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedWeapon.aim + " %";
				// The damage type is shown both as an icon and as a localized label.
				weaponPanel.transform.Find("Stat2").Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = GetImageModifier(stats.equipedWeapon.damageType);
				weaponPanel.transform.Find("Stat2").Find("Value").GetComponent<UnityEngine.UI.Text>().text = GetTypeModifier(stats.equipedWeapon.damageType);
			}
			if(whichObj != null)
			{
				equipedName.text = LocalizedText.LocalizeCode(whichObj.itemName);
				if(stats.equipedWeapon != null)
				{
					CompareRangeStats(stats.equipedWeapon, whichObj, weaponPanel.transform.Find("Stat0").Find("Dif").GetComponent<UnityEngine.UI.Text>(), weaponPanel.transform.Find("Stat0").Find("Dif2").GetComponent<UnityEngine.UI.Text>());
					CompareStats(stats.equipedWeapon.aim, whichObj.aim, weaponPanel.transform.Find("Stat1").Find("Dif").GetComponent<UnityEngine.UI.Text>());
					// The type row shows the candidate's type as plain text, with no colour
					// comparison.
					weaponPanel.transform.Find("Stat2").Find("Dif").GetComponent<UnityEngine.UI.Text>().text = GetTypeModifier(whichObj.damageType);
				}
				else
				{
					CompareRangeStats(null, whichObj, weaponPanel.transform.Find("Stat0").Find("Dif").GetComponent<UnityEngine.UI.Text>(), weaponPanel.transform.Find("Stat0").Find("Dif2").GetComponent<UnityEngine.UI.Text>());
					CompareStats(0, whichObj.aim, weaponPanel.transform.Find("Stat1").Find("Dif").GetComponent<UnityEngine.UI.Text>());
					weaponPanel.transform.Find("Stat2").Find("Dif").GetComponent<UnityEngine.UI.Text>().text = GetTypeModifier(whichObj.damageType);
				}
			}
		}
		else if(GameInfo.current.currentParty.partyMembers[0] == "Stalos")
		{
			stalosPanel.SetActive(true);
			weaponPanel.SetActive(false);

			if(stats.equipedWeapon != null)
			{
				equipedName.text = LocalizedText.LocalizeCode(stats.equipedWeapon.itemName);
				stalosPanel.transform.Find("Stat0").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedWeapon.damageMin + " ~ " + stats.equipedWeapon.damageMax;
				stalosPanel.transform.Find("Stat1").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedWeapon.aim + " %";
			}
			if(whichObj != null)
			{
				equipedName.text = LocalizedText.LocalizeCode(whichObj.itemName);
				if(stats.equipedWeapon != null)
				{
					CompareRangeStats(stats.equipedWeapon, whichObj, stalosPanel.transform.Find("Stat0").Find("Dif").GetComponent<UnityEngine.UI.Text>(), stalosPanel.transform.Find("Stat0").Find("Dif2").GetComponent<UnityEngine.UI.Text>());
					CompareStats(stats.equipedWeapon.aim, whichObj.aim, stalosPanel.transform.Find("Stat1").Find("Dif").GetComponent<UnityEngine.UI.Text>());
				}
				else
				{
					CompareRangeStats(null, whichObj, stalosPanel.transform.Find("Stat0").Find("Dif").GetComponent<UnityEngine.UI.Text>(), stalosPanel.transform.Find("Stat0").Find("Dif2").GetComponent<UnityEngine.UI.Text>());
					CompareStats(0, whichObj.aim, stalosPanel.transform.Find("Stat1").Find("Dif").GetComponent<UnityEngine.UI.Text>());
				}

				ShowTrapData(whichObj);
			}
			else
			{
				ShowTrapData(stats.equipedWeapon);
			}
		}
	}

	/// <summary>
	/// Row-mode version without a candidate: it shows the equipped weapon, or with none equipped
	/// the INF_NEQ_SEL label, zeros and the character's own attackType as damage type. Trap data is
	/// written in both branches, though the Stalos panel is active only for Stalos.
	/// </summary>
	void ShowOnlyEquipedWeaponInfo()
	{
		if(GameInfo.current.currentParty.partyMembers[0] != "Stalos")
		{
			weaponPanel.SetActive(true);
			stalosPanel.SetActive(false);
			if(stats.equipedWeapon != null)
			{
				equipedName.text = LocalizedText.LocalizeCode(stats.equipedWeapon.itemName);
				weaponPanel.transform.Find("Stat0").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedWeapon.damageMin + " ~ " + stats.equipedWeapon.damageMax;
				weaponPanel.transform.Find("Stat1").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedWeapon.aim + " %";
				weaponPanel.transform.Find("Stat2").Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = GetImageModifier(stats.equipedWeapon.damageType);
				weaponPanel.transform.Find("Stat2").Find("Value").GetComponent<UnityEngine.UI.Text>().text = GetTypeModifier(stats.equipedWeapon.damageType);
			}
			else
			{
				equipedName.text = LocalizedText.LocalizeCode("INF_NEQ_SEL");
				weaponPanel.transform.Find("Stat0").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + 0;
				weaponPanel.transform.Find("Stat1").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + 0;
				weaponPanel.transform.Find("Stat2").Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = GetImageModifier(stats.attackType);
				weaponPanel.transform.Find("Stat2").Find("Value").GetComponent<UnityEngine.UI.Text>().text = GetTypeModifier(stats.attackType);
			}

			ShowTrapData(stats.equipedWeapon);
		}
		else if(GameInfo.current.currentParty.partyMembers[0] == "Stalos")
		{
			stalosPanel.SetActive(true);

			weaponPanel.SetActive(false);

			if(stats.equipedWeapon != null)
			{
				equipedName.text = LocalizedText.LocalizeCode(stats.equipedWeapon.itemName);
				stalosPanel.transform.Find("Stat0").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedWeapon.damageMin + " ~ " + stats.equipedWeapon.damageMax;
				stalosPanel.transform.Find("Stat1").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedWeapon.aim + " %";
			}
			else
			{
				equipedName.text = LocalizedText.LocalizeCode("INF_NEQ_SEL");
				stalosPanel.transform.Find("Stat0").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + 0;
				stalosPanel.transform.Find("Stat1").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + 0;
			}

			ShowTrapData(stats.equipedWeapon);
		}
	}

	/// <summary>
	/// Armour panel for the first gear row. Defence and speed are compared as numbers; blunt,
	/// cutting and piercing are compared as DamageStrengths. A missing equipped item makes the
	/// candidate compare against 0 and Neutral.
	/// </summary>
	void ShowGear1Info(AccesoryData whichObj)
	{
			armourPanel.SetActive(true);
			if(stats.equipedGear1 != null)
			{
				equipedName.text = LocalizedText.LocalizeCode(stats.equipedGear1.itemName);
				armourPanel.transform.Find("Stat0").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedGear1.defenseModifier;
				armourPanel.transform.Find("Stat1").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedGear1.speedModifier;
				// A resistance value is written only when the equipped item's matching Active flag
				// is set; otherwise that label keeps its previous text.
				if(stats.equipedGear1.bluntModifierActive)
				{
					armourPanel.transform.Find("Stat6").Find("Value").GetComponent<UnityEngine.UI.Text>().text = GetStatModifier(stats.equipedGear1.bluntModifier);
				}
				if(stats.equipedGear1.cuttingModifierActive)
				{
					armourPanel.transform.Find("Stat7").Find("Value").GetComponent<UnityEngine.UI.Text>().text = GetStatModifier(stats.equipedGear1.cuttingModifier);
				}
				if(stats.equipedGear1.piercingModifierActive)
				{
					armourPanel.transform.Find("Stat8").Find("Value").GetComponent<UnityEngine.UI.Text>().text = GetStatModifier(stats.equipedGear1.piercingModifier);
				}
			}
			if(whichObj != null)
			{
				equipedName.text = LocalizedText.LocalizeCode(whichObj.itemName);
				if(stats.equipedGear1 != null)
				{
					CompareStats(stats.equipedGear1.defenseModifier, whichObj.defenseModifier, armourPanel.transform.Find("Stat0").Find("Dif").GetComponent<UnityEngine.UI.Text>());
					CompareStats(stats.equipedGear1.speedModifier, whichObj.speedModifier, armourPanel.transform.Find("Stat1").Find("Dif").GetComponent<UnityEngine.UI.Text>());
					CompareDefendType(stats.equipedGear1.bluntModifier, whichObj.bluntModifier, armourPanel.transform.Find("Stat6").Find("Dif").GetComponent<UnityEngine.UI.Text>());
					CompareDefendType(stats.equipedGear1.cuttingModifier, whichObj.cuttingModifier, armourPanel.transform.Find("Stat7").Find("Dif").GetComponent<UnityEngine.UI.Text>());
					CompareDefendType(stats.equipedGear1.piercingModifier, whichObj.piercingModifier, armourPanel.transform.Find("Stat8").Find("Dif").GetComponent<UnityEngine.UI.Text>());
				}
				else
				{
					CompareStats(0, whichObj.defenseModifier, armourPanel.transform.Find("Stat0").Find("Dif").GetComponent<UnityEngine.UI.Text>());
					CompareStats(0, whichObj.speedModifier, armourPanel.transform.Find("Stat1").Find("Dif").GetComponent<UnityEngine.UI.Text>());
					CompareDefendType(CharacterStats.DamageStrengths.Neutral, whichObj.bluntModifier, armourPanel.transform.Find("Stat6").Find("Dif").GetComponent<UnityEngine.UI.Text>());
					CompareDefendType(CharacterStats.DamageStrengths.Neutral, whichObj.cuttingModifier, armourPanel.transform.Find("Stat7").Find("Dif").GetComponent<UnityEngine.UI.Text>());
					CompareDefendType(CharacterStats.DamageStrengths.Neutral, whichObj.piercingModifier, armourPanel.transform.Find("Stat8").Find("Dif").GetComponent<UnityEngine.UI.Text>());
				}
			}
	}

	/// <summary>
	/// Row-mode armour view; with nothing equipped, the resistance rows show the character's own
	/// defendType values instead of zeros.
	/// </summary>
	void ShowOnlyEquipedGear1Info()
	{
		armourPanel.SetActive(true);
				if(stats.equipedGear1 != null)
				{
					equipedName.text = LocalizedText.LocalizeCode(stats.equipedGear1.itemName);
					armourPanel.transform.Find("Stat0").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedGear1.defenseModifier;
					armourPanel.transform.Find("Stat1").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedGear1.speedModifier;
					if(stats.equipedGear1.bluntModifierActive)
					{
						armourPanel.transform.Find("Stat6").Find("Value").GetComponent<UnityEngine.UI.Text>().text = GetStatModifier(stats.equipedGear1.bluntModifier);
					}
					if(stats.equipedGear1.cuttingModifierActive)
					{
						armourPanel.transform.Find("Stat7").Find("Value").GetComponent<UnityEngine.UI.Text>().text = GetStatModifier(stats.equipedGear1.cuttingModifier);
					}
					if(stats.equipedGear1.piercingModifierActive)
					{
						armourPanel.transform.Find("Stat8").Find("Value").GetComponent<UnityEngine.UI.Text>().text = GetStatModifier(stats.equipedGear1.piercingModifier);
					}
				}
				else
				{
					equipedName.text = LocalizedText.LocalizeCode("INF_NEQ_SEL");
					armourPanel.transform.Find("Stat0").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + 0;
					armourPanel.transform.Find("Stat1").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + 0;
					armourPanel.transform.Find("Stat6").Find("Value").GetComponent<UnityEngine.UI.Text>().text =  GetStatModifier(stats.defendType.blunt);
					armourPanel.transform.Find("Stat7").Find("Value").GetComponent<UnityEngine.UI.Text>().text = GetStatModifier(stats.defendType.cutting);
					armourPanel.transform.Find("Stat8").Find("Value").GetComponent<UnityEngine.UI.Text>().text = GetStatModifier(stats.defendType.piercing);
				}
	}

	/// <summary>
	/// Accessory panel for the second gear row: the attack, technique and critical modifiers, each
	/// compared as a number with the equipped item or with 0.
	/// </summary>
	void ShowGear2Info(AccesoryData whichObj)
	{
		accesoryPanel.SetActive(true);
			if(stats.equipedGear2 != null)
			{
				accesoryPanel.SetActive(true);
				equipedName.text = LocalizedText.LocalizeCode(stats.equipedGear2.itemName);
				accesoryPanel.transform.Find("Stat0").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedGear2.attackModifier;
				accesoryPanel.transform.Find("Stat1").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedGear2.techniqueModifier;
				accesoryPanel.transform.Find("Stat2").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedGear2.criticalModifier;
			}

			if(whichObj != null)
			{
				equipedName.text = LocalizedText.LocalizeCode(whichObj.itemName);
				if(stats.equipedGear2 != null)
				{
					CompareStats(stats.equipedGear2.attackModifier, whichObj.attackModifier, accesoryPanel.transform.Find("Stat0").Find("Dif").GetComponent<UnityEngine.UI.Text>());
					CompareStats(stats.equipedGear2.techniqueModifier, whichObj.techniqueModifier, accesoryPanel.transform.Find("Stat1").Find("Dif").GetComponent<UnityEngine.UI.Text>());
					CompareStats(stats.equipedGear2.criticalModifier, whichObj.criticalModifier, accesoryPanel.transform.Find("Stat2").Find("Dif").GetComponent<UnityEngine.UI.Text>());
				}
				else
				{
					CompareStats(0, whichObj.attackModifier, accesoryPanel.transform.Find("Stat0").Find("Dif").GetComponent<UnityEngine.UI.Text>());
					CompareStats(0, whichObj.techniqueModifier, accesoryPanel.transform.Find("Stat1").Find("Dif").GetComponent<UnityEngine.UI.Text>());
					CompareStats(0, whichObj.criticalModifier, accesoryPanel.transform.Find("Stat2").Find("Dif").GetComponent<UnityEngine.UI.Text>());
				}
			}
	}

	/// <summary>
	/// Row-mode accessory view; with nothing equipped, all three values read 0 under the
	/// INF_NEQ_SEL label.
	/// </summary>
	void ShowOnlyEquipedGear2Info()
	{
		accesoryPanel.SetActive(true);
		if(stats.equipedGear2 != null)
			{
				accesoryPanel.SetActive(true);
				equipedName.text = LocalizedText.LocalizeCode(stats.equipedGear2.itemName);
				accesoryPanel.transform.Find("Stat0").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedGear2.attackModifier;
				accesoryPanel.transform.Find("Stat1").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedGear2.techniqueModifier;
				accesoryPanel.transform.Find("Stat2").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + stats.equipedGear2.criticalModifier;
			}
			else
			{
				equipedName.text = LocalizedText.LocalizeCode("INF_NEQ_SEL");
				accesoryPanel.transform.Find("Stat0").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + 0;
				accesoryPanel.transform.Find("Stat1").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + 0;
				accesoryPanel.transform.Find("Stat2").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty + 0;
			}
	}

	/// <summary>
	/// Writes the signed change from the current value obj1 to the candidate value obj2. Example:
	/// 70 to 75 gives +5 in positiveColour; 75 to 70 gives -5 in negativeColour, the minus sign
	/// coming from the number itself; equal values leave the text empty in sameColour.
	/// </summary>
	void CompareStats(int obj1, int obj2, UnityEngine.UI.Text where)
	{
		int result = obj2 - obj1;
		if(result > 0)
		{
			where.color = positiveColour;
			where.text = "+" + result;
		}
		else if(result == 0)
		{
			where.color = sameColour;
			where.text = string.Empty;
		}
		else if (result < 0)
		{
			where.color = negativeColour;
			where.text = string.Empty + result;
		}
	}

	/// <summary>
	/// The colour follows the underlying enum values of DamageStrengths: a candidate with a higher
	/// value than the equipped one gets positiveColour. The text always shows the candidate's
	/// localized strength, not a difference.
	/// </summary>
	void CompareDefendType(CharacterStats.DamageStrengths dan1, CharacterStats.DamageStrengths dan2, UnityEngine.UI.Text where)
	{
		if(dan1 < dan2)
		{
			where.color = positiveColour;
		}
		else if(dan1 == dan2)
		{
			where.color = sameColour;
		}
		else if (dan1 > dan2)
		{
			where.color = negativeColour;
		}
		where.text = GetStatModifier(dan2);
	}

	/// <summary>
	/// Applies the CompareStats rule separately to minimum damage (where1) and maximum damage
	/// (where2); a null w1 counts as 0 ~ 0. Example: equipped 4 ~ 8 against candidate 5 ~ 7 gives
	/// +1 and -1; with nothing equipped the same candidate gives +5 and +7.
	/// </summary>
	void CompareRangeStats(WeaponItemData w1, WeaponItemData w2, UnityEngine.UI.Text where1, UnityEngine.UI.Text where2)
	{
		int result1, result2;
		int min, max;
		if(w1 == null)
		{
			result1 = result2 = min = max = 0;
		}
		else
		{
			min = w1.damageMin;
			max = w1.damageMax;
		}

		int min2 = w2.damageMin;
		int max2 = w2.damageMax;

		result1 = min2 - min;

		if(result1 > 0)
		{
			where1.color = positiveColour;
			where1.text = "+" + result1;
		}
		else if(result1 == 0)
		{
			where1.color = sameColour;
			where1.text = string.Empty;
		}
		else if (result1 < 0)
		{
			where1.color = negativeColour;
			where1.text = string.Empty + result1;
		}

		result2 = max2 - max;

		if(result2 > 0)
		{
			where2.color = positiveColour;
			where2.text = "+" + result2;
		}
		else if(result2 == 0)
		{
			where2.color = sameColour;
			where2.text = string.Empty;
		}
		else if (result2 < 0)
		{
			where2.color = negativeColour;
			where2.text = string.Empty + result2;
		}
	}
	#endregion

	#region Stalos Information

	/// <summary>
	/// Each of the weapon's three trap entries fills row Trap0 to Trap2 when its amount is positive
	/// and hides that row otherwise; a null weapon hides all three. Example: amounts 2, 0 and 1
	/// show Trap0 with counter 2, hide Trap1 and show Trap2 with counter 1.
	/// </summary>
	void ShowTrapData(WeaponItemData weapon)
	{
		if(weapon != null)
		{	
			//Show traps info if ammount > 0
			//Trap1
			if(weapon.trap1Ammount > 0)
			{
				stalosPanel.transform.Find("Trap0").gameObject.SetActive(true);

				ShowTrapDataVbles(weapon.trap1Type, 0);

				stalosPanel.transform.Find("Trap" + 0).Find("Counter").GetComponent<UnityEngine.UI.Text>().text = string.Empty + weapon.trap1Ammount;
			}
			else
			{
				stalosPanel.transform.Find("Trap0").gameObject.SetActive(false);
			}
			//Trap2		
			if(weapon.trap2Ammount > 0)
			{
				stalosPanel.transform.Find("Trap1").gameObject.SetActive(true);
				
				ShowTrapDataVbles(weapon.trap2Type, 1);

				stalosPanel.transform.Find("Trap" + 1).Find("Counter").GetComponent<UnityEngine.UI.Text>().text = string.Empty + weapon.trap2Ammount;

			}
			else
			{
				stalosPanel.transform.Find("Trap1").gameObject.SetActive(false);
			}
			//Trap3
			if(weapon.trap3Ammount > 0)
			{
				stalosPanel.transform.Find("Trap2").gameObject.SetActive(true);

				ShowTrapDataVbles(weapon.trap3Type, 2);

				stalosPanel.transform.Find("Trap" + 2).Find("Counter").GetComponent<UnityEngine.UI.Text>().text = string.Empty + weapon.trap3Ammount;

			}
			else
			{
				stalosPanel.transform.Find("Trap2").gameObject.SetActive(false);
			}
		}
		else
		{

			stalosPanel.transform.Find("Trap0").gameObject.SetActive(false);
			stalosPanel.transform.Find("Trap1").gameObject.SetActive(false);
			stalosPanel.transform.Find("Trap2").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fills trap row trapWhere with the localized trap name, its power range written as x ~ y from
	/// Stalos_Traps_Variables, and its icon. Trap types not listed clear the row's texts and icon.
	/// </summary>
	void ShowTrapDataVbles(WeaponItemData.TrapType trapType, int trapWhere)
	{
		switch (trapType) 
		{
		    case WeaponItemData.TrapType.Fire://Fire

				stalosPanel.transform.Find("Trap" + trapWhere).Find("Type").GetComponent<UnityEngine.UI.Text>().text = LocalizedText.LocalizeCode("TRP_FIRE");
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Range").GetComponent<UnityEngine.UI.Text>().text = ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().firePower.x + " ~ " + ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().firePower.y;
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().fireTrapIcon;
		    break;

		    case WeaponItemData.TrapType.Ice://Ice
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Type").GetComponent<UnityEngine.UI.Text>().text = LocalizedText.LocalizeCode("TRP_ICE");
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Range").GetComponent<UnityEngine.UI.Text>().text = ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().IcePower.x + " ~ " + ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().IcePower.y;
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().iceTrapIcon;
		    break;

		    case WeaponItemData.TrapType.Light://Light
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Type").GetComponent<UnityEngine.UI.Text>().text = LocalizedText.LocalizeCode("TRP_LGT");
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Range").GetComponent<UnityEngine.UI.Text>().text = ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().lightPower.x + " ~ " + ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().lightPower.y;
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().lightTrapIcon;
		    break;

		    case WeaponItemData.TrapType.Lightning://Lightning
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Type").GetComponent<UnityEngine.UI.Text>().text = LocalizedText.LocalizeCode("TRP_BLT");
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Range").GetComponent<UnityEngine.UI.Text>().text = ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().lightningPower.x + " ~ " + ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().lightningPower.y;
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().lightningTrapIcon;
		    break;

		    case WeaponItemData.TrapType.Rock://Rock
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Type").GetComponent<UnityEngine.UI.Text>().text = LocalizedText.LocalizeCode("TRP_RCK");
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Range").GetComponent<UnityEngine.UI.Text>().text = ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().rockPower.x + " ~ " + ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().rockPower.y;
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().rockTrapIcon;
		    break;

		    case WeaponItemData.TrapType.Toxic://Toxic
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Type").GetComponent<UnityEngine.UI.Text>().text = LocalizedText.LocalizeCode("TRP_PSN");
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Range").GetComponent<UnityEngine.UI.Text>().text = ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().toxicPower.x + " ~ " + ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().toxicPower.y;
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().toxicTrapIcon;
		    break;

		    case WeaponItemData.TrapType.Wind://Wind
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Type").GetComponent<UnityEngine.UI.Text>().text = LocalizedText.LocalizeCode("TRP_WND");
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Range").GetComponent<UnityEngine.UI.Text>().text = ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().windPower.x + " ~ " + ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().windPower.y;
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = ArtisticVariablesController.current.gameObject.GetComponent<Stalos_Traps_Variables>().windTrapIcon;
		    break;

			default:
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Type").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Range").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
				stalosPanel.transform.Find("Trap" + trapWhere).Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = null;

			break;

		}
	}
	#endregion


	/// <summary>
	/// Clears every value and difference label on all four panels and deactivates the panels. It
	/// runs on entry and every frame in row mode, just before the panel for that row is turned back
	/// on, so comparison text from equip mode does not carry over.
	/// </summary>
	void InitializePanels()
	{
		equipedName.text = string.Empty;
		
		armourPanel.transform.Find("Stat0").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		armourPanel.transform.Find("Stat1").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		armourPanel.transform.Find("Stat6").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		armourPanel.transform.Find("Stat7").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		armourPanel.transform.Find("Stat8").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty;

		armourPanel.transform.Find("Stat0").Find("Dif").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		armourPanel.transform.Find("Stat1").Find("Dif").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		armourPanel.transform.Find("Stat6").Find("Dif").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		armourPanel.transform.Find("Stat7").Find("Dif").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		armourPanel.transform.Find("Stat8").Find("Dif").GetComponent<UnityEngine.UI.Text>().text = string.Empty;

		accesoryPanel.transform.Find("Stat0").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		accesoryPanel.transform.Find("Stat1").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		accesoryPanel.transform.Find("Stat2").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty;

		accesoryPanel.transform.Find("Stat0").Find("Dif").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		accesoryPanel.transform.Find("Stat1").Find("Dif").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		accesoryPanel.transform.Find("Stat2").Find("Dif").GetComponent<UnityEngine.UI.Text>().text = string.Empty;

		stalosPanel.transform.Find("Stat0").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		stalosPanel.transform.Find("Stat1").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty;

		stalosPanel.transform.Find("Stat0").Find("Dif").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		stalosPanel.transform.Find("Stat1").Find("Dif").GetComponent<UnityEngine.UI.Text>().text = string.Empty;

		stalosPanel.transform.Find("Stat0").Find("Dif2").GetComponent<UnityEngine.UI.Text>().text = string.Empty;

		stalosPanel.transform.Find("Trap0").Find("Type").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		stalosPanel.transform.Find("Trap0").Find("Range").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		stalosPanel.transform.Find("Trap1").Find("Type").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		stalosPanel.transform.Find("Trap1").Find("Range").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		stalosPanel.transform.Find("Trap2").Find("Type").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		stalosPanel.transform.Find("Trap2").Find("Range").GetComponent<UnityEngine.UI.Text>().text = string.Empty;

		weaponPanel.transform.Find("Stat0").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		weaponPanel.transform.Find("Stat1").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		weaponPanel.transform.Find("Stat2").Find("Value").GetComponent<UnityEngine.UI.Text>().text = string.Empty;

		weaponPanel.transform.Find("Stat0").Find("Dif").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		weaponPanel.transform.Find("Stat0").Find("Dif2").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		weaponPanel.transform.Find("Stat1").Find("Dif").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		weaponPanel.transform.Find("Stat2").Find("Dif").GetComponent<UnityEngine.UI.Text>().text = string.Empty;

		armourPanel.SetActive(false);
		accesoryPanel.SetActive(false);
		weaponPanel.SetActive(false);
		stalosPanel.SetActive(false);
	}

	/// <summary>
	/// Maps Weak, Neutral and Strong to localized labels; any other value yields an empty string.
	/// </summary>
	string GetStatModifier(CharacterStats.DamageStrengths damageType)
	{
		string temp = string.Empty;
		switch (damageType) 
		{
		   case CharacterStats.DamageStrengths.Weak :
				temp = LocalizedText.LocalizeCode("INF_MOD_WEAK");
			break;
		   case CharacterStats.DamageStrengths.Neutral :
				temp = LocalizedText.LocalizeCode("INF_MOD_NEUT");
			break;
		   case CharacterStats.DamageStrengths.Strong :
				temp = LocalizedText.LocalizeCode("INF_MOD_STRN");
			break;
		}
		return temp;
	}

	/// <summary>
	/// Localized label for the blunt, cutting and piercing damage types; any other value yields an
	/// empty string.
	/// </summary>
	string GetTypeModifier(CharacterStats.DamageTypes damageType)
	{
		string temp = string.Empty;
		switch (damageType) 
		{
		   case CharacterStats.DamageTypes.blunt :
				temp = LocalizedText.LocalizeCode("ST_CON");
			break;
		   case CharacterStats.DamageTypes.cutting :
				temp = LocalizedText.LocalizeCode("ST_COR");
			break;
		   case CharacterStats.DamageTypes.piercing :
				temp = LocalizedText.LocalizeCode("ST_PER");
			break;
		}
		return temp;
	}

	/// <summary>
	/// Copies the sprite from one of three template images under the weapon panel's RangeIcon
	/// child; any other type yields null.
	/// </summary>
	Sprite GetImageModifier(CharacterStats.DamageTypes damageType)
	{
		Sprite temp = null;
		switch (damageType) 
		{
		   case CharacterStats.DamageTypes.blunt :
			temp = weaponPanel.transform.Find("RangeIcon").Find("Contundente").GetComponent<UnityEngine.UI.Image>().sprite;
			break;
		   case CharacterStats.DamageTypes.cutting :
			temp = weaponPanel.transform.Find("RangeIcon").Find("Cortante").GetComponent<UnityEngine.UI.Image>().sprite;
			break;
		   case CharacterStats.DamageTypes.piercing :
			temp = weaponPanel.transform.Find("RangeIcon").Find("Perforante").GetComponent<UnityEngine.UI.Image>().sprite;
			break;
		}
		return temp;
	}

	/// <summary>
	/// Waits delay seconds, then moves the slot right in steps of Time.deltaTime until its local x
	/// reaches targetX.
	/// </summary>
	IEnumerator ShowEquipment(Transform equipment, float delay, float targetX)
	{
		yield return new WaitForSeconds(delay);
		while(equipment.localPosition.x < targetX)
		{
			equipment.localPosition += Vector3.right *Time.deltaTime;
		}
	}

	/// <summary>
	/// Waits delay seconds, then moves the slot left until its local x is no longer above 0, the
	/// closed position.
	/// </summary>
	IEnumerator HideEquipment(Transform equipment, float delay)
	{
		yield return new WaitForSeconds(delay);
		while(equipment.localPosition.x > 0)
		{
			equipment.localPosition -= Vector3.right *Time.deltaTime;
		}
	}


	#region Skills Saving

	void RefreshSkills(int character)
	{

	}

	void SaveSkills(int character)
	{

	}

	#endregion

	#region ChangePlayer

	/// <summary>
	/// Counts the partyMembers entries that equal one of the three character names; other entries
	/// are not counted. Example: Galina, Stalos and any other value give 2.
	/// </summary>
	int CountParty()
	{
		int ret = 0;
		for(int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
		{
			if(GameInfo.current.currentParty.partyMembers[i] == "Galina")
			{
				ret += 1;
			}
			else if(GameInfo.current.currentParty.partyMembers[i] == "Berani")
			{
				ret += 1;
			}
			else if(GameInfo.current.currentParty.partyMembers[i] == "Stalos")
			{
				ret += 1;
			}
		}

		return ret;
	}

	/// <summary>
	/// Changes the leader only when at least two known characters are in the party and the cooldown
	/// has run out, then shows the new leader's stats and blocks input for a fixed 1.5 seconds. The
	/// portrait is refreshed either way; the lists are rebuilt on the next update, once
	/// selectedCharacter no longer matches.
	/// </summary>
	void ChangeCharacter()
	{
		int nParty = CountParty();
		if(nParty > 1 && cooldown_ <= 0)
		{
			playerController.ChangePartyLeader();
			showStats.Show(GameInfo.current.currentParty.partyMembers[0]);
			cooldown_ = 1.5f;
		}
		TurnOffFaces();
	}

	/// <summary>
	/// Rebuilds the three candidate lists from scratch for the first party member and points stats
	/// at that character. Each character accepts one weapon type and one accessory type per gear
	/// row: Stalos Ecora weapons with Vest and Ecora accessories, Galina Sickle with Belt and Ring,
	/// Berani Spear with Breastplate and ShoulderPad. Items keep inventory order, and the same data
	/// in several slots appears several times. Any other name leaves stats unchanged and the lists
	/// empty.
	/// </summary>
	void GetAvailableStuff() 
	{
		availableWeapons.Clear();
		availableGear1.Clear();
		availableGear2.Clear();

		switch (GameInfo.current.currentParty.partyMembers[0]) 
		{
			#region Stalos
			case "Stalos":
				// RefreshSkills is called only when the character index actually changes.
				if(characterIndex != 0)
				{
					RefreshSkills(0);
				}
				characterIndex = 0;
				stats = GameInfo.current.stalos;

				for(int i = 0; i < GameInfo.current.playerInventory.slots.Count; i++) 
				{
					// Slots with null data are skipped before the exact-type check, which excludes
					// subclasses.
					if(GameInfo.current.playerInventory.slots[i].data != null && GameInfo.current.playerInventory.slots[i].data.GetType() == typeof(WeaponItemData))
					{
						WeaponItemData whichObj = (WeaponItemData)GameInfo.current.playerInventory.slots[i].data;
						if(whichObj.type == WeaponItemData.WeaponType.Ecora)
						{
							availableWeapons.Add(whichObj);
						}
					}
					if(GameInfo.current.playerInventory.slots[i].data != null && GameInfo.current.playerInventory.slots[i].data.GetType() == typeof(AccesoryData))
					{
						AccesoryData whichObj = (AccesoryData)GameInfo.current.playerInventory.slots[i].data;
						if(whichObj.type == AccesoryData.AccesoryType.Vest)
						{
							availableGear1.Add(whichObj);
						}
						if(whichObj.type == AccesoryData.AccesoryType.Ecora)
						{
							availableGear2.Add(whichObj);
						}
					}
				}
			break;
			#endregion

			#region Galina
			case "Galina":
				if(characterIndex != 1)
				{
					RefreshSkills(1);
				}
				characterIndex = 1;
				stats = GameInfo.current.galina;

			for(int i = 0; i < GameInfo.current.playerInventory.slots.Count; i++) 
			{
				if(GameInfo.current.playerInventory.slots[i].data != null && GameInfo.current.playerInventory.slots[i].data.GetType() == typeof(WeaponItemData))
				{
					WeaponItemData whichObj = (WeaponItemData)GameInfo.current.playerInventory.slots[i].data;
					if(whichObj.type == WeaponItemData.WeaponType.Sickle)
					{
						availableWeapons.Add(whichObj);
					}
				}
				if(GameInfo.current.playerInventory.slots[i].data != null && GameInfo.current.playerInventory.slots[i].data.GetType() == typeof(AccesoryData))
				{
					AccesoryData whichObj = (AccesoryData)GameInfo.current.playerInventory.slots[i].data;
					if(whichObj.type == AccesoryData.AccesoryType.Belt)
					{
						availableGear1.Add(whichObj);
					}
					if(whichObj.type == AccesoryData.AccesoryType.Ring)
					{
						availableGear2.Add(whichObj);
					}
				}
			}
			break;
			#endregion

			#region Berani
			case "Berani":
				if(characterIndex != 2)
				{
					RefreshSkills(2);
				}
				characterIndex = 2;
				stats = GameInfo.current.berani;

				for(int i = 0; i < GameInfo.current.playerInventory.slots.Count; i++) 
				{
					if(GameInfo.current.playerInventory.slots[i].data != null && GameInfo.current.playerInventory.slots[i].data.GetType() == typeof(WeaponItemData))
					{
						WeaponItemData whichObj = (WeaponItemData)GameInfo.current.playerInventory.slots[i].data;
						if(whichObj.type == WeaponItemData.WeaponType.Spear)
						{
							availableWeapons.Add(whichObj);
						}
					}
					if(GameInfo.current.playerInventory.slots[i].data != null && GameInfo.current.playerInventory.slots[i].data.GetType() == typeof(AccesoryData))
					{
						AccesoryData whichObj = (AccesoryData)GameInfo.current.playerInventory.slots[i].data;
						if(whichObj.type == AccesoryData.AccesoryType.Breastplate)
						{
							availableGear1.Add(whichObj);
						}
						if(whichObj.type == AccesoryData.AccesoryType.ShoulderPad)
						{
							availableGear2.Add(whichObj);
						}
					}
				}
			break;
			#endregion
		}
		// Recorded even for an unknown name, so OnStateUpdate does not rebuild on every frame.
		selectedCharacter = GameInfo.current.currentParty.partyMembers[0];
	}
	#endregion

	/// <summary>
	/// Rebuilds the button hints: removes the old HelperButton images, makes hint images 0 to 2
	/// transparent and registers button images for change character, confirm and back with their
	/// localized labels, then empties hints 3 and 4.
	/// </summary>
	void ShowEquipmentHelpers()
	{
		InputController.current.RemoveAllButtonImagesContaining ("HelperButton");

		// Alpha 0 hides the hint's own image.
		helperImage0.color = new Color(0,0,0,0);
		InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.ChangeCharacter, false, true);
		helperText0.text = LocalizedText.LocalizeCode("OI_G7L5");
		
		helperImage1.color = new Color(0,0,0,0);
		InputController.current.SetPopupButtonImage("HelperButton1", helperImage1.gameObject, InputController.InputButtonType.WorldAction, false, true);
		helperText1.text = LocalizedText.LocalizeCode("MN_SEL");
		
		helperImage2.color = new Color(0,0,0,0);
		InputController.current.SetPopupButtonImage("HelperButton2", helperImage2.gameObject, InputController.InputButtonType.WorldSkill, false, true);
		helperText2.text = LocalizedText.LocalizeCode("MN_BACK");
		
		helperImage3.color = new Color(0,0,0,0);
		// Destroys every child except Text; Unity defers Destroy to the end of the frame, so
		// childCount and the indices stay stable while this loop runs.
		for(int i = 0; i < helperImage3.transform.childCount; i++)
		{
			if(helperImage3.transform.GetChild(i).name != "Text")
			{
				Destroy(helperImage3.transform.GetChild(i).gameObject);
			}
		}
		helperText3.text = string.Empty;
		
		helperImage4.color = new Color(0,0,0,0);
		for(int i = 0; i < helperImage4.transform.childCount; i++)
		{
			if(helperImage4.transform.GetChild(i).name != "Text")
			{
				Destroy(helperImage4.transform.GetChild(i).gameObject);
			}
		}
		helperText4.text = string.Empty;
	}

	/// <summary>
	/// Hides all portraits, then shows the portrait and full localized name of the first party
	/// member; any other name leaves all portraits hidden and the name unchanged.
	/// </summary>
	void TurnOffFaces()
	{
		faceGalina.enabled = faceBerani.enabled = faceStalos.enabled = false;
		switch (GameInfo.current.currentParty.partyMembers[0]) 
		{
		    case "Galina":
			nameText.text = LocalizedText.LocalizeCode("PJ_GAL_FULL");
			faceGalina.enabled = true;
			break;
		    case "Stalos":
			nameText.text = LocalizedText.LocalizeCode("PJ_STA_FULL");
			faceStalos.enabled = true;
			break;
		    case "Berani":
			nameText.text = LocalizedText.LocalizeCode("PJ_BER_FULL");
			faceBerani.enabled = true;
			break;
		}
	}

	/// <summary>
	/// Sets the three equipped-slot icons from stats, using iconsScript's empty sprite for a slot
	/// with nothing equipped; stats must already be set by GetAvailableStuff.
	/// </summary>
	void ShowBaseIcons()
	{
		if(stats.equipedWeapon != null)
		{
			equipedWeapon.sprite = stats.equipedWeapon.icon;
		}
		else
		{
			equipedWeapon.sprite = iconsScript.emptySprite;
		}

		if(stats.equipedGear1 != null)
		{
			equipedGear1.sprite = stats.equipedGear1.icon;
		}
		else
		{
			equipedGear1.sprite = iconsScript.emptySprite;
		}

		if(stats.equipedGear2 != null)
		{
			equipedGear2.sprite = stats.equipedGear2.icon;
		}
		else
		{
			equipedGear2.sprite = iconsScript.emptySprite;
		}
	}
}
