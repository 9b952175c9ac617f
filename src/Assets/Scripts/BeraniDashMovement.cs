/*
 * Carries an actor forward in a straight line and back. The spawner calls Initialize so the actor
 * becomes a child of this object, and Start launches the outbound move. After a pause, the return
 * move brings the actor back, hands it to its former parent and destroys this object. At the far
 * end the cone's emission fades and its particles stop, and both moves scale the distance through
 * animation curves over fixed durations.
 */
using UnityEngine;
using System.Collections;

public class BeraniDashMovement : MonoBehaviour {

    int numCasillasToMove;

    [Header("Animation")]
    [Space(5)]
    public float timeToReachTarget;
    public AnimationCurve forwardMovementCurve;

    [Space(5)]
    public float waitTimeToComeBack;

    [Space(5)]
    public float timeToReturnFromTarget;
    public AnimationCurve backwardMovementCurve;

    [Header("VFX")]
    [Space(5)]
    public float timeToShutConeDown;
    public GameObject cone;
    public ParticleSystem[] coneEffects;

    BoardController board;
    CharacterController actor;
    Transform initialParent;
    float destinationPosition;
    Vector3 direction;

    int x, y;
    bool rightDirection;

    // Use this for initialization
    void Start()
    {
        // board is set only by Initialize, so Initialize must run before Start; without a board
        // the distance falls back to 12.7 units.
        if (board != null)
        {
            destinationPosition = board.udW*5;
        }
        else
        {
            destinationPosition = 12.7f;
        }

        // Captured once, so rotating the object mid-dash does not bend the path.
        direction = transform.forward;

        StartCoroutine(MoveToTarget(timeToReachTarget, transform.position));

    }

    public void Initialize (BoardController _board, CharacterController _actor, Transform _parent)
    {
        board = _board;
        actor = _actor;
        initialParent = _parent;

        transform.SetParent(initialParent);
        // As a child, the actor follows every position change made to this object.
        actor.transform.SetParent(this.transform);

    }


    IEnumerator MoveToTarget(float duration, Vector3 startPos)
    {
        float currentTime = 0;
        float timeMultiplier = 1 / duration;

        while (currentTime < 1)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            // The curve scales the full distance: a value of 0.5 puts the object halfway, and the
            // snap after the loop lands it exactly on the target.
            Vector3 currentPos = startPos + (direction * (forwardMovementCurve.Evaluate(currentTime) * destinationPosition));
            transform.position = currentPos;
            yield return null;
        }

        transform.position = startPos + (direction * destinationPosition);

        actor.gameObject.GetComponent<Animator>().SetInteger("Skill", -1);
        Invoke("ComeBack", waitTimeToComeBack);

        StopEffects();
    }

    IEnumerator ReturnToMainPosition (float duration, Vector3 startPos)
    {
        float currentTime = 0;
        float timeMultiplier = 1 / duration;

        while (currentTime < 1)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            Vector3 currentPos = startPos - (direction * (backwardMovementCurve.Evaluate(currentTime) * destinationPosition));
            transform.position = currentPos;
            yield return null;
        }

        transform.position = startPos - (direction * destinationPosition);
        // The actor is handed back before Destroy, since destroying this object would also destroy
        // its children.
        actor.transform.SetParent(initialParent);
        Destroy(this.gameObject);
    }

    IEnumerator ConeShutDown (float duration)
    {
        float currentTime = 1;
        float timeMultiplier = 1/duration;

        MeshRenderer mr = cone.GetComponent<MeshRenderer>();
        // Emission falls linearly from whatever value the material had down to 0.
        float startEmission = mr.material.GetFloat("_EmissionPower");
        
        while (currentTime > 0)
        {
            currentTime -= Time.deltaTime * timeMultiplier;
            mr.material.SetFloat("_EmissionPower", (startEmission * currentTime));

            yield return null;
        }

        mr.material.SetFloat("_EmissionPower", 0);
    }


    void ComeBack ()
    {
        StartCoroutine(ReturnToMainPosition(timeToReturnFromTarget, transform.position));
    }

    void StopEffects ()
    {
        StartCoroutine(ConeShutDown(timeToShutConeDown));

        for (int i = 0; i < coneEffects.Length; i++)
        {
            coneEffects[i].Stop();
        }
    }
}
