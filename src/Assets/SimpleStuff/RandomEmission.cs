/*
 * Sets the child mesh material's _EmissionOffset to a random value from 0 to 100 at Start.
 */
using UnityEngine;

public class RandomEmission : MonoBehaviour {
    // Use this for initialization
    void Start () {
        GetComponentInChildren<MeshRenderer>().material.SetFloat("_EmissionOffset", Random.Range(0f, 100f));
    }
}
