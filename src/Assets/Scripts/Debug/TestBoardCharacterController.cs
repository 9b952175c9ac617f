using UnityEngine;

/// <summary>
/// Debug helper that SpawnCharacter adds to every spawned character. It drives the
/// CharacterController in self from player input or toward targetPoint, and exposes commands for a
/// test UI.
/// </summary>
public class TestBoardCharacterController : MonoBehaviour
{
    public CharacterController self;
    public Vector2 targetPoint; //Solo X e Y, Z no aplica
    public bool movingOrders; //Se está moviendo?
    public int attackId; //Ataque a ejecutar
    public int skillId = -1; //Numero de la habilidad a ejecutar, -1 si no se usa ninguna
    public Skill.SkillToken tokenId; //Token equipado en la habilidad
    public bool playerControlled; //Personaje control manual?
    protected InputController.PlayerInput playerInput; //Controles del jugador
    protected bool invincible;                          //Interruptor de invencibilidad
    /// <summary>
    /// One cooldown gates both manual attacks and automatic move steps. It counts down every frame,
    /// so it goes negative while idle. The starting 0.2 delays the first action by about 0.2 s.
    /// </summary>
    private float actionCD = 0.2f;

    private void Start()
    {
        playerInput = InputController.current.playerInput;
    }

    private void Update()
    {
        //Ajustes de vida
        if (invincible)
        {
            // Invincibility refills hp every frame instead of blocking hits, so damage still lands
            // but is undone on the next Update.
            Heal();
        }
        //Se mueve manualmente?
        if (playerControlled)
        {
            playerInput = InputController.current.playerInput;

            // An attack takes priority over movement, so at most one of them runs per frame.
            if (actionCD <= 0)
            {
                //El jugador quiere ejecutar un ataque?
                if (playerInput.characterAttack != InputController.InputDirection.None)
                {
                    InputController.InputDirection attackDirection = playerInput.characterAttack;
                    //Se controla
                    self.moving.controllableCharacter = true;

                    //Se le indica al AC a cual dirección se le debe hacer flip
                    self.attackDirection = attackDirection;

                    //Si es aliado
                    if (self.typeCharacter == "P")
                    {
                        // Allies delegate flipping to FlipCharacter. Secondary characters below
                        // flip only when a horizontal attack points away from the side they face.
                        self.FlipCharacter(attackDirection);
                        //Tiene que mandar el trigger a la animación que se está usando...
                        self.animador.SetTrigger("Attack");
                    }
                    //Si es personaje secundario
                    else
                    {
                        //Si se flipa al personaje
                        if ((attackDirection == InputController.InputDirection.Right && !self.moving.facingRight) ||
                            (attackDirection == InputController.InputDirection.Left && self.moving.facingRight))
                        {
                            self.flipCharacter();
                            self.animador.SetTrigger("Attack");
                        }
                        else if (attackDirection == InputController.InputDirection.Right)
                        {
                            self.animador.SetTrigger("Attack");
                        }
                        else if (attackDirection == InputController.InputDirection.Left)
                        {
                            self.animador.SetTrigger("Attack");
                        }
                        else if (attackDirection == InputController.InputDirection.Up)
                        {
                            //Flanco Izquierdo
                            if (self.moving.facingRight)
                            {
                                self.animador.SetInteger("Flank", 1);
                            }
                            else
                            {
                                self.animador.SetInteger("Flank", 0);
                            }
                        }
                        else if (attackDirection == InputController.InputDirection.Down)
                        {
                            //Flanco Derecho
                            if (self.moving.facingRight)
                            {
                                self.animador.SetInteger("Flank", 0);
                            }
                            else
                            {
                                self.animador.SetInteger("Flank", 1);
                            }
                        }
                    }

                    self.moving.controllableCharacter = false;
                    // An attack costs 0.1 s, shorter than the 0.2 s used between automatic move
                    // steps.
                    actionCD = 0.1f;
                }
                else if (self.cdts.movementCDT <= 0 && playerInput.characterMovement != InputController.InputDirection.None)
                {
                    self.moving.controllableCharacter = true;
                    //Movimiento manual del personaje
                    if (playerInput.characterMovement == InputController.InputDirection.Down)
                        self.moving.moveDown();
                    else if (playerInput.characterMovement == InputController.InputDirection.Up)
                        self.moving.moveUp();
                    else if (playerInput.characterMovement == InputController.InputDirection.Left)
                        self.moving.moveLeft();
                    else if (playerInput.characterMovement == InputController.InputDirection.Right)
                        self.moving.moveRight();
                    else if (playerInput.dodge.buttonDown)
                        self.moving.moveBack();
                    self.moving.controllableCharacter = false;
                }
            }
        }
        //No, se mueve automaticamente
        else if (movingOrders)
        {
            if (actionCD <= 0)
            {
                // Compares the float target with the integer tile position exactly. On arrival the
                // order is cleared and targetPoint is reset to (0, 0).
                if (targetPoint.x == self.moving.posX && targetPoint.y == self.moving.posY)
                {
                    movingOrders = false;
                    targetPoint.x = 0;
                    targetPoint.y = 0;
                    self.moving.controllableCharacter = false;
                }

                else
                {
                    // Re-issues the path request every 0.2 s until the character stands on the
                    // target.
                    self.moving.AICharacterMoveToPosition(targetPoint);
                    actionCD = 0.2f;
                }
            }
        }
        // Runs every frame whichever branch ran above.
        actionCD -= Time.deltaTime;
    }

