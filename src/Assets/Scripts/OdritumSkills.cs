/*
 * Controls the Odritum boss: a stance aura that trades attack for defense, five cooldown-gated
 * skills, and a falling-rock attack. The constructor seeds random cooldowns and starts a per-frame
 * passive coroutine that counts cooldowns down and unlocks skills. ExecuteSkill maps a skill index
 * to one private method, which does nothing while that skill is locked and otherwise acts on the
 * board and restarts its cooldown. FallingRocks runs two coroutines in sequence: one picks
 * distinct random tiles, and the other spawns one rock per tile after the first signals it is done
 * by clearing a shared handle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OdritumSkills : Skill
{
    public enum OdritumSkillset
    {
        Shake,
        ThornyBulwark,
        WeaponPunishment,
        ArmorPunishment,
        Escape
    }
    public enum OdritumAura
    {
        None,
        Offensive,
        Defensive
    }
    /// <summary>
    /// Only ChangeAura assigns this, so it records the last aura that ChangeAura applied.
    /// </summary>
    public OdritumAura odritumAura;
    private int skillsCount = 5;

    /// <summary>
    /// Snapshot of the actor's base stats taken at construction; ChangeAura always derives from
    /// these, so switching auras never compounds.
    /// </summary>
    protected int currentAttack;
    protected int currentDefense;

    private int doubleRailCount;

    Coroutine odritumPasiveSkill;

    /// <summary>
    /// Shared between GetRockRainTiles, which fills it, and RockRain, which reads and then resets
    /// it, so a new rain should not start before the previous one ends.
    /// </summary>
    List<Pair<int, int>> arrowRainTiles;
    /// <summary>
    /// Non-null while the tile search is running; GetRockRainTiles sets it to null to tell RockRain
    /// the list is ready.
    /// </summary>
    Coroutine arrowRainFindTiles;

    public OdritumSkills(BoardController board, CharacterController actor)
    {
        this.board = board;
        this.actor = actor;
        SetEnemySkillPower(skillsCount);
        currentSkillCooldown = new float[skillsCount];
        // Random.Range with ints excludes the maximum, so each skill starts with a whole-second
        // cooldown from 0 to 9, and only a 0 leaves it usable at once.
        for (int i = 0; i < currentSkillCooldown.Length; i++)
            currentSkillCooldown[i] = Random.Range(0, 10);
        usableSkill = new bool[skillsCount];
        for (int i = 0; i < usableSkill.Length; i++)
            usableSkill[i] = currentSkillCooldown[i] <= 0;
        isPerformingSkill = false;
        currentAttack = actor.stats.attack;
        currentDefense = actor.stats.defense;
        // Starting the passive here means cooldowns tick from the moment the object is built.
        StartCombat();
    }

    public void ChangeAura(OdritumAura newAura)
    {
        // Asking for the aura already active is a no-op.
        if(odritumAura != newAura)
        {
            switch (newAura)
            {
                case OdritumAura.None:
                    actor.stats.tempStats.attack = currentAttack;
                    actor.stats.tempStats.defense = currentDefense;
                    odritumAura = OdritumAura.None;
                    //Return to normal
                    break;
                case OdritumAura.Offensive:
                    // Truncating casts: attack 25 gives 25 + 5 = 30, and defense 12 loses (int)2.4
                    // = 2 and becomes 10.
                    actor.stats.tempStats.attack = currentAttack + (int)(currentAttack * 0.2f);
                    actor.stats.tempStats.defense = currentDefense - (int)(currentDefense * 0.2f);
                    odritumAura = OdritumAura.Offensive;
                    break;
                case OdritumAura.Defensive:
                    actor.stats.tempStats.attack = currentAttack - (int)(currentAttack * 0.2f);
                    actor.stats.tempStats.defense = currentDefense + (int)(currentDefense * 0.2f);
                    odritumAura = OdritumAura.Defensive;
                    break;
            }
        }
    }

    public override bool ConsumeEnergy(int skill)
    {
        return false;
    }

    /// <summary>
    /// Returns true whenever board and actor exist, even when the chosen skill is still on cooldown
    /// and so does nothing.
    /// </summary>
    public override bool ExecuteSkill(int skill, int skillModifier, CharacterController target)
    {
        OdritumSkillset actualSkill = (OdritumSkillset)skill;
        if(board != null && actor != null)
        {
            switch (actualSkill)
            {
                case OdritumSkillset.Shake:
                    Shake();
                    break;
                case OdritumSkillset.ThornyBulwark:
                    ThornyBulwark();
                    break;
                case OdritumSkillset.WeaponPunishment:
                    WeaponPunishment();
                    break;
                case OdritumSkillset.ArmorPunishment:
                    ArmorPunishment();
                    break;
                case OdritumSkillset.Escape:
                    Escape();
                    break;
            }
            return true;
        }
        return false;
    }

    public override void ResetCombat()
    {
        // While stopped, cooldowns freeze and no skill unlocks; StartCombat must run again to
        // resume them.
        actor.StopCoroutine(odritumPasiveSkill);
    }

    public override void StartCombat()
    {
        odritumPasiveSkill = actor.StartCoroutine(OdritumPasive());
    }

    IEnumerator OdritumPasive()
    {
        while (true)
        {
            for (int i = 0; i < usableSkill.Length; i++)
            {
                if (usableSkill[i] == false)
                {
                    // Cooldowns are in seconds because they drop by the frame time, and they only
                    // count down while the skill is locked.
                    currentSkillCooldown[i] -= Time.deltaTime;
                    // Unlocks only once strictly below zero, so reaching exactly 0 waits one more
                    // frame.
                    if (currentSkillCooldown[i] < 0) usableSkill[i] = true;
                }
            }
            yield return null;
        }
    }

    private void Shake()
    {
        // Each skill uses its enum position as the index into usableSkill and
        // currentSkillCooldown.
        if (usableSkill[0])
        {
            // Hits every tile that EffectSquare(1) returns and marks each one with signArea.
            List<Pair<int, int>> SquarePositions = EffectSquare(1);
            for (int i = 0; i < SquarePositions.Count; i++)
            {
                board.tileDamage(SquarePositions[i].First, SquarePositions[i].Second, actor, 0, true, CharacterStats.DamageTypes.none, true, false);
                board.signArea(SquarePositions[i].First, SquarePositions[i].Second, 1.5f, 1);
            }
            currentSkillCooldown[0] = 30;
            usableSkill[0] = false;
        }
    }

    private void ThornyBulwark()
    {
        if (usableSkill[1])
        {
            actor.StartCoroutine(BulwarkCoroutine());
            // The 30-second cooldown is longer than the 10-second bulwark, so two bulwarks cannot
            // overlap while the passive runs.
            currentSkillCooldown[1] = 30;
            usableSkill[1] = false;
        }
    }

    private IEnumerator BulwarkCoroutine()
    {
        // Time is added up frame by frame, so the guard lasts about 10 seconds of game time and is
        // always turned off at the end.
        float timeToEnd = 10, timeCounter = 0;
        (actor as OdritumController).bulwarkActive = true;
        actor.moving.covering = true;
        actor.animador.SetBool("Guard", true);

        while (timeCounter < timeToEnd)
        {
            timeCounter += Time.deltaTime;
            yield return null;
        }

        actor.animador.SetBool("Guard", false);
        (actor as OdritumController).bulwarkActive = false;
        actor.moving.covering = false;
    }

    private void WeaponPunishment()
    {
        if (usableSkill[2])
        {
            // Only the single tile next to the boss on the side it faces is checked.
            if (actor.moving.facingRight)
            {
                GameObject target = board.GetCharacterInTile(actor.moving.posX + 1, actor.moving.posY);
                if (target != null)
                {
                    // Only characters typed "P" are affected; anything else on the tile is left
                    // alone.
                    if (target.GetComponent<CharacterController>().typeCharacter == "P")
                    {
                        // The sickness strength is 10% of the target's own attack, e.g. 40 attack
                        // gives 4.0, and it is applied before the damage.
                        float a = target.GetComponent<CharacterController>().stats.attack * 0.1f;
                        board.tileEffect(actor.moving.posX + 1, actor.moving.posY, actor, CharacterConds.enumsStatus.sickness, a, 0, 10f);
                        board.tileDamage(actor.moving.posX + 1, actor.moving.posY, actor, 2, true, CharacterStats.DamageTypes.none, false, false);
                        board.signArea(actor.moving.posX + 1, actor.moving.posY, 1.5f, 1);
                    }
                }
            }
            else
            {
                GameObject target = board.GetCharacterInTile(actor.moving.posX - 1, actor.moving.posY);
                if (target != null)
                {
                    if (target.GetComponent<CharacterController>().typeCharacter == "P")
                    {
                        float a = target.GetComponent<CharacterController>().stats.attack * 0.1f;
                        board.tileEffect(actor.moving.posX - 1, actor.moving.posY, actor, CharacterConds.enumsStatus.sickness, a, 0, 10f);
                        board.tileDamage(actor.moving.posX - 1, actor.moving.posY, actor, 2, true, CharacterStats.DamageTypes.none, false, false);
                        board.signArea(actor.moving.posX - 1, actor.moving.posY, 1.5f, 1);
                    }
                }
            }
            // The cooldown is used even when no valid target stood in front.
            currentSkillCooldown[2] = 30;
            usableSkill[2] = false;
        }
    }

    private void ArmorPunishment()
    {
        if (usableSkill[3])
        {
            if (actor.moving.facingRight)
            {
                GameObject target = board.GetCharacterInTile(actor.moving.posX + 1, actor.moving.posY);
                if (target != null)
                {
                    if (target.GetComponent<CharacterController>().typeCharacter == "P")
                    {
                        // Same as WeaponPunishment, but it applies weakness from 10% of the
                        // target's defense, e.g. 35 gives 3.5, and passes 3 instead of 2 to
                        // tileDamage.
                        float a = target.GetComponent<CharacterController>().stats.defense * 0.1f;
                        board.tileEffect(actor.moving.posX + 1, actor.moving.posY, actor, CharacterConds.enumsStatus.weakness, a, 0, 10f);
                        board.tileDamage(actor.moving.posX + 1, actor.moving.posY, actor, 3, true, CharacterStats.DamageTypes.none, false, false);
                        board.signArea(actor.moving.posX + 1, actor.moving.posY, 1.5f, 1);
                    }
                }
            }
            else
            {
                GameObject target = board.GetCharacterInTile(actor.moving.posX - 1, actor.moving.posY);
                if (target != null)
                {
                    if (target.GetComponent<CharacterController>().typeCharacter == "P")
                    {
                        float a = target.GetComponent<CharacterController>().stats.defense * 0.1f;
                        board.tileEffect(actor.moving.posX - 1, actor.moving.posY, actor, CharacterConds.enumsStatus.weakness, a, 0, 10f);
                        board.tileDamage(actor.moving.posX - 1, actor.moving.posY, actor, 3, true, CharacterStats.DamageTypes.none, false, false);
                        board.signArea(actor.moving.posX - 1, actor.moving.posY, 1.5f, 1);
                    }
                }
            }
            // The cooldown is used whether or not a target was hit.
            currentSkillCooldown[3] = 30;
            usableSkill[3] = false;
        }
    }

    private void Escape()
    {
        if (usableSkill[4])
        {
            (actor as OdritumController).escaping = true;
            (actor as OdritumController).OdritumStartEscape();
            // Escape has the longest cooldown, 60 seconds.
            currentSkillCooldown[4] = 60;
            usableSkill[4] = false;
        }
    }

    public void FallingRocks()
    {
        if (board != null)
        {
            actor.StartCoroutine(RockRain());
        }
    }

    IEnumerator RockRain()
    {
        // GetRockRainTiles yields before it clears the handle, so this assignment cannot overwrite
        // its null; with a count of 0 it would clear the handle first, and this loop would then
        // wait forever.
        arrowRainFindTiles = actor.StartCoroutine(GetRockRainTiles(42));
        while (arrowRainFindTiles != null)
        {
            yield return null;
        }

        for (int i = 0; i < arrowRainTiles.Count; i++)
        {
            // Float Random.Range includes both ends, so each rock waits between 0 and 0.9 seconds,
            // which staggers the impacts.
            float rnd = Random.Range(0.0f, 0.9f);
            // Tile column First scales by udH onto world x and row Second by udW onto world z, and
            // every rock spawns at the same height.
            Vector3 spawnPosition = new Vector3(arrowRainTiles[i].First * board.udH, 114.07f, arrowRainTiles[i].Second * board.udW);
            GameObject rock = GameObject.Instantiate((actor as OdritumController).bossFallingRocksPrefab, spawnPosition, Quaternion.identity);
            rock.GetComponent<OdritumBossFallingRockController>().posX = arrowRainTiles[i].First;
            rock.GetComponent<OdritumBossFallingRockController>().posY = arrowRainTiles[i].Second;
            rock.GetComponent<OdritumBossFallingRockController>().odritumBoss = actor;
            rock.GetComponent<OdritumBossFallingRockController>().board = board;
            rock.GetComponent<OdritumBossFallingRockController>().waitTime = rnd;
            // One rock is spawned per frame, so 42 rocks take 42 frames to appear.
            yield return null;
        }
        // Clearing the list after spawning stops a later reader from reusing these tiles.
        arrowRainTiles = new List<Pair<int, int>>();
    }

    IEnumerator GetRockRainTiles(int count)
    {
        arrowRainTiles = new List<Pair<int, int>>();
        bool tileFound = false;
        // One random tile is tried per frame and repeats are dropped, so this takes at least count
        // frames and only finishes if the board has at least count tiles.
        while (arrowRainTiles.Count < count)
        {
            // Integer Random.Range excludes the upper bound, so picks stay within 0..tilesX-1 and
            // 0..tilesY-1.
            var posX = UnityEngine.Random.Range(0, board.tilesX);
            var posY = UnityEngine.Random.Range(0, board.tilesY);
            for (int i = 0; i < arrowRainTiles.Count; i++)
            {
                if (arrowRainTiles[i].First == posX && arrowRainTiles[i].Second == posY)
                    tileFound = true;
            }
            if (!tileFound)
                arrowRainTiles.Add(new Pair<int, int>(posX, posY));
            else
                tileFound = false;
            yield return null;
        }
        arrowRainFindTiles = null;
    }
}
