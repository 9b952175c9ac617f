using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Assets.Scripts.Communication;

/// <summary>
/// Odritum as a normal enemy or, with boss set, standing off the board beside an edge column and
/// hitting that whole column inward.
/// </summary>
public class OdritumController : CharacterController {

    protected OdritumSkills skillSet; //specific skillSet for Odritum
    protected bool initAttack; //boolean weird used for attacking
	public bool bulwarkActive; //is Odritum in a Bulwark?
	public bool escaping; //is Odritum escaping this battle?
	public bool movementActive; //is Odritum moving now?
	public bool isMoving; //is Odritum moving right now
	public bool movementDown; //is Odritum going down to dissapear?
	public bool movementUp; //is Odritum going up to leave
    protected InputController.InputDirection bossCurrentSide; //current side of the "playfield" that odritum is
    protected OdritumBossPhase currentPhase; //current phase of the character (OnRightEdge, OnLeftEdge or OnCenter)

    protected float myVerticalPosition = Constantes.VALOR_EJE_Y; //real world coordinate of Odritum (y)
    protected float defaultVerticalPosition = Constantes.VALOR_EJE_Y; //real world coordinate of Odritum when moving up (y)
    protected OdritumBossPhase lastPhase; //oldPhase of the boss

    protected Coroutine jumpMovement; //used for boss mechanic
    protected float rockFallCD; //how much until we can do the falling rocks mechanic
    public GameObject bossFallingRocksPrefab; //visual effect for the boss ability

    protected float bossShakingCD; //cooldown of the boss shaking thingy
    protected enum OdritumBossPhase { OnRightEdge, OnLeftEdge, OnCenter}; //enum for OdritumBossPhase
    protected void Start () {
        initCharacter();
        LoadMyAudios("OdritumAudio");
        searchPosition ();
        skillSet = new OdritumSkills (board, this); //create skillSet
		initAttack = false; //unused variable, ignore
        maxCombo = 2;
        controlledByAI = true;
		initUI();
        if (boss)
        {
            currentPhase = OdritumBossPhase.OnRightEdge;
            lastPhase = OdritumBossPhase.OnRightEdge;
            GetMyPositionOnBoard(InputController.InputDirection.Right, true); //get my position on board and change the person position in the way it's represented
            // EffectAvoid only ends once moving.death is true, so conds.stun holds a running
            // coroutine for the whole fight.
            conds.stun = StartCoroutine(EffectAvoid(this)); //wait til the end of battle
            // Skill 1 starts locked for 20, rock fall waits 15 and the shake waits 30 after the
            // start.
            skillSet.currentSkillCooldown[1] = 20f; //Stability
            skillSet.usableSkill[1] = false; //Stability
            rockFallCD = 15f; //start cooldown (will be executed in a good moment)
            bossShakingCD = 30f;
        }
        if (board.tutorialMode) {
            stats.attack = 10;
            stats.defense = 10;
            stats.RefreshTempData ();
        }
	}
	
