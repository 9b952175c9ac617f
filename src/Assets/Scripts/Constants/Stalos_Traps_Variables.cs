/*
 * Inspector-set data for the seven trap kinds: a shared trap model, one prefab for each kind, and
 * for each kind a Vector2 power, a duration, a material and an icon sprite.
 */
using UnityEngine;

public class Stalos_Traps_Variables : MonoBehaviour
{
    // Prefabs
    public GameObject trapModel;
    /// <summary>
    /// Unity stores inspector values by field name, so renaming any of these public fields loses
    /// their set values unless FormerlySerializedAs is added.
    /// </summary>
    public GameObject lightningTrapPrefab;
    public GameObject windTrapPrefab;
    public GameObject rockTrapPrefab;
    public GameObject toxicTrapPrefab;
    public GameObject lightTrapPrefab;
    public GameObject iceTrapPrefab;
    public GameObject fireTrapPrefab;

    [Header("Lightning trap")]
    public Vector2 lightningPower;
    public float lightningDuration;
    public Material lightningTrapMaterial;
    public Sprite lightningTrapIcon;

    [Header("Wind trap")]
    public Vector2 windPower;
    public float windDuration;
    public Material windTrapMaterial;
    public Sprite windTrapIcon;

    [Header("Rock trap")]
    public Vector2 rockPower;
    public float rockDuration;
    public Material rockTrapMaterial;
    public Sprite rockTrapIcon;

    [Header("Toxic trap")]
    public Vector2 toxicPower;
    public float toxicDuration;
    public Material toxicTrapMaterial;
    public Sprite toxicTrapIcon;

    [Header("Light trap")]
    public Vector2 lightPower;
    public float lightDuration;
    public Material lightTrapMaterial;
    public Sprite lightTrapIcon;

    /// <summary>
    /// Spelled IcePower with a capital I, unlike the other power fields, so code that reads it must
    /// use that exact name.
    /// </summary>
    [Header("Ice trap")]
    public Vector2 IcePower;
    public float iceDuration;
    public Material iceTrapMaterial;
    public Sprite iceTrapIcon;

    [Header("Fire trap")]
    public Vector2 firePower;
    public float fireDuration;
    public Material fireTrapMaterial;
    public Sprite fireTrapIcon;

}
