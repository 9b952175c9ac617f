/*
 * Spawns slash effect prefabs at this object's position and rotation, chosen by key from a
 * dictionary filled in Start, and destroys each copy once its first child particle system's
 * duration ends.
 */
using UnityEngine;
using System.Collections.Generic;


public class Slash : MonoBehaviour
{
    public GameObject BA1;
    public GameObject BA2;

    private Dictionary<string, GameObject> slashes = new Dictionary<string, GameObject>();

    void Start()
    {
        GenerateDictionary();
    }

    public void GenerateSlash(string st)
    {
        // An unknown key, or a call before Start fills the dictionary, throws
        // KeyNotFoundException.
        GameObject aux = Instantiate(slashes[st]);
        aux.transform.position = transform.position;
        aux.transform.rotation = transform.rotation;
        var mainAux = aux.GetComponentInChildren<ParticleSystem>().main;
        float dur = mainAux.duration;
        // The lifetime comes from the first ParticleSystem found in the prefab's children.
        Destroy(aux, dur);
    }

    private void GenerateDictionary()
    {
        // Only the keys "BA1" and "BA2" exist.
        slashes.Add("BA1", BA1);
        slashes.Add("BA2", BA2);
    }
}
