/*
 * Break waits timeToCloseRift seconds, then stops the sand particles and destroys the object three
 * seconds later.
 */
using UnityEngine;

public class EstelaQuebradizaPS : MonoBehaviour
{
    public float timeToCloseRift;

    public ParticleSystem sand;

    private void Start()
    {
    }

    public void Break()
    {
        Invoke("CloseRift", timeToCloseRift);
    }
    void CloseRift()
    {
        sand.Stop();
        Destroy(gameObject, 3f);
    }
}
