/*
 * Shows firstEffect for its particle system's duration, then hides it, shows secondEffect and
 * destroys the object once that system's duration has passed.
 */
using UnityEngine;

public class FireExplosionProguros : MonoBehaviour
{
    public GameObject firstEffect;
    public GameObject secondEffect;

    private void Start()
    {
        firstEffect.SetActive(true);
        secondEffect.SetActive(false);

        Invoke("Explode", firstEffect.GetComponent<ParticleSystem>().main.duration);
    }

    void Explode()
    {
        firstEffect.SetActive(false);
        secondEffect.SetActive(true);

        Destroy(gameObject, secondEffect.GetComponent<ParticleSystem>().main.duration);
    }
}
