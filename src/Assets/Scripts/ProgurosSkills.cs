/*
 * Implements the six skills of the Proguros character on a tile board (two dashes, a two-phase
 * fireball, a beam along a lane, a fire shield and a column-by-column eruption) plus a push-back
 * effect on player characters. ExecuteSkill turns an int into ProgurosSkillSet and dispatches to a
 * skill method. That method checks usableSkill, damages tiles through board.tileDamage and
 * board.signArea either at once or from a coroutine hosted on the actor, and then sets a cooldown.
 * The ProgurosPassive coroutine, started by the constructor through StartCombat, allocates
 * currentSkillCooldown and counts each disabled skill down every frame. FireBall and FireDash work
 * in two calls: the call with modifier 0 stores state that the later non-zero call relies on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skill set for the Proguros boss, driven through the Skill base class members board, actor,
/// skillTarget, usableSkill and currentSkillCooldown.
/// </summary>
public class ProgurosSkills : Skill
{
    /// <summary>
    /// Phase selector from the last ExecuteSkill call. With 0, FireBall, FireDash and
    /// FireKamehameha run without starting a cooldown; with any other value they set one.
    /// </summary>
    int skillModifier;
    bool berserkMode;
    /// <summary>
    /// Length of usableSkill and currentSkillCooldown, one slot per ProgurosSkillSet value.
    /// </summary>
    int skillsCount = 6;
    /// <summary>
    /// Grid cell (First = x, Second = y) recorded by the modifier 0 FireBall call. The later call
    /// hits around this cell, not around where the target stands by then.
    /// </summary>
    Pair<int, int> fireballTarget = new Pair<int, int>();

    /// <summary>
    /// Order matters: ExecuteSkill casts an int to this enum, and the skill methods index
    /// usableSkill with the matching number (Dash 0, FireBall 1, FireDash 2, FireKamehameha 3,
    /// FireShield 4, Eruption 5).
    /// </summary>
    public enum ProgurosSkillSet
    {
        Dash,
        FireBall,
        FireDash,
        FireKamehameha,
        FireShield,
        Eruption
    }
    
    public ProgurosSkills(BoardController board, CharacterController actor)
    {
        this.board = board;
        this.actor = actor;

        if (actor.stats != null)
        {
            // Nine power pairs are created, each (5, 10), and entry 0 is then replaced with (10,
            // 25).
            actor.stats.currentSkillsPower = new Pair<int, int>[9];

            for (int i = 0; i < 9; i++)
            {
                actor.stats.currentSkillsPower[i] = new Pair<int, int>(5, 10);
            }
            
            actor.stats.currentSkillsPower[0] = new Pair<int, int>(10, 25);
        }
        

        // Every skill starts usable; ProgurosPassive then disables each one that draws a non-zero
        // starting cooldown.
        usableSkill = new bool[skillsCount];

        for (int i = 0; i < usableSkill.Length; i++)
        {
            usableSkill[i] = true;
        }

        isPerformingSkill = false;

        // A coroutine runs synchronously up to its first yield, so ProgurosPassive allocates
        // currentSkillCooldown before the constructor returns. It must run after usableSkill
        // exists, because it writes to that array.
        StartCombat();
    }

    /// <summary>
    /// Energy never limits Proguros: every request is accepted.
    /// </summary>
    public override bool ConsumeEnergy(int skill)
    {
        return true;
    }

    public bool ExecuteSkill(int skill, int skillModifier)
    {
        // Resets the animator's Skill parameter to -1, then reuses whatever target the previous
        // call stored.
        actor.animador.SetInteger("Skill", -1);
        return ExecuteSkill(skill, skillModifier, skillTarget);
    }

    /// <summary>
    /// Returns false only when board or actor is null. A skill still on cooldown is skipped without
    /// notice, and true is returned anyway.
    /// </summary>
    public override bool ExecuteSkill(int skill, int skillModifier, CharacterController target)
    {
        ProgurosSkillSet skillSet = (ProgurosSkillSet)skill;
        this.skillModifier = skillModifier;
        this.skillTarget = target;

        if (board != null && actor != null)
        {
            switch (skillSet)
            {
                case ProgurosSkillSet.Dash:
                    Dash();
                    break;
                case ProgurosSkillSet.Eruption:
                    // Eruption is gated and put on cooldown here rather than inside its own
                    // method; its 60 second cooldown matches FireShield's.
                    if (usableSkill[5])
                    {
                        actor.StartCoroutine(Eruption());
                        usableSkill[5] = false;
                        currentSkillCooldown[5] = 60;
                    }
                    break;
                case ProgurosSkillSet.FireBall:
                    FireBall();
                    break;
                case ProgurosSkillSet.FireDash:
                    FireDash();
                    break;
                case ProgurosSkillSet.FireKamehameha:
                    FireKamehameha();
                    break;
                case ProgurosSkillSet.FireShield:
                    FireShield();
                    break;
                default:
                    break;
            }
        }
        else
        {
            return false;
        }

        return true;
    }

    public override void ResetCombat()
    {
        return;
    }

    public override void StartCombat()
    {
        // The passive coroutine runs on the stats component when one exists, and otherwise on the
        // actor.
        if (actor.stats != null)
        {
            actor.stats.StartCoroutine(ProgurosPassive());
        }
        else
        {
            actor.StartCoroutine(ProgurosPassive());
        }
    }

    IEnumerator ProgurosPassive()
    {
        currentSkillCooldown = new float[skillsCount];

        for (int i = 0; i < currentSkillCooldown.Length; i++)
        {
            // With int arguments Random.Range returns 0 to 19, so a skill can be locked for up to
            // 19 seconds at the start of combat. A draw of 0 leaves that skill usable at once.
            currentSkillCooldown[i] = Random.Range(0, 20);

            if (currentSkillCooldown[i] > 0)
            {
                usableSkill[i] = false;
            }
        }

        // Runs for as long as the host object lives. Example: after Dash sets its cooldown to 20,
        // about 20 seconds of frames pass before the value drops below 0 and usableSkill[0]
        // becomes true.
        while (true)
        {
            for (int i = 0; i < usableSkill.Length; i++)
            {
                if (!usableSkill[i])
                {
                    currentSkillCooldown[i] -= Time.deltaTime;

                    if (currentSkillCooldown[i] < 0)
                    {
                        usableSkill[i] = true;
                    }
                }
            }

            yield return null;
        }
    }

    void Dash()
    {
        // Cooldown slot 0 is 20 seconds; while it runs, further Dash requests do nothing.
        if (usableSkill[0] && board != null && actor != null)
        {
            actor.StartCoroutine(NormalDash());
            usableSkill[0] = false;
            currentSkillCooldown[0] = 20;
        }
    }

    /// <summary>
    /// Slides the actor four tiles forward in about 0.4 s, damaging the tiles it crosses, then
    /// slides it back to its start. actor.moving.posX is never changed, so on the grid the actor
    /// stays on its starting tile.
    /// </summary>
    IEnumerator NormalDash()
    {
        float timeToReachTarget = 0.4f;
        float timeMoving = 0f;
        // Tiles are hit 0.08 s apart. counter starts at 0, so the first tile is hit on the first
        // frame. Example, facing right at posX 2: tiles 3, 4, 5 and 6 are hit at about 0, 0.08,
        // 0.16 and 0.24 s.
        float tick = timeToReachTarget / 5;
        float counter = 0;
        float currentDeltaTime = 0;
        Vector3 initialPosition = actor.gameObject.transform.position;
        int currentBoardTile = actor.moving.posX + 1;

        // The actor is immune for the whole trip out and back.
        actor.inmune = true;

        if (actor.moving.facingRight)
        {
            Vector3 destination = new Vector3(board.udW * (actor.moving.posX + 4), Constantes.VALOR_EJE_Y, board.udH * actor.moving.posY);

            while (timeToReachTarget >= 0)
            {
                currentDeltaTime = Time.deltaTime;
                counter -= currentDeltaTime;
                timeToReachTarget -= currentDeltaTime;

                // The lerp factor grows by deltaTime divided by the time still left, so it speeds
                // up near the deadline. Vector3.Lerp clamps it to 1, which lands the actor exactly
                // on destination.
                timeMoving += Time.deltaTime / timeToReachTarget;
                actor.gameObject.transform.position = Vector3.Lerp(actor.gameObject.transform.position, destination, timeMoving);

                // The bound stops the damage after the fourth tile even if frames remain.
                if (counter <= 0 && currentBoardTile <= actor.moving.posX + 4)
                {
                    board.tileDamage(currentBoardTile, actor.moving.posY, actor, 0);
                    board.signArea(currentBoardTile, actor.moving.posY, 1.5f, 1);
                    currentBoardTile++;
                    counter = tick;
                }
                yield return null;
            }
        }
        else
        {
            // Mirrors the right-facing branch: tiles posX-1 down to posX-4 are hit.
            currentBoardTile = actor.moving.posX - 1;
            Vector3 destination = new Vector3(board.udW * (actor.moving.posX - 4), Constantes.VALOR_EJE_Y, board.udH * actor.moving.posY);

            while (timeToReachTarget >= 0)
            {
                currentDeltaTime = Time.deltaTime;
                counter -= currentDeltaTime;
                timeToReachTarget -= currentDeltaTime;

                timeMoving += Time.deltaTime / timeToReachTarget;
                actor.gameObject.transform.position = Vector3.Lerp(actor.gameObject.transform.position, destination, timeMoving);

                if (counter <= 0 && currentBoardTile >= actor.moving.posX - 4)
                {
                    board.tileDamage(currentBoardTile, actor.moving.posY, actor, 0);
                    board.signArea(currentBoardTile, actor.moving.posY, 1.5f, 1);
                    currentBoardTile--;
                    counter = tick;
                }
                yield return null;
            }
        }

        timeMoving = 0;
        timeToReachTarget = 0.4f;

        // Vector3 != compares approximately. Once the clamped factor reaches 1, the position
        // equals initialPosition and the return ends.
        while (actor.gameObject.transform.position != initialPosition)
        {
            timeToReachTarget -= currentDeltaTime;

            timeMoving += Time.deltaTime / timeToReachTarget;
            actor.gameObject.transform.position = Vector3.Lerp(actor.gameObject.transform.position, initialPosition, timeMoving);
            yield return null;
        }

        actor.inmune = false;
    }

    /// <summary>
    /// Burns whole columns one per second, starting at the actor's own column and moving in its
    /// facing direction. It stops at the board edge, at a column with no valid tile, or at a column
    /// whose top-row tile holds an activated ProgurosMachineController.
    /// </summary>
    IEnumerator Eruption()
    {
        ProgurosSkillsVFX myVFX = (ProgurosSkillsVFX)actor.skillVFX;

        int index = actor.moving.posX;
        bool rightSide = actor.moving.facingRight;
        bool end = false;
        float loopWaitTime = 1f;
        Vector3[] targetTilesVectors;

        // index leaving 0..tilesX-1 ends the sweep at either board edge.
        while (!end && index >= 0 && index < board.tilesX)
        {
            // Only the top row (tilesY - 1) is checked for a machine; an activated one halts the
            // sweep before this column burns.
            if (board.ValidTile(index, board.tilesY - 1) && board.tiles[index, board.tilesY - 1].typeContent == "M" && board.tiles[index, board.tilesY - 1].refGaOb.GetComponent<ProgurosMachineController>().activated)
            {
                end = true;
            }
            else
            {
                // An empty list means the column has no valid tile, which ends the sweep through
                // the break below.
                List<Pair<int, int>> targetTiles = ColumnTiles(index);

                if (targetTiles.Count > 0)
                {
                    // index moves on before the burn starts, but targetTiles already holds the
                    // current column.
                    if (rightSide)
                    {
                        index++;
                    }
                    else
                    {
                        index--;
                    }

                    targetTilesVectors = new Vector3[targetTiles.Count];

                    for (int i = 0; i < targetTiles.Count; i++)
                    {
                        targetTilesVectors[i] = new Vector3(board.udW * targetTiles[i].First, Constantes.VALOR_EJE_Y, board.udW * targetTiles[i].Second);
                    }


                    // FireColumn runs alongside the sweep, so each column keeps burning while
                    // later columns start.
                    actor.StartCoroutine(FireColumn(targetTiles));
                    myVFX.Erupcion(targetTilesVectors);

                    yield return null;
                }
                else
                {
                    break;
                }

                // A machine in the next column sets end, but the one-second wait below still runs
                // before the loop exits.
                if (board.ValidTile(index, board.tilesY - 1) && board.tiles[index, board.tilesY - 1].typeContent == "M" && board.tiles[index, board.tilesY - 1].refGaOb.GetComponent<ProgurosMachineController>().activated)
                {
                    end = true;
                }
                // Spaces the columns about one second apart. Example: facing right at x 2 on an
                // 8-column board with no machines, columns 2 to 7 burn over about six seconds.
                while (loopWaitTime > 0)
                {
                    loopWaitTime -= Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
                loopWaitTime = 1;
            }
        }

        ((ProgurosController)actor).EruptionMode = false;
        // Reached after every way out of the sweep, including break, so immunity is always cleared
        // when the eruption ends.
        actor.inmune = false;
    }

    /// <summary>
    /// Hits every tile in the column on the first frame, then each time the elapsed time passes the
    /// next multiple of 0.4 s. That gives four or five hits within about 1.6 s, depending on frame
    /// timing, and at most one hit per frame.
    /// </summary>
    IEnumerator FireColumn(List<Pair<int, int>> targetTiles)
    {
        float timeCounter = 0;
        float tick = 0f;

        while (timeCounter < 1.6f)
        {
            timeCounter += Time.deltaTime;

            if (timeCounter > tick)
            {
                tick += 0.4f;

                for (int i = 0; i < targetTiles.Count; i++)
                {
                    board.tileDamage(targetTiles[i].First, targetTiles[i].Second, actor, 5, false);
                    board.signArea(targetTiles[i].First, targetTiles[i].Second, 1.5f, 1);
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Returns every valid tile (positionX, j) for j from 0 to tilesY-1. The list is empty when
    /// positionX lies off the board.
    /// </summary>
    List<Pair<int, int>> ColumnTiles(int positionX)
    {
        List<Pair<int, int>> targetTiles = new List<Pair<int, int>>();

        for (int j = 0; j < board.tilesY; j++)
        {
            if (board.ValidTile(positionX, j))
            {
                targetTiles.Add(new Pair<int, int>(positionX, j));
            }
        }

        return targetTiles;
    }

    void FireBall()
    {
        if (usableSkill[1] && board != null && actor != null)
        {
            // Phase 0 only aims: it stores the target's grid cell and launches the visual toward
            // the target's world position, with no damage and no cooldown.
            if (skillModifier == 0)
            {
                if (skillTarget != null)
                {
                    fireballTarget.First = skillTarget.moving.posX;
                    fireballTarget.Second = skillTarget.moving.posY;

                    ((ProgurosSkillsVFX)((ProgurosController)actor).skillVFX).FireBall(skillTarget.transform.position);
                }
            }
            else
            {
                if (skillTarget != null)
                {
                    // Phase two hits the square around the stored cell, so a target that has moved
                    // off it can escape.
                    List<Pair<int, int>> effectedTiles = EffectSquare(new Pair<int, int>(fireballTarget.First, fireballTarget.Second), 1);

                    // The centre cell is appended to the list returned by EffectSquare before the
                    // damage loop.
                    effectedTiles.Add(new Pair<int, int>(fireballTarget.First, fireballTarget.Second));

                    for (int i = 0; i < effectedTiles.Count; i++)
                    {
                        board.tileDamage(effectedTiles[i].First, effectedTiles[i].Second, actor, 1, true, CharacterStats.DamageTypes.none, false, false);
                        board.signArea(effectedTiles[i].First, effectedTiles[i].Second, 1.5f, 1);
                    }
                }

                // The 15 second cooldown is set even when skillTarget is null and nothing was hit.
                usableSkill[1] = false;
                currentSkillCooldown[1] = 15;
            }
        }
    }

    void FireDash()
    {
        // Modifier 0 runs the outward phase with no cooldown; a non-zero modifier runs the return
        // phase and starts a 15 second cooldown.
        if (usableSkill[2] && board != null && actor != null)
        {
            if (skillModifier == 0)
            {
                actor.StartCoroutine(FireDashCoroutine(0));
            }
            else
            {
                actor.StartCoroutine(FireDashCoroutine(1));
                usableSkill[2] = false;
                currentSkillCooldown[2] = 15;
            }
        }
    }

    /// <summary>
    /// index 0 dashes five tiles away from actor.moving.posX; index 1 slides back to posX. posX
    /// itself is never changed. Each phase damages four tiles up front, moves for about 0.4 s,
    /// waits another 0.4 s and then calls flipCharacter.
    /// </summary>
    IEnumerator FireDashCoroutine(int index)
    {
        float timeToReachTarget = 0.4f;
        float tick = timeToReachTarget / 5;
        float counter = 0f;
        float currentDeltaTime = 0;

        float timeMoving = 0f;

        actor.inmune = true;

        // This value is overwritten in every branch below.
        int currentBoardTile = (int)(actor.gameObject.transform.position.x / board.udW);

        if (actor.moving.facingRight)
        {
            Vector3 destination;
            int targetBoardTile;

            if (index == 0)
            {
                // Example, facing right at posX 2 with index 0: the actor heads for x 7 and tiles
                // 3, 4, 5 and 6 are damaged.
                destination = new Vector3(board.udW * (actor.moving.posX + 5), Constantes.VALOR_EJE_Y, board.udH * actor.moving.posY);
                currentBoardTile = actor.moving.posX;
                targetBoardTile = actor.moving.posX + 5;
            }
            else
            {
                // The return phase targets the grid position the actor never left, with damage
                // running from posX-4 to posX-1.
                destination = new Vector3(board.udW * actor.moving.posX, Constantes.VALOR_EJE_Y, board.udH * actor.moving.posY);
                currentBoardTile = actor.moving.posX - 5;
                targetBoardTile = actor.moving.posX;
            }

            // All four tiles are damaged at once, before any movement, unlike NormalDash's
            // staggered hits.
            for (int i = 1; i < 5; i++)
            {
                board.tileDamage(currentBoardTile + i, actor.moving.posY, actor, 5, true, CharacterStats.DamageTypes.blunt, true, false);
                board.signArea(currentBoardTile + i, actor.moving.posY, 1.5f, 1);
            }

            while (timeToReachTarget >= 0)
            {
                currentDeltaTime = Time.deltaTime;
                counter -= currentDeltaTime;
                timeToReachTarget -= currentDeltaTime;

                timeMoving += Time.deltaTime / timeToReachTarget;
                actor.gameObject.transform.position = Vector3.Lerp(actor.gameObject.transform.position, destination, timeMoving);

                yield return null;
            }
        }
        else
        {
            Vector3 destination;
            int targetBoardTile;

            if (index == 0)
            {
                destination = new Vector3(board.udW * (actor.moving.posX - 5), Constantes.VALOR_EJE_Y, board.udH * actor.moving.posY);
                currentBoardTile = actor.moving.posX;
                targetBoardTile = actor.moving.posX - 5;
            }
            else
            {
                destination = new Vector3(board.udW * actor.moving.posX, Constantes.VALOR_EJE_Y, board.udH * actor.moving.posY);
                currentBoardTile = actor.moving.posX + 5;
                targetBoardTile = actor.moving.posX;
            }

            // Mirrors the right-facing case. With index 1 it hits posX+4 down to posX+1.
            for (int i = 1; i < 5; i++)
            {
                board.tileDamage(currentBoardTile - i, actor.moving.posY, actor, 5, true, CharacterStats.DamageTypes.blunt, true, false);
                board.signArea(currentBoardTile - i, actor.moving.posY, 1.5f, 1);
            }

            while (timeToReachTarget >= 0)
            {
                currentDeltaTime = Time.deltaTime;
                counter -= currentDeltaTime;
                timeToReachTarget -= currentDeltaTime;

                timeMoving += Time.deltaTime / timeToReachTarget;
                
                actor.gameObject.transform.position = Vector3.Lerp(actor.gameObject.transform.position, destination, timeMoving);

                yield return null;
            }
        }

        // Reads the field, not index, so immunity is lifted only when the most recent ExecuteSkill
        // call set a non-zero modifier. After a modifier 0 phase the actor stays immune.
        if (skillModifier != 0)
        {
            actor.inmune = false;
        }

        actor.animador.SetInteger("Skill", -1);
        float timeToWait = 0.4f;

        while (timeToWait >= 0)
        {
            timeToWait -= Time.deltaTime;
            yield return null;
        }

        // The flip follows the 0.4 s pause at the end of each phase.
        actor.flipCharacter();
    }

    void FireKamehameha()
    {
        if (usableSkill[3] && board != null && actor != null)
        {

            List<Pair<int, int>> effectedTiles;

            if (actor.moving.facingRight)
            {
                // The length passed to EffectLane depends on facing. Example: tilesX 10 and posX 3
                // give 8 when facing right and 3 when facing left.
                effectedTiles = EffectLane(board.tilesX - actor.moving.posX + 1, 0, false);
            }
            else
            {
                effectedTiles = EffectLane(actor.moving.posX, 0, false);
            }

            for (int i = 0; i < effectedTiles.Count; i++)
            {
                board.tileDamage(effectedTiles[i].First, effectedTiles[i].Second, actor, 3, true, CharacterStats.DamageTypes.none, false, false);
                board.signArea(effectedTiles[i].First, effectedTiles[i].Second, 1.5f, 1);
            }


            // Only a non-zero modifier puts the beam on its 30 second cooldown; with 0 it can fire
            // again straight away.
            if (skillModifier != 0)
            {
                usableSkill[3] = false;
                currentSkillCooldown[3] = 30;
            }
            
        }
    }

    void FireShield()
    {
        if (usableSkill[4] && board != null && actor != null)
        {
            // Hits the square of radius 1 from EffectSquare with power index 4, then detonates the
            // shield visual if one exists and starts a 60 second cooldown.
            List<Pair<int, int>> effectedTiles = EffectSquare(1);

            for (int i = 0; i < effectedTiles.Count; i++)
            {
                board.tileDamage(effectedTiles[i].First, effectedTiles[i].Second, actor, 4, true, CharacterStats.DamageTypes.none, false, false);
                board.signArea(effectedTiles[i].First, effectedTiles[i].Second, 1.5f, 1);
            }

            GameObject fireShield = ((ProgurosSkillsVFX)((ProgurosController)actor).skillVFX).fireShield;

            if (fireShield != null)
            {
                fireShield.GetComponent<ProgurosFireShieldPS>().Explode();
            }

            usableSkill[4] = false;
            currentSkillCooldown[4] = 60f;
        }
    }

    /// <summary>
    /// Public entry that does the same area damage and detonation as FireShield, but without the
    /// usableSkill check or a cooldown. It also plays the hit sound.
    /// </summary>
    public void FireShieldHit()
    {
        List<Pair<int, int>> effectedTiles = EffectSquare(1);

        for (int i = 0; i < effectedTiles.Count; i++)
        {
            board.tileDamage(effectedTiles[i].First, effectedTiles[i].Second, actor, 4, true, CharacterStats.DamageTypes.none, false, false);
            board.signArea(effectedTiles[i].First, effectedTiles[i].Second, 1.5f, 1);
        }

        // Without the hit clip, no sound plays and the loop clip is not faded out.
        if (AudioBattle.baudio.escudo_fuego_golpe)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.escudo_fuego_golpe, true);

            if (AudioBattle.baudio.escudo_fuego_loop)
            {
                actor.StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.escudo_fuego_loop, 0.5f));
            }
        }

        GameObject fireShield = ((ProgurosSkillsVFX)((ProgurosController)actor).skillVFX).fireShield;

        if (fireShield != null)
        {
            fireShield.GetComponent<ProgurosFireShieldPS>().Explode();
        }
    }

    /// <summary>
    /// Only a target whose typeCharacter is "P" is pushed, away from the actor in the direction it
    /// faces.
    /// </summary>
    public void RepulseEffect()
    {
        if(skillTarget != null)
        {
            if(skillTarget.typeCharacter == "P")
            {
                actor.StartCoroutine(Repulse(skillTarget.gameObject, actor.moving.facingRight));
            }
        }
    }

    /// <summary>
    /// Pushes the target up to three free tiles in a straight line over 0.08 s per tile, with its
    /// control switched off. The target's grid position is then updated and the tiles passed over
    /// are cleared. A push stopped short by an obstacle may stun the target.
    /// </summary>
    IEnumerator Repulse(GameObject target, bool facingRight)
    {
        CharacterController targetController = target.GetComponent<CharacterController>();
        targetController.moving.controllableCharacter = false;
        int counter = 0;
        float timeMoving = 0;
        float timeToReachTarget = 0.08f;
        List<Pair<int, int>> reservedTiles = new List<Pair<int, int>>();

        // Copy of the target's tile data, handed to board.GetTile for each free tile in the path.
        CharacterController.MyData enemyData;

        enemyData.content = board.tiles[targetController.moving.posX, targetController.moving.posY].content;
        enemyData.refGaOb = board.tiles[targetController.moving.posX, targetController.moving.posY].refGaOb;
        enemyData.typeContent = board.tiles[targetController.moving.posX, targetController.moving.posY].typeContent;

        reservedTiles.Add(new Pair<int, int>(targetController.moving.posX, targetController.moving.posY));

        if (facingRight)
        {
            // Only consecutive free tiles count; the first blocked tile ends the scan, so counter
            // is the distance pushed.
            for (int i = 0; i < 3; i++)
            {
                if (board.freeTile(targetController.moving.posX + i + 1, targetController.moving.posY))
                {
                    counter = i+1;

                    board.GetTile(targetController.moving.posX + counter, targetController.moving.posY, enemyData);

                    reservedTiles.Add(new Pair<int, int>(targetController.moving.posX + counter, targetController.moving.posY));
                }
                else
                {
                    break;
                }
            }

            Vector3 destination = new Vector3(board.udW * (targetController.moving.posX + counter), Constantes.VALOR_EJE_Y, board.udH * targetController.moving.posY);
            // With counter 0 the destination is the target's own tile; the division gives infinity
            // and Lerp clamps it to 1.
            timeToReachTarget = 0.08f * counter;

            while (target.transform.position != destination)
            {
                timeMoving += Time.deltaTime / timeToReachTarget;
                target.transform.position = Vector3.Lerp(target.transform.position, destination, timeMoving);
                yield return null;
            }

            targetController.moving.posX += counter;
            targetController.moving.posY += 0;
        }
        else
        {
            // i runs 0, -1, -2, so tiles posX-1, posX-2 and posX-3 are checked and counter ends at
            // 0 or below.
            for (int i = 0; i > -3; i--)
            {
                if (board.freeTile(targetController.moving.posX + (i-1), targetController.moving.posY))
                {
                    counter = (i-1);

                    board.GetTile(targetController.moving.posX + counter, targetController.moving.posY, enemyData);

                    reservedTiles.Add(new Pair<int, int>(targetController.moving.posX + counter, targetController.moving.posY));
                }
                else
                {
                    break;
                }
            }

            Vector3 destination = new Vector3(board.udW * (targetController.moving.posX + counter), Constantes.VALOR_EJE_Y, board.udH * targetController.moving.posY);
            timeToReachTarget = 0.08f * Mathf.Abs(counter);

            while (target.transform.position != destination)
            {
                timeMoving += Time.deltaTime / timeToReachTarget;
                target.transform.position = Vector3.Lerp(target.transform.position, destination, timeMoving);
                yield return null;
            }

            targetController.moving.posX += counter;
            targetController.moving.posY += 0;
        }

        targetController.moving.controllableCharacter = true;

        // Every recorded tile except the target's final one has its content, refGaOb and
        // typeContent cleared, including the tile the push started from.
        while (reservedTiles.Count > 0)
        {
            if (reservedTiles[0].First != targetController.moving.posX || reservedTiles[0].Second != targetController.moving.posY)
            {
                board.tiles[reservedTiles[0].First, reservedTiles[0].Second].content = string.Empty;
                board.tiles[reservedTiles[0].First, reservedTiles[0].Second].refGaOb = null;
                board.tiles[reservedTiles[0].First, reservedTiles[0].Second].typeContent = string.Empty;
            }

            reservedTiles.RemoveAt(0);
        }

        // A push shorter than three tiles has a 25 in 100 chance to stun, as integer Random.Range
        // returns 0 to 99. Example: target at x 4 facing right, with tiles 5 and 6 free and 7
        // blocked, moves to 6 in 0.16 s, and then the stun is rolled.
        if (Mathf.Abs(counter) < 3)
        {
            float randomEffect = Random.Range(0, 100);

            if (randomEffect < 25)
            {
                board.tileEffect(targetController.moving.posX, targetController.moving.posY, actor, CharacterConds.enumsStatus.stunned, 0, 0, 5);
            }
        }
    }
}
