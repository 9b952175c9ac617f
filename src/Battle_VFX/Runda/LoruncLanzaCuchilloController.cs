/*
 * Plays the knife-throw sound through AudioController when a source is assigned. It also spawns
 * the smoke prefab at this position and removes it after five seconds.
 */
using UnityEngine;

public class LoruncLanzaCuchilloController : MonoBehaviour
{
    public AudioSource cuchillo_lanza;
    public GameObject smokePrefab;

    public void LoruncLanzaCuchilloSFX()
    {
        if (cuchillo_lanza)
            AudioController.current.audioPS(cuchillo_lanza);
    }

    public void DefensiveRetreatSmoke()
    {
        GameObject Smoke = Instantiate(smokePrefab, transform.position, Quaternion.identity);
        Destroy(Smoke, 5);
    }

    public void LoruncRetiradaOfensiva2SFX()
    {
    }
}
