using UnityEngine;

/// <summary>
/// Script used to add a material to an object with a renderer without having to set every time manually.
/// </summary>
public class AddingAMaterial : MonoBehaviour {

    public Material TheNewMaterial;

    void Start()
    {
        // Keeps only the first existing material, then appends a new copy of TheNewMaterial.
        GetComponent<Renderer>().sharedMaterials = new Material[] { GetComponent<Renderer>().sharedMaterial, new Material(TheNewMaterial) };
    }
}
