/*
 * Shows the first slash on Start and counts down timeBetweenSlashes seconds. It then shows the
 * second slash once and destroys this object two seconds later, so Slashes needs at least two
 * entries.
 */
using UnityEngine;

public class HojaVendavalEffect : MonoBehaviour
{
    public GameObject[] Slashes;
    public float timeBetweenSlashes;
    float currentTime;
    bool stop;
    void Start()
    {
        Slashes[0].SetActive(true);
        currentTime = timeBetweenSlashes;
    }
    void Update()
    {
        if (stop) return;
        if(currentTime <= 0)
        {
            Slashes[1].SetActive(true);
            stop = true;
            Destroy(gameObject, 2f);
        }
        else
        {
            currentTime -= Time.deltaTime;
        }
    }
}
