/*
 * Holds inspector references to a character's skinned meshes, head and collision plane.
 */
using UnityEngine;

public class CharacterSMR : MonoBehaviour
{
    public SkinnedMeshRenderer[] skinnedMeshes;
    public Transform characterHead;
    public Transform collisionPlane;
}