	protected virtual void Update () {
		// Nothing runs until the combat countdown reaches zero.
		if (board != null && board.startCombatCDT <= 0) {
			// Death() is expected to set moving.death; otherwise this branch repeats every frame
			// and keeps resetting RoundCDT to 1.5.
			if (stats.hp <= 0 && !moving.death) { 	//KO ?
                OdritumGoUp(); //go to top
                Death(); //sets his state to death
				cdts.RoundCDT = 1.5f; //cd to dissapear
                
			} else {
                if (board.boardMode == BoardController.syncMode.Off)
                {
                    cdts.cooldowns(); //reduce all available cooldowns
                    if (boss)
                    {
                        if (EnemiesNear())
                        {
                            // While a living player is in reach, the rock fall timer is held at 5
                            // and never ticks. Rock fall only fires after 5 seconds with nobody in
                            // that column.
                            rockFallCD = 5f;
                        }
                        else
                        {
                            if (rockFallCD > 0)
                                rockFallCD -= Time.deltaTime;
                        }
                        if (bossShakingCD > 0)
                            bossShakingCD -= Time.deltaTime;
                    }
                    if (stats.hp <= 0 && moving.death)
                    { //dead?
                        // Disappears once, 1.5 after death; the flag stops a second EnemyDissapear
                        // call.
                        if (cdts.RoundCDT <= 0 && !dissapearingEffectActive)
                        {
                            EnemyDissapear();
                            dissapearingEffectActive = true;
                        }
                        else
                        {
                            if (movementUp)
                            {
                                // The step is per frame, not per second, and is clamped at the
                                // default height.
                                myVerticalPosition += 0.1f; //move up a little bit (for the lolz)
                                if (myVerticalPosition >= Constantes.VALOR_EJE_Y)
                                {
                                    myVerticalPosition = Constantes.VALOR_EJE_Y;
                                    movementActive = false;
                                    OdritumEscapeReset(); //modify the booleans to say he has arrived to his destination
                                }
                                transform.position = new Vector3(board.udW * moving.posX, myVerticalPosition, board.udH * moving.posY); //update the position according to the previously applied modification
                            }
                        }
                    }
                    else if (board.GCP.gameBattle && !board.GCP.gamePaused)
                    { //this time he's not dead, go combat mode now!
                        // The AI treats anything other than the animator state "IdleState" on
                        // layer 0 as busy. Renaming that state would stall every decision.
                        moving.isPerformingAction = !animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"); //if you're not idle then that means he's doing something, so let him
                        // In test mode or a tutorial pause, the AI is switched off, not just
                        // skipped.
                        if (!board.testMode && !(board.tutorialMode && board.tutorialPause))
                        {
                            // AI decisions are suspended while the escape movement runs.
                            if (movementActive == false)
                            {
                                if (cdts.RoundCDT <= 0)
                                { //if wait time is over, then let him roll
                                    if (boss)
                                        aiBossHandle();
                                    else if (!tornadoFlyActive)
                                        aiHandle();
                                    // A decision is taken at most every 0.8.
                                    cdts.RoundCDT = 0.8f;
                                }
                            } else if(movementDown) 
                            {
                                // Sinks per frame; the escape resolves once y falls below the
                                // absolute world height 98.07.
                                myVerticalPosition -= 0.04f; //move down (for the lolz)
                                transform.position = new Vector3(board.udW * moving.posX, myVerticalPosition, board.udH * moving.posY); //update the position according to the previously applied modification
                                if (myVerticalPosition < 98.07f)
                                {
                                    OdritumEscapeReset(); //modify the booleans to say he has arrived to his destination
                                    OdritumEscape(); //run resolution for battle escape
                                }
                            }
                        }
                        else
                            controlledByAI = false;
                    }
                }
			}
		}
	}

