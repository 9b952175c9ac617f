using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Battle: a world node's fight opens the battle board (NewBattle3D) with Berani against a Melkonet; turns run until
// the enemy falls and the game is back in the node world. Also the damage rule, an enemy's AI skill and an altered state.
public class BattleTests : TestWorld
{
    BoardController board;
    CharacterController berani, melkonet;

    // Berani alone steps onto the node of the fight against a Melkonet, whose event opens the battle board.
    void StartBattle()
    {
        board = EnterBattle(Fight("Melkonet"));
        Assert.Equal(new IntVector3(0, 0, 1), Here.positionIndex);
        (berani, melkonet) = (board.activeAllies[0], board.activeEnemies[0]);
    }

    // A world enemy stands on the next node, whose fight (enemyEvent) comes before the node's own events: Berani, alone,
    // steps onto it and the battle opens with those events not yet run. Led by key presses, he walks to the Melkonet and
    // hits it until it falls while it fights back; the victory sequence ends the fight and brings the game back to the
    // node world, where the node's events run and the enemy is remembered dead.
    [Fact]
    public void BattleRunsUntilTheEnemyFallsAndReturnsToTheNodeWorld()
    {
        var zone = new Zone("Zone", 1, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            z[0, 1].myEvents.Add(Asset<Event_RecoverFullHP>());
            var preset = new PresetContainer(true);
            preset.preset.Add(new EnemyNode(null, null, new List<WorldNode> { z[0, 1] }) { battleInfo = Fight("Melkonet") });
            z.grid.GetComponent<GridInfo>().presets = new List<PresetContainer> { preset };
            Child(z.container, "Enemies", typeof(EnemyController)).GetComponent<EnemyController>().activePreset = new PresetContainer(true);
        });
        // A fixed seed makes the fight's random rolls repeat from run to run, which keeps it
        // within the frame limits below.
        UnityEngine.Random.InitState(3);
        NewGame("Berani", zone);
        Engine.Step();
        // After one frame the preset's enemy has put its fight on the node.
        Assert.NotNull(zone[0, 1].enemyEvent);

        Press(KeyCode.Return, 1);
        StepUntil(() => State == FSM.State.Battle);
        // The fight opens before the node's own events: the full-HP recovery has not run yet, so
        // the HP Berani lost at the end of the fight comes from the fight itself.
        Assert.False(zone[0, 1].myExecutedEvents[0]);
        Engine.Step();
        // The board is read as current one frame after the Battle state is entered.
        board = BoardController.currentBoard;
        (berani, melkonet) = (board.activeAllies[0], board.activeEnemies[0]);
        Assert.Equal(("Berani", "Melkonet", 1, 3), (berani.tag, melkonet.tag, berani.moving.posX, berani.moving.posY));

        StepUntil(() =>
        {
            if (melkonet.moving.death) return true;
            // A turn is played only every tenth frame, so the 6000-frame limit allows at most 600
            // of them; the Melkonet acts in between.
            if (Time.frameCount % 10 == 0) PlayTurn(berani, melkonet);
            return false;
        }, 6000);
        // HP ends at exactly 0. Hits were landed and Berani lost HP, so the Melkonet fought back.
        Assert.Equal((0, 0f), (board.numEnemy, melkonet.stats.hp));
        Assert.True(board.GCP.hitsExec > 0);
        Assert.True(berani.stats.hp < berani.stats.hpMax);
        Engine.Step();
        // The victory sequence starts on the frame after the death.
        Assert.True(board.GCP.victoryMode);

