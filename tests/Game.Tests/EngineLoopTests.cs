using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class EngineLoopTests : GameTest
{
    // A game behaviour gets Update from the frame loop, which starts its coroutine; the coroutine runs a step each frame.
    [Fact]
    public void CameraDeadEffectFadesToGreyOverFrames()
    {
        var effect = new GameObject("Camera").AddComponent<CameraDeadEffect>();
        effect.greyScaleMat = new Material(Shader.Find("Hidden/GreyScale"));
        effect.changeSpeed = 1f / (10 * Engine.frameTime);
        effect.changeToGrey = true;

        Engine.Step(1);
        Assert.False(effect.changeToGrey);
        float first = effect.greyScaleMat.GetFloat("_GreyScaleAmount");
        Assert.InRange(first, 0.05f, 0.15f);
        Engine.Step(5);
        Assert.InRange(effect.greyScaleMat.GetFloat("_GreyScaleAmount"), 0.55f, 0.65f);
        Engine.Step(10);
        Assert.Equal(1f, effect.greyScaleMat.GetFloat("_GreyScaleAmount"));
    }
}