	public void aiHandle() {
		// The covering case gets through even mid-animation, so the guard can be dropped while an
		// action plays.
		if ((!moving.isPerformingAction || moving.covering)) { //if he's not doing anything special then let's see what we can do
            if (!moving.isPerformingAction)
            {
                // A flank attack sets attackDown and turns him up or down. This restores his
                // left/right facing before the next decision.
                if (attackDown || attackUp)
                {
                    attackDown = false;
                    attackUp = false;

                    if (moving.facingRight == true)
                        FlipCharacter(InputController.InputDirection.Right);
                    else
                        FlipCharacter(InputController.InputDirection.Left);
                }
            }
			if (moving.target == null) //no target = get a target!
				GetAggroTarget ();
			else if(moving.target.moving != null) {
				if (moving.target.moving.death) { //target is dead? get a new target
					GetAggroTarget ();
				} else {
					searchTarget(); //search my target on the board
					if (!bulwarkActive) {
						List<CharacterController> EffectSquareTargets = new List<CharacterController> (); //get all characters we can see
						List<Pair<int,int>> effectSquare = skillSet.EffectSquare (1);
						for (int i = 0; i < effectSquare.Count; i++) {
							GameObject go = board.GetCharacterInTile (effectSquare [i].First, effectSquare [i].Second);
							if (go != null && go.GetComponent<CharacterController>() != null && go.GetComponent<CharacterController> ().typeCharacter == "P")
								EffectSquareTargets.Add (go.GetComponent<CharacterController>()); //if it's a character, then add it as an option
						}
						Vector2 tpos = new Vector2 (moving.target.moving.posX, moving.target.moving.posY); //get their posX and posY
						if (tpos.x == moving.posX) { //see if we can do a flank attack
							if (tpos.y > moving.posY)
								attackDirection = InputController.InputDirection.Up;
							else
								attackDirection = InputController.InputDirection.Down;
						} else if (tpos.x > moving.posX)
							attackDirection = InputController.InputDirection.Right;
						else
							attackDirection = InputController.InputDirection.Left;
						// He starts guarding only if hit in the last 3 seconds and GuardCDT is
						// ready; GuardCDT is set to 13.
						if (!board.tutorialMode && lastTimeDamaged > Time.time - 3 && cdts.GuardCDT <= 0 && !moving.covering && myLastDamageReceived != null && myLastDamageReceived.Count > 0) { //prepare covering (maybe)
							stats.guardCounter = 0;
							cdts.GuardCDT = 13;
							moving.covering = true;
                            animador.SetBool("Guard", true);
						} else if (moving.covering) { // alright he's covering, let's see what he'll do
							// Exactly 25% hp does not end the guard. GuardCDT is capped at 10 so
							// the next guard is not delayed longer than that.
							if (stats.guardCounter >= stats.guardMax || stats.hp < stats.hpMax * 0.25f) { //no guard or low hp? recover!
								moving.covering = false;
                                animador.SetBool("Guard", false);
								stats.guardCounter = 0;
								cdts.GuardCDT = Math.Min (cdts.GuardCDT, 10);
							} else if (cdts.GuardCDT <= 10) { //if hasn't been able to cover after so long time, then finish covering
								moving.covering = false;
                                stats.guardCounter = 0;
                                animador.SetBool("Guard", false);

                            }
                        } else if (!board.tutorialMode && !boss && stats.hp < stats.hpMax * 0.25f && skillSet.usableSkill[4] == true) {
							animador.SetInteger ("Skill", 4);

                        } else if (moving.target.moving.posX > moving.posX && !moving.facingRight || moving.target.moving.posX < moving.posX && moving.facingRight) {
							flipCharacter ();
						} else if (!board.tutorialMode && stats.hp > stats.hpMax * 0.5f && skillSet.odritumAura != OdritumSkills.OdritumAura.Offensive) {
							animador.SetInteger ("Skill", 5);
							cdts.ThinkCDT = 3f;
						} else if (!board.tutorialMode && stats.hp < stats.hpMax * 0.5f && skillSet.odritumAura != OdritumSkills.OdritumAura.Defensive) {
							animador.SetInteger ("Skill", 6);
							cdts.ThinkCDT = 3f;
						} else if (!board.tutorialMode && skillSet.usableSkill [1] == true && cdts.ThinkCDT <= 0) {
							cdts.ThinkCDT = 5f;
							animador.SetInteger ("Skill", 1);
						} else if (EffectSquareTargets.Count > 1 && skillSet.usableSkill [0] == true && cdts.ThinkCDT <= 0) {
							cdts.ThinkCDT = 5f; //cooldown on this so odritum wont get crazy
							animador.SetInteger ("Skill", 0);
						} else if (isNear(false) == 0) {
							moving.AICharacterMove(true, false); //moves closer to the enemy
						} else if (!board.tutorialMode && moving.target.conds.HasAlteredState (CharacterConds.enumsStatus.sickness) == false && skillSet.usableSkill [2] == true && cdts.ThinkCDT <= 0) {
							cdts.ThinkCDT = 5f;
							animador.SetInteger ("Skill", 2);
						} else if (!board.tutorialMode && moving.target.conds.HasAlteredState (CharacterConds.enumsStatus.weakness) == false && skillSet.usableSkill [3] == true && cdts.ThinkCDT <= 0) {
							cdts.ThinkCDT = 5f;
							animador.SetInteger ("Skill", 3);
						} else if (cdts.AttackCDT <= 0) { //let's attack cause it's the only thing he can do
                            // Same row means a plain attack. Otherwise the flank animation starts
                            // and attackDown marks it so the facing is restored on the next tick.
                            if (moving.target.moving.posY == moving.posY)
                            {//flank attack, 4 directions
                                FlipCharacter(attackDirection); //flip character
                                animador.SetTrigger("Attack"); //execute animation
                                cdts.AttackCDT = 1.5f; //set attack cooldown
                            }
                            else
                            {
                                FlipCharacter(attackDirection); //flip character
                                // ExecuteFlankAttack sets this back to -1 when the animator calls
                                // it.
                                animador.SetInteger("Flank", 1);
                                attackDown = true;
                                cdts.AttackCDT = 1.5f;
                            }
                        }
					}
				}
			}
		}
	}

