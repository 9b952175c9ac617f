using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Enemy AI on the battle board (one test per enemy family): a world node's Event_Combat opens the board with Berani
// against the enemy; left alone, the enemy's AI chooses and uses a skill, seen in its effect on the board.
public class EnemyTests : TestWorld
{
    // Berani alone steps onto the fight against the enemy (`set` gives the event's other settings: boss fight, board
    // size...). Returns the board once the characters are on it.
    static BoardController BattleVs(string enemy, Action<Event_Combat> set = null)
    {
        var fight = Fight(enemy);
        // Runs before EnterBattle so that board size and boss settings apply to the board being
        // built.
        set?.Invoke(fight);
        return EnterBattle(fight);
    }

    // A boss fight on a board of the bosses' size.
    static void Boss(Event_Combat c) { c.bossBattle = true; c.useCustomGridDimension = true; c.gridXDimension = 12; c.gridYDimension = 7; }

    // Presses the arrow key that moves the party member one tile towards x, y: along x unless someone stands in the way,
    // then along y (off its row if it is already on the target's).
    static void StepTowards(CharacterController ally, int x, int y)
    {
        int dx = Math.Sign(x - ally.moving.posX), dy = Math.Sign(y - ally.moving.posY);
        var board = ally.board;
        // Goes along x only if the next tile that way is free, otherwise along y. On the target's
        // own row with the x tile blocked, it sidesteps up if that tile is free, else down. Each
        // call presses at most one key; it presses none when already on the target.
        if (dx != 0 && board.freeTile(ally.moving.posX + dx, ally.moving.posY)) InputFeed.Press(dx > 0 ? KeyCode.RightArrow : KeyCode.LeftArrow);
        else if (dy != 0) InputFeed.Press(dy > 0 ? KeyCode.UpArrow : KeyCode.DownArrow);
        else if (dx != 0) InputFeed.Press(board.freeTile(ally.moving.posX, ally.moving.posY + 1) ? KeyCode.UpArrow : KeyCode.DownArrow);
    }

    // Presses the key that brings the party member beside x, y in its row, then the attack key towards it.
    static void Strike(CharacterController ally, int x, int y)
    {
        // -1 means standing left of the target, at x - 1. Berani approaches from the left when it
        // is left of the target or in its column, otherwise from the right.
        int side = ally.moving.posX <= x ? -1 : 1;
        // Only the board's bounds are checked here, not whether that tile is free. A target in
        // column 0 is therefore always struck from column 1.
        if (!ally.board.ValidTile(x + side, y)) side = -side;
        // D is pressed when standing left of the target, A when standing right of it.
        if (ally.moving.posX == x + side && ally.moving.posY == y) InputFeed.Press(side < 0 ? KeyCode.D : KeyCode.A);
        else StepTowards(ally, x + side, y);
    }

    // Steps the battle until the condition holds (at most a minute of play).
    static void PlayUntil(Func<bool> condition) { StepUntil(condition, 3600); }

    // Far from Berani, the Germaspora burrows and comes up beside it, then blows its poisonous spores at it.
    [Fact]
    public void GermasporaBurrowsToItsTargetAndPoisonsIt()
    {
        var board = BattleVs("Germaspora");
        var berani = board.activeAllies[0];
        var germaspora = (GermasporaController)board.activeEnemies[0];
        // More than 2 tiles apart at the start, so reaching Berani needs the burrow.
        Assert.True(germaspora.CalculateDistance(berani) > 2);
        PlayUntil(() => StatsGameObject.current.beraniConds.poison != null);
        Assert.Equal(0, germaspora.CalculateDistance(berani));
        Assert.True(germaspora.EsporigeneSpawn.GetComponentInChildren<ParticleSystem>().isPlaying);
        AssertNoErrors();
    }

    // Alone on the board, the Gorien calls its pack (the call's effect shows where it stands) and a second Gorien, one that cannot
    // call again, joins the fight and sets off towards Berani.
    [Fact]
    public void GorienCallsThePack()
    {
        var board = BattleVs("Gorien");
        PlayUntil(() => board.activeEnemies.Count == 2);
        Assert.True(GameObject.Find("CallOfThePack(Clone)") != null);
        var pack = board.activeEnemies[1].GetComponent<CharacterMoving>();
        Assert.False(((GorienController)board.activeEnemies[1]).canCallOtherGoriens);
        int x = pack.posX, y = pack.posY;
        PlayUntil(() => pack.posX != x || pack.posY != y);
        AssertNoErrors();
    }

