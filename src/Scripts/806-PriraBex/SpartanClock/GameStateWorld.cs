/*
 * Runs the player-controlled world state. On entry it fills the shared GameInfo.current with
 * inventories and character stats found under the "GameStats" object and loads the dungeon scene
 * if it is not already active. It then binds to the movement component on the object tagged
 * "Player" and switches the main camera from battle to dungeon mode. Each update reads the axes
 * and face buttons and turns them into calls on that component (walking, pausing, ladder climbing,
 * crouching, skill and attack triggers) or hands control to the menu state. While the scene loads
 * asynchronously, the movement reference stays null and updates try to look the player up
 * themselves.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameStateWorld : GameState
{
	/// <summary>
	/// Movement component of the "Player" object. It stays null until LoadCharacter or the fallback
	/// lookup in OnStateUpdate sets it, and all input handling is skipped while it is null.
	/// </summary>
	public PCDungeonMovement movement;

	/// <summary>
	/// Layers that count as boundaries; touching any of them switches OnStateUpdate to the
	/// raycast-limited movement path.
	/// </summary>
	public LayerMask boundaryCheck;

	public bool isLimited;

	public bool isColliding;

	/// <summary>
	/// Results of the one-unit raycasts to the right and left, refreshed only while isLimited is
	/// true; otherwise they keep their last values.
	/// </summary>
	public bool right;

	public bool left;

	private BattleTransitions fadeFX;

	private int worldCharacterIndex;

	private Transform stats;

	public int stalosAtDoor;

	public LightningDoor lightningDoor;

	/// <summary>
	/// Copied into cooldown_ by ChangeCharacter; cooldown_ then counts down by frame time in
	/// OnStateUpdate while it is above zero.
	/// </summary>
	public float changeCooldown;

	private float cooldown_;

	/// <summary>
	/// Stick vectors shorter than this are zeroed. With deadZone 0.2, an input of (0.1, 0.1) has
	/// magnitude about 0.14 and produces no movement, but the raw axes still reach movHor and
	/// movVert.
	/// </summary>
	public float deadZone;

	public override void OnStateEnter()
	{
		// Forces normal game speed on entry, whatever scale the previous state left.
		Time.timeScale = 1f;
		GameInfo.current.gameState = GameInfo.GameState.World;
		GameInfo.current.cameraType = GameInfo.CameraType.Dungeon;
		GameInfo.current.battleFromMenu = false;
		// These lookups need "GameStats" to have a "PJStats" child holding each named child; a
		// missing object makes Find return null and the chained call throw.
		this.stats = GameObject.Find("GameStats").transform;
		GameInfo.current.playerInventory = this.stats.transform.Find("PJStats").Find("PlayerInventory").GetComponent<Inventory>();
		GameInfo.current.battleItems = this.stats.transform.Find("PJStats").Find("PlayerBattleItems").GetComponent<Inventory>();
		GameInfo.current.stalos = this.stats.Find("PJStats").Find("GSStalos").GetComponent<CharacterStats>();
		GameInfo.current.galina = this.stats.Find("PJStats").Find("GSGalina").GetComponent<CharacterStats>();
		GameInfo.current.berani = this.stats.Find("PJStats").Find("GSBerani").GetComponent<CharacterStats>();
		this.fadeFX = MainCameraController.mainCam.GetComponent<BattleTransitions>();
		// In another scene the player object does not exist yet, so LoadCharacter waits for the
		// sceneLoaded event and unsubscribes itself after its first run; otherwise it runs at
		// once.
		if (SceneManager.GetActiveScene().name != GameInfo.current.dungeonSceneName)
		{
			SceneManager.LoadSceneAsync(GameInfo.current.dungeonSceneName);
			SceneManager.sceneLoaded += this.LoadCharacter;
		}
		else
		{
			this.LoadCharacter();
		}
		// When returning from battle, the fade overlay starts fully opaque black before
		// StartFX(false) runs the transition.
		if (GameInfo.current.lastState == GameInfo.GameState.Battle)
		{
			this.fadeFX.black.color = new Color(0f, 0f, 0f, 1f);
			this.fadeFX.StartFX(false);
		}
		// Raises low hp to 1 so these members are never below one point in the world; for example,
		// -3 or 0.5 both become 1.
		if (GameInfo.current.stalos.hp < 1f)
		{
			GameInfo.current.stalos.hp = 1f;
		}
		if (GameInfo.current.galina.hp < 1f)
		{
			GameInfo.current.galina.hp = 1f;
		}
	}

	public override void OnStateUpdate()
	{
		// The whole update, including the fallback player lookup, is skipped while movement is
		// overridden.
		if (!GameInfo.current.isMovementOverridden)
		{
			if (this.movement)
			{
				// While galiboorCooldown is positive, no buttons or directions are handled; only
				// movHor and movVert are still written below.
				if (this.movement.galiboorCooldown <= 0f)
				{
					Vector2 vector = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
					if (vector.magnitude < this.deadZone)
					{
						vector = Vector2.zero;
					}
					// When touching a boundary, only moves away from a wall are allowed. A hit on
					// the left ray permits positive x, a hit on the right ray permits negative x,
					// and any other input pauses. If both rays hit, the right-hand check runs last
					// and decides the frame. If neither hits within one unit, no horizontal call
					// is made.
					this.isLimited = Physics2D.IsTouchingLayers(this.movement.myPolCol, this.boundaryCheck);
					if (this.isLimited)
					{
						this.right = Physics2D.Raycast(this.movement.transform.position, Vector3.right, 1f, this.boundaryCheck);
						this.left = Physics2D.Raycast(this.movement.transform.position, Vector3.left, 1f, this.boundaryCheck);
						if (this.left)
						{
							// Moves are refused while the base animator layer is landing,
							// crouching, using the skill or attacking. A positive respawnCooldown
							// also blocks Move, but unlike these states it does not cause
							// PauseMove.
							if (vector.x > 0f && !this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("LandingState") && !this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("CrouchingState") && !this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("LightingSkillState") && !this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("AttackState"))
							{
								if (this.movement.respawnCooldown <= 0f)
								{
									this.movement.Move(true);
								}
							}
							else
							{
								this.movement.PauseMove();
							}
						}
						if (this.right)
						{
							if (vector.x < 0f && !this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("LandingState") && !this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("CrouchingState") && !this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("LightingSkillState") && !this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("AttackState"))
							{
								if (this.movement.respawnCooldown <= 0f)
								{
									this.movement.Move(false);
								}
							}
							else
							{
								this.movement.PauseMove();
							}
						}
					}
					else if (vector.x < 0f && !this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("LandingState") && !this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("CrouchingState") && !this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("LightingSkillState") && !this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("AttackState"))
					{
						if (this.movement.respawnCooldown <= 0f)
						{
							this.movement.Move(false);
						}
					}
					else if (vector.x > 0f && !this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("LandingState") && !this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("CrouchingState") && !this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("LightingSkillState") && !this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("AttackState"))
					{
						if (this.movement.respawnCooldown <= 0f)
						{
							this.movement.Move(true);
						}
					}
					else
					{
						// Reached when x is zero after the dead zone or when a blocking animation
						// state is active.
						this.movement.PauseMove();
					}
					// Pushing up on a ladder climbs until onLadderTop is set, after which the
					// climb is held in place.
					if (this.movement.canClimb && vector.y > 0f)
					{
						if (!this.movement.onLadderTop)
						{
							this.movement.UpLadder();
						}
						else
						{
							this.movement.PauseLadder();
						}
					}
					// Climbing down needs isClimbing to be set already; pressing mandoA while
					// descending lets go of the ladder.
					if (this.movement.canClimb && vector.y < 0f && this.movement.isClimbing)
					{
						this.movement.DownLadder();
						if (Input.GetButtonDown("mandoA"))
						{
							this.movement.StopClimbing();
						}
					}
					// Crouching needs the player grounded, not climbing, and the raw horizontal
					// axis exactly zero. Holding down with any horizontal value does neither, and
					// every frame without down held calls StandUp.
					if (vector.y < 0f && !this.movement.isClimbing && this.movement.isGrounded)
					{
						if (Input.GetAxis("Horizontal") == 0f)
						{
							this.movement.Crouch();
						}
					}
					else
					{
						this.movement.StandUp();
					}
					// Holding still on a ladder pauses the climb, and mandoA then releases the
					// ladder and jumps.
					if (this.movement.canClimb && vector.y == 0f && this.movement.isClimbing)
					{
						this.movement.PauseLadder();
						if (Input.GetButtonDown("mandoA"))
						{
							this.movement.StopClimbing();
							this.movement.Jump();
						}
					}
					// Only a grounded "Stalos" in slot 0 gets a skill here, and the trigger is not
					// set again while its state is already playing.
					if (Input.GetButtonDown("mandoB"))
					{
						if (this.movement.isGrounded)
						{
							switch (GameInfo.current.currentParty.partyMembers[0])
							{
							case "Stalos":
								if (!this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("LightingSkillState"))
								{
									this.movement.anim.SetTrigger("LightingSkill");
								}
								break;
							case "Galina":
								break;
							case "Berani":
								break;
							}
						}
					}
					// No grounded check applies, so the menu opens from any movement state.
					if (Input.GetButtonDown("mandoY"))
					{
						AudioController.current.audioPSW(AudioController.current.interfaceAudio[5], true);
						FSM.currentState.ChangeState(FSM.State.Menu);
					}
					if (Input.GetButtonDown("mandoX"))
					{
						if (this.movement.isGrounded)
						{
							if (!this.movement.anim.GetCurrentAnimatorStateInfo(0).IsName("AttackState"))
							{
								this.movement.anim.SetTrigger("Attack");
							}
						}
					}
					// cooldown_ only ticks down on frames where galiboorCooldown allows input
					// handling.
					if (this.cooldown_ > 0f)
					{
						this.cooldown_ -= Time.deltaTime;
					}
				}
				// The raw axes, not the dead-zoned ones, are passed every frame the reference
				// exists, even during galiboorCooldown.
				this.movement.movVert = Input.GetAxis("Vertical");
				this.movement.movHor = Input.GetAxis("Horizontal");
			}
			else
			{
				// Fallback lookup for when the state is entered before the player exists. Any
				// exception from the lookup is logged, and the lookup is tried again on the next
				// update.
				try
				{
					this.movement = GameObject.FindGameObjectWithTag("Player").GetComponent<PCDungeonMovement>();
				}
				catch
				{
					Debug.Log("NO movement");
				}
			}
		}
	}

	public override void OnStateExit()
	{
		// The next state's entry logic can read this, in the same way OnStateEnter here checks for
		// Battle.
		GameInfo.current.lastState = GameInfo.GameState.World;
	}

	/// <summary>
	/// sceneLoaded handler. It does the same setup as the parameterless overload and also removes
	/// itself, so later scene loads do not run it again.
	/// </summary>
	private void LoadCharacter(Scene scene, LoadSceneMode mode)
	{
		this.movement = GameObject.FindGameObjectWithTag("Player").GetComponent<PCDungeonMovement>();
		this.movement.FacingCheck();
		MainCameraController.mainCam.GetComponent<BattleCamera>().enabled = false;
		MainCameraController.mainCam.GetComponent<DungeonCamera>().enabled = true;
		SceneManager.sceneLoaded -= this.LoadCharacter;
	}

	private void LoadCharacter()
	{
		this.movement = GameObject.FindGameObjectWithTag("Player").GetComponent<PCDungeonMovement>();
		this.movement.FacingCheck();
		MainCameraController.mainCam.GetComponent<BattleCamera>().enabled = false;
		MainCameraController.mainCam.GetComponent<DungeonCamera>().enabled = true;
	}

	/// <summary>
	/// Advances worldCharacterIndex, wrapping to 0 at the array end or at an empty slot. With
	/// members {"Stalos","Galina",""} and index 1, the next call lands on slot 2, which is empty,
	/// and wraps to 0. The flash and FacingCheck run only when the chosen member differs from slot
	/// 0.
	/// </summary>
	private void ChangeCharacter()
	{
		this.cooldown_ = this.changeCooldown;
		this.worldCharacterIndex++;
		if (this.worldCharacterIndex == GameInfo.current.currentParty.partyMembers.Length)
		{
			this.worldCharacterIndex = 0;
		}
		else if (GameInfo.current.currentParty.partyMembers[this.worldCharacterIndex] == string.Empty)
		{
			this.worldCharacterIndex = 0;
		}
		if (GameInfo.current.currentParty.partyMembers[0] != GameInfo.current.currentParty.partyMembers[this.worldCharacterIndex])
		{
			GameInfo.current.currentParty.dungeonCharacter = GameInfo.current.currentParty.partyMembers[this.worldCharacterIndex];
			ParticleSystem component = this.movement.transform.Find("SpawnParticles").Find("LightFlash2").GetComponent<ParticleSystem>();
			component.Play();
			this.movement.FacingCheck();
		}
	}
}
