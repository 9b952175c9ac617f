/*
 * Boss controller whose board tile is its dark heart, which it moves every 15 seconds. Two hand
 * controllers carry out its attacks, and two portal pairs teleport whoever stands on them. Start
 * sets up the character data, finds the hands and heart among its children, turns columns 3, 4, 12
 * and 13 into obstacles, and places the heart and portals. Each frame Update checks all four
 * portal slots, counts down the heart relocation and maps remaining health to a number of heart
 * chains. Every half second it also runs AIHandle, which picks a random living entry of
 * board.activeAllies and orders one or both hands. Teleports go through MoveCharacter,
 * TeleportCharacter and CharacterTeleportCoolDown, which share the target's
 * ivanquilPortalRecentlyUsed flag.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

/*
 * Esta función es capaz de mover brazos, corazones
 * y portales.
 */
public class IvanquilController : CharacterController
{
    public GameObject portalPrefab;
    private GameObject rightHand;
    private GameObject leftHand;
    private GameObject heart;

    private bool rHandIsPerformingAction;
    private bool lHandIsPerformingAction;
    private bool leftHandWaiting;

    private bool heartSet;

    private CharacterController rHandController;
    private CharacterController lHandController;

    private IvanquilPortal portal1;
    private IvanquilPortal portal2;

    private IvanquilSkills skillSet;

    /// <summary>
    /// Holds which portal slots were occupied the last time CheckPortalUse looked at them.
    /// </summary>
    private bool[] portalsInUse = new bool[4];
    /// <summary>
    /// Inclusive column ranges (x to y) lying between the obstacle columns set in InitBoard: 0–2,
    /// 5–11 and 14–16.
    /// </summary>
    private Vector2[] walkableAreas = new Vector2[3] { new Vector2(0, 2), new Vector2(5, 11), new Vector2(14, 16) };
    private Vector2 walkableArea1 = new Vector2(0, 2);
    private Vector2 walkableArea2 = new Vector2(5, 11);
    private Vector2 walkableArea3 = new Vector2(14, 16);
    /// <summary>
    /// Slots 0 and 1 are the two ends of portal1, and slots 2 and 3 are the ends of portal2. Each
    /// value is a tile given as (column, row).
    /// </summary>
    public Vector2[] portalsCurrentPosition = new Vector2[4];

    /// <summary>
    /// Number of chains left on the heart, from 3 down to 0, worked out from health in Update.
    /// lastHeartChains holds the value last sent to the heart effect.
    /// </summary>
    private int currentHeartChains = 3;
    private int lastHeartChains = 3;

    private float moveHeartCD = 15f;
    private float moveHeartCDCounter;

    private void Start()
    {
       
        idCharacter = name;
        stats = GetComponent<CharacterStats>();
        conds = stats.gameObject.GetComponent<CharacterConds>();
        // Status arrays get one slot per value of CharacterConds.enumsStatus.
        conds.alteredStatus = new bool[System.Enum.GetNames(typeof(CharacterConds.enumsStatus)).Length];
        conds.AlteredCDT = new float[System.Enum.GetNames(typeof(CharacterConds.enumsStatus)).Length];
        cdts = GetComponent<CharacterCooldowns>();
        board = GetComponentInParent<BoardController>();
        moving = GetComponent<CharacterMoving>();
        // The movement component takes its grid size and tile dimensions from the board.
        moving.maxX = board.tilesX;
        moving.maxY = board.tilesY;
        moving.udH = board.udH;
        moving.udW = board.udW;
        moving.death = false;
        moving.facingRight = false;
        searchPosition();
        indexCharacter = searchIndex();
        animador = GetComponent<CharacterController>().animador = this.GetComponentInChildren<Animator>();
        // Aggro is only set up when there is no fixed target. The array has one entry per
        // character on either side.
        if (moving.targetFixed == null)
        {
            moving.aggro = new int[board.numAlly + board.numEnemy];
            if (moving.target == null)
            {
                GetAggroTarget();
            }
            else
            {
                searchTarget();
            }

        }
        // The aggro counter and damage history lists start empty, and lastTimeDamaged starts at
        // spawn time.
        aggroCounter = new AggroCounter(board, this);
        myLastAttackers = new List<CharacterController>();
        myLastDamageDone = new List<float>();
        myLastDamageReceived = new List<float>();

        lastTimeDamaged = Time.time;

        controlledByAI = true;
        stats.RefreshTempData();
        // The first heart relocation comes 15 seconds after the heart is first placed.
        moveHeartCDCounter = moveHeartCD;
        skillSet = new IvanquilSkills(board, this);

        // The prefab must have children with exactly these names; otherwise Find returns null and
        // the .gameObject access throws.
        rightHand = this.transform.Find("IvanquilHand_NOANIM_Der").gameObject;
        leftHand = this.transform.Find("IvanquilHand_NOANIM_Izq").gameObject;
        heart = this.transform.Find("DarkHeart").gameObject;
        
        // Both hands receive the same stats, board and skill set, so they share skill
        // availability.
        rHandController = rightHand.GetComponent<IvanquilHandController>();
        lHandController = leftHand.GetComponent<IvanquilHandController>();
        ((IvanquilHandController)rHandController).InitVariables(this.stats, this.board, skillSet);
        ((IvanquilHandController)lHandController).InitVariables(this.stats, this.board, skillSet);
        // Holds off the first AI decision for 1.5 seconds.
        cdts.RoundCDT = 1.5f;
        InitBoard();

    }

