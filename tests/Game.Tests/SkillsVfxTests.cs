using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class SkillsVfxTests : TestWorld
{
    // Ardalia's Aria del Dolor through her SkillsVFX: the effect stands on the target, turned as Ardalia is, for 5 seconds.
    [Fact]
    public void AriaDolorEffectStandsOnItsTargetForItsTime()
    {
        ArdaliaSkillsVFX ardalia = null;
        Transform enemy = null;
        Engine.BuildScene(() =>
        {
            var board = Child(null, "Board").transform;
            ardalia = Child(board, "Ardalia", typeof(ArdaliaSkillsVFX)).GetComponent<ArdaliaSkillsVFX>();
            ardalia.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            enemy = Child(board, "Enemy").transform;
            enemy.position = new Vector3(5.12f, 0f, 2.56f);
            ardalia.ariasVFX = new GameObject[2];
            ardalia.ariasVFX[1] = new GameObject("AriaDolor");
        });
        Engine.Step(1);

        ardalia.SincronySkill(1, enemy);

        Transform effect = enemy.Find("AriaDolor(Clone)");
        Assert.True(effect != null);
        Assert.Equal(enemy.position, effect.position);
        Assert.Equal(90f, effect.eulerAngles.y, 3);
        int frames = Mathf.RoundToInt(5f / Engine.frameTime);
        Engine.Step(frames - 2);
        Assert.True(effect != null);
        Engine.Step(3);
        Assert.True(effect == null);
    }
}