    // The Laushani faces Berani and, once it is in the cone before it, breathes fire at it (the flames show at its hammer's
    // tip): Berani is hurt.
    [Fact]
    public void LaushaniBreathesFireAtBerani()
    {
        var board = BattleVs("Laushani");
        var berani = board.activeAllies[0];
        var laushani = board.activeEnemies[0];
        PlayUntil(() => laushani.animador.GetCurrentAnimatorStateInfo(0).IsName("LaushaniDrivalBreath"));
        // Health is taken once the breath starts, and compared after it ends.
        float hp = berani.stats.hp;
        PlayUntil(() => laushani.animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"));
        Assert.True(berani.stats.hp < hp);
        Assert.True(laushani.transform.Find("HammerTip/Flamethrower(Clone)") != null);
        AssertNoErrors();
    }

    // Beside Berani, the Lorunc springs back from it, then opens a portal and splits into four glitches that land as fire
    // shadows: itself on one of four tiles, three shadows on the others, all taken on the board.
    [Fact]
    public void LoruncSplitsIntoFireShadows()
    {
        var board = BattleVs("Lorunc");
        var lorunc = (LoruncController)board.activeEnemies[0];
        PlayUntil(() => UnityEngine.Object.FindObjectsOfType<LoruncShadowController>().Length == 3);
        // One more frame before the tiles and the animator are read.
        Engine.Step();
        var shadows = UnityEngine.Object.FindObjectsOfType<LoruncShadowController>();
        Assert.True(lorunc.animador.GetCurrentAnimatorStateInfo(0).IsName("Lorunc_FireShadow_A"));
        Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<MultiplicacionProjectilePS>().Length);   // the glitches that carried them
        Assert.All(shadows, s => Assert.Same(s.gameObject, board.tiles[s.positionX, s.positionY].refGaOb));
        Assert.Same(lorunc.gameObject, board.tiles[lorunc.moving.posX, lorunc.moving.posY].refGaOb);
        AssertNoErrors();
    }

    // The Odritum boss stands beyond the board's right edge, holding its last column; once no one has come near it for a
    // while it brings rocks down on the board: they fall on their tiles, each breaking up where it lands.
    [Fact]
    public void OdritumBossBringsRocksDownOnTheBoard()
    {
        var board = BattleVs("OdritumBoss", Boss);
        var berani = board.activeAllies[0];
        var odritum = board.activeEnemies[0];
        // Column 11 is the last of 12, and row 3 is the middle of rows 0 to 6.
        Assert.Equal((11, 3), (odritum.moving.posX, odritum.moving.posY));
        for (int y = 0; y < 7; y++) Assert.Same(odritum.gameObject, board.tiles[11, y].refGaOb);
        float hp = berani.stats.hp;
        PlayUntil(() => UnityEngine.Object.FindObjectsOfType<OdritumBossFallingRockController>().Length > 0);
        // This is waited for only after a rock exists, since the count is already zero before any
        // fall.
        PlayUntil(() => UnityEngine.Object.FindObjectsOfType<OdritumBossFallingRockController>().Length == 0);
        Assert.True(GameObject.Find("RockImpact(Clone)") != null);
        Assert.True(berani.stats.hp < hp);
        AssertNoErrors();
    }