    /**
     * Has the character execute an attack.
     */
    public void Attack()
    {
        self.PerformAttack(attackId);
    }

    /**
     * Has the character execute its special attack.
     */
    public void SpecialAttack()
    {
        self.PerformSpecialMove();
    }

    /**
     * Has the character flip
     */
    public void Flip()
    {
        // A flip requested while the character is moving is ignored.
        if (!self.moving.isMoving)
        {
            self.flipCharacter();
        }
    }

    /**
     * Has the character move to a certain position in the board.
     */
    public void MoveTo()
    {
        // targetPoint is truncated to ints for the validity check. The order starts only when the
        // character is idle.
        if (!self.moving.isMoving && self.board.ValidTile((int)targetPoint.x, (int)targetPoint.y))
        {
            self.moving.controllableCharacter = true;
            movingOrders = true;
            self.moving.AICharacterMoveToPosition(targetPoint);
            actionCD = 0.2f;
        }
    }

    /**
     * Has the character execute a skill.
     */
    public void UseSkill()
    {
        // Characters tagged "Ivanquil" always use the Peon token and skip the idle-state check.
        if (self.tag == "Ivanquil")
        {
            self.PerformSkill(skillId, Skill.SkillToken.Peon);
        }
        else
        {
            //Esta en estado idle
            if (self.animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"))
            {
                if (self.typeCharacter == "P")
                {
                    // skillId -1 passes this check; the field comment marks -1 as no skill. The
                    // upper bound is the number of equipped tokens.
                    if (skillId >= -1 && skillId < self.stats.equipedTokens.Length)
                    {
                        self.PerformSkill(skillId, tokenId);
                    }
                }
                else
                {
                    self.PerformSkill(skillId, Skill.SkillToken.Peon);
                }
            }
        }
    }

    /**
     * Recovers the player's health to 100%
     */
    public void Heal()
    {
        self.stats.hp = self.stats.hpMax;
    }

    /**
     * Damages the player by flat 50 hp.
     */
    public void Damage()
    {
        // Writes hp directly and does not call Death.
        self.stats.hp -= 50;
    }

    /**
     * Toggles the player's invincibility.
     */
    public void Invincible()
    {
        invincible = !invincible;
    }

    /**
     * Resurrects the player with full health.
     */
    public void Resurrect()
    {
        // Passes hpMax, so the character comes back at full health.
        self.Resurrect(self.stats.hpMax);
    }

    /**
     * Kills the player.
     */
    public void Kill()
    {
        self.Death();
    }
}
