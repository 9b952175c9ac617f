/*
 * Runs the Obbemex skills for both the normal enemy and the boss. Six slots share the usableSkill
 * and currentSkillCooldown arrays: five skills chosen through ExecuteSkill, plus slot 5 for Guard.
 * The constructor gives each slot a random starting cooldown, then starts a coroutine on the actor
 * that ticks down slots 0 to 4. That coroutine re-enables slot 5 only when no guard is running.
 * Guard and DamageReceived work as a pair: while a guard is up, each hit is counted, and the fifth
 * hit ends it. Boss behaviour reads and writes state on ObbemexController, such as edge phases and
 * trap lists, so the actor must be of that type there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObbemexSkills : Skill {
    
    /// <summary>
    /// Values 0 to 4 are the slot indexes of these skills. Slot 5 belongs to Guard.
    /// </summary>
    public enum ObbemexSkillset {
        PacMan,
        Tailjump,
        FrozenBubble,
        Hydronails,
        Steal
    }
    
    Coroutine obbemexPasiveSkill;
    /// <summary>
    /// Holds the running guard; it is non-null exactly while a guard is up, and other methods use
    /// that as the flag.
    /// </summary>
    Coroutine guardCoroutine;
    
    #region "Contstructors"
    public ObbemexSkills (BoardController board, CharacterController actor) {
        this.board = board;
        this.actor = actor;
        // The skillsCount field initializer has already run here, so the arrays get 6 entries.
        currentSkillCooldown = new float[skillsCount];

        for (int i = 0; i < currentSkillCooldown.Length; i++)
        {
            // The int overload of Random.Range excludes its top bound, so each slot starts with a
            // whole-number cooldown from 0 to 9.
            currentSkillCooldown[i] = Random.Range(0, 10);
        }

        //cast the amount of skills that this enemy needs
        SetEnemySkillPower (skillsCount);
        usableSkill = new bool[skillsCount];
        
        for (int i = 0; i < usableSkill.Length; i++) {
            // Only slots that rolled 0 start usable. Slot 5 that rolled higher becomes usable on
            // the passive coroutine's first pass, as long as no guard is running.
            usableSkill[i] = currentSkillCooldown[i] <= 0;
        }

        isPerformingSkill = false;
        StartCombat ();
    }
    
    #endregion
    protected int hitsReceived = 0;

    protected int tailCounter = 0;

    //This is overriden because nobody uses mana
    public override bool ConsumeEnergy (int skill)
    {
        return false;
    }

    private int skillModifier;
    /// <summary>
    /// Five enum skills plus the Guard slot at index 5.
    /// </summary>
    private int skillsCount = 6;
    
    //Method with every skill executed in this character controller
    public override bool ExecuteSkill(int skill, int skillModifier, CharacterController target)
    {
        ObbemexSkillset mySkill = (ObbemexSkillset)skill;
        this.skillModifier = skillModifier;
        if (board != null && actor != null) {
            switch (mySkill) {
                case ObbemexSkillset.PacMan:
                    PacMan ();
                    break;
                    
                case ObbemexSkillset.Tailjump:
                    Tailjump ();
                    break;
                    
                case ObbemexSkillset.FrozenBubble:
                    FrozenBubble ();
                    break;
                
                case ObbemexSkillset.Hydronails:
                    // The coroutine starts whatever the cooldown is. Hydronails itself checks slot
                    // 3.
                    actor.StartCoroutine (Hydronails());
                    break;
                    
                case ObbemexSkillset.Steal:
                    Steal ();
                    break;
            }
        } else {
            return false;
        }
        // True means the skill was dispatched, not that it fired; skills on cooldown do nothing.
        return true;
    }
    
   
    public void Guard(){
        // Only one guard at a time. Slot 5 stays unusable until GuardCounter clears
        // guardCoroutine.
        if (guardCoroutine == null){
            guardCoroutine = actor.StartCoroutine (GuardCounter ());
            this.usableSkill[5] = false;
        }
    }
    /// <summary>
    /// While a guard is up, each hit raises the count toward the five that end it, and the
    /// protective bubble under the hips bone is told it was hit. Without a guard, the count is
    /// reset.
    /// </summary>
    public void DamageReceived(){
        if (guardCoroutine != null){
            hitsReceived++;
            Transform losa = actor.transform
                .Find ("OBBEMEX_NOANIM")
                .Find ("CTRL_General")
                .Find ("CTR_Hips");
            
            if (actor.boss){
                // The boss and the normal enemy look for different bubble object names. The
                // notification is skipped if the bubble is absent.
                if (losa.Find("BurbujaProtectoraPS_MidBoss(Clone)") != null) losa.Find("BurbujaProtectoraPS_MidBoss(Clone)").GetComponent<PompaProtectoraPS>().GetHit();
            }else {
                if (losa.Find("BurbujaProtectoraPS(Clone)") != null) losa.Find("BurbujaProtectoraPS(Clone)").GetComponent<PompaProtectoraPS>().GetHit();
            }
        }else{
            hitsReceived = 0;
        }
    }
    
    IEnumerator GuardCounter(){
        // Adds +15 defence for the duration of the guard; the same 15 is removed when the fifth
        // hit arrives.
        actor.stats.tempStats.defense += 15;
        while (hitsReceived < 5)
        {
            yield return null;
        }
        actor.stats.tempStats.defense -= 15;
        // Clearing the handle lets the passive coroutine mark slot 5 usable on its next frame.
        guardCoroutine = null;
        hitsReceived = 0;
    }
    
    public override void ResetCombat () {
        // Only the coroutine is restarted; the cooldown values and usable flags stay as they were.
        actor.StopCoroutine (obbemexPasiveSkill);
        StartCombat ();
    }
    public override void StartCombat () {
        obbemexPasiveSkill = actor.StartCoroutine (ObbemexPasive ());
    }
    
    IEnumerator ObbemexPasive () {
        while (true){
            for (int i = 0; i < this.usableSkill.Length; i++) {
                if (!this.usableSkill [i]) {
                    // The last slot (Guard) has no timer and simply follows whether a guard is
                    // running.
                    if (i == usableSkill.Length - 1)
                        usableSkill[i] = guardCoroutine == null;
                    else {
                        this.currentSkillCooldown [i] -= Time.deltaTime;
                        if (this.currentSkillCooldown [i] < 0.0f) this.usableSkill [i] = true;
                    }
                }
            }
            yield return null;
        }
    }
    
    void PacMan () {
        // Slot 0 goes on its 30-second cooldown whenever it was usable, even if the edge tile was
        // taken or GetTile failed.
        if (this.usableSkill [0] && actor != null && board != null) {
            if (actor.moving.facingRight) {
                // The dash targets the far column in the facing direction: tilesX-1 when facing
                // right, 0 when facing left. The actor's current tile data is copied there first.
                if (board.freeTile (board.tilesX - 1, actor.moving.posY)) {
                    CharacterController.MyData pacManData;
                    pacManData.content = board.tiles [actor.moving.posX, actor.moving.posY].content;
                    pacManData.refGaOb = board.tiles [actor.moving.posX, actor.moving.posY].refGaOb;
                    pacManData.typeContent = board.tiles [actor.moving.posX, actor.moving.posY].typeContent;
                    bool success = board.GetTile (board.tilesX - 1, actor.moving.posY, pacManData);
                    if (success) {
                        actor.inmune = true;
                        actor.StartCoroutine (PacManController ());
                    }
                }
            } else {
                if (board.freeTile (0, actor.moving.posY)) {
                    CharacterController.MyData pacManData;
                    pacManData.content = board.tiles [actor.moving.posX, actor.moving.posY].content;
                    pacManData.refGaOb = board.tiles [actor.moving.posX, actor.moving.posY].refGaOb;
                    pacManData.typeContent = board.tiles [actor.moving.posX, actor.moving.posY].typeContent;
                    bool success = board.GetTile (0, actor.moving.posY, pacManData);
                    if (success) {
                        actor.inmune = true;
                        actor.StartCoroutine (PacManController ());
                    }
                }
            }

            this.usableSkill [0] = false;
            this.currentSkillCooldown [0] = 30.0f;
        }
    }
    
    /// <summary>
    /// Starts the boss dash directly, without checking slot 0 or setting its cooldown.
    /// </summary>
    public void PacManBoss () {
        actor.StartCoroutine (PacManController ());
    }

    IEnumerator PacManController () {
        // 0.08 s per tile for the normal enemy. For example, tilesX 12 and posX 3 facing right
        // gives 8 tiles, so 0.64 s. The boss always takes 1.15 s.
        float timeToReachTarget = 0.08f;
        Pair <int, int> lastTile = new Pair<int, int> (actor.moving.posX, actor.moving.posY);

        if (!actor.boss) {
            // Only the normal enemy gives up its starting tile; the boss's tile entries are left
            // alone.
            board.tiles [actor.moving.posX, actor.moving.posY].content = string.Empty;
            board.tiles [actor.moving.posX, actor.moving.posY].refGaOb = null;
            board.tiles [actor.moving.posX, actor.moving.posY].typeContent = string.Empty;
        }
        
        float timeMoving = 0.0f;
        GameObject objectToMove = actor.gameObject;
        // The current column comes from the world x divided by udW, truncated.
        int currentX = (int)(objectToMove.transform.position.x / board.udW);
        int endingPosX = 0;
        Vector3 destination;
        if (!actor.boss) {
            if (actor.moving.facingRight) {
                destination = new Vector3 (board.udW * (board.tilesX - 1), Constantes.VALOR_EJE_Y, board.udH * actor.moving.posY);
                timeToReachTarget *= ((board.tilesX - 1) - actor.moving.posX);
                // posX is set to the final column before moving, so the damage loop can skip that
                // column.
                actor.moving.posX = board.tilesX - 1;
            } else {
                destination = new Vector3 (board.udW * 0f, Constantes.VALOR_EJE_Y, board.udH * actor.moving.posY);
                timeToReachTarget *= actor.moving.posX;
                actor.moving.posX = 0;
            }
        } else {
            if(((ObbemexController)actor).currentPhase == ObbemexController.ObbemexBossPhase.OnLeftEdge) {
                // From the left edge the boss runs 5 units past column 11; otherwise it runs 5
                // units past column 0. It keeps its current height.
                destination = new Vector3 (board.udW * 11f + 5f, actor.gameObject.transform.position.y, board.udH * actor.moving.posY);
                endingPosX = 11;
            } else {
                destination = new Vector3 (board.udW * 0f - 5f, actor.gameObject.transform.position.y, board.udH * actor.moving.posY);
                endingPosX = 0;
            }

            timeToReachTarget = 1.15f;
        }

        // Unity's Vector3 comparison is approximate. Once timeMoving reaches 1, Lerp returns the
        // destination itself, and the loop ends.
        while (objectToMove.transform.position != destination) {
            // Each frame lerps from the current position, so the motion eases out and arrives
            // within about timeToReachTarget seconds.
            timeMoving += (Time.deltaTime / timeToReachTarget);
            objectToMove.transform.position = Vector3.Lerp (objectToMove.transform.position, destination, timeMoving);

            // Damage is applied once each time the truncated column seen at frame time changes.
            if ((int)(objectToMove.transform.position.x / board.udW) != currentX) {
                currentX = (int)(objectToMove.transform.position.x / board.udW);

                if (!actor.boss) {
                    // The normal enemy hits each column it enters except its final one.
                    if (currentX != actor.moving.posX) {
                        board.tileDamage (currentX, actor.moving.posY, actor, false);
                        board.signArea (currentX, actor.moving.posY, 1.5f, 1);
                    }
                }else{
                    // The boss hits a band three rows tall (its row plus the rows above and below)
                    // in every column except endingPosX.
                    if (currentX != endingPosX) {
                        board.tileDamage (currentX, actor.moving.posY, actor, false);
                        board.signArea (currentX, actor.moving.posY, 1.5f, 1);
                        
                        board.tileDamage (currentX, actor.moving.posY+1, actor, false);
                        board.tileDamage (currentX, actor.moving.posY-1, actor, false);
                        
                        board.signArea (currentX, actor.moving.posY+1, 1.5f, 1);
                        board.signArea (currentX, actor.moving.posY-1, 1.5f, 1);
                    }
                }
            }
            yield return null;
        }

        if (actor.boss) {
            // The phase flips based on lastPhase, while the destination was chosen from
            // currentPhase. Left goes to right, right goes to left, and any other phase goes to
            // left. Both fields are then set to the new edge.
            switch (((ObbemexController)actor).lastPhase) {

            case ObbemexController.ObbemexBossPhase.OnLeftEdge :
                ((ObbemexController)actor).lastPhase = ObbemexController.ObbemexBossPhase.OnRightEdge;
                ((ObbemexController)actor).currentPhase = ObbemexController.ObbemexBossPhase.OnRightEdge;
                    ((ObbemexController)actor).GetMyPositionOnBoard (InputController.InputDirection.Right, true);
                break;

            case ObbemexController.ObbemexBossPhase.OnRightEdge:
                ((ObbemexController)actor).lastPhase = ObbemexController.ObbemexBossPhase.OnLeftEdge;
                ((ObbemexController)actor).currentPhase = ObbemexController.ObbemexBossPhase.OnLeftEdge;
                ((ObbemexController)actor).GetMyPositionOnBoard(InputController.InputDirection.Left, true);
                break;

            default:
                ((ObbemexController)actor).lastPhase = ObbemexController.ObbemexBossPhase.OnLeftEdge;
                ((ObbemexController)actor).currentPhase = ObbemexController.ObbemexBossPhase.OnLeftEdge;
                ((ObbemexController)actor).GetMyPositionOnBoard(InputController.InputDirection.Left, true);
                break;
            }
        }

        // The animator's Skill value goes back to -1, and immunity from PacMan ends.
        actor.animador.SetInteger("Skill", -1);
        actor.inmune = false;
    }
    
    void Tailjump () {
        if (usableSkill [1] && board != null && actor != null) {
            // A modifier of 0 hits the EffectSquare(1) tiles and never starts a cooldown. Any
            // other modifier hits only the tile in front.
            if (skillModifier == 0) {
                List<Pair<int, int>>listE = EffectSquare (1);
                for (int i = 0; i < listE.Count; ++i) {
                    board.tileDamage (listE [i].First, listE [i].Second, actor, false);
                    board.signArea (listE [i].First, listE [i].Second, 1.5f, 1);
                }
            } else {
                tailCounter++;
                if (actor.moving.facingRight) {
                    board.tileDamage (actor.moving.posX + 1, actor.moving.posY, actor, false);
                    board.signArea (actor.moving.posX +1, actor.moving.posY, 1.0f, 1);
                }else {
                    board.tileDamage (actor.moving.posX - 1, actor.moving.posY, actor, false);
                    board.signArea (actor.moving.posX - 1, actor.moving.posY, 1.0f, 1);
                }
                // Every third frontal strike puts slot 1 on a 15-second cooldown and restarts the
                // count; the first two strikes leave it usable.
                if (tailCounter >= 3) {
                    tailCounter = 0;
                    this.usableSkill[1] = false;
                    this.currentSkillCooldown [1] = 15.0f;
                }
            }
        }
    }
    
    void FrozenBubble () {
        if (usableSkill [2]) {

            // The boss spreads bubbles over the board, while the normal enemy places one bubble in
            // front of itself.
            if(actor.boss) {
                List <int> coordX = new List<int> () {1, 2, 3, 4, 5};
                List <int> coordY = new List<int> () {0, 1, 2, 3 ,4 ,5, 6, 7, 8, 9, 10, 11};
                Pair <int, int> [] coorToInstante = new Pair<int, int>[5];

                for (int i = 0; i < coorToInstante.Length; ++i) {
                    // Five draws without replacement from five columns use each of columns 1 to 5
                    // exactly once, each paired with a different random row from 0 to 11.
                    int selectedX = Random.Range (0, coordX.Count);
                    int intX = coordX [selectedX];
                    coordX.RemoveAt (selectedX);
                    
                    int selectedY = Random.Range (0, coordY.Count);
                    int intY = coordY [selectedY];
                    coordY.RemoveAt (selectedY);
                    
                    coorToInstante[i] = new Pair<int,int> (intX, intY);
                }

                for (int i = 0; i < coorToInstante.Length; ++i) {
                    bool spawnTrap = true;
                    // A new bubble is skipped if a live trap in the boss list already sits on the
                    // same tile. Entries for destroyed objects compare equal to null and are
                    // ignored.
                    for (int j = 0; j < ((ObbemexController)actor).obbemexBossExtraTrapInstances.Count; ++j) {
                        GameObject go = ((ObbemexController)actor).obbemexBossExtraTrapInstances [j];
                        if (go != null) {
                            if ((go.GetComponent<BurbujaHeladaPS>().myPosX == coorToInstante[i].First)
                                && (go.GetComponent<BurbujaHeladaPS>().myPosY == coorToInstante[i].Second)) {
                                spawnTrap = false;
                                break;
                            }
                        }
                    }

                    if (spawnTrap) {
                        GameObject bubble = actor.GetComponent<ObbemexSkillsVFX>().InstantiateEffect (actor.transform, actor.GetComponent<ObbemexSkillsVFX>().skillsVFX[2], false, Vector3.zero);
                        // Tile coordinates become world position through udW and udH, at the
                        // actor's current height.
                        bubble.transform.position = new Vector3 (board.udW * coorToInstante[i].First, actor.transform.position.y, board.udH * coorToInstante[i].Second);
                        bubble.transform.SetParent (board.transform);
                        bubble.GetComponent<BurbujaHeladaPS>().obbemex = (ObbemexController)actor;
                        bubble.GetComponent<BurbujaHeladaPS>().board = board;
                        bubble.GetComponent <BurbujaHeladaPS>().myPosY = coorToInstante [i].Second;
                        bubble.GetComponent<BurbujaHeladaPS>().myPosX = coorToInstante[i].First;
                        ((ObbemexController)actor).obbemexBossExtraTrapInstances.Add (bubble);
                    }
                }
            }else {
                GameObject bubble = actor.GetComponent<ObbemexSkillsVFX>().InstantiateEffect (actor.transform, actor.GetComponent<ObbemexSkillsVFX>().skillsVFX[2], false, Vector3.zero);
                // The visual is pushed 2.56 units along the actor's forward direction. The
                // bubble's tile is set separately to the column in front, on the actor's row.
                bubble.transform.position += actor.transform.forward.normalized * 2.56f;
                bubble.transform.SetParent (board.transform);
                bubble.GetComponent <BurbujaHeladaPS>().obbemex = (ObbemexController)actor;
                bubble.GetComponent <BurbujaHeladaPS>().board = board;
                bubble.GetComponent <BurbujaHeladaPS>().myPosY = actor.moving.posY;

                if (actor.moving.facingRight) {
                    bubble.GetComponent<BurbujaHeladaPS>().myPosX = actor.moving.posX + 1;
                } else {
                    bubble.GetComponent<BurbujaHeladaPS>().myPosX = actor.moving.posX - 1;
                }

                ((ObbemexController)actor).obbemexTrapInstance = bubble;

            }
            this.usableSkill [2] = false;
            this.currentSkillCooldown [2] = 30.0f;
        }

    }
    
    
    
    IEnumerator Hydronails () {

        if (usableSkill [3]) {

            float timeBetweenNails = 0.0f;
            // The shot starts from the tile and facing at the moment of casting, not from where
            // the actor later moves.
            Pair<int, int> initialTile = new Pair<int, int>(actor.moving.posX, actor.moving.posY);
            int counter = 0;
            // The counter limit of 1 means one Hydroshot fires on the first frame. The slot's
            // cooldown is set one frame later, after the yield.
            while (counter < 1) {
                if (timeBetweenNails <= 0.0f) {
                    actor.StartCoroutine(Hydroshot(initialTile, actor.moving.facingRight));
                    ++counter;
                    timeBetweenNails = 0.5f;
                }else {
                    timeBetweenNails -= Time.deltaTime;
                }
                yield return null;
            }

            this.usableSkill [3] = false;
            this.currentSkillCooldown [3] = 30.0f;

        }


        
    }

    /// <summary>
    /// Every 0.15 s the shot advances one column and hits three tiles: the straight row and the two
    /// diagonals. For example, starting at (2,5) facing right, it hits (3,6), (3,5) and (3,4), then
    /// (4,7), (4,5) and (4,3).
    /// </summary>
    IEnumerator Hydroshot(Pair<int, int>startPoint, bool rightDirection) {
        bool end = false;
        int index = 0;
        float waitTime = 0.0f;
        while (!end) {
            if (waitTime <= 0.0f) {
                ++index;
                if (rightDirection) {
                    // Only the two diagonal tiles are checked; the shot goes on while either of
                    // them is on the board.
                    if (!board.ValidTile(startPoint.First + index, startPoint.Second + index) && !board.ValidTile(startPoint.First + index, startPoint.Second - index)) {
                        end = true;
                    }else {
                        board.tileDamage(startPoint.First + index, startPoint.Second + index, actor, 3, true, CharacterStats.DamageTypes.none);
                        board.signArea(startPoint.First + index, startPoint.Second + index, 0.5f, 1);

                        board.tileDamage(startPoint.First + index, startPoint.Second, actor, 3, true, CharacterStats.DamageTypes.none);
                        board.signArea (startPoint.First + index, startPoint.Second, 0.5f, 1);

                        board.tileDamage(startPoint.First + index, startPoint.Second - index, actor, 3, true, CharacterStats.DamageTypes.none);
                        board.signArea(startPoint.First + index, startPoint.Second - index, 0.5f, 1);
                    }
                }else {
                    if (!board.ValidTile(startPoint.First - index, startPoint.Second + index) && !board.ValidTile(startPoint.First - index, startPoint.Second - index)) {
                        end = true;
                    }else {
                        board.tileDamage(startPoint.First - index, startPoint.Second + index, actor, 3, true, CharacterStats.DamageTypes.none);
                        board.signArea(startPoint.First - index, startPoint.Second + index, 0.5f, 1);
                        
                        board.tileDamage(startPoint.First - index, startPoint.Second, actor, 3, true, CharacterStats.DamageTypes.none);
                        board.signArea (startPoint.First - index, startPoint.Second, 0.5f, 1);
                        
                        board.tileDamage(startPoint.First - index, startPoint.Second - index, actor, 3, true, CharacterStats.DamageTypes.none);
                        board.signArea(startPoint.First - index, startPoint.Second - index, 0.5f, 1);
                    }
                }
                waitTime = 0.15f;

            }else {
                waitTime -= Time.deltaTime;
            }
            yield return null;
        }

    }

    void Steal () {
        // Steal does nothing unless its slot is usable and the player's battle inventory has at
        // least one slot.
        if (this.usableSkill [4] && GameInfo.current.battleItems != null && GameInfo.current.battleItems.slots != null && GameInfo.current.battleItems.slots.Count > 0) {
            List<int> posibleStoledItem = new List<int>();
            for (int i = 0; i < GameInfo.current.battleItems.slots.Count; ++i) {
                if (GameInfo.current.battleItems.slots[i].currentAmount > 0) {
                    // Only item slots that still hold items can be picked; an item is removed from
                    // one of them, chosen at random.
                    posibleStoledItem.Add(i);
                }
            }

            if (posibleStoledItem.Count > 0) {
                int rndNumber = Random.Range (0, posibleStoledItem.Count);
                GameInfo.current.battleItems.RemoveItem (GameInfo.current.battleItems.slots [posibleStoledItem[rndNumber]]);
            }

            ObbemexSkillsVFX dsVFX = actor.gameObject.GetComponent<ObbemexSkillsVFX>();
            // The steal effect plays and the 60-second cooldown starts even when every slot was
            // empty and nothing was taken.
            if(dsVFX != null) dsVFX.StealCatalizador(actor.moving.target.transform);

            this.usableSkill [4] = false;
            this.currentSkillCooldown[4] = 60.0f;

        }
    }

}