    // The Germaspora boss settles in the middle of the board, holding the tiles around it, and brings up three Germasporas.
    // Berani, led by the keys, strikes it from beside that ring until it falls: the ring is freed with it.
    [Fact]
    public void GermasporaBossHoldsTheMiddleWithItsBrood()
    {
        var board = BattleVs("GermasporaBoss", Boss);
        var berani = board.activeAllies[0];
        var germaspora = board.activeEnemies[0];
        PlayUntil(() => board.activeEnemies.Count == 4);
        Assert.All(board.activeEnemies.GetRange(1, 3), g => Assert.Equal(("Germaspora", false), (g.tag, g.boss)));
        // The ring is the 3 × 3 block of columns 5 to 7 and rows 2 to 4, around (6, 3).
        for (int x = 5; x < 8; x++) for (int y = 2; y < 5; y++) Assert.Same(germaspora.gameObject, board.tiles[x, y].refGaOb);
        PlayUntil(() =>
        {
            // Keys are pressed only every tenth frame, which gives each step or blow time to play
            // out. Tile (5, 3) is the ring's left middle tile.
            if (Time.frameCount % 10 == 0) Strike(berani, 5, 3);
            return germaspora.moving.death;
        });
        for (int x = 5; x < 8; x++) for (int y = 2; y < 5; y++) Assert.True(board.freeTile(x, y));
        AssertNoErrors();
    }

    // The Obbemex boss holds the board's right edge. Berani, at the top of his level tree and led by the keys, strikes it
    // from beside that edge: hurt below 75 % it jumps onto the middle of the board, holding the tiles around it, and once
    // its levitation is over it jumps onto the other edge. Berani strikes it there and in the middle until it falls.
    [Fact]
    public void ObbemexBossJumpsFromEdgeToMiddleToEdge()
    {
        var board = BattleVs("ObbemexBoss", Boss);
        var berani = board.activeAllies[0];
        var obbemex = board.activeEnemies[0];
        berani.stats.tree.AddLevelList(new[] { 1, 2, 3, 4, 5 });
        for (int y = 0; y < 7; y++) Assert.Same(obbemex.gameObject, board.tiles[11, y].refGaOb);
        PlayUntil(() =>
        {
            if (Time.frameCount % 10 == 0) Strike(berani, obbemex.moving.posX, 3);
            // Column 6 is the middle ring's centre on the 12-column board and marks the jump.
            return obbemex.moving.posX == 6;
        });
        Assert.True(obbemex.stats.hp < 0.75f * obbemex.stats.hpMax);
        for (int x = 5; x < 8; x++) for (int y = 2; y < 5; y++) Assert.Same(obbemex.gameObject, board.tiles[x, y].refGaOb);
        for (int y = 0; y < 7; y++) Assert.True(board.freeTile(11, y));
        PlayUntil(() => obbemex.moving.posX == 0);
        for (int y = 0; y < 7; y++) Assert.Same(obbemex.gameObject, board.tiles[0, y].refGaOb);
        PlayUntil(() =>
        {
            // In the middle the boss holds columns 5 to 7, so Berani aims at column 5 and stands
            // in column 4. On an edge it aims at the edge column itself.
            if (Time.frameCount % 10 == 0) Strike(berani, obbemex.moving.posX == 6 ? 5 : obbemex.moving.posX, 3);
            return obbemex.moving.death;
        });
        AssertNoErrors();
    }

    // One blow that takes the Obbemex boss from full health below half still makes it jump onto the middle of the board.
    [Fact]
    public void ObbemexBossHurtBelowHalfAtOnceJumpsOntoTheMiddle()
    {
        var board = BattleVs("ObbemexBoss", Boss);
        var obbemex = board.activeEnemies[0];
        // 40 % lies past both the 75 % jump mark and half health in a single change, without any
        // hits in between.
        obbemex.stats.hp = 0.4f * obbemex.stats.hpMax;
        PlayUntil(() => obbemex.moving.posX == 6);
        AssertNoErrors();
    }

