/*
 * Drives an AI enemy on a tile board, as either a normal enemy or a boss that occupies a block of
 * tiles at one edge. Update counts down cooldowns and, once RoundCDT runs out, runs aiHandle or
 * aiBossHandle; these only set animator parameters, and the public Execute methods then apply tile
 * damage and reset those parameters. In boss mode, currentPhase records which edge the boss holds.
 * BossBreak flips sides through GetMyPositionOnBoard, which clears the old footprint, claims the
 * new one and pushes living occupants aside with MoveCharacter. BossJumpToPosition and
 * BossJumpEffect then move the model and hit the tiles around it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SphrinxController : CharacterController
{
	// Persistent var
	protected SphrinxSkills skillSet;
	protected bool initAttack;
	/// <summary>
	/// Set together with inmune when a broken guard turns into a retaliating attack; each attack
	/// Execute method clears both.
	/// </summary>
	public bool counterAttack;
	/// <summary>
	/// When true, aiHandle skips the low-HP skill 0 and aiBossHandle skips the edge switch.
	/// </summary>
	public bool restAlreadyUsed;
	protected InputController.InputDirection bossCurrentSide;
	/// <summary>
	/// Which part of the board the boss holds; it decides facing, the tile footprint, the push
	/// direction and the jump destination.
	/// </summary>
	protected SphrinxController.SphrinxBossPhase currentPhase;
	/// <summary>
	/// Copied from currentPhase right after each edge switch in aiBossHandle.
	/// </summary>
	protected SphrinxController.SphrinxBossPhase lastPhase;
	/// <summary>
	/// Logical AND of every per-tile claim result in the last GetMyPositionOnBoard call; false if
	/// any footprint tile could not be taken.
	/// </summary>
	protected bool everyTileTaken;
	public GameObject bossFallingRocksPrefab;
	public GameObject mirrorManager;
	/// <summary>
	/// Boss-only instance of mirrorManager, parented to the board and given the same board
	/// reference.
	/// </summary>
	protected GameObject machineInstance;
	/// <summary>
	/// Non-null while JumpToPosition runs; BossJumpToPosition ignores calls until the coroutine
	/// sets it back to null.
	/// </summary>
	public Coroutine jumpMovement;
	/// <summary>
	/// Seconds before the boss may switch edges; it starts at 10 and Update lowers it by
	/// Time.deltaTime while positive.
	/// </summary>
	protected float bossRestCD;
	/// <summary>
	/// While true, Update makes no AI decisions.
	/// </summary>
	public bool flying;

	// Use this for initialization
	protected void Start()
	{
		this.initCharacter();
		base.LoadMyAudios("SphrinxAudio");
		this.searchPosition();
		// The skill set receives the board and this controller; aiHandle and aiBossHandle read its
		// usableSkill flags and EffectSquare.
		this.skillSet = new SphrinxSkills(this.board, this);
		this.initAttack = false;
		this.maxCombo = 2;
		this.controlledByAI = true;
		this.initUI();

		if (this.boss)
		{
			this.currentPhase = SphrinxController.SphrinxBossPhase.OnRightEdge;
			this.lastPhase = SphrinxController.SphrinxBossPhase.OnRightEdge;
			// The boss starts on the right edge; initialSetup true also places its transform 5
			// world units past the last column.
			this.GetMyPositionOnBoard(InputController.InputDirection.Right, true);
			// Waits until death and occupies the stun slot; BossJumpEffect stops it and replaces
			// it with a real stunned state.
			base.conds.stun = base.StartCoroutine(this.EffectAvoid(this));
			this.bossRestCD = 10f;
			machineInstance = Instantiate (mirrorManager);
			machineInstance.transform.SetParent (board.transform);
			machineInstance.GetComponent<BattleMirrorMasterController> ().board = this.board;
		}
	}

	protected virtual void Update()
	{
		
		if ((UnityEngine.Object)this.board != null)
		{
			if (this.board.startCombatCDT <= 0f)
			{
				// Death runs once, on the first frame HP reaches zero while not yet dead; the 1.5
				// s RoundCDT then delays the disappear effect below.
				if (this.stats.hp <= 0f && !this.moving.death)
				{
					this.Death();
					this.cdts.RoundCDT = 1.5f;
				}
				else
				{
					// Cooldowns and AI run only when the board's sync mode is Off.
					if (this.board.boardMode == BoardController.syncMode.Off)
					{
						this.cdts.cooldowns();
						if (boss && bossRestCD > 0)
						{
							bossRestCD -= Time.deltaTime;
						}
						if (this.stats.hp <= 0f && this.moving.death)
						{
							// The dissapearingEffectActive flag makes EnemyDissapear run once,
							// after the post-death RoundCDT expires.
							if (this.cdts.RoundCDT <= 0f && !this.dissapearingEffectActive)
							{
								base.EnemyDissapear();
								this.dissapearingEffectActive = true;
							}
						}
						else if ((bool)(this.board.GCP.gameBattle && !this.board.GCP.gamePaused))
						{
							// Any animator state on layer 0 other than IdleState counts as busy,
							// which sends the AI handlers into their busy branches.
							this.moving.isPerformingAction = !this.animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState");
							// RoundCDT is reset to 0.8 after each decision, so decisions are
							// spaced by that delay rather than made every frame.
							if (this.cdts.RoundCDT <= 0f && !this.flying)
							{
								if (this.boss)
								{
									this.aiBossHandle();
								}
								else
								{
									if(!this.tornadoFlyActive)
										this.aiHandle();
								}
								this.cdts.RoundCDT = 0.8f;
							}
						}
					}
				}
			}
		}
	}

	public void aiHandle()
	{
		// When idle, the method picks or refreshes a target, faces it and takes the first action
		// whose conditions hold. When busy, it only manages guarding.
		if (!this.moving.isPerformingAction)
		{
			// A missing or dead target only triggers GetAggroTarget; acting on the new target
			// waits for the next decision tick.
			if ((UnityEngine.Object)this.moving.target == null || ((UnityEngine.Object)this.moving.target != null && this.moving.target.moving.death))
			{
				this.GetAggroTarget();
				return;
			}
			if ((UnityEngine.Object)this.moving.target.moving != null)
			{
				if (this.moving.target.moving.death)
				{
					this.GetAggroTarget();
					return;
				}
				this.searchTarget();
				if (!this.moving.isPerformingAction)
				{
					// Clears the flags left by a flank attack and re-applies the current facing.
					if (this.attackDown || this.attackUp)
					{
						this.attackDown = false;
						this.attackUp = false;
						if (this.moving.facingRight)
						{
							this.FlipCharacter(InputController.InputDirection.Right);
						}
						else
						{
							this.FlipCharacter(InputController.InputDirection.Left);
						}
					}
				}
				// Turns to face the target whenever the target is on the other horizontal side.
				if ((this.moving.target.moving.posX > this.moving.posX && !this.moving.facingRight) || (this.moving.target.moving.posX < this.moving.posX && this.moving.facingRight))
				{
					this.flipCharacter();
				}
				// Low-HP test: with hpMax 100, hp 19.9 qualifies and hp 20 does not.
				bool flag = (double)this.stats.hp < (double)this.stats.hpMax * 0.2;
				List<CharacterController> list = new List<CharacterController>();
				List<CharacterController> list2 = new List<CharacterController>();
				bool isnearr = false;
				// Collects living "P" characters in the same row ahead of the facing; isnearr
				// marks one on the adjacent tile. For example, posX 3 facing right on an 8-wide
				// board checks columns 4 to 7.
				if (this.moving.facingRight)
				{
					for (int i = this.moving.posX + 1; i < this.board.tilesX; i++)
					{
						if (this.board.tiles[i, this.moving.posY].refGaOb != null && this.board.tiles[i, this.moving.posY].refGaOb.GetComponent<CharacterController>().typeCharacter == "P" && !this.board.tiles[i, this.moving.posY].refGaOb.GetComponent<CharacterController>().moving.death)
						{
							list.Add(this.board.tiles[i, this.moving.posY].refGaOb.GetComponent<CharacterController>());
							if (i == this.moving.posX + 1)
							{
								isnearr = true;
							}
						}
					}
				}
				else
				{
					for (int j = 0; j <= this.moving.posX - 1; j++)
					{
						if (this.board.tiles[j, this.moving.posY].refGaOb != null && this.board.tiles[j, this.moving.posY].refGaOb.GetComponent<CharacterController>().typeCharacter == "P" && !this.board.tiles[j, this.moving.posY].refGaOb.GetComponent<CharacterController>().moving.death)
						{
							list.Add(this.board.tiles[j, this.moving.posY].refGaOb.GetComponent<CharacterController>());
							if (j == this.moving.posX - 1)
							{
								isnearr = true;
							}
						}
					}
				}
				// Unlike the row scan, this square scan does not skip dead characters; ValidTile
				// filters out coordinates that fall off the board.
				List<Pair<int, int>> list3 = this.skillSet.EffectSquare(1);
				for (int k = 0; k < list3.Count; k++)
				{
					if (this.board.ValidTile(list3[k].First, list3[k].Second) && this.board.tiles[list3[k].First, list3[k].Second].refGaOb != null && this.board.tiles[list3[k].First, list3[k].Second].refGaOb.GetComponent<CharacterController>().typeCharacter == "P")
					{
						list2.Add(this.board.tiles[list3[k].First, list3[k].Second].refGaOb.GetComponent<CharacterController>());
					}
				}
				// The same column gives Up when the target's posY is larger and Down otherwise,
				// which includes the same tile; any other column gives Right or Left.
				Vector2 vector = new Vector2((float)this.moving.target.moving.posX, (float)this.moving.target.moving.posY);
				if (vector.x == (float)this.moving.posX)
				{
					if (vector.y > (float)this.moving.posY)
					{
						this.attackDirection = InputController.InputDirection.Up;
					}
					else
					{
						this.attackDirection = InputController.InputDirection.Down;
					}
				}
				else
				{
					if (vector.x > (float)this.moving.posX)
					{
						this.attackDirection = InputController.InputDirection.Right;
					}
					else
					{
						this.attackDirection = InputController.InputDirection.Left;
					}
				}
				// Priority order, all sharing the 5 s ThinkCDT: rest skill 0 at low HP, skill 3
				// when adjacent, 1 for a row target, 2 for the square, then 4 unconditionally.
				// Moving or a basic attack follows only if none of these fires.
				if (!this.restAlreadyUsed && flag && this.skillSet.usableSkill[0] && this.cdts.ThinkCDT <= 0f)
				{
					this.animador.SetInteger("Skill", 0);
					this.cdts.ThinkCDT = 5f;
					return;
				}
				if (isnearr && this.skillSet.usableSkill[3] && this.cdts.ThinkCDT <= 0f)
				{
					this.animador.SetInteger("Skill", 3);
					this.cdts.ThinkCDT = 5f;
					return;
				}
				if (list.Count > 0 && this.skillSet.usableSkill[1] && this.cdts.ThinkCDT <= 0f)
				{
					this.cdts.ThinkCDT = 5f;
					this.animador.SetInteger("Skill", 1);
					return;
				}
				if (list2.Count > 0 && this.skillSet.usableSkill[2] && this.cdts.ThinkCDT <= 0f)
				{
					this.animador.SetInteger("Skill", 2);
					this.cdts.ThinkCDT = 5f;
					return;
				}
				if (this.skillSet.usableSkill[4] && this.cdts.ThinkCDT <= 0f)
				{
					this.animador.SetInteger("Skill", 4);
					this.cdts.ThinkCDT = 5f;
					return;
				}
				// When isNear reports 0, the character moves toward the target instead of
				// attacking.
				if (this.isNear(false) == 0)
				{
					this.moving.AICharacterMove(true, false);
					return;
				}
				if (this.cdts.AttackCDT <= 0f)
				{
					// A target in another row gets a flank attack (Flank 1, attackDown set) aimed
					// by attackDirection; the same row gets the forward Attack trigger.
					if (this.moving.target.moving.posY != this.moving.posY)
					{
						this.cdts.AttackCDT = 1.5f;
						this.FlipCharacter(this.attackDirection);
						this.animador.SetInteger("Flank", 1);
						this.attackDown = true;
						return;
					}
					else
					{
						
						this.FlipCharacter(this.attackDirection);
						this.cdts.AttackCDT = 1.5f;
						this.animador.SetTrigger("Attack");
						return;
					}
				}
			}
		}
		else
		{
			if (this.moving.covering)
			{
				if (!this.board.tutorialMode && (double)this.lastTimeDamaged > (double)Time.time - 3.0 && this.cdts.GuardCDT <= 0f && !this.moving.covering && this.myLastDamageReceived != null && this.myLastDamageReceived.Count > 0)
				{
					this.stats.guardCounter = 0;
					this.cdts.GuardCDT = 13f;
					this.moving.covering = true;
					this.animador.SetBool("Guard", true);
				}
				// After 4 guard hits, the guard drops, GuardCDT is capped at 10 (13 becomes 10),
				// and a nearby target receives an immediate counterattack with inmune set.
				if (this.moving.covering && this.stats.guardCounter >= 4)
				{
					this.moving.covering = false;
					this.animador.SetBool("Guard", false);
					this.cdts.GuardCDT = (float) Math.Min (cdts.GuardCDT, (float)10.0);
					this.stats.guardCounter = 0;
					if (this.isNear(false) != 0)
					{
						if (this.moving.target.moving.posY != this.moving.posY)
						{
							this.cdts.AttackCDT = 1.5f;
							this.FlipCharacter(this.attackDirection);
							this.animador.SetInteger("Flank", 1);
							this.attackDown = true;
						}
						else
						{
							this.FlipCharacter(this.attackDirection);
							this.cdts.AttackCDT = 1.5f;
							this.animador.SetTrigger("Attack");
						}
						this.counterAttack = true;
						this.inmune = true;
						return;
					}
				}
				else if (this.cdts.GuardCDT <= (float)10)
				{
					// When fewer than 4 hits have landed, the guard ends once GuardCDT, set to 13
					// on entry, has dropped to 10 or below.
					this.stats.guardCounter = 0;
					this.moving.covering = false;
					this.animador.SetBool("Guard", false);
					return;
				}
			}
		}
	}

	public void aiBossHandle()
	{
		// Same structure as aiHandle, without movement or basic attacks; the boss first turns to
		// face inward from its edge.
		if (!this.moving.isPerformingAction)
		{
			
			if (this.currentPhase == SphrinxController.SphrinxBossPhase.OnRightEdge)
			{
				this.FlipCharacter(InputController.InputDirection.Left);
			}
			else if (this.currentPhase == SphrinxController.SphrinxBossPhase.OnLeftEdge)
			{
				this.FlipCharacter(InputController.InputDirection.Right);
			}
			if ((UnityEngine.Object)this.moving.target == null || ((UnityEngine.Object)this.moving.target != null && this.moving.target.moving.death))
			{
				this.GetAggroTarget();
				return;
			}
			if ((UnityEngine.Object)this.moving.target.moving != null)
			{
				if (this.moving.target.moving.death)
				{
					this.GetAggroTarget();
					return;
				}
				this.searchTarget();
				// The edge switch becomes possible once bossRestCD has fully run down.
				bool flag = (double)this.bossRestCD <= 0.0f;
				List<CharacterController> list = new List<CharacterController>();
				List<CharacterController> list2 = new List<CharacterController>();
				bool isnearr = false;
				// Scans three rows, posY-1 to posY+1, ahead of the boss, so players beside the
				// boss's centre row also count.
				if (this.moving.facingRight)
				{
					for (int i = this.moving.posX + 1; i < this.board.tilesX; i++)
					{
						for (int j = -1; j <= 1; j++)
						{
							if (this.board.tiles[i, this.moving.posY + j].refGaOb != null && this.board.tiles[i, this.moving.posY + j].refGaOb.GetComponent<CharacterController>().typeCharacter == "P" && !this.board.tiles[i, this.moving.posY + j].refGaOb.GetComponent<CharacterController>().moving.death)
							{
								list.Add(this.board.tiles[i, this.moving.posY + j].refGaOb.GetComponent<CharacterController>());
								if (i == this.moving.posX + 1)
								{
									isnearr = true;
								}
							}
						}
					}
				}
				else
				{
					for (int i = 0; i <= this.moving.posX - 1; i++)
					{
						for (int j = -1; j <= 1; j++)
						{
							if (this.board.tiles[i, this.moving.posY + j].refGaOb != null && this.board.tiles[i, this.moving.posY + j].refGaOb.GetComponent<CharacterController>().typeCharacter == "P" && !this.board.tiles[i, this.moving.posY + j].refGaOb.GetComponent<CharacterController>().moving.death)
							{
								list.Add(this.board.tiles[i, this.moving.posY + j].refGaOb.GetComponent<CharacterController>());
								if (i == this.moving.posX - 1)
								{
									isnearr = true;
								}
							}
						}
					}
				}
				List<Pair<int, int>> list3 = this.skillSet.EffectSquare(1);
				for (int k = 0; k < list3.Count; k++)
				{
					if (this.board.ValidTile(list3[k].First, list3[k].Second) && this.board.tiles[list3[k].First, list3[k].Second].refGaOb != null && this.board.tiles[list3[k].First, list3[k].Second].refGaOb.GetComponent<CharacterController>().typeCharacter == "P")
					{
						list2.Add(this.board.tiles[list3[k].First, list3[k].Second].refGaOb.GetComponent<CharacterController>());
					}
				}
				Vector2 vector = new Vector2((float)this.moving.target.moving.posX, (float)this.moving.target.moving.posY);
				// The boss only aims left or right, never up or down.
				if (vector.x > (float)this.moving.posX)
				{
					this.attackDirection = InputController.InputDirection.Right;
				}
				else
				{
					this.attackDirection = InputController.InputDirection.Left;
				}
				// Flips currentPhase before firing BossBreak, so BossBreak claims tiles on the new
				// edge.
				if (!this.restAlreadyUsed && flag && this.skillSet.usableSkill[0] && this.cdts.ThinkCDT <= 0f)
				{
					if (currentPhase == SphrinxBossPhase.OnRightEdge)
					{
						currentPhase = SphrinxBossPhase.OnLeftEdge;
						
					} else
					{
						currentPhase = SphrinxBossPhase.OnRightEdge;
					}
					lastPhase = currentPhase;
					this.animador.SetTrigger("BossBreak");
					this.cdts.ThinkCDT = 5f;
					return;
				}
				if (isnearr && this.skillSet.usableSkill[3] && this.cdts.ThinkCDT <= 0f)
				{
					this.animador.SetInteger("Skill", 3);
					this.cdts.ThinkCDT = 5f;
					return;
				}
				if (list.Count > 0 && this.skillSet.usableSkill[1] && this.cdts.ThinkCDT <= 0f)
				{
					this.cdts.ThinkCDT = 5f;
					this.animador.SetInteger("Skill", 1);
					return;
				}
				if (list2.Count > 0 && this.skillSet.usableSkill[2] && this.cdts.ThinkCDT <= 0f)
				{
					this.animador.SetInteger("Skill", 2);
					this.cdts.ThinkCDT = 5f;
					return;
				}
				if (this.skillSet.usableSkill[4] && this.cdts.ThinkCDT <= 0f)
				{
					this.animador.SetInteger("Skill", 4);
					this.cdts.ThinkCDT = 5f;
					return;
				}
			}
		}
	}

	public void ExecuteAttack()
	{
		// Hits the two tiles ahead in the facing direction and marks them for 1.2; for example,
		// posX 3 facing right hits columns 4 and 5.
		this.animador.SetInteger("Flank", -1);
		if (this.moving.facingRight)
		{
			this.board.tileDamage(this.moving.posX + 1, this.moving.posY, this, false);
			this.board.tileDamage(this.moving.posX + 2, this.moving.posY, this, false);
			this.board.signArea(this.moving.posX + 1, this.moving.posY, 1.2f, 1);
			this.board.signArea(this.moving.posX + 2, this.moving.posY, 1.2f, 1);
		}
		else
		{
			this.board.tileDamage(this.moving.posX - 1, this.moving.posY, this, false);
			this.board.tileDamage(this.moving.posX - 2, this.moving.posY, this, false);
			this.board.signArea(this.moving.posX - 1, this.moving.posY, 1.2f, 1);
			this.board.signArea(this.moving.posX - 2, this.moving.posY, 1.2f, 1);
		}
		if (this.counterAttack)
		{
			this.counterAttack = false;
			this.inmune = false;
		}
	}

	public void ExecuteFlankAttack()
	{
		// Only Up and Down produce damage; with Left or Right, this just resets Flank and the
		// counter flags.
		if (this.attackDirection == InputController.InputDirection.Up)
		{
				this.board.tileDamage(this.moving.posX, this.moving.posY + 1, this, false);
				this.board.signArea(this.moving.posX, this.moving.posY + 1, 1.2f, 1);
		}
		else
		{
			if (this.attackDirection == InputController.InputDirection.Down)
			{
				this.board.tileDamage(this.moving.posX, this.moving.posY - 1, this, false);
				this.board.signArea(this.moving.posX, this.moving.posY - 1, 1.2f, 1);
			}
		}
		this.animador.SetInteger("Flank", -1);
		if (this.counterAttack)
		{
			this.counterAttack = false;
			this.inmune = false;
		}
	}

	public void ExecuteRightFlankAttack()
	{
		// Facing right this hits the row below (posY-1) and facing left the row above; it also
		// resets currentCombo. ExecuteLeftFlankAttack mirrors it.
		this.currentCombo = 0;
		this.animador.SetInteger("Flank", -1);
		if (this.moving.facingRight)
		{
			this.board.tileDamage(this.moving.posX, this.moving.posY - 1, this, false);
			this.board.signArea(this.moving.posX, this.moving.posY - 1, 1.2f, 1);
		}
		else
		{
			this.board.tileDamage(this.moving.posX, this.moving.posY + 1, this, false);
			this.board.signArea(this.moving.posX, this.moving.posY + 1, 1.2f, 1);
		}
		if (this.counterAttack)
		{
			this.counterAttack = false;
			this.inmune = false;
		}
	}

	public void ExecuteLeftFlankAttack()
	{
		this.animador.SetInteger("Flank", -1);
		if (this.moving.facingRight)
		{
			this.board.tileDamage(this.moving.posX, this.moving.posY + 1, this, false);
			this.board.signArea(this.moving.posX, this.moving.posY + 1, 1.2f, 1);
		}
		else
		{
			this.board.tileDamage(this.moving.posX, this.moving.posY - 1, this, false);
			this.board.signArea(this.moving.posX, this.moving.posY - 1, 1.2f, 1);
		}
		if (this.counterAttack)
		{
			this.counterAttack = false;
			this.inmune = false;
		}
	}

	public void ExecuteSkill(int skill)
	{
		// Clears Skill before delegating so the animator does not re-enter the skill; the modifier
		// is always 0 here.
		this.animador.SetInteger("Skill", -1);
		this.skillSet.ExecuteSkill(skill, 0, this.moving.target);
	}

	public void ExecuteObligedLevitation(int skillModifier)
	{
		// Runs skill 3 with a caller-given modifier and leaves the Skill parameter untouched.
		this.skillSet.ExecuteSkill(3, skillModifier, this.moving.target);
	}

	public void BossBreak()
	{
		// currentPhase has already been flipped by aiBossHandle; initialSetup false leaves the
		// transform where it is, so moving the model is left to BossJumpToPosition.
		switch (currentPhase)
		{
			case SphrinxController.SphrinxBossPhase.OnLeftEdge:
			this.GetMyPositionOnBoard(InputController.InputDirection.Left, false);
				break;
			case SphrinxController.SphrinxBossPhase.OnRightEdge:
				this.GetMyPositionOnBoard(InputController.InputDirection.Right, false);
				break;
		}
		this.skillSet.BossRest();
	}

	public void GetMyPositionOnBoard(InputController.InputDirection side, bool initialSetup)
	{
		// Any other side value leaves the board unchanged.
		if (side == InputController.InputDirection.Right || side == InputController.InputDirection.Left || side == InputController.InputDirection.None)
		{
			CharacterController.MyData myData;
			myData = new CharacterController.MyData ();
			// Snapshots the boss's own tile so the same data can be written into every tile of the
			// new footprint.
			myData.content = this.board.tiles [this.moving.posX, this.moving.posY].content;
			myData.refGaOb = this.board.tiles [this.moving.posX, this.moving.posY].refGaOb;
			myData.typeContent = this.board.tiles [this.moving.posX, this.moving.posY].typeContent;

			Debug.Log ("OBBEMEX DATA: " + myData.content + ", " + myData.refGaOb + ", " + myData.typeContent);
			this.everyTileTaken = true;
			int positionOffset = 0;
			// Clears the old footprint before posX changes, since GetReacheableTiles derives the
			// footprint from the current position.
			List<Pair<int, int>> list = this.GetReacheableTiles(0);
			for (int i = 0; i < list.Count; i++) {
				this.board.tiles[list[i].First, list[i].Second].content = string.Empty;
				this.board.tiles[list[i].First, list[i].Second].refGaOb = null;
				this.board.tiles[list[i].First, list[i].Second].typeContent = string.Empty;
			}
			switch (side)
			{
			case InputController.InputDirection.Right:
				// The right edge puts the boss in the last column with a +5 world offset, the left
				// edge in column 0 with -5, and None in the centre column.
				this.moving.posX = this.board.tilesX - 1;
				positionOffset = 5;
				break;
			case InputController.InputDirection.Left:
				this.moving.posX = 0;
				positionOffset = -5;
				break;
			case InputController.InputDirection.None:
				this.moving.posX = this.board.tilesX / 2;
				positionOffset = 0;
				break;
			}
			this.moving.posY = this.board.tilesY / 2;
			// At the centre column this is a 3x3 block; at an edge it is the whole column.
			list = this.GetReacheableTiles(0);
			string trace = string.Empty;
			for (int j = 0; j < list.Count; j++)
			{
				// If GetTile refuses a tile holding a character, a dead one is simply overwritten
				// and a living one is pushed away by MoveCharacter before being overwritten. Other
				// occupants leave result false.
				bool result = this.board.GetTile(list[j].First, list[j].Second, myData);
				if (!result)
				{
					GameObject gb = this.board.tiles[list[j].First, list[j].Second].refGaOb;
					if (gb != null && gb.GetComponent<CharacterController>() != null)
					{
						if (gb.GetComponent<CharacterController>().moving.death)
						{
							board.tiles [list [j].First, list [j].Second].content = myData.content;
							board.tiles [list [j].First, list [j].Second].refGaOb = myData.refGaOb;
							board.tiles [list [j].First, list [j].Second].typeContent = myData.typeContent;
							result = true;
						} else
						{
							CharacterController.MyData myData2 = new CharacterController.MyData();
							myData2.content = this.board.tiles[list[j].First, list[j].Second].content;
							myData2.refGaOb = this.board.tiles[list[j].First, list[j].Second].refGaOb;
							myData2.typeContent = this.board.tiles[list[j].First, list[j].Second].typeContent;
							CharacterController.MyData dataToMove = myData2;
							StartCoroutine(this.MoveCharacter(dataToMove));
							this.board.tiles[list[j].First, list[j].Second].content = myData.content;
							this.board.tiles[list[j].First, list[j].Second].refGaOb = myData.refGaOb;
							this.board.tiles[list[j].First, list[j].Second].typeContent = myData.typeContent;
							result = true;
						}
					}
				}
				this.everyTileTaken = (this.everyTileTaken && result);
				trace = trace + "TILE " + list[j].First + "," + list[j].Second + " taken = " + this.everyTileTaken + "\n";
			}
			Debug.Log (trace + "OBBEMEX SET POSITION");
			if (initialSetup)
			{
				// Only the initial placement snaps the transform; later moves leave that to
				// BossJumpToPosition.
				base.gameObject.transform.position = new Vector3(this.board.udW * (float)this.moving.posX + (float)positionOffset, base.gameObject.transform.position.y, this.board.udH * (float)this.moving.posY);
			}
		}
	}

	protected bool EnemiesNear()
	{
		// Looks at the column next to the boss on its inward side: +1 from the left edge, -1 from
		// the right. It returns true if any living "P" stands there.
		int num = 0;
		switch (this.currentPhase)
		{
		case SphrinxController.SphrinxBossPhase.OnLeftEdge:
			num = 1;
			break;
		case SphrinxController.SphrinxBossPhase.OnRightEdge:
			num = -1;
			break;
		}
		List<Pair<int, int>> list = this.GetReacheableTiles(num);
		bool result = false;
		for (int i = 0; i < list.Count; i++)
		{
			GameObject characterInTile = this.board.GetCharacterInTile(list[i].First, list[i].Second);
			if (characterInTile != null && characterInTile.GetComponent<CharacterController>() != null)
			{
				if (characterInTile.GetComponent<CharacterController>().typeCharacter == "P" && !characterInTile.GetComponent<CharacterController>().moving.death)
				{
					result = true;
				}
			}
		}
		return result;
	}

	protected List<Pair<int, int>> GetReacheableTiles(int offset)
	{
		List<Pair<int, int>> list = new List<Pair<int, int>>();
		// At the centre column, offset is ignored and the 3x3 block is returned without bounds
		// checks. Otherwise the whole column posX+offset is returned; for example, posX 7, offset
		// -1 and tilesY 5 give (6,0) to (6,4).
		if (this.moving.posX == this.board.tilesX / 2) {
			list.Add (new Pair<int, int> (moving.posX + 1, moving.posY + 1));
			list.Add (new Pair<int, int> (moving.posX + 1, moving.posY));
			list.Add (new Pair<int, int> (moving.posX + 1, moving.posY - 1));

			list.Add (new Pair<int, int> (moving.posX, moving.posY + 1));
			list.Add (new Pair<int, int> (moving.posX, moving.posY));
			list.Add (new Pair<int, int> (moving.posX, moving.posY - 1));

			list.Add (new Pair<int, int> (moving.posX - 1, moving.posY + 1));
			list.Add (new Pair<int, int> (moving.posX - 1, moving.posY));
			list.Add (new Pair<int, int> (moving.posX - 1, moving.posY - 1));
		} else
		{
			for (int i = 0; i < this.board.tilesY; i++)
			{
				list.Add(new Pair<int, int>(this.moving.posX + offset, i));
			}
		}
		return list;
	}


	protected List<Pair<int, int>> GetFrozenBubbleTiles()
	{
		List<Pair<int, int>> list = new List<Pair<int, int>>();
		// A 3x3 block over rows 2 to 4 at the current edge: columns 0 to 2 on the left, otherwise
		// the last three; on an 8-wide board that is 7, 6 and 5.
		if (this.currentPhase == SphrinxController.SphrinxBossPhase.OnLeftEdge)
		{
			
			for (int i = 0; i < 3; i++)
			{
				list.Add(new Pair<int, int>(i, 2));
				list.Add(new Pair<int, int>(i, 3));
				list.Add(new Pair<int, int>(i, 4));
			}
		}
		else
		{
			for (int j = this.board.tilesX - 1; j > this.board.tilesX - 4; j--)
			{
				list.Add(new Pair<int, int>(j, 2));
				list.Add(new Pair<int, int>(j, 3));
				list.Add(new Pair<int, int>(j, 4));
			}
		}
		return list;
	}

	private System.Collections.IEnumerator EffectAvoid(CharacterController actor)
	{
		while (!actor.moving.death)
		{
			yield return null;
		}
		yield break;
	}

	public void BossJumpToPosition()
	{
		// Uses moving.posX, so GetMyPositionOnBoard must already have moved the footprint. The ±5
		// offsets match those used for the initial placement.
		if (this.jumpMovement == null)
		{
			int positionOffset = 0;
			Vector3 destination;
			if (this.currentPhase == SphrinxController.SphrinxBossPhase.OnCenter)
			{
				destination = new Vector3(this.board.udW * (float)(this.board.tilesX / 2), base.gameObject.transform.position.y, this.board.udH * (float)this.moving.posY);
			}
			else
			{
				switch (this.currentPhase)
				{
				case SphrinxController.SphrinxBossPhase.OnLeftEdge:
					positionOffset = -5;
					break;
				case SphrinxController.SphrinxBossPhase.OnRightEdge:
					positionOffset = 5;
					break;
				}
				destination = new Vector3(this.board.udW * (float)this.moving.posX + (float)positionOffset, base.gameObject.transform.position.y, this.board.udH * (float)this.moving.posY);
			}
			this.jumpMovement = StartCoroutine(this.JumpToPosition(destination));
		}
	}

	private System.Collections.IEnumerator JumpToPosition(Vector3 destination)
	{
		float timeMoving = 0.0f;
		float timeToReachTarget = 1f;
		// The interpolation factor grows by deltaTime each frame and reaches 1 after about one
		// second, at which point Lerp returns the destination and the loop ends.
		while (gameObject.transform.position != destination)
		{
			timeMoving += Time.deltaTime / timeToReachTarget;
			transform.position = Vector3.Lerp (transform.position, destination, timeMoving);
			yield return null;
		}
		this.jumpMovement = null;
		yield break;
	}

	public void BossJumpEffect()
	{
		// Acts only in OnCenter: it claims the centre block, damages the EffectSquare(3) tiles
		// marked for 1.5, then ends EffectAvoid and applies the stunned state.
		if (this.currentPhase == SphrinxController.SphrinxBossPhase.OnCenter)
		{
			this.GetMyPositionOnBoard(InputController.InputDirection.None, false);
			List<Pair<int, int>> list = this.skillSet.EffectSquare(3);
			for (int i = 0; i < list.Count; i++)
			{
				this.board.tileDamage(list[i].First, list[i].Second, this, true);
				this.board.signArea(list[i].First, list[i].Second, 1.5f, 1);
			}
			base.StopCoroutine(base.conds.stun);
			base.conds.stun = null;
			base.conds.addAlteredState(CharacterConds.enumsStatus.stunned, 0f, 0f, 10f, false);
		}
	}

	private System.Collections.IEnumerator MoveCharacter(CharacterController.MyData data)
	{
		// Pushes a displaced character along its row, away from the boss's edge, until GetTile
		// accepts it there.
		int currentX = data.refGaOb.GetComponent<CharacterController>().moving.posX;
		int currentY = data.refGaOb.GetComponent<CharacterController>().moving.posY;
		GameObject target = data.refGaOb;
		int offset = 0;
		bool found = false;
		float timeMoving = 0f;
		float timeToReachTarget = 0f;
		if (this.currentPhase == SphrinxController.SphrinxBossPhase.OnLeftEdge)
		{
			offset = 1;
		}
		else
		{
			offset = -1;
		}
		// At the centre the push starts past the block: for a target left of the boss, the first
		// tile tried is its own x minus 4; to the right it is x plus 3.
		if (this.moving.posX == this.board.tilesX / 2) {
			if (target.GetComponent<CharacterController> ().moving.posX < this.moving.posX) {
				offset = -1;
				currentX += offset * 3;
			} else {
				offset = 1;
				currentX += offset * 2;
			}
		}
		while (this.board.ValidTile(currentX, currentY) && !found)
		{
			currentX += offset;
			if (this.board.GetTile(currentX, currentY, data))
			{
				found = true;
				// The slide lasts 0.08 s per tile travelled; for example, 3 tiles give 0.24 s. The
				// target's posX is updated at once, before the visual move.
				timeToReachTarget = 0.08f * Mathf.Abs(target.GetComponent<CharacterController>().moving.posX - currentX);
				target.GetComponent<CharacterController>().moving.posX = currentX;
			}
			// Each tile tried costs one frame.
			yield return null;
		}
		Vector3 destination = new Vector3(this.board.udW * (float)currentX, target.transform.position.y, this.board.udH * (float)currentY);
		Debug.Log ("Mandar a " + target.tag + " a la posicion " + currentX + ", " + currentY);
		while (target.transform.position != destination)
		{
			timeMoving += Time.deltaTime / timeToReachTarget;
			target.transform.position = Vector3.Lerp (target.transform.position, destination, timeMoving);
			yield return null;
		}
		yield break;
	}

	// Sounds List

	public void SLatigazoDobleSFX()
	{
		// Each sound method plays one slot of myAudios, loaded in Start from "SphrinxAudio", and
		// skips empty slots.
		if (myAudios [0]) {
			AudioController.current.audioPSW (myAudios [0], true);
		}
	}

	public void SDescansoSFX()
	{
		if (myAudios [1]) {
			AudioController.current.audioPSW (myAudios [1], true);
		}
	}

	public void STripleTornadoSFX()
	{
		if (myAudios [2]) {
			AudioController.current.audioPSW (myAudios [2], true);
		}
	}

	public void SColepteroSFX()
	{
		if (myAudios [3]) {
			AudioController.current.audioPSW (myAudios [3], true);
		}
	}

	public void SAullidoSFX()
	{
		if (myAudios [4]) {
			AudioController.current.audioPSW (myAudios [4], true);
		}
	}

	public void SLatigazoSFX()
	{
		if (myAudios [5]) {
			AudioController.current.audioPSW (myAudios [5], true);
		}
	}

	public void SMuerteSFX()
	{
		if (myAudios [6]) {
			AudioController.current.audioPSW (myAudios [6], true);
		}
	}

	public void SAleteoSFX()
	{
		if (myAudios [7]) {
			AudioController.current.audioPSW (myAudios [7], true);
		}
	}

	/// <summary>
	/// OnRightEdge is the boss's starting phase, OnLeftEdge the other side after a switch, and
	/// OnCenter selects the centre jump and block damage.
	/// </summary>
	protected enum SphrinxBossPhase
	{
		OnRightEdge,
		OnLeftEdge,
		OnCenter
	}
}
