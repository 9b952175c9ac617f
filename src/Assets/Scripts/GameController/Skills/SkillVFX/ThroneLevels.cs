// One level of a Galina throne (GalinaThrones.lvls): its parent object and the particles it plays.
using UnityEngine;

[System.Serializable]
public class ThroneLevels
{
    public GameObject levelParent;
    public ParticleSystem[] loopingParticles;
    public ParticleSystem[] burstParticles;
    public ParticleSystem[] halfTimeParticles;
}