    // The Sphrinx boss holds the board's right edge; after a while it takes a break: it flies up, brings rocks down on the
    // board and comes down on the other edge. Berani, led by the keys, turns the mirror in the middle of the board with
    // his blows until its light falls on the Sphrinx, which it fells.
    [Fact]
    public void SphrinxBossFliesToTheOtherEdgeAndFallsToTheMirrorsLight()
    {
        var board = BattleVs("SphrinxBoss", Boss);
        var berani = board.activeAllies[0];
        var sphrinx = board.activeEnemies[0];
        for (int y = 0; y < 7; y++) Assert.Same(sphrinx.gameObject, board.tiles[11, y].refGaOb);
        PlayUntil(() => sphrinx.moving.posX == 0);
        for (int y = 0; y < 7; y++) Assert.Same(sphrinx.gameObject, board.tiles[0, y].refGaOb);
        PlayUntil(() => UnityEngine.Object.FindObjectsOfType<OdritumBossFallingRockController>().Length > 0);
        // The Sphrinx can only be hurt once its immunity after the break has run out.
        PlayUntil(() => !sphrinx.inmune);
        // The last argument is the number of decimal places to which the two values must agree.
        Assert.Equal(-5f, sphrinx.transform.position.x, 3);
        PlayUntil(() =>
        {
            if (Time.frameCount % 10 == 0) Strike(berani, 6, 3);
            return sphrinx.moving.death;
        });
        AssertNoErrors();
    }

    // The Obbemex sucks in air and blows a frozen bubble onto the tile before it; Berani, walked onto that tile, is frozen.
    [Fact]
    public void ObbemexFrozenBubbleFreezesWhoStepsIn()
    {
        var board = BattleVs("Obbemex");
        var berani = board.activeAllies[0];
        var obbemex = (ObbemexController)board.activeEnemies[0];
        PlayUntil(() => obbemex.obbemexTrapInstance != null);
        Assert.True(GameObject.Find("SuckingAir(Clone)") != null);
        var bubble = obbemex.obbemexTrapInstance.GetComponent<BurbujaHeladaPS>();
        // The bubble lies one column ahead in the way the Obbemex faces. Facing left from (8, 3),
        // that is (7, 3).
        Assert.Equal((obbemex.moving.posX + (obbemex.moving.facingRight ? 1 : -1), obbemex.moving.posY), (bubble.myPosX, bubble.myPosY));
        PlayUntil(() =>
        {
            if (Time.frameCount % 10 == 0) StepTowards(berani, bubble.myPosX, bubble.myPosY);
            return StatsGameObject.current.beraniConds.freeze != null;
        });
        Assert.Equal((bubble.myPosX, bubble.myPosY), (berani.moving.posX, berani.moving.posY));
        AssertNoErrors();
    }

    // In its arena (17 columns, two of them walls on each side) Ivanquil's heart holds the middle and its hands come down on
    // Berani: the two-handed sweep hurts it, then a hand pools dark blood under it (its effect left on the board) that ails
    // it. Berani, walked into a portal of its side, comes out of the twin portal beyond the walls.
    [Fact]
    public void IvanquilHandsStrikeAndItsPortalsCarryAcross()
    {
        // 17 columns, so the middle column is 8, the heart's tile.
        var board = BattleVs("Ivanquil", c => { Boss(c); c.gridXDimension = 17; });
        var berani = board.activeAllies[0];
        var ivanquil = (IvanquilController)board.activeEnemies[0];
        Assert.Same(ivanquil.gameObject, board.tiles[8, 3].refGaOb);
        Assert.Equal("O", board.tiles[3, 0].typeContent);
        float hp = berani.stats.hp;
        PlayUntil(() => GameObject.Find("SangreOscura(Clone)") != null && berani.HasAnyAlteredState());
        Assert.True(berani.stats.hp < hp);

        Vector2 from = ivanquil.portalsCurrentPosition[0], to = ivanquil.portalsCurrentPosition[1];
        PlayUntil(() =>
        {
            // Steering stops once Berani is in column 3 or beyond, so no key is pressed after the
            // portal has carried it across.
            if (Time.frameCount % 10 == 0 && berani.moving.posX < 3) StepTowards(berani, (int)from.x, (int)from.y);
            // The portal positions are floats. Casting truncates them to tile indices.
            return berani.moving.posX == (int)to.x && berani.moving.posY == (int)to.y;
        });
        Engine.Step(60);
        // A tile's world x is its column times udW. The 60 steps before this give the move time to
        // finish.
        Assert.Equal(board.udW * to.x, berani.transform.position.x, 3);
        AssertNoErrors();
    }

