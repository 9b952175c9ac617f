/*
 * Assigns the first skinned mesh of the CharacterSMR on the grandparent to this particle system's
 * shape, if that component lists any.
 */
using UnityEngine;

public class SkinnedParticles : MonoBehaviour
{
    void Start()
    {
        ParticleSystem ps = GetComponent<ParticleSystem>();
        ParticleSystem.ShapeModule ps2 = ps.shape;
        CharacterSMR cSMR = transform.parent.parent.GetComponent<CharacterSMR>();
        if (cSMR.skinnedMeshes.Length > 0)
        {
            ps2.skinnedMeshRenderer = cSMR.skinnedMeshes[0];
        }
    }
}
