/*
 * Base MonoBehaviour for a combatant that stands on a grid board and is driven by either the
 * player or AI. initCharacter must run first: it wires stats, conditions, cooldowns, movement and
 * the parent BoardController, finds the character's cell by looking for its name in the board's
 * tiles, sets its facing and picks a target. Movement and targeting keep the board's tile records
 * (content, typeContent, refGaOb) in step with moving.posX/posY, and copy the target's cell into
 * moving.targetX/targetY. Damage enters through modifyHealth, which applies protection, records
 * attacker history, runs per-tag reactions and plays guard or hit feedback. Death, Resurrect and
 * the boss-specific variants change the death flags and the board's counters and lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Subclasses are reached by casting this to GalinaController, StalosController, BeraniController
/// or ObbemexController according to the GameObject tag, so each tag must sit on an object of the
/// matching subclass.
/// </summary>
public class CharacterController : MonoBehaviour
{
    /// <summary>
    /// Set to the GameObject name in initCharacter; searchPosition locates the character by
    /// matching this against tile content.
    /// </summary>
    public string idCharacter;
    /// <summary>
    /// Position in board.playerCharacters or board.enemyCharacters of the first entry with this
    /// character's tag, as found by searchIndex.
    /// </summary>
    public int indexCharacter;
    /// <summary>
    /// searchPosition uses i and j as its scan counters, so after a call they hold loop end values,
    /// not the found cell.
    /// </summary>
    public int i, j, k;

    /// <summary>
    /// "P" marks the player side and "E" the enemy side; searchIndex also accepts "B". Ardalia
    /// seduction switches a player to "E" on both this field and its tile.
    /// </summary>
    public string typeCharacter;
    public CharacterStats stats;
    public CharacterConds conds;
    public CharacterMoving moving;
    public CharacterCooldowns cdts;
    /// <summary>
    /// Bosses get RoundCDT 1.5 at init and a life bar in initUI, and skip the hit interrupt and the
    /// AI guard reaction in modifyHealth.
    /// </summary>
    public bool boss;
    public bool tutorial;
    public bool notSynchronizable;
    protected bool victoryPose;
    /// <summary>
    /// While true, modifyHealth ignores every hit.
    /// </summary>
    public bool inmune;

    public enum EnemyType
    {
        TypeA, TypeB, TypeC
    }

    public EnemyType enemyType;

    protected bool canUseSkills;

    //Outdated
    public GameObject weaponSpawnPoint;

    //Common
    public GameObject ultimatePrefab;

    /// <summary>
    /// Blocks AIGuard from raising a guard.
    /// </summary>
    public bool guardDisabled;
    public bool shadowCharacter;
    /// <summary>
    /// Found among the parents in initCharacter; almost every other method reads tiles or lists
    /// from it.
    /// </summary>
    public BoardController board;
    public Inventory battleItems;
    public Animator animador;
    public GameObject colorGrid;
    public GameObject colorGridMov, shadowGridMov;
    public GameObject hitParticles;
    public GameObject hitPrefab, hitPrefabSpawn;
    protected GameObject bossUI;
    public SkinnedMeshRenderer[] characterMaterials;
    protected BattleSyncVariables generalVars;

    //Galina
    public GameObject galinaTrapInstance;
    /// <summary>
    /// Written by GetNearestGalinaTrap together with nearGalinaTrapX/Y, which only hold meaningful
    /// values while this is true.
    /// </summary>
    protected bool galinaTrapAvailable;
    protected int nearGalinaTrapX, nearGalinaTrapY;

    public Text inventoryUI, levelUI;
    public Image imageUI, crossUI;
    public Sprite slotEmpty;
    public int slotIndex;
    public GameObject myLifeUI, lifeUIPrefab;
    public GameObject myEnergyUI, energyUIPrefab;
    public GameObject myUI, UIPrefab;
    public Text myLifeText, mySkillText;

    public float lifeUITimeEnabled;

    /// <summary>
    /// Holds the same three fields as a board tile, so a tile record can be kept and given back to
    /// the board later.
    /// </summary>
    public struct MyData
    {
        public string content, typeContent;
        public GameObject refGaOb;
    }

    //AI stuff
    public List<CharacterController> myLastAttackers;

    /// <summary>
    /// The damage-done and damage-received lists hold at most five entries each, oldest first.
    /// </summary>
    public List<float> myLastDamageDone;
    public List<float> myLastDamageReceived;
    /// <summary>
    /// Reset to the current time at init and on every hit that modifyHealth accepts.
    /// </summary>
    public float lastTimeDamaged;
    /// <summary>
    /// currentCombo drops to 0 whenever an interrupting hit lands on a non-boss that isn't
    /// guarding.
    /// </summary>
    public int currentCombo, maxCombo;

    //Seduction pasive effect
    public float ardaliaEffectCD;

    /// <summary>
    /// seducedByArdalia is set when ActivateArdaliaSeduction moves this character to the enemy
    /// side, and cleared by CancelArdaliaSeduction.
    /// </summary>
    public bool pacifiedByArdalia, seducedByArdalia, seductionTargetSet;

    //Hold pasive effect
    public bool quivaluinSynced, holdByQuivaluin, holdByIvanquil;

    //Expulsion pasive effect
    public bool quivaluinExpulsionActive;

    public bool ivanquilPortalRecentlyUsed;
    public float ivanquilChainsHealth;

    //Vitality effects
    public bool tornadoFlyActive;

    public bool equivalentExchangeActive;

    protected int currentFill;
    protected float partnerFillCD;
    /// <summary>
    /// Shared prefab for both the machine prompt and the tutorial popup; each instance finds its
    /// text under a child named "Text".
    /// </summary>
    public GameObject resUIPrefab;
    protected GameObject resUIInstance;
    protected GameObject machineUIInstance;

    //Tutorial popup
    protected GameObject tutorialPopupUIInstance;

    protected bool helpingComrade;

    /// <summary>
    /// initCharacter always resets this to false; it gates the AI guard reaction and hides the
    /// machine prompt.
    /// </summary>
    public bool controlledByAI;
    protected GameObject enemyDeathInstance;
    /// <summary>
    /// Recreated on every initCharacter; while guarding, hits are routed to its HexagonShield
    /// instead of the hit animation.
    /// </summary>
    public GameObject shieldInstance;
    public SkillsVFX skillVFX;

    public bool spawnAnimation;
    protected bool dissapearingEffectActive;

    /// <summary>
    /// attackUp and attackDown are set only by FlipCharacter: one is true while facing Up or Down,
    /// and both are false for Left and Right.
    /// </summary>
    protected bool attackUp;
    protected bool attackDown;
    protected InputController.PlayerInput myInput;

    public GameObject syncBalls;
    public enum AttackDirection { up, down, left, right };
    /// <summary>
    /// PerformAttack sets this from the current facing; Resurrect reads it to decide which
    /// neighbour tile to check first.
    /// </summary>
    public InputController.InputDirection attackDirection;
    /// <summary>
    /// Created lazily by several aggro methods, and always replaced at the end of initCharacter.
    /// </summary>
    public AggroCounter aggroCounter;

    //Character Skill references
    public Coroutine vitalityInUse,
        radianceInUse,
        warriorInUse,
        scholarInUse,
        knightInUse,
        archerInUse,
        thiefInUse,
        barbarianInUse;

    //SFX Variables
    public AudioSource[] myAudios;

    //General Methods
    public void initCharacter()
    {
        // Order matters: searchPosition needs idCharacter, board and moving.maxX/maxY, the facing
        // test needs posX, and searchIndex and the aggro setup need board and typeCharacter.
        idCharacter = name;
        // For these three tags the stats come from a child named "GS" plus the tag under the
        // shared StatsGameObject, so the values live outside this object. Every other character
        // uses its own CharacterStats and loads its drop list.
        if (gameObject.tag == "Berani" || gameObject.tag == "Galina" || gameObject.tag == "Stalos")
        {
            stats = StatsGameObject.current.transform.Find("PJStats").Find("GS" + gameObject.tag).GetComponent<CharacterStats>();
        } else
        {
            stats = GetComponent<CharacterStats>();
            stats.LoadDropList();
        }
        // conds is read from the same object as stats. Both condition arrays get one slot per
        // enumsStatus name and are reallocated on every call, which clears earlier state.
        conds = stats.gameObject.GetComponent<CharacterConds>();
        conds.alteredStatus = new bool[System.Enum.GetNames(typeof(CharacterConds.enumsStatus)).Length];
        conds.AlteredCDT = new float[System.Enum.GetNames(typeof(CharacterConds.enumsStatus)).Length];

        cdts = GetComponent<CharacterCooldowns>();

        board = GetComponentInParent<BoardController>();
        moving = GetComponent<CharacterMoving>();
        moving.maxX = board.tilesX;
        moving.maxY = board.tilesY;
        moving.udH = board.udH;
        moving.udW = board.udW;
        // facingRight is set to false and then toggled by flipCharacter, so every character starts
        // facing right. A character past the middle column flips again to face left: with tilesX
        // 8, maxX/2 is 4 by integer division, so columns 5 to 7 face left and column 4 stays
        // right.
        moving.death = false;
        moving.facingRight = false;
        flipCharacter();

        searchPosition();
        if (moving.posX > moving.maxX / 2)
            flipCharacter();

        indexCharacter = searchIndex();
        // Takes the first Animator found on this object or its children.
        animador = GetComponent<CharacterController>().animador = GetComponentInChildren<Animator>();

        // Only characters without a fixed target get the legacy aggro array, with one slot per
        // ally and enemy, using the slot order of board.aggroReferences. A character with no
        // target gets one from the AggroCounter; an existing target only has its cell refreshed.
        if (moving.targetFixed == false)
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

        //Shield Init
        if (shieldInstance != null)
            Destroy(shieldInstance);

        // Any earlier guard effect is destroyed before a new one is loaded from Resources, so
        // repeated initialisation leaves a single shield. The new one sits at this character's
        // origin at half scale.
        shieldInstance = (GameObject)Instantiate(Resources.Load("GuardEffect"), gameObject.transform);
        shieldInstance.transform.localPosition = new Vector3(0, 0, 0);
        shieldInstance.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

        //Boss Cooldowns
        if (boss)
        {
            cdts.RoundCDT = 1.5f;
        }

        // A fresh AggroCounter replaces any counter that GetAggroTarget created above, and the
        // attacker and damage histories start empty.
        aggroCounter = new AggroCounter(board, this);

        myLastAttackers = new List<CharacterController>();
        myLastDamageDone = new List<float>();
        myLastDamageReceived = new List<float>();
        lastTimeDamaged = Time.time;

        controlledByAI = false;

        stats.RefreshTempData();
    }

    protected void LoadMyAudios(string self)
    {
        // Collects every AudioSource on the child found by the path in self. Transform.Find
        // returns null when the path matches nothing.
        myAudios = this.gameObject.transform.Find(self).GetComponents<AudioSource>();
    }

    public void initUI()
    {
        // The grid marker is placed 0.02 above the character's position, laid flat by the 90° turn
        // about X, and parented so it moves with the character.
        Vector3 pTemp = new Vector3(transform.position.x, transform.position.y + 0.02f, transform.position.z);

        // Player-side characters use the board's ally grid and enemies use their own colorGrid
        // prefab; any other typeCharacter gets no marker.
        if (typeCharacter == "P")
        {
            colorGridMov = Instantiate(board.gridAlly, pTemp, Quaternion.Euler(90, 0, 0));
            colorGridMov.transform.SetParent(this.transform);
        }
        else if (typeCharacter == "E")
        {
            if (boss)
            {
                // Only boss enemies get a life bar. It is placed at the cell's world coordinates
                // (udW*posX, 2.5, udH*posY) and seeded with current and maximum hp.
                myLifeUI = Instantiate(lifeUIPrefab, new Vector3(moving.udW * moving.posX, 2.5f, moving.udH * moving.posY), Quaternion.identity);
                myLifeUI.transform.SetParent(this.transform);
                myLifeUI.GetComponentInChildren<LifeBarController>().lifeNow = stats.hp;
                myLifeUI.GetComponentInChildren<LifeBarController>().lifeMax = stats.hpMax;
            }

            colorGridMov = Instantiate(colorGrid, pTemp, Quaternion.Euler(90, 0, 0));
            colorGridMov.transform.SetParent(this.transform);
        }
    }

    public void UpdateUI()
    {
        // Requires myLifeUI to be set; initUI creates it only for boss enemies.
        myLifeUI.GetComponentInChildren<LifeBarController>().lifeNow = stats.hp;

        if (typeCharacter == "P")
        {
        }
    }

    public void UpdateBossUI()
    {
    }

    //Initalization
    public void searchPosition()
    {
        // Scans column by column for the first tile whose content equals idCharacter. findSelf
        // only stops the inner loop, so after a match each later column exits at once and the
        // first match is kept. findSelf is cleared afterwards so the next call scans again. If
        // nothing matches, posX and posY keep their previous values.
        for (i = 0; i < moving.maxX; i++)
        {
            for (j = 0; j < moving.maxY && !moving.findSelf; j++)
            {
                if (board.tiles[i, j].content == idCharacter)
                {
                    moving.posX = i;
                    moving.posY = j;
                    moving.findSelf = true;
                }
            }
        }
        moving.findSelf = false;
    }

    public void refreshPosition(int nPosX, int nPosY) //MOVING
    {
        // Off-board coordinates are ignored, and no cooldown is set. Otherwise the three tile
        // fields are copied to the new cell before the old cell is cleared; clearing first would
        // copy empty values. Whatever the destination held is overwritten.
        if (nPosX < moving.maxX && nPosY < moving.maxY && nPosX >= 0 && nPosY >= 0)
        {
            board.tiles[nPosX, nPosY].content = board.tiles[moving.posX, moving.posY].content;
            board.tiles[nPosX, nPosY].typeContent = board.tiles[moving.posX, moving.posY].typeContent;
            board.tiles[nPosX, nPosY].refGaOb = board.tiles[moving.posX, moving.posY].refGaOb;
            board.tiles[moving.posX, moving.posY].content = string.Empty;
            board.tiles[moving.posX, moving.posY].typeContent = string.Empty;
            board.tiles[moving.posX, moving.posY].refGaOb = null;
            moving.posX = nPosX;
            moving.posY = nPosY;
            // Every accepted step sets a 0.33 movement cooldown.
            cdts.movementCDT = 0.33f;
        }
    }

    public int searchIndex()
    {
        // Returns the index of the first entry in the matching list that has this character's tag.
        // With no match the loop runs to the end and returns the list length; any other
        // typeCharacter returns 0.
        int result = 0;

        if (typeCharacter == "P")
        {
            for (; result < board.playerCharacters.Length; result++)
            {
                if (board.playerCharacters[result].tag == this.tag)
                    break;
            }
        }
        else if (typeCharacter == "E" || typeCharacter == "B")
        {
            for (; result < board.enemyCharacters.Length; result++)
            {
                if (board.enemyCharacters[result].tag == this.tag)
                    break;
            }
        }
        else
        {
            result = 0;
        }

        return result;
    }

    public void searchTarget()
    {
        // Copies the target's current cell into targetX/targetY. foundWay is cleared only when
        // that cell has changed, so a path to a target that hasn't moved stays valid. Example: the
        // target steps from (3,2) to (4,2), foundWay becomes false and targetX becomes 4.
        if (moving.target != null && moving.target.moving != null)
        {
            int xT = moving.target.moving.posX, yT = moving.target.moving.posY;

            if (moving.targetX != xT || moving.targetY != yT)
            {
                moving.foundWay = false;
            }

            moving.targetX = xT;
            moving.targetY = yT;
            moving.foundTarget = true;
        }
        else
        {
            moving.foundTarget = false;
        }
    }

    public int CalculateDistance(CharacterController target)
    {
        // Returns -1 without a target. Otherwise the result is the Manhattan distance minus one,
        // so adjacent cells give 0 and (1,1) to (4,3) gives 3 + 2 - 1 = 4.
        int distance = -1;
        if (target != null)
        {
            // These four boss tags use different measures. For Germaspora each axis gap is first
            // reduced by one and floored at zero: from (2,2) to (5,3) that is max(3-1,0) = 2 and
            // max(1-1,0) = 0, so the distance is 2 + 0 - 1 = 1. The other three measure only the
            // column gap minus one and ignore rows.
            if (target.boss && (target.tag == "Germaspora" || target.tag == "Odritum" || target.tag == "Sphrinx" || target.tag == "Obbemex"))
            {
                if (target.tag == "Germaspora")
                {
                    int distX = Mathf.Max(Mathf.Abs(moving.posX - target.moving.posX) - 1, 0);
                    int distY = Mathf.Max(Mathf.Abs(moving.posY - target.moving.posY) - 1, 0);

                    distance = distX + distY - 1;
                }
                else
                {
                    distance = Mathf.Abs(moving.posX - target.moving.posX) - 1;
                }
            }
            else
            {
                distance = Mathf.Abs(moving.posX - target.moving.posX) + Mathf.Abs(moving.posY - target.moving.posY) - 1;
            }
        }
        return distance;
    }

    public int CalculateDistance(int posX, int posY)
    {
        // Uses the same Manhattan-minus-one measure to a cell, returning -1 when ValidTile rejects
        // it. The character's own cell also gives -1.
        int distance = -1;
        if (board.ValidTile(posX, posY))
        {
            distance = Mathf.Abs(moving.posX - posX) + Mathf.Abs(moving.posY - posY) - 1;
        }
        return distance;
    }

    public Vector2 NearestTargetTile(bool useOnlyHorizontal)
    {
        // Picks a free cell orthogonally next to the target, starting from this character's own
        // cell, which is returned unchanged if no candidate is free. moving.target must be set.
        Vector2 result = new Vector2(moving.posX, moving.posY);
        Vector2 targetDimensions = new Vector2(moving.target.moving.posX, moving.target.moving.posY);

        // Standing right of the target, the target's right neighbour is tried first. Next come the
        // vertical neighbours, nearer side first, then the far-left neighbour. Example: self at
        // (5,2) and target at (3,2); (4,2) is tried first, and if it is taken the equal-row case
        // goes to the bottom branch, trying (3,1), then (3,3), then (2,2).
        if (result.x > targetDimensions.x)                      //The position is on the right side
        {
            if (board.freeTile((int)targetDimensions.x + 1, (int)targetDimensions.y))
            {
                result.x = targetDimensions.x + 1;
                result.y = targetDimensions.y;
            }
            else
            {
                if (result.y > targetDimensions.y)              //The position is on the top
                {
                    if (board.freeTile((int)targetDimensions.x, (int)targetDimensions.y + 1))
                    {
                        result.x = targetDimensions.x;
                        result.y = targetDimensions.y + 1;
                    }
                    else if (board.freeTile((int)targetDimensions.x, (int)targetDimensions.y - 1))
                    {
                        result.x = targetDimensions.x;
                        result.y = targetDimensions.y - 1;
                    }
                    else if (board.freeTile((int)targetDimensions.x - 1, (int)targetDimensions.y))
                    {
                        result.x = targetDimensions.x - 1;
                        result.y = targetDimensions.y;
                    }
                }
                else                                            //The position is on the bottom
                {
                    if (board.freeTile((int)targetDimensions.x, (int)targetDimensions.y - 1))
                    {
                        result.x = targetDimensions.x;
                        result.y = targetDimensions.y - 1;
                    }
                    else if (board.freeTile((int)targetDimensions.x, (int)targetDimensions.y + 1))
                    {
                        result.x = targetDimensions.x;
                        result.y = targetDimensions.y + 1;
                    }
                    else if (board.freeTile((int)targetDimensions.x - 1, (int)targetDimensions.y))
                    {
                        result.x = targetDimensions.x - 1;
                        result.y = targetDimensions.y;
                    }
                }
            }
        }
        else if (result.x < targetDimensions.x)                 //The position is on the left side
        {
            if (board.freeTile((int)targetDimensions.x - 1, (int)targetDimensions.y))
            {
                result.x = targetDimensions.x - 1;
                result.y = targetDimensions.y;
            }
            else
            {
                if (result.y > targetDimensions.y)              //The position is on the top
                {
                    if (board.freeTile((int)targetDimensions.x, (int)targetDimensions.y + 1))
                    {
                        result.x = targetDimensions.x;
                        result.y = targetDimensions.y + 1;
                    }
                    else if (board.freeTile((int)targetDimensions.x, (int)targetDimensions.y - 1))
                    {
                        result.x = targetDimensions.x;
                        result.y = targetDimensions.y - 1;
                    }
                    else if (board.freeTile((int)targetDimensions.x + 1, (int)targetDimensions.y))
                    {
                        result.x = targetDimensions.x + 1;
                        result.y = targetDimensions.y;
                    }
                }
                else                                            //The position is on the bottom
                {
                    if (board.freeTile((int)targetDimensions.x, (int)targetDimensions.y - 1))
                    {
                        result.x = targetDimensions.x;
                        result.y = targetDimensions.y - 1;
                    }
                    else if (board.freeTile((int)targetDimensions.x, (int)targetDimensions.y + 1))
                    {
                        result.x = targetDimensions.x;
                        result.y = targetDimensions.y + 1;
                    }
                    else if (board.freeTile((int)targetDimensions.x + 1, (int)targetDimensions.y))
                    {
                        result.x = targetDimensions.x + 1;
                        result.y = targetDimensions.y;
                    }
                }
            }
        }
        else
        {
            // In the same column the nearer vertical neighbour comes first, then left, then right,
            // and the opposite vertical neighbour last.
            if (result.y > targetDimensions.y)              //The position is on the top
            {
                if (board.freeTile((int)targetDimensions.x, (int)targetDimensions.y + 1))
                {
                    result.x = targetDimensions.x;
                    result.y = targetDimensions.y + 1;
                }
                else if (board.freeTile((int)targetDimensions.x - 1, (int)targetDimensions.y))
                {
                    result.x = targetDimensions.x - 1;
                    result.y = targetDimensions.y;
                }
                else if (board.freeTile((int)targetDimensions.x + 1, (int)targetDimensions.y))
                {
                    result.x = targetDimensions.x + 1;
                    result.y = targetDimensions.y;
                }
                else if (board.freeTile((int)targetDimensions.x, (int)targetDimensions.y - 1))
                {
                    result.x = targetDimensions.x;
                    result.y = targetDimensions.y - 1;
                }
            }
            else                                            //The position is on the bottom
            {
                if (board.freeTile((int)targetDimensions.x, (int)targetDimensions.y - 1))
                {
                    result.x = targetDimensions.x;
                    result.y = targetDimensions.y - 1;
                }
                else if (board.freeTile((int)targetDimensions.x - 1, (int)targetDimensions.y))
                {
                    result.x = targetDimensions.x - 1;
                    result.y = targetDimensions.y;
                }
                else if (board.freeTile((int)targetDimensions.x + 1, (int)targetDimensions.y))
                {
                    result.x = targetDimensions.x + 1;
                    result.y = targetDimensions.y;
                }
                else if (board.freeTile((int)targetDimensions.x, (int)targetDimensions.y + 1))
                {
                    result.x = targetDimensions.x;
                    result.y = targetDimensions.y + 1;
                }
            }
        }

        return result;
    }

    public void isCorrectPosition()
    {
        // Snaps the transform to the cell's world coordinates (udW*posX, current height, udH*posY)
        // when the comparison finds a mismatch; the height is always kept.
        if (moving.udW * moving.posX != transform.position.x || moving.udH * moving.posY != transform.position.y)
        {
            transform.position = new Vector3(moving.udW * moving.posX, transform.position.y, moving.udH * moving.posY);
        }
    }

    public int isNear(bool lookDiagonal)
    {
        // Returns where the target cell lies relative to this one: -2 left, 2 right, -1 at posY-1,
        // 1 at posY+1, and 0 when it isn't orthogonally adjacent. Horizontal neighbours are tested
        // first.
        if (moving.posX - 1 >= 0 && moving.posX - 1 == moving.targetX && moving.posY == moving.targetY)
        {
            return -2;
        }
        else if (moving.posX + 1 < moving.maxX && moving.posX + 1 == moving.targetX && moving.posY == moving.targetY)
        {
            return 2;
        }
        else if (moving.posY - 1 >= 0 && moving.posY - 1 == moving.targetY && moving.posX == moving.targetX)
        {
            return -1;
        }
        else if (moving.posY + 1 < moving.maxY && moving.posY + 1 == moving.targetY && moving.posX == moving.targetX)
        {
            return 1;
        }
        return 0;
    }

    public virtual void ResetAggro()
    {
        // Only creates the counter when it is missing and leaves existing aggro untouched, unlike
        // resetAggro, which zeros the legacy array.
        if (aggroCounter == null)
        {
            aggroCounter = new AggroCounter(board, this);
        }
    }

    public virtual void GetAggroTarget()
    {
        // Asks the counter for the enemy with the most aggro.
        if (aggroCounter == null)
        {
            aggroCounter = new AggroCounter(board, this);
        }
        CharacterController enemy = aggroCounter.GetMostAggresiveEnemy();

        if (enemy != null)
        {
            // If that enemy is already the target or belongs to this character's own side, a
            // random enemy is tried with the same test. The target stays as it was if that test
            // also fails.
            if (moving.target != enemy && enemy.typeCharacter != this.typeCharacter) //If a target is found and its new
            {
                moving.target = enemy;
            }
            else //If no target is found, choose random enemy
            {
                enemy = aggroCounter.GetRandomEnemy();
                if (moving.target != enemy && enemy.typeCharacter != this.typeCharacter) //If a target is found and its new
                {
                    moving.target = enemy;
                }
            }

            searchTarget();
        }
        else
        {
            // With no candidate at all the counter is reset and the current target is kept.
            aggroCounter.ResetAggro();
        }
    }

    public virtual void SetAggroTarget(CharacterController target)
    {
        // Forces a target: all counted aggro is cleared, the chosen character is credited 100, and
        // its cell is refreshed. aggroCounter must already exist.
        aggroCounter.ResetAggro();
        moving.target = target;
        aggroCounter.AddAggro(100, target);

        searchTarget();
    }

    //New, Effectless aggro methods
    public virtual void AddAggro(int amount, CharacterController enemy)
    {
        // Creates the counter if needed, adds the amount, and reselects right away, so every gain
        // in aggro can switch the target.
        if (aggroCounter == null)
        {
            aggroCounter = new AggroCounter(board, this);
        }
        aggroCounter.AddAggro(amount, enemy);
        GetAggroTarget();
    }

    //Several aggro methods
    public virtual void resetAggro()
    {
        // Zeros the legacy aggro array, which initCharacter allocates only when the target isn't
        // fixed.
        for (int i = 0; i < moving.aggro.Length; i++)
            moving.aggro[i] = 0;
    }

    public virtual void randomizeAggro()
    {
        // Gives each living opponent slot a fresh random aggro from 0 to 99 (the integer
        // Random.Range excludes its upper bound) and targets the highest. Slots follow
        // board.aggroReferences: allies in [0, numAlly), enemies from numAlly on. Players roll for
        // enemy slots and enemies for ally slots; every other slot is zeroed.
        int xT = -1;
        int higher = 0;
        for (int i = 0; i < moving.aggro.Length; i++)
        {
            if (typeCharacter == "P")
            {
                if (i >= board.numAlly && i < board.aggroReferences.Count)
                {
                    if (board.aggroReferences[i] != null && board.aggroReferences[i].moving != null && !board.aggroReferences[i].moving.death)
                    {
                        moving.aggro[i] = Random.Range(0, 100);
                        if (moving.aggro[i] > higher)
                        {
                            higher = moving.aggro[i];
                            xT = i;
                        }
                    }
                    else
                    {
                        moving.aggro[i] = 0;
                    }
                }
                else
                {
                    moving.aggro[i] = 0;
                }
            }
            else if (typeCharacter == "E")
            {
                if (i < board.numAlly && i >= 0)
                {
                    if (board.aggroReferences[i] != null && board.aggroReferences[i].moving != null && !board.aggroReferences[i].moving.death)
                    {
                        moving.aggro[i] = Random.Range(0, 100);
                        if (moving.aggro[i] > higher)
                        {
                            higher = moving.aggro[i];
                            xT = i;
                        }
                    }
                    else
                    {
                        moving.aggro[i] = 0;
                    }
                }
                else
                {
                    moving.aggro[i] = 0;
                }
            }
        }
        // Only strictly greater rolls win, so rolls of 40, 72, 72 pick the first 72. If every roll
        // is 0 or no opponent is alive, xT stays -1 and the target is unchanged.
        if (xT > -1)
        {
            moving.target = board.aggroReferences[xT];
            searchTarget();
        }
    }

    public virtual void changeAggro()
    {
        // The first pass finds the largest aggro value, starting from 0; the second finds the
        // first slot that holds it. Example: aggro [0, 3, 5, 5] gives j = 5 and slot 2. When every
        // slot is 0, slot 0 is chosen.
        int i = 0, j = 0;
        for (; i < moving.aggro.Length; i++)
        {
            if (j < moving.aggro[i])
            {
                j = moving.aggro[i];
            }
        }
        i = 0;
        for (; i < moving.aggro.Length; i++)
        {
            if (j == moving.aggro[i])
                break;
        }
        moving.target = board.aggroReferences[i];
        moving.foundTarget = false;
        searchTarget();
    }

    public virtual void addAggro(GameObject reference)
    {
        // Looks for the first slot whose aggroReferences entry equals reference and adds one to
        // that slot. changeAggro then reselects whether or not a slot matched.
        int i = 0;
        bool found = false;
        while (i < board.aggroReferences.Count && !found)
        {
            if (board.aggroReferences[i] == reference)
            {
                moving.aggro[i]++;
                found = true;
            }
            i++;
        }
        changeAggro();
    }

    public void flipCharacter()
    {
        // Toggles facing and replaces the local rotation with yaw 90° for right or -90° for left,
        // so two calls restore the original facing.
        moving.facingRight = !moving.facingRight;

        if (moving.facingRight)
        {
            Quaternion q = Quaternion.Euler(new Vector3(0f, 90f, 0f));
            transform.localRotation = q;
        }
        else
        {
            Quaternion q = Quaternion.Euler(new Vector3(0f, -90f, 0f));
            transform.localRotation = q;
        }
    }

    public void FlipCharacter(InputController.InputDirection direction)
    {
        // Sets an absolute facing from an input direction. Left and Right update facingRight and
        // clear both vertical attack flags. Up (yaw 0°) and Down (yaw 180°) leave facingRight as
        // it was, so front-tile checks such as FallenComradeNear still use the last horizontal
        // side. 270° for Left is the same heading as -90° in flipCharacter.
        if (direction == InputController.InputDirection.Left)
        {
            moving.facingRight = false;
            Quaternion q = Quaternion.Euler(new Vector3(0f, 270f, 0f));
            transform.localRotation = q;
            attackUp = false;
            attackDown = false;
        }
        else if (direction == InputController.InputDirection.Right)
        {
            moving.facingRight = true;
            Quaternion q = Quaternion.Euler(new Vector3(0f, 90f, 0f));
            transform.localRotation = q;
            attackUp = false;
            attackDown = false;
        }
        else if (direction == InputController.InputDirection.Up)
        {
            Quaternion q = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            transform.localRotation = q;
            attackUp = true;
            attackDown = false;
        }
        else if (direction == InputController.InputDirection.Down)
        {
            Quaternion q = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            transform.localRotation = q;
            attackUp = false;
            attackDown = true;
        }
    }

    public void showInterface(bool mostrar)
    {
        // Requires myLifeUI to be set.
        myLifeUI.SetActive(mostrar);
    }

    public void PerformUltimate()
    {
        // The shared ultimate bar is emptied before the effect is spawned.
        animador.SetTrigger("Ultimate");
        ArtisticVariablesController.current.GetComponent<Ultimates_Variables>().UltimateBarFillAmmount = 0;

        switch (tag)
        {
            // Galina's effect is parented under the battle interface object found by name next to
            // the board, gets the board and Galina references, and pauses the game through GCP.
            case "Galina":
                GameObject skill = Instantiate(ultimatePrefab, board.transform.parent.Find("NewBattleInterface(Clone)"));
                skill.GetComponent<JaqueMateGalina>().board = board;
                skill.GetComponent<JaqueMateGalina>().galina = (GalinaController)this;
                board.GCP.gamePaused = true;
                break;

            // Stalos' effect appears on the top row, one column outside the board behind him: at x
            // = -udW when facing right, or at x = udW*tilesX turned 180° when facing left. With
            // tilesX 8 and udW 1, facing left puts it at x = 8, one column past the last column 7.
            case "Stalos":
                animador.SetInteger("Skill", 10);
                GameObject skillStalos = null;
                if (moving.facingRight)
                {
                    skillStalos = Instantiate(ultimatePrefab, new Vector3(board.udW * -1, this.transform.position.y, board.udH * (board.tilesY - 1)), Quaternion.identity);
                }
                else
                {
                    skillStalos = Instantiate(ultimatePrefab, new Vector3(board.udW * board.tilesX, this.transform.position.y, board.udH * (board.tilesY - 1)), Quaternion.Euler(Vector3.up * 180));
                }
                skillStalos.GetComponent<JaqueMateStalos>().stalos = (StalosController)this;
                skillStalos.GetComponent<JaqueMateStalos>().board = board;
                break;

            case "Berani":
                break;
        }
    }

    public virtual void modifyHealth(float damageTemp, CharacterController attacker, bool interrupts, GameObject hitTypePrefab)
    {
        // Dead or immune characters take no damage and trigger none of the side effects below.
        if (!moving.death && !inmune)
        {
            // A player's damage is halved once if an active Berani's ProtectionPassiveEffect
            // returns true. The loop stops at the first success, so halving never stacks: 30
            // damage becomes 15.
            if (board != null && typeCharacter == "P")
            {
                for (int i = 0; i < board.activeAllies.Count; i++)
                {
                    if (board.activeAllies[i] != null)
                    {
                        if (board.activeAllies[i].tag == "Berani")
                        {
                            if (((BeraniController)board.activeAllies[i]).ProtectionPassiveEffect())
                            {
                                damageTemp /= 2;
                                break;
                            }
                        }
                    }
                }
            }

            // hp is neither clamped nor checked for death here.
            stats.hp -= damageTemp;

            if (typeCharacter == "P" && moving.active)
                MainCameraController.mainCam.GetComponent<BattleCam>().ShakeOnHit();

            // The attacker and the already-halved amount are recorded even when the hit then lands
            // on a raised guard.
            AddAttacker(attacker);
            AddDamageReceived(damageTemp);
            lastTimeDamaged = Time.time;

            if (gameObject.tag == "Berani")
            {
                ((BeraniController)this).skillSet.CounterAttack(attacker);
            } else if (gameObject.tag == "Obbemex")
            {
                ((ObbemexController)this).skillSet.DamageReceived();
            } else if (this.tag == "Stalos")
            {
                // The Stalos defensive stream counts hits: hits one to five while it is active
                // raise the counter from 0 to 5, and the sixth turns the stream off, stops its
                // loop sound and resets the counter.
                StalosController st = (StalosController)this;
                if (st.defensiveStreamActive)
                {
                    if (st.defensiveStreamCounter >= 5)
                    {
                        st.DefensiveStreamLoopOFFSFX();
                        st.defensiveStreamActive = false;
                        st.defensiveStreamCounter = 0;
                    }
                    else
                    {
                        st.defensiveStreamCounter++;
                    }
                }
            }

            // A guarding character still loses hp, but only the shield's hit reaction plays; there
            // is no interrupt, no hit marker and no AI guard.
            if (moving.covering)
            {
                //Shield Stuff
                if (shieldInstance != null && shieldInstance.activeInHierarchy)
                {
                    shieldInstance.GetComponent<HexagonShield>().GetHit();
                }
            }
            else
            {
                // Interrupting hits reset the combo and play the damaged animation, except on
                // bosses.
                if (interrupts && !boss)
                {
                    currentCombo = 0;
                    animador.SetTrigger("Damaged");
                }

                if (hitTypePrefab != null)
                {
                    // The hit-type marker appears 1.5 units above the character and is destroyed
                    // after one second.
                    GameObject attackTier = Instantiate(hitTypePrefab, this.transform.position + Vector3.up * 1.5f, Quaternion.identity);
                    Destroy(attackTier, 1.0f);
                }

                // AI-controlled, non-player, non-boss characters outside tutorial mode try to
                // raise a guard after an unguarded hit; AIGuard applies its own cooldown.
                if (controlledByAI && typeCharacter != "P" && !board.tutorialMode && !boss)
                {
                    AIGuard();
                }
            }
        }
    }

    public void getHealing(float amount)
    {
        // Caps the result at hpMax; there is no death or immunity check.
        stats.hp = Mathf.Min(stats.hp + amount, stats.hpMax);
    }

    public virtual void AIGuard()
    {
        // Guards only when not already guarding, GuardCDT has run out, the tag isn't Obbemex and
        // guard isn't disabled. It resets the guard counter, sets GuardCDT to 13 and sets the
        // Guard animator flag.
        if (!moving.covering && cdts.GuardCDT <= 0 && gameObject.tag != "Obbemex" && !guardDisabled)
        {
            stats.guardCounter = 0;
            cdts.GuardCDT = 13f;
            moving.covering = true;
            animador.SetBool("Guard", true);
        }
    }

    public virtual void breakGuard()
    {
        // Plays the damaged reaction and resets the guard counter; moving.covering and the Guard
        // animator flag are not changed here.
        animador.SetTrigger("Damaged");
        stats.guardCounter = 0;
    }

    public virtual void Death() //Muerte
    {
        // Zeros hp and sets the death flag. In tutorial mode the character stays active and
        // controllable.
        stats.hp = 0;
        moving.death = true;

        if (!board.tutorialMode)
        {
            moving.active = false;
            moving.controllableCharacter = false;
        }

        animador.SetBool("Dead", true);

        // Any drop is queued in GCP.itemsDropped. Players add to deadAllies, which Resurrect
        // lowers again; only "E" characters are removed through DeleteEnemy; conditions are
        // stopped last.
        if (stats.itemToDrop != null)
        {
            board.GCP.itemsDropped.Add(stats.itemToDrop);
        }

        if (typeCharacter == "P")
        {
            board.deadAllies++;
        }

        if (typeCharacter == "E")
        {
            board.DeleteEnemy(this);
        }

        if (conds != null)
        {
            conds.StopAllEffects();
        }
    }

    public void GorienBossFakeDeath()
    {
        // Performs the visible part of Death (hp, death flag, control, animation, ally count)
        // without the drop, enemy removal or condition stop. GorienBossRealDeath supplies the drop
        // and removal, so the pair covers Death except StopAllEffects.
        stats.hp = 0;
        moving.death = true;

        if (!board.tutorialMode)
        {
            moving.active = false;
            moving.controllableCharacter = false;
        }

        animador.SetBool("Dead", true);

        if (typeCharacter == "P")
        {
            board.deadAllies++;
        }
    }

    public void GorienBossRealDeath()
    {
        if (stats.itemToDrop != null)
        {
            board.GCP.itemsDropped.Add(stats.itemToDrop);
        }

        if (typeCharacter == "E")
        {
            board.DeleteEnemy(this);
        }
    }

    public void OdritumEscape()
    {
        // Marks the character dead and removes an enemy from the board, with no animation, no drop
        // and no change to the control flags.
        stats.hp = 0;
        moving.death = true;

        if (typeCharacter == "E")
        {
            board.DeleteEnemy(this);
        }
    }

    public void ValvathosDeath()
    {
        // Like Death but without the tutorial exception, the animation, the drop or the condition
        // stop.
        stats.hp = 0;
        moving.death = true;
        moving.active = false;
        moving.controllableCharacter = false;

        if (typeCharacter == "E")
        {
            board.DeleteEnemy(this);
        }
    }

    public void DummieDissapear()
    {
        // Starts a dissolve for each child MeshRenderer whose material has _DissolveAmount. Each
        // coroutine destroys the whole GameObject when it finishes, so the first to finish ends
        // the object.
        MeshRenderer[] a = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer b in a)
        {
            if (b.material.HasProperty("_DissolveAmount"))
                StartCoroutine(DeadEffect(b.material));
        }
    }

    public void EnemyDissapear()
    {
        // Dissolves every material slot of each skinned renderer, whereas EnemyDissapearEffect
        // dissolves only the first material of each.
        SkinnedMeshRenderer[] a = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer b in a)
        {
            for (int l = 0; l < b.materials.Length; l++)
            {
                if (b.materials[l].HasProperty("_DissolveAmount"))
                    StartCoroutine(DeadEffect(b.materials[l]));
            }
        }
    }

    public void EnemyDissapearEffect()
    {
        SkinnedMeshRenderer[] a = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer b in a)
        {
            if (b.material.HasProperty("_DissolveAmount"))
                StartCoroutine(DeadEffect(b.material));
        }
    }

    public void Resurrect(float healthAmount)
    {
        // Acts only on a dead character. hp is set to the given amount without a cap, control
        // returns, and deadAllies is lowered, matching the increase Death makes for players.
        // moving.active is not set back here.
        if (moving.death)
        {
            //Restauración de personaje

            stats.hp = healthAmount;
            moving.controllableCharacter = true;
            moving.death = false;

            board.deadAllies--;

            //Desincronización de creación
            if (attackDirection == InputController.InputDirection.Right)
            {
                if (board.ValidTile(moving.posX + 1, moving.posY) && board.tiles[moving.posX + 1, moving.posY].content == board.tiles[moving.posX, moving.posY].content && board.tiles[moving.posX + 1, moving.posY].refGaOb == board.tiles[moving.posX, moving.posY].refGaOb && board.tiles[moving.posX + 1, moving.posY].typeContent == board.tiles[moving.posX, moving.posY].typeContent)
                {
                    board.tiles[moving.posX + 1, moving.posY].content = string.Empty;
                    board.tiles[moving.posX + 1, moving.posY].refGaOb = null;
                    board.tiles[moving.posX + 1, moving.posY].typeContent = string.Empty;
                }
            }
            else if (attackDirection == InputController.InputDirection.Left)
            {
                if (board.ValidTile(moving.posX - 1, moving.posY) && board.tiles[moving.posX - 1, moving.posY].content == board.tiles[moving.posX, moving.posY].content && board.tiles[moving.posX - 1, moving.posY].refGaOb == board.tiles[moving.posX, moving.posY].refGaOb && board.tiles[moving.posX - 1, moving.posY].typeContent == board.tiles[moving.posX, moving.posY].typeContent)
                {
                    board.tiles[moving.posX - 1, moving.posY].content = string.Empty;
                    board.tiles[moving.posX - 1, moving.posY].refGaOb = null;
                    board.tiles[moving.posX - 1, moving.posY].typeContent = string.Empty;
                }
            }
            else if (attackDirection == InputController.InputDirection.Up)
            {
                if (board.ValidTile(moving.posX, moving.posY + 1) && board.tiles[moving.posX, moving.posY + 1].content == board.tiles[moving.posX, moving.posY].content && board.tiles[moving.posX, moving.posY + 1].refGaOb == board.tiles[moving.posX, moving.posY].refGaOb && board.tiles[moving.posX, moving.posY + 1].typeContent == board.tiles[moving.posX, moving.posY].typeContent)
                {
                    board.tiles[moving.posX, moving.posY + 1].content = string.Empty;
                    board.tiles[moving.posX, moving.posY + 1].refGaOb = null;
                    board.tiles[moving.posX, moving.posY + 1].typeContent = string.Empty;
                }
            }
            else if (attackDirection == InputController.InputDirection.Down)
            {
                if (board.ValidTile(moving.posX, moving.posY - 1) && board.tiles[moving.posX, moving.posY - 1].content == board.tiles[moving.posX, moving.posY].content && board.tiles[moving.posX, moving.posY - 1].refGaOb == board.tiles[moving.posX, moving.posY].refGaOb && board.tiles[moving.posX, moving.posY - 1].typeContent == board.tiles[moving.posX, moving.posY].typeContent)
                {
                    board.tiles[moving.posX, moving.posY - 1].content = string.Empty;
                    board.tiles[moving.posX, moving.posY - 1].refGaOb = null;
                    board.tiles[moving.posX, moving.posY - 1].typeContent = string.Empty;
                }
            }

            // The same mirror test runs again on the facing side, so up to two neighbouring copies
            // can be released.
            if (moving.facingRight)
            {
                if (board.ValidTile(moving.posX + 1, moving.posY) && board.tiles[moving.posX + 1, moving.posY].content == board.tiles[moving.posX, moving.posY].content && board.tiles[moving.posX + 1, moving.posY].refGaOb == board.tiles[moving.posX, moving.posY].refGaOb && board.tiles[moving.posX + 1, moving.posY].typeContent == board.tiles[moving.posX, moving.posY].typeContent)
                {
                    board.tiles[moving.posX + 1, moving.posY].content = string.Empty;
                    board.tiles[moving.posX + 1, moving.posY].refGaOb = null;
                    board.tiles[moving.posX + 1, moving.posY].typeContent = string.Empty;
                }
            }
            else
            {
                if (board.ValidTile(moving.posX - 1, moving.posY) && board.tiles[moving.posX - 1, moving.posY].content == board.tiles[moving.posX, moving.posY].content && board.tiles[moving.posX - 1, moving.posY].refGaOb == board.tiles[moving.posX, moving.posY].refGaOb && board.tiles[moving.posX - 1, moving.posY].typeContent == board.tiles[moving.posX, moving.posY].typeContent)
                {
                    board.tiles[moving.posX - 1, moving.posY].content = string.Empty;
                    board.tiles[moving.posX - 1, moving.posY].refGaOb = null;
                    board.tiles[moving.posX - 1, moving.posY].typeContent = string.Empty;
                }
            }

            // Revival then adds the inmune altered state through conds, leaves the death animation
            // and plays the effects clip at index 1.
            conds.addAlteredState(CharacterConds.enumsStatus.inmune, 0, 0, 2, false);

            animador.SetBool("Dead", false);
            AudioController.current.audioPSW(AudioController.current.effectsAudio[1], true);
        }
    }

    public void GetNearestGalinaTrap()
    {
        // Gathers traps placed by active allies that aren't on this character's own cell and whose
        // cell is free, then keeps the nearest. With a null board nothing is updated.
        if (board != null)
        {
            List<GameObject> instances = new List<GameObject>();
            for (int i = 0; i < board.activeAllies.Count; i++)
            {
                if (board.activeAllies[i].galinaTrapInstance != null)
                {
                    int x = board.activeAllies[i].galinaTrapInstance.GetComponent<GalinaTrapController>().myPosition.First,
                        y = board.activeAllies[i].galinaTrapInstance.GetComponent<GalinaTrapController>().myPosition.Second;

                    if (moving.posX != x || moving.posY != y)
                    {
                        if (board.freeTile(x, y))
                        {
                            instances.Add(board.activeAllies[i].galinaTrapInstance);
                        }
                    }
                }
            }
            if (instances.Count > 0)
            {
                int closestIndex = -1, distCalculator = -1;
                for (int i = 0; i < instances.Count; i++)
                {
                    // The first candidate seeds the minimum and later ones replace it only when
                    // strictly nearer, so traps at distances 4, 2, 2 choose index 1.
                    if (closestIndex < 0)
                    {
                        closestIndex = 0;
                        distCalculator = CalculateDistance(instances[i].GetComponent<GalinaTrapController>().myPosition.First, instances[i].GetComponent<GalinaTrapController>().myPosition.Second);
                    }
                    else
                    {
                        int d = CalculateDistance(instances[i].GetComponent<GalinaTrapController>().myPosition.First, instances[i].GetComponent<GalinaTrapController>().myPosition.Second);
                        if (d < distCalculator)
                        {
                            closestIndex = i;
                            distCalculator = d;
                        }
                    }
                }

                if (closestIndex >= 0 && closestIndex < instances.Count)
                {
                    nearGalinaTrapX = instances[closestIndex].GetComponent<GalinaTrapController>().myPosition.First;
                    nearGalinaTrapY = instances[closestIndex].GetComponent<GalinaTrapController>().myPosition.Second;
                    galinaTrapAvailable = true;
                }
                else
                {
                    galinaTrapAvailable = false;
                }
            }
            else
            {
                galinaTrapAvailable = false;
            }
        }
    }

    public bool HasAlteredState(CharacterConds.enumsStatus state)
    {
        // A state counts as active when conds holds a non-null reference for it. Statuses not
        // listed, such as inmune, always report false.
        bool result = false;

        switch (state)
        {
            case CharacterConds.enumsStatus.blind:
                result = conds.blind != null;
                break;

            case CharacterConds.enumsStatus.burned:
                result = conds.burn != null;
                break;

            case CharacterConds.enumsStatus.frozen:
                result = conds.freeze != null;
                break;

            case CharacterConds.enumsStatus.nullified:
                result = conds.nullified != null;
                break;

            case CharacterConds.enumsStatus.poisoned:
                result = conds.poison != null;
                break;

            case CharacterConds.enumsStatus.sickness:
                result = conds.sick != null;
                break;

            case CharacterConds.enumsStatus.slowed:
                result = conds.slow != null;
                break;

            case CharacterConds.enumsStatus.stunned:
                result = conds.stun != null;
                break;

            case CharacterConds.enumsStatus.weakness:
                result = conds.weak != null;
                break;
        }
        return result;
    }

    public bool HasAnyAlteredState()
    {
        // The same nine checks joined with OR; inmune isn't included.
        return (conds.blind != null || conds.burn != null || conds.freeze != null || conds.nullified != null || conds.poison != null || conds.sick != null || conds.slow != null || conds.stun != null || conds.weak != null);
    }

    private void OnDestroy()
    {
        // Stops this component's coroutines, including a running dissolve or expulsion, and
        // destroys the GameObject as well, which also covers the case where only this component
        // was destroyed.
        StopAllCoroutines();
        Destroy(this.gameObject);
    }

    public void AddAttacker(CharacterController attacker)
    {
        // Keeps the five most recent attackers, oldest first; the same attacker can appear several
        // times. A sixth attacker pushes out index 0. Null attackers are ignored, and so is every
        // call before initCharacter creates the list.
        if (myLastAttackers != null && attacker != null)
        {
            if (myLastAttackers.Count >= 5)
            {
                myLastAttackers.RemoveAt(0);
            }
            myLastAttackers.Add(attacker);
        }
    }

    public void AddDamageDone(float damage)
    {
        // Uses the same five-entry window for damage dealt; modifyHealth does not add to it.
        if (myLastDamageDone != null)
        {
            if (myLastDamageDone.Count >= 5)
            {
                myLastDamageDone.RemoveAt(0);
            }
            myLastDamageDone.Add(damage);
        }
    }

    public void AddDamageReceived(float damage)
    {
        // Five-entry window of the damage amounts modifyHealth accepted, after any halving.
        if (myLastDamageReceived != null)
        {
            if (myLastDamageReceived.Count >= 5)
            {
                myLastDamageReceived.RemoveAt(0);
            }
            myLastDamageReceived.Add(damage);
        }
    }

    public bool CanRunAway()
    {
        // True when board.freeTile accepts any of the four orthogonal neighbours.
        return (board.freeTile(moving.posX + 1, moving.posY)
                || board.freeTile(moving.posX - 1, moving.posY)
                || board.freeTile(moving.posX, moving.posY + 1)
                || board.freeTile(moving.posX, moving.posY - 1));
    }

    //Bushido Skill methods
    public bool FallenComradeNear()
    {
        // Checks only the single tile in front, chosen by facingRight: true when it holds a
        // player-type character whose death flag is set. The bounds test keeps the column index on
        // the board.
        bool result = false;
        if (moving.facingRight)
        {
            if (moving.posX + 1 < board.tilesX)
            {
                result = result || (board.tiles[moving.posX + 1, moving.posY].refGaOb != null && board.tiles[moving.posX + 1, moving.posY].typeContent == "P" && board.tiles[moving.posX + 1, moving.posY].refGaOb.GetComponent<CharacterController>().moving.death);
            }
        }
        else
        {
            if (moving.posX - 1 >= 0)
            {
                result = result || (board.tiles[moving.posX - 1, moving.posY].refGaOb != null && board.tiles[moving.posX - 1, moving.posY].typeContent == "P" && board.tiles[moving.posX - 1, moving.posY].refGaOb.GetComponent<CharacterController>().moving.death);
            }
        }
        return result;
    }

    //Progurus machine methods
    public bool UsableMachineNear()
    {
        // Same front-tile check, this time for a type "M" object that carries a
        // ProgurosMachineController.
        bool result = false;
        if (moving.facingRight)
        {
            if (moving.posX + 1 < board.tilesX)
            {
                result = (board.tiles[moving.posX + 1, moving.posY].refGaOb != null && board.tiles[moving.posX + 1, moving.posY].typeContent == "M" && board.tiles[moving.posX + 1, moving.posY].refGaOb.GetComponent<ProgurosMachineController>() != null);
            }
        }
        else
        {
            if (moving.posX - 1 >= 0)
            {
                result = (board.tiles[moving.posX - 1, moving.posY].refGaOb != null && board.tiles[moving.posX - 1, moving.posY].typeContent == "M" && board.tiles[moving.posX - 1, moving.posY].refGaOb.GetComponent<ProgurosMachineController>() != null);
            }
        }
        return result;
    }

    public void UseMachineMode()
    {
        // Meant to be called repeatedly. It shows a prompt 3 units above the character while a
        // machine is in front and a living, non-AI character stands still, and destroys the prompt
        // as soon as any of those conditions fails. The prompt text is the key EM_USE and it isn't
        // parented, but moving removes it anyway.
        bool resCanBeUsed = UsableMachineNear();
        if (resCanBeUsed && machineUIInstance == null && !moving.death && !controlledByAI && !moving.isMoving)
        {
            if (machineUIInstance == null && resUIPrefab != null)
            {
                machineUIInstance = Instantiate(resUIPrefab, transform.localPosition, Quaternion.identity);
                machineUIInstance.transform.Find("Text").GetComponent<Text>().text = "EM_USE";
                machineUIInstance.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 3, gameObject.transform.position.z);
            }
        }
        else if ((!resCanBeUsed || moving.death || controlledByAI || moving.isMoving) && machineUIInstance != null)
        {
            Destroy(machineUIInstance);
        }
    }

    //Tutorial Popup methods
    public void ShowTutorialPopup(string tutorialText, InputController.InputButtonType buttonType)
    {
        // Any existing popup is destroyed first, so each character has at most one.
        if (tutorialPopupUIInstance != null)
        {
            Destroy(tutorialPopupUIInstance);
            tutorialPopupUIInstance = null;
        }
        if (tutorialPopupUIInstance == null && tutorialPopupUIInstance == null && resUIPrefab != null)
        {
            // The popup runs in tutorial mode with the given text and button type. It sits 3 units
            // above the character and is parented to it so it follows, and its AButton fill starts
            // empty.
            tutorialPopupUIInstance = Instantiate(resUIPrefab, transform.localPosition, Quaternion.identity);
            tutorialPopupUIInstance.transform.Find("Text").GetComponent<Text>().text = tutorialText;
            tutorialPopupUIInstance.GetComponent<ResurrectUIBillboard>().tutorialMode = true;
            tutorialPopupUIInstance.GetComponent<ResurrectUIBillboard>().buttonType = buttonType;
            tutorialPopupUIInstance.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 3, gameObject.transform.position.z);
            tutorialPopupUIInstance.transform.SetParent(this.gameObject.transform);
            tutorialPopupUIInstance.transform.Find("AButton").GetComponent<Image>().fillAmount = 0f;
        }
    }

    public void HideTutorialPopup()
    {
        // Destroys the popup if one exists.
        if (tutorialPopupUIInstance != null)
        {
            Destroy(tutorialPopupUIInstance);
        }
    }

    public void Attack(int number, TutorialController controller)
    {
        // Fires the Attack trigger only when no action is in progress, and reports the tutorial
        // step only in that case.
        if (!moving.isPerformingAction)
        {
            //Ejecución de pasos de tutorial
            animador.SetTrigger("Attack");
            if (controller != null)
            {
                controller.ActionExecuted(idCharacter, number, TutorialController.TutorialCharacterActions.attack);
            }
        }
    }

    public void Move(Vector2 position, int number, TutorialController controller)
    {
        //Ejecución de pasos de tutorial
        moving.AICharacterMoveToPosition(position);
        if (controller != null)
        {
            controller.ActionExecuted(idCharacter, number, TutorialController.TutorialCharacterActions.movement);
        }
    }

    public void Guard(int number, TutorialController controller)
    {
        // Marks an action in progress, so Attack and a second Guard are refused until StopGuard
        // clears it. The step is reported only when the guard actually starts.
        if (!moving.isPerformingAction)
        {
            moving.isPerformingAction = true;

            //Ejecución de pasos de tutorial
            moving.covering = true;
            animador.SetBool("Guard", true);
            if (controller != null)
            {
                controller.ActionExecuted(idCharacter, number, TutorialController.TutorialCharacterActions.guard);
            }
        }
    }

    public void StopGuard(int number, TutorialController controller)
    {
        // Ends the guard unconditionally and reports it with the same guard action, so the
        // controller sees two guard events for each guard and release.
        moving.isPerformingAction = false;

        //Ejecución de pasos de tutorial
        moving.covering = false;
        animador.SetBool("Guard", false);
        if (controller != null)
        {
            controller.ActionExecuted(idCharacter, number, TutorialController.TutorialCharacterActions.guard);
        }
    }

    public IEnumerator DeadEffect(Material mat)
    {
        // Raises _DissolveAmount by half the frame time every frame, so starting from 0 it reaches
        // 1 in about two seconds. The test comes before the increment, so one more step is applied
        // after reaching 1, the loop ends on the next frame, and the whole GameObject is
        // destroyed.
        bool disappearing = true;
        while (disappearing)
        {
            float disamount = mat.GetFloat("_DissolveAmount");
            if (disamount >= 1.0f)
            {
                disappearing = false;
            }
            disamount += Time.deltaTime / 2;
            mat.SetFloat("_DissolveAmount", disamount);
            yield return null;
        }
        Destroy(this.gameObject);
    }

    public void LoadAudioSFX(int skill)
    {
        // Plays the skill sound looked up by this GameObject's name and the skill number.
        AudioController.current.PlaySkill(name, skill);
    }

    public void ActivateArdaliaSeduction()
    {
        // Only Galina and Berani react, each turning on the other: the last active ally with the
        // partner's tag becomes the target. The character moves to the enemy side in both
        // typeCharacter and its tile's typeContent, and ardaliaEffectCD is set to 10. Nothing
        // changes if the partner isn't active.
        CharacterController target = null;
        if (gameObject.tag == "Galina")
        {
            for (int i = 0; i < board.activeAllies.Count; i++)
            {
                if (board.activeAllies[i].tag == "Berani")
                {
                    target = board.activeAllies[i];
                }
            }

            if (target != null)
            {
                moving.target = target;
                seducedByArdalia = true;
                ardaliaEffectCD = 10;
                typeCharacter = "E";
                board.tiles[moving.posX, moving.posY].typeContent = "E";
            }
        }
        else if (gameObject.tag == "Berani")
        {
            for (int i = 0; i < board.activeAllies.Count; i++)
            {
                if (board.activeAllies[i].tag == "Galina")
                {
                    target = board.activeAllies[i];
                }
            }

            if (target != null)
            {
                moving.target = target;
                seducedByArdalia = true;
                ardaliaEffectCD = 10;
                typeCharacter = "E";
                board.tiles[moving.posX, moving.posY].typeContent = "E";
            }
        }
    }

    public void CancelArdaliaSeduction()
    {
        // Puts the character and its tile back on the player side, then clears every active ally's
        // aggro and target, so none of them keeps the target chosen during the seduction.
        seducedByArdalia = false;
        typeCharacter = "P";
        board.tiles[moving.posX, moving.posY].typeContent = "P";
        for (int i = 0; i < board.activeAllies.Count; i++)
        {
            board.activeAllies[i].aggroCounter.ResetAggro();
            board.activeAllies[i].moving.target = null;
        }
    }

    public void ActivateQuivaluinExpulsion(QuivaluinController quivaluin)
    {
        // Runs as a coroutine on this character, so StopAllCoroutines or destruction ends the
        // expulsion partway through, with the death flag still set.
        StartCoroutine(QuivaluinExpulsionCounter(quivaluin));
    }

    private IEnumerator QuivaluinExpulsionCounter(QuivaluinController quivaluin)
    {
        moving.death = true; //You're dead until expulsion wears off
        quivaluinExpulsionActive = true;

        float currentYPosition = transform.position.y;

        // Snapshot of this character's tile record, taken before LoseTile frees the cell, so a new
        // cell can later be claimed with the same identity.
        MyData parentData = new MyData { content = idCharacter, refGaOb = gameObject, typeContent = typeCharacter };
        board.LoseTile(moving.posX, moving.posY, gameObject, typeCharacter);

        // The model drops 5 units below the board; the +5 when a new cell is found restores its
        // height.
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y - 5, gameObject.transform.position.z);

        // Waits frame by frame until Quivaluin reaches its Wounded mode.
        while (quivaluin.qMode != QuivaluinController.QuivaluinMode.Wounded)
        {
            yield return null;
        }

        Pair<int, int> newSpawnTile = new Pair<int, int>();

        bool foundTile = false;

        // Random cells are tried within a single frame until GetTile accepts one with the saved
        // record. Then the grid position and the world position are set to that cell.
        while (!foundTile)
        {
            int x = Random.Range(0, board.tilesX);
            int y = Random.Range(0, board.tilesY);

            if (board.GetTile(x, y, parentData))
            {
                foundTile = true;
                moving.posX = x;
                moving.posY = y;
                gameObject.transform.position = new Vector3(board.udW * x, gameObject.transform.position.y + 5, board.udH * y);
            }
        }
        quivaluinExpulsionActive = false;
        moving.death = false;
    }

    public virtual void PerformAttack(int id)
    {
        // An attack starts only while the character isn't moving and the base layer is in
        // IdleState. The direction comes from the horizontal facing, so an Up or Down set by
        // FlipCharacter is replaced here.
        if (!moving.isMoving)
        {
            if (animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"))
            {
                if (moving.facingRight)
                    attackDirection = InputController.InputDirection.Right;
                else
                    attackDirection = InputController.InputDirection.Left;

                // An id of 0 or less fires "Attack"; an id n > 0 fires "Attack" plus n+1, so 1
                // gives "Attack2".
                if (id > 0)
                {
                    animador.SetTrigger("Attack" + (id + 1));
                }
                else
                {
                    animador.SetTrigger("Attack");
                }
            }
        }
    }

    public virtual void PerformSpecialMove()
    {
        //Method to be overridden
    }

    public virtual void PerformSkill(int skillId, Skill.SkillToken tokenId)
    {
        // Uses the same gate as PerformAttack: not moving and in IdleState.
        if (!moving.isMoving)
        {
            if (animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"))
            {
                if (typeCharacter == "P")
                {
                    // For players, a skillId outside equipedTokens does nothing. A valid one
                    // writes the token into the persistent stats on StatsGameObject for the three
                    // player tags, then sets the animator: Galina gets Skill plus the Sincronia
                    // flag, the others get Token and Skill.
                    if (skillId >= 0 && skillId < stats.equipedTokens.Length)
                    {
                        switch (tag)
                        {
                            case "Galina":
                                StatsGameObject.current.galinaStats.equipedTokens[skillId] = tokenId;
                                break;

                            case "Stalos":
                                StatsGameObject.current.stalosStats.equipedTokens[skillId] = tokenId;
                                break;

                            case "Berani":
                                StatsGameObject.current.beraniStats.equipedTokens[skillId] = tokenId;
                                break;
                        }

                        if (tag == "Galina")
                        {
                            animador.SetInteger("Skill", skillId);
                            animador.SetBool("Sincronia", true);
                        }
                        else
                        {
                            animador.SetInteger("Token", (int)tokenId);
                            animador.SetInteger("Skill", skillId);
                        }
                    }
                }
                else
                {
                    // Non-players only set the Skill parameter; skillId is not range-checked and
                    // tokenId is not used.
                    animador.SetInteger("Skill", skillId);
                }
            }
        }
    }
}
