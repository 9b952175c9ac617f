/*
 * Slows the assigned animator to slowTimeAmount, and restores it to normal speed 1 on request.
 */
using UnityEngine;

public class TimeController_JaqueMate: MonoBehaviour
{
    public float slowTimeAmount;
    public Animator anim;

    public void SlowSpeed()
    {
        anim.speed = slowTimeAmount;
    }

    public void RecoverNormalSpeed()
    {
        anim.speed = 1;
    }
}
