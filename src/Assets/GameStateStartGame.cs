/*
 * Runs the title screen state. On a fresh entry it loads the PressStart scene and, once that scene
 * has loaded, looks up its menu objects by name; on a return from save/load it keeps the menu as
 * it was. Each update runs one of three modes, chosen by startMenu and langMenu: press-any-key,
 * the main menu, or a selector for language, video and subtitles. All buttons share one array,
 * split into blocks by block_min and block_max, and the select methods keep index inside the
 * current block. A shared cooldown, time_sel, spaces out accepted inputs, and choosing a new game
 * fades to black before switching to the NodeWorld state and loading the dungeon scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameStateStartGame : GameState 
{
	public Event_TutorialCombat	tutorialFromMenu;
	/// <summary>
	/// Seconds counted down after the fade to black starts; once it drops below zero, StartGame is
	/// tried every frame until the fade animator reports its black state.
	/// </summary>
	public float				fadeTime;

	/// <summary>
	/// Active block of buttons: 0 is the main menu (indices 0–4) and 1 is the selector (5–7), per
	/// the ranges set in OnStateEnter.
	/// </summary>
	public int 					block;
	public int 					index;

	/// <summary>
	/// Half-open ranges per block: block b spans block_min[b] up to but not including block_max[b];
	/// the last block_max entry also sizes the button arrays in GetButtons.
	/// </summary>
	public int[] 				block_min;
	public int[] 				block_max;

	/// <summary>
	/// Parallel arrays filled in GetButtons, where cursors[i] and lines[i] are the Cursor and Line
	/// children of buttons[i].
	/// </summary>
	public GameObject[] 		buttons;
	public GameObject[] 		cursors;
	public GameObject[] 		lines;

	public GameObject 			any;
	public GameObject 			logo;
	public GameObject 			startObj;
	public GameObject 			langObj;
	public GameObject			legalTXT;
	
	/// <summary>
	/// Set by each select method and cleared by MoveCursor on the next frame it runs without
	/// acting, so a held direction moves at most once per cooldown plus one frame.
	/// </summary>
	public bool 				moved = false;
	public bool 				fade = false;
	/// <summary>
	/// Once true, MoveCursor and DoActions ignore input; it is set when a new game is chosen.
	/// </summary>
	public bool 				pressed = false;
	/// <summary>
	/// With langMenu this picks the mode in OnStateUpdate: both false is press-start, startMenu
	/// alone is the main menu, and langMenu alone is the selector.
	/// </summary>
	public bool 				startMenu;
	public bool 				langMenu;
	/// <summary>
	/// Defers toggling langObj to the next OnStateUpdate after DoActions opens the selector.
	/// </summary>
	private bool 				changeMenu;
	public Animator 			fades;
	
	/// <summary>
	/// Cooldown in seconds that is restored after each accepted input; time_sel counts it down at
	/// the end of OnStateUpdate.
	/// </summary>
	private const float 		time_wait = 0.15f;
	private float				time_sel;

	/// <summary>
	/// When true on entry, OnStateEnter keeps the current menu instead of reloading the scene, then
	/// clears the flag.
	/// </summary>
	public bool					comeFromSaveLoad = false;

	private bool				lang_labels = false;

	private bool				canSelectLang;
	private bool				canSelectVideo;
	private bool				canSelectSubt;
	
	private GameObject			labelLang;
	private GameObject			labelVideo;
	private GameObject			labelSubtitles;

	/// <summary>
	/// Language and video cycle through 1–3 and subtitles toggle between 0 and 1; a value of 0 for
	/// language or video matches no case in the switches below.
	/// </summary>
	public int					selectedLanguage = 0;
	public int 					selectedVideo = 0;
	public int 					selectedSubtitles = 0;

	private Transform 			helpers;
	private Image 				helperImage0;
	private Image 				helperImage1;
	private Text 				helperText0;
	private Text 				helperText1;
	/// <summary>
	/// Starts true, so ShowHelpers does nothing until HideHelpers or a change of controller clears
	/// it.
	/// </summary>
	private bool 				helpersShown = true;
	/// <summary>
	/// Last seen InputController.myInput; a change makes the button prompts rebuild for the new
	/// device.
	/// </summary>
	private int 				myController;

	/// <summary>
	/// Raised after a language is confirmed and cleared once InterfaceInfo reports languajeSet; the
	/// prompts are hidden at that point so ShowHelpers rebuilds them.
	/// </summary>
	private bool				languageChanged;
	
	public override void OnStateEnter()
	{
		GameInfo.current.waitingForBattle = false;

		// If the world camera's fade animator is resting in its black state, fade back in so the
		// title is visible.
		if (MainCameraController.mainCam.cam_World.transform.Find("_Fades").Find("FadeImage"). GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("cameraBlack"))
		{
			MainCameraController.mainCam.fadeoutBlack();
		}

		if(comeFromSaveLoad == false)
		{
			startMenu = false;
			langMenu = false;
			canSelectLang = canSelectVideo = canSelectSubt = false;

			pressed = false;
			
			// Main menu covers buttons 0–4 and the selector covers 5–7; for example, block 1 gives
			// indices 5, 6 and 7.
			block_min = new int[] { 0, 5 };
			block_max = new int[] { 5, 8 };
			
			// Resets the time scale so the Time.deltaTime countdowns in this state advance.
			Time.timeScale = 1;
			
			// The save/load and options paths set fromStartMenu, so coming back from them keeps
			// the loaded scene; any other entry loads PressStart.
			if(MenuInfo.current.fromStartMenu)
			{
				MenuInfo.current.fromStartMenu = false;
			}
			else
			{
				GameInfo.current.gameState = GameInfo.GameState.PressStart;
				GameInfo.current.cameraType = GameInfo.CameraType.Menu;
				
				SceneManager.LoadScene("PressStart");

				// Subscribed after LoadScene, whose load finishes on a later frame, so GetButtons
				// still runs; it then unsubscribes itself.
				SceneManager.sceneLoaded += GetButtons;
			}
			
			GameInfo.current.battleFromMenu = false;
		}
		else if(comeFromSaveLoad == true)
		{
			// Prompts are restored only if a menu was open when this state was left.
			if(startMenu == true || langMenu == true)
			{
				ShowHelpers();
			}

			comeFromSaveLoad = false;
		}

		AudioController.current.BattleMixerStop();
		AudioController.current.WorldMixerPlay();

		// Starts the title music if it is stopped; otherwise its volume goes back to 1, since the
		// new-game path fades it out.
		if (AudioController.current.musicAudio[0])
		{
			if (!AudioController.current.musicAudio[0].isPlaying)
			{
				AudioController.current.audioPS (AudioController.current.musicAudio[0], true);
			}
			else
			{
				if(comeFromSaveLoad)
				{
					AudioController.current.audioPS (AudioController.current.musicAudio[0], false);
					AudioController.current.audioPS (AudioController.current.musicAudio[0], true);
				}

				AudioController.current.musicAudio[0].volume = 1;
			}

			AudioController.current.gamemusicFadeout = false;
		}
	}
	
	public override void OnStateUpdate()
	{
			// When the active input device changes, the prompts are rebuilt with that device's
			// button images.
			if(InputController.current.myInput != myController)
			{
				myController = InputController.current.myInput;
				helpersShown = false;

				if(startMenu == true || langMenu == true)
				{
					ShowHelpers();
				}
			}

			if(changeMenu)
			{
				langObj.SetActive(langMenu);
				
				changeMenu = false;
			}
			
			// In press-start mode the buttons and prompts stay hidden, and HideButtons runs every
			// frame here.
			if(startMenu == false && langMenu == false)
			{
				HideButtons();
				
				if(helpersShown == true)
				{
					HideHelpers();
				}
			}

			if(languageChanged == true)
			{
				if(InterfaceInfo.current.languajeSet == true)
				{
					HideHelpers();

					languageChanged = false;
				}
			}
			
			// MAIN MENU
			if(startMenu == true && langMenu == false)
			{
				// After a new game is chosen, fadeTime counts down, and StartGame then switches
				// state once the fade animator is black.
				if(fade == true)
				{
					fadeTime -= Time.deltaTime;
					
					if(fadeTime < 0)
					{
						StartGame();
					}
				}
				
				// The cursor moves before the highlight is redrawn, and DoActions then acts on the
				// index updated this frame.
				MoveCursor();
				ShowSelected();
				DoActions();
				
				ShowHelpers();
			}
			// LANG SELECTOR
			else if(startMenu == false && langMenu == true)
			{
				MoveCursor();
				ShowSelected();
				DoActions();
				
				ShowHelpers();

				// The selector texts are refreshed every frame from the stored values.
				UpdateLang();
			}
			// PRESS START
			else if(startMenu == false && langMenu == false)
			{
				// Any key, once the cooldown has run out, opens the main menu at its first button
				// and restarts the cooldown, so DoActions does not read the same press.
				if(Input.anyKeyDown && time_sel <= 0)
				{
					any.GetComponent<Animator>().SetTrigger("pressed");
					any.SetActive(false);
					
					block = 0;
					index = 0;
					
					startMenu = true;
					
					time_sel = time_wait;
					
					// HideButtons followed by ShowButtons leaves only the current block visible,
					// with cursors and lines off until ShowSelected runs.
					HideButtons();
					ShowButtons();
				}
			}

			// This sits outside the mode branches, so left or right cycles the language whenever
			// index is 5.
			if(index == 5)
			{
				if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Left && time_sel <= 0)
				{
					SelectLeftLang();
				}
				else if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Right && time_sel <= 0)
				{
					SelectRightLang();
				}
			}
			
			if(index == 6)
			{
				if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Left && time_sel <= 0)
				{
					SelectLeftVideo();
				}
				else if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Right && time_sel <= 0)
				{
					SelectRightVideo();
				}
			}

			// The cooldown decreases only after every check for this frame has run.
			if (time_sel > 0)
			{
				time_sel -= Time.deltaTime;
			}
	}
	
	public override void OnStateExit()
	{
		GameInfo.current.lastState = GameInfo.GameState.PressStart;
	}
	
	/// <summary>
	/// Confirm (worldAction) acts on the highlighted entry and back (worldSkill) works only in
	/// block 1; both need the cooldown to have run out and no new game started.
	/// </summary>
	void DoActions()
	{
		if (InputController.current.playerInput.worldAction.buttonDown && pressed == false && time_sel <= 0)
		{
			AudioController.current.audioPSW (AudioController.current.interfaceAudio[0], true);
			
			// Resets the pressed button's animator parameters before the action changes the menu.
			buttons[index].GetComponent<Animator>().SetBool("selected", false);
			buttons[index].GetComponent<Animator>().SetBool("started", false);
			buttons[index].GetComponent<Animator>().ResetTrigger("pressed");
			
			switch (index)
			{
				// NUEVA PARTIDA
				case 0:
				{
					pressed = true;

					StartCoroutine(AudioController.audioFadeOutToMin (AudioController.current.musicAudio[0], 1, 0));

					RemoveHelpers();

					GameInfo.current.loadFile = -1;
					
					FadeToGame();
				}
				break;

				// CARGAR PARTIDA
				case 1:
				{
					MenuInfo.current.fromStartMenu = true;

					// fromStartMenu makes the next OnStateEnter here skip reloading the scene.
					FSM.currentState.ChangeState(FSM.State.SaveLoad);
				}
				break;

				// LANG SELECTOR
				case 2:
				{
					// Switches to block 1 at its first entry, the language row.
					block = 1;
					index = 5;

					langMenu = true;
					
					ShowHideLangLabels(true);

					UpdateLang();

					startMenu = false;

					// langObj is toggled on the next update through changeMenu.
					changeMenu = true;
				}
				break;

				// OPCIONES
				case 3:
				{
					GameInfo.current.comefromPS = true;
					MenuInfo.current.fromStartMenu = true;
					
					HideHelpers();

					FSM.currentState.ChangeState(FSM.State.Options);
				}
				break;
				
				// EXIT/SALIR
				case 4:
				{
					Application.Quit();
				}
				break;

				// Language	Selector
				case 5:
				{
					// Values 1–3 set English, Japanese or Spanish; 0 leaves the language unchanged
					// but is still stored below.
					switch(selectedLanguage)
					{
						case 1:
						{
							InterfaceInfo.current.languaje = InterfaceInfo.Lang.ENG;
						}
						break;
						
						case 2:
						{
							InterfaceInfo.current.languaje = InterfaceInfo.Lang.JAP;
						}
						break;
						
						case 3:
						{
							InterfaceInfo.current.languaje = InterfaceInfo.Lang.SPA;
						}
						break;
					}

					PlayerPrefs.SetInt("languajeSet", selectedLanguage);

					languageChanged = true;
					
					UpdateLang();
				}
				break;

				case 6:
				{
					PlayerPrefs.SetInt("audiovideoSet", selectedVideo);
				}
				break;
				
				case 7:
				{
					// Each confirm on row 7 flips subtitles between 0 and 1 and stores the new
					// value.
					SelectSubtitles();
					PlayerPrefs.SetInt("subtitlesSet", selectedSubtitles);
				}
				break;
			}
			
			// Only the current block is shown again; after case 2 that is block 1.
			HideButtons();
			ShowButtons();
		}

		// Back returns to the main menu at its first entry and, if the selector was open, hides
		// its labels and clears the canSelect flags.
		if (InputController.current.playerInput.worldSkill.buttonDown && pressed == false && time_sel <= 0 && block == 1)
		{
			block = 0;
			index = 0;
			
			AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
			
			if(langMenu)
			{
				startMenu = true;
				langMenu = false;
				
				ShowHideLangLabels(false);

				canSelectLang = canSelectVideo = canSelectSubt = false;
			}
			
			HideButtons();
			ShowButtons();
		}
	}
	
	/// <summary>
	/// Handles sceneLoaded: it caches the PressStart scene's objects by name and path, builds the
	/// parallel arrays, and looks up the fade animator and the selector labels.
	/// </summary>
	void GetButtons(Scene scene, LoadSceneMode mode)
	{
		SceneManager.sceneLoaded -= GetButtons;
		
		startObj = GameObject.Find("MenuStart");
		langObj = GameObject.Find("MenuLang");

		langObj.SetActive(langMenu);
		
		logo = GameObject.Find("BackgroundImage");
		any = GameObject.Find("Comenzar");

		helpers = GameObject.Find("Canvas").transform.Find("Helpers").transform;
		helperText0 = helpers.Find("Image (0)").Find("Text").GetComponent<Text>();
		helperText1 = helpers.Find("Image (1)").Find("Text").GetComponent<Text>();
		helperImage0 = helpers.Find("Image (0)").GetComponent<Image>();
		helperImage1 = helpers.Find("Image (1)").GetComponent<Image>();
		
		// Size comes from the last block's end, 8 with the ranges set in OnStateEnter; entries 0–4
		// come from MenuPpal and 5–7 from MenuLang.
		int num = block_max[block_max.Length-1];
		
		buttons = new GameObject[num];
		cursors = new GameObject[buttons.Length];
		lines = new GameObject[buttons.Length];
		
		buttons[0] = GameObject.Find("Canvas").transform.Find("MenuPpal").Find("NewGame").gameObject;
		buttons[1] = GameObject.Find("Canvas").transform.Find("MenuPpal").Find("LoadGame").gameObject;
		buttons[2] = GameObject.Find("Canvas").transform.Find("MenuPpal").Find("Options").gameObject;
		buttons[3] = GameObject.Find("Canvas").transform.Find("MenuPpal").Find("Options2").gameObject;
		buttons[4] = GameObject.Find("Canvas").transform.Find("MenuPpal").Find("Quit").gameObject;

		buttons[5] = GameObject.Find("Canvas").transform.Find("MenuLang").Find("LangSelector").gameObject;
		buttons[6] = GameObject.Find("Canvas").transform.Find("MenuLang").Find("VideoSelector").gameObject;
		buttons[7] = GameObject.Find("Canvas").transform.Find("MenuLang").Find("SubtitlesSelector").gameObject;
		
		for(int i=0; i<buttons.Length; i++)
		{
			// Each button needs Cursor and Line children, because Transform.Find returns null
			// otherwise and reading .gameObject would throw.
			cursors[i] = buttons[i].transform.Find("Cursor").gameObject;
			lines[i] = buttons[i].transform.Find("Line").gameObject;
		}
		
		fades = MainCameraController.mainCam.cam_World.transform.Find("_Fades").Find("FadeImage"). GetComponent<Animator>();
		
		labelLang = langObj.transform.Find("Lang").gameObject;
		labelVideo = langObj.transform.Find("Video").gameObject;
		labelSubtitles = langObj.transform.Find("Subtitles").gameObject;

		// Has no effect while helpersShown still holds its initial true.
		ShowHelpers();
	}
	
	/// <summary>
	/// Deactivates every button with its cursor and line, across both blocks.
	/// </summary>
	void HideButtons()
	{
		for(int i=0; i<buttons.Length; i++)
		{
			buttons[i].gameObject.SetActive(false);
			cursors[i].gameObject.SetActive(false);
			lines[i].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Activates the current block's buttons with cursor and line off, and the null checks skip
	/// missing entries.
	/// </summary>
	void ShowButtons()
	{
		for(int i=block_min[block]; i<block_max[block]; i++)
		{
			if(buttons[i])
			{
				buttons[i].SetActive(true);
			}
			
			if(cursors[i])
			{
				cursors[i].SetActive(false);
			}
			
			if(lines[i])
			{
				lines[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Up, or item_C on a non-zero input device, moves up, and down or item_A moves down; nothing
	/// happens during the cooldown or after a new game starts.
	/// </summary>
	void MoveCursor()
	{
		if(time_sel <= 0 && pressed == false)
		{
			if((InputController.current.playerInput.characterMovement == InputController.InputDirection.Up || (InputController.current.myInput != 0 && InputController.current.playerInput.item_C.buttonDown == true)) && moved == false)
			{
				SelectUp();
			}
			
			else if((InputController.current.playerInput.characterMovement == InputController.InputDirection.Down || (InputController.current.myInput != 0 && InputController.current.playerInput.item_A.buttonDown == true)) && moved == false)
			{
				SelectDown();
			}
			
			else
			{
				moved = false;
			}
		}
	}
	
	/// <summary>
	/// Wraps within the block: in block 0, index 4 goes to 0, and in block 1, index 7 goes to 5.
	/// </summary>
	void SelectDown()
	{
		moved = true;
		
		time_sel = time_wait;
		
		AudioController.current.audioPSW (AudioController.current.interfaceAudio[2], true);
		
		index += 1;
		
		if(index >= block_max[block])
		{
			index = block_min[block];
		}

		ShowSelected();
	}
	
	/// <summary>
	/// Wraps backward: index 0 becomes 4 in block 0, and 5 becomes 7 in block 1.
	/// </summary>
	void SelectUp()
	{
		moved = true;
		
		time_sel = time_wait;
		
		AudioController.current.audioPSW (AudioController.current.interfaceAudio[2], true);
		
		index -= 1;
		
		if(index < block_min[block])
		{
			index = block_max[block]-1;
		}

		ShowSelected();
	}
	
	/// <summary>
	/// Cycles backward through 1–3; 1, or the initial 0, wraps to 3.
	/// </summary>
	void SelectLeftLang()
	{
		moved = true;
		
		time_sel = time_wait;
		
		AudioController.current.audioPSW (AudioController.current.interfaceAudio[2], true);
		
		selectedLanguage -= 1;
		
		if(selectedLanguage < 1)
		{
			selectedLanguage = 3;
		}

		ShowLanguageSelected();
	}
	
	/// <summary>
	/// Cycles forward through 1–3; 3 wraps to 1, and the initial 0 becomes 1.
	/// </summary>
	void SelectRightLang()
	{
		moved = true;
		
		time_sel = time_wait;
		
		AudioController.current.audioPSW (AudioController.current.interfaceAudio[2], true);
		
		selectedLanguage += 1;
		
		if(selectedLanguage > 3)
		{
			selectedLanguage = 1;
		}

		ShowLanguageSelected();
	}

	/// <summary>
	/// Same backward cycle through 1–3 for the video choice.
	/// </summary>
	void SelectLeftVideo()
	{
		moved = true;

		time_sel = time_wait;

		AudioController.current.audioPSW(AudioController.current.interfaceAudio[2], true);

		selectedVideo -= 1;

		if (selectedVideo < 1)
		{
			selectedVideo = 3;
		}

		ShowVideoSelected();
	}

	void SelectRightVideo()
	{
		moved = true;

		time_sel = time_wait;

		AudioController.current.audioPSW(AudioController.current.interfaceAudio[2], true);

		selectedVideo += 1;

		if (selectedVideo > 3)
		{
			selectedVideo = 1;
		}

		ShowVideoSelected();
	}

	/// <summary>
	/// Toggles subtitles between 0 and 1 and restarts the cooldown.
	/// </summary>
	void SelectSubtitles()
	{
		moved = true;
		
		time_sel = time_wait;
		
		AudioController.current.audioPSW (AudioController.current.interfaceAudio[2], true);
		
		if(selectedSubtitles == 0)
			selectedSubtitles = 1;
		else
			selectedSubtitles = 0;

		ShowSubtitleSelected();
	}
	
	/// <summary>
	/// Clears the highlight across the current block, then sets it for index; it runs every frame
	/// in both menus.
	/// </summary>
	void ShowSelected()
	{
		for(int i=block_min[block]; i<block_max[block]; i++)
		{
			if(buttons[i])
			{
				buttons[i].GetComponent<Animator>().SetBool("selected", false);
			}
			
			if(cursors[i])
			{
				cursors[i].SetActive(false);
			}
			
			if(cursors[i])
			{
				lines[i].SetActive(false);
			}
		}
		
		if(buttons[index])
		{
			buttons[index].GetComponent<Animator>().SetBool("selected", true);
		}
		
		if(cursors[index])
		{
			cursors[index].SetActive(true);
		}
		
		if(lines[index])
		{
			lines[index].SetActive(true);
		}
	}
	
	/// <summary>
	/// Locks input and triggers the fade to black, and OnStateUpdate then counts down fadeTime.
	/// </summary>
	void FadeToGame()
	{
		pressed = true;
		fades.SetTrigger("fundidoANegro");
		fade = true;
	}
	
	/// <summary>
	/// Detaches the world camera's target from its parent, then acts only once the fade is black:
	/// it changes to NodeWorld, loads the dungeon scene, starts the fade-in and clears fade to stop
	/// further calls.
	/// </summary>
	void StartGame()
	{
		NodeWorldCam camData = MainCameraController.mainCam.GetComponent<NodeWorldCam>();
		camData.target.SetParent(null);
		
		if (fades.GetCurrentAnimatorStateInfo(0).IsName("cameraBlack"))
		{
			FSM.currentState.ChangeState(FSM.State.NodeWorld);
			
			SceneManager.LoadScene (GameInfo.current.dungeonSceneName);
			fades.SetTrigger("fundidoDNegro");
			fade = false;
		}
	}

#region Helpers

	/// <summary>
	/// Looks up the prompt objects again, clears older MenuPSButton images, and binds the two
	/// images to the action and back buttons with localized OK and BACK labels.
	/// </summary>
	public void ShowHelpers()
	{
		if(helpersShown == false)
		{
			helpers = GameObject.Find("Canvas").transform.Find("Helpers").transform;
			helperText0 = helpers.Find("Image (0)").Find("Text").GetComponent<Text>();
			helperText1 = helpers.Find("Image (1)").Find("Text").GetComponent<Text>();
			helperImage0 = helpers.Find("Image (0)").GetComponent<Image>();
			helperImage1 = helpers.Find("Image (1)").GetComponent<Image>();

			InputController.current.RemoveAllButtonImagesContaining("MenuPSButton");

			helperImage0.color = new Color(0, 0, 0, 0);
			InputController.current.SetPopupButtonImage("MenuPSButton0", helperImage0.gameObject, InputController.InputButtonType.WorldAction, false, true);
			
			helperImage1.color = new Color(0, 0, 0, 0);
			InputController.current.SetPopupButtonImage("MenuPSButton1", helperImage1.gameObject, InputController.InputButtonType.WorldSkill, false, true);

			helperImage0.gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			helperImage1.gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			
			helperText0.text = LocalizedText.LocalizeCode("MN_OK");
			helperText1.text = LocalizedText.LocalizeCode("MN_BACK");

			helpersShown = true;
		}
	}

	/// <summary>
	/// Clears the prompts like HideHelpers but leaves helpersShown as it is, so ShowHelpers will
	/// not rebuild them afterwards.
	/// </summary>
	public void RemoveHelpers()
	{
		InputController.current.RemoveAllButtonImagesContaining("MenuPSButton0");
		InputController.current.RemoveAllButtonImagesContaining("MenuPSButton1");

		if(helperText0 != null)
			helperText0.text = string.Empty;

		if(helperText1 != null)
			helperText1.text = string.Empty;
	}

	/// <summary>
	/// Clearing helpersShown here lets the next ShowHelpers call rebuild the prompts.
	/// </summary>
	void HideHelpers()
	{
		InputController.current.RemoveAllButtonImagesContaining("MenuPSButton0");
		InputController.current.RemoveAllButtonImagesContaining("MenuPSButton1");

		if(helperText0 != null)
			helperText0.text = string.Empty;

		if(helperText1 != null)
			helperText1.text = string.Empty;

		helpersShown = false;
	}
	
#endregion	

#region LangSelector

	/// <summary>
	/// Shows or hides the three selector labels and sets all three canSelect flags to the same
	/// value.
	/// </summary>
	void ShowHideLangLabels(bool what)
	{
		if (labelLang)
		{
			labelLang.SetActive(what);
		}

		if (labelVideo)
		{
			labelVideo.SetActive(what);
		}

		if (labelSubtitles)
		{
			labelSubtitles.SetActive(what);
		}
	
		canSelectLang = canSelectSubt = canSelectVideo = what;
	}

	/// <summary>
	/// Writes the localized name of the chosen language into the row's Text; a value of 0 leaves
	/// the text as it is.
	/// </summary>
	void ShowLanguageSelected()
	{
		if (buttons[5].GetComponent<Text>())
		{
			switch(selectedLanguage)
			{
				case 1:
				{
					buttons[5].GetComponent<Text>().text = LocalizedText.LocalizeCode("OPT_ENG");
				}
				break;
				
				case 2:
				{
					buttons[5].GetComponent<Text>().text = LocalizedText.LocalizeCode("OPT_JAP");
				}
				break;
				
				case 3:
				{
					buttons[5].GetComponent<Text>().text = LocalizedText.LocalizeCode("OPT_SPA");
				}
				break;
			}
		}
	}

	void ShowVideoSelected()
	{
		if(buttons[6].GetComponent<Text>())
		{
			switch (selectedVideo)
			{
				case 1:
				{
					buttons[6].GetComponent<Text>().text = LocalizedText.LocalizeCode("OPT_ENG");
				}
				break;

				case 2:
				{
					buttons[6].GetComponent<Text>().text = LocalizedText.LocalizeCode("OPT_JAP");
				}
				break;

				case 3:
				{
					buttons[6].GetComponent<Text>().text = LocalizedText.LocalizeCode("OPT_SPA");
				}
				break;
			}
		}
	}

	/// <summary>
	/// Shows ON for 1 and OFF for any other value.
	/// </summary>
	void ShowSubtitleSelected()
	{
		if(buttons[7].GetComponent<Text>())
		{		
			if(selectedSubtitles == 1)
			{
				buttons[7].GetComponent<Text>().text = "ON";
			}
			else
			{
				buttons[7].GetComponent<Text>().text = "OFF";
			}
		}
	}
	
	/// <summary>
	/// Refreshes all three selector texts from the stored values.
	/// </summary>
	void UpdateLang()
	{
		ShowLanguageSelected();
		ShowVideoSelected();
		ShowSubtitleSelected();
	}		
#endregion
}
