/*
 * Drives one battle character on the tile grid. Each frame Update keeps health in range, handles
 * death or a one-time revival, runs the hold and charm timers, and then hands control to
 * playerHandle, which reads InputController, or to aiHandle, which chooses targets, escapes and
 * skills on its own. Both paths request a skill by storing an index in skillToUse and setting the
 * Sincronia animator bool. Sync then sets SincroniaSuccess from the synchronization levels
 * gathered so far, and ExecuteSkill spends those levels through GalinaSkills and resets them.
 * Levels are built by held buttons (AddAllySync) and basic hits (AddEnemySync), worn down by
 * DecaySyncCurrentAmounts, and stored in collections that Start creates, so Start must run before
 * Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// The controller of Galina character, extends from CharacterController. It includes a controls for skill uses and their Visual Effects,
/// its inherited methods and other specifications for its execution like its Synchronicity system.
/// </summary>
public class GalinaController : CharacterController {
    public float[] tiemposAnimacion;
    /// <summary>
    /// Combo queue state: colaCombosLlena becomes true once colaCombosIndice reaches NumCombos,
    /// colaCombosIndice is the next free slot of colaCombos, and iterador is the entry that
    /// ejecutarColaAtaque is consuming.
    /// </summary>
    public bool colaCombosLlena;
    public int colaCombosIndice;
    public int iterador;
    public int islot;
    /// <summary>
    /// Captures the spawn position at the start of Start, before initCharacter runs.
    /// </summary>
    Vector3 posInitValred;
    public GameObject catTemp;
    public GameObject cloneTemp;
    public GameObject myClone;
    public GameObject myDarnip;
    /// <summary>
    /// Holds at most four queued attack commands, paired by index with tiemposCombos.
    /// llenarColaAtaque writes the entries, ejecutarColaAtaque consumes them and vaciarColaAtaque
    /// clears all four.
    /// </summary>
    public string[] colaCombos = new string[4] { string.Empty, string.Empty, string.Empty, string.Empty };
    public float[] tiemposCombos = new float[4];
    public bool colaCombosVacia = true;
    protected float fSchangeCDT;
    protected GalinaIA galina;

	/// <summary>
	/// Created in Start with the board and this controller. Update, aiHandle, playerHandle and
	/// ExecuteSkill read its concentration state, skill costs, unlocks and combo count without null
	/// checks.
	/// </summary>
	public GalinaSkills skillSet;
	protected int fightSkill = 1;
	protected string fightStyle = "Darnip";
	/// <summary>
	/// Buffered attack press. It is set when an attack arrives outside IdleState and consumed by
	/// GalinaHitAgain to decide whether the combo continues.
	/// </summary>
	public bool initAttack;
	/// <summary>
	/// -1 means no pending skill. 0 spends ally levels, 1 spends enemy levels, 2 spends Galina's
	/// own slot, and 3 targets Quivaluin or GardenHeart. ExecuteSkill sets it back to -1.
	/// </summary>
	public int skillToUse;					// used by synchronycontroller in order to execute a skill after combo is over
	protected bool aiHitting;
	/// <summary>
	/// Rebuilt on every AI think step with the allies eligible for skill 0. When the AI casts that
	/// skill, Sync picks one of them at random as the skill target.
	/// </summary>
	protected List<CharacterController> recPlusTargets;

	protected bool syncModeCanChangeTarget;
	public bool syncModeMinigame;
	/// <summary>
	/// Set to the tag passed to SyncButtonDown and cleared whenever concentration stops. A fresh
	/// ally sync from a button press starts only while it is empty.
	/// </summary>
	protected string syncWith = string.Empty;			// used by galina to know when synchronicity button is disabled
	/// <summary>
	/// Flags for the ally buttons being held, indexed 0 Galina, 1 Stalos, 2 Berani. AddAllySync
	/// counts the set flags to choose its fill modifier.
	/// </summary>
	protected bool[] alliesBeingSynced = new bool[3];
	/// <summary>
	/// enemySyncTargets, enemySyncLevel, enemySyncCurrentAmount and enemyLastSync are parallel:
	/// entries at one index describe one enemy, so every Add and RemoveAt touches them together.
	/// </summary>
	public List<CharacterController> enemySyncTargets;   //it can grow in size, thats why it's list instead of array  
	public CharacterController[] allySyncTargets;   // it always has a size of 3 and doesnt change in runtime  
	protected bool enemySynced;
	protected bool allySynced;
	protected List<float> enemySyncCurrentAmount;
	public float[] allySyncCurrentAmount;			// are in percentage, interval 0 to 100
	public List<int> enemySyncLevel;
	public int[] allySyncLevel;					// This array works with the same index as allySyncTargets. Its the actual level of sync of target.
	/// <summary>
	/// Time.time of the last sync gain per enemy index. CheckDecayCD compares it against
	/// enemyDecayCooldown.
	/// </summary>
	protected List<float> enemyLastSync;		
	/// <summary>
	/// Time.time of the last sync gain per ally slot, in the same 0 Galina, 1 Stalos, 2 Berani
	/// order. CheckDecayCD compares it against allyDecayCooldown.
	/// </summary>
	protected float[] allyLastSync;		
	private bool savedGalinaSync;
	private float savedAllySyncCurrentAmount;
	private int savedAllySyncLevel;

	public GameObject syncLinesPrefab;
	/// <summary>
	/// A single line instance is shared. SyncButtonDown retargets it to whoever is being synced
	/// instead of spawning another, and concentration stops destroy it.
	/// </summary>
	protected GameObject syncLinesInstance;

	/// <summary>
	/// Marks a variant of this character. Start copies the global stats with three of them halved
	/// and attaches no weapon, canUseSkills stays false, it is never player driven, and on death
	/// its tile is cleared and the object destroyed.
	/// </summary>
	public bool isGaliBoor;
	public GameObject galinaCompleteRecPrefab;
	public GameObject galinaCompleteRecInstance;

	public GameObject galinaTrapPrefab;
	public GameObject galinaThronePlusPrefab;
	public GameObject galinaThroneMinusPrefab;
	/// <summary>
	/// aiHandle checks that both throne lists are empty before it treats the Reina token's recovery
	/// and enemy-sync options as usable.
	/// </summary>
	public List<GameObject> positiveThrones = new List<GameObject>();
	public List<GameObject> negativeThrones = new List<GameObject>();

	/// <summary>
	/// Set in Start only on boss boards whose first active enemy is tagged Quivaluin. quivaluinSync
	/// fills by 2 per AddQuivaluinSync call and grants quivaluinSyncLevel 1 once it reaches 100.
	/// </summary>
	public QuivaluinController quivaluin;
	public float quivaluinSync;
	public int quivaluinSyncLevel;

	/// <summary>
	/// Set in Start only on non-boss boards whose first active enemy is tagged GardenHeart. Basic
	/// hits fill gardenHeartSync, and gardenHeartSyncLevel 1 unlocks skill 3 against it.
	/// </summary>
	public GardenHeartController gardenHeart;
	public float gardenHeartSync;
	public int gardenHeartSyncLevel;
				
	protected void Start () {
		posInitValred = transform.position;
		initCharacter();
		colaCombosIndice = 0;
		initUI();
		skillVFX = GetComponent<GalinaSkillsVFX>();
		recPlusTargets = new List<CharacterController>();
		// skillSet must exist before maxCombo is read here and before any Update, because Update
		// dereferences it without checks.
		skillSet = new GalinaSkills(board, this);
		currentCombo = 0;
		maxCombo = skillSet.NumCombos();
		initAttack = false;
		skillToUse = -1;
		// The variant copies Galina's global stats, but defense, speed and critical are halved and
		// the guard counter starts at 0. For example, a defense of 30 becomes 15, and hp starts
		// equal to the copied hpMax.
		if (isGaliBoor) {
			CharacterStats staticStats = StatsGameObject.current.galinaStats;
			stats.tree = staticStats.tree;
			stats.hpMax =(int)staticStats.hpMax;
			stats.hp = stats.hpMax;
			stats.attack = staticStats.attack;
			stats.defense = staticStats.defense/2;
			stats.technique = staticStats.technique;
			stats.speed = staticStats.speed/2;
			stats.critical = staticStats.critical/2;
			stats.defendType.blunt = staticStats.defendType.blunt;
			stats.defendType.cutting = staticStats.defendType.cutting;
			stats.defendType.piercing = staticStats.defendType.piercing;
			stats.aim = staticStats.aim;
			stats.weaponMin = staticStats.weaponMin;
			stats.weaponMax = staticStats.weaponMax;
			stats.equipedWeapon = staticStats.equipedWeapon;
			stats.equipedGear1 = staticStats.equipedGear1;
			stats.equipedGear2 = staticStats.equipedGear2;
			stats.guardCounter = 0;
			stats.guardMax = staticStats.guardMax;
			stats.guardResistance = staticStats.guardResistance;
			stats.RT_concentration = staticStats.RT_concentration;
			stats.RT_hp = staticStats.RT_hp;
			stats.myNodesList = staticStats.myNodesList;
			stats.characterSkillData = staticStats.characterSkillData;
			stats.equipedTokens[0] = staticStats.equipedTokens[0];
			stats.equipedTokens[1] = staticStats.equipedTokens[1];
			stats.equipedTokens[2] = staticStats.equipedTokens[2];
			// Runs once, after every field above has been copied from the global stats.
			stats.RefreshTempData();
		}
		
		// Starts under player control. playerHandle and aiHandle flip this flag and drop
		// concentration and guard whenever control switches.
		controlledByAI = false;

		syncModeCanChangeTarget = true;
		syncModeMinigame = false;
		// Supplies syncDecay, the decay cooldowns, the fill tables and the ally modifiers. Update
		// retries this lookup each frame while it is still null.
		generalVars = ArtisticVariablesController.current.GetComponent<BattleSyncVariables>();
		// The three ally slots never change size. Index 0 is Galina, 1 is Stalos and 2 is Berani,
		// matching SyncButtonDown, AddAllySync, CheckDecayCD and UltimateEffect.
		allySyncTargets = new CharacterController[3];
		allySyncCurrentAmount = new float[3];
		allySyncLevel = new int[3];
		allyLastSync = new float[3];
		for(int i = 0; i < 3; ++i)
		{
			allySyncTargets[i] = null;
			allySyncCurrentAmount[i] = 0f;
			allySyncLevel[i] = 0;
			allyLastSync[i] = 0f;
		}

		GameObject weaponModel = stats.GetWeaponModel();
		// The weapon model is cloned under weaponSpawnPoint with zero local offset and rotation,
		// except for the variant.
		if(weaponModel != null && !isGaliBoor)
		{
			GameObject weaponClone = Instantiate(weaponModel);
			weaponClone.transform.SetParent(weaponSpawnPoint.transform);
			weaponClone.transform.localPosition = Vector3.zero;
			weaponClone.transform.localRotation = Quaternion.identity;
		}

		// Enemy sync lists start empty and grow only as enemies are hit or the ultimate adds them.
		enemySyncTargets = new List<CharacterController>();
		enemySyncLevel = new List<int>();
		enemySyncCurrentAmount = new List<float>();
		enemyLastSync = new List<float>();

		// Only the first active enemy is checked. If it does not match, quivaluin and gardenHeart
		// stay null, and every branch that needs them is skipped.
		if(board.boss == true)
		{
			if(board.activeEnemies != null && board.activeEnemies.Count > 0 && board.activeEnemies[0].tag == "Quivaluin")
			{
				quivaluin = (QuivaluinController)board.activeEnemies[0];
			}
		}
		else
		{
			if(board.activeEnemies != null && board.activeEnemies.Count > 0 && board.activeEnemies[0].tag == "GardenHeart")
			{
				gardenHeart = (GardenHeartController)board.activeEnemies[0];
			}
		}
	}
	
	/// <summary>
	/// Per-frame driver: decay sync, then either run the battle logic while the fight is ongoing,
	/// or play the victory pose once it is over.
	/// </summary>
	protected virtual void Update () {
		if(generalVars == null)
		{
			generalVars = ArtisticVariablesController.current.GetComponent<BattleSyncVariables>();
		}
		// Decay stops while the SincroniaState animation plays, while the game is paused, in
		// tutorial mode, and while Quivaluin exists but is not in Battle mode.
		if(!animador.GetCurrentAnimatorStateInfo(0).IsName("SincroniaState") && !board.GCP.gamePaused && !board.tutorialMode && (quivaluin == null || (quivaluin != null && quivaluin.qMode == QuivaluinController.QuivaluinMode.Battle)))
		{
			DecaySyncCurrentAmounts();
		}
		// The battle counts as ongoing while enemies remain, or while a mirror machine exists
		// whose puzzle is not completed. Otherwise only the victory branch at the bottom runs.
		if(board.numEnemy > 0 || (board.instantiateMachine && !board.machineInstance.GetComponent<BattleMirrorMasterController>().puzzleCompleted))
		{
			// Negative hp is clamped to 0 so the death check below sees exactly zero.
			if(stats.hp <0)
			{
				stats.hp = 0;
			}
			if(!quivaluinExpulsionActive)
			{
				// Everything below waits until the board's start-of-combat countdown reaches zero.
				if(board.startCombatCDT <= 0)
				{
					// First frame at zero hp: guard is dropped, and any Quivaluin or Ivanquil hold
					// is ended by finding the effect's clone child by name.
					if(stats.hp <= 0 && !moving.death)
					{
						if(moving.covering)
						{
							moving.covering = false;
							animador.SetBool("Guard",false);
						}
						if(holdByQuivaluin)
						{
							transform.Find("JaulaDelTiempoPS(Clone)").GetComponent<JaulaDelTiempo>().StopEffect();
							holdByQuivaluin = false;
						}
						else if(holdByIvanquil)
						{
							transform.Find("CadenasDisruptivasPS(Clone)").GetComponent<CadenasDisruptivasEffect>().EndChains();
							holdByIvanquil = false;
						}
						// When passive 2 does not trigger, concentration is torn down before Death
						// so the sync lines and animator flag do not outlive the character. When
						// it triggers, she heals 25 percent of hpMax on her own tile, so hpMax 200
						// heals 50, and secondChanceAlreadyUsed is set.
						if(!skillSet.PassiveTriggered(2))
						{
							if(skillSet.isConcentrating)
							{
								syncWith = String.Empty;
								alliesBeingSynced[0] = false;
								alliesBeingSynced[1] = false;
								alliesBeingSynced[2] = false;
								animador.SetBool("Concentration",false);
								if(syncLinesInstance != null)
								{
									Destroy(syncLinesInstance);
								}
								skillSet.StopConcentrating();
							}
							Death();
						}
						else
						{
							board.TileRawHeal(moving.posX,moving.posY,stats.hpMax*0.25f,this);
							((GalinaSkillsVFX)skillVFX).CastSkillEffect(GalinaSkillsVFX.GalinaSkill.Cauterizacion,board.tiles[moving.posX,moving.posY].refGaOb.transform,0f);
							skillSet.secondChanceAlreadyUsed = true;
							// Shows the BTS_SECOND text with the first board gradient near the
							// character, parents it to the board and destroys it after 3 seconds.
							GameObject effectMessage = Instantiate(board.battleEffectMessage);
							effectMessage.transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>().text = "BTS_SECOND";
							effectMessage.transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>().enableVertexGradient = true;
							effectMessage.transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>().colorGradientPreset = board.gradients[0];
							effectMessage.transform.position = new Vector3(this.transform.position.x,102.07f,this.transform.position.z-1f);
							effectMessage.transform.rotation = board.transform.rotation;
							effectMessage.transform.SetParent(board.transform);
							Destroy(effectMessage, 3f);
						}
					}
					// Despues de haber actualizado cooldown del aura, actualiza booleano que indica si galina se puede mover o no.
					if(pacifiedByArdalia || seducedByArdalia)
					{
						// ardaliaEffectCD counts down in seconds. When it runs out, pacification
						// and seduction both end.
						if(ardaliaEffectCD > 0)
						{
							ardaliaEffectCD -= Time.deltaTime;
						}
						else
						{
							pacifiedByArdalia = false;
							CancelArdaliaSeduction();
						}
					}
					// True while not in IdleState, while transitioning or while moving, and only
					// for controllable characters. Input and AI both use it to avoid starting a
					// new action mid-animation.
					moving.isPerformingAction = ((!animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState") || animador.IsInTransition(0) || moving.isMoving) && moving.controllableCharacter);
					// Controla la escala y la visibilidad del escudo en base a si guardia o no
					if(moving.covering && shieldInstance != null)
					{
						if(animador.GetCurrentAnimatorStateInfo(0).IsName("GuardState"))
						{
							shieldInstance.GetComponent<HexagonShield>().AppearShield();
						}
						else
						{
							shieldInstance.GetComponent<HexagonShield>().DisappearShield();
						}
					}
					else if(shieldInstance != null)
					{
						shieldInstance.GetComponent<HexagonShield>().DisappearShield();
					}
					// Control runs only in an active, unpaused battle while the two checked music
					// tracks are silent.
					if(board.GCP.gameBattle && !board.GCP.gamePaused && !AudioController.current.musicAudio[4].isPlaying && !AudioController.current.musicAudio[16].isPlaying)
					{
						UseMachineMode();
						if(moving.death) // Codigo para el caso en el que el personaje llega a tener 0 PV.
						{
							if(!holdByIvanquil)
							{
								// On death, a non-variant character copies her tile's content,
								// refGaOb and typeContent onto the free neighbour in
								// attackDirection. The neighbour then also references her object,
								// and her own tile is not cleared here.
								if(!isGaliBoor)
								{
									if(resUIInstance != null)
									{
										Destroy(resUIInstance);
									}
									if(attackDirection == InputController.InputDirection.Right)
									{
										if(board.freeTile(moving.posX + 1,moving.posY))
										{
											board.tiles[moving.posX + 1,moving.posY].content = board.tiles[moving.posX,moving.posY].content;
											board.tiles[moving.posX + 1,moving.posY].refGaOb = board.tiles[moving.posX,moving.posY].refGaOb;
											board.tiles[moving.posX + 1,moving.posY].typeContent = board.tiles[moving.posX,moving.posY].typeContent;
										}
									}
									else if(attackDirection == InputController.InputDirection.Left)
									{
										if(board.freeTile(moving.posX - 1,moving.posY))
										{
											board.tiles[moving.posX - 1,moving.posY].content = board.tiles[moving.posX,moving.posY].content;
											board.tiles[moving.posX - 1,moving.posY].refGaOb = board.tiles[moving.posX,moving.posY].refGaOb;
											board.tiles[moving.posX - 1,moving.posY].typeContent = board.tiles[moving.posX,moving.posY].typeContent;
										}
									}
									else if(attackDirection == InputController.InputDirection.Up)
									{
										if(board.freeTile(moving.posX,moving.posY + 1))
										{
											board.tiles[moving.posX,moving.posY + 1].content = board.tiles[moving.posX,moving.posY].content;
											board.tiles[moving.posX,moving.posY + 1].refGaOb = board.tiles[moving.posX,moving.posY].refGaOb;
											board.tiles[moving.posX,moving.posY + 1].typeContent = board.tiles[moving.posX,moving.posY].typeContent;
										}
									}
									else if(attackDirection == InputController.InputDirection.Down && board.freeTile(moving.posX,moving.posY - 1))
									{
										board.tiles[moving.posX,moving.posY - 1].content = board.tiles[moving.posX,moving.posY].content;
										board.tiles[moving.posX,moving.posY - 1].refGaOb = board.tiles[moving.posX,moving.posY].refGaOb;
										board.tiles[moving.posX,moving.posY - 1].typeContent = board.tiles[moving.posX,moving.posY].typeContent;
									}
								}
								else
								{
									// On death the variant clears its own tile and destroys
									// itself.
									board.tiles[moving.posX,moving.posY].content = string.Empty;
									board.tiles[moving.posX,moving.posY].refGaOb = null;
									board.tiles[moving.posX,moving.posY].typeContent = string.Empty;
									Destroy(gameObject);
								}
							}
						}
						else
						{
							// Living frame: energy is floored at 0 and hp capped at hpMax before
							// anything reads them.
							if(stats.energy <= 0.0f)
							{
								stats.energy = 0;
							}
							if(stats.hp > stats.hpMax)
							{
								stats.hp = stats.hpMax;
							}
							// The revive prompt appears only for a player-controlled, standing
							// character next to a fallen comrade. It is removed as soon as either
							// condition fails.
							if(FallenComradeNear() && resUIInstance == null && !controlledByAI && !moving.isMoving)
							{
								if(resUIInstance == null && resUIPrefab != null)
								{
									resUIInstance = Instantiate(resUIPrefab, transform.localPosition, Quaternion.identity);
									resUIInstance.transform.position = new Vector3(gameObject.transform.position.x,gameObject.transform.position.y + 3f, gameObject.transform.position.z);
									resUIInstance.transform.SetParent(board.transform);
								}
							}
							else if(resUIInstance != null && (!FallenComradeNear() || controlledByAI))
							{
								Destroy(resUIInstance);
							}
							// Recomputed every frame. Nullified, frozen or the variant cannot use
							// skills, and both Sync paths and the AI skill choices depend on this
							// flag.
							canUseSkills = !HasAlteredState(CharacterConds.enumsStatus.nullified) &&
						               !HasAlteredState(CharacterConds.enumsStatus.frozen) &&
						               !isGaliBoor;
							// When idle, any pending up or down attack flag is cleared and the
							// sprite is re-flipped to its current facing.
							if(!moving.isPerformingAction)
							{
								if(attackDown || attackUp)
								{
									attackDown = false;
									attackUp = false;
									if(moving.facingRight)
									{
										FlipCharacter(InputController.InputDirection.Right);
									}
									else
									{
										FlipCharacter(InputController.InputDirection.Left);
									}
								}
							}
							// If skillSet stopped concentrating but sync state remains, it is all
							// reset so the animator, the lines and syncWith agree again.
							if(!skillSet.isConcentrating)
							{
								if(syncWith != String.Empty || animador.GetBool("Concentration"))
								{
									syncWith = String.Empty;
									alliesBeingSynced[0] = false;
									alliesBeingSynced[1] = false;
									alliesBeingSynced[2] = false;
									animador.SetBool("Concentration",false);
									if(syncLinesInstance != null)
									{
										Destroy(syncLinesInstance);
									}
									skillSet.StopConcentrating();
								}
							}
							// testMode runs no control at all. In tutorial mode, control runs only
							// while the tutorial is not paused.
							if(!board.testMode)
							{
								if(!board.tutorialMode || (board.tutorialMode && !board.tutorialPause))
								{
									// En caso de que el objetivo actual sea un personaje Lorunc y esté en modo Sombra, detén sincronía con todos los Lorunc del tablero.
									if(moving.target != null && moving.target.tag == "Lorunc" && moving.target.GetComponent<LoruncController>().inShadowMode)
									{
										ResetLoruncSync();
									}
									// Precedence: seduction forces the AI, holds block all action
									// and only check for release, and otherwise the player or the
									// AI acts.
									if(seducedByArdalia)
									{
										aiHandle();
									}
									else if(holdByIvanquil || holdByQuivaluin)
									{
										// En caso de que quivaluin exista y acabe de ser equilibrado, cancelar inmovilidad.
										if(quivaluin != null)
										{
											// A Wounded or Finished Quivaluin releases the time
											// cage early.
											if(quivaluin.qMode == QuivaluinController.QuivaluinMode.Wounded || quivaluin.qMode == QuivaluinController.QuivaluinMode.Finished)
											{
												if(holdByQuivaluin)
												{
													transform.Find("JaulaDelTiempoPS(Clone)").GetComponent<JaulaDelTiempo>().StopEffect();
													holdByQuivaluin = false;
												}
											}
										}
										// When the chain health drops to zero or below, whichever
										// hold effect is active is stopped and both hold flags are
										// cleared.
										if(ivanquilChainsHealth <= 0.0f)
										{
											if(holdByIvanquil)
											{
												transform.Find("CadenasDisruptivasPS(Clone)").GetComponent<CadenasDisruptivasEffect>().EndChains();
											}
											else
											{
												transform.Find("JaulaDelTiempoPS(Clone)").GetComponent<JaulaDelTiempo>().StopEffect();
											}
											holdByIvanquil = false;
											holdByQuivaluin = false;
											animador.SetBool("FreezedDamage",false);
										}
									}
									else
									{
										// While Quivaluin is in Battle mode its sync is wiped
										// every frame, so that sync can only build while it is
										// Wounded.
										if(quivaluin != null && quivaluin.qMode == QuivaluinController.QuivaluinMode.Battle)
										{
											quivaluinSyncLevel = 0;
											quivaluinSync = 0;
										}
										// An active, non-variant character is player driven.
										// Otherwise the AI runs, unless the target is a Lorunc in
										// shadow mode.
										if(moving.active && !isGaliBoor)
										{
											playerHandle();
										}
										else if(!(moving.target != null && moving.target.tag == "Lorunc" && moving.target.GetComponent<LoruncController>().inShadowMode))
										{
											aiHandle();
										}
									}
								}
							}
							// Cooldown timers tick only while alive.
							cdts.cooldowns();
						}
					}
					else if(board.GCP.victory || board.GCP.defeat)
					{
						if(skillSet.isConcentrating)
						{
							syncWith = String.Empty;
							alliesBeingSynced[0] = false;
							alliesBeingSynced[1] = false;
							alliesBeingSynced[2] = false;
							if(syncLinesInstance != null)
							{
								Destroy(syncLinesInstance);
							}
							animador.SetBool("Concentration",false);
							skillSet.StopConcentrating();
						}
					}
				}
			}
			else // Activate if QUIVALUIN Expulsion Of VEnus is active
			{
				// During the expulsion, concentration and the time-cage hold are cancelled and
				// nothing else runs.
				if(skillSet.isConcentrating)
				{
					if(syncLinesInstance != null)
					{
						Destroy(syncLinesInstance);
					}
					animador.SetBool("Concentration",false);
					skillSet.StopConcentrating();
				}
				if(holdByQuivaluin)
				{
					transform.Find("JaulaDelTiempoPS(Clone)").GetComponent<JaulaDelTiempo>().StopEffect();
					holdByQuivaluin = false;
				}
			}
		}
		else
		{
			// animacion de victoria
			moving.isPerformingAction = ((!animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState") || animador.IsInTransition(0) || moving.isMoving));
			// Runs once, guarded by victoryPose. It fades the concentration sound, triggers
			// Victory unless the first enemy is Ardalia, hides the shield and stops concentrating.
			if(board.GCP.victoryMode && !moving.death && !victoryPose)
			{
				victoryPose = true;
				concOFF_SFX();
				if(board != null && board.enemyCharacters[0] != null && board.enemyCharacters[0].gameObject.tag == "Ardalia")
				{
				}
				else
				{
					animador.SetTrigger("Victory");
				}
				shieldInstance.GetComponent<HexagonShield>().DisappearShield();
				if(syncLinesInstance != null)
				{
					Destroy(syncLinesInstance);
				}
				skillSet.StopConcentrating();
			}
		}
	}
		
	/// <summary>
	/// AI control. The first call after player control drops concentration and guard. The AI then
	/// thinks only while idle or concentrating, and at most one decision branch below runs per
	/// call.
	/// </summary>
	public void aiHandle() {
		if(!controlledByAI)
		{
			if(skillSet.isConcentrating)
			{
				if(syncLinesInstance != null)
				{
					Destroy(syncLinesInstance);
				}
				animador.SetBool("Concentration",false);
				skillSet.StopConcentrating();
			}
			if(moving.covering)
			{
				moving.covering = false;
				animador.SetBool("Guard",false);
			}
			controlledByAI = true;
		}
		if(!moving.isPerformingAction || skillSet.isConcentrating)
		{
			// A new aggro target is taken when there is none, or when it is dead or flying in a
			// tornado, unless seduced.
			if(!seducedByArdalia && (moving.target == null || (moving.target != null && (moving.target.moving.death || moving.target.tornadoFlyActive))))
			{
				GetAggroTarget();
			}
			// If Proguros is in eruption, do nothing.
			else if(moving.target != null && moving.target.tag == "Proguros" && moving.target.GetComponent<ProgurosController>().EruptionMode)
			{
				// During an eruption the AI flees to row 4 on the far side. With tilesX 8, a
				// target at x 5 is past 8/2 = 4, so she heads to (0,4).
				if(moving.target.moving.posX > board.tilesX / 2)
				{
					moving.AICharacterMoveToPosition(new Vector2(0,4));
				}
				else
				{
					moving.AICharacterMoveToPosition(new Vector2(board.tilesX - 1,4));
				}
			}
			else
			{
				// Search a new place to move if something interrupts the way.
				searchTarget();
				// lista de jugadores cerca de Galina
				List<CharacterController> closeMems = new List<CharacterController>();
				// lista de pares de personajes aliados y sus respectivos Nivel de Sincronía, para saber si este aliado puede ejecutar Falange
				List<int> syncTargetsIndexList = new List<int>();
				// usado para saber si algún personaje de la lista de cerca tiene como objetivo a Galina.
				bool targetMatchingMem = false;
				// usado para saber si algún aliado cercano tiene un nivel de sincronía con Galina.
				bool syncedEnemies = false;
				bool oneRecSync = false;

				// Esto impide que los personajes puedan usar recuperación o invocación de trono si HAY pasivas de sincronía necesitadas a cerca
				// del personaje y del nivel de sincronía.
				recPlusTargets.Clear();
				// Called before the token checks below, which read galinaTrapAvailable, and before
				// the escape logic, which reads the trap position.
				GetNearestGalinaTrap();
				// The first token chooses who counts as needing recovery. With no token or
				// Caballo, that is same-type allies below 40 percent hp, so hpMax 150 means below
				// 60. Any living ally counts when the target is the Germaspora boss.
				if(stats.equipedTokens[0] == 0 || stats.equipedTokens[0] == Skill.SkillToken.Caballo)
				{
					for(int ag = 0; ag < board.activeAllies.Count; ag++)
					{
						if(board.activeAllies[ag].typeCharacter == this.typeCharacter && !board.activeAllies[ag].moving.death)
						{
							if(board.activeAllies[ag].stats.hpMax*40f /100f > board.activeAllies[ag].stats.hp || (moving.target != null && moving.target.boss == true && moving.target.tag == "Germaspora"))
							{
								recPlusTargets.Add(board.activeAllies[ag]);
							}
						}
					}
				}
				else if(stats.equipedTokens[0] == Skill.SkillToken.Torre)
				{
					// With Torre, allies qualify only while no trap is available. Blind, poisoned
					// and deadly-poisoned allies qualify as well as wounded ones.
					if(!galinaTrapAvailable)
					{
						for(int ag = 0; ag < board.activeAllies.Count; ag++)
						{
							if(board.activeAllies[ag].typeCharacter == this.typeCharacter && !board.activeAllies[ag].moving.death)
							{
								if(board.activeAllies[ag].stats.hpMax*40f /100f > board.activeAllies[ag].stats.hp || board.activeAllies[ag].conds.HasAlteredState(CharacterConds.enumsStatus.blind) || board.activeAllies[ag].conds.HasAlteredState(CharacterConds.enumsStatus.poisoned) || board.activeAllies[ag].conds.HasAlteredState(CharacterConds.enumsStatus.deadlyPoisoned) || (moving.target != null && moving.target.boss == true && moving.target.tag == "Germaspora"))
								{
									recPlusTargets.Add(board.activeAllies[ag]);
								}
							}
						}
					}
				}
				else if(stats.equipedTokens[0] == Skill.SkillToken.Reina || (moving.target != null && moving.target.boss == true && moving.target.tag == "Germaspora"))
				{
					// With Reina, or against the Germaspora boss, every living same-type ally
					// qualifies, but only while no positive or negative throne exists.
					if((negativeThrones != null && negativeThrones.Count <= 0) && (positiveThrones != null && positiveThrones.Count <= 0))
					{
						for(int ag = 0; ag < board.activeAllies.Count; ag++)
						{
							if(board.activeAllies[ag].typeCharacter == this.typeCharacter && !board.activeAllies[ag].moving.death)
							{
								recPlusTargets.Add(board.activeAllies[ag]);
							}
						}
					}
				}

				// syncedEnemies becomes true if any tracked enemy has a level above 0. With Reina
				// this is checked only while no throne exists.
				if(stats.equipedTokens[0] == 0 || stats.equipedTokens[0] == Skill.SkillToken.Alfil || (stats.equipedTokens[0] == Skill.SkillToken.Torre))
				{
					if(enemySyncLevel != null && enemySyncLevel.Count > 0)
					{
						for(int ag = 0; ag < enemySyncLevel.Count; ag++)
						{
							syncedEnemies = syncedEnemies || enemySyncLevel[ag] > 0;
						}
					}
				}
				else if(stats.equipedTokens[0] == Skill.SkillToken.Reina && (negativeThrones != null && negativeThrones.Count <= 0) && (positiveThrones != null && positiveThrones.Count <= 0)) // Pasiva Reina
				{
					if(enemySyncLevel != null && enemySyncLevel.Count > 0)
					{
						for(int ag = 0; ag < enemySyncLevel.Count; ag++)
						{
							syncedEnemies = syncedEnemies || enemySyncLevel[ag] > 0;
						}
					}
				}

				// Recovery candidates whose ally slot is still at level 0 are listed by slot
				// index, because skill 0 needs a level on that slot before it has anything to
				// spend.
				if(recPlusTargets.Count > 0)
				{
					for(int ag = 0; ag < recPlusTargets.Count; ag++)
					{
						switch(recPlusTargets[ag].tag)
						{
						case "Galina":
							if(allySyncLevel[0] <= 0)
							{
								syncTargetsIndexList.Add(0);
							}
							break;
						case "Stalos":
							if(allySyncLevel[1] <= 0)
							{
								syncTargetsIndexList.Add(1);
							}
							break;
						case "Berani":
							if(allySyncLevel[2] <= 0)
							{
								syncTargetsIndexList.Add(2);
							}
							break;
						}
					}
				}

				// Threats are enemies of another type that target her and are either at distance 0
				// or at distance 1 with both coordinates one tile off.
				for(int ag = 0; ag < board.activeEnemies.Count; ag++)
				{
					if(board.activeEnemies[ag].typeCharacter != this.typeCharacter)
					{
						int distance = CalculateDistance(board.activeEnemies[ag]);
						if(distance <= 1)
						{
							if(distance == 1)
							{
								if(board.activeEnemies[ag].moving.posX == moving.posX - 1 || board.activeEnemies[ag].moving.posX == moving.posX + 1)
								{
									if(board.activeEnemies[ag].moving.posY == moving.posY - 1 || board.activeEnemies[ag].moving.posY == moving.posY + 1)
									{
										if(board.activeEnemies[ag].moving.target == this)
										{
											closeMems.Add(board.activeEnemies[ag]);
										}
									}
								}
							}
							if(distance == 0)
							{
								if(board.activeEnemies[ag].moving.target == this)
								{
									closeMems.Add(board.activeEnemies[ag]);
								}
							}
						}
					}
				}
				int countClose = 0;
				for(int ag = 0; ag < closeMems.Count; ag++)
				{
					if(closeMems[ag].moving.target == this)
					{
						countClose++;
					}
				}
				// Si Galina está en modo escape, determina si los enemigos están fuera del rango de ataque o la vida está arriba del 25%
				// o no hay trampas, si es así, desactiva el escape.
				
				if(moving.aiNeedToRunAway)
				{
					// Escape ends when at most one threat is close and hp is at least 25 percent
					// or no trap exists. With hpMax 200, that means hp of 50 or more. The target
					// is then re-chosen.
					if(closeMems.Count <= 1)
					{
						if(stats.hp >= stats.hpMax * 0.25f || !galinaTrapAvailable)
						{
							moving.aiNeedToRunAway = false;
							moving.foundWay = false;
							if(!seducedByArdalia)
							{
								GetAggroTarget();
							}
						}
					}
				}
				// Si Galina no está en modo escape, determina si varios enemigos la tienen como objetivo o la vida está abajo del 25%
				// con enemigos cerca o una trampa disponible, y si es así, activa escape.
				else
				{
					// Escape starts only if CanRunAway allows it and either more than one enemy
					// targets her, or hp is under 25 percent with a threat close or a trap
					// available.
					moving.aiNeedToRunAway = (CanRunAway() && ((countClose > 1 || (stats.hp < stats.hpMax * 0.25f && closeMems.Count > 0)) || (stats.hp < stats.hpMax * 0.25f && galinaTrapAvailable)) );
				}

				// Decision ladder: escape while threatened and allies need sync, keep fleeing,
				// cast skill 0, hold sync buttons for allies, drop a sync that is no longer
				// useful, cast skill 1, or move and attack.
				if(!skillSet.isConcentrating && closeMems.Count > 0 && syncTargetsIndexList.Count > 0)
				{
					moving.AICharacterEscape();
				}
				else if(moving.aiEscaping && !skillSet.isConcentrating) // prolonga el movimiento del personaje que huye, siempre que no sea a causa de una puesta de Falange
				{
					// Repeated escape moves are paced by RoundCDT, which is set to the time needed
					// to reach the move target.
					if(cdts.RoundCDT <= 0.0f)
					{
						moving.AICharacterEscape();
						cdts.RoundCDT = moving.timeToReachTarget;
					}
				}
				else if(canUseSkills && !moving.isPerformingAction && recPlusTargets.Count > 0 && cdts.ThinkCDT <= 0.0f && skillSet.skillCosts[0] <= stats.concentrationBars && syncTargetsIndexList.Count <= 0)
				{
					cdts.ThinkCDT = 1.5f;
					skillToUse = 0;
					animador.SetBool("Sincronia", true);
				}
				// En caso de que personajes a cerca de Galina necesiten Falange, y Galina pueda realizarla, y no hayan enemigos a cerca
				else if(canUseSkills && closeMems.Count == 0 && syncTargetsIndexList.Count > 0)
				{
					// Virtual ally buttons are held by calling SyncButtonDown every think step, so
					// AddAllySync keeps filling their slots frame by frame.
					if(!skillSet.isConcentrating)
					{
						animador.SetBool("Concentration",true);
						skillSet.Concentrate();
					}
					for(int ag = 0; ag < syncTargetsIndexList.Count; ag++)
					{
						switch(syncTargetsIndexList[ag])
						{
						case 0:
							SyncButtonDown("Galina");
							break;
						case 1:
							SyncButtonDown("Stalos");
							break;
						case 2:
							SyncButtonDown("Berani");
							break;
						}
					}
				}
				else // Piensa el resto de casos
				{
					// En caso de que tenga en mente poner Falange a aliados pero haya un enemigo cerca o los aliados no la necesiten,
					// Suelta el botón virtual ese
					if(skillSet.isConcentrating && (closeMems.Count > 0 || syncTargetsIndexList.Count <= 0))
					{
						if(syncLinesInstance != null)
						{
							Destroy(syncLinesInstance);
						}
						animador.SetBool("Concentration",false);
						skillSet.StopConcentrating();
					}
					else
					{
						// Skill 1 is cast when some enemy has a sync level, it is affordable, and
						// she is not trying to escape.
						if(syncedEnemies && canUseSkills && !moving.isPerformingAction && cdts.ThinkCDT <= 0.0f && skillSet.skillCosts[1] <= stats.concentrationBars && !moving.aiNeedToRunAway)
						{
							cdts.ThinkCDT = 1.5f;
							skillToUse = 1;
							animador.SetBool("Sincronia", true);
						}
						else
						{
							// Movement is decided once per RoundCDT. She turns if the target
							// crossed to her other side. Otherwise she runs to a trap or escapes,
							// paths toward the target, or makes a basic attack at distance 0.
							if(cdts.RoundCDT <= 0.0f)
							{
								// Si el objetivo al que ha decidido ir cambiar de posición, da vuelta sobre su eje.
								if((moving.target.moving.posX > moving.posX && !moving.facingRight) || (moving.target.moving.posX < moving.posX && moving.facingRight))
								{
									flipCharacter();
								}
								else // Si no, siga a su objetivo
								{
									if(moving.aiNeedToRunAway)
									{
										if(galinaTrapAvailable)
										{
											moving.AICharacterMoveToPosition(new Vector2(nearGalinaTrapX,nearGalinaTrapY));
										}
										else
										{
											moving.AICharacterEscape();
										}
									}
									else
									{
										// Si Galina no tiene en mente realizar ningún hechizo de sincronía, busca llegar a su objetivo.
										if((new Vector2(moving.posX, moving.posY) != moving.targetLocation || !moving.foundWay) && syncTargetsIndexList.Count <= 0)
										{
											// Se evita que Odritum reciba 2 veces por Galina seguidas al enemigo junto a él.
											if (moving.target.boss && (moving.target.tag == "Odritum" || moving.target.tag == "Sphrinx" || moving.target.tag == "Obbemex"))
											{
												Debug.Log ("GALINA BUSCA CAMINO A " + moving.target.tag);
												moving.AICharacterMoveToBossPosition (false);
											}
											// Cuando el objetivo es Ivanquil, en vez de buscarlo en su casilla se busca en la casilla en donde el
											// portal está ubicado; esto es porque el jefe en sí no se puede movilizar.
											else if(moving.target.boss && moving.target.tag == "Ivanquil")
											{
												// Ivanquil cannot move, so she paths to one of its
												// portal tiles when GetIvanquilPortalPosition gives
												// an index above -1 and that tile is free. Otherwise
												// she falls back to the generic move.
												int ivqIndex = moving.GetIvanquilPortalPosition();
												Vector2 portalMovVector = new Vector2();
												if(ivqIndex > -1)
												{
													portalMovVector = ((IvanquilController)moving.target).portalsCurrentPosition[ivqIndex];
												}
												if(ivqIndex > -1 && board.freeTile((int)portalMovVector.x, (int)portalMovVector.y))
												{
													moving.AICharacterMoveToPosition(portalMovVector);
												}
												else
												{
													moving.AICharacterMove(false, true);
												}
											}
											else
											{
												moving.AICharacterMove(false, true);
											}
										}
										// En caso de que no busque escapar y haya un enemigo con agro a ella en la casilla de al lado, realize ataque básico.
										else if(!moving.aiNeedToRunAway && cdts.AttackCDT <= 0.0f && !pacifiedByArdalia &&  CalculateDistance(moving.target) == 0)
										{
											// No la atacaría si es un jefe no atacable como Odritum en modo bulwark.
											if (moving.target.tag != "Odritum" || moving.target.GetComponent<OdritumController>().bulwarkActive == false) 
											{
												// The attack direction comes from the target's
												// offset. A target in the same column gives Up or
												// Down by y, otherwise Right or Left by x. A target
												// at (3,5) seen from (3,2) gives Up.
												Vector2 targetVector = new Vector2 (moving.target.moving.posX, moving.target.moving.posY);
												if (targetVector.x == moving.posX) 
												{
													if (targetVector.y > moving.posY) 
													{
														attackDirection = InputController.InputDirection.Up;
													} else 
													{
														attackDirection = InputController.InputDirection.Down;
													}
												} else if (targetVector.x > moving.posX) 
												{
													attackDirection = InputController.InputDirection.Right;
												} else 
												{
													attackDirection = InputController.InputDirection.Left;
												}
												FlipCharacter (attackDirection);
												// A short attack cooldown of 0.15 seconds.
												// initAttack is forced true so GalinaHitAgain keeps
												// the combo going while she keeps attacking.
												cdts.AttackCDT = 0.15f;
												GalinaAKeyDown ();
												initAttack = true;
											}
										}
									}
								}
								cdts.RoundCDT = moving.timeToReachTarget;
							}
						}
					}
				}
			}
		}
	}

	// añadido para inputs
	protected void playerHandle () {
		// The first call after AI control drops concentration and guard, mirroring aiHandle.
		if(controlledByAI)
		{
			if(skillSet.isConcentrating)
			{
				if(syncLinesInstance != null)
				{
					Destroy(syncLinesInstance);
				}
				animador.SetBool("Concentration",false);
				skillSet.StopConcentrating();
			}
			if(moving.covering)
			{
				moving.covering = false;
				animador.SetBool("Guard",false);
			}
			controlledByAI = false;
		}
		if(moving.active && !moving.uncontrollableCharacter())
		{
			myInput = InputController.current.playerInput;
			if(!moving.covering)
			{
				// Revive progress resets when no comrade is near, and otherwise drains one point
				// every 0.3 seconds. For example, a fill of 30 empties in about 9 seconds without
				// presses.
				if(!FallenComradeNear() && currentFill>0)
				{
					currentFill = 0;
				}
				// Bajará la barra de curación (100%) al dejar pulsada de la tecla B sin un compañero a cerca.
				if(currentFill > 0 && partnerFillCD <= 0)
				{
					currentFill = Math.Max(0,currentFill-1);
					partnerFillCD = 0.3f;
				}
				else if(partnerFillCD > 0)
				{
					partnerFillCD -= Time.deltaTime;
				}
				if(resUIInstance != null)
				{
					// The revive prompt shows the fill as a fraction from 0 to 1, and the machine
					// prompt's fill is kept at 0.
					resUIInstance.transform.Find("AButton").gameObject.GetComponent<Image>().fillAmount = currentFill/100f;
				}
				if(machineUIInstance != null)
				{
					machineUIInstance.transform.Find("AButton").gameObject.GetComponent<Image>().fillAmount = 0f;
				}

				// Mejorado, ahora solamente se debe seleccionar uno de los skills de la barra virtual para ver los skills que se pueden usar.
				// De esta manera no hay que estar manteniendo ningún botón presionado.
				if(myInput.skillMode.buttonPressed && !skillSet.isConcentrating)
				{
					board.showSkillsUI = true;
				}
				else
				{
					board.showSkillsUI = false;
				}
				// Only one input is handled per frame. Order of precedence: boss sync skill,
				// skills B, C and A, the ultimate, an attack, the basic actions, guard, flip, then
				// movement.
				if(!moving.isPerformingAction)
				{
					// While Quivaluin is Wounded, any skill or ultimate press requests skill 3.
					// Sync then succeeds only if quivaluinSyncLevel is above 0.
					if(quivaluin != null && quivaluin.qMode == QuivaluinController.QuivaluinMode.Wounded && (myInput.skill_B.buttonDown || myInput.skill_C.buttonDown || myInput.skill_A.buttonDown || myInput.ultimate.buttonDown))
					{
						skillToUse = 3;
						animador.SetBool("Sincronia", true);
					}
					else if(gardenHeart != null && gardenHeartSyncLevel > 0 && myInput.skill_B.buttonDown && skillSet.UnlockedSkill(1))
					{
						skillToUse = 3;
						animador.SetBool("Sincronia", true);
					}
					else if(myInput.skill_B.buttonDown)
					{
						// Each skill needs canUseSkills, the skill to be unlocked and at least one
						// active enemy.
						if(canUseSkills && skillSet.UnlockedSkill(1) && board.activeEnemies.Count > 0)
						{
							skillToUse = 1;
							animador.SetBool("Sincronia", true);
						}
					}
					else if(myInput.skill_C.buttonDown)
					{
						if(canUseSkills && skillSet.UnlockedSkill(2) && board.activeEnemies.Count > 0)
						{
							skillToUse = 2;
							animador.SetBool("Sincronia", true);
						}
					}
					else if(myInput.skill_A.buttonDown)
					{
						if(canUseSkills && skillSet.UnlockedSkill(0) && board.activeEnemies.Count > 0)
						{
							skillToUse = 0;
							animador.SetBool("Sincronia", true);
						}
					}
					else if(myInput.ultimate.buttonDown)
					{
						// The ultimate also needs the board to allow it and the shared ultimate
						// bar to be at 100 or more.
						if(canUseSkills && board.canUseUltimate && ArtisticVariablesController.current.GetComponent<Ultimates_Variables>().UltimateBarFillAmmount >= 100 && board.activeEnemies.Count > 0)
						{
							PerformUltimate();
						}
					}
					else if(!pacifiedByArdalia && myInput.characterAttack!=InputController.InputDirection.None && !moving.isPerformingAction && cdts.AttackCDT <= 0)
					{
						attackDirection = myInput.characterAttack;
						FlipCharacter(attackDirection);
						cdts.AttackCDT = 0.15f;
						GalinaAKeyDown();
					}
					else if(myInput.basicAction_A.buttonDown || myInput.basicAction_B.buttonDown || myInput.basicAction_C.buttonDown)
					{
						// Codigo que ocurre si las cadenas de Quivaluin están desactivadas
						if(quivaluin != null && quivaluin.qMode == QuivaluinController.QuivaluinMode.Wounded)
						{
							if(!skillSet.isConcentrating)
							{
								animador.SetBool("Concentration",true);
								skillSet.Concentrate();
							}
							SyncButtonDown("Quivaluin");
						}
						// Codigo que ocurre si no hay cadenas de Quivaluin
						else if(FallenComradeNear())
						{
							if(myInput.basicAction_B.buttonDown)
							{	
								helpingComrade = true;
								// Each B press adds 6, so the 17th press reaches 102, which is 100
								// or more. The comrade on the tile she faces is then resurrected
								// with 50 and the fill restarts.
								currentFill += 6;
								if(currentFill >= 100)
								{
									if(moving.facingRight)
									{
										board.tiles[moving.posX + 1,moving.posY].refGaOb.GetComponent<CharacterController>().Resurrect(50);
									}
									else
									{
										board.tiles[moving.posX - 1,moving.posY].refGaOb.GetComponent<CharacterController>().Resurrect(50);
									}
									currentFill = 0;
								}
							}
						}
						else if(UsableMachineNear())
						{
							if(myInput.basicAction_B.buttonDown)
							{
								if(moving.facingRight)
								{
									board.tiles[moving.posX + 1,moving.posY].refGaOb.GetComponent<ProgurosMachineController>().UseMachine();
								}
								else
								{
									board.tiles[moving.posX - 1,moving.posY].refGaOb.GetComponent<ProgurosMachineController>().UseMachine();
								}
							}
						}
						else if(syncWith == String.Empty)
						{
							bool beraniIsPresent = false;
							bool stalosIsPresent = false;
							for(int ax = 0; ax < board.activeAllies.Count; ax++)
							{
								if(board.activeAllies[ax].tag == "Berani")
								{
									beraniIsPresent = true;
								}
								else if(board.activeAllies[ax].tag == "Stalos")
								{
									stalosIsPresent = true;
								}
							}
							if(myInput.basicAction_C.buttonDown && beraniIsPresent && StatsGameObject.current.beraniStats.hp > 0)
							{
								if(!skillSet.isConcentrating)
								{
									animador.SetBool("Concentration",true);
									skillSet.Concentrate();
								}
								SyncButtonDown("Berani");
							}
							if(myInput.basicAction_A.buttonDown)
							{
								if(!skillSet.isConcentrating)
								{
									animador.SetBool("Concentration",true);
									skillSet.Concentrate();
								}
								SyncButtonDown("Galina");
							}
							if(myInput.basicAction_B.buttonDown && stalosIsPresent && StatsGameObject.current.stalosStats.hp > 0)
							{
								if(!skillSet.isConcentrating)
								{
									animador.SetBool("Concentration",true);
									skillSet.Concentrate();
								}
								SyncButtonDown("Stalos");
							}
						}
					}
					else if(myInput.guard.buttonDown)
					{
						if(!moving.isPerformingAction)
						{
							moving.covering = true;
							animador.SetBool("Guard",true);
						}
					}
					else if(myInput.flipCharacter.buttonDown)
					{
						if(!moving.isPerformingAction)
						{
							flipCharacter();
						}
					}
					else if(myInput.characterAttack == InputController.InputDirection.None)
					{
						moving.playerMove();
					}
				}
				else
				{
					// While an action runs, revive progress is dropped.
					helpingComrade = false;
					currentFill = 0;
					if(skillSet.isConcentrating)
					{
						// Releasing a button clears only that ally's flag. Once no basic button is
						// held at all, concentration ends.
						if(myInput.basicAction_A.buttonUp || myInput.basicAction_B.buttonUp || myInput.basicAction_C.buttonUp)
						{
							// Revisa si la sincronía se rompe por Galina.
							if(myInput.basicAction_A.buttonUp && alliesBeingSynced[0])
							{
								syncWith = String.Empty;
								alliesBeingSynced[0] = false;
								Debug.Log("FIN DE SYNC GALINA:"+alliesBeingSynced[0]+alliesBeingSynced[1]+alliesBeingSynced[2]);
							}
							// Revisa si la sincronía se rompe por Stalos.
							if(myInput.basicAction_B.buttonUp && alliesBeingSynced[1])
							{
								syncWith = String.Empty;
								alliesBeingSynced[1] = false;
								Debug.Log("FIN DE SYNC STALOS:"+alliesBeingSynced[0] + alliesBeingSynced[1] + alliesBeingSynced[2]);
							}
							// Revisa si la sincronía se rompe por Berani.
							if(myInput.basicAction_C.buttonUp && alliesBeingSynced[2])
							{
								syncWith = String.Empty;
								alliesBeingSynced[2] = false;
								Debug.Log("FIN DE SYNC BERANI:"+alliesBeingSynced[0] + alliesBeingSynced[1] + alliesBeingSynced[2]);
							}
							if(!myInput.basicAction_A.buttonPressed && !myInput.basicAction_B.buttonPressed && !myInput.basicAction_C.buttonPressed)
							{
								if(syncLinesInstance != null)
								{
									Destroy(syncLinesInstance);
								}
								animador.SetBool("Concentration",false);
								skillSet.StopConcentrating();
							}
						}
						else if(myInput.basicAction_A.buttonPressed || myInput.basicAction_B.buttonPressed || myInput.basicAction_C.buttonPressed)
						{
							if(quivaluin != null && quivaluin.qMode == QuivaluinController.QuivaluinMode.Wounded)
							{
								if(!skillSet.isConcentrating)
								{
									animador.SetBool("Concentration",true);
									skillSet.Concentrate();
								}
								SyncButtonDown("Quivaluin");
							}
							else
							{
								bool beraniIsPresent = false;	
								bool stalosIsPresent = false;
								for(int ax = 0; ax < board.activeAllies.Count; ax++)
								{
									if(board.activeAllies[ax].tag == "Berani")
									{
										beraniIsPresent = true;
									}
									else if(board.activeAllies[ax].tag == "Stalos")
									{
										stalosIsPresent = true;
									}
								}
								if(myInput.basicAction_C.buttonPressed && beraniIsPresent && StatsGameObject.current.beraniStats.hp > 0)
								{
									SyncButtonDown("Berani");
								}
								else if(StatsGameObject.current.beraniStats.hp <= 0)
								{
									if(alliesBeingSynced[2])
									{
										alliesBeingSynced[2] = false;
									}
								}
								if(myInput.basicAction_A.buttonPressed)
								{
									SyncButtonDown("Galina");
								}
								else if(StatsGameObject.current.galinaStats.hp <= 0)
								{
									alliesBeingSynced[0] = false;
									alliesBeingSynced[1] = false;
									alliesBeingSynced[2] = false;
								}
								if(myInput.basicAction_B.buttonPressed && stalosIsPresent && StatsGameObject.current.stalosStats.hp > 0)
								{
									SyncButtonDown("Stalos");
								}
								else if(StatsGameObject.current.stalosStats.hp <= 0)
								{
									if(alliesBeingSynced[1])
									{
										alliesBeingSynced[1] = false;
									}
								}
							}
						}
						else
						{
							syncWith = String.Empty;
							alliesBeingSynced[0] = false;
							alliesBeingSynced[1] = false;
							alliesBeingSynced[2] = false;
							
							Debug.Log("FIN DE SYNC:"+alliesBeingSynced[0] + alliesBeingSynced[1] + alliesBeingSynced[2]);
							if(syncLinesInstance != null)
							{
								Destroy(syncLinesInstance);
							}
							animador.SetBool("Concentration",false);
							skillSet.StopConcentrating();
							
						}
					}
					else if(!pacifiedByArdalia && myInput.characterAttack!=InputController.InputDirection.None && cdts.AttackCDT <= 0)
					{
						cdts.AttackCDT = 0.15f;
						GalinaAKeyDown();
					}
				}
			}
			else if(myInput.guard.buttonUp)
			{
				animador.SetBool("Guard",false);
				moving.covering = false;
			}
		}
	}

	/// <summary>
	/// Clears the GaliBoorStart animator bool for the variant only.
	/// </summary>
	public void GaliboorStart() {
		if(isGaliBoor)
		{
			animador.SetBool("GaliBoorStart", false);
		}
	}
		
	/// <summary>
	/// In IdleState a press starts a new combo at step 0 and clears the buffer. During any other
	/// state it only buffers the press.
	/// </summary>
	protected void GalinaAKeyDown() {
		if(animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"))
		{
			animador.SetTrigger("Attack");
			animador.SetBool("ContinueCombo", false);
			currentCombo= 0;
			initAttack = false;
		}
		else
		{
			initAttack = true;
		}
	}
			
	/// <summary>
	/// Consumes the buffered press. With NumCombos 4, steps 0 to 3 continue one by one, and after
	/// step 3 the combo resets to 0. In tutorial mode ComboFinished is reported once the step
	/// reaches 2, since 2 + 2 &gt;= 4, and again at the end.
	/// </summary>
	public void GalinaHitAgain() {
		if (initAttack) {
			initAttack = false;
			if (currentCombo + 1 < skillSet.NumCombos()) {
				currentCombo = currentCombo + 1;
				animador.SetBool ("ContinueCombo", true);
				if (currentCombo + 2 >= skillSet.NumCombos () && board.tutorialMode) {
					board.ComboFinished (this);
				}
			} else {
				if (board.tutorialMode) {
					board.ComboFinished (this);
				}
				currentCombo = 0;
				animador.SetBool ("ContinueCombo", false);
			}
		}
		else
		{
			currentCombo = 0;
			animador.SetBool ("ContinueCombo", false);
		}
	}

	/// <summary>
	/// Combo steps below 4 deal cutting damage and later steps deal blunt damage. The tile next to
	/// her in attackDirection is damaged and marked, and when skill 1 is unlocked that hit also
	/// feeds enemy sync.
	/// </summary>
	public void ExecuteBasicAttack() {
		if (currentCombo < 4)
			stats.attackType = CharacterStats.DamageTypes.cutting;
		else
			stats.attackType = CharacterStats.DamageTypes.blunt;
		if(attackDirection == InputController.InputDirection.Up)
		{
			board.tileDamage(moving.posX,moving.posY+1,(CharacterController)this,false);
			board.signArea(moving.posX,moving.posY + 1,1.2f,0);
			if(skillSet.UnlockedSkill(1))
			{
				AddEnemySync(moving.posX,moving.posY + 1);
			}
		}
		else if(attackDirection == InputController.InputDirection.Down)
		{
			board.tileDamage(moving.posX,moving.posY-1,(CharacterController)this,false);
			board.signArea(moving.posX,moving.posY - 1,1.2f,0);
			if(skillSet.UnlockedSkill(1))
			{
				AddEnemySync(moving.posX,moving.posY - 1);
			}
		}
		else if(attackDirection == InputController.InputDirection.Right)
		{
			board.tileDamage(moving.posX+1,moving.posY,(CharacterController)this,false);
			board.signArea(moving.posX+1,moving.posY,1.2f,0);

			if(skillSet.UnlockedSkill(1))
			{
				AddEnemySync(moving.posX+1,moving.posY);
			}
		}
		else
		{
			board.tileDamage(moving.posX-1,moving.posY,(CharacterController)this,false);
			board.signArea(moving.posX-1,moving.posY,1.2f,0);

			if(skillSet.UnlockedSkill(1))
			{
				AddEnemySync(moving.posX-1,moving.posY);
			}
		}
	}

	/// <summary>
	/// Resolves a requested skill by setting SincroniaSuccess. The checks run in this order: a
	/// Wounded Quivaluin, then GardenHeart, then the AI rules, then the player rules. Every failure
	/// path still clears Sincronia.
	/// </summary>
	public void Sync() {
		if(quivaluin != null && quivaluin.qMode == QuivaluinController.QuivaluinMode.Wounded)
		{
			if(skillToUse == 3 && quivaluinSyncLevel > 0)
			{
				animador.SetBool("Sincronia", false);
				animador.SetBool("SincroniaSuccess", true);
			}
			else
			{
				animador.SetBool("Sincronia", false);
				animador.SetBool("SincroniaSuccess", false);
			}
		}
		else if(gardenHeart != null && gardenHeartSyncLevel > 0 && skillToUse == 3)
		{
			animador.SetBool("Sincronia", false);
			animador.SetBool("SincroniaSuccess", true);
		}
		else if(controlledByAI == true)
		{
			if(skillToUse == 0)
			{
				if(recPlusTargets.Count > 0)
				{
					// Random.Range with int bounds excludes the upper bound, so with 3 candidates
					// the index is 0, 1 or 2.
					int rndTarget = UnityEngine.Random.Range(0, recPlusTargets.Count);
					skillSet.skillTarget = recPlusTargets[rndTarget];

					animador.SetBool("Sincronia", false);
					animador.SetBool("SincroniaSuccess", true);
				}
				else
				{
					animador.SetBool("Sincronia", false);
					animador.SetBool("SincroniaSuccess", false);
				}
			}
			else if(skillToUse == 1)
			{
				// AI skill 1 succeeds if any tracked enemy has a level above 0. The skill target
				// is the AI's current target, not necessarily a synced enemy.
				if(enemySyncTargets != null)
				{
					bool hasLevel = false;
					for(int ag = 0; ag < enemySyncTargets.Count && hasLevel == false; ag++)
					{
						if(enemySyncTargets[ag] != null)
						{
							if(enemySyncLevel[ag] > 0)
							{
								hasLevel = true;
							}
						}
					}
					if(enemySyncTargets != null && hasLevel)
					{
						skillSet.skillTarget = moving.target;

						animador.SetBool("Sincronia", false);
						animador.SetBool("SincroniaSuccess", true);
					}
					else
					{
						animador.SetBool("Sincronia", false);
						animador.SetBool("SincroniaSuccess", false);
					}
				}
				else
				{
					animador.SetBool("Sincronia", false);
					animador.SetBool("SincroniaSuccess", false);
				}
			}
			else
			{
				animador.SetBool("Sincronia", false);
				animador.SetBool("SincroniaSuccess", false);
			}
		}
		else
		{
			if(skillToUse == 0)
			{
				if(allySyncTargets != null)
				{
					// Player skill 0 succeeds if any ally slot holding a character has a level
					// above 0.
					bool hasLevel = false;
					for(int ag = 0; ag < allySyncTargets.Length && hasLevel == false; ag++)
					{
						if(allySyncTargets[ag] != null)
						{
							if(allySyncLevel[ag] > 0)
							{
								hasLevel = true;
							}
						}
					}
					if(allySyncTargets != null && hasLevel)
					{
						animador.SetBool("Sincronia", false);
						animador.SetBool("SincroniaSuccess", true);
					}
					else
					{
						animador.SetBool("Sincronia", false);
						animador.SetBool("SincroniaSuccess", false);
					}
				}
				else
				{
					animador.SetBool("Sincronia", false);
					animador.SetBool("SincroniaSuccess", false);
				}
			}
			else if(skillToUse == 1)
			{
				if(enemySyncTargets != null)
				{
					bool hasLevel = false;
					for(int ag = 0; ag < enemySyncTargets.Count && hasLevel == false; ag++)
					{
						if(enemySyncTargets[ag] != null)
						{
							if(enemySyncLevel[ag] > 0)
							{
								hasLevel = true;
							}
						}
					}
					if(enemySyncTargets != null && hasLevel)
					{
						animador.SetBool("Sincronia", false);
						animador.SetBool("SincroniaSuccess", true);
					}
					else
					{
						animador.SetBool("Sincronia", false);
						animador.SetBool("SincroniaSuccess", false);
					}
				}
				else
				{
					animador.SetBool("Sincronia", false);
					animador.SetBool("SincroniaSuccess", false);
				}
			}
			else if(skillToUse == 2)
			{
				// Skill 2 succeeds outright when the third token slot is empty and a tile is
				// memorized. Otherwise Galina's own slot needs level 2 or more.
				if(allySyncTargets != null)
				{
					if(stats.equipedTokens[2] == 0 && skillSet.TileMemorized)
					{
						animador.SetBool("Sincronia", false);
						animador.SetBool("SincroniaSuccess", true);
					}
					else
					{
						bool hasLevel = false;
						for(int ag = 0; ag < allySyncTargets.Length && hasLevel == false; ag++)
						{
							if(allySyncTargets[ag] != null && allySyncTargets[ag].tag == "Galina")
							{
								if(allySyncLevel[ag] > 1)
								{
									hasLevel = true;
								}
							}
						}
						if(allySyncTargets != null && hasLevel)
						{
							animador.SetBool("Sincronia", false);
							animador.SetBool("SincroniaSuccess", true);
						}
						else
						{
							animador.SetBool("Sincronia", false);
							animador.SetBool("SincroniaSuccess", false);
						}
					}
				}
				else
				{
					animador.SetBool("Sincronia", false);
					animador.SetBool("SincroniaSuccess", false);
				}
			}
			else
			{
				animador.SetBool("Sincronia", false);
				animador.SetBool("SincroniaSuccess", false);
			}
		}
	}
		
	/// <summary>
	/// Spends the levels for skillToUse. The animator skill flags are cleared first, tutorial
	/// listeners are notified, and skillToUse returns to -1 at the end.
	/// </summary>
	public void ExecuteSkill() {
		animador.SetBool("SincroniaSuccess",false);
		animador.SetInteger("Skill", -1);
		if(board.tutorialMode)
		{
			board.SkillUsed (this, skillToUse);
		}
		if(skillToUse == 0)
		{
			// Skill 0 runs once per ally slot with a level above 0, at that slot's level.
			// Afterwards all three slots are cleared.
			for(int ag = 0; ag < allySyncTargets.Length; ag++)
			{
				if(allySyncTargets[ag] != null)
				{
					if(allySyncLevel != null && allySyncLevel[ag] > 0)
					{
						skillSet.ExecuteSkill(skillToUse, allySyncLevel[ag], allySyncTargets[ag]);
						if(board.tutorialMode)
						{
							board.SkillUsed(allySyncTargets[ag], skillToUse);
						}
					}
				}
			}
			ResetAllySync();
		}
		else if(skillToUse == 1)
		{
			// Skill 1 runs once per tracked enemy with a level above 0, at its level. Afterwards
			// all enemy sync lists are cleared.
			for(int ag = 0; ag < enemySyncTargets.Count; ag++)
			{
				if(enemySyncTargets[ag] != null && enemySyncLevel != null && enemySyncLevel[ag] > 0)
				{
					skillSet.ExecuteSkill(skillToUse, enemySyncLevel[ag], enemySyncTargets[ag]);
					if(board.tutorialMode)
					{
						board.SkillUsed(enemySyncTargets[ag], skillToUse);
					}
				}
			}
			ResetEnemySync();
		}
		else if(skillToUse == 2)
		{
			// Skill 2 uses slot 0's level on herself and resets only slot 0, so Stalos and Berani
			// keep their levels.
			skillSet.ExecuteSkill(skillToUse, allySyncLevel[0], this);
			if(board.tutorialMode)
			{
				board.SkillUsed(allySyncTargets[0], skillToUse);
			}
			ResetGalinaSync();
		}
		else if(skillToUse == 3)
		{
			// Skill 3 runs at level 1 on Quivaluin if present, otherwise on GardenHeart. That
			// boss's sync and level are then zeroed.
			if(quivaluin != null)
			{
				skillSet.ExecuteSkill(3, 1, quivaluin);
				quivaluin.syncBalls.GetComponent<SincroniaBalls>().LooseSincronyLevel();
				quivaluinSyncLevel = 0;
				quivaluinSync = 0;
			}
			else if(gardenHeart != null)
			{
				skillSet.ExecuteSkill(3, 1, gardenHeart);
				gardenHeart.syncBalls.GetComponent<SincroniaBalls>().LooseSincronyLevel();
				gardenHeartSync = 0;
				gardenHeartSyncLevel = 0;
			}
		}
		skillToUse = -1;
	}

	/// <summary>
	/// Raises every present ally and every synchronizable active enemy to the tree's maximum level.
	/// Each level gained calls GainSincronyLevel once, so with max 3 and a current level of 1 there
	/// are two calls.
	/// </summary>
	public void UltimateEffect() {
		int max = stats.tree.GetMaxSyncLevel();
		for(int ag = 0; ag < 3; ag++)
		{
			bool isPresent = false;
			string charTag = string.Empty;
			CharacterController ally = null;
			switch(ag)
			{
			case 0:
				charTag = "Galina";
				break;
			case 1:
				charTag = "Stalos";
				break;
			case 2:
				charTag = "Berani";
				break;
			}
			for(int ah = 0; ah < board.activeAllies.Count; ah++)
			{
				if(board.activeAllies[ah].tag == charTag)
				{
					ally = board.activeAllies[ah];
					isPresent = true;
				}
			}
			if(isPresent)
			{
				Debug.Log("ULTI CON "+charTag);
				if(allySyncTargets[ag] == null)
				{
					allySyncTargets[ag] = ally;
				}
				// The fill is set to 100 only when a level is actually gained. The last-sync time
				// is refreshed in any case, which holds off decay.
				for(int aj = 0; aj < max; aj++)
				{
					if(allySyncLevel[ag] < max)
					{
						allySyncLevel[ag]++;
						allySyncCurrentAmount[ag] = 100f;
						allySyncTargets[ag].syncBalls.GetComponent<SincroniaBalls>().GainSincronyLevel();
					}
				}
				allyLastSync[ag] = Time.time;
			}
		}

		// Enemies not yet tracked are first added at level 0 and then found again by index for the
		// level-up loop.
		for(int ag = 0; ag < board.activeEnemies.Count; ag++)
		{
			var enemy = board.activeEnemies[ag];
			if(!enemySyncTargets.Contains(enemy) && !enemy.notSynchronizable)
			{
				enemySyncTargets.Add(enemy);
				enemySyncLevel.Add(0);
				enemySyncCurrentAmount.Add(generalVars.enemySyncAmount[0]);
				enemyLastSync.Add(Time.time);
			}
			int index = 0;
			bool hasTarget = false;
			while(index < enemySyncTargets.Count && !hasTarget)
			{
				if(enemySyncTargets[index] == enemy)
				{
					hasTarget = true;
				}
				else
				{
					index++;
				}
			}
			if(hasTarget)
			{
				for(int aj = 0; aj < max; aj++)
				{
					if(enemySyncLevel[index] < max)
					{
						enemySyncLevel[index]++;
						enemySyncCurrentAmount[index] = 100f;
						enemySyncTargets[index].syncBalls.GetComponent<SincroniaBalls>().GainSincronyLevel();
					}
				}
				enemyLastSync[index] = Time.time;
			}
		}
	}
		
	// Con la idea de castigar el usar Sincronía para mantenerla subida en base a enemigos dañados, la entrada de un enemigo al sistema ya no sube en un cien por ciento la sincronía del personaje con él.
	// El porcentaje de progreso de sincronía decae con el tiempo. También decae la sincronía en general, pero ocurre más lento.
	protected void DecaySyncCurrentAmounts () {
		// Ally slots that are empty or dead are cleared at once. After the decay cooldown, the
		// fill drops by syncDecay on each call.
		for(int ag = 0; ag < allySyncTargets.Length; ag++)
		{
			if(allySyncTargets[ag] != null && allySyncTargets[ag].moving != null && !allySyncTargets[ag].moving.death)
			{
				if(CheckDecayCD(allySyncTargets[ag]))	//decay game design
				{
					if(allySyncCurrentAmount[ag] > 0)
					{
						allySyncCurrentAmount[ag] -= generalVars.syncDecay;
					}
					else if(allySyncLevel[ag] > 0)
					{
						// Once the fill is zero or below, a level is lost and the fill restarts at
						// 100 minus that value. For example, -0.5 gives 100.5. At level 0 the slot
						// is emptied.
						float rest = allySyncCurrentAmount[ag];
						allySyncLevel[ag]--;
						allySyncCurrentAmount[ag] = Math.Max(0f,100f - rest);
						allySyncTargets[ag].syncBalls.GetComponent<SincroniaBalls>().LooseSincronyLevel();
					}
					else
					{
						if(allySyncTargets[ag] != null)
						{
							allySyncTargets[ag].syncBalls.GetComponent<SincroniaBalls>().ResetSync();
						}
						allySyncTargets[ag] = null;
						allySyncCurrentAmount[ag] = 0f;
						allySyncLevel[ag] = 0;
					}
				}
			}
			else
			{
				if(allySyncTargets[ag] != null)
				{
					allySyncTargets[ag].syncBalls.GetComponent<SincroniaBalls>().ResetSync();
				}
				allySyncTargets[ag] = null;
				allySyncCurrentAmount[ag] = 0f;
				allySyncLevel[ag] = 0;
			}
		}
		// Enemy entries decay the same way, but an emptied or dead entry is removed from all the
		// parallel lists.
		for(int ag = 0; ag < enemySyncTargets.Count; ag++)
		{
			if(enemySyncTargets[ag] != null && enemySyncTargets[ag].moving != null && !enemySyncTargets[ag].moving.death)
			{
				if(CheckDecayCD(enemySyncTargets[ag]))	//decay game design
				{
					if(enemySyncCurrentAmount[ag] > 0)
					{
						enemySyncCurrentAmount[ag] -= generalVars.syncDecay;
					}
					else if(enemySyncLevel[ag] > 0)
					{
						float rest = enemySyncCurrentAmount[ag];
						enemySyncLevel[ag]--;
						enemySyncCurrentAmount[ag] = Math.Max(0f,100f - rest);
						enemySyncTargets[ag].syncBalls.GetComponent<SincroniaBalls>().LooseSincronyLevel();
					}
					else
					{
						enemySyncTargets[ag].syncBalls.GetComponent<SincroniaBalls>().ResetSync();
						enemySyncTargets.RemoveAt(ag);
						enemySyncCurrentAmount.RemoveAt(ag);
						enemySyncLevel.RemoveAt(ag);
						if(ag < enemyLastSync.Count)
						{
							enemyLastSync.RemoveAt(ag);
						}
					}
				}
			}
			else
			{
				if(enemySyncTargets[ag] != null)
				{
					enemySyncTargets[ag].syncBalls.GetComponent<SincroniaBalls>().ResetSync();
				}
				enemySyncTargets.RemoveAt(ag);
				enemySyncCurrentAmount.RemoveAt(ag);
				enemySyncLevel.RemoveAt(ag);
				if(ag < enemyLastSync.Count)
				{
					enemyLastSync.RemoveAt(ag);
				}
			}
		}
	}

	/// <summary>
	/// Allies are looked up by tag and enemies by their index in the list. The result is true only
	/// when the cooldown has passed since the last sync. With a cooldown of 3, a last sync at 10.0
	/// and the time at 13.5, it returns true. Anything untracked returns false.
	/// </summary>
	private bool CheckDecayCD(CharacterController character)
	{
		if(character != null && (character.tag == "Galina" || character.tag == "Stalos" || character.tag == "Berani"))
		{
			switch(character.tag)
			{
			case "Galina":
				return Time.time - allyLastSync[0] > generalVars.allyDecayCooldown;
			case "Stalos":
				return Time.time - allyLastSync[1] > generalVars.allyDecayCooldown;
			case "Berani":
				return Time.time - allyLastSync[2] > generalVars.allyDecayCooldown;
			}
		}
		else if(enemySyncTargets != null && enemySyncTargets.Contains(character))
		{
			int index = 0;
			bool foundTarget = false;
			while(index < enemySyncTargets.Count && !foundTarget)
			{
				if(enemySyncTargets[index] == character)
				{
					foundTarget = true;
				}
				else
				{
					index++;
				}
			}
			if(foundTarget && (Time.time - enemyLastSync[index] > generalVars.enemyDecayCooldown))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears all three ally slots and resets each occupant's sync display.
	/// </summary>
	protected void ResetAllySync()
	{
		for(int ag = 0; ag < allySyncTargets.Length; ag++)
		{
			if(allySyncTargets[ag] != null)
			{
				allySyncTargets[ag].syncBalls.GetComponent<SincroniaBalls>().ResetSync();
			}
			allySyncTargets[ag] = null;
			allySyncCurrentAmount[ag] = 0f;
			allySyncLevel[ag] = 0;
		}
	}

	/// <summary>
	/// Clears only Galina's slot, which is index 0.
	/// </summary>
	public void ResetGalinaSync()
	{
		if(allySyncTargets[0] != null)
		{
			allySyncTargets[0].syncBalls.GetComponent<SincroniaBalls>().ResetSync();
		}
		allySyncTargets[0] = null;
		allySyncCurrentAmount[0] = 0;
		allySyncLevel[0] = 0;
	}
		
	/// <summary>
	/// Removes every Lorunc from the parallel enemy lists and resets its sync display.
	/// </summary>
	protected void ResetLoruncSync()
	{
		for(int ag = 0; ag < enemySyncTargets.Count; ag++)
		{
			if(enemySyncTargets[ag] != null && enemySyncTargets[ag].tag == "Lorunc")
			{
				enemySyncTargets[ag].syncBalls.GetComponent<SincroniaBalls>().ResetSync();
				enemySyncTargets.RemoveAt(ag);
				enemySyncCurrentAmount.RemoveAt(ag);
				enemySyncLevel.RemoveAt(ag);
				if(ag < enemyLastSync.Count)
				{
					enemyLastSync.RemoveAt(ag);
				}
			}
		}
	}

	/// <summary>
	/// Resets every tracked enemy's sync display, then empties all four lists.
	/// </summary>
	protected void ResetEnemySync()
	{
		for(int ag = 0; ag < enemySyncTargets.Count; ag++)
		{
			if(enemySyncTargets[ag] != null)
			{
				enemySyncTargets[ag].syncBalls.GetComponent<SincroniaBalls>().ResetSync();
			}
		}
		enemySyncTargets.Clear();
		enemySyncLevel.Clear();
		enemySyncCurrentAmount.Clear();
		if(enemyLastSync != null)
		{
			enemyLastSync.Clear();
		}
	}

	/// <summary>
	/// Maps a button name to an ally slot flag and feeds that ally's sync, pointing the shared line
	/// at them. For Quivaluin it only points the line and feeds its sync. Unknown names do nothing.
	/// </summary>
	protected void SyncButtonDown(String button) {
		CharacterController syncChar = null;
		String plaTag = String.Empty;
		switch(button)
		{
		case "Galina":
			plaTag = "Galina";
			alliesBeingSynced[0] = true;
			break;
		case "Stalos":
			plaTag = "Stalos";
			alliesBeingSynced[1] = true;
			break;
		case "Berani":
			plaTag = "Berani";
			alliesBeingSynced[2] = true;
			break;
		case "Quivaluin":
			plaTag = "Quivaluin";
			break;	
		}
		if(plaTag != String.Empty)
		{
			if(plaTag != "Quivaluin")
			{
				// If several active allies share the tag, the last one found wins. If none is
				// found, syncWith and the line are left unchanged.
				for(int ag = 0; ag < board.activeAllies.Count; ag++)
				{
					if(board.activeAllies[ag].tag == plaTag)
					{
						syncChar = (CharacterController)board.activeAllies[ag];
					}
				}
				if(syncChar != null)
				{
					syncWith = plaTag;
					AddAllySync(syncChar);
					if(syncLinesInstance == null)
					{
						if(syncLinesPrefab != null)
						{
							
							syncLinesInstance = Instantiate(syncLinesPrefab,transform);
							syncLinesInstance.transform.position = transform.position;
							syncLinesInstance.GetComponent<SincronyLine>().target = syncChar.transform;
						}
					}
					else
					{
						syncLinesInstance.GetComponent<SincronyLine>().target = syncChar.transform;
					}
				}
			}
			else
			{
				if(syncLinesInstance == null)
				{
					if(syncLinesPrefab != null)
					{
						
						syncLinesInstance = Instantiate(syncLinesPrefab,transform);
						syncLinesInstance.transform.position = transform.position;
						syncLinesInstance.GetComponent<SincronyLine>().target = quivaluin.transform;
					}
				}
				else
				{
					syncLinesInstance.GetComponent<SincronyLine>().target = quivaluin.transform;
				}
				AddQuivaluinSync();
			}
		}
	}

	/// <summary>
	/// Fills one ally slot for one frame. The fill speed comes from the level's entry in
	/// allySyncAmount, scaled by how many ally buttons are held at once, with no flags set falling
	/// back to a factor of 1.
	/// </summary>
	protected void AddAllySync(CharacterController ally)
	{
		int index = -1;
		int max = stats.tree.GetMaxSyncLevel();
		float modifier = 0f;
		int plusterCount = 0;
		for(int ag = 0; ag < 3; ag++)
		{
			if(alliesBeingSynced[ag] == true)
			{
				plusterCount++;
			}
		}

		if(allySyncTargets != null && !ally.moving.death)
		{
			switch(ally.tag)
			{
				case "Galina":
					index = 0;
					break;
				case "Stalos":
					index = 1;
					break;
				case "Berani":
					index = 2;
					break;
			}
			switch(plusterCount)
			{
			case 1:
				modifier = generalVars.allySyncModifier[0];
				break;
			case 2:
				modifier = generalVars.allySyncModifier[1];
				break;
			case 3:
				modifier = generalVars.allySyncModifier[2];
				break;
			default:
				modifier = 1f;
				break;
			}
			if (index != -1)
			{
				if (allySyncTargets[index] == null)
				{
					allySyncTargets[index] = ally;
				}
				// A level's entry is the seconds needed to fill 100 at a factor of 1. With an
				// entry of 4 and a deltaTime of 0.02, each call adds 0.5, so 200 frames fill it.
				// At the max level the fill passes 100 and stops there.
				if (allySyncCurrentAmount[index] < 100f && generalVars != null && allySyncLevel[index] < generalVars.allySyncAmount.Length) {
					allySyncCurrentAmount [index] += (Time.deltaTime * 100f / generalVars.allySyncAmount [allySyncLevel [index]]) * modifier;
					if (allySyncCurrentAmount [index] >= 100f && allySyncLevel [index] < max) {
						allySyncLevel [index]++;
						allySyncCurrentAmount [index] = 0f;
						allySyncTargets[index].syncBalls.GetComponent<SincroniaBalls> ().GainSincronyLevel ();
						if(board.tutorialMode)
						{
							board.SynchronyAdded(allySyncTargets[index]);
						}
					}
				}
				// Refreshed on every call, even when full, so a held button keeps decay from
				// starting.
				allyLastSync[index] = Time.time;
			}
		}
	}

	/// <summary>
	/// Adds 2 per call, so 50 calls reach 100, and the next call grants level 1 only once.
	/// </summary>
	protected void AddQuivaluinSync()
	{
		if(quivaluinSync < 100)
		{
			quivaluinSync += 2f;
		}
		else if(quivaluinSyncLevel < 1)
		{
			quivaluin.syncBalls.GetComponent<SincroniaBalls>().GainSincronyLevel();
			quivaluinSyncLevel = 1;
		}
	}

	/// <summary>
	/// Feeds sync for whatever stands on the hit tile, but only for tiles marked E that hold a
	/// living, synchronizable CharacterController.
	/// </summary>
	protected void AddEnemySync(int enemyPosX, int enemyPosY)
	{
		if(board.ValidTile(enemyPosX,enemyPosY))
		{
			CharacterController hit = null;
			if(enemySyncTargets != null)
			{
				if(board.tiles[enemyPosX,enemyPosY].refGaOb != null && board.tiles[enemyPosX,enemyPosY].typeContent == "E")
				{
					hit = board.tiles[enemyPosX,enemyPosY].refGaOb.GetComponent<CharacterController>();
				}
				if(hit != null && !hit.notSynchronizable && !hit.moving.death)
				{
					// GardenHeart keeps its own counter. Each hit adds the first enemySyncAmount
					// entry until 100, then grants level 1.
					if(hit.tag == "GardenHeart")
					{
						if(gardenHeartSyncLevel < 1)
						{
							gardenHeartSync += generalVars.enemySyncAmount[0];
							if(gardenHeartSync >= 100f)
							{
								gardenHeart.syncBalls.GetComponent<SincroniaBalls>().GainSincronyLevel();
								gardenHeartSyncLevel = 1;
							}
						}
					}
					else if(!enemySyncTargets.Contains(hit))
					{
						enemySyncTargets.Add(hit);
						enemySyncLevel.Add(0);
						// A newly tracked enemy starts at level 0 with a partial fill equal to the
						// first enemySyncAmount entry.
						enemySyncCurrentAmount.Add(generalVars.enemySyncAmount[0]);
						enemyLastSync.Add(Time.time);
					}
					else
					{
						int index = 0;
						bool hasTarget = false;
						while(index < enemySyncTargets.Count && !hasTarget)
						{
							if(enemySyncTargets[index] == hit)
							{
								hasTarget = true;
							}
							else
							{
								index++;
							}
						}
						if(hasTarget)
						{
							int max = stats.tree.GetMaxSyncLevel();
							if(enemySyncCurrentAmount[index] < 100f && generalVars != null && enemySyncLevel[index] < generalVars.enemySyncAmount.Length)
							{
								// The gain is capped so the fill lands exactly on 100. With a fill
								// of 70 and a step of 40, only 30 is added, the level rises and
								// the fill restarts at 0.
								enemySyncCurrentAmount[index] += Math.Min(generalVars.enemySyncAmount[enemySyncLevel[index]],100f-enemySyncCurrentAmount[index]);
								if(enemySyncCurrentAmount[index] >= 100f && enemySyncLevel[index] < max)
								{
									enemySyncLevel[index]++;
									enemySyncCurrentAmount[index] = 0f;
									enemySyncTargets[index].syncBalls.GetComponent<SincroniaBalls>().GainSincronyLevel();
									if(board.tutorialMode)
									{
										board.SynchronyAdded(enemySyncTargets[index]);
									}
								}
							}
							enemyLastSync[index] = Time.time;
						}
					}
				}
			}
			else
			{
				enemySyncTargets = new List<CharacterController>();
				enemySyncLevel = new List<int>();
				enemySyncCurrentAmount = new List<float>();
			}
		}
	}

	/// <summary>
	/// aggroReferences lists the allies first and then the enemies. Returns the first living index
	/// for the current board mode, or -1 if none is alive.
	/// </summary>
	protected int ChooseSyncModeFirstTarget () {
		int targetIndex = -1;
		if(board.boardMode == BoardController.syncMode.AllyTargets)
		{
			for(int ag = 0; ag < board.activeAllies.Count; ag++)
			{
				if(!board.aggroReferences[ag].moving.death)
				{
					targetIndex = ag;
					break;
				}
			}
		}
		else if(board.boardMode == BoardController.syncMode.EnemyTargets)
		{
			for(int ag = board.activeAllies.Count; ag < board.activeAllies.Count+board.activeEnemies.Count; ag++)
			{
				if(!board.aggroReferences[ag].moving.death)
				{
					targetIndex = ag;
					break;
				}
			}
		}
		return targetIndex;
	}

	/// <summary>
	/// Moves the camera target back for side 0 or forward for side 1, wrapping within the current
	/// group. With 3 allies and 2 enemies, the enemies are at 3 and 4, so going back from 3 wraps
	/// to 4. A dead pick recurses to move again.
	/// </summary>
	protected void SyncModeChangeTarget(int side) {
		if(board.boardMode == BoardController.syncMode.AllyTargets)
		{
			if(side == 0)
			{
				if(board.syncModeCameraTarget > 0)
				{
					board.syncModeCameraTarget -= 1;
				}
				else
				{
					board.syncModeCameraTarget = board.activeAllies.Count - 1;
				}
			}
			else if(side == 1)
			{
				if(board.syncModeCameraTarget >= board.activeAllies.Count - 1)
				{
					board.syncModeCameraTarget = 0;
				}
				else
				{
					board.syncModeCameraTarget += 1;
				}
			}
		}
		else if(board.boardMode == BoardController.syncMode.EnemyTargets)
		{
			if(side == 0)
			{
				if(board.syncModeCameraTarget <= board.activeAllies.Count)
				{
					board.syncModeCameraTarget = board.activeAllies.Count+board.activeEnemies.Count - 1;
				}
				else
				{
					board.syncModeCameraTarget -= 1;
				}
			}
			else if(side == 1)
			{
				if(board.syncModeCameraTarget >= board.activeAllies.Count+board.activeEnemies.Count - 1 || board.syncModeCameraTarget < board.activeAllies.Count)
				{
					board.syncModeCameraTarget = board.activeAllies.Count;
				}
				else
				{
					board.syncModeCameraTarget += 1;
				}
			}
		}
		if(board.aggroReferences[board.syncModeCameraTarget]!=null && board.aggroReferences[board.syncModeCameraTarget].moving.death)
		{
			SyncModeChangeTarget(side);
		}
	}

	/// <summary>
	/// Cuts the concentration sound and clears the queued attack, skill and success animator flags.
	/// </summary>
	public void ResetByDamage() {
		concOFF_SFX();
		animador.ResetTrigger("Attack");
		animador.SetInteger("Skill", -1);
		animador.SetBool("SincroniaSuccess",false);
	}

	/// <summary>
	/// Consumes the combo queue one entry at a time. llenarColaAtaque stores 0.5 seconds per entry,
	/// so the first frame of an entry fires comboHit and then its time counts down.
	/// </summary>
	protected void ejecutarColaAtaque() {
		// si la cola de comandos no esta vacia 
		if(!colaCombosVacia)
		{
			// si el tiempo en el que se encuentra el comando es mayor o igual que 0.5 segundos se produce la animacion de ataque
			if(tiemposCombos[iterador]>=0.5f)
			{
				comboHit();
			}
			// si el tiempo en el que te encuentras es menor q 0 segundos se incrementa el iterador y eliminas los comandos guardados en cola y el tiempo correspondiente a esos comandos
			if(tiemposCombos[iterador]<=0f && iterador<colaCombosIndice && !colaCombosVacia)
			{
				colaCombos[iterador] = String.Empty;
                tiemposCombos[iterador] = 0f;

                if(iterador <= colaCombosIndice)
                {
                	iterador++;
                }
			}
			// si no, se le resta tiempo al comando
			else
			{
				tiemposCombos[iterador]-=Time.deltaTime;
			}
			// si el iterador es igual que la longitud del indice de comandos la cola de comandos esta vacia
			if(iterador==colaCombosIndice)
			{
				colaCombosVacia = true;
			}
		}
		else
		{
			// si la cola de comandos estaba vacia el iterador vuelve a 0, el indice de comandos vuelve a 0, la cola de comandos deja de estar llena y la cola de comandos esta vacia
			iterador = 0;
			colaCombosIndice = 0;
			colaCombosLlena = false;
			colaCombosVacia = true;			
		}
	}
			
	/// <summary>
	/// Queues one attack command while there are fewer than NumCombos entries. With NumCombos 4,
	/// the fourth call marks the queue full.
	/// </summary>
	protected void llenarColaAtaque() {
		int maxi = skillSet.NumCombos();
		// si el indice de comandos es menor que el numero de combos
		if(colaCombosIndice < maxi)
        {			
			// introducimos en la lista de comandos el comando de ataque correspondiente y su tiempo asociado de duracion
			colaCombos[colaCombosIndice] = "X";
			tiemposCombos[colaCombosIndice] = 0.5f;
			
			colaCombosIndice++;
			// siempre y cuando introduzca comandos la cola no estara vacia
			colaCombosVacia = false;
			// si el indice alcanza el numero de combos entonces la cola estara llena
			if(colaCombosIndice >= maxi)
			{
				
				colaCombosLlena = true;
			}
		}
	}

	/// <summary>
	/// Clears all queue slots and counters and stops the attack animation flag.
	/// </summary>
	public void vaciarColaAtaque() {
		int i = 0;
		// hacemos q todas las posiciones de nuestra cola de ataques esten vacias
		for(i=0;i<colaCombos.Length;i++)
		{
			colaCombos[i] = String.Empty;
            tiemposCombos[i] = 0f;
		}
		// iterador 0
		iterador = 0;
		// indice de la cola de combos 0
		colaCombosIndice = 0;
		// cola de combos no esta llena
		colaCombosLlena = false;
		// cola de combos esta vacia
		colaCombosVacia = true;
		// animacion de ataque q se ha llamado no sigue 
		animador.SetBool("attack",false);
	}
		
	/// <summary>
	/// The last-hit flag is true only when there is more than one combo step and this is the final
	/// one. With NumCombos 4 and currentCombo 3, 3 + 1 &gt;= 4 makes it true.
	/// </summary>
	public void comboHit () {
		if (moving.facingRight)
			board.tileDamage(moving.posX+1,moving.posY,(CharacterController)this, (skillSet.NumCombos() > 1 && currentCombo+1 >= skillSet.NumCombos()));
		else
			board.tileDamage(moving.posX-1,moving.posY,(CharacterController)this, (skillSet.NumCombos() > 1 && currentCombo+1 >= skillSet.NumCombos()));
	}

	/// <summary>
	/// Same hit as comboHit on the tile she faces, followed by a guard break on that tile.
	/// </summary>
	public void breakHit () {
		if (moving.facingRight) {
			board.tileDamage (moving.posX + 1, moving.posY, (CharacterController)this, (skillSet.NumCombos() > 1 && currentCombo+1 >= skillSet.NumCombos()));
			board.breakGuard (moving.posX + 1, moving.posY);
		} else {
			board.tileDamage (moving.posX - 1, moving.posY, (CharacterController)this, (skillSet.NumCombos() > 1 && currentCombo+1 >= skillSet.NumCombos()));
			board.breakGuard (moving.posX - 1, moving.posY);
		}
	}

	/// <summary>
	/// Only skill 1 has an area preview: the tile she faces is marked.
	/// </summary>
	protected void showArea(int numSkill) {
		searchPosition ();
		int posX = moving.posX;
		int posY = moving.posY;
		int maxX = moving.maxX;
		int maxY = moving.maxY;
		if(numSkill == 1)
		{
			if(moving.facingRight)
			{
				board.signArea(posX + 1,posY,1.0f,1);
			}
			else
			{
				board.signArea(posX - 1,posY,1.0f,1);
			}
		}
	}
		
	/// <summary>
	/// Stops looping sounds and resets the skill set's combat state when the object is destroyed.
	/// </summary>
	protected void OnDestroy() {
		StopLoopsSFX();
		skillSet.ResetCombat();
	}
		
	/// <summary>
	/// Stops all four attack loops and fades the concentration sound.
	/// </summary>
	public void StopLoopsSFX() {
		AudioController.current.audioPS(AudioBattle.baudio.galina_at1, false);
		AudioController.current.audioPS(AudioBattle.baudio.galina_at2, false);
		AudioController.current.audioPS(AudioBattle.baudio.galina_at3, false);
		AudioController.current.audioPS(AudioBattle.baudio.galina_at4, false);
		concOFF_SFX();
	}
		
	/// <summary>
	/// Each sound helper here and below plays its clip only when the clip reference is assigned,
	/// since a Unity object converts to false when missing.
	/// </summary>
	public void cauterizacionSFX() {
		if(AudioBattle.baudio.galina_cauterizacion)
			AudioController.current.audioPSW(AudioBattle.baudio.galina_cauterizacion, true);
	}
		
	public void fortunaSFX() {
		if(AudioBattle.baudio.galina_fortuna)
			AudioController.current.audioPSW(AudioBattle.baudio.galina_fortuna, true);
	}
		
	public void semillaSFX() {
		if(AudioBattle.baudio.galina_semilla)
			AudioController.current.audioPSW(AudioBattle.baudio.galina_semilla, true);
	}
		
	public void trono_descansoSFX() {
		if(AudioBattle.baudio.galina_tdescanso)
			AudioController.current.audioPSW(AudioBattle.baudio.galina_tdescanso, true);
	}
		
	public void cronopiaSFX() {
		if(AudioBattle.baudio.galina_cronopia)
			AudioController.current.audioPSW(AudioBattle.baudio.galina_cronopia, true);
	}
		
	public void infortunioSFX() {
		if(AudioBattle.baudio.galina_infortunio)
			AudioController.current.audioPSW(AudioBattle.baudio.galina_infortunio, true);
	}
		
	public void distorsionSFX() {
		if(AudioBattle.baudio.galina_distorsion)
			AudioController.current.audioPSW(AudioBattle.baudio.galina_distorsion, true);
	}

	public void trono_condenadoSFX() {
		if(AudioBattle.baudio.galina_tcondenado)
			AudioController.current.audioPSW(AudioBattle.baudio.galina_tcondenado, true);
	}

	public void galina_memoON() {
		if(AudioBattle.baudio.galina_memoON)
			AudioController.current.audioPSW(AudioBattle.baudio.galina_memoON, true);
	}

	public void galina_memoOFF() {
		if(AudioBattle.baudio.galina_memoOFF)
			AudioController.current.audioPSW(AudioBattle.baudio.galina_memoOFF, true);
	}

	public void galina_intercambio() {
		if(AudioBattle.baudio.galina_intercambio)
			AudioController.current.audioPSW(AudioBattle.baudio.galina_intercambio, true);
	}

	public void galina_recreacionON() {
		if(AudioBattle.baudio.galina_recreacionON)
			AudioController.current.audioPSW(AudioBattle.baudio.galina_recreacionON, true);
	}

	public void galina_recreacionOFF() {
		if(AudioBattle.baudio.galina_recreacionOFF)
			AudioController.current.audioPSW(AudioBattle.baudio.galina_recreacionOFF, true);
	}

	public void at1SFX() {
		if(AudioBattle.baudio.galina_at1) {
			AudioController.current.audioPSW(AudioBattle.baudio.galina_at1, true);
		}
	}
		
	public void at2SFX() {
		if(AudioBattle.baudio.galina_at2) {
			AudioController.current.audioPSW(AudioBattle.baudio.galina_at2, true);
		}
	}
		
	public void at3SFX() {
		if(AudioBattle.baudio.galina_at3) {
			AudioController.current.audioPSW(AudioBattle.baudio.galina_at3, true);
		}
	}
		
	public void at4SFX() {
		if(AudioBattle.baudio.galina_at4) {
			AudioController.current.audioPSW(AudioBattle.baudio.galina_at4, true);
		}
	}
		
	public void concON_SFX() {
		if(AudioBattle.baudio.galina_conc)
		{
			AudioController.current.audioPSW(AudioBattle.baudio.galina_conc, true);
		}
	}
	/// <summary>
	/// Fades the concentration sound over 0.75 seconds, and only while it is playing.
	/// </summary>
	public void concOFF_SFX() {
		if(AudioBattle.baudio.galina_conc && AudioBattle.baudio.galina_conc.isPlaying)
		{
			StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.galina_conc, 0.75f));
		}
	}
	/// <summary>
	/// Taking damage stops all looping attack and concentration sounds.
	/// </summary>
	public void recieveDamageSFX() {
		StopLoopsSFX();
	}
}
