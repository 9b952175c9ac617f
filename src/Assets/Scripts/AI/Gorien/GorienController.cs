/*
 * Runs one Gorien enemy on the board. Start builds the GorienSkills set, loads the GorienAudio
 * clips and sets a two-hit combo. Update then handles death and removal, the boss pairing in which
 * a boss revives its partner, and the guard shield visuals. It also calls aiHandle whenever
 * RoundCDT has run out, resetting it to 0.8. aiHandle acts only by setting animator parameters
 * (Skill, Flank, Attack, Guard). The public Execute methods, ResetByDamage and the sound methods
 * apply damage on board tiles, clear those parameters and play myAudios slots by index, sharing
 * cdts, moving and currentCombo with the AI.
 */
using System;
using UnityEngine;

public class GorienController : CharacterController {
    protected bool initAttack;
    protected GorienSkills skillSet;
    public GameObject gorienBiteEffect;
    /// <summary>
    /// Update clears this once the vigour altered state is gone; while it is true, aiHandle never
    /// picks skill 3.
    /// </summary>
    public bool strenghtened;
    /// <summary>
    /// Lets aiHandle pick skill 2 when this is the only Gorien left; Start forces it off for
    /// bosses.
    /// </summary>
    public bool canCallOtherGoriens;
    /// <summary>
    /// Boss partner: an enemy other than this one with typeCharacter "E" and tag Gorien in
    /// board.activeEnemies, searched for on each frame while the field is null.
    /// </summary>
    protected CharacterController theOtherOne;
    /// <summary>
    /// theOtherOneDied and reviveTheOtherOneCounter form the revive timer: the first frame the
    /// partner is seen dead sets the flag and 20 seconds, and later frames count down by
    /// Time.deltaTime.
    /// </summary>
    protected bool theOtherOneDied;
    protected float reviveTheOtherOneCounter;

    // Start is called before the first frame update
    protected void Start() {
        this.initCharacter();
        this.LoadMyAudios("GorienAudio");
        this.searchPosition();
        this.skillSet = new GorienSkills(this.board, this);

        this.initAttack = false;
        // Combo limit read by ExecuteAttack: the second consecutive bite is the one that passes
        // the final-hit flag.
        this.maxCombo = 2;
        // Stays false until Update finds the battle running outside test mode and outside a
        // tutorial pause.
        this.controlledByAI = false;

        this.initUI();

        if (this.boss){
            this.canCallOtherGoriens = false;
        }
    }

