/*
 * Runs one player character on the battle board. Each frame, Update checks whether the battle is
 * still running, processes death and hold effects, and then hands control to playerHandle, which
 * reads InputController's playerInput, or to aiHandle, which scores skill areas and chooses to
 * escape, cast, move or attack. Both paths start actions only by setting animator parameters such
 * as "Skill", "Token", "Attack" and "Guard". The class never calls its public effect methods
 * itself (ExecuteBasicAttack, ExecuteSkill, CheckChargedJump, ExecuteUltimateEffect, the SFX
 * methods), so they run only when called from outside. These methods damage tiles through the
 * board and pass skill effects to the BeraniSkills instance built in Start, and the counters below
 * carry state between calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Xml.Serialization;
using TMPro;

public class BeraniController : CharacterController
{	
	/// <summary>
	/// Built in Start from the board and this controller. It supplies skill costs, energy
	/// consumption, unlock checks, effect squares and aura changes to both control paths.
	/// </summary>
	public BeraniSkills skillSet;
	/// <summary>
	/// Toggled by the three basic action buttons. Pressing the button of the aura already active
	/// sets it back to None, and every change is passed on to skillSet.ChangeAura.
	/// </summary>
	public BeraniSkills.BeraniAura currentAura;
	/// <summary>
	/// Set in playerHandle when skill A is pressed again, with its energy paid, while the alluvion
	/// loop animation plays. ExecuteSkill reads it at counts 3, 5 and 7 to decide whether the chain
	/// goes on, and clears it afterwards.
	/// </summary>
	protected bool retrySkill;
	/// <summary>
	/// Counts Peon skill A executions in ExecuteSkill. At 3, 5 and 7 the chain continues only if
	/// retrySkill is set, and above 7 it always ends and resets to 0.
	/// </summary>
	public int alluvionCounter;
	/// <summary>
	/// Alternates between 0 and 1 across Alfil skill A executions. The value held before each
	/// toggle becomes the skill modifier, so the first hit gets 0 and the second gets 1.
	/// </summary>
	protected int doubleStingCounter;
	protected int explosiveFallCounter;
	public Color offensiveAuraColor;
	public Color defensiveAuraColor;
	public Color balancedAuraColor;
	/// <summary>
	/// Counted down each frame in Update. The aura buttons change the aura only while it is at or
	/// below zero.
	/// </summary>
	protected float changeAuraCD;

	/// <summary>
	/// Pool of sources whose clips AlluvionSFX takes turns playing through alluvionSource.
	/// </summary>
	public AudioSource[] randomClips;
	public AudioSource alluvionSource;
	/// <summary>
	/// numClip is the clip index chosen this call, and lastClip keeps the previous one so the same
	/// clip is not picked twice in a row.
	/// </summary>
	private int numClip;
	private int lastClip;

	public GameObject beraniBattleMessagePrefab;

	protected void Start()
	{
		// The base initialisation runs before skillVFX and skillSet are set up. The skill objects
		// are built last because they take board and this.
		initCharacter();
		initUI();
		skillVFX = GetComponent<BeraniSkillsVFX>();

		// StartCombat is called once here. OnDestroy calls ResetCombat as its counterpart.
		skillSet = new BeraniSkills(board, this);
		skillSet.StartCombat();
		// Energy is set after StartCombat, so the battle begins with zero energy whatever that
		// call left. The combo count also starts at zero.
		stats.energy = 0;
		currentCombo = 0;

		// Instanciación del Peón en la mano
		GameObject weapon = stats.GetWeaponModel();
		if(weapon != null)
		{
			// The clone is parented to the spawn point and given zero local position and identity
			// rotation, so it sits exactly at the spawn point and follows it.
			GameObject instance = Object.Instantiate(weapon);
			instance.transform.SetParent(weaponSpawnPoint.transform);
			instance.transform.localPosition = Vector3.zero;
			instance.transform.localRotation = Quaternion.identity;
		}

		controlledByAI = false;
		currentAura = BeraniSkills.BeraniAura.None;
		generalVars = ArtisticVariablesController.current.GetComponent<BattleSyncVariables>();
	}
	
	// Update is called once per frame
	protected virtual void Update()
	{
		// The aura cooldown keeps ticking even after the battle has ended.
		if(changeAuraCD > 0)
			changeAuraCD -= Time.deltaTime;

		// The battle counts as running while enemies remain, or while a machine is instantiated
		// whose puzzle is not complete. Otherwise the else branch below only handles the victory
		// pose.
		if(board.numEnemy > 0 || (board.instantiateMachine && !board.machineInstance.GetComponent<BattleMirrorMasterController>().puzzleCompleted))
		{
			// Clamps hp so the death check and any display never see a negative value.
			if(stats.hp < 0)
				stats.hp = 0;

			// Nothing below runs until the board's combat start countdown reaches zero.
			if(board.startCombatCDT <= 0)
			{
				// The moving.death flag makes this block run once per death. Guard is dropped
				// first so the guard animation and shield do not carry over.
				if(stats.hp <= 0 && !moving.death)
				{
					if(moving.covering)
					{
						moving.covering = false;
						animador.SetBool("Guard", false);
					}

					// In tutorial mode the character never dies. hp is restored to full and a
					// dialogue is shown instead.
					if(board != null && board.tutorialMode)
					{
						stats.hp = stats.hpMax;
						
						board.ShowDialogue("PJ_BER", "TUT_BER_00", true);
					}
					else
					{
						Death();

						// Releases an active hold by finding its effect object under this
						// transform by clone name. Quivaluin is checked first, so if both flags
						// are set only that hold is released here.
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
					}
				}

				// All per-frame play logic is skipped while a Quivaluin expulsion is active or the
				// board is in any sync mode other than Off.
				if(!quivaluinExpulsionActive && board.boardMode == BoardController.syncMode.Off)
				{
					// isPerformingAction is false only when the animator has settled in IdleState
					// with no transition and no movement, or when the character is not
					// controllable. Both handlers check this flag before starting a new action.
					if((animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState") && !animador.IsInTransition(0) && !moving.isMoving) || !moving.controllableCharacter)
						moving.isPerformingAction = false;
					else
						moving.isPerformingAction = true;
					
					// Counts down the Ardalia effect. When it expires, the pacified flag is
					// cleared and CancelArdaliaSeduction ends the seduction.
					if(pacifiedByArdalia || seducedByArdalia)
					{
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

					// Trigger del escudo hexagonal
					if(moving.covering && shieldInstance != null)
					{
						// The shield shows only while the GuardState animation is actually
						// playing, not during the transition into it.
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

					// Play logic runs only during an unpaused battle while neither fanfare track
					// is playing.
					if(board.GCP.gameBattle && !board.GCP.gamePaused && !AudioController.current.musicAudio[(int)AudioController.battleMusics.fanfare].isPlaying && !AudioController.current.musicAudio[(int)AudioController.battleMusics.fanfareBOX].isPlaying)
					{
						UseMachineMode();

						// While dead, the tile content, object reference and content type are
						// copied each frame into the neighbouring tile in attackDirection, but
						// only if that tile is free. For example, at (3,2) with attackDirection
						// Right and tile (4,2) free, tile (4,2) receives the data of (3,2).
						if(moving.death)
						{
							if(!holdByIvanquil)
							{
								if(resUIInstance != null)
									Object.Destroy(resUIInstance);

								// Hace el movimiento lateral del personaje al morir
								if(attackDirection == InputController.InputDirection.Right)
								{
									if(board.freeTile(moving.posX+1,moving.posY))
									{
										board.tiles[moving.posX+1,moving.posY].content = board.tiles[moving.posX,moving.posY].content;
										board.tiles[moving.posX+1,moving.posY].refGaOb = board.tiles[moving.posX,moving.posY].refGaOb;
										board.tiles[moving.posX+1,moving.posY].typeContent = board.tiles[moving.posX,moving.posY].typeContent;
									}
								}
								else if(attackDirection == InputController.InputDirection.Left)
								{
									if(board.freeTile(moving.posX-1,moving.posY))
									{
										board.tiles[moving.posX-1,moving.posY].content = board.tiles[moving.posX,moving.posY].content;
										board.tiles[moving.posX-1,moving.posY].refGaOb = board.tiles[moving.posX,moving.posY].refGaOb;
										board.tiles[moving.posX-1,moving.posY].typeContent = board.tiles[moving.posX,moving.posY].typeContent;
									}
								}
								else if(attackDirection == InputController.InputDirection.Up)
								{
									if(board.freeTile(moving.posX,moving.posY+1))
									{
										board.tiles[moving.posX,moving.posY+1].content = board.tiles[moving.posX,moving.posY].content;
										board.tiles[moving.posX,moving.posY+1].refGaOb = board.tiles[moving.posX,moving.posY].refGaOb;
										board.tiles[moving.posX,moving.posY+1].typeContent = board.tiles[moving.posX,moving.posY].typeContent;
									}
								}
								else if(attackDirection == InputController.InputDirection.Down)
								{
									if(board.freeTile(moving.posX,moving.posY-1))
									{
										board.tiles[moving.posX,moving.posY-1].content = board.tiles[moving.posX,moving.posY].content;
										board.tiles[moving.posX,moving.posY-1].refGaOb = board.tiles[moving.posX,moving.posY].refGaOb;
										board.tiles[moving.posX,moving.posY-1].typeContent = board.tiles[moving.posX,moving.posY].typeContent;
									}
								}
							}
						}
						else
						{
							// Keeps energy and hp inside their floor and ceiling before any action
							// reads them.
							if(stats.energy <= 0)
								stats.energy = 0;

							// Comprobación para no sobrepasar máximos
							if(stats.hp > stats.hpMax)
								stats.hp = stats.hpMax;

							// The resurrection prompt is created only for a player-controlled
							// character standing still. It is placed 3 units above the character
							// and parented to the board so it does not move with the character.
							if(FallenComradeNear() && resUIInstance == null && !controlledByAI && !moving.isMoving)
							{
								if(resUIInstance == null && resUIPrefab != null)
								{
									resUIInstance = Object.Instantiate(resUIPrefab, transform.localPosition, Quaternion.identity);

									resUIInstance.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 3, gameObject.transform.position.z);
									resUIInstance.transform.SetParent(board.transform);
								}
							}
							else if(!FallenComradeNear())
							{
								if(!FallenComradeNear() || controlledByAI)
									Object.Destroy(resUIInstance);
							}

							// No puede lanzar skills si está bajo ciertos estados alterados
							canUseSkills = !HasAlteredState(CharacterConds.enumsStatus.nullified) && !HasAlteredState(CharacterConds.enumsStatus.frozen);

							// Mira en dirección del ataque antes de hacerlo
							if(!moving.isPerformingAction)
							{
								// After a vertical attack, the pending flags are cleared and the
								// character is turned back to its horizontal facing.
								if(attackDown || attackUp)
								{
									attackDown = false;
									attackUp = false;

									if(moving.facingRight)
										FlipCharacter(InputController.InputDirection.Right);
									else
										FlipCharacter(InputController.InputDirection.Left);
								}
							}

							// Comportamiento del personaje según quien lo controle
							if(!board.testMode)
							{
								// This condition is true unless the tutorial is paused.
								if(board.tutorialMode && !board.tutorialPause || !board.tutorialMode)
								{
									// A seduced character is driven by aiHandle whether or not it
									// is active, throttled to once every 0.2 s by RoundCDT.
									if(seducedByArdalia)
									{
										if(cdts.RoundCDT <= 0)
										{
											aiHandle();
											cdts.RoundCDT = 0.2f;
										}
									}
									else	// Si no se ha cancelado el efecto de la seducción
									{
										if(holdByIvanquil || holdByQuivaluin)
										{
											// A held character gets no control. A Quivaluin hold
											// ends when the holder's target dies, and chains
											// health at zero ends whichever hold is active and
											// clears the frozen damage pose.
											if(holdByQuivaluin && moving.target.moving.death)
											{
												transform.Find("JaulaDelTiempoPS(Clone)").GetComponent<JaulaDelTiempo>().StopEffect();
												holdByQuivaluin = false;
											}

											if(ivanquilChainsHealth <= 0)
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
												animador.SetBool("FreezedDamage", false);
											}
										}
										else if(moving.active)
										{
											// The active character takes player input. Other
											// characters fall through to the AI branch.
											playerHandle();
										}
										else if(moving.target == null || (moving.target != null && moving.target.tag != "Lorunc") || (moving.target != null && moving.target.tag == "Lorunc" && !moving.target.GetComponent<LoruncController>().inShadowMode))
										{
											if(cdts.RoundCDT <= 0 && !board.tutorialMode)
											{
												aiHandle();
												cdts.RoundCDT = 0.2f;
											}
										}
									}
								}
							}
							
							// Ticks the character's cooldown timers on every play frame while
							// alive.
							cdts.cooldowns();
						}
					}
				}
			}
		}
		else
		{
			// After the battle ends, isPerformingAction is recomputed so the victory pose waits
			// until the character is idle.
			if(!animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState") || animador.IsInTransition(0) || moving.isMoving)
				moving.isPerformingAction = true;
			else
				moving.isPerformingAction = false;

			if(!moving.isPerformingAction)
			{
				// The victoryPose flag makes this fire once. The Victory trigger is skipped when
				// the first enemy slot is tagged Ardalia, but the shield is still hidden.
				if(board.GCP.victoryMode && !moving.death && !victoryPose)
				{
					victoryPose = true;

					// Si el último enemigo es Ardalia, dejar que la animación de ardalia realice su victoria
					if(board != null && board.enemyCharacters[0] != null && board.enemyCharacters[0].gameObject.tag == "Ardalia")
					{	}
					else
						animador.SetTrigger("Victory");

					shieldInstance.GetComponent<HexagonShield>().DisappearShield();
				}
			}
		}
	}

	public void aiHandle()
	{
		// On the first AI tick after player control, a pending attack, skill and guard are cleared
		// so the AI does not inherit them.
		if(!controlledByAI)
		{
			animador.ResetTrigger("Attack");
			animador.SetInteger("Skill", -1);

			if(moving.covering)
			{
				moving.covering = false;
				animador.SetBool("Guard", false);
			}

			controlledByAI = true;
		}

		// Si no está seducido por Ardalia, actualizar objetivo cuando no tiene o el actual está muerto
		if(!seducedByArdalia && (moving.target == null || (moving.target != null && (moving.target.moving.death || moving.target.tornadoFlyActive)) || (moving.target.tag == "Odritum" && moving.target.GetComponent<OdritumController>().bulwarkActive)))
		{
			// A new target is picked when there is none, or when the current one is dead, flying
			// in a tornado or behind an active Odritum bulwark. The tick then ends without acting.
			GetAggroTarget(); // Busca un nuevo objetivo, con tal de preferencias
			return;
		}
		else if(moving.target != null && moving.target.tag == "Proguros" && moving.target.GetComponent<ProgurosController>().EruptionMode) // Comportamiento especial. Detecta si está en cono de erupción de Proguros y se mueve a un punto fijo
		{
			// During a Proguros eruption the character moves to row 5 at the board edge opposite
			// the target's half. With tilesX 10 and the target at column 7, it moves to (0,5).
			if(moving.target.moving.posX > board.tilesX/2)
			{
				moving.AICharacterMoveToPosition(new Vector2(0,5));
			}
			else
			{
				moving.AICharacterMoveToPosition(new Vector2(board.tilesX-1,5));
			}
			return;
		}
		else			// Si no está seducido, puede buscar a un personaje aleatorio
			searchTarget();
		
		// Rankings de personajes de cada área, dependiendo de cuál tenga más aliados dentro de los skills
		List<CharacterController> aRankings = new List<CharacterController>();
		// Each list collects the characters standing in the tiles the equipped token's skill would
		// cover. GetCharacterInTile decides what counts, and no side check is made here.
		List<CharacterController> bRankings = new List<CharacterController>();
		List<CharacterController> cRankings = new List<CharacterController>();

		// Cajas Galinas
		GetNearestGalinaTrap();

		// Comprobación de ranking para Skill A
		if(skillSet.UnlockedSkill(0))
		{	
			// Skill A area depends on facing. Peon covers the 1 and 2 tiles ahead, Alfil covers a
			// diagonal fan, Torre covers 5 tiles in a row, and Caballo covers tiles 2 to 4 ahead,
			// but only when the target stands directly in front.
			GameObject detectedCharacter = null;

			switch(stats.equipedTokens[0])
			{
				case Skill.SkillToken.Peon:
					for(int i = 0; i < 2; i++)
					{
						if(moving.facingRight)
						{
							detectedCharacter = board.GetCharacterInTile(moving.posX + (1+i), moving.posY);
						}
						else
						{
							detectedCharacter = board.GetCharacterInTile(moving.posX - (1+i), moving.posY);
						}

						if(detectedCharacter != null)
						{
							aRankings.Add(detectedCharacter.GetComponent<CharacterController>());
							detectedCharacter = null;
						}
					}
				break;
				case Skill.SkillToken.Alfil:

					if(moving.facingRight)
					{
						// The fan covers column +1 at rows -1 to +1, column +2 at rows ±1 and ±2,
						// and column +3 at rows ±2. The left-facing list mirrors the columns.
						List<Pair<int, int>> alfilSkilledTiles = new List<Pair<int, int>>();
						alfilSkilledTiles.Add(new Pair<int, int>(1, 0));
						alfilSkilledTiles.Add(new Pair<int, int>(1, 1));
						alfilSkilledTiles.Add(new Pair<int, int>(1, -1));
						alfilSkilledTiles.Add(new Pair<int, int>(2, 1));
						alfilSkilledTiles.Add(new Pair<int, int>(2, -1));
						alfilSkilledTiles.Add(new Pair<int, int>(2, 2));
						alfilSkilledTiles.Add(new Pair<int, int>(2, -2));
						alfilSkilledTiles.Add(new Pair<int, int>(3, 2));
						alfilSkilledTiles.Add(new Pair<int, int>(3, -2));
						
						for(int i = 0; i < alfilSkilledTiles.Count; i++)
						{
							detectedCharacter = board.GetCharacterInTile(moving.posX + alfilSkilledTiles[i].First, moving.posY + alfilSkilledTiles[i].Second);
							if(detectedCharacter != null)
							{
								aRankings.Add(detectedCharacter.GetComponent<CharacterController>());
								detectedCharacter = null;
							}
						}
					}
					else
					{
						List<Pair<int, int>> alfilSkilledTiles = new List<Pair<int, int>>();
						alfilSkilledTiles.Add(new Pair<int, int>(-1, 0));
						alfilSkilledTiles.Add(new Pair<int, int>(-1, 1));
						alfilSkilledTiles.Add(new Pair<int, int>(-1, -1));
						alfilSkilledTiles.Add(new Pair<int, int>(-2, 1));
						alfilSkilledTiles.Add(new Pair<int, int>(-2, -1));
						alfilSkilledTiles.Add(new Pair<int, int>(-2, 2));
						alfilSkilledTiles.Add(new Pair<int, int>(-2, -2));
						alfilSkilledTiles.Add(new Pair<int, int>(-3, 2));
						alfilSkilledTiles.Add(new Pair<int, int>(-3, -2));
						
						for(int i = 0; i < alfilSkilledTiles.Count; i++)
						{
							detectedCharacter = board.GetCharacterInTile(moving.posX + alfilSkilledTiles[i].First, moving.posY + alfilSkilledTiles[i].Second);
							if(detectedCharacter != null)
							{
								aRankings.Add(detectedCharacter.GetComponent<CharacterController>());
								detectedCharacter = null;
							}
						}
					}
					
				break;
				
				case Skill.SkillToken.Torre:
				
					if(moving.facingRight)
					{
						for(int i = 0; i < 5; i++)
						{
							detectedCharacter = board.GetCharacterInTile(moving.posX + (i+1), moving.posY);
							if(detectedCharacter != null)
							{
								aRankings.Add(detectedCharacter.GetComponent<CharacterController>());
								detectedCharacter = null;
							}
						}
					}
					else
					{
						for(int i = 0; i < 5; i++)
						{
							detectedCharacter = board.GetCharacterInTile(moving.posX - (i+1), moving.posY);
							if(detectedCharacter != null)
							{
								aRankings.Add(detectedCharacter.GetComponent<CharacterController>());
								detectedCharacter = null;
							}
						}
					}
					
				break;
				
				case Skill.SkillToken.Caballo:

					if(moving.facingRight)
					{
						if(moving.target != null && moving.target.moving != null && moving.target.moving.posY == moving.posY && moving.target.moving.posX == moving.posX + 1)
						{
							for(int i = 0; i < 3; i++)
							{
								detectedCharacter = board.GetCharacterInTile(moving.posX + (i+2), moving.posY);
								if(detectedCharacter != null)
								{
									aRankings.Add(detectedCharacter.GetComponent<CharacterController>());
									detectedCharacter = null;
								}
							}
						}
					}
					else
					{
						if(moving.target != null && moving.target.moving != null && moving.target.moving.posY == moving.posY && moving.target.moving.posX == moving.posX - 1)
						{
							for(int i = 0; i < 3; i++)
							{
								detectedCharacter = board.GetCharacterInTile(moving.posX - (i+2), moving.posY);
								if(detectedCharacter != null)
								{
									aRankings.Add(detectedCharacter.GetComponent<CharacterController>());
									detectedCharacter = null;
								}
							}
						}
					}
					
				break;
			}
		}

		// Comprobación de ranking para Skill B
		if(skillSet.UnlockedSkill(1))
		{
			GameObject detectedCharacter = null;
			List<Pair<int, int>> skilledTiles = null;

			switch(stats.equipedTokens[1])
			{
				case Skill.SkillToken.Peon:
					if(moving.target != null && moving.target.moving != null)
					{
						skilledTiles = new List<Pair<int, int>>();
						skilledTiles.Add(new Pair<int, int>(-1, 0));
						skilledTiles.Add(new Pair<int, int>(0, 1));
						skilledTiles.Add(new Pair<int, int>(0, -1));
						skilledTiles.Add(new Pair<int, int>(1, 0));
						
						for(int i = 0; i < 4; i++)
						{
							detectedCharacter = board.GetCharacterInTile(moving.target.moving.posX + skilledTiles[i].First, moving.target.moving.posY + skilledTiles[i].Second);
							if(detectedCharacter != null)
							{
								bRankings.Add(detectedCharacter.GetComponent<CharacterController>());
								detectedCharacter = null;
							}
						}
					}
				break;
				
				case Skill.SkillToken.Caballo:
				case Skill.SkillToken.Reina:
				
					skilledTiles = skillSet.EffectSquare(1);
					for(int i = 0; i < skilledTiles.Count; i++)
					{
						detectedCharacter = board.GetCharacterInTile(skilledTiles[i].First, skilledTiles[i].Second);
						if(detectedCharacter != null)
						{
							bRankings.Add(detectedCharacter.GetComponent<CharacterController>());
							detectedCharacter = null;
						}
					}
					
				break;
				
				case Skill.SkillToken.Torre:
				
					if(moving.facingRight)
					{
						detectedCharacter = board.GetCharacterInTile(moving.posX + 1, moving.posY);
						if(detectedCharacter != null)
						{
							bRankings.Add(detectedCharacter.GetComponent<CharacterController>());
							detectedCharacter = null;
						}
					}
					else
					{
						detectedCharacter = board.GetCharacterInTile(moving.posX - 1, moving.posY);
						if(detectedCharacter != null)
						{
							bRankings.Add(detectedCharacter.GetComponent<CharacterController>());
							detectedCharacter = null;
						}
					}
					
				break;
			}
		}

		// Comprobación de ranking para Skill C
		if(skillSet.UnlockedSkill(2))
		{
			GameObject detectedCharacter = null;
			List<Pair<int, int>> skilledTiles = null;

			switch(stats.equipedTokens[2])
			{
				case Skill.SkillToken.Peon:
					// Peon and Reina always count this character, so skill C is always a
					// candidate. Alfil counts it only below 80% hp; with hpMax 200 that means hp
					// under 160.
					cRankings.Add(this);
				break;
				case Skill.SkillToken.Alfil:
					if(stats.hp < stats.hpMax*0.8f)
						cRankings.Add(this);
				break;
				case Skill.SkillToken.Torre:
					// EffectSquare returns board coordinates, not offsets, so they are passed
					// straight to GetCharacterInTile.
					skilledTiles = skillSet.EffectSquare(1);
					for(int i = 0; i < skilledTiles.Count; i++)
					{
						detectedCharacter = board.GetCharacterInTile(skilledTiles[i].First, skilledTiles[i].Second);
						if(detectedCharacter != null)
						{
							cRankings.Add(detectedCharacter.GetComponent<CharacterController>());
							detectedCharacter = null;
						}
					}
				break;
				case Skill.SkillToken.Reina:
					cRankings.Add(this); // Se centra sobre ella misma
				break;
			}
		}

		// Detectar posible escape
		List<CharacterController> nearEnemies = new List<CharacterController>();
		// Only enemies on a diagonal neighbour tile are counted: distance 1 with both x and y
		// differing by one. Straight neighbours are ignored.
		for(int i = 0; i < board.activeEnemies.Count; i++)
		{
			if(board.activeEnemies[i].typeCharacter != typeCharacter)
			{
				int distance = CalculateDistance(board.activeEnemies[i]);

				if(distance <= 1)
				{
					// Equis
					if(distance == 1 && (board.activeEnemies[i].moving.posX == moving.posX-1 || board.activeEnemies[i].moving.posX == moving.posX+1) && (board.activeEnemies[i].moving.posY == moving.posY-1 || board.activeEnemies[i].moving.posY == moving.posY+1))
						nearEnemies.Add(board.activeEnemies[i]);
				}
			}
		}

		// Counts how many of those diagonal enemies are targeting this character.
		int comboCounter = 0;

		for(int i = 0; i < nearEnemies.Count; i++)
		{
			if(nearEnemies[i].moving.target == this)
				comboCounter++;
		}

		// Running away has hysteresis. Once set, it clears only when at most one diagonal enemy
		// remains and either hp is back to at least 25% or no Galina trap is available.
		if(moving.aiNeedToRunAway)
		{
			if(nearEnemies.Count <= 1 && (stats.hp >= stats.hpMax * 0.25f || !galinaTrapAvailable))
			{
				moving.aiNeedToRunAway = false;
				moving.foundWay = false;
				GetAggroTarget();
			}
		}
		else
		{
			// Set when escape is possible and one of these holds: two or more diagonal enemies
			// target this character, hp is under 25% with an enemy near, or hp is under 25% with a
			// trap available. With hpMax 400, hp 90 and a trap available, it is set.
			moving.aiNeedToRunAway = CanRunAway() && ((comboCounter > 1) || (nearEnemies.Count >= 1 && stats.hp < stats.hpMax * 0.25f) || (stats.hp < stats.hpMax * 0.25f && galinaTrapAvailable));
		}
		if(moving.aiEscaping)
		{
			// While escaping, one escape step is taken each time RoundCDT expires, and the timer
			// is reset to the time needed to reach the move target.
			if(cdts.RoundCDT <= 0)
			{
				moving.AICharacterEscape();
				cdts.RoundCDT = moving.timeToReachTarget;
			}
		}
		else if(canUseSkills && !moving.isPerformingAction && cdts.ThinkCDT <= 0 && cRankings.Count > (stats.equipedTokens[2] == Skill.SkillToken.Torre ? 1 : 0) && skillSet.skillCosts[2] <= stats.energy && !moving.aiNeedToRunAway) // C
		{
			// Only skill C and then skill A are chosen here. Each needs skills enabled, no action
			// playing, ThinkCDT expired, cost within energy and no running away. Torre skill C
			// needs more than one character in its area. A successful ConsumeEnergy blocks skill
			// choice for 5 s.
			if(skillSet.ConsumeEnergy(2))
			{
				cdts.ThinkCDT = 5;
				animador.SetInteger("Token",(int)stats.equipedTokens[2]);
				animador.SetInteger("Skill",2);
			}
		}
		else if(canUseSkills && !moving.isPerformingAction && cdts.ThinkCDT <= 0 && aRankings.Count > 0 && skillSet.skillCosts[0] <= stats.energy && !moving.aiNeedToRunAway) // A
		{
			// Skill A is considered only if skill C was not, and needs at least one character in
			// its area.
			if(skillSet.ConsumeEnergy(0))
			{
				cdts.ThinkCDT = 5;
				animador.SetInteger("Token",(int)stats.equipedTokens[0]);
				animador.SetInteger("Skill",0);
			}
		}
		else if(!moving.isPerformingAction && cdts.RoundCDT <= 0)
		{
			// The movement branch first turns to face the target. That alone uses up the turn,
			// because RoundCDT is reset at the end.
			if((moving.target.moving.posX > moving.posX && !moving.facingRight) || (moving.target.moving.posX < moving.posX && moving.facingRight))
			{
				flipCharacter();
			}
			else if(moving.aiNeedToRunAway)
			{
				// When running away, the character heads for the nearest Galina trap found by
				// GetNearestGalinaTrap, or escapes in general if none is available.
				if(galinaTrapAvailable)
				{
					moving.AICharacterMoveToPosition(new Vector2(nearGalinaTrapX,nearGalinaTrapY));
				}
				else
				{
					moving.AICharacterEscape();
				}
			}
			else if(new Vector2(moving.posX, moving.posY) != moving.targetLocation || !moving.foundWay)
			{
				// The character keeps walking until it stands on targetLocation with a path found.
				// The listed bosses use dedicated boss positions.
				if(moving.target.boss && (moving.target.tag == "Germaspora" || moving.target.tag == "Odritum" || moving.target.tag == "Sphrinx" || moving.target.tag == "Obbemex"))
				{
					moving.AICharacterMoveToBossPosition(false);
				}
	      		else if(moving.target.boss && moving.target.tag == "Ivanquil")
        		{
          			// A portal index above -1 means a portal position is available. The character
          			// moves there only if that tile is free, otherwise it makes a default move.
          			int portalPosition = moving.GetIvanquilPortalPosition();
          			Vector2 ivanquilPortalPositionTemp = new Vector2();
          			if(portalPosition > -1)
            			ivanquilPortalPositionTemp = ((IvanquilController)moving.target).portalsCurrentPosition[portalPosition];
          			if(portalPosition > -1 && board.freeTile((int)ivanquilPortalPositionTemp.x,(int)ivanquilPortalPositionTemp.y))
            			moving.AICharacterMoveToPosition(ivanquilPortalPositionTemp);
          			else
            			moving.AICharacterMove(false, true);
        		}
        		else
        		{
					moving.AICharacterMove(false, true);
        		}
			}
			else if(!pacifiedByArdalia && cdts.AttackCDT <= 0) // Especial Ardalia en "Cuento Perdido"
			{
				// A basic attack needs no pacification and AttackCDT expired, and happens only at
				// distance 0 or 1. When the target is in the same column, the attack goes up or
				// down; otherwise it goes left or right.
				if((moving.target.moving.posX > moving.posX && !moving.facingRight) || (moving.target.moving.posX < moving.posX && moving.facingRight))
				{
					flipCharacter();
				}
			
				if(CalculateDistance(moving.target) == 1 || CalculateDistance(moving.target) == 0)
				{
					Vector2 targetPos = new Vector2(moving.target.moving.posX,moving.target.moving.posY);
					
					if(targetPos.x == moving.posX)
					{
						if(targetPos.y > moving.posY)
							attackDirection = InputController.InputDirection.Up;
						else
							attackDirection = InputController.InputDirection.Down;
					}
					else if (targetPos.x > moving.posX)
					{
						attackDirection = InputController.InputDirection.Right;
					}
					else if (targetPos.x < moving.posX)
					{
						attackDirection = InputController.InputDirection.Left;
					}
					
					FlipCharacter(attackDirection);
					
					animador.SetTrigger("Attack");
					
					// Spaces AI basic attacks at least 1.5 s apart.
					cdts.AttackCDT = 1.5f;
				}
			}
			
			// After any movement-branch decision, the next one waits for the time needed to reach
			// the current move target.
			cdts.RoundCDT = moving.timeToReachTarget;
		}
	}
	
	protected void playerHandle()
	{
		myInput = InputController.current.playerInput;
		
		// On the first player tick after AI control, the AI's pending attack, skill and guard are
		// cleared.
		if(controlledByAI) {
            animador.ResetTrigger("Attack");
            animador.SetInteger("Skill", -1);

            if(moving.covering) {
                moving.covering = false;
                animador.SetBool("Guard", false);
            }

            controlledByAI = false;
        }
		
		// Input is ignored while uncontrollableCharacter reports true. Releasing guard is handled
		// only in the final else.
		if(moving.active && !moving.uncontrollableCharacter()) {
            if(!moving.covering) {
				// Autocompletado de barra de compañero máquina
				if(currentFill > 0 && partnerFillCD <= 0)
				{
					// Revive progress decays by 1 every 0.3 s, so a fill of 30 empties in 9 s if B
					// is not pressed.
					currentFill = Mathf.Max(0, currentFill-1);
					partnerFillCD = 0.3f;
				}
				else if(partnerFillCD > 0)
				{
					partnerFillCD -= Time.deltaTime;
				}

				// The prompt's button image shows progress as a fraction, so a fill of 45 displays
				// as 0.45.
				if(resUIInstance != null)
					resUIInstance.transform.Find("AButton").gameObject.GetComponent<Image>().fillAmount = currentFill/100f;

                if(machineUIInstance != null)
                    machineUIInstance.transform.Find("AButton").gameObject.GetComponent<Image>().fillAmount = 0;

                // The skills panel is visible only while the skill mode button is held.
                if(myInput.skillMode.buttonPressed) {
					board.showSkillsUI = true;
				}
				else {
					board.showSkillsUI = false;
				}

                // Only the first matching button acts each frame, in this order. The skill_B
                // button casts skill index 2, skill_C casts index 1 and skill_A casts index 0.
                // Each cast needs the skill unlocked and its energy successfully consumed.
                if(!moving.isPerformingAction) {
                    if(myInput.skill_B.buttonDown) {
						if(canUseSkills && skillSet.UnlockedSkill(2) && skillSet.ConsumeEnergy(2)) {
							animador.SetInteger("Token", (int)stats.equipedTokens[2]);
							animador.SetInteger("Skill", 2);
						}
					}
                    else if(myInput.skill_C.buttonDown) {
						if(canUseSkills && skillSet.UnlockedSkill(1) && skillSet.ConsumeEnergy(1)) {
	    					animador.SetInteger("Token", (int)stats.equipedTokens[1]);
	    					animador.SetInteger("Skill", 1);
						}
					}
                    else if(myInput.skill_A.buttonDown) {
						if(canUseSkills && skillSet.UnlockedSkill(0) && skillSet.ConsumeEnergy(0)) {
	    					animador.SetInteger("Token", (int)stats.equipedTokens[0]);
	    					animador.SetInteger("Skill", 0);
						}
					}
                    else if(myInput.ultimate.buttonDown) {
                        // The ultimate needs a full bar of at least 100 and an active enemy. The
                        // character becomes immune and the game pauses while the ultimate prefab
                        // runs under the battle interface. ExecuteUltimateEffect clears the
                        // immunity.
                        if(canUseSkills && board.canUseUltimate && ArtisticVariablesController.current.GetComponent<Ultimates_Variables>().UltimateBarFillAmmount >= 100f && board.activeEnemies.Count > 0) {
                            inmune = true;
                            board.GCP.gamePaused = true;
                            GameObject instance = Instantiate(ultimatePrefab, board.transform.parent.Find("NewBattleInterface(Clone)"));
                            instance.GetComponent<JaqueMateBerani>().board = board;
                            instance.GetComponent<JaqueMateBerani>().berani = this;
					    }
                    }
                    else if(!pacifiedByArdalia && myInput.characterAttack != InputController.InputDirection.None && !moving.isPerformingAction) {
                        // The stored direction is what CheckCombo and ExecuteBasicAttack read
                        // later.
                        attackDirection = myInput.characterAttack;
					    FlipCharacter(attackDirection);
					    animador.SetTrigger("Attack");
                    }
                    else if(myInput.basicAction_A.buttonDown) {
						// Toggles the Offensive aura. The tutorial is told the basic action was
						// used only when the aura actually changed.
						if(changeAuraCD <= 0) { 
							Aura1SFX();
							if(currentAura == BeraniSkills.BeraniAura.Offensive) {
								currentAura = BeraniSkills.BeraniAura.None;	
							}
							else {
								currentAura = BeraniSkills.BeraniAura.Offensive;
							}
							skillSet.ChangeAura(currentAura);
							if(board.tutorialMode)
								board.BasicActionPressed(this, BoardController.TutorialObjective.basicAction_A);
						}
					}
                    else if(myInput.basicAction_B.buttonDown) {
                        // Each B press adds 6, so without decay the 17th press reaches 102 and
                        // revives the comrade in the facing tile with 50. The fill is then reset.
                        if(FallenComradeNear()) {
                            helpingComrade = true;
                            currentFill += 6;
                            if(currentFill >= 100) {
                                if(moving.facingRight)
			                        board.tiles[moving.posX+1,moving.posY].refGaOb.GetComponent<CharacterController>().Resurrect(50f);
                                else
			                        board.tiles[moving.posX-1,moving.posY].refGaOb.GetComponent<CharacterController>().Resurrect(50f);

                                currentFill = 0;
                            }
                        }
                        else if(UsableMachineNear()) {
                            if(moving.facingRight)
			                    board.tiles[moving.posX+1,moving.posY].refGaOb.GetComponent<ProgurosMachineController>().UseMachine();
                            else
			                    board.tiles[moving.posX-1,moving.posY].refGaOb.GetComponent<ProgurosMachineController>().UseMachine();
                        }
                        else {
                            // Otherwise B toggles the Defensive aura and drops any revive
                            // progress.
                            helpingComrade = false;
                            currentFill = 0;
						    if(changeAuraCD <= 0) {
							    Aura2SFX();
							    if(currentAura == BeraniSkills.BeraniAura.Defensive) {
								    currentAura = BeraniSkills.BeraniAura.None;	
							    }
							    else {
								    currentAura = BeraniSkills.BeraniAura.Defensive;
							    }
							    skillSet.ChangeAura(currentAura);
							    if(board.tutorialMode)
								    board.BasicActionPressed(this, BoardController.TutorialObjective.basicAction_B);
						    }
                        }
					}
                    else if(myInput.basicAction_C.buttonDown) {
						Aura3SFX();
                        if(changeAuraCD <= 0) {
							if(currentAura == BeraniSkills.BeraniAura.Balanced) {
								currentAura = BeraniSkills.BeraniAura.None;	
							}
							else {
								currentAura = BeraniSkills.BeraniAura.Balanced;
							}
							skillSet.ChangeAura(currentAura);
							if(board.tutorialMode)
								board.BasicActionPressed(this, BoardController.TutorialObjective.basicAction_C);
						}
					}
                    else if(myInput.guard.buttonDown) {
						// Guard starts only outside an action. It stays on until the guard button
						// is released, which the last else handles.
						if(!moving.isPerformingAction) { 
						    moving.covering = true;
						    animador.SetBool("Guard", true);
						}
					}
                    else if(myInput.flipCharacter.buttonDown) {
                        if(!moving.isPerformingAction) {
                            flipCharacter();
                        }
                    }
                    else {
						// Movement is read only when no action button was pressed this frame.
						moving.playerMove();
					}
                }
                else {
					// During an action, skill A pressed in the alluvion loop with energy paid
					// queues one more chain step. It cannot queue again until ExecuteSkill uses
					// the flag.
					if(!animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState") && !moving.isMoving) {
						if(animador.GetCurrentAnimatorStateInfo(0).IsName("BeraniBattle_NewAlluvion_Loop") && !retrySkill)
							if(myInput.skill_A.buttonDown && skillSet.UnlockedSkill(0) && skillSet.ConsumeEnergy(0))
								retrySkill = true;
					}
				}
            }
            else if(myInput.guard.buttonUp) {
			    // Releasing guard is the only input processed while covering.
			    animador.SetBool("Guard", false);
			    moving.covering = false;
            }
        }
	}
	
	public void CheckCombo()
	{	
		// The combo continues only while the player holds the same direction as the attack in
		// progress.
		if(InputController.current.playerInput.characterAttack != attackDirection)
			animador.SetBool("ContinueCombo", false);
		else
			animador.SetBool("ContinueCombo", true);
	}
	
	public void ExecuteBasicAttack()
	{
		// When passive 1 triggers, the wider area is damaged before the basic attack's two tiles.
		if(skillSet.PassiveTriggered(1))
			ConquestPassiveEffect();
		
		// A vertical attack is used only when the next tile stays on the board. Up at the top row
		// (posY equal to tilesY-1) falls through to the horizontal attack in the facing direction.
		if(attackDirection == InputController.InputDirection.Up && moving.posY < board.tilesY - 1)
		{
			board.tileDamage(moving.posX,moving.posY+1,this,false);
			board.tileDamage(moving.posX,moving.posY+2,this,false);

			// Each hit tile is marked for 1.2 s.
			board.signArea(moving.posX,moving.posY+1,1.2f,0);
			board.signArea(moving.posX,moving.posY+2,1.2f,0);
		}
		else if(attackDirection == InputController.InputDirection.Down && moving.posY > 0)
		{
			board.tileDamage(moving.posX,moving.posY-1,this,false);
			board.tileDamage(moving.posX,moving.posY-2,this,false);

			board.signArea(moving.posX,moving.posY-1,1.2f,0);
			board.signArea(moving.posX,moving.posY-2,1.2f,0);
		}
		else if(moving.facingRight)
		{
			board.tileDamage(moving.posX + 1,moving.posY,this,false);
			board.tileDamage(moving.posX + 2,moving.posY,this,false);
			
			board.signArea(moving.posX + 1,moving.posY,1.2f,0);
			board.signArea(moving.posX + 2,moving.posY,1.2f,0);
		}
		else
		{
			board.tileDamage(moving.posX - 1,moving.posY,this,false);
			board.tileDamage(moving.posX - 2,moving.posY,this,false);
			
			board.signArea(moving.posX - 1,moving.posY,1.2f,0);
			board.signArea(moving.posX - 2,moving.posY,1.2f,0);
		}
	}
	
	protected void ConquestPassiveEffect()
	{
		((BeraniSkillsVFX)skillVFX).HendiduraEffect();
		
		// Takes the square around the character and removes the first tile of the basic attack,
		// chosen by the same branch order as ExecuteBasicAttack, so that tile is not damaged
		// twice.
		List<Pair<int, int>> combatAreaTiles = skillSet.EffectSquare(1);

		// Borrar el tile que ya ha golpeado el ataque principal
		if(attackDirection == InputController.InputDirection.Up && moving.posY < board.tilesY - 1)
		{
			combatAreaTiles.Remove(new Pair<int, int>(moving.posX, moving.posY + 1));
		}
		else if(attackDirection == InputController.InputDirection.Down && moving.posY > 0)
		{
			combatAreaTiles.Remove(new Pair<int, int>(moving.posX, moving.posY - 1));
		}
		else if(moving.facingRight)
		{
			combatAreaTiles.Remove(new Pair<int, int>(moving.posX + 1, moving.posY));
		}
		else
		{
			combatAreaTiles.Remove(new Pair<int, int>(moving.posX - 1, moving.posY));
		}
		
		for(int i = 0; i < combatAreaTiles.Count; i++)
		{
			board.tileDamage(combatAreaTiles[i].First, combatAreaTiles[i].Second, this, false);

			board.signArea(combatAreaTiles[i].First, combatAreaTiles[i].Second, 1.2f, 0);
		}
	}

	public bool ProtectionPassiveEffect()
	{
		// Only reports whether passive 2 triggered; the caller applies the protection.
		return skillSet.PassiveTriggered(2);
	}
	
	public void ExecuteSkill(int skill)
	{
		int skillModifier = 0;

		if(skill == 0)
		{
			if(board.tutorialMode)
				board.SkillUsed(this, 0);

			if(stats.equipedTokens[0] == Skill.SkillToken.Peon)
			{
				// Peon chain trace: calls increase the count to 3. At 3 the chain goes on only
				// with retrySkill set (count 4); otherwise "Skill" is cleared and the count reset.
				// The same check applies at 5 and 7, and a count above 7 always ends the chain.
				if(alluvionCounter == 3 || alluvionCounter == 5 || alluvionCounter == 7)
				{
					if(retrySkill)
					{
						animador.SetInteger("Skill", 0);
						retrySkill = false;
						alluvionCounter++;
					}
					else
					{
						animador.SetInteger("Skill", -1);	
						alluvionCounter = 0;
						retrySkill = false;
					}
				}
				else if(alluvionCounter > 7)
				{
					animador.SetInteger("Skill", -1);
					alluvionCounter = 0;
					retrySkill = false;
				}
				else
					alluvionCounter++;
			}
			else if(stats.equipedTokens[0] == Skill.SkillToken.Alfil)
			{
				// Alfil gives modifier 0 on the first sting and 1 on the second. The second sting
				// also ends the skill and resets the other counters.
				skillModifier = doubleStingCounter;
				
				if(doubleStingCounter > 0)
				{
					doubleStingCounter = 0;
					animador.SetInteger("Skill", -1);
					alluvionCounter = 0;
					retrySkill = false;
				}
				else
				{
					doubleStingCounter = 1;
				}
				
				((BeraniSkillsVFX)skillVFX).DobleAguijon();
			}
			else if(stats.equipedTokens[0] == Skill.SkillToken.Torre)
			{
				// Torre, and any skill other than Peon or Alfil skill A, clears all chain state.
				// Only Torre leaves the animator "Skill" value set.
				doubleStingCounter = 0;
				alluvionCounter = 0;
				retrySkill = false;
			}
			else
			{
				// Al hacer un ataque básico, borrar el contador de aguijón
				animador.SetInteger("Skill", -1);
				doubleStingCounter = 0;
				alluvionCounter = 0;
				retrySkill = false;
			}
		}
		else if(skill == 1)
		{
			// Al hacer un ataque básico, borrar el contador de aguijón
			animador.SetInteger("Skill", -1);
			doubleStingCounter = 0;
			alluvionCounter = 0;
			retrySkill = false;
		}
		else if(skill == 2)
		{
			// Al hacer un ataque básico, borrar el contador de aguijón
			animador.SetInteger("Skill", -1);
			doubleStingCounter = 0;
			alluvionCounter = 0;
			retrySkill = false;
		}
		else
		{
			// Al hacer un ataque básico, borrar el contador de aguijón
			animador.SetInteger("Skill", -1);
			doubleStingCounter = 0;
			alluvionCounter = 0;
			retrySkill = false;
		}

		// The modifier is nonzero only for the second Alfil sting. The target comes from skillSet.
		skillSet.ExecuteSkill(skill, skillModifier, skillSet.skillTarget);
	}

	public void CheckChargedJump(int step)
	{
		// Runs only until ChargedJump is set. Each step costs 3 energy, and a step below 4
		// continues only while energy stays at 2 or more and the skill_C button is held. With
		// energy 8: step 1 leaves 5 and continues, step 2 leaves 2 and continues, step 3 leaves -1
		// and ends.
		if(!animador.GetBool("ChargedJump"))
		{
			stats.energy -= 3;
			
			if(step < 4)
			{
				skillSet.ChargedJumpStep = step;
				
				if(stats.energy >= 2)
				{
					if(!InputController.current.playerInput.skill_C.buttonPressed)
					{
						animador.SetBool("ChargedJump", true);
					}
				}
				else
					animador.SetBool("ChargedJump", true);			
			}
			else
			{
				// Any step of 4 or more is capped at 4 and ends the jump.
				skillSet.ChargedJumpStep = 4;
				animador.SetBool("ChargedJump", true);
			}
		}
	}
	
	public void ExecuteUltimateEffect()
	{
        // Cada golpe del ataque provocan un incremento leve al ataque del personaje
        int damageIncrease = stats.tempStats.attack*6;
        // Temporary attack becomes seven times its value for this one hit and is restored right
        // after. An attack of 10 hits as 70.
        stats.tempStats.attack += damageIncrease;

        if(moving.facingRight)
        {
            // Only the tile directly in the facing direction is damaged, and it is marked for 1.5
            // s.
            board.tileBeraniUltimateDamage(moving.posX + 1,moving.posY,stats,stats.attackType,true,true);
            board.signArea(moving.posX + 1,moving.posY,1.5f,0);
        }
        else
        {
            board.tileBeraniUltimateDamage(moving.posX - 1,moving.posY,stats,stats.attackType,true,true);
            board.signArea(moving.posX - 1,moving.posY,1.5f,0);
        }

        stats.tempStats.attack -= damageIncrease;

        inmune = false;
	}
	
	public void DoubleStingPosition(int skillModifier)
	{
		// Modifier 0 turns the body to 45 or 315 degrees and modifier 1 to 135 or 225, depending
		// on facing. Modifier 2 restores the normal facing through FlipCharacter.
		if(skillModifier == 0)
		{
			if(moving.facingRight)
			{
				Quaternion instanceRotation = Quaternion.Euler(new Vector3(0,45,0));
				
				transform.localRotation = instanceRotation;
			}
			else
			{
				Quaternion instanceRotation = Quaternion.Euler(new Vector3(0,315,0));
				
				transform.localRotation = instanceRotation;
			}
		}
		else if(skillModifier == 1)
		{
			if(moving.facingRight)
			{
				Quaternion instanceRotation = Quaternion.Euler(new Vector3(0,135,0));
				
				transform.localRotation = instanceRotation;
			}
			else
			{
				Quaternion instanceRotation = Quaternion.Euler(new Vector3(0,225,0));
				
				transform.localRotation = instanceRotation;
			}
		}
		else if(skillModifier == 2)
		{
			// Flips in real time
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

	public void ExecuteDoubleSting(int skillModifier)
	{
		// Applies skill A again with the given modifier, without touching the chain counters in
		// ExecuteSkill.
		skillSet.ExecuteSkill(0, skillModifier, skillSet.skillTarget);
	}

    public void ResetAnimatorSkill() {
        // Setting "Skill" to -1 clears any pending skill in the animator.
        animador.SetInteger("Skill", -1);
    }

	// Un mensaje flotante personalizado con el texto que ponga en el Animation Event personalizado de la animación
	public void ShowBattleMessage(string message)
	{
		if(beraniBattleMessagePrefab != null)
		{
			Vector3 position = transform.position;
			// The message appears at a random offset of -0.35 to 0.75 on x and 1 to 1.75 on y, one
			// unit toward the camera, and is destroyed after 3 s.
			GameObject messageInstance = Object.Instantiate(beraniBattleMessagePrefab, position + new Vector3(Random.Range(-0.35f, 0.75f), Random.Range(1f, 1.75f), -1), Quaternion.identity);

			if(messageInstance != null)
			{
				((TextMeshProUGUI)messageInstance.transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>()).text = message;
			
				Destroy (messageInstance, 3.0f);
			}
		}
	}

	protected void OnDestroy()
	{
		// Stops the alluvion loop so its sound does not outlive the character, then undoes
		// StartCombat.
		StopLoopsSFX();
		skillSet.ResetCombat();
	}

	public void StopLoopsSFX()
	{
		AlluvionLoopSFX_OFF();
	}

	public void recieveDamageSFX()
	{
		// Taking damage cuts the alluvion loop sound.
		StopLoopsSFX();
	}

	public void Combo1SFX()
	{
		// Each effect plays only if its source is assigned. The combo sounds use audioPSWV with
		// 0.5, the skill sounds audioPSW and the aura sounds audioPS.
		if(AudioBattle.baudio.berani_combo1)
		{	AudioController.current.audioPSWV(AudioBattle.baudio.berani_combo1,true,0.5f);	}
	}
	public void Combo2SFX()
	{
		if(AudioBattle.baudio.berani_combo2)
		{	AudioController.current.audioPSWV(AudioBattle.baudio.berani_combo2,true,0.5f);	}
	}
	public void Combo3SFX()
	{
		if(AudioBattle.baudio.berani_combo3)
		{	AudioController.current.audioPSWV(AudioBattle.baudio.berani_combo3,true,0.5f);	}
	}
	public void DobleAguijonSFX()
	{
		if(AudioBattle.baudio.berani_doble_aguijon)
		{	AudioController.current.audioPSW(AudioBattle.baudio.berani_doble_aguijon,true);	}
	}
	public void EmbestidaVelozSFX()
	{
		if(AudioBattle.baudio.embestida_veloz)
		{	AudioController.current.audioPSW(AudioBattle.baudio.embestida_veloz,true);	}
	}
	public void RechazoSFX()
	{
		if(AudioBattle.baudio.rechazo)
		{	AudioController.current.audioPSW(AudioBattle.baudio.rechazo,true);	}
	}
	public void SaltoEquilibrado()
	{
		if(AudioBattle.baudio.salto_equilibrado)
		{	AudioController.current.audioPSW(AudioBattle.baudio.salto_equilibrado,true);	}
	}
	public void CaidaExplosivaSFX()
	{
		if(AudioBattle.baudio.caida_explosiva)
		{	AudioController.current.audioPSW(AudioBattle.baudio.caida_explosiva,true);	}
	}
	public void FracturaSFX()
	{
		if(AudioBattle.baudio.berani_fractura)
		{	AudioController.current.audioPSW(AudioBattle.baudio.berani_fractura,true);	}
	}
	public void TronoBrillanteSFX()
	{
		if(AudioBattle.baudio.berani_trono_brillante)
		{	AudioController.current.audioPSW(AudioBattle.baudio.berani_trono_brillante,true);	}
	}
	public void OjoSimboloSFX()
	{
	}
	public void OjoPoseSFX()
	{
		if(AudioBattle.baudio.ojo_avizor_pose)
		{	AudioController.current.audioPSW(AudioBattle.baudio.ojo_avizor_pose,true);	}
	}
	public void SupervivenciaSFX()
	{
		if(AudioBattle.baudio.supervivencia)
		{	AudioController.current.audioPSW(AudioBattle.baudio.supervivencia,true);	}
	}
	public void EnroqueSFX()
	{
		if(AudioBattle.baudio.enroque)
		{	AudioController.current.audioPSW(AudioBattle.baudio.enroque,true);	}
	}
	public void PorUrionSFX()
	{
		if(AudioBattle.baudio.por_urion)
		{	AudioController.current.audioPSW(AudioBattle.baudio.por_urion,true);}
	}
	public void Aura1SFX()
	{
		if(AudioBattle.baudio.berani_aura1)
		{	AudioController.current.audioPS(AudioBattle.baudio.berani_aura1,true);	}
	}
	public void Aura2SFX()
	{
		if(AudioBattle.baudio.berani_aura2)
		{	AudioController.current.audioPS(AudioBattle.baudio.berani_aura2,true);}
	}
	public void Aura3SFX()
	{
		if(AudioBattle.baudio.berani_aura3)
		{	AudioController.current.audioPS(AudioBattle.baudio.berani_aura3,true);}
	}
	public void AlluvionLoopSFX_ON()
	{
		if(AudioBattle.baudio.berani_aluvionL)
		{	AudioController.current.audioPSW(AudioBattle.baudio.berani_aluvionL,true);}
	}
	public void AlluvionLoopSFX_OFF()
	{
		// Fades the loop out over 0.5 s, but only if it is playing. The coroutine runs on this
		// object.
		if(AudioBattle.baudio.berani_aluvionL && AudioBattle.baudio.berani_aluvionL.isPlaying)
		{	StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.berani_aluvionL,0.5f));}
	}
	
	public void AlluvionSFX()
	{
		// Avoids repeating the previous clip by stepping to the next index and wrapping. With 3
		// clips, last 2 and a roll of 2, the index becomes 3 and wraps to 0.
		numClip = Random.Range(0, randomClips.Length);
		
		if(numClip == lastClip)
		{
			numClip++;
		}
		
		if(numClip > randomClips.Length-1)
		{
			numClip = 0;
		}
		
		lastClip = numClip;
		
		// The chosen clip plays on alluvionSource, which is unmuted first.
		alluvionSource.clip = randomClips[numClip].clip;
		alluvionSource.mute = false;
		alluvionSource.Play();
	}
}
