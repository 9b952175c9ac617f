/*
 * Stops its particle systems after effectDuration, or earlier when stopEffect is set, and destroys
 * the object three seconds later so live particles can finish.
 */
using UnityEngine;

public class ColepteroEffect : MonoBehaviour {

    public float effectDuration;
    public ParticleSystem[] systems;

    public float fadeOutDuration;
    public bool stopEffect;
	
	// Update is called once per frame
	void Update () {
        if (stopEffect) {
            StopEffect();
            stopEffect = false;
        }
	}

    private void Start()
    {
        Invoke("StopEffect", effectDuration);
    }

    public void StopEffect ()
    {
        for (int i = 0; i < systems.Length; i++)
        {
            systems[i].Stop();
        }

        Destroy(this.gameObject, 3f);
    }
}
