/*
 * Ends the crystal effect by stopping the particles, triggering HideCrystals and destroying the
 * object after three seconds.
 */
using UnityEngine;

public class BaluarteEspinosoEffect : MonoBehaviour
{
    public Animator anim;
    public ParticleSystem ps;

    public void StopEffect ()
    {
        ps.Stop();
        anim.SetBool("HideCrystals", true);
        Destroy(this.gameObject, 3f);
    }
}
