/*
 * Runs one Melkonet enemy on the board. Start builds MelkonetSkills, hands it the constrictor
 * strand spawn point, sets a three-hit combo and shows only the sting object matching enemyType.
 * Update handles death and removal and restores horizontal facing after a vertical attack. It also
 * shows or hides the guard shield and calls aiHandle whenever RoundCDT has run out. aiHandle
 * stores a four-way attackDirection, which ExecuteAttack later reads to pick the single tile it
 * damages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MelkonetController : CharacterController
{
    public Transform throwZone;
    public float cooldownDeath = 0.1f;
    public float danioTemp1;
    public float danioTemp2;
    public GameObject germaticulas;
    public GameObject disparoTemp;
    GameObject gridTemp;
    float adX;
    float adY;
    float avX;
    float avY;
    AudioSource[] germaSounds;
    AudioSource attackSound;
    AudioSource danioSound;
    AudioSource deathSound;
    public bool naciendo;
    string applyPoison;
    bool initAttack;
    public GameObject stingTypeA;
    public GameObject stingTypeB;
    public GameObject stingTypeC;
    MelkonetSkills skillSet;
    public Transform constrictorStrandSpawn;

    // Use this for initialization
    void Start () {
        this.initCharacter();
        this.LoadMyAudios("MelkonetAudio");
        this.searchPosition();
        this.skillSet = new MelkonetSkills(this.board, this);
		this.skillSet.constrictorStrandSpawn = constrictorStrandSpawn;

        this.initAttack = false;
        this.maxCombo = 3;
        // AI control is on from the start; testMode only stops the aiHandle calls.
        this.controlledByAI = true;

        // At most one sting object is active: the one whose type equals enemyType.
        this.stingTypeA.SetActive(this.enemyType == EnemyType.TypeA);
        this.stingTypeB.SetActive(this.enemyType == EnemyType.TypeB);
        this.stingTypeC.SetActive(this.enemyType == EnemyType.TypeC);

        this.initUI();
    }
	
	// Update is called once per frame
	void Update () {
        if (this.board.startCombatCDT <= 0) {
            // The first frame at zero hp calls Death. RoundCDT of 1.5 then delays EnemyDissapear,
            // which dissapearingEffectActive limits to one call.
            if (this.stats.hp <= 0 && !this.moving.death) {
                Death();
                this.cdts.RoundCDT = 1.5f;
            } else {
                if (this.board.boardMode == BoardController.syncMode.Off) {
                    this.cdts.cooldowns();
                    if (this.stats.hp <= 0 && this.moving.death) {
                        if (this.cdts.RoundCDT <= 0 && !this.dissapearingEffectActive) {
                            this.EnemyDissapear();
                            this.dissapearingEffectActive = true;
                        }
                    } else {
                        //Aqui se produce la AI del Enemigo.
                        if (this.board.GCP.gameBattle && !this.board.GCP.gamePaused) {
                            this.moving.isPerformingAction = (!this.animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState") || this.animador.IsInTransition(0));
                            // Once idle again after an up or down attack, both flags are cleared
                            // and FlipCharacter is called with the current horizontal facing.
                            if (!this.moving.isPerformingAction) {
                                if ((this.attackDown) || (this.attackUp)) {
                                    this.attackDown = false;
                                    this.attackUp = false;
                                    if (this.moving.facingRight) {
                                        FlipCharacter(InputController.InputDirection.Right);
                                    } else {
                                        FlipCharacter(InputController.InputDirection.Left);
                                    }
                                }
                            }
                            if (this.moving.covering && this.shieldInstance != null) {
                                if (this.animador.GetCurrentAnimatorStateInfo(0).IsName("GuardState")) {
                                    this.shieldInstance.GetComponent<HexagonShield>().AppearShield();
                                } else {
                                    this.shieldInstance.GetComponent<HexagonShield>().DisappearShield();
                                }
                            } else if (this.shieldInstance != null) {
                                this.shieldInstance.GetComponent<HexagonShield>().DisappearShield();
                            }

                            // aiHandle runs only outside test mode, once RoundCDT is zero, which
                            // is then reset to 0.8; non-bosses wait while tornadoFlyActive is set.
                            if (!this.board.testMode) {
                                if (this.cdts.RoundCDT <= 0) {
                                    if (this.boss || (!this.boss && !this.tornadoFlyActive)) {
                                        aiHandle();
                                        this.cdts.RoundCDT = 0.8f;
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
    /// Same gating and targeting as the Gorien AI, but it never raises guard itself. If already
    /// covering, it only decides when to drop guard. Otherwise it sets attackDirection and picks
    /// moving, skill 1, skill 0 or a basic attack.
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

                    if(this.moving.covering) {
                        // Leaving guard also clears guardCounter; a full counter additionally caps
                        // GuardCDT at 10.
                        if (this.stats.guardCounter >= this.stats.guardMax) {
                            this.moving.covering = false;
                            this.stats.guardCounter = 0;
                            this.animador.SetBool("Guard", false);
                            this.cdts.GuardCDT = Math.Min(this.cdts.GuardCDT, 10f);
                        } else if(this.cdts.GuardCDT <= 10f) {
                            this.moving.covering = false;
                            this.stats.guardCounter = 0;
                            this.animador.SetBool("Guard", false);
                        }
                    } else {
                        // Direction toward the target: the same column gives Up when the target's
                        // posY is greater, otherwise Down, even when both share the tile. Other
                        // columns give Right or Left. Example: self at (3,2) and target at (3,4)
                        // gives Up and sets attackUp.
                        Vector2 mTPos = new Vector2(this.moving.target.moving.posX, this.moving.target.moving.posY);
                        if (mTPos.x == this.moving.posX) {
                            if (mTPos.y > this.moving.posY) {
                                this.attackDown = false;
                                this.attackUp = true;
                                this.attackDirection = InputController.InputDirection.Up;
                            } else {
                                this.attackDown = true;
                                this.attackUp = false;
                                this.attackDirection = InputController.InputDirection.Down;
                            }
                        } else if (mTPos.x > this.moving.posX) {
                            this.attackDirection = InputController.InputDirection.Right;
                        } else {
                            this.attackDirection = InputController.InputDirection.Left;
                        }

                        if(isNear(false) == 0) {
                            // When isNear(false) returns 0 and the target is 2 or 3 away on the
                            // same row, skill 1 is used if ready, marking the target tile first;
                            // every other case moves.
                            if (CalculateDistance(this.moving.target) == 3 || CalculateDistance(this.moving.target) == 2) {
                                if (this.moving.posY == this.moving.target.moving.posY && this.skillSet.usableSkill[1] && this.cdts.ThinkCDT <= 0) {
                                    this.cdts.ThinkCDT = 5;
                                    this.board.signArea(this.moving.target.moving.posX, this.moving.target.moving.posY, 1.2f, 1);
                                    this.animador.SetInteger("Skill", 1);
                                } else {
                                    this.moving.AICharacterMove(true);
                                }
                            } else {
                                this.moving.AICharacterMove(true);
                            }
                        } else {
                            // Otherwise skill 0 comes first when ThinkCDT allows, then a basic
                            // attack at most once per 1.5 of AttackCDT; both turn toward
                            // attackDirection before the animation is set.
                            if(this.skillSet.usableSkill[0] && this.cdts.ThinkCDT <= 0) {
                                FlipCharacter(this.attackDirection);
                                this.animador.SetInteger("Skill", 0);
                                this.cdts.ThinkCDT = 5;
                            } else if (this.cdts.AttackCDT <= 0) {
                                // currentCombo is zeroed before each AI attack, so ExecuteAttack
                                // passes the final-hit flag only on its third call with no new AI
                                // attack in between.
                                this.currentCombo = 0;
                                FlipCharacter(this.attackDirection);
                                this.animador.SetTrigger("Attack");
                                this.cdts.AttackCDT = 1.5f;
                            }
                        }
                    }
                }
            }
        }
    }

    public void ExecuteSkill(int skill) {
        this.currentCombo = 0;
        this.animador.SetInteger("Skill", -1);
        this.skillSet.ExecuteSkill(skill, 1, this.moving.target);
    }

    /// <summary>
    /// Damages and marks the one tile next to the Melkonet in attackDirection; any value other than
    /// Up, Down or Left, Right included, hits posX+1. Example: at (4,1) with Left it hits (3,1).
    /// With maxCombo 3, the first two calls pass false and the third passes true and resets
    /// currentCombo.
    /// </summary>
    public void ExecuteAttack() {
        List<Pair<int, int>> mCoords = new List<Pair<int, int>>();
        bool mCorrect = false;
        this.currentCombo++;
        if(this.attackDirection == InputController.InputDirection.Up) {
            mCoords.Add(new Pair<int, int>(this.moving.posX, this.moving.posY + 1));
            mCorrect = true;
        } else if(this.attackDirection == InputController.InputDirection.Down) {
            mCoords.Add(new Pair<int, int>(this.moving.posX, this.moving.posY - 1));
            mCorrect = true;
        } else if(this.attackDirection == InputController.InputDirection.Left) {
            mCoords.Add(new Pair<int, int>(this.moving.posX - 1, this.moving.posY));
            mCorrect = true;
        } else {
            mCoords.Add(new Pair<int, int>(this.moving.posX + 1, this.moving.posY));
            mCorrect = true;
        }

        if(mCorrect) {
            for(int i = 0; i < mCoords.Count; i++) {
                this.board.tileDamage(mCoords[i].First, mCoords[i].Second, this, this.currentCombo >= this.maxCombo);
                this.board.signArea(mCoords[i].First, mCoords[i].Second, 1.2f, 1);
            }
        }

        if (this.currentCombo >= this.maxCombo) {
            this.currentCombo = 0;
        }
    }

    /// <summary>
    /// Drops a queued attack or skill and restarts the combo; unlike the Gorien version it plays no
    /// sound.
    /// </summary>
    public void ResetByDamage() {
        this.currentCombo = 0;
        this.animador.ResetTrigger("Attack");
        this.animador.SetInteger("Skill", -1);
    }

    public void MTripleAguijonSFX()
    {
        // Each sound method plays one myAudios slot, 0 to 3 in the order the methods appear.
        if (myAudios[0])
            AudioController.current.audioPSW(myAudios[0]);
    }

    public void MAguijonCargadoSFX()
    {
        if (myAudios[1])
            AudioController.current.audioPSW(myAudios[1]);
    }

    public void MHiloConstrictorSFX()
    {
        if (myAudios[2])
            AudioController.current.audioPSW(myAudios[2]);
    }

    public void MMuerteSFX()
    {
        if (myAudios[3])
            AudioController.current.audioPSW(myAudios[3]);
    }
}