    // Update is called once per frame
    protected virtual void Update() {
        if(this.boss) {
            //Bosses will search for the other if it is not assigned.
            //If the other dies, it is resurrected with full health after 20 seconds.
            if (this.theOtherOne == null){
                // Every match overwrites the field, so with several candidates the last one in the
                // list becomes the partner.
                for(int i = 0; i < this.board.activeEnemies.Count; i++) {
                    if (this.board.activeEnemies[i].typeCharacter == "E" && this.board.activeEnemies[i].tag == "Gorien" && this.board.activeEnemies[i] != this){
                        this.theOtherOne = this.board.activeEnemies[i];
                    }
                }
            } else {
                // The countdown only advances while the partner stays dead; if it comes back by
                // another path, theOtherOneDied stays set and the remaining time carries over to
                // its next death.
                if (this.theOtherOne.moving.death){
                    if (this.theOtherOneDied){
                        if (this.reviveTheOtherOneCounter <= 0){
                            this.theOtherOne.Resurrect(this.theOtherOne.stats.hpMax);
                            // Besides reviving the partner, the boss heals its own tile by its own
                            // hpMax.
                            this.board.TileRawHeal(this.moving.posX, this.moving.posY, this.stats.hpMax, this);
                            this.theOtherOneDied = false;
                        } else {
                            this.reviveTheOtherOneCounter -= Time.deltaTime;
                        }
                    } else {
                        this.theOtherOneDied = true;
                        this.reviveTheOtherOneCounter = 20;
                    }
                }
            }
        }
        // Nothing below runs until the board's start-of-combat countdown has finished.
        if (this.board.startCombatCDT <= 0) {
            // First frame at zero hp: bosses go through GorienBossFakeDeath instead of Death, and
            // in both cases RoundCDT of 1.5 delays the disappearance handled below.
            if (this.stats.hp <= 0 && !this.moving.death) {
                if (this.boss) {
                    this.GorienBossFakeDeath();
                    this.cdts.RoundCDT = 1.5f;
                } else {
                    Death();
                    this.cdts.RoundCDT = 1.5f;
                }
            } else {
                // Cooldowns and AI only tick while the board's sync mode is Off.
                if (this.board.boardMode == BoardController.syncMode.Off) {
                    this.cdts.cooldowns();
                    if (this.stats.hp <= 0 && this.moving.death) {
                        if (this.boss){
                            // A dead boss is removed only once a partner exists and is dead too;
                            // dissapearingEffectActive keeps the removal to a single run.
                            if (this.cdts.RoundCDT <= 0 && !this.dissapearingEffectActive && this.theOtherOne != null && this.theOtherOne.moving.death) {
                                Debug.Log("DISSAPEAR DE BOSS");
                                this.GorienBossRealDeath();
                                this.EnemyDissapear();
                                this.dissapearingEffectActive = true;
                            }
                        } else {
                            if (this.cdts.RoundCDT <= 0 && !this.dissapearingEffectActive) {
                                Debug.Log("DISSAPEAR NORMAL");
                                this.EnemyDissapear();
                                this.dissapearingEffectActive = true;
                            }
                        }
                    } else {
                        //Aqui se produce la AI del Enemigo.
                        if (this.board.GCP.gameBattle && !this.board.GCP.gamePaused) {
                            // Drops the strengthened flag once the vigour state has worn off,
                            // which makes skill 3 available to aiHandle again.
                            if (!this.conds.HasAlteredState(CharacterConds.enumsStatus.vigour) && this.strenghtened)
                                this.strenghtened = false;
                            // Any layer-0 state other than IdleState, or a transition, counts as
                            // busy; aiHandle then only acts while guarding.
                            this.moving.isPerformingAction = (!this.animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState") || this.animador.IsInTransition(0));
                            // The shield shows only while covering and once the animator has
                            // reached GuardState; in every other case it is hidden.
                            if (this.moving.covering && this.shieldInstance != null){
                                if(this.animador.GetCurrentAnimatorStateInfo(0).IsName("GuardState")) {
                                    this.shieldInstance.GetComponent<HexagonShield>().AppearShield();
                                } else {
                                    this.shieldInstance.GetComponent<HexagonShield>().DisappearShield();
                                }
                            } else if (this.shieldInstance != null) {
                                this.shieldInstance.GetComponent<HexagonShield>().DisappearShield();
                            }

                            // In tutorial mode the Gorien is kept at full health every frame.
                            if (this.board.tutorialMode) {
                                this.stats.hp = this.stats.hpMax;
                            }
                                
                            // AI control is off in test mode and during tutorial pauses; otherwise
                            // aiHandle runs once RoundCDT reaches zero and RoundCDT is then reset
                            // to 0.8.
                            if (!this.board.testMode) {
                                if (this.board.tutorialMode && this.board.tutorialPause) {
                                    this.controlledByAI = false;
                                } else {
                                    this.controlledByAI = true;
                                    if (this.cdts.RoundCDT <= 0) {
                                        // Non-bosses skip their turn while tornadoFlyActive is
                                        // set; bosses ignore it.
                                        if (this.boss || (!this.boss && !this.tornadoFlyActive)) {
                                            aiHandle();
                                            this.cdts.RoundCDT = 0.8f;
                                        }
                                    }
                                }
                            } else {
                                this.controlledByAI = false;
                            }
                                
                        }
                    }
                }
            }
        }
    }
        
    /// <summary>
    /// Picks at most one action per call by setting animator parameters, and only while idle or
    /// guarding. A missing or dead target leads to GetAggroTarget and nothing else that turn.
    /// Otherwise the Gorien turns to face the target along X, then tries in order: raise guard,
    /// keep or drop guard, skill 2, skill 3, move, skill 1, skill 0, a flank attack on another row,
    /// or a basic attack.
    /// </summary>
    public void aiHandle() {
        if (!this.moving.isPerformingAction || this.moving.covering) {
            if(this.moving.target == null) {
                GetAggroTarget();
            } else if(this.moving.target.moving != null) {
                if(this.moving.target.moving.death) {
                    GetAggroTarget();
                } else {
                    searchTarget();

                    if (((this.moving.target.moving.posX > this.moving.posX) && !this.moving.facingRight) || ((this.moving.target.moving.posX < this.moving.posX) && this.moving.facingRight)) {
                        flipCharacter();
                    }
                    
                    // Guard is raised when damage was taken within the last 3 seconds, GuardCDT
                    // has run out and the last-damage list is non-empty. GuardCDT is set to 13 and
                    // guard drops once it falls to 10 or less, so a guard lasts at most the time
                    // GuardCDT takes to fall by 3.
                    if (this.lastTimeDamaged > (Time.time - 3) && this.cdts.GuardCDT <= 0 && !this.moving.covering && this.myLastDamageReceived != null && this.myLastDamageReceived.Count > 0) {
                        this.stats.guardCounter = 0;
                        this.cdts.GuardCDT = 13;
                        this.moving.covering = true;
                        this.animador.SetBool("Guard", true);
                    } else {
                        if(this.moving.covering) {
                            // A full guardCounter breaks the guard early and caps the remaining
                            // cooldown at 10, so for example 12.4 becomes 10.
                            if (this.stats.guardCounter >= this.stats.guardMax) {
                                this.moving.covering = false;
                                this.animador.SetBool("Guard", false);
                                this.cdts.GuardCDT = Math.Min(this.cdts.GuardCDT, 10f);
                            } else if(this.cdts.GuardCDT <= 10f) {
                                this.moving.covering = false;
                                this.animador.SetBool("Guard", false);
                            }
                        } else {
                            // Counts every active enemy tagged Gorien, this one included, so a
                            // count of 1 means it is alone.
                            int enemigos = 0;
                            for (int i = 0; i < this.board.activeEnemies.Count; i++)
                                if (this.board.activeEnemies[i].tag == "Gorien")
                                    enemigos++;

                            // Neither summon nor strengthen is used in tutorial mode, and both
                            // share ThinkCDT with the close-range skills, so using one blocks all
                            // four for 5 of ThinkCDT.
                            if (!this.board.tutorialMode && this.canCallOtherGoriens && enemigos == 1 && this.skillSet.usableSkill[2] && this.cdts.ThinkCDT <= 0) {
                                this.cdts.ThinkCDT = 5f;
                                this.animador.SetInteger("Skill", 2);
                            } else if (!this.board.tutorialMode && enemigos >= 3 && !this.strenghtened && this.skillSet.usableSkill[3] && this.cdts.ThinkCDT <= 0) {
                                this.cdts.ThinkCDT = 5f;
                                this.animador.SetInteger("Skill", 3);
                            } else if(isNear(false) == 0) {
                                // When isNear(false) returns 0 the Gorien moves instead of
                                // attacking.
                                this.moving.AICharacterMove(true);
                            } else {
                                // At distance 0 on the same row, skill 1 takes priority over skill
                                // 0, and the target's tile is marked with signArea before the
                                // animation is set.
                                if(CalculateDistance(this.moving.target) == 0 && this.moving.posY == this.moving.target.moving.posY && this.skillSet.usableSkill[1] && this.cdts.ThinkCDT <= 0) {
                                    this.cdts.ThinkCDT = 5;
                                    this.board.signArea(this.moving.target.moving.posX, this.moving.target.moving.posY, 1.2f, 1);
                                    this.animador.SetInteger("Skill", 1);
                                } else if(CalculateDistance(this.moving.target) == 0 && this.moving.posY == this.moving.target.moving.posY && this.skillSet.usableSkill[0] && this.cdts.ThinkCDT <= 0) {
                                    this.cdts.ThinkCDT = 5;
                                    this.animador.SetInteger("Skill", 0);
                                }
                                else if(this.moving.target.moving.posY != this.moving.posY) {
                                    if(this.cdts.AttackCDT <= 0) {
                                        this.cdts.AttackCDT = 1.5f;
                                        // A flank attack on another row sets Flank to 1 when the
                                        // target has a greater posY and the Gorien faces right, or
                                        // a smaller posY while it faces left, and to 0 in the
                                        // other two cases; it shares AttackCDT 1.5 with the basic
                                        // attack.
                                        if(this.moving.target.moving.posY > this.moving.posY) {
                                            if(this.moving.facingRight) {
                                                this.animador.SetInteger("Flank", 1);
                                            } else {
                                                this.animador.SetInteger("Flank", 0);
                                            }
                                        } else {
                                            if(this.moving.facingRight) {
                                                this.animador.SetInteger("Flank", 0);
                                            } else {
                                                this.animador.SetInteger("Flank", 1);
                                            }
                                        }
                                    }

                                } else if (this.cdts.AttackCDT <= 0) {
                                    // Reached on the target's row when neither close-range skill
                                    // was used: a basic attack, at most once per 1.5 of AttackCDT.
                                    this.cdts.AttackCDT = 1.5f;
                                    this.animador.SetTrigger("Attack");
                                }

                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the Skill parameter that aiHandle set and restarts the combo. GorienSkills then runs
    /// the chosen skill on the current target, with 1 as its second argument.
    /// </summary>
    public void ExecuteSkill(int skill) {
        this.currentCombo = 0;
        this.animador.SetInteger("Skill", -1);
        this.skillSet.ExecuteSkill(skill, 1, this.moving.target);
    }

    /// <summary>
    /// Each call is one bite on the tile in front: posX+1 facing right, posX-1 facing left. The
    /// bite that brings currentCombo to maxCombo passes true as the last damage argument, then the
    /// count restarts. With maxCombo 2, the first bite passes false, and the second passes true and
    /// resets to 0. Tutorial mode uses tileRawDamage with 1 instead of tileDamage.
    /// </summary>
    public void ExecuteAttack() {
        this.animador.SetInteger("Flank", -1);
        this.currentCombo++;
        if(this.gorienBiteEffect != null) {
            this.gorienBiteEffect.GetComponent<Animator>().SetTrigger("Bite");
        }

        if (this.moving.facingRight) {
            if (this.board.tutorialMode) {
                this.board.tileRawDamage(this.moving.posX+1, this.moving.posY, this, 1, this.currentCombo >= this.maxCombo);
            } else {
                this.board.tileDamage(this.moving.posX+1, this.moving.posY, this, this.currentCombo >= this.maxCombo);
            }
            this.board.signArea(this.moving.posX + 1, this.moving.posY, 1.2f, 1);
        } else {
            if (this.board.tutorialMode) {
                this.board.tileRawDamage(this.moving.posX-1, this.moving.posY, this, 1, this.currentCombo >= this.maxCombo);
            } else {
                this.board.tileDamage(this.moving.posX-1, this.moving.posY, this, this.currentCombo >= this.maxCombo);
            }
            this.board.signArea(this.moving.posX - 1, this.moving.posY, 1.2f, 1);
        }
        if (this.currentCombo >= this.maxCombo) {
            this.currentCombo = 0;
        }
    }

        /// <summary>
        /// Hits the tile one row off: posY-1 when facing right, posY+1 when facing left. The combo
        /// is reset, and in tutorial mode false is passed as the final-hit flag.
        /// </summary>
        public void ExecuteRightFlankAttack() {
            this.currentCombo = 0;
            this.animador.SetInteger("Flank", -1);
            if(this.moving.facingRight) {
                if (this.board.tutorialMode) {
                    this.board.tileRawDamage(this.moving.posX, this.moving.posY - 1, this, 1, false);
                } else {
                    this.board.tileDamage(this.moving.posX, this.moving.posY - 1, this);
                }
                this.board.signArea(this.moving.posX, this.moving.posY - 1, 1.2f, 1);
            } else {
                if (this.board.tutorialMode) {
                    this.board.tileRawDamage(this.moving.posX, this.moving.posY + 1, this, 1, false);
                } else {
                    this.board.tileDamage(this.moving.posX, this.moving.posY + 1, this);
                }
                this.board.signArea(this.moving.posX, this.moving.posY + 1, 1.2f, 1);
            }
            if(this.gorienBiteEffect != null) {
                this.gorienBiteEffect.GetComponent<Animator>().SetTrigger("Bite");
            }
        }

        /// <summary>
        /// Uses the opposite rows to ExecuteRightFlankAttack: posY+1 facing right, posY-1 facing
        /// left.
        /// </summary>
        public void ExecuteLeftFlankAttack() {
            this.currentCombo = 0;
            this.animador.SetInteger("Flank", -1);
            if(this.moving.facingRight) {
                if (this.board.tutorialMode) {
                    this.board.tileRawDamage(this.moving.posX, this.moving.posY + 1, this, 1, false);
                } else {
                    this.board.tileDamage(this.moving.posX, this.moving.posY + 1, this);
                }
                this.board.signArea(this.moving.posX, this.moving.posY + 1, 1.2f, 1);
            } else {
                if (this.board.tutorialMode) {
                    this.board.tileRawDamage(this.moving.posX, this.moving.posY - 1, this, 1, false);
                } else {
                    this.board.tileDamage(this.moving.posX, this.moving.posY - 1, this);
                }
                this.board.signArea(this.moving.posX, this.moving.posY - 1, 1.2f, 1);
            }
            if(this.gorienBiteEffect != null) {
                this.gorienBiteEffect.GetComponent<Animator>().SetTrigger("Bite");
            }
        }

        /// <summary>
        /// Cancels any queued action: after the damage sound it restarts the combo and clears the
        /// pending Attack trigger and Skill value.
        /// </summary>
        public void ResetByDamage() {
            recieveDamageSFX();
            this.currentCombo = 0;
            this.animador.ResetTrigger("Attack");
            this.animador.SetInteger("Skill", -1);
        }

        public void SandAttackPS() {
            this.skillSet.SandAttack();
        }

        //Audiocontrol

        public void basicSFX()
        {
            // myAudios slots used by this class: 0 basic, 1 double, 2 sand, 3 dead, 4 to 6 damage,
            // 7 call.
            if (myAudios[0])
                AudioController.current.audioPSW(myAudios[0]);
        }

        public void doubleSFX()
        {
            if (myAudios[1])
                AudioController.current.audioPSW(myAudios[1]);
        }

        public void sandSFX()
        {
            if (myAudios[2])
                AudioController.current.audioPSW(myAudios[2]);
        }

        public void goriendeadSFX()
        {
            if (myAudios[3])
                AudioController.current.audioPSW(myAudios[3]);
        }

        public void GorienLlamadaSFX()
        {
            if (myAudios[7])
                AudioController.current.audioPSW(myAudios[7]);
        }

        public void recieveDamageSFX()
        {
            // Slots 0 to 3 are each passed to audioPSW with false before one damage slot is
            // played.
            if (myAudios[0])
                AudioController.current.audioPSW(myAudios[0], false);

            if (myAudios[1])
                AudioController.current.audioPSW(myAudios[1], false);

            if (myAudios[2])
                AudioController.current.audioPSW(myAudios[2], false);

            if (myAudios[3])
                AudioController.current.audioPSW(myAudios[3], false);

            // The int overload of Random.Range excludes its upper bound, so this yields 1, 2 or 3
            // with equal chance; for example, 2 plays slot 5.
            switch (UnityEngine.Random.Range(1, 4))
            {
                case 1:

                    if (myAudios[4])
                        AudioController.current.audioPSW(myAudios[4]);
                    break;

                case 2:

                    if (myAudios[5])
                        AudioController.current.audioPSW(myAudios[5]);
                    break;

                case 3:

                    if (myAudios[6])
                        AudioController.current.audioPSW(myAudios[6]);
                    break;

                default:
                    break;
            }
        }
}