    protected virtual void Update()
    {
        // Portals are checked every frame, before the combat start check, so teleports also happen
        // during the start delay and after the boss dies.
        for (int i = 0; i < portalsCurrentPosition.Length; i++)
        {
            CheckPortal(i);
        }

        if (heartSet)
        {
            if(moveHeartCDCounter > 0)
            {
                moveHeartCDCounter -= Time.deltaTime;
            }
            else
            {
                // heartSet is cleared before the relocation starts. This branch then cannot fire
                // again until MoveHeart succeeds and sets it back.
                heartSet = false;
                // Portal rows are re-rolled at the same moment the heart moves.
                MovePortals();
                StartCoroutine(SelectNewHeartPosition());
                moveHeartCDCounter = moveHeartCD;
            }
        }
        

        if (board != null && board.startCombatCDT <= 0)
        {
            if (stats.hp <= 0 && !moving.death)
            {
                Death();
                // The heart effect is told to die together with the boss.
                heart.GetComponent<CorazonOscuroIvanquilEffect>().KillHeart();
                cdts.RoundCDT = 1.5f;
            }
            else
            {
                
                if (board.boardMode == BoardController.syncMode.Off)
                {
                    // Example with hpMax 1000: hp 800 leaves 3 chains, 600 gives 2, 400 gives 1
                    // and 200 gives 0. Chains are only recomputed below 75%, so healing back above
                    // that mark does not restore 3.
                    if (stats.hp < stats.hpMax * 0.75f)
                    {
                        if (stats.hp > stats.hpMax * 0.5f)
                        {
                            currentHeartChains = 2;
                        }
                        else if (stats.hp > stats.hpMax * 0.25f)
                        {
                            currentHeartChains = 1;
                        }
                        else
                        {
                            currentHeartChains = 0;
                        }
                    }

                    // The heart effect is only notified when the count changes, not on every
                    // frame.
                    if(currentHeartChains != lastHeartChains)
                    {
                        lastHeartChains = currentHeartChains;
                        heart.GetComponent<CorazonOscuroIvanquilEffect>().CheckNumChains(lastHeartChains);
                    }
                    
                    cdts.cooldowns();

                    

                    if (stats.hp <= 0 && moving.death)
                    {
                        if (cdts.RoundCDT <= 0)
                        {
                           
                        }
                    }
                    else if (!board.testMode && board.GCP.gameBattle && !board.GCP.gamePaused)
                    {
                        rHandIsPerformingAction = rHandController.moving.isPerformingAction;
                        // The left hand also counts as busy while it waits to start its delayed
                        // half of the combo.
                        lHandIsPerformingAction = lHandController.moving.isPerformingAction || leftHandWaiting;
                        
                        if (cdts.RoundCDT <= 0)
                        {
                            AIHandle();

                            // The next decision comes half a second later.
                            cdts.RoundCDT = 0.5f;
                        } 
                    }
                }
            }
        }
    }
      private void AIHandle()
      {
        //Primero buscamos a todos aquellos aliados que aun estén vivos en nuestro combate (Necesario para comprobar el estado actual de HandMode
        List<CharacterController> posibleAllies = new List<CharacterController>();
        for (int i = 0; i < board.activeAllies.Count; i++)
        {
            if (!board.activeAllies[i].moving.death)
            {
                posibleAllies.Add(board.activeAllies[i]);
            }
        }
        
        // With no living entries nothing is ordered, and RoundCDT is still reset to 0.5 by the
        // caller.
        if (posibleAllies.Count > 0)
        {
            //Se elige un enemigo activo al azar (no muerto por lo anterior)
            int rand = UnityEngine.Random.Range(0, posibleAllies.Count);
            CharacterController auxTarget = posibleAllies[rand];

            //En caso de que este aliado haya muero mientras ha realizado esto, se resetea el RoundCDT a 0, para que HandleAI se vuelva a llamar lo más pronto posible (no se acaba siguiendo)
            if (auxTarget.moving.death)
            {
                cdts.RoundCDT = 0;
            }
            //Aqui comienza la secuencia de movimiento, obtenemos el target y pasamos a las condiciones del movimiento o de ataque
            else
            {

                // Priority order is HyperTime, then IronJudgment, then the combo, then single-hand
                // skills. If a two-hand skill is usable but either hand is busy, its branch is
                // still taken and nothing is ordered this tick, so lower-priority moves wait until
                // both hands are free.
                if (skillSet.usableSkill[(int)IvanquilSkills.IvanquilSkillset.HyperTime])
                {
                    if (!rHandIsPerformingAction && !lHandIsPerformingAction)
                    {
                        ((IvanquilHandController)rHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.HyperTime, auxTarget);
                        ((IvanquilHandController)lHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.HyperTime, auxTarget);

                        // Both single-hand cooldowns are pushed back 3 seconds, so neither hand
                        // starts a solo skill right afterwards.
                        cdts.ThinkCDT = 3f;
                        cdts.AttackCDT = 3f;
                    }
                }
                else if (skillSet.usableSkill[(int)IvanquilSkills.IvanquilSkillset.IronJudgment])
                {
                    if (!rHandIsPerformingAction && !lHandIsPerformingAction)
                    {
                        ((IvanquilHandController)rHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.IronJudgment, auxTarget);
                        ((IvanquilHandController)lHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.IronJudgment, auxTarget);

                        cdts.ThinkCDT = 3f;
                        cdts.AttackCDT = 3f;
                    }
                }
                else if (cdts.ComboCDT <= 0)
                {
                      // The combo runs Attack3 on the right hand now and on the left hand 0.5
                      // seconds later, using the same target.
                      if (!rHandIsPerformingAction && !lHandIsPerformingAction)
                      {
                          
                          ((IvanquilHandController)rHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.Attack3, auxTarget);
                          // Marking the left hand as waiting keeps it busy during the 0.5 seconds
                          // before its half of the combo.
                          leftHandWaiting = true;
                          StartCoroutine(LeftHandWaitTOAttack3(auxTarget));
                        
                          // The 15-second combo cooldown only starts once the combo has actually
                          // been ordered.
                          cdts.ComboCDT = 15f;
                      }
                }
                else if (!rHandIsPerformingAction)
                {
                    // The right hand is tried first and is paced by ThinkCDT. The left hand only
                    // gets an order when the right hand is busy, and it is paced by AttackCDT.
                    // Each hand takes the first usable skill in the order DisruptiveChains,
                    // DarkBlood, Attack2, Attack1. DisruptiveChains also needs at least two living
                    // entries.
                    if (skillSet.usableSkill[(int)IvanquilSkills.IvanquilSkillset.DisruptiveChains] && cdts.ThinkCDT <= 0 && posibleAllies.Count > 1)
                    {
                        ((IvanquilHandController)rHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.DisruptiveChains, auxTarget);
                        cdts.ThinkCDT = 3f;
                    }
                    else if (skillSet.usableSkill[(int)IvanquilSkills.IvanquilSkillset.DarkBlood] && cdts.ThinkCDT <= 0)
                    {
                        ((IvanquilHandController)rHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.DarkBlood, auxTarget);
                        cdts.ThinkCDT = 3f;
                    }
                    else if (skillSet.usableSkill[(int)IvanquilSkills.IvanquilSkillset.Attack2] && cdts.ThinkCDT <= 0)
                    {
                        ((IvanquilHandController)rHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.Attack2, auxTarget);
                        cdts.ThinkCDT = 3f;
                    }
                    else if (skillSet.usableSkill[(int)IvanquilSkills.IvanquilSkillset.Attack1] && cdts.ThinkCDT <= 0)
                    {
                        ((IvanquilHandController)rHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.Attack1, auxTarget);
                        cdts.ThinkCDT = 3f;
                    }
                    
                } else if(!lHandIsPerformingAction)
                {
                    // Same skill order as the right hand, but gated on AttackCDT instead of
                    // ThinkCDT.
                    if (skillSet.usableSkill[(int)IvanquilSkills.IvanquilSkillset.DisruptiveChains] && cdts.AttackCDT <= 0 && posibleAllies.Count > 1)
                    {
                        ((IvanquilHandController)lHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.DisruptiveChains, auxTarget);
                        cdts.AttackCDT = 3f;
                    }
                    else if (skillSet.usableSkill[(int)IvanquilSkills.IvanquilSkillset.DarkBlood] && cdts.AttackCDT <= 0)
                    {
                        ((IvanquilHandController)lHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.DarkBlood, auxTarget);
                        cdts.AttackCDT = 3f;
                    }
                    else if (skillSet.usableSkill[(int)IvanquilSkills.IvanquilSkillset.Attack2] && cdts.AttackCDT <= 0)
                    {
                        ((IvanquilHandController)lHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.Attack2, auxTarget);
                        cdts.AttackCDT = 3f;
                    }
                    else if (skillSet.usableSkill[(int)IvanquilSkills.IvanquilSkillset.Attack1] && cdts.AttackCDT <= 0)
                    {
                        ((IvanquilHandController)lHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.Attack1, auxTarget);
                        cdts.AttackCDT = 3f;
                    }
                }
            }
        }
        
     }