    public void aiBossHandle()
    {
        if ((!moving.isPerformingAction || moving.covering))
        { //if he's not doing anything special then let's see what we can do
            if (currentPhase != OdritumBossPhase.OnCenter)
            {
                if (!moving.isPerformingAction)
                {
                    switch (currentPhase) //flip attack
                    {
                        case OdritumBossPhase.OnRightEdge:
                            FlipCharacter(InputController.InputDirection.Left);
                            break;
                        case OdritumBossPhase.OnLeftEdge:
                            FlipCharacter(InputController.InputDirection.Right);
                            break;
                    }
                }
                if (moving.target == null)
                { //no target = get a target!
                    GetAggroTarget();
                }
                else if (moving.target.moving != null)
                {
                    if (moving.target.moving.death)
                    {
                        GetAggroTarget();
                    }
                    else
                    { //normal behavior
                        searchTarget(); //search my target on the board
                        if (!bulwarkActive)
                        {
                            Vector2 tpos = new Vector2(moving.target.moving.posX, moving.target.moving.posY); //get their posX and posY
                            if (tpos.x > moving.posX)
                                attackDirection = InputController.InputDirection.Right;
                            else
                                attackDirection = InputController.InputDirection.Left;
                            // Order sets the priority: shake, then rock fall, then skill 1, then
                            // auras, and melee only when players are in reach.
                            if (bossShakingCD <= 0)
                            {
                                cdts.ThinkCDT = 5f;
                                bossShakingCD = 30f;
                                animador.SetTrigger("BossShaking");
                                // lastPhase is deliberately left unchanged here; the center branch
                                // reads it to choose the exit side.
                                currentPhase = OdritumBossPhase.OnCenter;
                                GetMyPositionOnBoard(InputController.InputDirection.None,false);
                            }
                            else if (rockFallCD <= 0)
                            {
                                cdts.ThinkCDT = 5f;
                                rockFallCD = 5f;
                                animador.SetTrigger("RockFall");
                            }
                            else if (skillSet.usableSkill[1] == true && cdts.ThinkCDT <= 0)
                            {
                                cdts.ThinkCDT = 5f;
                                animador.SetInteger("Skill", 1);
                            }
                            else if (stats.hp > stats.hpMax * 0.5f && skillSet.odritumAura != OdritumSkills.OdritumAura.Offensive)
                            {
                                animador.SetInteger("Skill", 5);
                                cdts.ThinkCDT = 3f;
                            }
                            else if (stats.hp < stats.hpMax * 0.5f && skillSet.odritumAura != OdritumSkills.OdritumAura.Defensive)
                            {
                                animador.SetInteger("Skill", 6);
                                cdts.ThinkCDT = 3f;
                            }
                            
                            else if (EnemiesNear())
                            {
                                if (skillSet.usableSkill[2] == true && cdts.ThinkCDT <= 0)
                                {
                                    cdts.ThinkCDT = 5f;
                                    animador.SetInteger("Skill", 2);
                                }
                                else if (skillSet.usableSkill[3] == true && cdts.ThinkCDT <= 0)
                                {
                                    cdts.ThinkCDT = 5f;
                                    animador.SetInteger("Skill", 3);
                                }
                                else if (cdts.AttackCDT <= 0)
                                {
                                    animador.SetTrigger("Attack");
                                    cdts.AttackCDT = 1.5f; //set attack cooldown
                                }
                            }
                        }
                    }
                }
            } else { //need to GET OUT FROM THE CENTER LIKE NOW if he's in the center
                // Waits for the previous jump coroutine to finish, so two jumps never run at once.
                if (!moving.isPerformingAction && jumpMovement == null)
                {
                    // Reset again here, so the next 30 second wait starts when he leaves the
                    // center, not when he entered it.
                    bossShakingCD = 30f;
                    // lastPhase still holds the edge he had before entering the center, so he
                    // lands on the opposite edge. For example: right edge, shake to center, then
                    // left edge.
                    switch (lastPhase) //flip attack so we can change the side of the script
                    {
                        case OdritumBossPhase.OnLeftEdge:
                            currentPhase = OdritumBossPhase.OnRightEdge;
                            lastPhase = currentPhase;
                            GetMyPositionOnBoard(InputController.InputDirection.Right,false);
                            // The same trigger as the shake to the center is reused for the jump
                            // to the new edge.
                            animador.SetTrigger("BossShaking"); //jump to the other side and change values
                            break;
                        case OdritumBossPhase.OnRightEdge:
                            currentPhase = OdritumBossPhase.OnLeftEdge;
                            lastPhase = currentPhase;
                            GetMyPositionOnBoard(InputController.InputDirection.Left,false);
                            animador.SetTrigger("BossShaking"); //jump to the other side and change values
                            break;
                    }
                }
            }
        }
    }

