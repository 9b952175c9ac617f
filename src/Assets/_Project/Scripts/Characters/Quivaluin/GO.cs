// An effect object for SkillsVFX.ObjectInstantiator: the prefab, where it goes and when it is destroyed.
using UnityEngine;

/// <summary>
/// Serializable, so it can be set up as a field in the inspector.
/// </summary>
[System.Serializable]
public class GO
{
    public GameObject go;
    public Transform parent;
    public Vector3 offset;
    public bool leaveParent;
    public float destroyTime;
}
