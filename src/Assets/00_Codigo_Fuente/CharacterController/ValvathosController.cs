/*
 * Runs an AI-driven enemy on the tile board. Update waits for combat to start, handles death
 * (self-destruct or normal) and ticks cooldowns. While the battle runs unpaused it calls aiHandle
 * at most every 0.8 s, and each call makes one decision. Decisions are sent to the Animator as the
 * "Skill" integer or the "Attack"/"Attack2" triggers. aiHandle also sets the shared state that the
 * public Execute, VFX and SFX methods read: attackDirection, projectilePrefabToUse and the
 * self-destruct flags. valvathosType selects the element of projectiles, floor effects and sounds,
 * and enemyType widens scans and lasers for TypeC.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ValvathosController : CharacterController {
	public GameObject valvathosTrap;
	public ValvathosTrapController.ValvathosTrapType valvathosType;

	// VALVATHOS SKILLS-RELATED VARIABLES //
	protected ValvathosSkills skillSet;
	protected bool initAttack;
	/// <summary>
	/// Set once a self-destruct countdown coroutine has been started, so aiHandle's low-HP branch
	/// does not start another.
	/// </summary>
	protected bool selfDestructionON;
	/// <summary>
	/// Becomes true when SelfDestructionCounter finishes. From then on aiHandle only requests skill
	/// 3, and reaching zero HP goes through ValvathosDeath instead of Death.
	/// </summary>
	protected bool activateSelfDestruct;
	protected Coroutine selfDestructCoroutine;
	// VALVATHOS SKILLS-RELATED VARIABLES //

	// TRIBORG KIT ASSETS //
	public GameObject repairWidgets; // TRIBORG KIT
	// TRIBORG KIT ASSETS //

	// TRIBORG ELEMENTAL EFFECTS //
	protected bool elementalGroundActive;
	/// <summary>
	/// Set after the single step taken while an elemental ground exists. Nothing here clears it, so
	/// that step is tried at most once.
	/// </summary>
	protected bool elementalGroundPositioned;
	/// <summary>
	/// Null means no ground effect is out. Update recomputes elementalGroundActive from it on every
	/// AI frame.
	/// </summary>
	public GameObject elementalGroundInstance;
	// TRIBORG ELEMENTAL EFFECTS //

	protected bool canMoveWhiledoubleRail; 

	//VALVATHOS PARAMETERS //
	[Header("Valvathos Parameters")]
	public float timeUntilSelfDestruct;
	/// <summary>
	/// Chosen in aiHandle just before an "Attack" trigger and read by ExecuteShotAttack. It stays
	/// null until the first ranged decision, and ExecuteShotAttack then only logs an error.
	/// </summary>
	protected GameObject projectilePrefabToUse;
	public GameObject lightningProjectilePrefab;
	public GameObject iceProjectilePrefab;
	public GameObject fireProjectilePrefab;
	public GameObject chargedLightningProjectilePrefab;
	public GameObject chargedIceProjectilePrefab;
	public GameObject chargedFireProjectilePrefab;
	//VALVATHOS PARAMETERS //

	protected void Start () {
		initCharacter ();
		LoadMyAudios ("ValvathosAudio");
		searchPosition();

		// INSTANCE OF VALVATHOS SKILLS //
		skillSet = new ValvathosSkills (board, this);
		// INSTANCE OF VALVATHOS SKILLS //

		// VALVATHOS MAIN ATTACK //
		initAttack = false;
		maxCombo = 2;
		// VALVATHOS MAIN ATTACK //

		controlledByAI = true; // Any CONTROLLED enemy character, will use this AI algorithm

		// EFFECTS / CONDITIONS INIT //
		conds.poison = StartCoroutine (EffectAvoid (this));
		// Each condition slot gets its own EffectAvoid coroutine, which does nothing but wait
		// until this character dies.
		conds.weak = StartCoroutine (EffectAvoid (this));
		conds.sick = StartCoroutine (EffectAvoid (this));
		conds.nullified = StartCoroutine (EffectAvoid (this));
		conds.blind = StartCoroutine (EffectAvoid (this));
		// EFFECTS / CONDITIONS INIT //
		initUI();
	}

	/// <summary>
	/// Does nothing until the board exists and its start-of-combat countdown reaches zero. The
	/// first frame at zero HP runs the death path once and sets RoundCDT to 1.5 s. After that delay
	/// the disappear effect plays. Otherwise, with sync off and the battle running unpaused, it
	/// refreshes the animation-derived flags and lets the AI act.
	/// </summary>
	protected virtual void Update () {
		if (board != null && board.startCombatCDT <= 0) {	// THIS IF IS USED ON ALMOST ALL THE CONTROLLERS
			// This is checked before the sync-mode branch, so death starts even when boardMode is
			// not Off.
			if (stats.hp <= 0 && !moving.death) {
				if (activateSelfDestruct) {
					ValvathosDeath ();
				} else {
					Death();
				}
				cdts.RoundCDT = 1.5f;
			} else if (board.boardMode == BoardController.syncMode.Off) {
				// Cooldowns tick only in this branch, so RoundCDT, ThinkCDT and AttackCDT stand
				// still while boardMode is not Off.
				cdts.cooldowns(); // 1st: UPDATE THE CORRESPONDING COOLDOWNS
				if (stats.hp <= 0 && moving.death) {
					if (cdts.RoundCDT <= 0) {
						// dissapearingEffectActive limits EnemyDissapear to a single call.
						if (!dissapearingEffectActive) {
							EnemyDissapear ();
							dissapearingEffectActive = true;
						}
					}
				} else {
					if (board.GCP.gameBattle == true && board.GCP.gamePaused == false) {
						// Only variants other than TypeA may keep repositioning while the
						// DoubleRail loop animation plays. aiHandle reads this in its busy branch.
						canMoveWhiledoubleRail = !enemyType.Equals (EnemyType.TypeA) && animador.GetCurrentAnimatorStateInfo (0).IsName ("Valvathos_DoubleRail_Loop");
						// Any animator state other than IdleState counts as busy, which blocks new
						// decisions in aiHandle.
						moving.isPerformingAction = !animador.GetCurrentAnimatorStateInfo (0).IsName ("IdleState");

						elementalGroundActive = elementalGroundInstance != null;

						// AI Movement Here
						if (cdts.RoundCDT <= 0) {
							// Bosses always think. Others skip while tornadoFlyActive is set, and
							// RoundCDT is then not reset, so they retry on the next frame. After a
							// decision the next one waits 0.8 s.
							if (boss || ((!boss) && (!tornadoFlyActive))) {
								aiHandle ();
								cdts.RoundCDT = 0.8f;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Makes at most one decision per call. When idle it first handles self-destruct, then
	/// reacquires a missing or dead target, then faces the target. After scanning the board it
	/// takes the first action that applies, in this order: repair, one step near an elemental
	/// ground, Double Rail, elemental ground, skill 2, arming self-destruct, a ranged or melee
	/// attack along a shared row or column, or moving closer. While busy it only sidesteps during
	/// Double Rail.
	/// </summary>
	public void aiHandle () {
		if (moving.isPerformingAction == false) {
			if (activateSelfDestruct) {
				animador.SetInteger ("Skill", 3);
			} else {
				if (moving.target == null) {
					GetAggroTarget();
				} else {
					if (moving.target.moving != null) {
						if (moving.target.moving.death == true) {
							GetAggroTarget();
						} else {
							searchTarget();

							// attackUp/attackDown mark a previous vertical aim. They are cleared
							// and FlipCharacter is called with the current horizontal facing
							// before the next choice.
							if (moving.isPerformingAction == false) {
								if (attackDown == true || attackUp == true) {
									attackDown = false;
									attackUp = false;
									if (moving.facingRight == true) {
										FlipCharacter (InputController.InputDirection.Right);
									} else {
										FlipCharacter (InputController.InputDirection.Left);
									}
								}
							}

							//Gira al personaje en caso de no estar frente al oponente
							if ((moving.target.moving.posX > moving.posX && moving.facingRight == false) || (moving.target.moving.posX < moving.posX && moving.facingRight == true)) {
								// Turning uses up this decision; attacks are considered on the
								// next call.
								flipCharacter ();
							} else {
								// adeptoEnemies collects "P" characters ahead on this row. players
								// collects "P" characters on the rows directly above and below,
								// within five columns ahead, and for TypeC also within five
								// columns behind.
								List<CharacterController> adeptoEnemies = new List<CharacterController>();
								List<CharacterController> players = new List<CharacterController>();
								bool valid = false;

								//Verifica la dirección de disparo
								if(attackDirection == InputController.InputDirection.Left && board.ValidTile (moving.posX + 1, moving.posY)){
									valid = true;
								}else 
								if(attackDirection == InputController.InputDirection.Right && board.ValidTile (moving.posX - 1, moving.posY)){
									valid = true;
								}else 
								if(attackDirection == InputController.InputDirection.Up && board.ValidTile (moving.posX, moving.posY-1)){
									valid = true;
								}else 
								if(attackDirection == InputController.InputDirection.Down && board.ValidTile (moving.posX, moving.posY+1)){
									valid = true;
								}

								if (moving.facingRight == true) {
									for (int xi = moving.posX + 1; xi < board.tilesX; xi++) {
										if (board.tiles [xi, moving.posY].refGaOb != null && board.tiles [xi, moving.posY].refGaOb.GetComponent<CharacterController> ().typeCharacter == "P") {
											adeptoEnemies.Add (board.tiles [xi, moving.posY].refGaOb.GetComponent<CharacterController> ());
										}
									}

									// ValidTile bounds each probe, so near a board edge fewer than
									// five columns, or none, are checked.
									for(int pi = moving.posX +1; pi <= moving.posX + 5; pi++){
										if (board.ValidTile (pi, moving.posY + 1) && board.tiles [pi, moving.posY + 1].refGaOb != null && board.tiles [pi, moving.posY + 1].refGaOb.GetComponent<CharacterController> ().typeCharacter == "P") {
											players.Add (board.tiles [pi, moving.posY + 1].refGaOb.GetComponent<CharacterController> ());
										}
										if (board.ValidTile (pi, moving.posY - 1) && board.tiles [pi, moving.posY - 1].refGaOb != null && board.tiles [pi, moving.posY - 1].refGaOb.GetComponent<CharacterController> ().typeCharacter == "P") {
											players.Add (board.tiles [pi, moving.posY -1].refGaOb.GetComponent<CharacterController> ());
										}
									}
									if (enemyType == EnemyType.TypeC) {
										for(int ni = moving.posX - 5; ni <= moving.posX - 1; ni++){
											if (board.ValidTile (ni, moving.posY + 1) && board.tiles [ni, moving.posY + 1].refGaOb != null && board.tiles [ni, moving.posY + 1].refGaOb.GetComponent<CharacterController> ().typeCharacter == "P") {
												players.Add (board.tiles [ni, moving.posY + 1].refGaOb.GetComponent<CharacterController> ());
											}
											if (board.ValidTile (ni, moving.posY - 1) && board.tiles [ni, moving.posY - 1].refGaOb != null && board.tiles [ni, moving.posY - 1].refGaOb.GetComponent<CharacterController> ().typeCharacter == "P") {
												players.Add (board.tiles [ni, moving.posY -1].refGaOb.GetComponent<CharacterController> ());
											}
										}
									}
								} else {
									for (int xi = 0; xi < moving.posX - 1; xi++) {
										if (board.tiles [xi, moving.posY].refGaOb != null && board.tiles [xi, moving.posY].refGaOb.GetComponent<CharacterController> ().typeCharacter == "P") {
											adeptoEnemies.Add (board.tiles [xi, moving.posY].refGaOb.GetComponent<CharacterController> ());
										}
									}
									for(int pi = moving.posX - 5; pi <= moving.posX - 1; pi++){
										if (board.ValidTile (pi, moving.posY + 1) && board.tiles [pi, moving.posY + 1].refGaOb != null && board.tiles [pi, moving.posY + 1].refGaOb.GetComponent<CharacterController> ().typeCharacter == "P") {
											players.Add (board.tiles [pi, moving.posY + 1].refGaOb.GetComponent<CharacterController> ());
										}
										if (board.ValidTile (pi, moving.posY - 1) && board.tiles [pi, moving.posY - 1].refGaOb != null && board.tiles [pi, moving.posY - 1].refGaOb.GetComponent<CharacterController> ().typeCharacter == "P") {
											players.Add (board.tiles [pi, moving.posY -1].refGaOb.GetComponent<CharacterController> ());
										}
									}
									if (enemyType == EnemyType.TypeC) {
										for(int ni = moving.posX + 1; ni <= moving.posX + 5; ni++){
											if (board.ValidTile (ni, moving.posY + 1) && board.tiles [ni, moving.posY + 1].refGaOb != null && board.tiles [ni, moving.posY + 1].refGaOb.GetComponent<CharacterController> ().typeCharacter == "P") {
												players.Add (board.tiles [ni, moving.posY + 1].refGaOb.GetComponent<CharacterController> ());
											}
											if (board.ValidTile (ni, moving.posY - 1) && board.tiles [ni, moving.posY - 1].refGaOb != null && board.tiles [ni, moving.posY - 1].refGaOb.GetComponent<CharacterController> ().typeCharacter == "P") {
												players.Add (board.tiles [ni, moving.posY -1].refGaOb.GetComponent<CharacterController> ());
											}
										}
									}
								}

								// dir holds the target's tile. In the same column the aim is Up if
								// the target's posY is larger, otherwise Down. In other columns
								// the aim is Right or Left by posX. attackUp/attackDown are
								// updated only for vertical aims.
								Vector2 dir = new Vector2 ((float)moving.target.moving.posX, (float)moving.target.moving.posY);
								//TURN TOWARDS THE TARGET
								if (dir.x == moving.posX) {
									if (dir.y > moving.posY) {
										attackDirection = InputController.InputDirection.Up;
										attackUp = true;
										attackDown = false;
									} else {
										attackDirection = InputController.InputDirection.Down;
										attackUp = false;
										attackDown = true;
									}
								} else if (dir.x > moving.posX) {
									attackDirection = InputController.InputDirection.Right;
								} else {
									attackDirection = InputController.InputDirection.Left;
								}
								
								// Repair when below 75% HP, e.g. under 75 of 100. Skills 4, 0, 1
								// and 2 also need skillSet.usableSkill and ThinkCDT at zero, and
								// each sets ThinkCDT to 5 s, so at most one of them starts per 5
								// s.
								if (stats.hp < (stats.hpMax * 0.75f) && skillSet.usableSkill [4] && cdts.ThinkCDT <= 0f) { // REPAIR
									animador.SetInteger ("Skill", 4);
									cdts.ThinkCDT = 5f;
								} else if (elementalGroundActive && !elementalGroundPositioned && valid == true) {
									if (attackDirection == InputController.InputDirection.Left) {
										if (board.freeTile (moving.posX + 1, moving.posY)) {
											moving.AICharacterMoveToPosition (new Vector2 ((float)(moving.posX + 1), (float)moving.posY));
										}
										elementalGroundPositioned = true;
									} else if (attackDirection == InputController.InputDirection.Right) {
										if (board.freeTile (moving.posX - 1, moving.posY)) {
											moving.AICharacterMoveToPosition (new Vector2 ((float)(moving.posX - 1), (float)moving.posY));
										}
										elementalGroundPositioned = true;
									} else if (attackDirection == InputController.InputDirection.Up) {
										if (board.freeTile (moving.posX, moving.posY-1)) {
											moving.AICharacterMoveToPosition (new Vector2 ((float)(moving.posX), (float)(moving.posY-1)));
										}
										elementalGroundPositioned = true;
									} else {
										if (board.freeTile (moving.posX, moving.posY+1)) {
											moving.AICharacterMoveToPosition (new Vector2 ((float)(moving.posX), (float)(moving.posY+1)));
										}
										elementalGroundPositioned = true;
									}
								} else if (adeptoEnemies != null && adeptoEnemies.Count > 0 && skillSet.usableSkill [0] && cdts.ThinkCDT <= 0f) { // Double Rail
									cdts.ThinkCDT = 5f;
									animador.SetInteger ("Skill", 0);
								} else if (valvathosType != ValvathosTrapController.ValvathosTrapType.None && elementalGroundInstance == null && skillSet.usableSkill [1] && valid == true && cdts.ThinkCDT <= 0f) { // Elemental Ground Effect
									cdts.ThinkCDT = 5f;
									animador.SetInteger ("Skill", 1);
								} else if (players != null && players.Count > 0 && skillSet.usableSkill [2] && cdts.ThinkCDT <= 0f) {
									animador.SetInteger ("Skill", 2);
									cdts.ThinkCDT = 5f;
								} else if (boss == false && stats.hp <= (stats.hpMax * 0.25f) && !selfDestructionON) {
									// ACTIVATE SELF DESTRUCTION
									selfDestructCoroutine = StartCoroutine(SelfDestructionCounter());
									// A non-boss at or below 25% HP, e.g. 25 of 100, starts the
									// countdown; this flag keeps the branch from starting another.
									// When the countdown ends aiHandle switches to skill 3.
									selfDestructionON = true;
								} else {
									// Same row: a target more than one column away gets a
									// projectile, an adjacent one gets the melee Attack2. Both set
									// AttackCDT to 1.5 s.
									if (moving.target.moving.posY == moving.posY && cdts.AttackCDT <= 0f) {
										if (Mathf.Abs (moving.target.moving.posX - moving.posX) > 1) {
											cdts.AttackCDT = 1.5f;
											FlipCharacter (attackDirection);

											// The prefab is picked before the trigger so
											// ExecuteShotAttack finds it set. None falls back to
											// the lightning prefab.
											switch (valvathosType) {
											case ValvathosTrapController.ValvathosTrapType.Fire:
												projectilePrefabToUse = fireProjectilePrefab;
												break;
											case ValvathosTrapController.ValvathosTrapType.Ice:
												projectilePrefabToUse = iceProjectilePrefab;
												break;
											case ValvathosTrapController.ValvathosTrapType.Lightning:
												projectilePrefabToUse = lightningProjectilePrefab;
												break;
											case ValvathosTrapController.ValvathosTrapType.None:
												projectilePrefabToUse = lightningProjectilePrefab;
												break;
											}

											animador.SetTrigger ("Attack");
										} else {
											cdts.AttackCDT = 1.5f;
											animador.SetTrigger ("Attack2"); // Activates valvathos MELEE ATTACK
										}
									} else if (moving.target.moving.posX == moving.posX && cdts.AttackCDT <= 0f) {
										if (moving.target.moving.posY > moving.posY) {
											FlipCharacter (attackDirection);

											if (moving.target.moving.posY > (moving.posY + 1)) {
												switch (valvathosType) {
												case ValvathosTrapController.ValvathosTrapType.Fire:
													projectilePrefabToUse = fireProjectilePrefab;
													break;
												case ValvathosTrapController.ValvathosTrapType.Ice:
													projectilePrefabToUse = iceProjectilePrefab;
													break;
												case ValvathosTrapController.ValvathosTrapType.Lightning:
													projectilePrefabToUse = lightningProjectilePrefab;
													break;
												case ValvathosTrapController.ValvathosTrapType.None:
													projectilePrefabToUse = lightningProjectilePrefab;
													break;
												}
												animador.SetTrigger ("Attack");
											} else {
												animador.SetTrigger ("Attack2");
											}
											cdts.AttackCDT = 1.5f;
										} else {
											// *ATTACK CONDITIONED TO CD
											FlipCharacter (attackDirection);

											if (moving.target.moving.posY < (moving.posY - 1)) {
												switch (valvathosType) {
												case ValvathosTrapController.ValvathosTrapType.Fire:
													projectilePrefabToUse = fireProjectilePrefab;
													break;
												case ValvathosTrapController.ValvathosTrapType.Ice:
													projectilePrefabToUse = iceProjectilePrefab;
													break;
												case ValvathosTrapController.ValvathosTrapType.Lightning:
													projectilePrefabToUse = lightningProjectilePrefab;
													break;
												case ValvathosTrapController.ValvathosTrapType.None:
													projectilePrefabToUse = lightningProjectilePrefab;
													break;
												}
												animador.SetTrigger ("Attack");
											} else {
												animador.SetTrigger ("Attack2");
											}
											cdts.AttackCDT = 1.5f;
										}
									}else if (isNear (false) == 0 && elementalGroundActive == false) {
										moving.AICharacterMove (true, false);
									}
								}
							}
						}
					}
				}
			}
		} else if (canMoveWhiledoubleRail) {
			//Gira al personaje en caso de no estar frente al oponente
			if ((moving.target.moving.posX > moving.posX && moving.facingRight == false) || (moving.target.moving.posX < moving.posX && moving.facingRight == true)) {
				flipCharacter ();
			}

			// During Double Rail the character steps out of the target's line. In the same column
			// it moves along x, in the same row along y. Otherwise it moves one row toward a
			// target more than one row away, if that tile is free.
			Vector2 dir = new Vector2 ((float)moving.target.moving.posX, (float)moving.target.moving.posY);
			if (dir.x == moving.posX) {
				if (board.freeTile (moving.posX - 1, moving.posY)) {
					moving.AICharacterMoveToPosition (new Vector2 ((float)(moving.posX - 1), (float)moving.posY));
				} else if (board.freeTile (moving.posX + 1, moving.posY)) {
					moving.AICharacterMoveToPosition (new Vector2 ((float)(moving.posX + 1), (float)moving.posY));
				}
			} else if (dir.y == moving.posY) {
				if (board.freeTile (moving.posX, moving.posY - 1)) {
					moving.AICharacterMoveToPosition (new Vector2 ((float)moving.posX, (float)(moving.posY - 1)));
				} else if (board.freeTile (moving.posX, moving.posY + 1)) {
					moving.AICharacterMoveToPosition (new Vector2 ((float)moving.posX, (float)(moving.posY + 1)));
				}
			} else if (dir.y > (moving.posY + 1)) {
				if (board.freeTile (moving.posX, moving.posY + 1)) {
					moving.AICharacterMoveToPosition (new Vector2 ((float)moving.posX, (float)(moving.posY + 1)));
				}
			} else if (dir.y < (moving.posY - 1)) {
				if (board.freeTile (moving.posX, moving.posY - 1)) {
					moving.AICharacterMoveToPosition (new Vector2 ((float)moving.posX, (float)(moving.posY - 1)));
				}
			}
		}
	}
	
	/// <summary>
	/// Hits a three-tile strip one step ahead along attackDirection. For Right at (3,2) these are
	/// (4,3), (4,2) and (4,1). Each tile gets tileDamage and a signArea mark with 1.2 and 1.
	/// </summary>
	public void ExecuteMeleeAttack ()
	{
		List<Pair<int, int>> target_points = new List<Pair<int, int>> ();
		bool valid = false;
		
		if (attackDirection == InputController.InputDirection.Up) {
			target_points.Add (new Pair<int, int> (moving.posX + 1, moving.posY + 1));
			target_points.Add (new Pair<int, int> (moving.posX, moving.posY + 1));
			target_points.Add (new Pair<int, int> (moving.posX - 1, moving.posY + 1));
			valid = true;
		} else if (attackDirection == InputController.InputDirection.Down) {
			target_points.Add (new Pair<int, int> (moving.posX + 1, moving.posY - 1));
			target_points.Add (new Pair<int, int> (moving.posX, moving.posY - 1));
			target_points.Add (new Pair<int, int> (moving.posX - 1, moving.posY - 1));
			valid = true;
		} else if (attackDirection == InputController.InputDirection.Left) {
			target_points.Add (new Pair<int, int> (moving.posX - 1, moving.posY + 1));
			target_points.Add (new Pair<int, int> (moving.posX - 1, moving.posY));
			target_points.Add (new Pair<int, int> (moving.posX - 1, moving.posY - 1));
			valid = true;
		} else {
			target_points.Add (new Pair<int, int> (moving.posX + 1, moving.posY + 1));
			target_points.Add (new Pair<int, int> (moving.posX + 1, moving.posY));
			target_points.Add (new Pair<int, int> (moving.posX + 1, moving.posY - 1));
			valid = true;
		}
		
		if (valid == true) {
			for (int i = 0; i < target_points.Count; i++) {
				board.tileDamage (target_points [i].First, target_points [i].Second, this, false);
				board.signArea (target_points [i].First, target_points [i].Second, 1.2f, 1);
			}
		}
	}

	/// <summary>
	/// Spawns projectilePrefabToUse at this position and gives its Projectile this attacker, the
	/// board and attackDirection.
	/// </summary>
	public void ExecuteShotAttack ()
	{
		//AQUI SE INSTANCIEN LOS DISPAROS NORMALES
		if (projectilePrefabToUse != null) {
			Quaternion shotDir;
			
			if (attackDirection == InputController.InputDirection.Up) {
				shotDir = Quaternion.Euler (Vector3.up);
			} else if (attackDirection == InputController.InputDirection.Down) {
				shotDir = Quaternion.Euler (Vector3.down);
			} else if (attackDirection == InputController.InputDirection.Right) {
				shotDir = Quaternion.Euler (Vector3.right);
			} else {
				shotDir = Quaternion.Euler (Vector3.left);
			}
			
			GameObject shot = Instantiate (projectilePrefabToUse, transform.position, shotDir);
			shot.GetComponent<Projectile> ().attacker = this;
			shot.GetComponent<Projectile> ().board = board;
			shot.GetComponent<Projectile> ().projectileDirection = attackDirection;
		} else {
			Debug.LogError("Valvathos doesn't have a projectile prefab to instantiate.");
		}
	}

	/// <summary>
	/// Resets the Skill parameter to -1, clearing the request made by aiHandle or PerformSkill,
	/// before skillSet runs the skill against the current target.
	/// </summary>
	public void ExecuteSkill (int skill)
	{
		animador.SetInteger ("Skill", -1); // Kind of like a delay
		skillSet.ExecuteSkill (skill, 0, moving.target);
	}

	/// <summary>
	/// Adds up scaled frame time, so a timeScale of 0 stalls the count. Once the total reaches
	/// timeUntilSelfDestruct it sets activateSelfDestruct.
	/// </summary>
	IEnumerator SelfDestructionCounter ()
	{
		float counter = 0;
		while (counter < timeUntilSelfDestruct) {
			counter += Time.deltaTime;
			yield return null;
		}
		activateSelfDestruct = true;
	}


	// TRIBORG KIT WIDGET AND VFX'S
	public void ShowRepairWidget ()
	{
		if (repairWidgets != null) {
			repairWidgets.SetActive (true);
		}
	}

	public void HideRepairWidget ()
	{
		if (repairWidgets != null) {
			repairWidgets.SetActive (false);
		}
	}
	// TRIBORG KIT WIDGET AND VFX'S

	// TRIBORG KIT
	#region ANIMATIONS HELPER METHODS
	public void CreateRails ()
	{
		// projType maps Fire to 0, Ice to 1 and Lightning to 2, and None keeps 0. TypeA and TypeB
		// fire the forward laser, and TypeC fires both.
		int projType = 0;
		ValvathosSkillsVFX valvSkillVfx = GetComponent<ValvathosSkillsVFX> ();
		switch (valvathosType) {
		case ValvathosTrapController.ValvathosTrapType.Fire:
			projType = 0;
			break;
		case ValvathosTrapController.ValvathosTrapType.Ice:
			projType = 1;
			break;
		case ValvathosTrapController.ValvathosTrapType.Lightning:
			projType = 2;
			break;
		}
		switch (enemyType) {
		case EnemyType.TypeA:
			valvSkillVfx.ForwardLaser (projType);
			break;
		case EnemyType.TypeB:
			valvSkillVfx.ForwardLaser (projType);
			break;
		case EnemyType.TypeC:
			valvSkillVfx.BothLasers (projType);
			break;
		}
	}

	/// <summary>
	/// Same element-to-index mapping as CreateRails. With None no charge effect is requested.
	/// </summary>
	public void ChargingNormalShoot ()
	{
		ValvathosSkillsVFX valvSkillVfx = GetComponent<ValvathosSkillsVFX> ();
		switch (valvathosType) {
		case ValvathosTrapController.ValvathosTrapType.Fire:
			valvSkillVfx.ChargingNormalShootFinal (0);
			break;
		case ValvathosTrapController.ValvathosTrapType.Ice:
			valvSkillVfx.ChargingNormalShootFinal (1);
			break;
		case ValvathosTrapController.ValvathosTrapType.Lightning:
			valvSkillVfx.ChargingNormalShootFinal (2);
			break;
		}
	}

	/// <summary>
	/// Same mapping for the hyper shot charge; None requests nothing.
	/// </summary>
	public void ChargingHyperShoot ()
	{
		ValvathosSkillsVFX valvSkillVfx = GetComponent<ValvathosSkillsVFX> ();
		switch (valvathosType) {
		case ValvathosTrapController.ValvathosTrapType.Fire:
			valvSkillVfx.ChargingHyperShootFinal (0);
			break;
		case ValvathosTrapController.ValvathosTrapType.Ice:
			valvSkillVfx.ChargingHyperShootFinal (1);
			break;
		case ValvathosTrapController.ValvathosTrapType.Lightning:
			valvSkillVfx.ChargingHyperShootFinal (2);
			break;
		}
	}

	/// <summary>
	/// Casts valvathosType to int directly instead of using the 0/1/2 mapping of the helpers above.
	/// </summary>
	public void ThrowElementalFloorEffect ()
	{
		// VISUAL-FX SYSTEM WHEN CREATING A TERRAIN EFFECT
		if (valvathosType != ValvathosTrapController.ValvathosTrapType.None) {
			ValvathosSkillsVFX valvSkillVfx = GetComponent<ValvathosSkillsVFX> ();
			valvSkillVfx.ElementalFloorEffect ((int)valvathosType);
		}
	}
	#endregion

	#region CLONED METHODS
	/// <summary>
	/// Yields every frame until the actor dies and does nothing else.
	/// </summary>
	IEnumerator EffectAvoid (CharacterController actor)
	{
		while (actor.moving.death == false) {
			yield return null;
		}
	}

	/// <summary>
	/// External skill request, ignored while moving or outside IdleState. Skill 3 starts the
	/// self-destruct countdown directly instead of going through the Animator, and any other id is
	/// set as the Skill parameter.
	/// </summary>
	public override void PerformSkill (int skillId, Skill.SkillToken tokenId)
	{
		if (moving.isMoving == false) {
			if (animador.GetCurrentAnimatorStateInfo (0).IsName ("IdleState")) {
				if (skillId == 3) {
					selfDestructCoroutine = StartCoroutine (SelfDestructionCounter ());
					selfDestructionON = true;
				} else {
					animador.SetInteger ("Skill", skillId);
				}
			}
		}
	}
	#endregion

	#region AUDIO 

	/// <summary>
	/// Each SFX method plays a fixed myAudios index, and the element-specific ones play only when
	/// valvathosType matches.
	/// </summary>
	public void CuchillaDobleSFX(){
		if (myAudios[0])
		{
			AudioController.current.audioPSW (myAudios[0], true);
		}
	}

	/// <summary>
	/// Slot 1 is only for the None element; Fire, Ice and Lightning use slots 2 to 4, and the hyper
	/// shots use 5 to 8 the same way.
	/// </summary>
	public void VDisparoSFX(){
		if ((valvathosType == ValvathosTrapController.ValvathosTrapType.None)  && myAudios[1])
		{
			AudioController.current.audioPSW(myAudios[1], true);
		}
	}

	public void VDisparoFuegoSFX(){
		if (valvathosType == ValvathosTrapController.ValvathosTrapType.Fire && myAudios[2])
		{
			AudioController.current.audioPSW(myAudios[2], true);
		}
	}

	public void VDisparoHieloSFX(){
		if (valvathosType == ValvathosTrapController.ValvathosTrapType.Ice && myAudios[3])
		{
			AudioController.current.audioPSW(myAudios[3], true);
		}
	}

	public void VDisparoRayoSFX(){
		if (valvathosType == ValvathosTrapController.ValvathosTrapType.Lightning && myAudios[4])
		{
			AudioController.current.audioPSW(myAudios[4], true);
		}
	}

	public void VHiperDisparoSFX(){
		if ((valvathosType == ValvathosTrapController.ValvathosTrapType.None)  && myAudios[5])
		{
			AudioController.current.audioPSW(myAudios[5], true);
		}
	}

	public void VHiperDisparoFuegoSFX(){
		if (valvathosType == ValvathosTrapController.ValvathosTrapType.Fire && myAudios[6])
		{
			AudioController.current.audioPSW(myAudios[6], true);
		}
	}

	public void VHiperDisparoHieloSFX(){
		if (valvathosType == ValvathosTrapController.ValvathosTrapType.Ice && myAudios[7])
		{
			AudioController.current.audioPSW(myAudios[7], true);
		}
	}

	public void VHiperDisparoRayoSFX(){
		if (valvathosType == ValvathosTrapController.ValvathosTrapType.Lightning && myAudios[8])
		{
			AudioController.current.audioPSW(myAudios[8], true);
		}
	}

	public void VSueloFuegoSFX(){
		if (valvathosType == ValvathosTrapController.ValvathosTrapType.Fire && myAudios[9])
		{
			AudioController.current.audioPSW(myAudios[9], true);
		}
	}

	public void VSueloHieloSFX(){
		if (valvathosType == ValvathosTrapController.ValvathosTrapType.Ice && myAudios[10])
		{
			AudioController.current.audioPSW(myAudios[10], true);
		}
	}

	public void VSueloRayoSFX(){
		if (valvathosType == ValvathosTrapController.ValvathosTrapType.Lightning && myAudios[11])
		{
			AudioController.current.audioPSW(myAudios[11], true);
		}
	}

	public void DobleRailIntroSFX(){
		if (myAudios[12])
		{
			AudioController.current.audioPSW(myAudios[12], true);
		}
	}

	/// <summary>
	/// The loop clip in slot 13 goes through audioPS, while the other sounds use audioPSW.
	/// </summary>
	public void DobleRailLoopSFX(){
		if (myAudios[13])
		{
			AudioController.current.audioPS (myAudios[13], true);
		}
	}

	/// <summary>
	/// Calls audioPSW on the loop clip (slot 13) with false, then on the outro clip (slot 14) with
	/// true.
	/// </summary>
	public void DobleRailOutroSFX(){
		if (myAudios[13])
		{
			AudioController.current.audioPSW(myAudios[13], false);
		}
		if (myAudios[14])
		{
			AudioController.current.audioPSW(myAudios[14], true);
		}
	}

	public void ReparacionSFX(){
		if (myAudios[15])
		{
			AudioController.current.audioPSW(myAudios[15], true);
		}
	}

	public void AutoDestruccionSFX(){
		if (myAudios[16])
		{
			AudioController.current.audioPSW(myAudios[16], true);
		}
	}


	#endregion
}