    public void ExecuteMeleeAttack() { //executes an attack using his simple attack
        if (!boss)
        {
            if (attackDirection == InputController.InputDirection.Up)
            {
                board.tileDamage(moving.posX, moving.posY + 1, this);
                board.signArea(moving.posX, moving.posY + 1, 1.2f, 1);
            }
            else if (attackDirection == InputController.InputDirection.Down)
            {
                board.tileDamage(moving.posX, moving.posY - 1, this);
                board.signArea(moving.posX, moving.posY - 1, 1.2f, 1);
            }

            else if (attackDirection == InputController.InputDirection.Left)
            {
                board.tileDamage(moving.posX - 1, moving.posY, this);
                board.signArea(moving.posX - 1, moving.posY, 1.2f, 1);
            }
            else
            {
                board.tileDamage(moving.posX + 1, moving.posY, this);
                board.signArea(moving.posX + 1, moving.posY, 1.2f, 1);
            }
        }else //boss attack
        {
            // He stands on the edge column, so the attack lands one column inward: column 1 from
            // the left edge, tilesX - 2 from the right. In the center phase the offset stays 0.
            int offset = 0; //offset where the special attack will be
            switch (currentPhase) //position of attack
            {
                case OdritumBossPhase.OnLeftEdge:
                    offset = 1;
                    break;
                case OdritumBossPhase.OnRightEdge:
                    offset = -1;
                    break;
            }
            List<Pair<int, int>> effectSquare = GetReacheableTiles(offset); //effect from offset
            for (int i = 0; i < effectSquare.Count; i++)
            {
                board.tileDamage(effectSquare[i].First, effectSquare[i].Second, this); //do damage there
                board.signArea(effectSquare[i].First, effectSquare[i].Second, 1.2f, 1); //sign the area
            }
        }
    }
	public void ExecuteFlankAttack() { //mostly similar to ExecuteMeleeAttack with a little variation, called from the animator
		animador.SetInteger ("Flank", -1);
        if (attackDirection == InputController.InputDirection.Up)
        {
            board.tileDamage(moving.posX, moving.posY + 1, this);
			// The flank hit also stuns the tile's occupant for 5.
			board.tileEffect (moving.posX,  moving.posY + 1, this, CharacterConds.enumsStatus.stunned, 0,0,5f); //flank stun
            board.signArea(moving.posX, moving.posY + 1, 1.2f, 1);
        }
        else if (attackDirection == InputController.InputDirection.Down)
        {
            board.tileDamage(moving.posX, moving.posY - 1, this);
			board.tileEffect (moving.posX,  moving.posY - 1, this, CharacterConds.enumsStatus.stunned, 0,0,5f); //flank stun
            board.signArea(moving.posX, moving.posY - 1, 1.2f, 1);
        }
	}

