/*
 * Gathers firstBone and its direct children into the bones array once at Start. Each LateUpdate,
 * which runs after every Update of the frame, then stores the object's current world position in
 * lastPos.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmoothSkinnedProjectile : MonoBehaviour
{

    public float lazyAmount;

    public Transform firstBone;
    Transform[] bones;
    Vector3 lastPos;
    List<List<Vector3>> bonesLastPosition = new List<List<Vector3>>();
    // Start is called before the first frame update
    void Start()
    {
        List<Transform> allBones = new List<Transform>();
        allBones.Add(firstBone);

        // Only immediate children are added, so deeper descendants of firstBone stay out of bones.
        // With no children the array holds just firstBone.
        for (int i = 0; i < firstBone.childCount; i++)
        {
            allBones.Add(firstBone.GetChild(i));
        }

        bones = allBones.ToArray();
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void LateUpdate()
    {
        for (int i = 0; i < bones.Length; i++)
        {
        }

        lastPos = transform.position;

        for (int i = 0; i < bonesLastPosition.Count; i++)
        {
            
        }
    }
}
