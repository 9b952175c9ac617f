/*
 * Drives a thrown orb effect. On spawn the orb grows in the hand, and after a delay it flies
 * forward in an arc while growing to its throw size. It can be made to explode and shrink away at
 * any point. The flight and throw-growth coroutines check hasExploded every frame and stop once
 * Explode sets it, leaving ShrinkOrb to finish and destroy the object. SetStalosPos must be called
 * before ThrowOrb fires, because the destination is built from that stored position.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class OrbeEstatico : MonoBehaviour
{
    #region Public Variables
    public GameObject completeOrb;
    public GameObject orb;
    public GameObject explosionEffect;

    public float throwScale;

    public float handScale;
    public float orbGrowTime;
    public bool explode;
    #endregion
    #region Private Variables
    [Header("Animation")]
    public float growingTime;
    public float shrinkTime;
    public float timeToStartAnimation;
    public float animationDuration;
    public AnimationCurve yCurve;
    public float yAmount;
    public AnimationCurve zCurve;

    private Vector3 stalosPos;
    private Vector3 initPos;
    private Vector3 destPos;
    private Vector3 orbStartLocalPos;

    private bool hasExploded;
    #endregion

    #region Base Methods
    void Awake()
    {
        // Awake runs before any Start, so the effect is hidden and the orb has zero scale before
        // the hand growth begins.
        explosionEffect.SetActive(false);
        orb.transform.localScale = Vector3.zero;
    }

    void Start()
    {

        // MovingObj stays off during the scripted flight and is enabled only when MoveOrb
        // completes without an explosion.
        completeOrb.GetComponent<MovingObj>().enabled = false;

        StartCoroutine(GrowOrbOnHand(orbGrowTime));

        // The flight starts from the position at Start, while its end point is derived from
        // stalosPos.
        initPos = transform.position;

        // Called by name, so renaming ThrowOrb breaks this call without a compile error.
        Invoke("ThrowOrb", timeToStartAnimation);

        orb.GetComponent<ParticleSystem>().Play();
    }
    #endregion
    #region Coroutines

    private IEnumerator GrowOrbOnHand(float duration)
    {
        float currentTime = 0f;
        float timeMultiplier = 1f / duration;

        // currentTime runs from 0 to 1 over about duration seconds; e.g. duration 0.5 with 0.02 s
        // frames adds 0.04 per frame and ends after 25 frames. The last step can overshoot 1,
        // which is why the scale is set to exactly handScale afterwards.
        while (currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            orb.transform.localScale = Vector3.one * (handScale * currentTime);

            yield return null;
        }
        orb.transform.localScale = Vector3.one * (handScale);

    }

    private IEnumerator GrowOrbOnShoot(float duration)
    {
        float currentTime = 0f;
        float timeMultiplier = 1f / duration;

        while (currentTime < 1f)
        {
            if (hasExploded) break;
            currentTime += Time.deltaTime * timeMultiplier;
            orb.transform.localScale = Vector3.one * (Mathf.Lerp(handScale, throwScale, currentTime));

            yield return null;
        }
        orb.transform.localScale = Vector3.one * (throwScale);

    }

    public void ThrowOrb()
    {
        float dist = 0;
        // Requires a StalosSkill_StaticOrb on the same object with its actor set.
        CharacterController actor = GetComponent<StalosSkill_StaticOrb>().actor;

        if (actor.moving.facingRight)
        {
            // The travel distance in tiles is the room left on the board in the facing direction,
            // capped at 3. Facing right with tilesX 8 and posX 2 gives min(|8-1-2|, 3) = 3; facing
            // left at posX 1 gives 1.
            dist = Mathf.Min(Mathf.Abs(actor.board.tilesX - 1 - actor.moving.posX), 3);
        }
        else
        {
            dist = Mathf.Min(actor.moving.posX, 3);
        }

        // The tile count is scaled by 2.56 along this object's forward axis, so dist 3 gives 7.68
        // units from the stored position.
        destPos = stalosPos + transform.forward * (2.56f * dist);
        // This is the baseline offset of the inner orb; the vertical arc is added on top of it and
        // the offset is restored when the flight ends.
        orbStartLocalPos = completeOrb.transform.localPosition;
        StartCoroutine(MoveOrb(animationDuration));
        StartCoroutine(GrowOrbOnShoot(growingTime));
    }

    private IEnumerator MoveOrb(float duration)
    {
        float currentTime = 0;
        float timeMultiplier = 1f / duration;

        while (currentTime < 1f)
        {
            if (hasExploded) break;
            currentTime += Time.deltaTime * timeMultiplier;
            // zCurve sets how far along initPos→destPos the root has moved, and yCurve times
            // yAmount lifts the inner orb, so horizontal pacing and arc height are shaped
            // independently.
            transform.position = Vector3.Lerp(initPos, destPos, zCurve.Evaluate(currentTime));
            completeOrb.transform.localPosition = orbStartLocalPos + Vector3.up * (yCurve.Evaluate(currentTime) * yAmount);
            yield return null;
        }

        // After an explosion the orb stays where it stopped; only a completed flight is placed
        // exactly at destPos and handed to MovingObj.
        if (!hasExploded)
        {
            completeOrb.transform.localPosition = orbStartLocalPos;
            transform.position = destPos;
            completeOrb.GetComponent<MovingObj>().enabled = true;
        }
        
    }

    #endregion
    // Update is called once per frame
    public void Update()
    {

        // Inspector toggle that fires Explode once and then clears itself.
        if (explode)
        {
            Explode();
            explode = false;
        }
    }
    public void SetStalosPos(Vector3 stPos)
    {
        stalosPos = stPos;
    }
    public void Explode()
    {
        // Set first so the flight and growth coroutines stop on their next frame.
        hasExploded = true;

        explosionEffect.SetActive(true);
        StartCoroutine(ShrinkOrb(shrinkTime));

    }

    private IEnumerator ShrinkOrb(float duration)
    {
        float currentTime = 0f;
        float timeMultiplier = 1f / duration;

        while (currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            // Shrinks from throwScale whatever the current size is; the Destroy that follows
            // removes the whole object, explosion effect included.
            orb.transform.localScale = Vector3.one * (Mathf.Lerp(throwScale, 0f, currentTime));

            yield return null;
        }

        orb.transform.localScale = Vector3.zero;
        Destroy(gameObject);

    }
}