    public void ExecuteSkill(int skill) { //called from animator to cast skill
        // Reset before casting so the animator does not start the same skill again.
        animador.SetInteger("Skill", -1);
		skillSet.ExecuteSkill (skill,0,moving.target); //use skill
	}
    /// <summary>
    /// Animator events can pass only an int: 0 = None, 1 = Offensive, 2 = Defensive. Other values
    /// change nothing but still reset Skill.
    /// </summary>
    public void ChangeAura(int newAura) { //used to change aura (good for animator)
        switch (newAura)
        {
            case 0:
                skillSet.ChangeAura(OdritumSkills.OdritumAura.None);
                break;
            case 1:
                skillSet.ChangeAura(OdritumSkills.OdritumAura.Offensive);
                break;
            case 2:
                skillSet.ChangeAura(OdritumSkills.OdritumAura.Defensive);
                break;
        }
		animador.SetInteger ("Skill",-1);
    }
	/// <summary>
	/// In the tutorial, a hit that would bring hp to 0 or below is ignored completely, not clamped.
	/// With hp 5, a hit of 5 does nothing and a hit of 4 leaves 1.
	/// </summary>
	public override void modifyHealth(float damageTemp, CharacterController attacker, bool interrupts, GameObject hitTypePrefab) { //special function for modifying hp
		if (board.tutorialMode) { //don't kill him on tutorials
			if (stats.hp - damageTemp > 0) { //is damage too high?
                base.modifyHealth(damageTemp, attacker, interrupts, hitTypePrefab);
            }
        } else
        {
            base.modifyHealth(damageTemp, attacker, interrupts, hitTypePrefab);
        }
    }

    /// <summary>
    /// Setting movementActive here suspends the AI in Update while he sinks.
    /// </summary>
    public void OdritumStartEscape() //called from animator, when he's in a good position to start escaping
    {
        OdritumGoDown();
        movementActive = true;
    }
    public void OdritumGoDown() //togle booleans to move
    {
        isMoving = true;
        movementDown = true;
        movementUp = false;
    }
    public void OdritumGoUp() //togle booleans to move
    {
        isMoving = true;
        movementDown = false;
        movementUp = true;
    }
    public void OdritumEscapeReset() //stop consuming extra resources
    {
        isMoving = false;
        movementDown = false;
        movementUp = false;
    }

    protected void OdritumLeaveBattle()
    {
    }

