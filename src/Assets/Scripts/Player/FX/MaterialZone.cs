// Zona de suelo con su material: elige las pisadas (VFX de WorldFX y sonidos de AudioController.footsteps).
using UnityEngine;

/// <summary>
/// Ground zone whose material picks the footstep effects and sounds.
/// </summary>
public class MaterialZone : MonoBehaviour
{
    public enum ZoneMaterial { stone, brick, sand, roots, ground, bells, water }

    public ZoneMaterial typeMaterial;

    /// <summary>
    /// Footstep sources for this zone; this class never plays them.
    /// </summary>
    public AudioSource[] footstepsSFXs;
}
