using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class SkillsVfxTests : TestWorld
{
    // Ardalia's Aria de Angustia through the shipped ArdaliaBattle: her song synchronised with Berani, she sings the anguish
    // (ArdaliaSkills) and her SkillsVFX sets its effect on Berani, turned as Ardalia is, for 5 seconds.
    [Fact]
    public void AriaAngustiaEffectStandsOnItsTargetForItsTime()
    {
        var fight = Fight("Ardalia");
        fight.bossBattle = fight.useCustomGridDimension = true;
        (fight.gridXDimension, fight.gridYDimension) = (12, 7);
        var board = EnterBattle(fight);
        Transform berani = board.activeAllies[0].transform, ardalia = board.activeEnemies[0].transform, effect = null;
        StepUntil(() => (effect = berani.Find("ArdaliaAngustia(Clone)")) != null, 1800);
        Assert.Equal(berani.position, effect.position);
        Assert.Equal(ardalia.eulerAngles.y, effect.eulerAngles.y, 3);
        // With a frame time of 0.02 s this comes to 250 frames.
        int frames = Mathf.RoundToInt(5f / Engine.frameTime);
        // Stopping two frames short of the 5 seconds and then stepping three past them gives the
        // effect's end a frame of slack on either side.
        Engine.Step(frames - 2);
        Assert.True(effect != null);
        Engine.Step(3);
        Assert.True(effect == null);
    }
}
