// A particle effect for SkillsVFX.NormalParticleInstantiator / MeshedParticleInstantiator: prefab, place and timing.
using UnityEngine;

/// <summary>
/// Serializable, so each effect can be set up in the inspector.
/// </summary>
[System.Serializable]
public class VFX
{
    public GameObject go;
    public Transform parent;
    public Vector3 offset;
    public bool leaveParent;
    public bool destroyImmediate;
    public float destroyTime;
    public MeshRenderer mr;
}
