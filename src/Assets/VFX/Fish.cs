/*
 * Steers a fish toward random points in its swimming zone and, after a random wait, fires the
 * animator's Jump trigger. StartJump and EndJump switch between jump speed and normal speed.
 * EndJump also starts the next wait, so the jump cycle continues only if EndJump is called after
 * each jump. In places the zone reports as no-jump, the fish picks a new target every frame and
 * postpones its jumps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fish : MonoBehaviour
{
    [Header("Swim Zone")]
    [Space(5)]
    public FishesSwimmingZone swimmingZone;

    [Header("Speed Parameters")]
    [Space(5)]

    public float normalSpeed;
    public float jumpingSpeed;
    float speed;

    [Header("Distance Management")]
    [Space(5)]

    public float distanceThresholdToChangeTarget;

    [Header("Jump Parameters")]
    [Space(5)]

    public float minTimeToJump;
    public float maxTimeToJump;

    public ParticleSystem WaterSplashes;

    Vector3 targetPos;
    Vector3 targetDir;

    bool jumping;

    Animator anim;

    public AudioClip[] jumpsClips;
    public AudioSource jumpSound;

    void Start()
    {
        anim = GetComponent<Animator>();

        speed = normalSpeed;

        SearchNewTarget();

        // The float overload is used, so the wait ranges from minTimeToJump to maxTimeToJump + 1
        // seconds; for example, 3 and 5 give 3 to 6.
        StartCoroutine(TimeToJump(Random.Range(minTimeToJump, maxTimeToJump + 1)));
    }

    /// <summary>
    /// Slerp fraction for turning; it is reset to 0 on each new target.
    /// </summary>
    float lerper = 1;

    // Update is called once per frame
    void Update()
    {
        // A new target is picked every frame while in a no-jump place, so the heading keeps
        // changing until the fish leaves it.
        if (swimmingZone.CheckCantJumpPlaces(transform.position))
        {
            SearchNewTarget();
            GoToTarget();
            return;
        }

        // During a jump the fish keeps its current target without retargeting.
        if (jumping)
        {
            GoToTarget();
            return;
        }

        if (Vector3.Distance(transform.position, targetPos) <= distanceThresholdToChangeTarget)
        {
            SearchNewTarget();
        }

        GoToTarget();
    }

    void GoToTarget()
    {
        FaceTarget();
        transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }

    void SearchNewTarget()
    {
        Vector3 newTarget = swimmingZone.GetPointInSwimmingZone();

        targetPos = newTarget;
        // The direction is fixed when the target is chosen and isn't updated as the fish moves.
        targetDir = (targetPos - transform.position).normalized;

        lerper = 0;
    }


    void Jump()
    {
        // Schedules another wait instead of jumping while in a no-jump place.
        if (swimmingZone.CheckCantJumpPlaces(transform.position))
        {
            StartCoroutine(TimeToJump(Random.Range(minTimeToJump, maxTimeToJump + 1)));
            return;
        }
        anim.SetTrigger("Jump");
    }

    public void StartJump()
    {
        speed = jumpingSpeed;
        jumping = true;
    }
    public void EndJump()
    {
        speed = normalSpeed;
        jumping = false;

        StartCoroutine(TimeToJump(Random.Range(minTimeToJump, maxTimeToJump + 1)));
    }


    void FaceTarget()
    {
        if (lerper < 1)
        {
            // Rises by 0.5 per second and is capped at 1, so after two seconds the fish faces
            // targetDir exactly; before that, each frame slerps a growing fraction from the
            // current rotation.
            lerper += Time.deltaTime * 0.5f;
        }
        if (lerper >= 1)
        {
            lerper = 1;
        }

        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(targetDir), lerper);
    }

    public void SplashOnWater()
    {
        Vector3 transPos = transform.transform.position;
        // The splash goes at the fish's x and z, at the zone's water height.
        transPos.y = swimmingZone.transform.position.y + swimmingZone.waterLevelOffset;
        WaterSplashes.transform.position = transPos;
        WaterSplashes.Play();
    }

    IEnumerator TimeToJump(float t)
    {
        yield return new WaitForSeconds(t);
        Jump();
    }

    public void FishJumpingSound()
    {
        // jumpsClips must not be empty; the int overload picks an index from 0 to Length - 1.
        int randomRange = Random.Range(0, jumpsClips.Length);
        jumpSound.clip = jumpsClips[randomRange];
        AudioController.current.audioPSW(jumpSound, true);
    }
}