    private void InitBoard()
    {
        // Places the boss model at column 8, one unit beyond the last row in z, and turns it 90
        // degrees about Y.
        transform.position = new Vector3(board.udW * 8, transform.position.y, (board.udH * board.tilesY) + 1);
        transform.rotation = Quaternion.Euler(0, 90, 0);

        for (int i = 0; i < board.tilesX; i++)
        {
            // Columns 3, 4, 12 and 13 become obstacles on every row. This splits the grid into the
            // three column ranges listed in walkableAreas.
            if(i == 3 || i == 4 || i == 12 || i == 13)
            {
                for (int j = 0; j < board.tilesY; j++)
                {
                    board.tiles[i, j].content = "Obstacle";
                    board.tiles[i, j].refGaOb = null;
                    board.tiles[i, j].typeContent = "O";
                }

            }
        }

        // The heart starts at tile (8, 3), in the middle range.
        MoveHeart(8, 3);
        InitPortals();
    }

    IEnumerator SelectNewHeartPosition()
    {
        int posX = 0;
        int posY = 0;
        bool found = false;

        // Any range that holds the heart's current column is dropped, so the heart always moves to
        // a different range. Example: a heart at column 8 lies in 5–11, which leaves 0–2 and
        // 14–16.
        List<Vector2> possibleAreas = new List<Vector2>();        
        for (int i = 0; i < 3; i++)
        {
            if(!(moving.posX >= walkableAreas[i].x && moving.posX <= walkableAreas[i].y))
            {
                possibleAreas.Add(walkableAreas[i]);
            }
        }

        // One random tile is tested per frame until one falls inside an allowed range.
        while (!found)
        {
            posX = Random.Range(0, board.tilesX);
            posY = Random.Range(0, board.tilesY);

            for (int i = 0; i < possibleAreas.Count; i++)
            {
                if(posX >= possibleAreas[i].x && posX <= possibleAreas[i].y)
                {
                    // A candidate passes only if both its column and its row differ from those of
                    // every portal slot. Sharing either one with any portal rejects it.
                    bool test = true;
                    for (int j = 0; j < portalsCurrentPosition.Length; j++)
                    {
                        test = test && ((posX != portalsCurrentPosition[j].x) && (posY != portalsCurrentPosition[j].y));
                    }
                    if (test)
                    {
                        found = true;
                    }
                    
                }
            }

            yield return null;
        }
        // If MoveHeart cannot claim the tile, heartSet stays false and a new coroutine starts the
        // search over.
        MoveHeart(posX, posY);
        if (!heartSet)
        {
            StartCoroutine(SelectNewHeartPosition());
        }
    }

