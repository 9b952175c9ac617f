/*
 * Spawns fish from a prefab at random points inside an oriented box centred on this object, and
 * gives each one its speeds and a reference back to this zone. Through that reference a fish can
 * ask for new random points and check whether a position lies inside one of the no-jump spheres.
 * In the editor, the box, the water-level marker and the no-jump spheres are drawn only while the
 * object is selected.
 */
using UnityEngine;

public class FishesSwimmingZone : MonoBehaviour
{
    /// <summary>
    /// Area of the map where fishes will be swimming
    /// </summary>
    public Vector3 swimZoneSize;

    /// <summary>
    /// Height above transform.position, along world up. In this class it only places the red gizmo
    /// sphere.
    /// </summary>
    public float waterLevelOffset;

    /// <summary>
    /// Each entry's position is added to transform.position without rotation or scale, so the
    /// spheres stay on world axes when the zone rotates. The radius is in world units.
    /// </summary>
    public JumpAvoidancePlaces[] cantJumpPlaces;

    public GameObject fishesPrefab;

    public int numFishes;

    public float fishesSpeed;

    private void Start()
    {
        // A zero or negative count spawns nothing.
        if (numFishes <= 0)
            return;

        for (int i = 0; i < numFishes; i++)
        {
            // Each fish is parented to this zone with identity rotation. The prefab must carry a
            // Fish component; otherwise GetComponent returns null and the next line throws.
            GameObject obj = Instantiate(fishesPrefab, GetPointInSwimmingZone(), Quaternion.identity, transform);
            Fish fish = obj.GetComponent<Fish>();
            fish.swimmingZone = this;
            fish.normalSpeed = fishesSpeed;
            // Jumping speed is half the normal speed; for example, fishesSpeed 4 gives a normal
            // speed of 4 and a jumping speed of 2.
            fish.jumpingSpeed = fishesSpeed * 0.5f;
        }
    }

    /// <summary>
    /// Returns true at the first sphere that contains the point, counting the boundary as inside.
    /// For example, with the zone at (10,0,0) and a place at (0,0,2) with radius 1, a fish at
    /// (10,0,2.8) is 0.8 away and so returns true. A null or empty array means jumping is allowed
    /// everywhere.
    /// </summary>
    public bool CheckCantJumpPlaces(Vector3 fishPosition)
    {
        if (cantJumpPlaces == null || cantJumpPlaces.Length <= 0)
            return false;

        for (int i = 0; i < cantJumpPlaces.Length; i++)
        {
            if (Vector3.Distance(fishPosition, transform.position + cantJumpPlaces[i].position) <= cantJumpPlaces[i].radius)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Each axis gets a uniform offset within plus or minus half the size, along the transform's
    /// own right, up and forward axes. The box therefore turns with the object but ignores its
    /// scale. For example, a size of (4,2,6) gives offsets in [-2,2], [-1,1] and [-3,3].
    /// </summary>
    public Vector3 GetPointInSwimmingZone() 
    {
        return transform.position + transform.right * Random.Range(-swimZoneSize.x * 0.5f, swimZoneSize.x * 0.5f) + 
                                    transform.up    * Random.Range(-swimZoneSize.y * 0.5f, swimZoneSize.y * 0.5f) +
                                    transform.forward * Random.Range(-swimZoneSize.z * 0.5f, swimZoneSize.z * 0.5f);
    }

    private void OnDrawGizmosSelected()
    {
        // Water Level
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position + Vector3.up * waterLevelOffset, 0.5f);

        // Swimming Zone
        Gizmos.color = Color.green;
        // Each corner is the centre plus or minus half the size on each local axis. Corners named
        // Left take +right, Front takes +forward and top takes +up.
        Vector3 topLeftCornerFront, topRightCornerFront, bottomLeftCornerFront, bottomRightCornerFront, topLeftCornerBack, topRightCornerBack, bottomLeftCornerBack, bottomRightCornerBack;

        topLeftCornerFront = transform.position + (transform.right *  swimZoneSize.x * 0.5f) 
                                                + (transform.forward * swimZoneSize.z * 0.5f) 
                                                 + (transform.up *   swimZoneSize.y * 0.5f);

        bottomLeftCornerFront = transform.position + (transform.right *  swimZoneSize.x * 0.5f) 
                                                   + (transform.forward * swimZoneSize.z * 0.5f) 
                                                    - (transform.up *   swimZoneSize.y * 0.5f);

        topRightCornerFront = transform.position - (transform.right *    swimZoneSize.x * 0.5f) 
                                                 + (transform.forward * swimZoneSize.z * 0.5f) 
                                                  + (transform.up *   swimZoneSize.y * 0.5f);

        bottomRightCornerFront = transform.position - (transform.right *    swimZoneSize.x * 0.5f) 
                                                    + (transform.forward * swimZoneSize.z * 0.5f) 
                                                     - (transform.up *   swimZoneSize.y * 0.5f);

        topLeftCornerBack = transform.position + (transform.right *  swimZoneSize.x * 0.5f) 
                                               - (transform.forward * swimZoneSize.z * 0.5f) 
                                                + (transform.up *   swimZoneSize.y * 0.5f);

        bottomLeftCornerBack = transform.position + (transform.right *  swimZoneSize.x * 0.5f) 
                                                  - (transform.forward * swimZoneSize.z * 0.5f) 
                                                   - (transform.up *   swimZoneSize.y * 0.5f);

        topRightCornerBack = transform.position - (transform.right *    swimZoneSize.x * 0.5f) 
                                                - (transform.forward * swimZoneSize.z * 0.5f) 
                                                 + (transform.up *   swimZoneSize.y * 0.5f);

        bottomRightCornerBack = transform.position - (transform.right *    swimZoneSize.x * 0.5f) 
                                                   - (transform.forward * swimZoneSize.z * 0.5f) 
                                                    - (transform.up *   swimZoneSize.y * 0.5f);

        // These four are the edges along the up axis; the next two groups of four run along right
        // and along forward, giving all twelve box edges.
        Gizmos.DrawLine(topLeftCornerFront,   bottomLeftCornerFront);
        Gizmos.DrawLine(topRightCornerBack,   bottomRightCornerBack);
        Gizmos.DrawLine(topRightCornerFront,  bottomRightCornerFront);
        Gizmos.DrawLine(topLeftCornerBack,    bottomLeftCornerBack);

        Gizmos.DrawLine(topLeftCornerFront, topRightCornerFront);
        Gizmos.DrawLine(bottomLeftCornerFront, bottomRightCornerFront);
        Gizmos.DrawLine(topRightCornerBack, topLeftCornerBack);
        Gizmos.DrawLine(bottomRightCornerBack, bottomLeftCornerBack);

        Gizmos.DrawLine(topLeftCornerFront, topLeftCornerBack);
        Gizmos.DrawLine(bottomLeftCornerFront, bottomLeftCornerBack);
        Gizmos.DrawLine(topRightCornerBack, topRightCornerFront);
        Gizmos.DrawLine(bottomRightCornerBack, bottomRightCornerFront);

        // The spheres use the same offsets and radii as CheckCantJumpPlaces, so the drawing
        // matches the runtime test.
        if (cantJumpPlaces != null && cantJumpPlaces.Length > 0)
        {
            Gizmos.color = Color.red;
            for (int i = 0; i < cantJumpPlaces.Length; i++)
            {
                Gizmos.DrawWireSphere(transform.position + cantJumpPlaces[i].position, cantJumpPlaces[i].radius);
            }
        }
    }
}
