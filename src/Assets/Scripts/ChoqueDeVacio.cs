/*
 * Gives a slash particle system and its wind effects one shared duration, plays them all and
 * destroys the object two seconds after that duration.
 */
using UnityEngine;

public class ChoqueDeVacio : MonoBehaviour
{

    public ParticleSystem slashesPS;
    public ParticleSystem[] windeffects;

    public float numGolpes = 12f;

    // Use this for initialization
    void Start()
    {

        

        ParticleSystem.MainModule mainModule = slashesPS.main;
        ParticleSystem.EmissionModule emission = slashesPS.emission;
        float rate = emission.rateOverTimeMultiplier;

        // Time for numGolpes slashes plus one more at the emission rate: 12 hits at 6 per second
        // give 13 / 6, about 2.17 seconds.
        float glifoTime = (numGolpes / rate) + (1/rate);

        mainModule.duration = glifoTime;

        foreach (var item in windeffects)
        {
            ParticleSystem.MainModule wMod__ = item.main;
            wMod__.duration = glifoTime;
        }

        foreach (var item in windeffects)
        {
            item.Play();
        }
        slashesPS.Play();

        Destroy(gameObject, glifoTime + 2);
    }

 
}