    private void MoveHeart(int posX, int posY)
    {
        // Snapshot of what the heart's current tile holds. It is passed to GetTile so the
        // destination tile receives the same contents.
        CharacterController.MyData myTileData = new CharacterController.MyData() { content = board.tiles[moving.posX, moving.posY].content, refGaOb = board.tiles[moving.posX, moving.posY].refGaOb, typeContent = board.tiles[moving.posX, moving.posY].typeContent };
        if (board.GetTile(posX, posY, myTileData))
        {
            board.tiles[moving.posX, moving.posY].content = string.Empty;
            board.tiles[moving.posX, moving.posY].refGaOb = null;
            board.tiles[moving.posX, moving.posY].typeContent = string.Empty;

            moving.posX = posX;
            moving.posY = posY;

            // The heart visual moves to the tile's world position (udW × column, udH × row) and
            // keeps its own height.
            heart.GetComponent<CorazonOscuroIvanquilEffect>().MoveDarkHeart(new Vector3(board.udW * posX, heart.transform.position.y, board.udH * posY));
            heartSet = true;
        }
    }

    private void InitPortals()
    {
        // Creates two portal objects under the board. portal1 serves the left obstacle wall (slots
        // 0 and 1), and portal2 the right wall (slots 2 and 3).
        GameObject myPortal = Instantiate(portalPrefab);

        myPortal.transform.SetParent(board.transform);
        portal1 = myPortal.GetComponent<IvanquilPortal>();

        myPortal = Instantiate(portalPrefab);
        myPortal.transform.SetParent(board.transform);
        portal2 = myPortal.GetComponent<IvanquilPortal>();

        StartCoroutine(SetPortalPosition(portal1, IvanquilHandController.IvanquilHand.Left));
        StartCoroutine(SetPortalPosition(portal2, IvanquilHandController.IvanquilHand.Right));

    }

