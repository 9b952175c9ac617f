/*
 * Burns away a mesh over burnDuration seconds. Progress is currentDissolve divided by
 * burnDuration; it drives _DisAmount and scales the mesh from one to scaleMultiplier. Once
 * progress reaches timeToStopParticles, every particle system still playing is stopped, so
 * burnDuration 2 and threshold 0.5 stop them after one second.
 */
using UnityEngine;

public class InfortunioEffect : MonoBehaviour
{
    public MeshRenderer mr;

    public float burnDuration;
    public float scaleMultiplier;

    public ParticleSystem[] particles;
    [Range(0,1)]
    public float timeToStopParticles;

    float currentDissolve;
    bool particlesStoped;
    void Update()
    {
        if (currentDissolve < burnDuration)
        {
            currentDissolve += Time.deltaTime;
            if(!particlesStoped)
                if(timeToStopParticles <= currentDissolve/burnDuration)
                {
                    foreach(ParticleSystem p in particles)
                    {
                        if (p.isPlaying)
                        {
                            p.Stop();
                        }
                    }
                    particlesStoped = true;
                }
            mr.material.SetFloat("_DisAmount", currentDissolve / burnDuration);
            mr.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one*scaleMultiplier, currentDissolve / burnDuration);
            // The last step can push progress past 1, so the shader value is pinned to exactly 1.
            // Scale needs no pin because Lerp clamps its factor.
            if (currentDissolve >= burnDuration)
            {
                mr.material.SetFloat("_DisAmount", 1f);
            }
        }
    }
}
