/*
 * Each frame applies col to the start colour of every particle system on this object and its
 * children, keeping each system's own start alpha.
 */
using UnityEngine;

public class ColoredParticles : MonoBehaviour {
    public Color col;

    ParticleSystem[] system;
	// Use this for initialization
	void Start () {
        system = GetComponentsInChildren<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
        ChangeColor(col);
	}

    public void ChangeColor (Color col)
    {
        for (int i = 0; i < system.Length; i++)
        {
            ParticleSystem.MainModule mod = system[i].main;
            mod.startColor = new Color(col.r, col.g, col.b, mod.startColor.color.a);

        }
    }
}
