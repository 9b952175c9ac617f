/*
 * Spawns needle prefabs one after another, each with a random yaw and a random dark red particle
 * color, and shortens the gap after each spawn. Start creates the first needle and Update counts
 * down to create the rest. When the last needle exists, Explosion and Mirror are scheduled. Mirror
 * grabs a frame from the MirrorCamera, activates the mirror object and destroys this object two
 * seconds later.
 */
using UnityEngine;

public class DistortionEffect : MonoBehaviour
{
    public GameObject agujasPref;
    public GameObject explosionPS;
    public GameObject mirror;
    public MirrorCamera mc;

    public float timeForExplosion;
    public float timeForMirror;
    public int numAgujas;
    public float timeBetweenAgujas;
    float lessTimePerAguja;

    float time;
    float CurrentTime;
    int currentNumAgujas;
    // Start is called before the first frame update
    void Start()
    {
        // Example: timeBetweenAgujas 1 and numAgujas 4 give a 0.25 step, so the gaps after the
        // first needle are 1, 0.75 and 0.5 seconds.
        lessTimePerAguja = timeBetweenAgujas / numAgujas;
        CurrentTime = time = timeBetweenAgujas;
        CreateAguja();
    }

    // Update is called once per frame
    void Update()
    {
        if (currentNumAgujas < numAgujas)
        {
            if (CurrentTime <= 0)
            {
                CreateAguja();
                ReduceTime();
            }
            else
            {
                CurrentTime -= Time.deltaTime;
            }
        }
    }

    void CreateAguja()
    {
        GameObject aguja = Instantiate(agujasPref, transform.position, Quaternion.Euler(new Vector3(0, Random.Range(-360, 361), 0)), transform);
        var main = aguja.GetComponentInChildren<ParticleSystem>().main;
        // Red channel random between 0 and 0.3, green and blue 0, full alpha.
        main.startColor = new Color(Random.Range(0, 0.3f), 0, 0, 1);
        Destroy(aguja, 1);
        currentNumAgujas++;
        if(currentNumAgujas == numAgujas)
        {
            // Both delays count from the moment the last needle is created.
            Invoke("Explosion", timeForExplosion + 1.5f);
            Invoke("Mirror", timeForMirror + 1.5f);
        }
    }

    void ReduceTime()
    {
        time -= lessTimePerAguja;
        CurrentTime = time;
    }

    void Explosion()
    {
        explosionPS.SetActive(true);
    }

    void Mirror()
    {
        mc.GetFrame();
        mirror.SetActive(true);
        Destroy(gameObject, 2f);
    }
}