    // With Berani ahead in its row, the Sphrinx flaps its wings (a random flap sound) and looses a tornado that runs along
    // the row and hurts Berani as it passes.
    [Fact]
    public void SphrinxTornadoRunsDownTheRow()
    {
        var board = BattleVs("Sphrinx");
        var berani = board.activeAllies[0];
        var sphrinx = board.activeEnemies[0];
        PlayUntil(() => UnityEngine.Object.FindObjectOfType<TornadoSphrinx>() != null);
        Assert.Equal(berani.moving.posY, sphrinx.moving.posY);
        Assert.True(sphrinx.GetComponent<AudioSource>().isPlaying);
        float hp = berani.stats.hp;
        PlayUntil(() => berani.stats.hp < hp);
        // The tornado's tile is its world x divided by udW and rounded. For example, 7.4 / 1.5 =
        // 4.93 gives column 5.
        Assert.Equal(berani.moving.posX, Mathf.RoundToInt(UnityEngine.Object.FindObjectOfType<TornadoSphrinx>().transform.position.x / board.udW));
        AssertNoErrors();
    }

    // The fire Black Knight charges its sword with fire: its fire shows and its blows turn piercing; then it comes to
    // Berani and its fiery combo hurts it.
    [Fact]
    public void BlackKnightChargesFireAndStrikes()
    {
        var board = BattleVs("BlackKnight");
        var berani = board.activeAllies[0];
        var knight = (BlackKnightController)board.activeEnemies[0];
        PlayUntil(() => knight.currentMode == BlackKnightController.BlackKnightMode.Fire);
        Assert.True(knight.transform.Find("Elements/Fire").gameObject.activeSelf);
        Assert.False(knight.transform.Find("Elements/None").gameObject.activeSelf);
        Assert.Equal(CharacterStats.DamageTypes.piercing, knight.stats.attackType);
        float hp = berani.stats.hp;
        PlayUntil(() => berani.stats.hp < hp);
        Assert.Equal(0, knight.CalculateDistance(berani));
        AssertNoErrors();
    }

    // The ice Valvathos throws its elemental ground onto its own tile (the throw shows at its hand), then steps off it;
    // Berani, walked onto the ground, is hurt and frozen, and the trap is spent.
    [Fact]
    public void ValvathosIceGroundFreezesWhoStepsOnIt()
    {
        var board = BattleVs("Valvathos");
        var berani = board.activeAllies[0];
        var valvathos = (ValvathosController)board.activeEnemies[0];
        PlayUntil(() => valvathos.elementalGroundInstance != null);
        Assert.True(valvathos.transform.Find("Hand/IceFloorThrow(Clone)") != null);
        var trap = valvathos.elementalGroundInstance.GetComponent<ValvathosTrapController>();
        Assert.Equal(ValvathosTrapController.ValvathosTrapType.Ice, trap.trapType);
        // Berani can only reach the trap tile once the Valvathos has stepped off it.
        PlayUntil(() => valvathos.moving.posX != trap.trapPositionX || valvathos.moving.posY != trap.trapPositionY);
        float hp = berani.stats.hp;
        // The tile is copied out because the trap compares equal to null once it is spent and
        // destroyed, and its fields can no longer be read then.
        var (x, y) = (trap.trapPositionX, trap.trapPositionY);
        PlayUntil(() =>
        {
            if (Time.frameCount % 10 == 0) StepTowards(berani, x, y);
            // Unity's overloaded equality makes a destroyed component equal null, so this waits
            // for the trap to be used up.
            return trap == null;
        });
        Assert.Equal((x, y), (berani.moving.posX, berani.moving.posY));
        Assert.NotNull(StatsGameObject.current.beraniConds.freeze);
        Assert.True(berani.stats.hp < hp);
        AssertNoErrors();
    }

    // The Quivaluin binds Berani through its seventh gate (the sync balls show on Berani), comes beside it and casts
    // Destiny on the bound one: Berani is left with 1 hp, the bond spent.
    [Fact]
    public void QuivaluinBindsBeraniAndCastsDestiny()
    {
        var board = BattleVs("Quivaluin");
        var berani = board.activeAllies[0];
        var quivaluin = board.activeEnemies[0];
        PlayUntil(() => berani.quivaluinSynced);
        Assert.True(berani.transform.Find("QuivaluinSyncBalls(Clone)") != null);
        PlayUntil(() => berani.stats.hp == 1);
        Assert.Equal(0, quivaluin.CalculateDistance(berani));
        Assert.False(berani.quivaluinSynced);
        Assert.True(GameObject.Find("QuivaluinDestinyHit(Clone)") != null);
        AssertNoErrors();
    }

