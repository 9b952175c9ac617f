/*
 * Drives a Black Knight enemy on the tile board. Start builds its skill set and audio. Update
 * waits for the combat countdown to end, then ticks cooldowns, handles death and fading out, shows
 * or hides the guard shield, and expires the elemental mode; whenever the round cooldown runs out
 * it hands control to aiHandle. aiHandle picks one action per round in a fixed priority: element
 * skill, whirlpool dash four tiles ahead, stepping closer, then a melee or area attack. The
 * Execute methods apply the damage and read attackDirection and currentMode, so those must be set
 * first, as aiHandle and PerformAttack do. A boss knight finds a partner knight and gets a
 * one-time heal and stat boost when that partner dies.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlackKnightController : CharacterController
{

    //Comportamiento: Alterna entre fuego y agua cada 1 min. 
    //Envuelto en llamaradas (fuego) o chorros de agua a presion (agua) 
    private BlackKnightSkills skillSet;

    //Current modes:
    //  Fire
    //  Water
    //  None
    //Is there a main element in their attacks
    public BlackKnightController.BlackKnightMode currentMode;
    //Time for the elemental boost
    public float currentModeCD;

    protected bool initAttack;

    /// <summary>
    /// Partner knight, found by Update's scan of the active enemies while this knight is a boss;
    /// stays null until a match appears.
    /// </summary>
    protected CharacterController theOtherOne;
    protected bool theOtherOneDied;
    /// <summary>
    /// Guard so GetBuffed runs at most once, even though Update keeps checking the partner's death
    /// every frame.
    /// </summary>
    protected bool buffed;


    // Use this for initialization
    protected void Start()
    {
        // The steps run in this order because skillSet is built with board, which the earlier init
        // calls are expected to have prepared. The mode is forced to None so the first attacks
        // carry no element charge.
        initCharacter();
        LoadMyAudios("CaballeroNegroAudio");
        searchPosition();
        skillSet = new BlackKnightSkills(board, this);
        initAttack = false;
        controlledByAI = true;
        currentMode = BlackKnightController.BlackKnightMode.None;
        initUI();
    }


    protected virtual void Update()
    {
        if (boss)
        {
            // The scan repeats every frame until a partner is found. If several enemies match, the
            // last one in the list wins because the loop does not break.
            if (theOtherOne == null)
            {
                for (int i = 0; i < board.activeEnemies.Count; i++)
                {
                    if (board.activeEnemies[i].typeCharacter == "E" &&
                        board.activeEnemies[i].tag == "BlackKnight" &&
                        board.activeEnemies[i] != this)
                    {
                        theOtherOne = board.activeEnemies[i];
                    }
                }
            }
            else
            {
                // Fires once: GetBuffed sets buffed, so later frames skip this branch even though
                // the partner stays dead.
                if (theOtherOne.moving.death && !buffed)
                {
                    GetBuffed();
                }
            }
        }

        // Nothing below runs until the board exists and its combat start countdown has reached
        // zero.
        if ((board != null) && (board.startCombatCDT <= 0))
        {
            // First frame at zero hp: play the death and set a 1.5 s round delay. Once
            // moving.death is true, this branch is skipped, and the Off-mode branch below waits
            // out that delay before fading the body out.
            if ((stats.hp <= 0) && (!moving.death))
            {
                Death();
                cdts.RoundCDT = 1.5f;
            }
            else
            {
                if (board.boardMode == BoardController.syncMode.Off) //Fuera de combate
                {// cooldowns
                    cdts.cooldowns();
                    if ((stats.hp <= 0) && (moving.death))
                    {
                        // dissapearingEffectActive makes EnemyDissapear run only once after the
                        // 1.5 s delay set at death.
                        if (cdts.RoundCDT <= 0 && !dissapearingEffectActive)
                        {
                            EnemyDissapear();
                            dissapearingEffectActive = true;
                        }
                    }
                    else
                    {
                        if (board.GCP.gameBattle && !board.GCP.gamePaused)
                        {
                            // Any animator state other than IdleState counts as busy. aiHandle
                            // uses this to avoid starting a new action mid-animation.
                            moving.isPerformingAction = !animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState");


                            //Shows the shield only while guarding
                            if (moving.covering && shieldInstance != null && animador.GetCurrentAnimatorStateInfo(0).IsName("GuardState")) {
                                shieldInstance.GetComponent<HexagonShield>().AppearShield();
                            } else if (shieldInstance != null) {
                                shieldInstance.GetComponent<HexagonShield>().DisappearShield();
                            }

                            // The element timer is counted here with Time.deltaTime rather than
                            // through cdts.cooldowns, and only while a mode is active. For
                            // example, 60 s after PerformSkill sets Fire, the mode drops back to
                            // None.
                            if (currentMode != BlackKnightController.BlackKnightMode.None) {
                                if (currentModeCD <= 0) {
                                    currentMode = BlackKnightController.BlackKnightMode.None;
                                    // currentMode is reset before the call so ChangeElement maps
                                    // it to no VFX, cutting damage and no sound.
                                    ChangeElement();
                                }
                                else {
                                    currentModeCD -= Time.deltaTime;
                                }
                            }

                            if (cdts.RoundCDT <= 0)
                            {
                                // A boss always thinks. A non-boss skips thinking while
                                // tornadoFlyActive is set, and RoundCDT stays at or below zero, so
                                // it retries every frame until the flag clears.
                                if ((boss) ||
                                   (!boss && !tornadoFlyActive))
                                {
                                    aiHandle();
                                    // Rounds of AI run at most once per 0.8 s of RoundCDT,
                                    // whatever action aiHandle chose, including no action.
                                    cdts.RoundCDT = 0.8f;
                                }
                            }
                        }

                    }

                }
            }

        }

    }

    public void aiHandle()
    {
        // A busy knight only gets a round if it is guarding, so the guard can still be dropped
        // while the guard animation plays.
        if (!(moving.isPerformingAction) || moving.covering)
        {
            if (moving.target == null)
            {
                GetAggroTarget();
            }
            else
            {
                // A target without a moving component gets no action and no retarget this round.
                if (moving.target.moving != null)
                {
                    if (moving.target.moving.death)
                    {
                        GetAggroTarget();
                    }
                    else
                    {
                        searchTarget();

                        //Resets the vertical attack flags
                        if (!moving.isPerformingAction)
                        {
                            // After a vertical attack the up or down flags are cleared. The sprite
                            // is then re-flipped to its stored horizontal facing so later
                            // horizontal logic starts from a normal pose.
                            if (attackDown || attackUp)
                            {
                                attackDown = false;
                                attackUp = false;
                                if (moving.facingRight)
                                {
                                    FlipCharacter(InputController.InputDirection.Right);
                                }
                                else
                                {
                                    FlipCharacter(InputController.InputDirection.Left);
                                }
                            }
                        }

                        if (moving.covering)
                        {
                            // Guard ends when the guard counter is full, and GuardCDT is capped at
                            // 10 so the second rule below can apply on the next guard. Otherwise
                            // guard lasts only while GuardCDT stays above 10; for example, a
                            // GuardCDT of 12 keeps the guard up until it falls to 10.
                            if (stats.guardCounter >= stats.guardMax)
                            {
                                moving.covering = false;
                                animador.SetBool("Guard", false);
                                cdts.GuardCDT = Mathf.Min(cdts.GuardCDT, 10f);
                            }
                            else
                            {
                                if (cdts.GuardCDT <= 10f)
                                {
                                    moving.covering = false;
                                    animador.SetBool("Guard", false);
                                }
                            }
                        }
                        else
                        {
                            // If the target is on the side the knight is not facing, this round is
                            // spent only turning around; no attack or skill is chosen.
                            if ((moving.target.moving.posX > moving.posX && !moving.facingRight) ||
                                (moving.target.moving.posX < moving.posX && moving.facingRight))
                            {
                                flipCharacter();
                            }
                            else
                            {
                                // Player ("P") characters in the 3-tile lane ahead and in the
                                // 1-tile square around the knight. The lane gates the whirlpool
                                // and the square count chooses between the two attacks.
                                List<CharacterController> lane = new List<CharacterController>();
                                List<CharacterController> area = new List<CharacterController>();
                                bool canTornado = false;

                                //Black knight's formal area of attack
                                {
                                    List<Pair<int, int>> tiles = skillSet.EffectLane(3, 0);

                                    for (int i = 0; i < tiles.Count; ++i)
                                    {
                                        GameObject candidate = board.GetCharacterInTile(tiles[i].First, tiles[i].Second);
                                        if (candidate != null && candidate.GetComponent<CharacterController>().typeCharacter == "P")
                                        {
                                            lane.Add(candidate.GetComponent<CharacterController>());
                                        }
                                    }
                                }

                                //Black knight's area attack
                                {
                                    List<Pair<int, int>> tiles = skillSet.EffectSquare(1);

                                    for (int i = 0; i < tiles.Count; ++i)
                                    {
                                        GameObject candidate = board.GetCharacterInTile(tiles[i].First, tiles[i].Second);
                                        if (candidate != null && candidate.GetComponent<CharacterController>().typeCharacter == "P")
                                        {
                                            area.Add(candidate.GetComponent<CharacterController>());
                                        }
                                    }
                                }

                                //Whilrpool test
                                if (moving.facingRight)
                                {
                                    // The whirlpool dash lands exactly four tiles ahead in the
                                    // facing direction, on the same row, so that tile must be
                                    // free.
                                    canTornado = board.freeTile(moving.posX + 4, moving.posY);
                                }
                                else
                                {
                                    canTornado = board.freeTile(moving.posX - 4, moving.posY);
                                }

                                //Setting the attack direction
                                Vector2 diff = new Vector2(moving.target.moving.posX, moving.target.moving.posY);
                                //Same column
                                if (diff.x == moving.posX)
                                {
                                    if (diff.y > moving.posY) {
                                        attackDirection = InputController.InputDirection.Up;
                                    }
                                    else {
                                        attackDirection = InputController.InputDirection.Down;
                                    }
                                } else {
                                    if (diff.x > moving.posX)
                                    {
                                        attackDirection = InputController.InputDirection.Right;
                                    }
                                    else {
                                        attackDirection = InputController.InputDirection.Left;
                                    }
                                }

                                //Black knight think
                                //If he can use the skill, use it
                                if (enemyType != CharacterController.EnemyType.TypeA && skillSet.usableSkill[0] && cdts.ThinkCDT <= 0)
                                {
                                    animador.SetInteger("Skill", 0);
                                    cdts.ThinkCDT = 5f;
                                //His whirpool
                                } else if (canTornado && lane != null && lane.Count > 0 && skillSet.usableSkill[1] && cdts.ThinkCDT <= 0) {
                                    // A copy of the knight's current tile content is handed to
                                    // GetTile. The board can then place the knight at the landing
                                    // tile and report whether that move is possible.
                                    MyData tempTile = new CharacterController.MyData();
                                    tempTile.content = board.tiles[moving.posX, moving.posY].content;
                                    tempTile.refGaOb = board.tiles[moving.posX, moving.posY].refGaOb;
                                    tempTile.typeContent = board.tiles[moving.posX, moving.posY].typeContent;

                                    bool canMove = false;

                                    if (moving.facingRight)
                                    {
                                        canMove = board.GetTile(moving.posX + 4, moving.posY, tempTile);
                                    } else {
                                        canMove = board.GetTile(moving.posX - 4, moving.posY, tempTile);
                                    }

                                    if (canMove) {
                                        cdts.ThinkCDT = 5f;
                                        animador.SetInteger("Skill", 1);
                                    } else {
                                        // A failed landing still costs a 1.5 s think cooldown,
                                        // shorter than the 5 s after a successful cast, so the AI
                                        // tries again sooner.
                                        cdts.ThinkCDT = 1.5f;
                                    }
                                //If not, then move
                                }else if (isNear(false) == 0)
                                {
                                    //If the player is not in the melee attack area
                                    moving.AICharacterMove(true, false);
                                }
                                //If not, attack
                                else
                                {
                                    if (cdts.AttackCDT <= 0)
                                    {
                                        // The knight turns toward attackDirection first, which may
                                        // be Up or Down, because the Execute methods use
                                        // attackDirection to choose their tiles.
                                        FlipCharacter(attackDirection);

                                        // More than one player in the surrounding square triggers
                                        // the area attack (Attack2). One or none triggers the
                                        // single-tile attack, charged with the current element.
                                        if (area != null && area.Count > 1)
                                        {
                                            cdts.AttackCDT = 1.5f;
                                            animador.SetTrigger("Attack2");
                                        }
                                        else
                                        {
                                            cdts.AttackCDT = 1.5f;
                                            animador.SetTrigger("Attack");
                                            animador.SetInteger("Charge", (int)currentMode);
                                        }

                                        cdts.AttackCDT = 1.5f;
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Hits the single tile next to the knight in attackDirection; any value other than Up, Down or
    /// Left falls through to the right-hand tile. For hit 2, damage is piercing with a stun roll;
    /// other hits are cutting. Afterwards stats.attackType is left as cutting, whatever type
    /// ChangeElement set for the current mode.
    /// </summary>
    public void ExecuteMeleeAttack (int hit) {
        List<Pair<int, int>> area = new List<Pair<int, int>>();
        bool tileSet = false; ;

        if (attackDirection == InputController.InputDirection.Up) {
            area.Add(new Pair<int, int>(moving.posX, moving.posY + 1));
            tileSet = true;
        } else if (attackDirection == InputController.InputDirection.Down) {
            area.Add(new Pair<int, int>(moving.posX, moving.posY - 1));
            tileSet = true;
        } else if (attackDirection == InputController.InputDirection.Left) {
            area.Add(new Pair<int, int>(moving.posX - 1, moving.posY));
            tileSet = true;
        } else {
            area.Add(new Pair<int, int>(moving.posX + 1, moving.posY));
            tileSet = true;
        }

        if (tileSet) { 
            for (int i = 0; i < area.Count; ++i) {
                //White spinning attack
                if (hit == 2) {
                    stats.attackType = CharacterStats.DamageTypes.piercing;
                }
                else {
                    stats.attackType = CharacterStats.DamageTypes.cutting;
                }

                //Damaging player
                board.tileDamage(area[i].First, area[i].Second, this);

                //Melee swing vfx
                board.signArea(area[i].First, area[i].Second, 1.2f, 1);
                if (hit == 2) {
                    //Trying to get a stun condition
                    float roll = Random.Range(0, 100);
                    if (roll >= 75f) {
                        board.tileEffect(area[i].First, area[i].Second, this, CharacterConds.enumsStatus.stunned, 0f, 0f, 2f);
                    }
                }

                stats.attackType = CharacterStats.DamageTypes.cutting;

            }
        }
        
    }

    /// <summary>
    /// Damages and marks every tile of the one-tile square around the knight. It uses whatever
    /// stats.attackType currently holds and has no player check, because tileDamage is given each
    /// tile.
    /// </summary>
    public void ExecuteAreaAttack()
    {
        List<Pair<int, int>> area = new List<Pair<int, int>>();
        area = skillSet.EffectSquare(1);

        for (int i = 0; i < area.Count; ++i)
        {
            //Damaging player
            board.tileDamage(area[i].First, area[i].Second, this);
            
            //Melee swing vfx
            board.signArea(area[i].First, area[i].Second, 1.2f, 1);
        }
    }

    /// <summary>
    /// The finisher's shape depends on the element. Fire uses a 2-tile cone, vertical when
    /// attacking up or down. Water uses a 5-tile column or lane. In None mode the area list stays
    /// empty, so nothing is damaged or marked.
    /// </summary>
    public void ExecuteFinisher() {
        List<Pair<int, int>> area = new List<Pair<int, int>>();

        switch (currentMode)
        {
        case BlackKnightController.BlackKnightMode.Fire:
            if (attackDirection == InputController.InputDirection.Down || attackDirection == InputController.InputDirection.Up)
            {
                area = skillSet.EffectVerticalCone(2, attackDirection == InputController.InputDirection.Up);
            }
            else
            {
                area = skillSet.EffectCone(2);
            }
            break;
        case BlackKnightController.BlackKnightMode.Water:
            if (attackDirection == InputController.InputDirection.Down || attackDirection == InputController.InputDirection.Up)
            {
                area = skillSet.EffectColumn(5, 0, false, attackDirection == InputController.InputDirection.Up);
            }
            else
            {
                area = skillSet.EffectLane(5);
            }
            break;
        }

        for (int i = 0; i < area.Count; ++i)
        {
            //Damaging player
            board.tileDamage(area[i].First, area[i].Second, this);

            //Melee swing vfx
            board.signArea(area[i].First, area[i].Second, 1.5f, 1);
        }
    }

    /// <summary>
    /// Maps currentMode to a VFX element and a damage type: None is cutting, Fire piercing, Water
    /// blunt. The damage type changes even when no BlackKnightSkillsVFX component is present, but
    /// the visual and the charge sound only happen when it is. None plays no sound.
    /// </summary>
    public void ChangeElement() {
        //VFX Changes
        BlackKnightSkillsVFX.ActiveElement newActiveElement = BlackKnightSkillsVFX.ActiveElement.None;

        switch (currentMode)
        {
        case BlackKnightController.BlackKnightMode.None:
            newActiveElement = BlackKnightSkillsVFX.ActiveElement.None;
            stats.attackType = CharacterStats.DamageTypes.cutting;
            break;
        case BlackKnightController.BlackKnightMode.Fire:
            newActiveElement = BlackKnightSkillsVFX.ActiveElement.Fire;
            stats.attackType = CharacterStats.DamageTypes.piercing;
            break;
        case BlackKnightController.BlackKnightMode.Water:
            newActiveElement = BlackKnightSkillsVFX.ActiveElement.Water;
            stats.attackType = CharacterStats.DamageTypes.blunt;
            break;
        }

        BlackKnightSkillsVFX skillsVFXController = gameObject.GetComponent<BlackKnightSkillsVFX>();

        if (skillsVFXController != null)
        {
            skillsVFXController.ChangeElement(newActiveElement);

            //Sounds
            switch (newActiveElement) {
                case BlackKnightSkillsVFX.ActiveElement.Fire:
                    CargaFuegoSFX();
                    break;
                case BlackKnightSkillsVFX.ActiveElement.Water:
                    CargaAguaSFX();
                    break;
            }
        }
    }

    public void ExecuteSkill(int skill) {
        //Just in case, cancellation of that trigger
        animador.SetInteger("Skill", -1);
        // The skill is aimed at the current moving.target, which aiHandle keeps up to date. The
        // skill itself is carried out by skillSet.
        skillSet.ExecuteSkill(skill, 0, moving.target);
    }

    private void GetBuffed() {
        // Heals by the full hpMax on the knight's own tile. TypeB gains +20 attack and defense,
        // TypeC gains +20 technique and defense, and other types get only the heal.
        board.TileRawHeal(moving.posX, moving.posY, stats.hpMax, this);
        switch (enemyType)
        {
        case CharacterController.EnemyType.TypeB:
            stats.attack += 20;
            stats.defense += 20;
            break;
        case CharacterController.EnemyType.TypeC:
            stats.technique += 20;
            stats.defense += 20;
            break;
        }
        theOtherOneDied = true;
        buffed = true;
    }


    //     Overriden Methods
    public override void PerformAttack(int id)
    {
        // Both this and PerformSkill act only when the knight is standing still in IdleState, so
        // calls made mid-move or mid-animation are dropped.
        if (!moving.isMoving)
        {
            if (animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"))
            {
                if (moving.facingRight)
                {
                    attackDirection = InputController.InputDirection.Right;
                }
                else
                {
                    attackDirection = InputController.InputDirection.Left;
                }

                // id maps to a trigger name by adding one: id 1 fires "Attack2", id 2 "Attack3".
                // Id 0 or any negative id fires the plain "Attack" charged with the current
                // element.
                if (id > 0)
                {
                    animador.SetTrigger("Attack" + (id + 1));
                }
                else
                {
                    animador.SetTrigger("Attack");
                    Debug.Log("Current mode:" + (int)currentMode);
                    animador.SetInteger("Charge", (int)currentMode);
                }
            }
        }
    }

    public override void PerformSkill(int skillId, Skill.SkillToken tokenId)
    {
        if (!moving.isMoving)
        {
            if (animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"))
            {
                // Skill 0 steps the element None → Fire → Water → None and resets the timer to 60
                // s. Update only counts that timer while the mode is not None. This method does
                // not call ChangeElement itself.
                if (skillId == 0)
                {
                    switch (currentMode)
                    {
                    case BlackKnightController.BlackKnightMode.None:
                        currentMode = BlackKnightController.BlackKnightMode.Fire;
                        break;
                    case BlackKnightController.BlackKnightMode.Fire:
                        currentMode = BlackKnightController.BlackKnightMode.Water;
                        break;
                    case BlackKnightController.BlackKnightMode.Water:
                        currentMode = BlackKnightController.BlackKnightMode.None;
                        break;
                    }
                    currentModeCD = 60f;
                    skillSet.usableSkill[0] = true;
                    animador.SetInteger("Skill", 0);
                }
                else if (skillId == 1)
                {
                    // Unlike the AI path, a failed landing check here sets no think cooldown and
                    // plays no animation.
                    skillSet.usableSkill[1] = true;

                    MyData tempTile = new CharacterController.MyData();
                    tempTile.content = board.tiles[moving.posX, moving.posY].content;
                    tempTile.refGaOb = board.tiles[moving.posX, moving.posY].refGaOb;
                    tempTile.typeContent = board.tiles[moving.posX, moving.posY].typeContent;

                    bool canMove = false;

                    if (moving.facingRight)
                    {
                        canMove = board.GetTile(moving.posX + 4, moving.posY, tempTile);
                    }
                    else
                    {
                        canMove = board.GetTile(moving.posX - 4, moving.posY, tempTile);
                    }

                    if (canMove)
                    {
                        cdts.ThinkCDT = 5f;
                        animador.SetInteger("Skill", 1);
                    }
                }
            }
        }
    }



    //____________________________________________________________
    //------------------BlackKnight Character Audio Methods-----------------------
    //____________________________________________________________

    public void CargaAguaSFX()
    {
        // Each sound method indexes myAudios loaded in Start with a fixed slot, so that list must
        // hold at least 14 entries, up to index 13. Carga sounds play in any mode; the rest play
        // only in the mode their code checks.
        if (myAudios[0])
        {
            // A slot that is null in the list is skipped, so a missing clip is silent rather than
            // passed to the audio controller.
            AudioController.current.audioPSW(myAudios[0], true);
        }
    }
    public void CargaFuegoSFX()
    {
        if (myAudios[1])
        {
            AudioController.current.audioPSW(myAudios[1], true);
        }
    }

    public void CargaCaballeroNegroSFX()
    {
        if (myAudios[2])
        {
            AudioController.current.audioPSW(myAudios[2], true);
        }
    }

    public void ComboAguaSFX()
    {
        // Each Combo, Embestida and Torbellino sound comes in three variants, and only the one
        // matching currentMode plays. Calling all three from the same moment therefore yields one
        // sound.
        if (currentMode == BlackKnightMode.Water)
        {
            if (myAudios[3])
            {
                AudioController.current.audioPSW(myAudios[3], true);
            }
        }
    }
    public void ComboFuegoSFX()
    {
        if (currentMode == BlackKnightMode.Fire)
        {
            if (myAudios[4])
            {
                AudioController.current.audioPSW(myAudios[4], true);
            }
        }
    }


    public void ComboCaballeroNegroSFX()
    {
        if (currentMode == BlackKnightMode.None)
        {
            if (myAudios[5])
            {
                AudioController.current.audioPSW(myAudios[5], true);
            }
        }
    }

    public void EmbestidaAguaSFX()
    {
        if (currentMode == BlackKnightMode.Water)
        {
            if (myAudios[6])
            {
                AudioController.current.audioPSW(myAudios[6], true);
            }
        }
    }

    public void EmbestidaFuegoSFX()
    {
        if (currentMode == BlackKnightMode.Fire)
        {
            if (myAudios[7])
            {
                AudioController.current.audioPSW(myAudios[7], true);
            }
        }
    }

    public void EmbestidaCaballeroNegroSFX()
    {
        if (currentMode == BlackKnightMode.None)
        {
            if (myAudios[8])
            {
                AudioController.current.audioPSW(myAudios[8], true);
            }
        }
    }

    public void TorbellinoAguaSFX()
    {
        if (currentMode == BlackKnightMode.Water)
        {
            if (myAudios[9])
            {
                AudioController.current.audioPSW(myAudios[9], true);
            }
        }
    }

    public void TorbellinoFuegoSFX()
    {
        if (currentMode == BlackKnightMode.Fire)
        {
            if (myAudios[10])
            {
                AudioController.current.audioPSW(myAudios[10], true);
            }
        }
    }

    public void TorbellinoCaballeroNegroSFX()
    {
        if (currentMode == BlackKnightMode.None)
        {
            if (myAudios[11])
            {
                AudioController.current.audioPSW(myAudios[11], true);
            }
        }
    }

    /// <summary>
    /// The Geiser sounds have Water and Fire variants only, so in None mode neither plays.
    /// </summary>
    public void GeiserSFX()
    {
        if (currentMode == BlackKnightMode.Water)
        {
            if (myAudios[12])
            {
                AudioController.current.audioPSW(myAudios[12], true);
            }
        }
    }

    public void GeiserFuegoSFX()
    {
        if (currentMode == BlackKnightMode.Fire)
        {
            if (myAudios[13])
            {
                AudioController.current.audioPSW(myAudios[13], true);
            }
        }
    }

    /// <summary>
    /// Values are fixed because they are cast to int for the animator's "Charge" parameter and
    /// logged in PerformAttack. Reordering them would change which charge animation plays.
    /// </summary>
    public enum BlackKnightMode: int {
        None = 0,
        Fire = 1,
        Water = 2
    }
}
