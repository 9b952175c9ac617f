// BASIC LIBRARIES


// UNITY LIBRARIES

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs one actor's eight skills. Synchrony fills syncedTargets with the living opponents. Pain,
/// Nana, Pacification, Seduction, Anguish and BlueWind act on that list and then clear it through
/// CancelSync. ArrowRain does not use the list. Each skill works only while its usableSkill flag is
/// set, and the ArdaliaPasive coroutine sets those flags once the cooldowns run out.
/// </summary>
public class ArdaliaSkills : Skill {
    /// <summary>
    /// The numeric value of each entry is also its index into usableSkill and currentSkillCooldown,
    /// so reordering entries changes which flag and cooldown each skill uses.
    /// </summary>
    public enum ArdaliaSkillset { Synchrony = 0, Pain, Nana, Pacification, Seduction, Anguish, ArrowRain, BlueWind };

    /// <summary>
    /// Sizes the flag and cooldown arrays, so it must equal the number of ArdaliaSkillset entries.
    /// </summary>
    private int skillsCount = 8;

    private int doubleRailCount = 0;

    /// <summary>
    /// Living opponents captured by the last Synchrony. CancelSync replaces it with a new empty
    /// list.
    /// </summary>
    public List<CharacterController> syncedTargets;

    /// <summary>
    /// Handle kept so ResetCombat can stop the cooldown loop that StartCombat started.
    /// </summary>
    private Coroutine ardaliaPasiveSkill;
    private int skillModifier;

    /// <summary>
    /// Set to 12 when Synchrony links targets and back to 0 by CancelSync.
    /// </summary>
    private float syncActiveCD = 0f;

    /// <summary>
    /// Distinct (x, y) board tiles chosen for one arrow rain. The list is emptied again once every
    /// arrow has been spawned.
    /// </summary>
    private List<Pair<int, int>> arrowRainTiles;
    protected bool arrowRainTilesSet = false;
    protected Coroutine arrowRainFindTiles;
    private ArdaliaSkillsVFX myVFX;

    /// <summary>
    /// Every skill starts unusable. StartCombat launches the cooldown loop, which makes skills 0 to
    /// 6 usable on the first frame with a positive deltaTime and BlueWind after about 30 seconds.
    /// </summary>
    public ArdaliaSkills(BoardController board, CharacterController actor)
    {
        this.board = board;
        this.actor = actor;

        SetEnemySkillPower(this.skillsCount);
        this.usableSkill = new bool[this.skillsCount];

        for (int i = 0; i < this.usableSkill.Length; i++)
        {
            this.usableSkill[i] = false;
        }

        this.isPerformingSkill = false;

        syncedTargets = new List<CharacterController>();

        // The skill effects call this component, so the actor's GameObject is expected to carry an
        // ArdaliaSkillsVFX.
        myVFX = actor.gameObject.GetComponent<ArdaliaSkillsVFX>();
        StartCombat();
    }

    /// <summary>
    /// Returns false for every skill index.
    /// </summary>
    public override bool ConsumeEnergy (int skill)
    {
        return false;
    }