    // The Proguros sets its two ice machines on the board's top row, comes beside Berani and dashes through it and back
    // (its dash effect on it): Berani is hurt. Then Berani, walked beside a machine, works it: both raise their ice walls
    // down their columns.
    [Fact]
    public void ProgurosDashesAndItsMachinesRaiseIceWalls()
    {
        var board = BattleVs("Proguros");
        var berani = board.activeAllies[0];
        var proguros = board.activeEnemies[0];
        Assert.Equal(("M", "M"), (board.tiles[3, 4].typeContent, board.tiles[5, 4].typeContent));
        PlayUntil(() => proguros.animador.GetCurrentAnimatorStateInfo(0).IsName("ProgurosDash"));
        float hp = berani.stats.hp;
        // The column is taken as the dash starts. Ending back on it shows the Proguros dashed
        // through and returned.
        int x = proguros.moving.posX;
        PlayUntil(() => proguros.animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"));
        Assert.True(berani.stats.hp < hp);
        Assert.Equal(board.udW * x, proguros.transform.position.x, 3);
        Assert.True(proguros.transform.Find("ProgurosDash(Clone)") != null);

        PlayUntil(() =>
        {
            if (Time.frameCount % 10 == 0) StepTowards(berani, 2, 4);
            // K must only be pressed after Berani has stopped on (2, 4), the tile beside the
            // machine at (3, 4).
            return berani.moving.posX == 2 && berani.moving.posY == 4 && !berani.moving.isMoving;
        });
        Press(KeyCode.K, 2);
        var machines = UnityEngine.Object.FindObjectsOfType<ProgurosMachineController>();
        Assert.All(machines, m => Assert.True(m.activated));
        // Rows 0 to 3 lie below the machines on row 4.
        for (int y = 0; y < 4; y++) Assert.Equal(("O", "O"), (board.tiles[3, y].typeContent, board.tiles[5, y].typeContent));
        AssertNoErrors();
    }

    // The Ardalia boss sets her two gongs on the board's sides and sings the aria of synchrony at Berani (its note flies to
    // Berani), then rains arrows over half the board: they fall on their tiles and one hurts Berani. Berani, walked
    // beside a gong, strikes it: Ardalia's song is broken (she flinches) and both gongs go to their cooldown.
    [Fact]
    public void ArdaliaSingsRainsArrowsAndHerGongBreaksTheSong()
    {
        var board = BattleVs("Ardalia", Boss);
        var berani = board.activeAllies[0];
        var ardalia = board.activeEnemies[0];
        Assert.Equal(("M", "M"), (board.tiles[0, 4].typeContent, board.tiles[11, 4].typeContent));
        PlayUntil(() => UnityEngine.Object.FindObjectOfType<Ardalia_SyncroniaProjectile_Effect>() != null);
        // 42 is half of the 12 × 7 = 84 tiles on a boss board, one arrow for each.
        PlayUntil(() => UnityEngine.Object.FindObjectsOfType<ArdaliaArrowRainController>().Length == 42);
        float hp = berani.stats.hp;
        PlayUntil(() => UnityEngine.Object.FindObjectsOfType<ArdaliaArrowRainController>().Length == 0);
        Assert.True(berani.stats.hp < hp);

        // Waits for the next aria, so the gong is struck while Ardalia sings.
        PlayUntil(() => UnityEngine.Object.FindObjectOfType<Ardalia_SyncroniaProjectile_Effect>() != null);
        // Only one press is given, so Berani's column must already lie beside a gong for this step
        // into row 4, the gongs' row, to put it in reach.
        InputFeed.Press(KeyCode.UpArrow);
        PlayUntil(() => berani.moving.posY == 4 && !berani.moving.isMoving);
        InputFeed.Press(KeyCode.A);
        PlayUntil(() => ardalia.animador.GetCurrentAnimatorStateInfo(0).IsName("DamagedState"));
        Assert.All(UnityEngine.Object.FindObjectsOfType<ArdaliaGongController>(), g => Assert.True(g.activated));
        AssertNoErrors();
    }

    // The garden heart keeps its allies: Berani, led by key presses, fells the Melkonet beside it; 30 s later the heart
    // brings a new one onto the board. (Blows don't hurt the heart.)
    [Fact]
    public void GardenHeartBringsItsFallenAllyBack()
    {
        var board = BattleVs("GardenHeart", c =>
        {
            c.useFixedEnemyParty = true;
            // The heart is enemyTypes[0] and comes first, so activeEnemies[1] is the Melkonet.
            c.enemyList = new List<GameObject> { c.enemyTypes[0], (GameObject)Resources.Load("Battle/Characters/MelkonetBattle") };
        });
        var berani = board.activeAllies[0];
        var heart = board.activeEnemies[0];
        var melkonet = board.activeEnemies[1];
        PlayUntil(() =>
        {
            if (Time.frameCount % 10 == 0) Strike(berani, melkonet.moving.posX, melkonet.moving.posY);
            return melkonet.moving.death;
        });
        Assert.Equal(new[] { heart }, board.activeEnemies);
        // 60 steps make one second, so 1740 steps are 29 s. The ally must still be gone then.
        Engine.Step(60 * 29);
        Assert.Single(board.activeEnemies);
        PlayUntil(() => board.activeEnemies.Count == 2);
        Assert.Equal("Melkonet", board.activeEnemies[1].tag);
        // The heart is still at full health.
        Assert.Equal(heart.stats.hpMax, heart.stats.hp);
        AssertNoErrors();
    }

    // Each wave waits its 30 s: Galina fells the Melkonet, then the one the heart brings back, and that one is not back
    // before 30 s either.
    [Fact]
    public void GardenHeartWaitsAgainBeforeTheNextWave()
    {
        var fight = Fight("GardenHeart");
        fight.useFixedEnemyParty = true;
        fight.enemyList = new List<GameObject> { fight.enemyTypes[0], (GameObject)Resources.Load("Battle/Characters/MelkonetBattle") };
        // Galina fights in place of Berani.
        var board = EnterBattle(fight, "Galina");
        var galina = board.activeAllies[0];
        for (int wave = 0; wave < 2; wave++)
        {
            // Read again on every wave, since the heart brings back a new object.
            var melkonet = board.activeEnemies[1];
            PlayUntil(() =>
            {
                if (Time.frameCount % 10 == 0) Strike(galina, melkonet.moving.posX, melkonet.moving.posY);
                return melkonet.moving.death;
            });
            // Same 29 s check, repeated after each wave so the delay is shown to restart.
            Engine.Step(60 * 29);
            Assert.Single(board.activeEnemies);
            // Waits until the new Melkonet has its movement set up, because the next wave reads
            // its position from moving.
            PlayUntil(() => board.activeEnemies.Count == 2 && board.activeEnemies[1].moving != null);  // the new one started
        }
        AssertNoErrors();
    }

    // The training dummy strikes the tiles around it every 1.5 s: Berani, walked beside it, takes its 30-point blows.
    [Fact]
    public void DummieStrikesAroundItself()
    {
        var board = BattleVs("Dummie");
        var berani = board.activeAllies[0];
        var dummie = board.activeEnemies[0];
        PlayUntil(() =>
        {
            if (Time.frameCount % 10 == 0) StepTowards(berani, dummie.moving.posX - 1, dummie.moving.posY);
            return berani.moving.posX == dummie.moving.posX - 1 && berani.moving.posY == dummie.moving.posY && !berani.moving.isMoving;
        });
        float hp = berani.stats.hp;
        PlayUntil(() => berani.stats.hp < hp);
        // The wait ends at the first drop, so exactly one blow is measured.
        Assert.Equal(30f, hp - berani.stats.hp);
        AssertNoErrors();
    }

    // A gatherable creature turns up on the board beside the fight (chance 100); it does nothing but take blows: Berani
    // fells it and it leaves its tile and its drop (copper ore) to the battle's spoils.
    [Fact]
    public void RecolectableEnemyFallsAndLeavesItsDrop()
    {
        var board = BattleVs("Melkonet", c =>
        {
            c.canSpawnRecolectable = true;
            c.chance = 100;
            c.recolectableEnemyToSpawn = (GameObject)Resources.Load("Battle/Characters/RecolectableBattle");
        });
        var berani = board.activeAllies[0];
        RecolectableEnemyController bland = null;
        // The assignment inside the condition keeps the creature once it is found.
        PlayUntil(() => (bland = UnityEngine.Object.FindObjectOfType<RecolectableEnemyController>()) != null);
        int x = bland.moving.posX, y = bland.moving.posY;
        Assert.Same(bland.gameObject, board.tiles[x, y].refGaOb);
        // It holds a tile but is not counted among the active enemies.
        Assert.DoesNotContain(bland, board.activeEnemies);
        PlayUntil(() =>
        {
            if (Time.frameCount % 10 == 0) Strike(berani, x, y);
            return bland.moving.death;
        });
        Assert.True(board.freeTile(x, y));
        // The list must hold the copper ore and nothing else.
        Assert.Equal(new[] { Item<ItemData>("Materials/CopperOre") }, board.GCP.itemsDropped);
        AssertNoErrors();
    }

    // Hurt to 80 %, the Proguros goes berserk; its blows then burst in fire (its fire hit shows on the board) and hurt Berani.
    // Berserk, it uses its other skills on Berani too (given the health to outlast them): its uppercut follows its punch,
    // it erupts the board's columns from an edge, dashes through Berani and back in fire, throws its fire ball and its
    // Kamehameha, each hurting Berani, and raises its fire shield: struck by Berani, the shield bursts one of its balls.
    [Fact]
    public void ProgurosBerserkBlowsBurnBerani()
    {
        var board = BattleVs("Proguros");
        var berani = board.activeAllies[0];
        var proguros = (ProgurosController)board.activeEnemies[0];
        // 80 % of full health is the berserk mark.
        proguros.stats.hp = proguros.stats.hpMax * 0.8f;
        // Enough health to outlast every skill checked below.
        berani.stats.hpMax = berani.stats.hp = 1000;
        PlayUntil(() => proguros.animador.GetCurrentAnimatorStateInfo(0).IsName("ProgurosBerserk"));
        int hits = 0;
        float hp = berani.stats.hp;
        PlayUntil(() =>
        {
            // Counts every live fire-hit object by name; a blow counts as burning only when a new
            // one appears in the same frame that Berani's health drops, so a hit left over from
            // earlier never passes the check.
            int n = Array.FindAll(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "ProgurosFireHit(Clone)").Length;
            bool burnt = n > hits && berani.stats.hp < hp;
            (hits, hp) = (n, berani.stats.hp);
            return burnt;
        });

        var skills = new[] { "ProgurosUppercut", "ProgurosFireDash", "ProgurosFireBall", "ProgurosKamehameha" };
        var landed = new HashSet<string>();
        PlayUntil(() =>
        {
            // Eruption has no animator state of its own here and is read from EruptionMode first,
            // which is why the set below can hold five names from four animation states.
            string skill = proguros.EruptionMode ? "Eruption" : Array.Find(skills, s => proguros.animador.GetCurrentAnimatorStateInfo(0).IsName(s));
            // Damage is credited to whichever skill is playing in the frame health drops; a drop
            // between skills is not counted.
            if (skill != null && berani.stats.hp < hp) landed.Add(skill);
            hp = berani.stats.hp;
            // Five means all four animated skills plus Eruption have hurt Berani, and the fire
            // shield must also be up before striking it.
            return landed.Count == 5 && proguros.transform.Find("ProgurosFireShield(Clone)") != null;
        });
        var shield = proguros.transform.Find("ProgurosFireShield(Clone)");
        // Snapshot of the shield's balls; losing any one of them ends the loop below.
        int balls = shield.childCount;
        PlayUntil(() =>
        {
            if (Time.frameCount % 10 == 0) Strike(berani, proguros.moving.posX, proguros.moving.posY);
            return shield.childCount < balls;
        });
        AssertNoErrors();
    }
}