    IEnumerator SetPortalPosition(IvanquilPortal portal, IvanquilHandController.IvanquilHand side)
    {
        int leftPortalColumn = 0;
        int leftPosY = 0;
        int rightPortalColumn = 0;
        int rightPosY = 0;
        bool found = false;

        // Each pair straddles one obstacle wall. Left uses columns 2 and 5 around columns 3–4.
        // Right uses 11 and 14 around 12–13.
        switch (side)
        {
            case IvanquilHandController.IvanquilHand.Left:
                leftPortalColumn = 2;
                rightPortalColumn = 5;
                break;
            case IvanquilHandController.IvanquilHand.Right:
                leftPortalColumn = 11;
                rightPortalColumn = 14;
                break;
        }

        // Rows are tried at random, one per frame, until the column has a free tile. The second
        // end is searched only after the first is found, so placement takes at least two frames.
        while (!found)
        {
            leftPosY = Random.Range(0, board.tilesY);

            if (board.freeTile(leftPortalColumn, leftPosY))
            {
                switch (side)
                {
                    case IvanquilHandController.IvanquilHand.Left:
                        // The slot for the first end is updated as soon as it is found, before the
                        // second end has been placed.
                        portalsCurrentPosition[0] = new Vector2(leftPortalColumn, leftPosY);
                        break;
                    case IvanquilHandController.IvanquilHand.Right:
                        portalsCurrentPosition[2] = new Vector2(leftPortalColumn, leftPosY);
                        break;
                }

                found = true;
            }
            
            yield return null;
        }

        found = false;

        while (!found)
        {
            rightPosY = Random.Range(0, board.tilesY);

            if (board.freeTile(rightPortalColumn, rightPosY))
            {
                switch (side)
                {
                    case IvanquilHandController.IvanquilHand.Left:
                        portalsCurrentPosition[1] = new Vector2(rightPortalColumn, rightPosY);
                        break;
                    case IvanquilHandController.IvanquilHand.Right:
                        portalsCurrentPosition[3] = new Vector2(rightPortalColumn, rightPosY);
                        break;
                }

                found = true;
            }

            yield return null;
        }

        Vector3[] positions = new Vector3[2];
        // Both ends use the boss's own height as their world y.
        positions[0] = new Vector3(board.udW * leftPortalColumn, this.gameObject.transform.position.y, board.udH * leftPosY);
        positions[1] = new Vector3(board.udW * rightPortalColumn, this.gameObject.transform.position.y, board.udH * rightPosY);

        // The portal object only receives its ends once both have been found.
        portal.InitializePortals(positions);
    }