    /// <summary>
    /// Returns true whenever board and actor are both set, even when the chosen skill was still
    /// cooling down and did nothing, or when the index matches no case. It returns false only if
    /// board or actor is null.
    /// </summary>
    public override bool ExecuteSkill(int skill, int skillModifier, CharacterController target)
    {
        ArdaliaSkillset currentSkill = (ArdaliaSkillset)skill;
        this.skillModifier = skillModifier;

        if (this.board != null && this.actor != null)
        {
            switch(currentSkill)
            {
                case ArdaliaSkillset.Synchrony:
                    Synchrony();
                    break;
                case ArdaliaSkillset.Pain:
                    Pain();
                    break;
                case ArdaliaSkillset.Nana:
                    Nana();
                    break;
                case ArdaliaSkillset.Pacification:
                    Pacification();
                    break;
                case ArdaliaSkillset.Seduction:
                    Seduction();
                    break;
                case ArdaliaSkillset.Anguish:
                    Anguish();
                    break;
                case ArdaliaSkillset.ArrowRain:
                    ArrowRain();
                    break;
                case ArdaliaSkillset.BlueWind:
                    BlueWind();
                    break;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stops the loop started by StartCombat. Calling StartCombat again without this first would
    /// leave two loops decrementing the same cooldowns.
    /// </summary>
    public override void ResetCombat()
    {
        this.actor.StopCoroutine(this.ardaliaPasiveSkill);
    }

    public override void StartCombat()
    {
        this.ardaliaPasiveSkill = actor.StartCoroutine(ArdaliaPasive());
    }

    /// <summary>
    /// Each frame, every unusable skill's cooldown drops by Time.deltaTime, and the skill becomes
    /// usable once it falls below zero. For example, Pain sets 90, so it returns after just over 90
    /// seconds. The cooldowns of usable skills are not touched.
    /// </summary>
    private IEnumerator ArdaliaPasive()
    {
        // A new array is made on every StartCombat, so restarting combat resets all cooldowns to
        // these starting values.
        this.currentSkillCooldown = new float[this.skillsCount];
        this.currentSkillCooldown[0] = 0f;
        this.currentSkillCooldown[1] = 0f;
        this.currentSkillCooldown[2] = 0f;
        this.currentSkillCooldown[3] = 0f;
        this.currentSkillCooldown[4] = 0f;
        this.currentSkillCooldown[5] = 0f;
        this.currentSkillCooldown[6] = 0f;
        this.currentSkillCooldown[7] = 30f;

        while (true)
        {
            for (int i = 0; i < this.usableSkill.Length; i++)
            {
                if (!this.usableSkill[i])
                {
                    this.currentSkillCooldown[i] -= Time.deltaTime;
                    // The test is strict, so a cooldown of exactly 0 still needs one positive tick
                    // before its skill unlocks.
                    if (this.currentSkillCooldown[i] < 0f)
                    {
                        this.usableSkill[i] = true;
                    }
                }
            }
            yield return null;
        }
    }

    #region Skills

    public void CancelSync()
    {
        syncedTargets = new List<CharacterController>();
        syncActiveCD = 0f;
    }

    /// <summary>
    /// Links the opposing side. When the controller is flagged imEnemy it links allies, otherwise
    /// enemies. Dead characters are skipped. The 10 second cooldown is applied even when board is
    /// null.
    /// </summary>
    private void Synchrony()
    {
        if (this.usableSkill[0])
        {
            if (this.board != null)
            {
                syncedTargets = new List<CharacterController>();

                // The cast requires actor to be an ArdaliaController. The casts in ShootArrowRain
                // make the same demand.
                if(((ArdaliaController)actor).imEnemy)
                {
                    for(int i = 0; i < board.activeAllies.Count; i++)
                    {
                        if (!board.activeAllies[i].moving.death)
                        {
                            syncedTargets.Add(board.activeAllies[i]);
                            myVFX.SincronySkill(0, board.activeAllies[i].gameObject.transform);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < board.activeEnemies.Count; i++)
                    {
                        if (!board.activeEnemies[i].moving.death)
                        {
                            syncedTargets.Add(board.activeEnemies[i]);
                            myVFX.SincronySkill(0, board.activeEnemies[i].gameObject.transform);
                        }
                    }
                }

                syncActiveCD = 12f;
            }

            this.usableSkill[0] = false;
            this.currentSkillCooldown[0] = 10f;
        }
    }

    /// <summary>
    /// Deals damage 1 at each living linked target's tile and marks the area. The sync is cancelled
    /// and the 90 second cooldown starts even when nothing was linked, so using it without a prior
    /// Synchrony spends it for nothing.
    /// </summary>
    private void Pain()
    {
        if (this.usableSkill[1])
        {
            if (this.board != null && syncedTargets != null && syncedTargets.Count > 0)
            {
                for (int i = 0; i < syncedTargets.Count; i++)
                {
                    if (!syncedTargets[i].moving.death)
                    {
                        board.tileDamage(syncedTargets[i].moving.posX, syncedTargets[i].moving.posY, actor, 1, false, CharacterStats.DamageTypes.none, false, false);
                        board.signArea(syncedTargets[i].moving.posX, syncedTargets[i].moving.posY, 1.5f, 1);
                        myVFX.SincronySkill(1, syncedTargets[i].gameObject.transform);
                    }
                }
            }

            CancelSync();
            this.usableSkill[1] = false;
            this.currentSkillCooldown[1] = 90f;
        }
    }

    /// <summary>
    /// Applies the stunned status to each living linked target's tile, then clears the sync and
    /// starts a 30 second cooldown.
    /// </summary>
    private void Nana()
    {
        if (this.usableSkill[2])
        {
            if (this.board != null && syncedTargets != null && syncedTargets.Count > 0)
            {
                for (int i = 0; i < syncedTargets.Count; i++)
                {
                    if (!syncedTargets[i].moving.death)
                    {
                        board.tileEffect(syncedTargets[i].moving.posX, syncedTargets[i].moving.posY, actor, CharacterConds.enumsStatus.stunned, 0f, 0f, 5f);
                        myVFX.SincronySkill(2, syncedTargets[i].gameObject.transform);
                    }
                }
            }

            CancelSync();
            this.usableSkill[2] = false;
            this.currentSkillCooldown[2] = 30f;
        }
    }

    /// <summary>
    /// Sets the pacification flag and a 5 second effect timer directly on each living linked
    /// target. Targets already seduced are skipped, so the two effects do not stack on one
    /// character.
    /// </summary>
    private void Pacification()
    {
        if (this.usableSkill[3])
        {
            if (this.board != null && syncedTargets != null && syncedTargets.Count > 0)
            {
                for (int i = 0; i < syncedTargets.Count; i++)
                {
                    if (!syncedTargets[i].seducedByArdalia && !syncedTargets[i].moving.death)
                    {
                        syncedTargets[i].pacifiedByArdalia = true;
                        syncedTargets[i].ardaliaEffectCD = 5f;
                        myVFX.SincronySkill(3, syncedTargets[i].gameObject.transform);
                    }
                }
            }

            CancelSync();
            this.usableSkill[3] = false;
            this.currentSkillCooldown[3] = 30f;
        }
    }

    /// <summary>
    /// Picks one linked target at random, since the integer Range excludes its upper bound. If that
    /// target is pacified, the cooldown is 5 seconds. If it is alive and not pacified, it is
    /// seduced and the cooldown is 30. If it is dead, the cooldown is left at its old value, which
    /// is already below zero, so the skill unlocks again the next frame. With no linked targets
    /// nothing happens and the skill stays usable.
    /// </summary>
    private void Seduction()
    {
        if (this.usableSkill[4])
        {
            if (this.board != null && syncedTargets != null && syncedTargets.Count > 0)
            {
                int result = UnityEngine.Random.Range(0, syncedTargets.Count);

                if (!syncedTargets[result].pacifiedByArdalia)
                {
                    if (!syncedTargets[result].moving.death)
                    {
                        syncedTargets[result].ActivateArdaliaSeduction();
                        myVFX.SincronySkill(4, syncedTargets[result].gameObject.transform);
                        this.currentSkillCooldown[4] = 30f;
                    }
                }
                else
                {
                    this.currentSkillCooldown[4] = 5f;
                }

                CancelSync();
                this.usableSkill[4] = false;
            }
        }
    }

    private void Anguish()
    {
        if (this.usableSkill[5])
        {
            if (this.board != null && syncedTargets != null && syncedTargets.Count > 0)
            {
                for (int i = 0; i < syncedTargets.Count; i++)
                {
                    if (!syncedTargets[i].moving.death)
                    {
                        board.tileEffect(syncedTargets[i].moving.posX, syncedTargets[i].moving.posY, actor, CharacterConds.enumsStatus.weakness, 0f, 0f, 5f);
                        board.tileEffect(syncedTargets[i].moving.posX, syncedTargets[i].moving.posY, actor, CharacterConds.enumsStatus.sickness, 0f, 0f, 5f);
                        myVFX.SincronySkill(5, syncedTargets[i].gameObject.transform);
                    }
                }
            }

            CancelSync();
            this.usableSkill[5] = false;
            this.currentSkillCooldown[5] = 30f;
        }
    }

    /// <summary>
    /// Launches the arrow coroutine on the actor and starts a 15 second cooldown.
    /// </summary>
    private void ArrowRain()
    {
        if (this.usableSkill[6])
        {
            if (this.board != null)
            {
                 actor.StartCoroutine(ShootArrowRain());
            }

            this.usableSkill[6] = false;
            this.currentSkillCooldown[6] = 15f;
        }
    }

    /// <summary>
    /// Waits until GetArrowRainTiles sets arrowRainFindTiles back to null, then spawns one arrow
    /// per frame on each chosen tile.
    /// </summary>
    private IEnumerator ShootArrowRain()
    {
        arrowRainFindTiles = actor.StartCoroutine(GetArrowRainTiles(42));
        while (arrowRainFindTiles != null)
            yield return null;
        for (int i = 0; i < arrowRainTiles.Count; i++)
        {
            // A random delay of 0 to 1.2 seconds for each arrow, so the arrows do not all land
            // together.
            float rnd = Random.Range(0f, 1.2f);
            // Tile x maps to world x through udH and tile y to world z through udW.
            Vector3 spawnPosition = new Vector3(arrowRainTiles[i].First * board.udH, Constantes.VALOR_EJE_Y, arrowRainTiles[i].Second * board.udW);
            GameObject arrow = Object.Instantiate(((ArdaliaController)actor).ArrowPrefab, spawnPosition, Quaternion.identity);
            arrow.GetComponent<ArdaliaArrowRainController>().posX = arrowRainTiles[i].First;
            arrow.GetComponent<ArdaliaArrowRainController>().posY = arrowRainTiles[i].Second;
            arrow.GetComponent<ArdaliaArrowRainController>().ardalia = actor;
            arrow.GetComponent<ArdaliaArrowRainController>().board = board;
            arrow.GetComponent<ArdaliaArrowRainController>().waitTime = rnd;
            yield return null;
        }
        arrowRainTiles = new List<Pair<int, int>>();
        arrowRainTilesSet = false;
    }

    /// <summary>
    /// Draws random tiles, one attempt per frame, and rejects any tile already chosen, so at least
    /// count frames pass. The board must hold at least count tiles for the loop to end.
    /// </summary>
    private IEnumerator GetArrowRainTiles(int count)
    {
        arrowRainTiles = new List<Pair<int, int>>();
        bool tileFound = false;
        while (arrowRainTiles.Count < count)
        {
            int posX = UnityEngine.Random.Range(0, board.tilesX);
            int posY = UnityEngine.Random.Range(0, board.tilesY);
            for (int i = 0; i < arrowRainTiles.Count; i++) {
                if (arrowRainTiles[i].First == posX && arrowRainTiles[i].Second == posY) {
                    tileFound = true;
                }
            }
            if (!tileFound) {
                arrowRainTiles.Add(new Pair<int, int>(posX, posY));
            } else {
                // Resets the flag so the next attempt is judged on its own.
                tileFound = false;
            }
            yield return null;
        }
        arrowRainTilesSet = true;
        // Clearing the handle is the signal that ShootArrowRain polls for.
        arrowRainFindTiles = null;
    }

    /// <summary>
    /// Stops the vignette on every call, even while the skill is on cooldown. When ready, it
    /// applies 9999 raw damage to each living linked target, forces its hp to 0, and plays the
    /// slash clip if one is assigned. Its cooldown is 60 seconds.
    /// </summary>
    private void BlueWind()
    {
        actor.transform.GetComponent<ArdaliaVignetteUltimate>().StopVignetting();
        if (this.usableSkill[7])
        {
            if (this.board != null && syncedTargets != null && syncedTargets.Count > 0)
            {
                for (int i = 0; i < syncedTargets.Count; i++)
                {
                    if (!syncedTargets[i].moving.death)
                    {
                        if (AudioBattle.baudio.ardalia_navajazo)
                            AudioController.current.audioPS(AudioBattle.baudio.ardalia_navajazo, true);
                        board.tileRawDamage(syncedTargets[i].moving.posX, syncedTargets[i].moving.posY, actor, 9999, false);
                        syncedTargets[i].stats.hp = 0f;
                        board.signArea(syncedTargets[i].moving.posX, syncedTargets[i].moving.posY, 1.5f, 1);
                    }
                }
            }

            this.CancelSync();
            this.usableSkill[7] = false;
            this.currentSkillCooldown[7] = 60f;
        }
    }

    #endregion
}
