/*
 * Hands this object's inspector-set meshes, head and collision plane to the parent's CharacterSMR
 * once, at Start.
 */
using UnityEngine;

public class CharacterSMRStorage : MonoBehaviour
{
    public SkinnedMeshRenderer[] skinnedMeshes;
    public Transform characterHead;
    public Transform collisionPlane;

    private CharacterSMR smr;

    private void Start()
    {
        // Needs a parent carrying CharacterSMR, or the assignments below throw.
        smr = transform.parent.GetComponent<CharacterSMR>();

        smr.skinnedMeshes = skinnedMeshes;
        smr.characterHead = characterHead;
        smr.collisionPlane = collisionPlane;
    }
}