    private void MovePortals()
    {
        // Only the rows are re-rolled; the portal columns stay the same.
        StartCoroutine(SetPortalPosition(portal1, IvanquilHandController.IvanquilHand.Left));
        StartCoroutine(SetPortalPosition(portal2, IvanquilHandController.IvanquilHand.Right));
    }

    private bool CheckPortal(int portalId)
    {
        Vector2 portalPos = portalsCurrentPosition[portalId];
        // Pairs are 0↔1 and 2↔3; the conjugate slot is the exit end.
        int conjugatePortal = -1;
        switch (portalId)
        {
            case 0:
                conjugatePortal = 1;
                break;
            case 1:
                conjugatePortal = 0;
                break;
            case 2:
                conjugatePortal = 3;
                break;
            case 3:
                conjugatePortal = 2;
                break;
        }

        // A character is sent through only if the entry tile is valid, the exit tile is empty and
        // the character is not currently moving. Example: a character standing still on slot 2,
        // with slot 3 empty, is sent to slot 3.
        if (board.ValidTile((int)portalPos.x, (int)portalPos.y) && !CheckPortalUse(conjugatePortal))
        {
            GameObject currentPortalTarget = board.GetCharacterInTile((int)portalPos.x, (int)portalPos.y);
            if (currentPortalTarget != null && currentPortalTarget.GetComponent<CharacterController>() != null && !currentPortalTarget.GetComponent<CharacterController>().moving.isMoving)
            {
                switch (portalId)
                {
                    case 0:
                        return MoveCharacter(currentPortalTarget.GetComponent<CharacterController>(), 1);

                    case 1:
                        return MoveCharacter(currentPortalTarget.GetComponent<CharacterController>(), 0);

                    case 2:
                        return MoveCharacter(currentPortalTarget.GetComponent<CharacterController>(), 3);

                    case 3:
                        return MoveCharacter(currentPortalTarget.GetComponent<CharacterController>(), 2);
                }
                return false;
            }
               
            else
            {
                return false;
            }
        }
        else { return false; }
        
    }

    private bool CheckPortalUse(int portalId)
    {
        // Refreshes the cached flag from the board every time it is asked. Indices outside 0–3
        // count as not in use.
        if (portalId >= 0 && portalId < 4)
        {
            portalsInUse[portalId] = board.GetCharacterInTile((int)portalsCurrentPosition[portalId].x, (int)portalsCurrentPosition[portalId].y) != null;
            
            return portalsInUse[portalId];
        }
        else
        {
            return false;
        }
    }