	/// <summary>
	/// Moves the boss's board footprint: clears the whole column he occupied, picks the new column
	/// and middle row, then claims every tile of the new column with the saved content.
	/// </summary>
	protected void GetMyPositionOnBoard(InputController.InputDirection side, bool initialSetup) { //gets Odritum position on the board. Needs a direction to know where to look
        if (side == InputController.InputDirection.Right || side == InputController.InputDirection.Left || side == InputController.InputDirection.None)
        {
            // The backup must be read before the loop below clears these tiles; it is what
            // board.GetTile writes into the new column afterwards.
            CharacterController.MyData myLastPosition = new CharacterController.MyData()
            {
                content = board.tiles[moving.posX, moving.posY].content, //get a backup of my position
                refGaOb = board.tiles[moving.posX, moving.posY].refGaOb,
                typeContent = board.tiles[moving.posX, moving.posY].typeContent
            };
            bool canMove = true; //if more than 1 side is available, then we're fucked
            // The ±5 world units put the model beyond the board edge, while the tiles sit on the
            // edge column. It is only applied on initial setup; later moves get their visual
            // offset from BossJumpToPosition.
            int xOffset = 0; //this allows me to represent Odritum outside the board with no problems
            List<Pair<int, int>> myReacheableTiles = GetReacheableTiles(0); //remove Odritum from the board
            for (int i = 0; i < myReacheableTiles.Count; i++)
            {
                board.tiles[myReacheableTiles[i].First, myReacheableTiles[i].Second].content = string.Empty;
                board.tiles[myReacheableTiles[i].First, myReacheableTiles[i].Second].refGaOb = null;
                board.tiles[myReacheableTiles[i].First, myReacheableTiles[i].Second].typeContent = string.Empty;
            }
            switch (side)
            {
                case InputController.InputDirection.Right:
                    moving.posX = board.tilesX - 1; //Odritum is on the right side
                    xOffset = 5;
                    break;
                case InputController.InputDirection.Left:
                    moving.posX = 0; //Odritum is on the left side
                    xOffset = -5;
                    break;
                case InputController.InputDirection.None:
                    // Integer division: 7 columns give column 3, 8 give column 4.
                    moving.posX = board.tilesX / 2; //Odritum is on the middle
                    xOffset = 0;
                    break;
            }
            moving.posY = board.tilesY / 2;
            myReacheableTiles = GetReacheableTiles(0); //calculate Odritum effect again
            for (int i = 0; i < myReacheableTiles.Count; i++)
            {
                // The && short-circuits, so once one GetTile returns false the remaining tiles of
                // the column are not requested.
                canMove = canMove && board.GetTile(myReacheableTiles[i].First, myReacheableTiles[i].Second, myLastPosition); //check if I can move to any of the tiles
            }
            if (initialSetup)
                gameObject.transform.position = new Vector3(board.udW * moving.posX + xOffset, gameObject.transform.position.y, board.udH * moving.posY);
        }
    }
    protected bool EnemiesNear() //returns a boolean telling if our enemies are near or not
    {
        // Same inward shift as the boss attack, so "near" means a player is standing in the column
        // his melee hits.
        int offset = 0; //offset where odritum is "pretending" to be
        switch (currentPhase)
        {
            case OdritumBossPhase.OnLeftEdge:
                offset = 1;
                break;
            case OdritumBossPhase.OnRightEdge:
                offset = -1;
                break;
        }
        List<Pair<int, int>> effectSquare = GetReacheableTiles(offset); //get effect from odritum position (pretending)
        bool enemyFound = false;
        for (int j = 0; j < effectSquare.Count; j++)
        {
            GameObject go = board.GetCharacterInTile(effectSquare[j].First, effectSquare[j].Second); //find characters around odritum
            if (go != null && go.GetComponent<CharacterController>() != null && go.GetComponent<CharacterController>().typeCharacter == "P" && go.GetComponent<CharacterController>().moving.death == false)
                enemyFound = true; //found alive players
        }
        return enemyFound; //return if found or not
    }

    /// <summary>
    /// One tile per row in column posX + offset, so the list always has tilesY entries. An offset
    /// of 1 or -1 reaches one column inward from an edge.
    /// </summary>
    protected List<Pair<int,int>> GetReacheableTiles(int offset) { //this is Odritum special situation, he can reach all tiles on the opposite side sice he's not within the board
        List<Pair<int, int>> retVal = new List<Pair<int, int>>();
        for (int i = 0; i < board.tilesY; i++)
        {
            retVal.Add(new Pair<int, int>(moving.posX + offset, i));
        }
        return retVal;
    }

    /// <summary>
    /// Yields every frame until the actor dies.
    /// </summary>
    IEnumerator EffectAvoid(CharacterController actor) {
		while (!actor.moving.death) { // lo que atrasa el proceso de llamar el dialogo..
			yield return null;
		}
	}