        StepUntil(() => State == FSM.State.NodeWorld, 1200);
        Settle();
        Assert.Equal(GameInfo.GameState.World, GameInfo.current.gameState);
        Assert.Null(GameObject.Find("NewBattle3D(Clone)"));
        Assert.Same(zone[0, 1], Here);
        // Only now has the node's recovery event run, and the node no longer holds the fight.
        Assert.True(zone[0, 1].myExecutedEvents[0]);
        Assert.Null(zone[0, 1].enemyEvent);
        Assert.True(zone.grid.GetComponent<GridInfo>().presets[0].preset[0].dead);
        Assert.False(NodeEventController.eventController.executingEvent);
        // The world avatar stands within 0.05 of the node again.
        Assert.True(From(GameObject.Find("BeraniWorld(Clone)"), Here) < 0.05f);
        AssertNoErrors();
    }

    // A hit is attack + weapon - defence, times the matrix of the defender's strength against the attack's type
    // (weak 1.5, neutral 1, strong 0.5; critical 2, 1.3, 0.8); an attack that fails its aim roll does nothing.
    [Fact]
    public void DamageFollowsDefenceAgainstTheTypeCriticalsAndMisses()
    {
        StartBattle();
        // Equal weapon bounds remove the damage roll, so each hit below is a fixed number: 21 + 4
        // - 9 = 16 before the matrix.
        melkonet.stats.tempStats.attack = 21;
        melkonet.stats.weaponMin = melkonet.stats.weaponMax = 4;
        Assert.Equal((9, CharacterStats.DamageTypes.piercing), (berani.stats.tempStats.defense, melkonet.stats.attackType));

        float Hit(CharacterStats.DamageStrengths defence, int aim, int critical)
        {
            berani.stats.defendType.piercing = defence;
            melkonet.stats.tempStats.aim = aim;
            melkonet.stats.tempStats.critical = critical;
            float before = berani.stats.hp;
            board.tileDamage(berani.moving.posX, berani.moving.posY, melkonet, false);
            return before - berani.stats.hp;
        }

        // The numbers below are 16 × 1 = 16, then weak and critical 16 × 2 = 32, then strong 16 ×
        // 0.5 = 8.
        Assert.Equal(16f, Hit(CharacterStats.DamageStrengths.Neutral, 100, 0));
        Assert.Equal(32f, Hit(CharacterStats.DamageStrengths.Weak, 100, 100));
        Assert.Equal(8f, Hit(CharacterStats.DamageStrengths.Strong, 100, 0));
        // 16 × 1.3 = 20.8 comes out as a whole 21.
        Assert.Equal(21f, Hit(CharacterStats.DamageStrengths.Neutral, 100, 100));
        Assert.Equal(0, board.GCP.missExec);
        // Aim 0 misses even with critical 100: no damage, and the miss counter goes from 0 to 1.
        Assert.Equal(0f, Hit(CharacterStats.DamageStrengths.Weak, 0, 100));
        Assert.Equal(1, board.GCP.missExec);
        AssertNoErrors();
    }

    // Left alone, the Melkonet comes next to Berani and, once its cooldown allows, chooses its charged sting: skill damage
    // and the poison of its type.
    [Fact]
    public void EnemyAIChoosesAndUsesItsSkill()
    {
        StartBattle();
        var conds = StatsGameObject.current.beraniConds;
        bool stung = false;
        StepUntil(() =>
        {
            // The sting's animation may be over by the time the poison lands, so any frame spent
            // in its state counts.
            stung |= melkonet.animador.GetCurrentAnimatorStateInfo(0).IsName("MelkonetChargedSting");
            return conds.poison != null;
        }, 1800);
        Assert.True(stung);
        Assert.Equal(0, melkonet.CalculateDistance(berani));   // side by side
        Assert.True(berani.stats.hp < berani.stats.hpMax);
        AssertNoErrors();
    }

    // An altered state from a tile effect changes the character's current values for its time, then wears off.
    [Fact]
    public void AlteredStateAppliesAndWearsOff()
    {
        StartBattle();
        var conds = StatsGameObject.current.beraniConds;
        // Weakness with 4 takes defence 9 down to 5.
        board.tileEffect(berani.moving.posX, berani.moving.posY, melkonet, CharacterConds.enumsStatus.weakness, 4, 0, 2f);
        Assert.NotNull(conds.weak);
        Assert.Equal(5, berani.stats.tempStats.defense);
        // The time given (2f) has not run out after 90 frames and has after 130, when defence is
        // back at 9.
        Engine.Step(90);
        Assert.Equal(5, berani.stats.tempStats.defense);
        Engine.Step(40);
        Assert.Null(conds.weak);
        Assert.Equal(9, berani.stats.tempStats.defense);
        AssertNoErrors();
    }

    // A boss's node that asks before its fight shows the boss prompt and waits; Return confirms and the boss fight starts.
    [Fact]
    public void BossNodeAsksBeforeItsFightStarts()
    {
        var fight = Fight("OdritumBoss");
        fight.bossBattle = fight.askBeforeLaunch = true;
        NewGame("Berani", new Zone("Zone", 1, 2, z => { z.Path(0, 0, NodeDirection.Forward); z[0, 1].myEvents.Add(fight); }));
        InputFeed.Press(KeyCode.Return);
        StepUntil(() => GameObject.Find("BossConfirmCanvas(Clone)") != null);
        var prompt = GameObject.Find("BossConfirmCanvas(Clone)");
        // After 120 frames without input, the prompt is still waiting and the game is still in the
        // node world.
        Engine.Step(120);
        Assert.Equal("A powerful enemy awaits. Fight?", TextAt(prompt.transform, "Text"));
        Assert.Equal(FSM.State.NodeWorld, State);
        Press(KeyCode.Return);
        // A destroyed Unity object equals null only through its == operator, which Assert.Null
        // does not use; the prompt closes on the same press.
        Assert.True(prompt == null);
        StepUntil(() => State == FSM.State.Battle);
        Engine.Step();
        Assert.True(BoardController.currentBoard.boss);
        Assert.Equal("Odritum", BoardController.currentBoard.activeEnemies[0].tag);
        AssertNoErrors();
    }
}
