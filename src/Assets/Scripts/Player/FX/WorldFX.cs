/*
 * Spawns surface-dependent footstep particles and plays footstep audio for a character. footsteps
 * casts a ray straight down through GetFloorMaterial to find a MaterialZone and the ground normal.
 * It then passes the zone's material to CreateFootStepsVFX and the zone plus this object's
 * AudioSource to AudioController.current. Particle prefabs are loaded from Resources by material,
 * tilted to the surface normal and destroyed two seconds after spawning. The foot index picks one
 * foot for bipeds, or a front or back pair for quadrupeds.
 */
using UnityEngine;

public class WorldFX : MonoBehaviour
{
    /// <summary>
    /// Only colliders on these layers are hit by the downward ray, so floor zones must sit on a
    /// layer in this mask.
    /// </summary>
    public LayerMask materialZoneLayerMask;
    [Header("VFX")]
    public Transform leftFoot;
    public Transform rightFoot;
    public Transform leftFootBack;
    public Transform rightFootBack;
    /// <summary>
    /// When true, each step spawns two effects, for the front pair or the back pair, so the back
    /// foot transforms must be assigned.
    /// </summary>
    public bool isQuadrupedo = false;
    [Header("SFX")]
    public AudioSource footStepsAS;

    private void Start()
    {
        // Replaces any AudioSource assigned in the Inspector with the one on this GameObject.
        footStepsAS = GetComponent<AudioSource>();
    }

    public void footsteps(int i)
    {
        // Stays Vector3.up unless the ray hits something, so particles spawn upright as a
        // fallback.
        Vector3 upNormalVector = Vector3.up;

        MaterialZone floorMaterialZone = GetFloorMaterial(ref upNormalVector);
        // If no zone is found, this step produces neither particles nor sound.
        if (floorMaterialZone != null)
        {
            CreateFootStepsVFX(floorMaterialZone.typeMaterial, i, upNormalVector);
            AudioController.current.footsteps(floorMaterialZone, footStepsAS);
        }
    }

    public void CreateFootStepsVFX(MaterialZone.ZoneMaterial material, int foot, Vector3 normalVector)
    {
        GameObject FootstepPS = null;

        switch (material)
        {
            case MaterialZone.ZoneMaterial.stone:
                FootstepPS = Resources.Load("FootStepsVFX/StoneFootstepsPS") as GameObject;
                break;
            // Brick reuses the stone particle prefab.
            case MaterialZone.ZoneMaterial.brick:
                FootstepPS = Resources.Load("FootStepsVFX/StoneFootstepsPS") as GameObject;
                break;
            case MaterialZone.ZoneMaterial.sand:
                FootstepPS = Resources.Load("FootStepsVFX/SandFootstepsPS") as GameObject;
                break;
            case MaterialZone.ZoneMaterial.roots:
                FootstepPS = Resources.Load("FootStepsVFX/RootsFootstepsPS") as GameObject;
                break;
            case MaterialZone.ZoneMaterial.ground:
                FootstepPS = Resources.Load("FootStepsVFX/DirtFootstepsPS") as GameObject;
                break;
            case MaterialZone.ZoneMaterial.bells:
                FootstepPS = Resources.Load("FootStepsVFX/RanuraFootstepPS") as GameObject;
                break;
            case MaterialZone.ZoneMaterial.water:
                FootstepPS = Resources.Load("FootStepsVFX/WaterFootstepsPS" ) as GameObject;
                break;
            default:
                FootstepPS = null;
                break;
        }

        // Materials without a case reach default and spawn nothing.
        if (FootstepPS == null)
        {
            return;
        }

        Transform datTransform = leftFoot;
        // Rotates the prefab's up axis onto the surface normal, so for flat ground with normal
        // (0,1,0) this is the identity rotation.
        Quaternion datRotation = Quaternion.FromToRotation(Vector3.up, normalVector);

        if (!isQuadrupedo)
        {
            // Any foot value other than 0 counts as the right foot, for example 1 or 2.
            if (foot == 0)  datTransform = leftFoot;
            else            datTransform = rightFoot;

            GameObject PS = (GameObject)Instantiate(FootstepPS, datTransform.transform.position, datRotation);
            Destroy(PS, 2);
        }
        else
        {
            // A quadruped step of 0 plays on both front feet at once, and any other value plays on
            // both back feet.
            if(foot == 0) // left step
            {
                // Left Front
                GameObject PSLeftFront = (GameObject)Instantiate(FootstepPS, leftFoot.transform.position, datRotation);
                Destroy(PSLeftFront, 2);

                // Right Front
                GameObject PSRightFront = (GameObject)Instantiate(FootstepPS, rightFoot.transform.position, datRotation);
                Destroy(PSRightFront, 2);
            }
            else
            {
                // Left Back
                GameObject PSLeftBack = (GameObject)Instantiate(FootstepPS, leftFootBack.transform.position, datRotation);
                Destroy(PSLeftBack, 2);

                // Right Back
                GameObject PSRightBack = (GameObject)Instantiate(FootstepPS, rightFootBack.transform.position, datRotation);
                Destroy(PSRightBack, 2);
            }
        }
    }

    public MaterialZone GetFloorMaterial(ref Vector3 normalVector)
    {

        Ray r = new Ray(transform.position, Vector3.down);
        RaycastHit hit;
        MaterialZone floorMaterialZone = null;

        // The ray starts at this object's position and reaches 6 units down, so ground farther
        // away than that gives null.
        if (Physics.Raycast(r, out hit, 6, materialZoneLayerMask))
        {
            if (hit.collider.GetComponent<MaterialZone>() != null)
            {
                MaterialZone objectHit = hit.collider.GetComponent<MaterialZone>();
                floorMaterialZone = objectHit;
            }

            // The normal is written even when the hit collider has no MaterialZone, although
            // footsteps then skips the step.
            normalVector = hit.normal;

        }
        return floorMaterialZone;
    }
}
