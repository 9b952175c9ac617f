/*
 * Drives one of Ivanquil's two hands as a board character. Once InitVariables has wired it to the
 * board, stats and IvanquilSkills, ExecuteAction records the target's tile for this hand in the
 * skill set. It then starts a coroutine that glides the hand toward the target or a fixed board
 * point, writes the skill's cooldown into the skill set's arrays and sets the animator's Skill
 * parameter. ExecuteSkill later hands the chosen skill to IvanquilSkills. MoveBack stops any glide
 * still running and returns the hand to the local pose captured at initialization, and Update
 * reports the hand busy until both the animation and any glide end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IvanquilHandController : CharacterController
{
    public enum IvanquilHand {Left, Right}
    /// <summary>
    /// Skill set passed in by InitVariables; this class writes the hand's tile coordinates, usable
    /// flags and cooldowns into it.
    /// </summary>
    public IvanquilSkills skillSet;
    /// <summary>
    /// Stays false until InitVariables finishes, so Update and ExecuteAction do nothing on a hand
    /// that has not yet been wired to a board.
    /// </summary>
    protected bool everythingSet = false;
    public IvanquilHand mySide;
    /// <summary>
    /// Local pose captured in InitVariables; GoBackToInitialPosition lerps the hand back to this
    /// position and rotation.
    /// </summary>
    private Vector3 myPosition;
    private Quaternion myRotation;
    /// <summary>
    /// True while any movement coroutine runs; Update folds it into isPerformingAction, so the hand
    /// counts as busy even when the animator is already idle.
    /// </summary>
    private bool isMovingToObjective;
    /// <summary>
    /// Set by GoBackToInitialPosition to make a running glide leave its loop early. It is cleared
    /// only when the return trip ends, so a glide started before then stops at once.
    /// </summary>
    private bool cancelMovement;

    /// <summary>
    /// Must run before the hand acts. Copies the board's tile counts and tile size into the mover
    /// so grid positions map onto world space, and resets death and facing.
    /// </summary>
    public void InitVariables(CharacterStats ivanquilStats, BoardController currentBoard, IvanquilSkills currentSkillSet)
    {
        idCharacter = this.name;
        this.stats = ivanquilStats;
        board = currentBoard;
        moving = GetComponent<CharacterMoving>();
        moving.maxX = board.tilesX;
        moving.maxY = board.tilesY;
        moving.udH = board.udH;
        moving.udW = board.udW;
        moving.death = false;
        moving.facingRight = false;
        animador = gameObject.GetComponent<Animator>();
        this.stats.RefreshTempData();
        skillSet = currentSkillSet;
        // Captured as the object stands at initialization, so this is the pose MoveBack returns
        // to.
        myPosition = gameObject.transform.localPosition;
        myRotation = gameObject.transform.localRotation;
        Debug.Log("MANO GAMEOBJECT: " + gameObject);
        everythingSet = true;
    }

    void Update()
    {
        if (everythingSet)
        {
            // Busy unless the base layer is in IdleState and no glide is running; for example,
            // IdleState while still moving still gives true.
            moving.isPerformingAction = !(animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState") && !isMovingToObjective);
        }
    }

    public void ExecuteSkill(int skillId)
    {
        // Resetting Skill to -1 first means the animator parameter no longer selects the skill.
        // The skill then runs with modifier 0 for this side.
        animador.SetInteger("Skill", -1);
        skillSet.ExecuteSkill(skillId, 0, mySide);
    }

    public void ExecuteAction(IvanquilSkills.IvanquilSkillset attackType, CharacterController target)
    {//llamada desde fuera, prueba y ejecuta la acción
        // Ignored while busy, so a second call during an animation or glide is dropped.
        if (everythingSet && !moving.isPerformingAction)
        {
            // Stores the target's grid tile as this hand's position in the skill set before the
            // skill runs, so the skill uses the tile the target stood on at the time of the call.
            switch (mySide)
            {
                case IvanquilHand.Left:
                    skillSet.lHandPosX = target.moving.posX;
                    skillSet.lHandPosY = target.moving.posY;
                    break;
                case IvanquilHand.Right:
                    skillSet.rHandPosX = target.moving.posX;
                    skillSet.rHandPosY = target.moving.posY;
                    break;
            }

            switch (attackType)
            {
                case IvanquilSkills.IvanquilSkillset.Attack1:
                    // Slots 4, 5, 1 and 2 follow one pattern: only when the slot is usable, start
                    // the glide, mark the slot unusable and set its cooldown (10 here, 20 for
                    // DarkBlood and DisruptiveChains), then pick the animation.
                    if (skillSet.usableSkill[4]) 
                    {
                        StartCoroutine(MoveToPosition(target));

                        skillSet.usableSkill[4] = false;
                        skillSet.currentSkillCooldown[4] = 10.0f;
                        animador.SetInteger("Skill", 4);
                    }
                    break;

                case IvanquilSkills.IvanquilSkillset.Attack2:
                    if (skillSet.usableSkill[5]) 
                    {
                        StartCoroutine(MoveToPosition(target));

                        skillSet.usableSkill[5] = false;
                        skillSet.currentSkillCooldown[5] = 10.0f;
                        animador.SetInteger("Skill", 5);
                    } 
                    break;   
                 case IvanquilSkills.IvanquilSkillset.Attack3:
                    // Stops 0.5 beside the target in x. If the tile one row up exists, the stored
                    // hand Y moves there; for example, a target at (3,2) with (3,3) valid leaves
                    // the hand's tile at (3,3).
                    StartCoroutine(MoveToSidePosition(target, 0.5f));
                    if (board.ValidTile(target.moving.posX, target.moving.posY +1))
                    {
                        switch (mySide)
                        {
                            case IvanquilHand.Left:
                                skillSet.lHandPosY = target.moving.posY+1;
                                break;
                            case IvanquilHand.Right:
                                skillSet.rHandPosY = target.moving.posY+1;
                                break;
                        }
                    }

                    animador.SetInteger("Skill", 6);
                    break;   
                case IvanquilSkills.IvanquilSkillset.IronJudgment:
                    // Same side approach with a closer 0.2 offset, using animator skill 0.
                    StartCoroutine(MoveToSidePosition(target, 0.2f));      
                    animador.SetInteger("Skill", 0);
                    break;          
                 case IvanquilSkills.IvanquilSkillset.DarkBlood:
                    if (skillSet.usableSkill[1]) 
                    {
                        StartCoroutine(MoveToPosition(target));

                        skillSet.usableSkill[1] = false;
                        skillSet.currentSkillCooldown[1] = 20.0f;
                        animador.SetInteger("Skill", 1);
                    }
                    break;
                  case IvanquilSkills.IvanquilSkillset.DisruptiveChains:
                    if (skillSet.usableSkill[2]) 
                    {
                        skillSet.usableSkill[2] = false;
                        skillSet.currentSkillCooldown[2] = 20.0f;
                        StartCoroutine(MoveToPosition(target));
                        animador.SetInteger("Skill", 2);
                    }
                    break;        
                   case IvanquilSkills.IvanquilSkillset.HyperTime:
                    // Moves to fixed board points instead of the target. The left hand goes to the
                    // far x edge (udW * tilesX), one row in (udH), turned 180° around Y. The right
                    // hand goes to x 0, five rows in (udH * 5), with no rotation. Height stays
                    // unchanged for both.
                    switch (mySide)
                    {
                        case IvanquilHand.Left:
                            StartCoroutine(MoveToPosition(new Vector3(board.udW * board.tilesX, gameObject.transform.position.y, board.udH), Quaternion.Euler(new Vector3(0f, 180f, 0f))));
                            break;
                        case IvanquilHand.Right:
                            StartCoroutine(MoveToPosition(new Vector3(0f, gameObject.transform.position.y, board.udH * 5f), Quaternion.Euler(new Vector3(0f, 0f, 0f))));
                            break;
                    }
                    animador.SetInteger("Skill", 3);
                    break;                                        

            }
        }
    }

    public void MoveBack()
    {//return player to its position after the action is done
        // Can be called while a glide is still running; the coroutine stops that glide before
        // returning.
        StartCoroutine(GoBackToInitialPosition());
    }

    /// <summary>
    /// Glides in world space to the target's position as read when the coroutine starts. timeMoving
    /// grows by deltaTime / 0.5 each frame and feeds Lerp from the current position, so the hand
    /// eases in. Once timeMoving reaches 1, after about 0.5 s of frames, Lerp returns the
    /// destination exactly and the loop ends.
    /// </summary>
    private IEnumerator MoveToPosition(CharacterController target) {
        float timeMoving = 0.0f; 
        float timeToReachTarget = 0.5f;
        
        Vector3 destination = target.gameObject.transform.position;
        isMovingToObjective = true;

        while (gameObject.transform.position != destination && !cancelMovement)
        {
            timeMoving += Time.deltaTime/ timeToReachTarget;
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, destination, timeMoving);

            yield return null;
        }

        isMovingToObjective = false;
    }

    /// <summary>
    /// Same glide toward a fixed point, also turning localRotation toward the given rotation with
    /// the same growing t.
    /// </summary>
    private IEnumerator MoveToPosition(Vector3 targetPosition, Quaternion rotation) {
        float timeMoving = 0.0f; 
        float timeToReachTarget = 0.5f;
        
        Vector3 destination = targetPosition;
        isMovingToObjective = true;

        while (gameObject.transform.position != destination && !cancelMovement)
        {
            timeMoving += Time.deltaTime/ timeToReachTarget;
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, destination, timeMoving);
            gameObject.transform.localRotation = Quaternion.Lerp(gameObject.transform.localRotation, rotation, timeMoving);

            yield return null;
        }

        isMovingToObjective = false;
    }

    /// <summary>
    /// Aims beside the target: x is shifted by +howMuch for the left hand and by -howMuch for the
    /// right. For example, a target at x 4 with howMuch 0.5 gives 4.5 for the left hand.
    /// </summary>
    private IEnumerator MoveToSidePosition(CharacterController target, float howMuch) {
        float timeMoving = 0.0f; 
        float timeToReachTarget = 0.5f;
        Vector3 destination = target.gameObject.transform.position;
        switch (mySide)
        {
            case IvanquilHand.Left:
                destination.x += howMuch;
                break;

            case IvanquilHand.Right:
                destination.x -= howMuch;
                break;
        }

        isMovingToObjective = true;

        while (gameObject.transform.position != destination && !cancelMovement)
        {
            timeMoving += Time.deltaTime/ timeToReachTarget;
            gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, destination, timeMoving);

            yield return null;
        }

        isMovingToObjective = false;
    }

    /// <summary>
    /// Works in local space, matching the pose captured in InitVariables.
    /// </summary>
    private IEnumerator GoBackToInitialPosition() {
        float timeMoving = 0.0f; 
        float timeToReachTarget = 0.5f;
        Vector3 destination = myPosition;
        
        // A running glide would fight this one over the position, so it is told to stop, and this
        // coroutine waits until it clears isMovingToObjective.
        if (isMovingToObjective)
            cancelMovement = true;

        while (isMovingToObjective)
            yield return null;

        // Marks the hand busy again so Update keeps isPerformingAction true during the return.
        isMovingToObjective = true;

        while (gameObject.transform.localPosition != destination)
        {
            timeMoving += Time.deltaTime/ timeToReachTarget;
            gameObject.transform.localPosition = Vector3.Lerp(gameObject.transform.localPosition, destination, timeMoving);

            if (gameObject.transform.localRotation != myRotation)
            {
                gameObject.transform.localRotation = Quaternion.Lerp(gameObject.transform.localRotation, myRotation, timeMoving);
            }
            yield return null;
        }

        // cancelMovement is cleared only here, which lets later glides run to the end again.
        isMovingToObjective = false;
        cancelMovement = false;
    }

    /// <summary>
    /// Each SFX method plays its AudioBattle clip only if that clip is assigned. All of them use
    /// AudioController.current.audioPSW with true, except BarridoDobleSFX, which uses audioPS.
    /// </summary>
    public void SentenciaHierroSFX(){
          if(AudioBattle.baudio.i_sentencia_hierro){
            AudioController.current.audioPSW(AudioBattle.baudio.i_sentencia_hierro,true);
        }
    }
    public void SangreOscuraSFX(){
          if(AudioBattle.baudio.i_sangre_oscura){
            AudioController.current.audioPSW(AudioBattle.baudio.i_sangre_oscura,true);
        }
    }
    public void HipertiempoSFX(){
   if(AudioBattle.baudio.i_hipertiempo){
            AudioController.current.audioPSW(AudioBattle.baudio.i_hipertiempo,true);
        }
    }
    public void AplastarSFX(){
        if(AudioBattle.baudio.i_aplastar){
            AudioController.current.audioPSW(AudioBattle.baudio.i_aplastar,true);
        }
    }
    public void ConstriccionSFX(){
        if(AudioBattle.baudio.i_constriccion){
            AudioController.current.audioPSW(AudioBattle.baudio.i_constriccion,true);
        }
    }
    public void BarridoDobleSFX(){
        if(AudioBattle.baudio.i_barrido_doble){
            AudioController.current.audioPS(AudioBattle.baudio.i_barrido_doble,true);
        }
    }
    public void CadenasDisruptivasSFX(){
          if(AudioBattle.baudio.i_cadenas_disruptivas){
            AudioController.current.audioPSW(AudioBattle.baudio.i_cadenas_disruptivas,true);
        }
    }
    public void ArbolONSFX(){
         if(AudioBattle.baudio.i_genera_arbol)
            AudioController.current.audioPSW(AudioBattle.baudio.i_genera_arbol,true);
    }
    public void ArbolOFFSFX(){
         if(AudioBattle.baudio.i_desaparece_arbol)
            AudioController.current.audioPSW(AudioBattle.baudio.i_desaparece_arbol,true);
    }
}//fin class
