/*
 * Runs a Lorunc enemy's seven skills. ExecuteSkill dispatches them by LoruncSkillSet index, with
 * usableSkill and currentSkillCooldown as per-skill state. Several skills work over time through
 * coroutines started on the actor: relocating to the quadrant with the fewest allies, a four-tile
 * dash, splitting into four shadow copies, and placing traps on random free tiles. Tiles are
 * claimed with board.GetTile and freed by clearing the tile's content fields, and the new tile is
 * claimed before the old one is cleared. Some skills take several calls: one modifier starts a
 * state, and a later call with another modifier ends it and starts the cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoruncSkills : Skill
{

    /// <summary>
    /// Values 0 to 6 are the indexes into usableSkill and currentSkillCooldown.
    /// </summary>
    public enum LoruncSkillSet { AggressiveRetreat, AggressiveRetreat2, MultiPerforation, TreacherousShadow, FireShadows, DoubleGuillotine, Surprise };

    CharacterStats loruncStats;


    int skillsCount = 7;
    int skillModifier;

    /// <summary>
    /// Counts MultiPerforation calls since its last cooldown; it is reset to 0 by the twelfth call.
    /// </summary>
    int multiPerforationCounter;

    /// <summary>
    /// Set once CreateTraps has built the trap objects; after that, Surprise only repositions them.
    /// </summary>
    public bool trapsCreated;
    /// <summary>
    /// A fixed pool of eight trap objects, created once and reused by ResetTraps.
    /// </summary>
    public GameObject[] loruncTraps = new GameObject[8];
    public Pair<int,int>[] shadowTiles = new Pair<int, int>[4];
    /// <summary>
    /// Index, among the four shadows, of the copy that holds the real Lorunc; it stays -1 until
    /// FireShadowsSequence picks one.
    /// </summary>
    public int realLorunc = -1;
    public LoruncSkills(BoardController board, CharacterController actor)
    {
        this.board = board;
        this.actor = actor;
        if (actor != null)
        {
            loruncStats = actor.stats;
        }
        SetEnemySkillPower(skillsCount);
        usableSkill = new bool[skillsCount];
        for (int i = 0; i < usableSkill.Length; i++)
        {
            // All skills start usable here; LoruncPassive, run from StartCombat below, then rolls
            // the actual starting cooldowns.
            usableSkill[i] = true;
        }
        isPerformingSkill = false;
        StartCombat();
    }

    public override bool ConsumeEnergy(int skill)
    {
        // Returns true for every skill index.
        return true;
    }

    /// <summary>
    /// Resets the animator's Skill parameter and reuses the target stored by the last
    /// three-argument call.
    /// </summary>
    public bool ExecuteSkill(int skill, int skillModifier)
    {
        actor.animador.SetInteger("Skill", -1);
        return ExecuteSkill(skill, skillModifier, skillTarget);
    }

    /// <summary>
    /// Stores the modifier and target in fields that the skill methods read. Returns true whenever
    /// board and actor exist, even if the skill was on cooldown.
    /// </summary>
    public override bool ExecuteSkill(int skill, int skillModifier, CharacterController target)
    {
        LoruncSkillSet selectedSkill = (LoruncSkillSet)skill;
        this.skillModifier = skillModifier;
        this.skillTarget = target;
        if (board != null && actor != null)
        {
            switch (selectedSkill)
            {
                case LoruncSkillSet.AggressiveRetreat:
                    AggressiveRetreat();
                    break;
                case LoruncSkillSet.AggressiveRetreat2:
                    AggressiveRetreat2();
                    break;
                case LoruncSkillSet.MultiPerforation:
                    MultiPerforation();
                    break;
                case LoruncSkillSet.TreacherousShadow:
                    TreacherousShadow();
                    break;
                case LoruncSkillSet.FireShadows:
                    FireShadows();
                    break;
                case LoruncSkillSet.DoubleGuillotine:
                    DoubleGuillotine();
                    break;
                case LoruncSkillSet.Surprise:
                    Surprise();
                    break;


                default:
                    break;
            }
            return true;
        }
        return false;
    }

    public override void ResetCombat()
    {
    }

    public override void StartCombat()
    {
        // The coroutine runs on the stats component, so it lives as long as that component is
        // active.
        actor.stats.StartCoroutine(LoruncPassive());
    }

    IEnumerator LoruncPassive()
    {
        // Unity runs a coroutine synchronously up to its first yield, so this array is allocated
        // before StartCombat returns. Starting waits are whole seconds 0 to 19, and only skills
        // that roll 0 stay usable.
        currentSkillCooldown = new float[skillsCount];
        for (int i = 0; i < currentSkillCooldown.Length; i++)
        {
            currentSkillCooldown[i] = UnityEngine.Random.Range(0, 20); ;
            if (currentSkillCooldown[i] > 0)
            {
                usableSkill[i] = false;
            }
        }
        while (true)
        {
            for (int i = 0; i < usableSkill.Length; i++)
            {
                if (!usableSkill[i])
                {
                    // Counts each unusable skill down by frame time; the skill becomes usable once
                    // its timer is below zero.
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


    void AggressiveRetreat()
    {
        // volver a aparecer en posición segura (poco fiable)
        if (usableSkill[0] && board != null && actor != null)
        {
            // Immunity lasts until RetreatCounter relocates the actor and clears it.
            actor.inmune = true;
            List<Pair<int, int>> square = EffectSquare(1);
            for (int i = 0; i < square.Count; i++)
            {
                board.tileDamage(square[i].First, square[i].Second, actor, 0, true);
                board.signArea(square[i].First, square[i].Second, 1.5f, 1);
            }
            // Relocation happens half a second later in the coroutine, while the cooldown starts
            // now.
            actor.StartCoroutine(RetreatCounter());
            usableSkill[0] = false;
            currentSkillCooldown[0] = 15;
        }



    }

    void AggressiveRetreat2()
    {
        // aplica blind
        if (usableSkill[1] && board != null && actor != null)
        {
            // Uses the same relocation as AggressiveRetreat, but blinds the surrounding tiles
            // instead of damaging them and does not grant immunity first.
            List<Pair<int, int>> square = EffectSquare(1);
            for (int i = 0; i < square.Count; i++)
            {
                board.tileEffect(square[i].First, square[i].Second, actor, CharacterConds.enumsStatus.blind, 0, 0, 15);
                board.signArea(square[i].First, square[i].Second, 1.5f, 1);
            }
            actor.StartCoroutine(RetreatCounter());
            usableSkill[1] = false;
            currentSkillCooldown[1] = 15;
        }

    }

    IEnumerator RetreatCounter()
    {
        float timeToReappear = .5f;
        float timeCounter = 0;
        while (timeCounter < timeToReappear)
        {
            timeCounter += Time.deltaTime;
            yield return null;
        }
        Pair<int, int> newPosition = new Pair<int, int>(0, 0);
        CharacterController.MyData data;
        // Copies the occupant data of the current tile so that the new tile gets the same entry.
        data.content = board.tiles[actor.moving.posX, actor.moving.posY].content;
        data.refGaOb = board.tiles[actor.moving.posX, actor.moving.posY].refGaOb;
        data.typeContent = board.tiles[actor.moving.posX, actor.moving.posY].typeContent;

        bool tileTaken = false;
        // Makes one attempt per frame, choosing a fresh escape tile until board.GetTile accepts
        // it.
        while (!tileTaken)
        {
            newPosition = ChooseEscapeTile();
            tileTaken = board.GetTile(newPosition.First, newPosition.Second, data);
            yield return null;
        }
        
        // The old tile is cleared only after the new one has been taken.
        board.tiles[actor.moving.posX, actor.moving.posY].content = string.Empty;
        board.tiles[actor.moving.posX, actor.moving.posY].typeContent = string.Empty;
        board.tiles[actor.moving.posX, actor.moving.posY].refGaOb = null;

        actor.moving.posX = newPosition.First;
        actor.moving.posY = newPosition.Second;
        // Tile coordinates map to world x through udW and to world z through udH.
        actor.gameObject.transform.position = new Vector3(board.udW * newPosition.First, Constantes.VALOR_EJE_Y, board.udH * newPosition.Second);

        actor.inmune = false;
    }

    /// <summary>
    /// Counts active allies per board quadrant and returns a random tile in the quadrant with the
    /// fewest. Quadrants are 0 low x low y, 1 high x low y, 2 low x high y, 3 high x high y. For
    /// example, on an 8x6 board the halves are 4 and 3; allies at (5,1) and (2,4) give counts
    /// [0,1,1,0], quadrant 0 wins, and x falls in 0-3 and y in 0-2.
    /// </summary>
    Pair<int,int> ChooseEscapeTile()
    {
        Pair<int, int> result;
        int tilesXHalf = board.tilesX / 2;
        int tiksYHalf = board.tilesY / 2;
        int[] quadrantAlliesCount = new int[4];
        int leastAllies = 0;
        for (int i = 0; i < quadrantAlliesCount.Length; i++)
        {
            quadrantAlliesCount[i] = 0;
        }
        for (int i = 0; i < board.activeAllies.Count; i++)     
        {
            CharacterController ally = board.activeAllies[i];
            if (ally.moving.posX >= tilesXHalf)
            {
                if (ally.moving.posY >= tiksYHalf)
                {
                    quadrantAlliesCount[3]++;
                }
                else
                {
                    quadrantAlliesCount[1]++;
                }
            }
            else
            {
                if (ally.moving.posY >= tiksYHalf)
                {
                    quadrantAlliesCount[2]++;
                }
                else
                {
                    quadrantAlliesCount[0]++;
                }
            }
        }
        // Strict less-than keeps the lowest index on ties, so quadrant 0 is chosen when all counts
        // are equal.
        for (int i = 1; i < 4; i++)
        {
            if (quadrantAlliesCount[i] < quadrantAlliesCount[leastAllies])
            {
                leastAllies = i;
            }
        }

        int newTileX;
        int newTileY;

        if (leastAllies == 0)
        {
            // The int Random.Range excludes its upper bound, so each range stays inside its
            // quadrant; with odd board sizes the upper half gets the extra row or column.
            newTileX = UnityEngine.Random.Range(0, tilesXHalf);
            newTileY = UnityEngine.Random.Range(0, tiksYHalf);
        }
        else if (leastAllies == 1)
        {
            newTileX = UnityEngine.Random.Range(tilesXHalf, board.tilesX);
            newTileY = UnityEngine.Random.Range(0, tiksYHalf);
        }
        else if (leastAllies == 2)
        {
            newTileX = UnityEngine.Random.Range(0, tilesXHalf);
            newTileY = UnityEngine.Random.Range(tiksYHalf, board.tilesY);
        }
        else
        {
            newTileX = UnityEngine.Random.Range(tilesXHalf, board.tilesX);
            newTileY = UnityEngine.Random.Range(tiksYHalf, board.tilesY);
        }
        result = new Pair<int, int>(newTileX,newTileY);
        return result;
    }

    void MultiPerforation()
    {
        // ataque multidisparo que se repite 12 veces
        if (usableSkill[2] && board != null && actor != null)
        {
            // Each call is one hit at reduced power. Half the base attack, integer-divided (attack
            // 25 removes 12), is taken from the temp attack for this hit and then added back.
            int defaultAtk = actor.stats.attack;
            actor.stats.tempStats.attack -= defaultAtk / 2;
            if (actor.moving.facingRight)
            {
                board.tileDamage(actor.moving.posX + 1, actor.moving.posY, actor, false);
                board.signArea(actor.moving.posX + 1, actor.moving.posY, 0.3f, 1);
            }
            else
            {
                board.tileDamage(actor.moving.posX - 1, actor.moving.posY, actor, false);
                board.signArea(actor.moving.posX - 1, actor.moving.posY, 0.3f, 1);
            }
            actor.stats.tempStats.attack += defaultAtk / 2;
            // The counter reaches 12 on the twelfth call, which resets it and starts the 15 s
            // cooldown; calls 1 to 11 leave the skill usable.
            multiPerforationCounter++;
            if (multiPerforationCounter > 11)
            {
                multiPerforationCounter = 0;
                usableSkill[2] = false;
                currentSkillCooldown[2] = 15;
            }
        }
    }

    void TreacherousShadow()
    {
        if (usableSkill[3] && board != null && actor != null)
        {
            // Modifier 0 enters shadow mode without a cooldown. Modifier 1 counterattacks
            // skillTarget's tile and ends the mode, so a target must have been passed. Modifier 2
            // ends the mode without attacking. Both 1 and 2 start the 30 s cooldown.
            if (skillModifier == 0)
            {
                ((LoruncController)actor).inShadowMode = true;
                ((LoruncController)actor).shadowModeCD = 5;
            }
            else if (skillModifier == 1)
            {
                board.tileDamage(skillTarget.moving.posX, skillTarget.moving.posY, actor, false);
                board.signArea(skillTarget.moving.posX, skillTarget.moving.posY, 0.3f, 1);
                if (((LoruncController)actor).skillsVFX != null)
                {
                    ((LoruncController)actor).skillsVFX.CounterAttack(skillTarget.gameObject.transform);
                }
                actor.inmune = false;
                ((LoruncController)actor).inShadowMode = false;
                usableSkill[3] = false;
                currentSkillCooldown[3] = 30;
            }
            else if (skillModifier == 2)
            {
                actor.inmune = false;
                ((LoruncController)actor).inShadowMode = false;
                usableSkill[3] = false;
                currentSkillCooldown[3] = 30;
            }
        }
    }

    void FireShadows()
    {
        if (usableSkill[4] && board != null && actor != null)
        {
            // Modifier 0 only starts the shadow sequence; a later call with any other modifier
            // ends shadow mode and starts the 45 s cooldown.
            if (skillModifier == 0)
            {
                actor.StartCoroutine(FireShadowsSequence());
            }
            else
            {
                ((LoruncController)actor).inShadowMode = false;
                usableSkill[4] = false;
                currentSkillCooldown[4] = 45;
            }
        }
    }

    IEnumerator FireShadowsSequence()
    {
        float timer = 0;
        float waitAfterPortal = 1;
        float waitAfterDissapear = 1;
        bool dissapeared = false;
        int tilesCount = 0;
        ((LoruncController)actor).skillsVFX.SummonPortal();
        // Takes about two seconds: the portal shows, and after the first second the disappear
        // effects and sounds fire once, guarded by dissapeared.
        while (timer <= waitAfterPortal + waitAfterDissapear)
        {
            if (timer > waitAfterPortal && !dissapeared)
            {
                dissapeared = true;
                ((LoruncController)actor).sombrasfuegoSFX_on();
                ((LoruncController)actor).sombrasfuegoSFX_loop();
                ((LoruncController)actor).skillsVFX.LoruncDissapears();
                
            }
            timer += Time.deltaTime;
            yield return null;
        }
        // Shadow tiles are claimed as enemy ("E") content that points at the actor.
        CharacterController.MyData data;
        data.content = actor.gameObject.name;
        data.refGaOb = actor.gameObject;
        data.typeContent = "E";
        List<LoruncSkillsVFX.LoruncShadowInfo> loruncShadows = new List<LoruncSkillsVFX.LoruncShadowInfo>();
        // tilesCount moves to the next quadrant only when a claim succeeds. The four shadows
        // therefore land one per quadrant, in order 0 to 3, with one attempt per frame.
        while (loruncShadows.Count < 4)
        {
            LoruncSkillsVFX.LoruncShadowInfo possibleTile = GetShadowsTile(tilesCount);
            if (board.GetTile(possibleTile.positionX, possibleTile.positionY, data))
            {
                loruncShadows.Add(possibleTile);
                tilesCount++;
            }
            yield return null;
        }
        // The int Random.Range gives 0 to 3 and picks which shadow holds the real Lorunc; that
        // shadow's tile becomes the actor's logical position once the old tile is cleared.
        realLorunc = UnityEngine.Random.Range(0,4);
        board.tiles[actor.moving.posX, actor.moving.posY].content = string.Empty;
        board.tiles[actor.moving.posX, actor.moving.posY].refGaOb = null;
        board.tiles[actor.moving.posX, actor.moving.posY].typeContent = string.Empty;

        actor.moving.posX = loruncShadows[realLorunc].positionX;
        actor.moving.posY = loruncShadows[realLorunc].positionY;

        // The transform is not moved here; the shadow list and realLorunc are handed to the VFX
        // calls below.
        actor.inmune = false;
        ((LoruncController)actor).sombrasfuegoSFX_loopOFF();
       
        
        ((LoruncController)actor).skillsVFX.MultiplyLorunc(loruncShadows,realLorunc);
        ((LoruncController)actor).skillsVFX.TransformToShadow();
    }

    /// <summary>
    /// Returns a random tile in the quadrant numbered actualShadowTile (0 low x low y, 1 high x low
    /// y, 2 low x high y, 3 or more high x high y), together with its world spawn point and the
    /// references the shadow needs.
    /// </summary>
    LoruncSkillsVFX.LoruncShadowInfo GetShadowsTile(int actualShadowTile)
    {
        LoruncSkillsVFX.LoruncShadowInfo newShadow;
        int tilesXHalf = board.tilesX / 2;
        int tilesYHalf = board.tilesY / 2;
        int newTileX;
        int newTileY;

        if (actualShadowTile == 0)
        {
            newTileX = UnityEngine.Random.Range(0, tilesXHalf);
            newTileY = UnityEngine.Random.Range(0, tilesYHalf);
        }
        else if (actualShadowTile == 1)
        {
            newTileX = UnityEngine.Random.Range(tilesXHalf, board.tilesX);
            newTileY = UnityEngine.Random.Range(0, tilesYHalf);
        }
        else if (actualShadowTile == 2)
        {
            newTileX = UnityEngine.Random.Range(0, tilesXHalf);
            newTileY = UnityEngine.Random.Range(tilesYHalf, board.tilesY);
        }
        else
        {
            newTileX = UnityEngine.Random.Range(tilesXHalf, board.tilesX);
            newTileY = UnityEngine.Random.Range(tilesYHalf, board.tilesY);
        }
        newShadow.positionX = newTileX;
        newShadow.positionY = newTileY;
        newShadow.spawnPosition = new Vector3(board.udW * newTileX, Constantes.VALOR_EJE_Y, board.udH * newTileY);
        newShadow.loruncController = actor;
        newShadow.board = board;
        return newShadow;
    }

    void DoubleGuillotine()
    {
        if (usableSkill[5] && board != null && actor != null)
        {
            // Modifier 0 starts the dash without a cooldown; any other value also starts the 10 s
            // cooldown.
            actor.StartCoroutine(Guillotine());
            if (skillModifier != 0)
            {
                usableSkill[5] = false;
                currentSkillCooldown[5] = 10;
            }
        }
        
    }

    /// <summary>
    /// Dashes four tiles in the facing direction over about 0.4 s and damages the three tiles it
    /// passes, one per tick of 0.4/3, about 0.133 s. Because counter starts at 0, the first tile is
    /// hit on the first frame.
    /// </summary>
    IEnumerator Guillotine()
    {
        float timeToReachTarget = .4f;
        float tick = timeToReachTarget / 3;
        float counter = 0;
        float currentDeltaTime = 0;
        int currentBoardTile = actor.moving.posX + 1;

        float timeMoving = 0;
        actor.inmune = true;

        // The destination is four tiles from the position at dash start; the logical posX is
        // updated only after the movement loop.
        if (actor.moving.facingRight)
        {
            Vector3 destination = new Vector3(board.udW * (actor.moving.posX + 4), Constantes.VALOR_EJE_Y, board.udH * actor.moving.posY);
            while (timeToReachTarget >= 0)
            {
                currentDeltaTime = Time.deltaTime;
                counter -= currentDeltaTime;
                timeToReachTarget -= currentDeltaTime;

                timeMoving += Time.deltaTime / timeToReachTarget;

                actor.gameObject.transform.position = Vector3.Lerp(actor.gameObject.transform.position, destination, timeMoving);
                // The bound uses the unchanged posX, so only posX+1 to posX+3 are damaged even if
                // more ticks remain.
                if (counter <= 0 && currentBoardTile <= actor.moving.posX + 3)
                {
                    board.tileDamage(currentBoardTile, actor.moving.posY, actor, 5, true, CharacterStats.DamageTypes.blunt, true);
                    board.signArea(currentBoardTile, actor.moving.posY, 1.5f, 1);
                    currentBoardTile++;
                    counter = tick;
                }
                yield return null;
            }
            actor.moving.posX = actor.moving.posX + 4;
        }
        else
        {
            currentBoardTile = actor.moving.posX - 1;
            Vector3 destination = new Vector3(board.udW * (actor.moving.posX - 4), Constantes.VALOR_EJE_Y, board.udH * actor.moving.posY);
            while (timeToReachTarget >= 0)
            {
                currentDeltaTime = Time.deltaTime;
                counter -= currentDeltaTime;
                timeToReachTarget -= currentDeltaTime;

                timeMoving += Time.deltaTime / timeToReachTarget;

                actor.gameObject.transform.position = Vector3.Lerp(actor.gameObject.transform.position, destination, timeMoving);
                if (counter <= 0 && currentBoardTile >= actor.moving.posX - 3)
                {
                    board.tileDamage(currentBoardTile, actor.moving.posY, actor, 5, true, CharacterStats.DamageTypes.blunt, true);
                    board.signArea(currentBoardTile, actor.moving.posY, 1.5f, 1);
                    currentBoardTile--;
                    counter = tick;
                }
                yield return null;
            }
            actor.moving.posX = actor.moving.posX - 4;
        }

        // Only a nonzero modifier ends immunity and resets the animator; with modifier 0 the actor
        // stays immune.
        if (skillModifier != 0)
        {
            actor.animador.SetInteger("Skill", -1);
            actor.inmune = false;
        }
        float timeToWait = .4f;
        while (timeToWait >= 0)
        {
            timeToWait -= Time.deltaTime;
            yield return null;
        }
        // flipCharacter is called after a further 0.4 s wait.
        actor.flipCharacter();
    }

    void Surprise()
    {
        if (usableSkill[6] && board != null && actor != null)
        {
            // The first use builds and places the traps; later uses move the existing traps to new
            // random tiles.
            if (trapsCreated)
            {
                ResetTraps();
            }
            else
            {
                CreateTraps();
            }
            usableSkill[6] = false;
            currentSkillCooldown[6] = 60;
        }

        // Immunity is cleared even when the skill is on cooldown.
        actor.inmune = false;
    }

    public void CreateTraps()
    {
        // traps dinámicas

        if (!trapsCreated)
        {
            // The trapsCreated guard means the eight objects are instantiated only once; each one
            // is parented to the board.
            for (int i = 0; i < loruncTraps.Length; i++)
            {
                GameObject newObject = GameObject.Instantiate(((LoruncController)actor).loruncTrapPrefab);
                newObject.transform.SetParent(board.gameObject.transform);
                loruncTraps[i] = newObject;
            }
            trapsCreated = true;
            // Placement is left to ResetTraps, which starts one SetTrap coroutine per trap.
            ResetTraps();
        }
    }

    /// <summary>
    /// Tries a random tile once per frame until it finds one with no stalosTrap, then registers the
    /// trap there and gives it the board, owner and position. Each coroutine's first try runs
    /// inside StartCoroutine and marks its tile at once, so two traps cannot take the same tile.
    /// </summary>
    IEnumerator SetTrap(GameObject trap)
    {
        bool found = false;
        while (!found)
        {
            int rndX = UnityEngine.Random.Range(0, board.tilesX);
            int rndY = UnityEngine.Random.Range(0, board.tilesY);
            if (board.tiles[rndX,rndY].stalosTrap == null) {
                board.tiles[rndX, rndY].stalosTrap = trap;
                trap.GetComponent<LoruncTrapController>().board = actor.board;
                trap.GetComponent<LoruncTrapController>().lorunc = actor.GetComponent<LoruncController>();
                trap.GetComponent<LoruncTrapController>().myPosition.First = rndX;
                trap.GetComponent<LoruncTrapController>().myPosition.Second = rndY;
                trap.transform.position = new Vector3(trap.GetComponent<LoruncTrapController>().myPosition.First * board.udW, 101, trap.GetComponent<LoruncTrapController>().myPosition.Second * board.udH);
                // A newly placed trap starts deactivated.
                trap.GetComponent<LoruncTrapController>().activated = false;
                found = true;
            }
            yield return null;
        }
    }

    void ResetTraps()
    {
        for (int i = 0; i < loruncTraps.Length; i++)
        {
            if (loruncTraps[i] != null)
            {
                // A trap's board is set by SetTrap, so a trap that was placed before frees its old
                // tile before a new one is chosen.
                if (loruncTraps[i].GetComponent<LoruncTrapController>().board != null)
                {
                    board.tiles[loruncTraps[i].GetComponent<LoruncTrapController>().myPosition.First, loruncTraps[i].GetComponent<LoruncTrapController>().myPosition.Second].stalosTrap = null;
                }

                actor.StartCoroutine(SetTrap(loruncTraps[i]));
            }
        }
    }
}