    private bool MoveCharacter(CharacterController target, int toPortal)
    {
        // Characters that have just teleported, and dead characters, are ignored.
        if (!target.ivanquilPortalRecentlyUsed && !target.moving.death)
        {
            // The flag is set first so the per-frame CheckPortal cannot start a second teleport
            // for the same character while this one is pending.
            target.ivanquilPortalRecentlyUsed = true;
            CharacterController.MyData myTileData = new CharacterController.MyData() { content = board.tiles[target.moving.posX, target.moving.posY].content, refGaOb = board.tiles[target.moving.posX, target.moving.posY].refGaOb, typeContent = board.tiles[target.moving.posX, target.moving.posY].typeContent };
            // The exit tile is claimed with the character's current tile contents; the source tile
            // is emptied only if that succeeds.
            if (board.GetTile((int)portalsCurrentPosition[toPortal].x, (int)portalsCurrentPosition[toPortal].y, myTileData))
            {
                board.tiles[target.moving.posX, target.moving.posY].content = string.Empty;
                board.tiles[target.moving.posX, target.moving.posY].refGaOb = null;
                board.tiles[target.moving.posX, target.moving.posY].typeContent = string.Empty;

                // The target gets the still status, which TeleportCharacter removes at the end.
                target.conds.addAlteredState(CharacterConds.enumsStatus.still, 0, 0, 5, false);

                IvanquilPortal myPortal = null;
                // conjugateIndex is the end of the portal object that is not the destination.
                // Destination slot 0 or 2 gives 1; slot 1 or 3 gives 0.
                int conjugateIndex = 0;

                switch (toPortal)
                {
                    case 0:
                        conjugateIndex = 1;
                        myPortal = portal1;
                        break;
                    case 1:
                        conjugateIndex = 0;
                        myPortal = portal1;
                        break;
                    case 2:
                        conjugateIndex = 1;
                        myPortal = portal2;
                        break;
                    case 3:
                        conjugateIndex = 0;
                        myPortal = portal2;
                        break;
                }

                if (myPortal != null)
                {
                    StartCoroutine(TeleportCharacter(myPortal, target, (int)portalsCurrentPosition[toPortal].x, (int)portalsCurrentPosition[toPortal].y, conjugateIndex));
                }
                // The exit slot is marked in use at once. The next CheckPortalUse call overwrites
                // it from the board.
                portalsInUse[toPortal] = true;
                
                return true;
            }
            return false;
        } else
        {
            return false;
        }
    }

    private IEnumerator TeleportCharacter(IvanquilPortal portal, CharacterController target, int newX, int newY, int index)
    {
        // Hands the portal its target and entry index; from here the portal's own mode changes
        // drive the sequence.
        portal.target = target.gameObject.transform;
        portal.indexPortal = index;
        portal.teleport = true;           
        
        // Waits until the portal has left both Sucking and StandBy, so this step depends on the
        // portal leaving StandBy once teleport is set.
        while(portal.portalMode == IvanquilPortal.PortalActiveMode.Sucking || portal.portalMode == IvanquilPortal.PortalActiveMode.StandBy)
        {
            yield return null;
        }
        // The grid position changes to the exit tile only after that wait.
        target.moving.posX = newX;
        target.moving.posY = newY;
        // The cooldown is started on the target's own coroutine runner, so it follows the target's
        // lifetime rather than the boss's.
        target.StartCoroutine(CharacterTeleportCoolDown(target));

        while(portal.portalMode != IvanquilPortal.PortalActiveMode.StandBy)
        {
            yield return null;
        }
        // Still is lifted only once the portal is back in StandBy.
        target.conds.stopEffect(CharacterConds.enumsStatus.still);
    }

    private IEnumerator CharacterTeleportCoolDown(CharacterController target)
    {
        // The flag stays true for 2 seconds of summed frame time after the grid move. This stops a
        // character who arrives on the exit tile from being sent straight back.
        float timeToWait = 2.0f;
        float timeCounter = 0.0f;
        target.ivanquilPortalRecentlyUsed = true;

        while (timeCounter < timeToWait)
        {
            timeCounter += Time.deltaTime;

            yield return null;
        }
        target.ivanquilPortalRecentlyUsed = false;
    }

    private IEnumerator LeftHandWaitTOAttack3(CharacterController target)
    {
        float timeCounter = 0;
        // The half-second delay is measured by summing Time.deltaTime.
        float timeToEnd = .5f;

        while (timeCounter < timeToEnd)
        {
            timeCounter += Time.deltaTime;

            yield return null;
        }
        ((IvanquilHandController)lHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.Attack3, target);
        // Clearing the wait lets the left hand count as free again, subject to its own
        // isPerformingAction.
        leftHandWaiting = false;
    }