    public void BossRockFall() //called from boss animator so he can do the falling rocks skill
    {
        skillSet.FallingRocks();
    }
    public void BossJumpToPosition() { //called from animator to jump with the effect of the boss
        // Ignored while a jump is still running.
        if (jumpMovement == null)
        {
            int offset = 0;
            switch (currentPhase)
            {
                case OdritumBossPhase.OnLeftEdge:
                    // These ±5 match the xOffset in GetMyPositionOnBoard, so after the jump the
                    // model sits outside the board next to the new edge column.
                    offset = -5;
                    break;
                case OdritumBossPhase.OnRightEdge:
                    offset = 5;
                    break;
            }
            Vector3 newPos = new Vector3(board.udW * moving.posX + offset, gameObject.transform.position.y, board.udH * moving.posY);
            jumpMovement = StartCoroutine(JumpToPosition(newPos));
        }
    }
    private IEnumerator JumpToPosition(Vector3 destination) //effect of the boss leaving the center point
    {
        float timeMoving = 0;
        float timeToReachTarget = 1;
        // Lerp starts from the current position each frame while t grows by deltaTime per second.
        // After 1 second t reaches 1, Lerp returns exactly the destination and the loop ends.
        while (gameObject.transform.position != destination)
        {
            timeMoving += Time.deltaTime / timeToReachTarget;
            transform.position = Vector3.Lerp(transform.position, destination, timeMoving);
            yield return null;
        }
        // Cleared so BossJumpToPosition and the center exit in aiBossHandle can run again.
        jumpMovement = null;
    }
    public void BossShacking() {//represents an effect of the boss crusing the center of the playfield, affecting every character that's close to the center
        // Only hurts while standing in the center; EffectSquare(4) is the area around him.
        if (currentPhase == OdritumBossPhase.OnCenter)
        {
            List<Pair<int, int>> effectSquare = skillSet.EffectSquare(4);
            for (int i = 0; i < effectSquare.Count; i++)
            {
                board.tileDamage(effectSquare[i].First, effectSquare[i].Second, this, true);
                board.signArea(effectSquare[i].First, effectSquare[i].Second, 1.5f, 1);
            }
        }
    }
    public void BarridoFuriosoSFX()
    {
        // Each effect plays only if its clip was loaded; the index follows EAudioOdritum, which
        // must match the order of the "OdritumAudio" set.
        if (myAudios[(int)EAudioOdritum.barridoSFX])
        {
            AudioController.current.audioPSW(myAudios[(int)EAudioOdritum.barridoSFX], true);
        }
    }
    public void TemblorSFX()
    {
        if (myAudios[(int)EAudioOdritum.temblor])
            AudioController.current.audioPSW(myAudios[(int)EAudioOdritum.temblor], true);
    }
    public void BaluarteEspinosoSFX()
    {
        if (myAudios[(int)EAudioOdritum.baluarte])
            AudioController.current.audioPSW(myAudios[(int)EAudioOdritum.baluarte], true);
    }
    public void HuidaSFX()
    {
        if (myAudios[(int)EAudioOdritum.huida])
            AudioController.current.audioPSW(myAudios[(int)EAudioOdritum.huida], true);
    }
    public void AuraOfensivaSFX()
    {
        if (myAudios[(int)EAudioOdritum.offAura])
            AudioController.current.audioPSW(myAudios[(int)EAudioOdritum.offAura], true);
    }
    public void AuraDefensivaSFX()
    {
        if (myAudios[(int)EAudioOdritum.deffAura])
            AudioController.current.audioPSW(myAudios[(int)EAudioOdritum.deffAura], true);
    }
    public void CastigoArmasSFX()
    {
        if (myAudios[(int)EAudioOdritum.castigoArmas])
            AudioController.current.audioPSW(myAudios[(int)EAudioOdritum.castigoArmas], true);
    }
    public void CastigoArmaduraSFX()
    {
        if (myAudios[(int)EAudioOdritum.castigoArmadura])
            AudioController.current.audioPSW(myAudios[(int)EAudioOdritum.castigoArmadura], true);
    }

    public void OdritumRecibirDanioSFX()
    {
        if (myAudios[(int)EAudioOdritum.recDan])
            AudioController.current.audioPSW(myAudios[(int)EAudioOdritum.recDan], true);
    }
    public void OdritumMuerteSFX()
    {
        if (myAudios[(int)EAudioOdritum.death])
            AudioController.current.audioPSW(myAudios[(int)EAudioOdritum.death], true);
    }
}
