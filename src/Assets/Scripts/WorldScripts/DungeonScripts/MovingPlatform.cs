/*
 * Moves the object up and down between two points derived from its start position, maxY above it
 * and minY below it. Each frame, Update switches to the other point once the object is within 0.1
 * units of the current one, then steps toward it. Normal mode moves at a constant speed; the other
 * mode uses an unclamped lerp that slows as the object nears the point.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    public float speed;
    public float inverseSmoothAmount;
    public float maxY;
    public float minY;
    public bool normalMovement;
    
    private Vector3 startPos;
    private Vector3 topTarget;
    private Vector3 botTarget;
    private Vector3 currentTarget;
    
    private void Start()
    {
        startPos = transform.position;
        topTarget = startPos + new Vector3(0, maxY, 0);
        // minY is subtracted, so a positive value lies below the start: start y 2, maxY 3, minY 1
        // gives a top of 5 and a bottom of 1.
        botTarget = startPos - new Vector3(0, minY, 0);
        currentTarget = topTarget;
        // This overrides the inspector value, so the platform begins in constant-speed mode.
        normalMovement = true;
    }

    private void Update()
    {
        var distance = Vector3.Distance(transform.position, currentTarget);

        if (distance <= 0.1f)
        {
            ChangeTarget();
        }

        if (normalMovement)
        {
            NormalMovement(currentTarget);
        }
        else
        {
            AcceleratedMovement(currentTarget);
        }
        
    }

    private void NormalMovement(Vector3 target)
    {
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
    }
    
    private void AcceleratedMovement(Vector3 target)
    {
        // Each frame closes a fraction of the remaining gap equal to speed * inverseSmoothAmount *
        // deltaTime, so steps shrink near the target.
        transform.position = Vector3.LerpUnclamped(transform.position, target, speed * inverseSmoothAmount * Time.deltaTime);
    }
    
    private void ChangeTarget()
    {
        if (currentTarget == topTarget)
        {
            currentTarget = botTarget;
        }
        else
        {
            currentTarget = topTarget;
        }
    }
}
