using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Battle mechanics on the board a world node's Event_Combat opens: the player's keys on the active character, switching
// allies, the party's skills, the AI, traps and summons, synchro, ultimates, battle items, pause/retry/exit, the end of a
// battle with its drops and levels, speech, special win conditions and the developer cheats.
public class BattleMechanicsTests : TestWorld
{
    // The game in the node world of a zone of two nodes whose second one holds the fight (on the board of 8x5 or, for a
    // party of three, 8x6 tiles); the party steps onto it. Returns the board once its characters stand on it and its start
    // countdown is over.
    static BoardController StartBattle(Event_Combat combat, params string[] party) { return StartBattle(combat, null, party); }

    // `ready` runs in the node world before the party steps onto the fight.
    static BoardController StartBattle(Event_Combat combat, Action ready, params string[] party)
    {
        UnityEngine.Random.InitState(3);
        if (party.Length > 2) combat.useCustomGridDimension = true;
        combat.gridXDimension = 8;
        combat.gridYDimension = 6;
        NewGame(party[0], new Zone("Zone", 1, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            z[0, 1].myEvents.Add(combat);
            z.container.Find("PlayingCharacterISO").GetComponent<PCController>().stalosPrefab = (GameObject)Resources.Load("Characters/StalosWorld");
        }));
        GameInfo.current.currentParty = new PartyController(party[0], party.Length > 1 ? party[1] : "", party.Length > 2 ? party[2] : "");
        ready?.Invoke();
        Press(KeyCode.Return);
        StepUntil(() => State == FSM.State.Battle);
        Engine.Step();
        var board = BoardController.currentBoard;
        StepUntil(() => board.startCombatCDT <= 0, 300);
        Engine.Step();
        return board;
    }

    static CharacterController Ally(BoardController board, string tag) => board.activeAllies.Find(a => a.tag == tag);

    // The skill keys: the skill mode key held with J, K or L.
    static void UseSkill(KeyCode key, int frames = 2)
    {
        InputFeed.Hold(KeyCode.LeftShift);
        Engine.Step();
        Press(key, frames);
        InputFeed.Release(KeyCode.LeftShift);
        Engine.Step();
    }

    // The arrow keys take the active character to the row of the nearest enemy and up to it; E turns it to face it.
    static CharacterController WalkToEnemy(BoardController board, CharacterController ally)
    {
        CharacterController target = null;
        StepUntil(() =>
        {
            target = board.activeEnemies.Find(e => Beside(ally, e));
            bool busy = ally.moving.isPerformingAction || ally.moving.isMoving;
            if (target != null || Time.frameCount % 10 != 0 || busy) return target != null && !busy;
            var e = board.activeEnemies[0];
            foreach (var o in board.activeEnemies)
                if (Math.Abs(o.moving.posX - ally.moving.posX) + Math.Abs(o.moving.posY - ally.moving.posY) < Math.Abs(e.moving.posX - ally.moving.posX) + Math.Abs(e.moving.posY - ally.moving.posY)) e = o;
            int dx = e.moving.posX - ally.moving.posX, dy = e.moving.posY - ally.moving.posY;
            InputFeed.Press(dy > 0 ? KeyCode.UpArrow : dy < 0 ? KeyCode.DownArrow : Math.Abs(dx) == 1 ? KeyCode.E : dx > 0 ? KeyCode.RightArrow : KeyCode.LeftArrow);
            return false;
        }, 1200);
        return target;
    }

    // Tab until the keys drive `ally`.
    static void SwitchTo(CharacterController ally)
    {
        StepUntil(() => { if (Time.frameCount % 10 == 0) InputFeed.Press(KeyCode.Tab); return ally.moving.active; });
    }

    // J held until Galina's synchrony with herself reaches `level`, then let go until she is idle.
    static void SyncWithHerself(GalinaController galina, int level)
    {
        InputFeed.Hold(KeyCode.J);
        StepUntil(() => galina.allySyncLevel[0] == level, 300 * level);
        InputFeed.Release(KeyCode.J);
        StepUntil(() => !galina.moving.isPerformingAction);
    }

    static bool Beside(CharacterController a, CharacterController b) =>
        b.moving.posY == a.moving.posY && b.moving.posX == a.moving.posX + (a.moving.facingRight ? 1 : -1);

    // B5: the keys drive the active character: E turns it round, Q steps it back, I holds its guard while pressed, J/K/L
    // (Berani) switch its auras with their stat changes, the arrows walk it up to the Melkonet and the attack key hits it
    // (in the balanced aura a hit gives 2 energy).
    [Fact]
    public void PlayerKeysDriveTheActiveCharacter()
    {
        var board = StartBattle(Fight("Melkonet"), "Berani");
        var berani = (BeraniController)board.activeAllies[0];
        var stats = berani.stats;
        Assert.True(berani.moving.active && !berani.controlledByAI);
        Assert.Equal((1, 3, true), (berani.moving.posX, berani.moving.posY, berani.moving.facingRight));

        Press(KeyCode.E);
        Assert.False(berani.moving.facingRight);
        Press(KeyCode.Q, 30);
        Assert.Equal((2, 3, false), (berani.moving.posX, berani.moving.posY, berani.moving.facingRight));

        InputFeed.Hold(KeyCode.I);
        Engine.Step(3);
        Assert.True(berani.moving.covering);
        Assert.True(berani.animador.GetCurrentAnimatorStateInfo(0).IsName("GuardState"));
        InputFeed.Release(KeyCode.I);
        Engine.Step(10);
        Assert.False(berani.moving.covering);

        Press(KeyCode.J);
        Assert.Equal((BeraniSkills.BeraniAura.Offensive, 8, 63), (berani.currentAura, stats.tempStats.defense, stats.tempStats.aim));
        Press(KeyCode.K);
        Assert.Equal((BeraniSkills.BeraniAura.Defensive, 8, 4), (berani.currentAura, stats.tempStats.attack, stats.tempStats.technique));
        Press(KeyCode.L);
        Assert.Equal((BeraniSkills.BeraniAura.Balanced, 8, 8, 75), (berani.currentAura, stats.tempStats.attack, stats.tempStats.defense, stats.tempStats.aim));

        var melkonet = WalkToEnemy(board, berani);
        var key = berani.moving.facingRight ? KeyCode.D : KeyCode.A;
        StepUntil(() =>
        {
            if (Time.frameCount % 40 == 0) InputFeed.Press(key);
            return melkonet.stats.hp < melkonet.stats.hpMax;
        });
        Assert.Equal(2, stats.energy);
        AssertNoErrors();
    }

    // B6: Tab hands the keys to the next ally, the one left behind is run by its AI; Galina's attack key, pressed again
    // during her swing, carries on her combo.
    [Fact]
    public void ChangeCharacterKeyHandsControlToTheNextAlly()
    {
        var board = StartBattle(Fight("Melkonet"), "Berani", "Galina");
        var berani = Ally(board, "Berani");
        var galina = (GalinaController)Ally(board, "Galina");
        Assert.Equal((true, false), (berani.moving.active, galina.moving.active));

        Press(KeyCode.Tab, 20);
        Assert.Equal((false, true), (berani.moving.active, galina.moving.active));
        Assert.Equal("Galina", GameInfo.current.currentParty.partyMembers[0]);
        Assert.True(berani.controlledByAI);
        Assert.False(galina.controlledByAI);

        Press(KeyCode.D, 10);
        Assert.True(galina.animador.GetCurrentAnimatorStateInfo(0).IsName("GalinaBattle_Attack"));
        Press(KeyCode.D, 20);
        Assert.Equal(1, galina.currentCombo);
        Assert.True(galina.animador.GetBool("ContinueCombo"));
        AssertNoErrors();
    }

    // B7: each party member's first skill (Peon token, branch unlocked by a level) on the skill keys: Berani's rush spends
    // 2 energy and strikes the two tiles ahead, and J again during it runs it past its third hit; Stalos's lightning spends
    // 20 echo and falls on the three tiles ahead, and Galina, in synchro with herself, heals herself with her recreation.
    [Fact]
    public void PartySkillsSpendTheirEnergyAndStrikeTheirTiles()
    {
        var board = StartBattle(Fight("Melkonet", "Melkonet"), "Galina", "Stalos", "Berani");
        var galina = (GalinaController)Ally(board, "Galina");
        var stalos = Ally(board, "Stalos");
        var berani = (BeraniController)Ally(board, "Berani");
        foreach (var ally in board.activeAllies) ally.stats.tree.AddLevel(3);

        galina.stats.hp = 50;
        SyncWithHerself(galina, 1);
        UseSkill(KeyCode.J, 40);
        Assert.True(galina.stats.hp > 50);
        Assert.Equal(0, galina.allySyncLevel[0]);

        SwitchTo(stalos);
        StepUntil(() => !stalos.moving.isPerformingAction);
        int x = stalos.moving.posX, y = stalos.moving.posY, dir = stalos.moving.facingRight ? 1 : -1;
        UseSkill(KeyCode.J);
        Assert.Equal(80, stalos.stats.echo);
        Engine.Step(50);
        var rays = Array.FindAll(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "LanzaRelampagoGeneratedGO");
        Assert.Equal(new[] { x + dir, x + 2 * dir, x + 3 * dir }, Array.ConvertAll(rays, r => Mathf.RoundToInt(r.position.x)).OrderBy(v => v * dir));
        Assert.All(rays, r => Assert.Equal(y, Mathf.RoundToInt(r.position.z)));

        SwitchTo(berani);
        berani.stats.energy = 5;
        berani.stats.tempStats.aim = 100;
        WalkToEnemy(board, berani);
        UseSkill(KeyCode.J);
        Assert.Equal(3, berani.stats.energy);
        StepUntil(() => berani.myLastDamageDone.Count > 0, 20);
        UseSkill(KeyCode.J);
        StepUntil(() => berani.alluvionCounter == 4, 60);
        AssertNoErrors();
    }

    // B9: an ally left to its AI takes the enemy it holds most aggro against, finds its way over the free tiles to a tile
    // beside it and strikes it; an enemy given aggro against the player's character turns on it and comes beside it.
    [Fact]
    public void AITakesItsAggroTargetAndWalksBesideIt()
    {
        var board = StartBattle(Fight("Melkonet", "Melkonet"), "Berani", "Galina");
        var berani = Ally(board, "Berani");
        var galina = Ally(board, "Galina");
        StepUntil(() => galina.controlledByAI && galina.moving.target != null);
        Assert.Equal("E", galina.moving.target.typeCharacter);
        StepUntil(() => galina.CalculateDistance(galina.moving.target) == 0 && galina.myLastDamageDone.Count > 0, 1200);

        var melkonet = board.activeEnemies.Find(e => e.moving.target != berani);
        Assert.NotNull(melkonet);
        melkonet.AddAggro(100, berani);
        Assert.Same(berani, melkonet.moving.target);
        StepUntil(() => Math.Abs(melkonet.moving.posX - berani.moving.posX) + Math.Abs(melkonet.moving.posY - berani.moving.posY) == 1, 1200);
        AssertNoErrors();
    }

    // Against the Odritum boss, holding the board's last column, an ally left to its AI heads for the nearest free tile of
    // the column before it: Berani's AI takes 10,4, then, Berani on the keys, Galina's makes for 10,3 along her row. Berani
    // steps into her way at 9,3: she goes round him to the column's tile now nearest, 10,2, and stays there.
    [Fact]
    public void AIAllyCutOffOnItsWayToTheBossGoesRoundToTheNearestTileBeforeIt()
    {
        var combat = Fight("OdritumBoss");
        combat.bossBattle = true;
        var board = StartBattle(combat, () => { combat.useCustomGridDimension = true; combat.gridXDimension = 12; combat.gridYDimension = 7; }, "Galina", "Berani");
        var galina = Ally(board, "Galina");
        var berani = Ally(board, "Berani");
        StepUntil(() => berani.moving.posX == 10, 1200);
        SwitchTo(berani);
        StepUntil(() => galina.moving.foundWay);
        Assert.Equal((new Vector2(10, 3), 3), (galina.moving.targetLocation, galina.moving.posY));
        StepUntil(() =>
        {
            if (Time.frameCount % 10 == 0) InputFeed.Press(berani.moving.posX == 10 ? KeyCode.LeftArrow : KeyCode.DownArrow);
            return berani.moving.posY == 3;
        });
        StepUntil(() => galina.moving.posX == 10, 1200);
        Engine.Step(120);
        Assert.Equal((10, 2), (galina.moving.posX, galina.moving.posY));
        AssertNoErrors();
    }

    // Against the Proguros, struck by Galina's AI until it erupts from the board's left edge, her AI makes for the far
    // corner, 7,4, where Berani, on the keys, has walked: she finds no way onto his tile and waits where she is, no longer
    // seeking one endlessly (which overflowed the stack).
    [Fact]
    public void AIAllyMakingForTheEruptionCornerAnAllyHoldsFindsNoWay()
    {
        var board = StartBattle(Fight("Proguros"), "Berani", "Galina");
        var berani = Ally(board, "Berani");
        var galina = Ally(board, "Galina");
        var proguros = (ProgurosController)board.activeEnemies[0];
        StepUntil(() =>
        {
            if (Time.frameCount % 10 == 0) InputFeed.Press(berani.moving.posX == 7 ? KeyCode.UpArrow : berani.moving.posY > 0 ? KeyCode.DownArrow : KeyCode.RightArrow);
            return (berani.moving.posX, berani.moving.posY) == (7, 4);
        }, 2400);
        StepUntil(() => proguros.EruptionMode);
        Engine.Step(120);
        Assert.True(proguros.EruptionMode);
        Assert.False(galina.moving.foundWay);
        Assert.Equal((7, 4), (berani.moving.posX, berani.moving.posY));
        AssertNoErrors();
    }

    // B11: beside the Melkonet, Stalos's J picks his lightning trap (2 on his weapon) and the attack key throws it on the
    // Melkonet's tile, where it goes off: damage and discharge. Galina's recreation with the Reina token raises a throne on
    // the synchronised ally (herself) that heals the party around her every second.
    [Fact]
    public void StalosTrapsAndGalinaThronesActOnTheBoard()
    {
        var board = StartBattle(Fight("Melkonet"), "Stalos", "Galina");
        var stalos = (StalosController)Ally(board, "Stalos");
        var galina = (GalinaController)Ally(board, "Galina");
        galina.stats.tree.AddLevel(3);

        Assert.Equal(new[] { 2, 1, 1 }, stalos.trapsCounter);
        var melkonet = WalkToEnemy(board, stalos);
        Press(KeyCode.J);
        Assert.Equal(0, stalos.trapSelection);
        float hp = melkonet.stats.hp;
        Press(stalos.moving.facingRight ? KeyCode.D : KeyCode.A, 30);
        Assert.NotNull(board.tiles[melkonet.moving.posX, melkonet.moving.posY].stalosTrap);
        Assert.Equal(1, stalos.trapsCounter[0]);
        Assert.True(melkonet.stats.hp < hp);
        Assert.NotNull(melkonet.conds.discharge);

        StatsGameObject.current.galinaStats.equipedTokens[0] = Skill.SkillToken.Reina;
        SwitchTo(galina);
        galina.stats.hp = 40;
        SyncWithHerself(galina, 1);
        UseSkill(KeyCode.J, 40);
        var throne = galina.positiveThrones[0].GetComponent<GalinaSkill_ThroneController>();
        Assert.Equal((GalinaSkill_ThroneController.GalinaThroneSize.Big, galina.transform), (throne.size, throne.transform.parent));
        float before = galina.stats.hp;
        Engine.Step(130);
        Assert.True(galina.stats.hp > before);
        AssertNoErrors();
    }

    // B12: Galina holding L synchronises with Berani: the amount grows until he reaches level 1 (the tree's maximum, one
    // sync ball shown) and stays there; let go, after the decay cooldown the amount runs down and the level is lost.
    [Fact]
    public void SynchroLevelIsGainedWhileHeldAndLostByDecay()
    {
        var board = StartBattle(Fight("Melkonet"), "Galina", "Berani");
        var galina = (GalinaController)Ally(board, "Galina");
        var berani = Ally(board, "Berani");
        InputFeed.Hold(KeyCode.L);
        StepUntil(() => galina.allySyncLevel[2] == 1, 300);
        Assert.Same(berani, galina.allySyncTargets[2]);
        Assert.True(berani.syncBalls.transform.GetChild(0).gameObject.activeSelf);
        Engine.Step(120);
        Assert.Equal(1, galina.allySyncLevel[2]);
        InputFeed.Release(KeyCode.L);
        Engine.Step(150);
        Assert.Equal(1, galina.allySyncLevel[2]);
        StepUntil(() => galina.allySyncLevel[2] == 0, 300);
        Assert.False(berani.syncBalls.transform.GetChild(0).gameObject.activeSelf);
        StepUntil(() => galina.allySyncTargets[2] == null, 600);
        AssertNoErrors();
    }

    // B13: with the ultimate unlocked (level 2), every hit fills the bar (5 a hit given); once it is full, Stalos's wind (K)
    // and stone (L) skills, unlocked by levels 4 and 5, each take hp off the Melkonet beside him and leave him in IdleState;
    // then his ultimate key empties the bar and his cannon sweeps the board row by row, destroying the enemies.
    [Fact]
    public void UltimateFilledByHitsSweepsTheBoard()
    {
        var board = StartBattle(Fight("Melkonet", "Melkonet"), () => { foreach (var node in new[] { 2, 4, 5 }) StatsGameObject.current.stalosStats.tree.AddLevel(node); }, "Stalos");
        var stalos = (StalosController)board.activeAllies[0];
        var bar = ArtisticVariablesController.current.GetComponent<Ultimates_Variables>();
        Assert.True(board.canUseUltimate);
        bar.UltimateBarFillAmmount = 95;
        stalos.stats.tempStats.aim = 100;
        WalkToEnemy(board, stalos);
        var key = stalos.moving.facingRight ? KeyCode.D : KeyCode.A;
        StepUntil(() => { if (Time.frameCount % 30 == 0) InputFeed.Press(key); return stalos.myLastDamageDone.Count > 0; }, 300);
        Assert.Equal(100f, bar.UltimateBarFillAmmount);

        foreach (var skill in new[] { KeyCode.K, KeyCode.L })
        {
            StepUntil(() => !stalos.moving.isPerformingAction);
            var melkonet = WalkToEnemy(board, stalos);
            float hp = melkonet.stats.hp;
            UseSkill(skill);
            StepUntil(() => melkonet.stats.hp < hp && stalos.animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"), 120);
        }

        StepUntil(() => !stalos.moving.isPerformingAction);
        UseSkill(KeyCode.I);
        Assert.Equal(0f, bar.UltimateBarFillAmmount);
        Assert.NotNull(GameObject.Find("JaqueMateStalos(Clone)"));
        StepUntil(() => board.numEnemy == 0, 400);
        Assert.All(board.aggroReferences.FindAll(c => c.typeCharacter == "E"), e => Assert.True(e.moving.death));
        AssertNoErrors();
    }

    // B14: the item keys use the battle bar's slots on the active character: 1, a vitality catalyst, heals over time and
    // cannot be taken again while it works; 2, a clarity catalyst, is kept while there is nothing to cure and, once Berani
    // is poisoned, is spent and cures him.
    [Fact]
    public void BattleItemsAreSpentOnTheActiveCharacterWhenTheyCanAct()
    {
        var board = StartBattle(Fight("Melkonet"), () =>
        {
            var bar = StatsGameObject.current.battleItems;
            bar.slots[0].Insert(Item<CatalystData>("Catalysts/VitalityCatalyst"), 2, 15);
            bar.slots[1].Insert(Item<CatalystData>("Catalysts/ClarityCatalyst"), 1, 15);
        }, "Berani");
        var berani = board.activeAllies[0];
        var slots = board.battleInventory.slots;
        berani.stats.hp = 50;
        Press(KeyCode.Alpha1);
        Assert.Equal(1, slots[0].currentAmount);
        Assert.True(berani.stats.hp < 55);
        Engine.Step(65);
        Assert.True(berani.stats.hp > 55);
        Press(KeyCode.Alpha1, 65);
        Press(KeyCode.Alpha2, 65);
        Assert.Equal((1, 1), (slots[0].currentAmount, slots[1].currentAmount));

        board.tileEffect(berani.moving.posX, berani.moving.posY, board.activeEnemies[0], CharacterConds.enumsStatus.poisoned, 5, 1, 10);
        Assert.NotNull(berani.conds.poison);
        Press(KeyCode.Alpha2);
        Assert.Equal(0, slots[1].currentAmount);
        Assert.Null(berani.conds.poison);
        AssertNoErrors();
    }

    // B15: Escape pauses the battle (pause screen, characters frozen) and resumes it. Beaten, the player is offered a retry:
    // Return starts the battle again as it began (HP, battle items and ultimate bar of its start). Paused, Backspace leaves
    // the battle for the game over.
    [Fact]
    public void PauseRetryAndExitOfABattle()
    {
        var board = StartBattle(Fight("Melkonet"), () =>
        {
            StatsGameObject.current.beraniStats.tree.AddLevel(2);
            var bar = StatsGameObject.current.battleItems;
            bar.slots[0].Insert(Item<CatalystData>("Catalysts/VitalityCatalyst"), 2, 15);
            ArtisticVariablesController.current.GetComponent<Ultimates_Variables>().UltimateBarFillAmmount = 40;
        }, "Berani");
        var berani = board.activeAllies[0];
        float startHp = berani.stats.hp;
        Press(KeyCode.Escape);
        Assert.True(board.GCP.gamePaused);
        Assert.NotNull(GameObject.Find("PauseScreen(Clone)"));
        Assert.Equal(0f, berani.animador.speed);
        Engine.Step(30);
        Press(KeyCode.Escape);
        Assert.False(board.GCP.gamePaused);
        Assert.Equal(1f, berani.animador.speed);

        berani.stats.hp = 50;
        Press(KeyCode.Alpha1);
        Assert.Equal(1, board.battleInventory.slots[0].currentAmount);
        ArtisticVariablesController.current.GetComponent<Ultimates_Variables>().UltimateBarFillAmmount = 70;
        berani.stats.hp = 0;
        StepUntil(() => board.GCP.defeat);
        StepUntil(() => board.battleInterfaceInstance.transform.Find("Helpers/BackgroundHelpers").gameObject.activeSelf, 600);
        Press(KeyCode.Return);
        StepUntil(() => BoardController.currentBoard != board && BoardController.currentBoard != null, 300);
        Assert.Contains(log, l => l.Contains("Retry combat"));
        board = BoardController.currentBoard;
        StepUntil(() => board.startCombatCDT <= 0, 300);
        Assert.Equal(startHp, board.activeAllies[0].stats.hp);
        Assert.Equal(2, board.battleInventory.slots[0].currentAmount);
        Assert.Equal(40f, ArtisticVariablesController.current.GetComponent<Ultimates_Variables>().UltimateBarFillAmmount);

        Press(KeyCode.Escape);
        Press(KeyCode.Backspace, 1);
        Assert.Equal(FSM.State.GameOver, State);
        AssertNoErrors();
    }

    // B16: a mid-boss battle won: after the victory the fallen boss's drop is announced (x 5 for a mid-boss) and Return puts
    // the 5 in the bag; the battle then ends in the node world with its event done, and the mid-boss is counted.
    [Fact]
    public void VictoryGivesTheDropAndCountsTheBoss()
    {
        var ore = Item<MineralData>("Materials/CopperOre");
        var combat = Fight("OdritumBoss");
        combat.bossBattle = combat.isMidBoss = true;
        var board = StartBattle(combat, "Berani");
        Assert.True(board.boss && board.midBoss && board.notShadowBoss);

        board.activeEnemies[0].stats.hp = 0;
        StepUntil(() => board.GCP.victoryMode);
        var message = board.battleInterfaceInstance.transform.Find("TreasureMessage");
        StepUntil(() => message.gameObject.activeSelf, 600);
        Assert.Equal(LocalizedText.LocalizeCode("IT_COPPER") + " x 5", TextAt(message, "Text"));
        Press(KeyCode.Return);
        Assert.Equal(5, Count(GameInfo.current.playerInventory, ore));
        StepUntil(() => State == FSM.State.NodeWorld, 900);
        Assert.Equal((0, 1), (GameInfo.current.bossesCounter.bosses, GameInfo.current.bossesCounter.midBosses));
        Assert.True(Here.myExecutedEvents[0]);
        AssertNoErrors();
    }

    // B17: a battle that levels the party up (level node 3): after the victory the level-up screen shows Berani's new
    // values and what the level unlocks (a skill branch, a passive); Return hurries it, Return again closes it, and back in
    // the node world the level is in his tree: stats raised, his first skill branch available.
    [Fact]
    public void BattleLevelUpAddsTheLevelToTheTree()
    {
        var combat = Fight("Melkonet");
        combat.activateLevelUp = true;
        combat.levelToAdd = 3;
        var board = StartBattle(combat, "Berani");
        var stats = StatsGameObject.current.beraniStats;
        Assert.Equal((9, 110f, false), (stats.attack, stats.hpMax, stats.tree.SkillAvailable(0, Skill.SkillToken.Peon)));

        board.activeEnemies[0].stats.hp = 0;
        StepUntil(() => GameObject.Find("LevelUpPortrait(Clone)") != null, 900);
        var portrait = GameObject.Find("LevelUpPortrait(Clone)").GetComponent<LevelUpPortrait>();
        Assert.Equal(LocalizedText.LocalizeCode("UNLOCK_SKBR"), portrait.isUnlocked[0].text);
        Assert.Equal(LocalizedText.LocalizeCode("UNLOCK_PAS"), portrait.isUnlocked[1].text);
        Press(KeyCode.Return);
        StepUntil(() => portrait.everythingShown, 120);
        Assert.Equal("10", TextAt(portrait.transform, "Stat (0)/Value (0)"));
        Engine.Step(5);
        Press(KeyCode.Return);
        StepUntil(() => State == FSM.State.NodeWorld, 900);
        Assert.Equal((10, 120f, true), (stats.attack, stats.hpMax, stats.tree.SkillAvailable(0, Skill.SkillToken.Peon)));
        AssertNoErrors();
    }

    // Level node 3 gives Stalos his first passive, the thrown dagger: with the Melkonet two tiles ahead, his attack key
    // throws a dagger (one of his three) that flies over the free tile into it.
    [Fact]
    public void StalosThrowsHisDaggerAtTheEnemyTwoTilesAhead()
    {
        var board = StartBattle(Fight("Melkonet"), "Stalos");
        var stalos = (StalosController)board.activeAllies[0];
        var melkonet = board.activeEnemies[0];
        stalos.stats.tree.AddLevel(3);
        stalos.stats.tempStats.aim = 100;
        StepUntil(() => melkonet.moving.posY == stalos.moving.posY && melkonet.moving.posX == stalos.moving.posX + 2);
        Press(KeyCode.D, 30);
        Assert.True(melkonet.stats.hp < melkonet.stats.hpMax);
        Assert.Equal(2, stalos.skillSet.currentAmmo);
        AssertNoErrors();
    }

    // Level node 3 gives Galina her recreation (J, in synchrony with herself) and the passive that may make it heal twice:
    // among her recreations, one shows two numbers over her at once.
    [Fact]
    public void GalinaRecreationSometimesHealsTwice()
    {
        var board = StartBattle(Fight("Dummie"), "Galina");
        var galina = (GalinaController)board.activeAllies[0];
        galina.stats.tree.AddLevel(3);
        int Numbers() => UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "DamageNumbers(Clone)");
        int heals = 0;
        for (int i = 0; i < 12 && heals < 2; i++)
        {
            StepUntil(() => !galina.moving.isPerformingAction);
            galina.stats.hp = 30;
            SyncWithHerself(galina, 1);
            UseSkill(KeyCode.J, 1);
            int shown = Numbers();
            StepUntil(() => galina.stats.hp > 30, 60);
            heals = Numbers() - shown;
        }
        Assert.Equal(2, heals);
        AssertNoErrors();
    }

    // Level node 4 gives Galina her recreation minus (K): her blows synchronise her with the training dummy and, with the
    // Reina token, the recreation raises on it a negative throne of its synchrony level (1), not of her own with herself (0).
    [Fact]
    public void GalinaReinaRecreationMinusRaisesAThroneOfTheEnemySyncLevel()
    {
        var board = StartBattle(Fight("Dummie"), "Galina");
        var galina = (GalinaController)board.activeAllies[0];
        galina.stats.tree.AddLevel(4);
        StatsGameObject.current.galinaStats.equipedTokens[1] = Skill.SkillToken.Reina;
        var dummie = WalkToEnemy(board, galina);
        var key = galina.moving.facingRight ? KeyCode.D : KeyCode.A;
        StepUntil(() =>
        {
            if (Time.frameCount % 30 == 0 && !galina.moving.isPerformingAction) InputFeed.Press(key);
            return galina.enemySyncLevel.Count > 0 && galina.enemySyncLevel[0] == 1;
        }, 600);
        StepUntil(() => !galina.moving.isPerformingAction);
        UseSkill(KeyCode.K, 40);
        var throne = galina.negativeThrones[0].GetComponent<GalinaSkill_ThroneController>();
        Assert.Equal((dummie, 1), (throne.myTarget, throne.mySynch));
        AssertNoErrors();
    }

    // Level node 3 gives Berani the passive that may double the energy a blow gives him: emptied before each of his blows
    // on the Melkonet, he once has 2 after one.
    [Fact]
    public void BeraniBlowSometimesGivesDoubleEnergy()
    {
        var board = StartBattle(Fight("Melkonet"), "Berani");
        var berani = board.activeAllies[0];
        berani.stats.tree.AddLevel(3);
        berani.stats.tempStats.aim = 100;
        WalkToEnemy(board, berani);
        var key = berani.moving.facingRight ? KeyCode.D : KeyCode.A;
        StepUntil(() =>
        {
            if (Time.frameCount % 40 == 0) { berani.stats.energy = 0; InputFeed.Press(key); }
            return berani.stats.energy == 2;
        }, 1200);
        AssertNoErrors();
    }

    // Galina's attack key pressed again in each swing carries on her combo: her second blow lands on the training dummy
    // too, and there the combo ends; her level node 1 gives her combo a third blow.
    [Fact]
    public void GalinaComboLandsItsBlowsAndGrowsWithHerLevel()
    {
        var board = StartBattle(Fight("Dummie"), "Galina");
        var galina = (GalinaController)board.activeAllies[0];
        var dummie = WalkToEnemy(board, galina);
        var key = galina.moving.facingRight ? KeyCode.D : KeyCode.A;
        int Combo()
        {
            int blows = 0;
            float hp = dummie.stats.hp;
            galina.stats.tempStats.aim = 100;
            StepUntil(() => !galina.moving.isPerformingAction && galina.cdts.AttackCDT <= 0);
            InputFeed.Press(key);
            StepUntil(() =>
            {
                if (dummie.stats.hp < hp) { blows++; hp = dummie.stats.hp; }
                bool swinging = !galina.animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState");
                if (swinging && !galina.initAttack && Time.frameCount % 6 == 0) InputFeed.Press(key);
                return blows > 0 && !galina.moving.isPerformingAction && !galina.animador.GetBool("ContinueCombo");
            });
            return blows;
        }
        Assert.Equal(2, Combo());
        galina.stats.tree.AddLevel(1);
        Assert.Equal(3, Combo());
        AssertNoErrors();
    }

    // Galina's level node 5 gives her self recreation (L) and a second synchrony level with herself: J held brings her to
    // it, and L then memorizes the tile she stands on.
    [Fact]
    public void GalinaMemorizesHerTileAtHerSecondSynchronyLevel()
    {
        var board = StartBattle(Fight("Dummie"), "Galina");
        var galina = (GalinaController)board.activeAllies[0];
        galina.stats.tree.AddLevel(5);
        SyncWithHerself(galina, 2);
        UseSkill(KeyCode.L, 40);
        Assert.True(galina.skillSet.TileMemorized);
        AssertNoErrors();
    }

    // B20: in a battle with the mirror machine, the fallen enemies are not a victory while the mirror's light misses the
    // light pillar (on its tile, dark); Berani strikes the mirror round (45 degrees a blow) until its beam runs up its column
    // onto the pillar, which lights up: the puzzle is complete and the battle is won.
    [Fact]
    public void MirrorPuzzleMustBeSolvedToWin()
    {
        var combat = Fight("Melkonet");
        combat.instantiateMachine = true;
        combat.machine = (GameObject)Resources.Load("Battle/Effects/BattleMirrorMaster");
        var board = StartBattle(combat, "Berani");
        var berani = board.activeAllies[0];
        var master = board.machineInstance.GetComponent<BattleMirrorMasterController>();
        var pilar = (LightPilarController)board.tiles[3, 4].refGaOb.GetComponent<CharacterController>();
        board.activeEnemies[0].stats.hp = 0;
        StepUntil(() => board.numEnemy == 0);
        Engine.Step(120);
        Assert.False(master.puzzleCompleted);
        Assert.False(pilar.activated);
        Assert.True(pilar.animador.GetCurrentAnimatorStateInfo(0).IsName("PilarOff"));
        Assert.False(board.GCP.victoryMode);

        StepUntil(() =>
        {
            bool busy = berani.moving.isMoving || berani.moving.isPerformingAction;
            if (!busy && Time.frameCount % 10 == 0) InputFeed.Press(KeyCode.DownArrow);
            return berani.moving.posY == 0 && !busy;
        });
        Press(KeyCode.D, 30);
        Assert.True(master.puzzleCompleted);
        Assert.True(pilar.activated);
        Assert.True(pilar.animador.GetCurrentAnimatorStateInfo(0).IsName("PilarOn"));
        StepUntil(() => board.GCP.victoryMode);
        StepUntil(() => State == FSM.State.NodeWorld, 900);
        AssertNoErrors();
    }

    // B20: a must-win battle against the garden heart (whose blows do no harm) is won once the heart has taken ten.
    [Fact]
    public void MustWinGardenHeartFightEndsAfterTenBlows()
    {
        var combat = Fight("GardenHeart");
        combat.loruncMUSTWin = true;
        var board = StartBattle(combat, "Berani");
        var berani = board.activeAllies[0];
        var heart = (GardenHeartController)WalkToEnemy(board, berani);
        var key = berani.moving.facingRight ? KeyCode.D : KeyCode.A;
        StepUntil(() =>
        {
            if (Time.frameCount % 40 == 0) InputFeed.Press(key);
            Assert.True(heart.readyToWin || !board.GCP.victoryMode);
            return board.GCP.victoryMode;
        }, 1200);
        StepUntil(() => State == FSM.State.NodeWorld, 900);
        AssertNoErrors();
    }

    // B21: typed in battle, the code "imooetsnres" turns the developer mode on, whose F8 fells every enemy on the board.
    [Fact]
    public void CheatCodeModeFellsTheEnemiesWithF8()
    {
        var board = StartBattle(Fight("Melkonet", "Melkonet"), "Berani");
        Press(KeyCode.F8, 2);
        Assert.All(board.activeEnemies, e => Assert.True(e.stats.hp > 0));
        foreach (char c in "imooetsnres") Press((KeyCode)c, 2);
        Press(KeyCode.F8, 2);
        Assert.All(board.activeEnemies, e => Assert.Equal(0f, e.stats.hp));
        StepUntil(() => State == FSM.State.NodeWorld, 900);
        AssertNoErrors();
    }

    // The nodes of the level tree past the first branch unlock the other two: Berani's skill keys K and L (with the skill
    // mode key), which do nothing before, then start the skills of branches 2 and 1 beside the Melkonet. K's sharp eye
    // spends its energy and answers the Melkonet's next hit on him with damage; L held charges the jump (3 energy a step),
    // let go after the first step it stops at the second and the jump damages the Melkonet beside.
    [Fact]
    public void LevelsUnlockTheOtherSkillBranches()
    {
        var board = StartBattle(Fight("Melkonet"), "Berani");
        var berani = (BeraniController)board.activeAllies[0];
        berani.stats.energy = 3;
        UseSkill(KeyCode.K);
        Assert.Equal(3, berani.stats.energy);

        berani.stats.tree.AddLevel(4);
        berani.stats.tree.AddLevel(5);
        berani.stats.tempStats.aim = 100;
        var melkonet = WalkToEnemy(board, berani);
        berani.stats.energy = 3;
        UseSkill(KeyCode.K);
        Assert.Equal(1, berani.stats.energy);
        StepUntil(() => !berani.moving.isPerformingAction);
        float hp = melkonet.stats.hp, own = berani.stats.hp;
        StepUntil(() => berani.stats.hp < own, 1200);
        Assert.True(melkonet.stats.hp < hp);

        StepUntil(() => !berani.moving.isPerformingAction);
        melkonet = WalkToEnemy(board, berani);
        berani.stats.energy = 12;
        hp = melkonet.stats.hp;
        InputFeed.Hold(KeyCode.LeftShift);
        InputFeed.Hold(KeyCode.L);
        StepUntil(() => berani.skillSet.ChargedJumpStep == 1, 60);
        InputFeed.Release(KeyCode.L);
        InputFeed.Release(KeyCode.LeftShift);
        StepUntil(() => berani.skillSet.ChargedJumpStep == 0, 120);
        Assert.Equal(6, berani.stats.energy);
        Assert.True(melkonet.stats.hp < hp);
        Assert.False(berani.animador.GetBool("ChargedJump"));
        AssertNoErrors();
    }

    // B13: with the ultimate unlocked (level 2) and the bar full, Galina's ultimate key empties it and pauses the battle
    // for her banner, then brings Berani to her full synchrony; Berani's, immune while his banner shows, then strikes the
    // training dummy before him. After each the battle goes on.
    [Fact]
    public void GalinaAndBeraniUltimatesRunAndTheBattleGoesOn()
    {
        var board = StartBattle(Fight("Dummie"), () =>
        {
            StatsGameObject.current.galinaStats.tree.AddLevel(2);
            StatsGameObject.current.beraniStats.tree.AddLevel(2);
        }, "Galina", "Berani");
        var galina = (GalinaController)Ally(board, "Galina");
        var berani = Ally(board, "Berani");
        var bar = ArtisticVariablesController.current.GetComponent<Ultimates_Variables>();
        bar.UltimateBarFillAmmount = 100;
        UseSkill(KeyCode.I);
        Assert.Equal(0f, bar.UltimateBarFillAmmount);
        Assert.True(board.GCP.gamePaused);
        StepUntil(() => !board.GCP.gamePaused, 300);
        Engine.Step(60);
        Assert.Same(berani, galina.allySyncTargets[2]);
        Assert.Equal(galina.stats.tree.GetMaxSyncLevel(), galina.allySyncLevel[2]);

        SwitchTo(berani);
        var dummie = WalkToEnemy(board, berani);
        float hp = dummie.stats.hp;
        bar.UltimateBarFillAmmount = 100;
        UseSkill(KeyCode.I);
        Assert.True(berani.inmune && board.GCP.gamePaused);
        StepUntil(() => !berani.inmune, 300);
        Assert.False(board.GCP.gamePaused);
        Assert.Equal(0f, bar.UltimateBarFillAmmount);
        Assert.True(dummie.stats.hp < hp);
        AssertNoErrors();
    }

    // B10: a Gorien's tackle stuns Stalos, out of the player's hands while it lasts; the stun wears off and his attack key
    // strikes again.
    [Fact]
    public void StunnedCharacterRecoversAndActsAgain()
    {
        var board = StartBattle(Fight("Gorien", "Gorien"), "Stalos");
        var stalos = Ally(board, "Stalos");
        StepUntil(() => stalos.conds.stun != null, 3600);
        Assert.False(stalos.moving.controllableCharacter);
        StepUntil(() =>
        {
            foreach (Transform m in board.transform)
                if (m.name == "BattleEffectMessage(Clone)" && m.Find("TextMeshPro Text").GetComponent<TMPro.TextMeshProUGUI>().text == "Stunned") return true;
            return false;
        }, 60);
        StepUntil(() => stalos.conds.stun == null, 900);
        Assert.True(stalos.moving.controllableCharacter);
        var gorien = WalkToEnemy(board, stalos);
        var key = stalos.moving.facingRight ? KeyCode.D : KeyCode.A;
        float hp = gorien.stats.hp;
        StepUntil(() => { if (Time.frameCount % 30 == 0) InputFeed.Press(key); return gorien.stats.hp < hp; }, 600);
        AssertNoErrors();
    }

    // B18: a battle tutorial's ShowPopup line puts the resurrect UI over its character in tutorial mode, its text the
    // line's localized code.
    [Fact]
    public void TutorialPopupShowsOverItsCharacter()
    {
        var script = new TextAsset("Spawn(\"Berani\", 1, 2)\nSpawn(\"Gorien\", 6, 2)\nShowPopup(\"Berani\", \"OI_G7L5\", \"Attack\")\nWaitTime(60)");
        NewGame("Berani", new Zone("Zone", 1, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            z[0, 1].myEvents.Add(Asset<Event_TutorialCombat>(e => e.tutorialScript = script));
        }));
        Press(KeyCode.Return);
        ResurrectUIBillboard popup = null;
        StepUntil(() => (popup = UnityEngine.Object.FindObjectOfType<ResurrectUIBillboard>()) != null, 900);
        Engine.Step(5);
        Assert.Equal("Berani", popup.transform.parent.tag);
        Assert.True(popup.tutorialMode);
        Assert.Equal(LocalizedText.LocalizeCode("OI_G7L5"), TextAt(popup.transform, "Text"));
        AssertNoErrors();
    }
}
