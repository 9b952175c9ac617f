/*
 * Runs Laushani as an AI enemy. Start sets up the character, loads its clips into myAudios and
 * builds a LaushaniSkills bound to the board and this controller. After the combat countdown,
 * Update either handles death and the later disappearance or, in unsynced mode while the battle
 * runs, refreshes the busy flag and shield visuals and calls aiHandle each time RoundCDT runs out,
 * resetting it to 0.8. aiHandle picks a target, turns toward it and chooses one action by
 * priority, mostly by setting animator parameters. The Execute methods then apply damage and
 * skills through the board and skill set, and the SFX methods play clips by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class LaushaniController : CharacterController
{
    /// <summary>
    /// Created in Start; the tile helpers EffectCone, EffectLane and EffectSquare and the usable
    /// flags come from it.
    /// </summary>
    private LaushaniSkills skillSet;
    public GameObject laushaniTrap;
    protected bool initAttack;
    /// <summary>
    /// Set when the low-health empowerment fires; nothing here clears it, so that branch fires at
    /// most once.
    /// </summary>
    private bool empowered;

    protected void Start()
    {
        initCharacter();
        LoadMyAudios("LaushaniAudio");
        searchPosition();
        skillSet = new LaushaniSkills(board, this);
        initAttack = false;
        controlledByAI = true;
        initUI();
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        // Nothing happens until the board's start countdown reaches 0.
        if (board!=null && board.startCombatCDT <= 0)
        {
            // At zero health, while moving.death is still false, runs Death and sets RoundCDT to
            // 1.5 as the wait before EnemyDissapear.
            if (stats.hp <= 0 && !moving.death)
            {
                Death();
                cdts.RoundCDT = 1.5f;
            }else if(board.boardMode == BoardController.syncMode.Off)
            {
                // Cooldowns only tick when syncMode is Off.
                cdts.cooldowns();
                if (stats.hp <= 0 && moving.death)
                {
                    // dissapearingEffectActive makes the disappearance run only once.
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
                        moving.isPerformingAction = !animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState");

                        // The shield shows only while covering and in GuardState; otherwise it is
                        // hidden.
                        if (moving.covering && shieldInstance != null)
                        {
                            if (animador.GetCurrentAnimatorStateInfo(0).IsName("GuardState"))
                            {
                                shieldInstance.GetComponent<HexagonShield>().AppearShield();
                            }
                            else
                            {
                                shieldInstance.GetComponent<HexagonShield>().DisappearShield();
                            }
                        }
                        else if (shieldInstance != null)
                        {
                            shieldInstance.GetComponent<HexagonShield>().DisappearShield();
                        }
                        if (cdts.RoundCDT <= 0f)
			                {
                                // Bosses think every time RoundCDT runs out; others skip while
                                // tornadoFlyActive. RoundCDT is reset only when aiHandle runs, so
                                // a skipped check retries on the next frame.
                                if(boss || (!boss && !tornadoFlyActive)){
                                    aiHandle();
                                    cdts.RoundCDT = 0.8f;
                                }
			                }
                    }
                }
            }
        }
    }

    public void aiHandle()
    {
        // Runs when idle, or while guarding so that the guard can be dropped.
        if(!moving.isPerformingAction || moving.covering){ 
            // A missing or dead target is replaced through GetAggroTarget, and nothing else
            // happens this tick.
            if (moving.target == null)
            { 
                GetAggroTarget();
            }else if (moving.target.moving != null){
                if (moving.target.moving.death)
                { 
                    GetAggroTarget();
                }
                else
                {
                    searchTarget();

                    if (!moving.isPerformingAction)
                    {
                        // Pending attackUp/attackDown flags are cleared, and the character is
                        // turned back to its current horizontal facing.
                        if (attackDown || attackUp)
                        {
                            attackDown = false;
                            attackUp= false;
                            if(moving.facingRight){
                                FlipCharacter(InputController.InputDirection.Right);
                            }else{
                                FlipCharacter(InputController.InputDirection.Left);
                            }
                        }
                    }
                    if (moving.covering)
                    {
                        // The guard drops once GuardCDT falls to 10 or below.
                        if (cdts.GuardCDT <= 10)
                        {
                            moving.covering = false;
                            animador.SetBool("Guard", false);
                        }
                    }
                    else
                    {
                        // If the target is horizontally on the side Laushani is not facing, this
                        // tick only turns around; the attack choice waits for the next tick.
                        if ((moving.target.moving.posX > moving.posX && !moving.facingRight) || (moving.target.moving.posX < moving.posX && moving.facingRight))
                        {
                            flipCharacter();
                        }
                        else
                        {
                            //Ataque a melee
                            // Buscar si hay objetivos para los hechizos -> 

                            //Skill: 0 -> Cono en frente
                            //Skill: 1 -> Linea horizontal
                            //Skill: 2 -> Pisotón

                            //3x3 adelante
                            List<CharacterController> characterFront = new List<CharacterController>();

                            //3x2
                            List<CharacterController> characterFlank = new List<CharacterController>();

                            // Only characters of type "P" are collected: the cone 3 ahead, the
                            // lane built with EffectLane(3,0,false), and the radius-1 square.
                            List<CharacterController> characterArea = new List<CharacterController>();

                            List<Pair<int,int>> frontTiles = skillSet.EffectCone(3);
                            for(int i = 0; i < frontTiles.Count; i++){
                                GameObject characterTemp = board.GetCharacterInTile(frontTiles[i].First, frontTiles[i].Second);
                                if(characterTemp!=null && characterTemp.GetComponent<CharacterController>().typeCharacter == "P")
                                    characterFront.Add(characterTemp.GetComponent<CharacterController>());
                            }

                            List<Pair<int,int>> flankTiles = skillSet.EffectLane(3,0,false);
                            for(int i = 0; i < flankTiles.Count; i++){
                                GameObject characterTemp = board.GetCharacterInTile(flankTiles[i].First, flankTiles[i].Second);
                            if(characterTemp!=null && characterTemp.GetComponent<CharacterController>().typeCharacter == "P")
                                characterFlank.Add(characterTemp.GetComponent<CharacterController>());
                            }

                            List<Pair<int,int>> areaTiles = skillSet.EffectSquare(1);
                            for(int i = 0; i < areaTiles.Count; i++){
                                GameObject characterTemp = board.GetCharacterInTile(areaTiles[i].First, areaTiles[i].Second);
                                if(characterTemp!=null && characterTemp.GetComponent<CharacterController>().typeCharacter == "P")
                                    characterArea.Add(characterTemp.GetComponent<CharacterController>());
                            }
                            //Cono-> son 3x3 en frente
                            //Linea -> son 3xN, es decir, los objetivos en su mapeado
                            //Suelo -> son en 1 radio, 9 casillas.

                            Vector2 vectortest = new Vector2(moving.target.moving.posX, moving.target.moving.posY);

                            // Same column picks Up or Down by Y (the same tile gives Down);
                            // otherwise Left or Right by X. For example, from (2,2), a target at
                            // (2,5) gives Up and a target at (4,1) gives Right.
                            if (vectortest.x == moving.posX) {
                                if (vectortest.y > moving.posY) {
                                    attackDirection = InputController.InputDirection.Up;
                                } else {
                                    attackDirection = InputController.InputDirection.Down;
                                }
                            } else {
                                if (vectortest.x > moving.posX) { //El target está a la derecha, por tanto, vector [1, 0]
                                    attackDirection = InputController.InputDirection.Right;
                                } else {
                                    attackDirection = InputController.InputDirection.Left;
                                }
                            }

                            // Priority order, with every skill setting ThinkCDT to 5. First comes
                            // empowerment below a quarter of hpMax (hpMax 200 means hp under 50),
                            // which also sets inmune. Then cone skill 0 if a player is in the
                            // cone, lane skill 1 if one is in the lane, and skill 2 whenever it is
                            // usable. Failing those, Laushani approaches if isNear(false) is 0,
                            // otherwise it makes a melee attack.
                            if (!empowered && stats.hp < stats.hpMax * 0.25f && skillSet.usableSkill[3] && cdts.ThinkCDT <= 0) {
                                animador.SetInteger("Skill", 3);
                                inmune = true;
                                empowered = true;
                                cdts.ThinkCDT = 5.0f;

                            } else if (characterFront != null && characterFront.Count > 0 && skillSet.usableSkill[0] && cdts.ThinkCDT <= 0) {
                                cdts.ThinkCDT = 5.0f;
                                animador.SetInteger("Skill", 0);
                            } else if (characterFlank != null && characterFlank.Count != 0 && skillSet.usableSkill[1] && cdts.ThinkCDT <= 0) {
                                animador.SetInteger("Skill", 1);
                                cdts.ThinkCDT = 5.0f;
                            } else if (skillSet.usableSkill[2] && cdts.ThinkCDT <= 0) {
                                animador.SetInteger("Skill", 2);
                                cdts.ThinkCDT = 5.0f;
                            } else if (isNear(false) == 0) {
                                //Si no hay enemigos trás su rango de ataque avanza
                                //Moverse en modo IA siempre
                                moving.AICharacterMove(true, false);
                            } else if (cdts.AttackCDT <= 0) {
                                //Ataque a melee
                                FlipCharacter(attackDirection);
                                // Attack2 is used when more than one player stands in the square;
                                // one or none uses the single-tile Attack. AttackCDT is 1.5 either
                                // way.
                                if (characterArea!=null && characterArea.Count > 1) {
                                    cdts.AttackCDT = 1.5f;
                                    animador.SetTrigger("Attack2");
                                } else {
                                    cdts.AttackCDT = 1.5f;
                                    animador.SetTrigger("Attack");
                                }
                                cdts.AttackCDT = 1.5f;
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Hits the one tile next to Laushani in attackDirection; any value other than Up, Down or Left
    /// is treated as Right.
    /// </summary>
    public void ExecuteMeleeAttack(){
        List<Pair<int, int>> auxCoords = new List<Pair<int, int>>();
        bool auxFlag = false;
        if (attackDirection == InputController.InputDirection.Up){
            auxCoords.Add(new Pair<int, int>(moving.posX,  moving.posY + 1));
            auxFlag = true;
        }else if (attackDirection == InputController.InputDirection.Down){
            auxCoords.Add(new Pair<int, int>(moving.posX,  moving.posY - 1));
                auxFlag = true;
        }else if (attackDirection == InputController.InputDirection.Left){
            auxCoords.Add(new Pair<int, int>(moving.posX - 1,  moving.posY));
            auxFlag = true;
        }else{
            auxCoords.Add(new Pair<int, int>(moving.posX + 1,  moving.posY));
            auxFlag = true;
        }

        if (auxFlag){
            for (int i = 0; i < auxCoords.Count; i++){
                board.tileDamage(auxCoords[i].First, auxCoords[i].Second, this);
                board.signArea(auxCoords[i].First, auxCoords[i].Second, 1.2f, 1);
                //stunt del golpeo 25%
                float random = Random.Range(0,100);
                if(random >= 75){
                    board.tileEffect(auxCoords[i].First, auxCoords[i].Second, this, CharacterConds.enumsStatus.stunned, 0, 0, 2.0f);
                }
            }
        }
    }

    public void ExecuteAreaAttack(){
        List<Pair<int,int>> effectSq = new List<Pair<int,int>>();
        //Radio 1 de alrededor
        effectSq = skillSet.EffectSquare(1);
        // Damages and marks every tile EffectSquare(1) returns, without checking who stands on it.
        for(int i = 0; i < effectSq.Count; i++){
            board.tileDamage(effectSq[i].First, effectSq[i].Second, this);
            board.signArea(effectSq[i].First, effectSq[i].Second, 1.2f, 1);
        }
    }

    public void ExecuteSkill(int skill){
        // Each Execute skill method first sets Skill to -1 so the animator stops selecting it,
        // then runs the skill on the current target. Drival Breath is skill 0 and Flaming Heart is
        // skill 1, each with the given modifier.
        animador.SetInteger("Skill", -1);
        skillSet.ExecuteSkill(skill, 0, this.moving.target);
    }

    public void ExecuteDrivalBreath(int skillModifier){
        animador.SetInteger("Skill", -1);
        skillSet.ExecuteSkill(0, skillModifier, this.moving.target);
    }

    public void ExecuteFlamingHeart(int skillModifier){
        animador.SetInteger("Skill", -1);
        skillSet.ExecuteSkill(1, skillModifier, this.moving.target);
    }

    public void MartillazoDobleSFX(){
        // Clips come from myAudios as loaded in Start, and each plays only if its slot is set.
        // Slot 5 is not used here, and MartillazoAireSFX plays nothing.
        if (myAudios[0])
            AudioController.current.audioPSW(myAudios[0],true);
    }

    public void MartillazoAireSFX(){
    }
    public void AreaSFX(){
        if(myAudios[1])
            AudioController.current.audioPSW(myAudios[1],true);
    }
    public void AlientoDrivalSFX(){
        if (myAudios[2])
            AudioController.current.audioPSW(myAudios[2],true);
    }
    public void AlientoDrivalGolpeSueloSFX(){
        if (myAudios[6])
            AudioController.current.audioPSW(myAudios[6],true);
    }
    public void SueloArdienteSFX(){
        if (myAudios[3])
            AudioController.current.audioPSW(myAudios[3],true);
    }
    public void EmpoderamientoSFX(){
        if (myAudios[4])
            AudioController.current.audioPSW(myAudios[4],true);
    }
}