    ///Funciones de daño
    public override void modifyHealth(float damageTemp, CharacterController attacker, bool interrupts, GameObject hitTypePrefab)
    {
        if (!moving.death && !inmune)
        {
            // Damage is applied in full here. Every hit that passes the death and immunity check
            // is also recorded and sent to the heart's chains.
            stats.hp -= damageTemp;
            AddAttacker(attacker);
            AddDamageReceived(damageTemp);
            lastTimeDamaged = Time.time;
            heart.GetComponent<CorazonOscuroIvanquilEffect>().HitChains();
            
            if (hitTypePrefab != null)
            {
                // Hit particles appear 1.5 units above the boss and are destroyed after one
                // second.
                GameObject HitParticles = Instantiate(hitTypePrefab, transform.position + (Vector3.up * 1.5f), Quaternion.identity);
                Destroy(HitParticles, 1.0f);
            }
        }
    }

    public override void PerformAttack(int id)
    {
       
    }

    public override void PerformSpecialMove()
    {
        
    }

    public override void PerformSkill(int skillId, Skill.SkillToken tokenId)
    {
        // Busy flags are read again here instead of using the values Update cached.
        rHandIsPerformingAction = rHandController.moving.isPerformingAction;
        lHandIsPerformingAction = lHandController.moving.isPerformingAction || leftHandWaiting;

        // Every skill here targets the first entry of board.activeAllies. Unlike AIHandle, this
        // path ignores usableSkill and only checks whether the hands are free, then sets the same
        // cooldowns. Unknown skill ids do nothing.
        if (board.activeAllies != null && board.activeAllies.Count > 0)
        {
            switch (skillId)
            {

                case 3: //Hyper time
                    if (!rHandIsPerformingAction && !lHandIsPerformingAction)
                    {
                        ((IvanquilHandController)rHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.HyperTime, board.activeAllies[0]);
                        ((IvanquilHandController)lHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.HyperTime, board.activeAllies[0]);

                        cdts.ThinkCDT = 3f;
                        cdts.AttackCDT = 3f;
                    }
                    break;

                case 0: //Iron judgement
                    if (!rHandIsPerformingAction && !lHandIsPerformingAction)
                    {
                        ((IvanquilHandController)rHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.IronJudgment, board.activeAllies[0]);
                        ((IvanquilHandController)lHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.IronJudgment,  board.activeAllies[0]);

                        cdts.ThinkCDT = 3f;
                        cdts.AttackCDT = 3f;
                    }
                    break;

                case 6: //Combo
                    if (!rHandIsPerformingAction && !lHandIsPerformingAction)
                    {
                        ((IvanquilHandController)rHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.Attack3, board.activeAllies[0]);
                        leftHandWaiting = true;
                        StartCoroutine(LeftHandWaitTOAttack3(board.activeAllies[0]));

                        cdts.ComboCDT = 15f;
                    }
                    break;

                case 2: //Disruptive chains
                    if (!rHandIsPerformingAction)
                    {
                        ((IvanquilHandController)rHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.DisruptiveChains, board.activeAllies[0]);
                        cdts.ThinkCDT = 3f;
                    }
                    break;

                case 1: //Dark blood
                    if (!rHandIsPerformingAction)
                    {
                        ((IvanquilHandController)rHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.DarkBlood, board.activeAllies[0]);
                        cdts.ThinkCDT = 3f;
                    }
                    break;

                case 5: //Attack 2
                    if (!rHandIsPerformingAction)
                    {
                        ((IvanquilHandController)rHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.Attack2, board.activeAllies[0]);
                        cdts.ThinkCDT = 3f;
                    }
                    break;

                case 4: //Attack 1
                    if (!rHandIsPerformingAction)
                    {
                        ((IvanquilHandController)rHandController).ExecuteAction(IvanquilSkills.IvanquilSkillset.Attack1, board.activeAllies[0]);
                        cdts.ThinkCDT = 3f;
                    }
                    break;
            }
        }
    }
}
