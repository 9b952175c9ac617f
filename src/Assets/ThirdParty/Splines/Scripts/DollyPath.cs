using UnityEngine;

[RequireComponent(typeof(Spline))]
public class DollyPath : MonoBehaviour
{
    [SerializeField, HideInInspector]
    public Transform objectOnDolly;
    [SerializeField, HideInInspector]
    public Spline spline;

    [SerializeField, HideInInspector]
    public bool previewObjectOnPath;
    [SerializeField, HideInInspector]
    public bool usePointsRotations;
    [SerializeField, HideInInspector]
    public float initialOffset;
    [SerializeField, HideInInspector]
    public bool loopingTravelling;

    [SerializeField, HideInInspector]
    public float pathCompleteAmount;
    [SerializeField, HideInInspector]
    public Vector3 objectInitialPosition;
    [SerializeField, HideInInspector]
    public Quaternion objectInitialRotation;

    //Travelling Routine
    [SerializeField, HideInInspector]
    public bool travellingPlaying;
    [SerializeField, HideInInspector]
    public float travellingDuration = 5;
    [SerializeField, HideInInspector]
    public float travellingTime;
    [HideInInspector]
    public int splineIndex; //ID of the current spline that's being followed

    float innerTime;

    void Start()
    {
        previewObjectOnPath = false;
        innerTime = 0; //We Zero the Timer
        spline = gameObject.GetComponent<Spline>();
        if(spline == null)
        {
            Debug.Log("Spline es null.");
            return;
        }
        if (spline.path == null)
        {
            Debug.Log("Path es null.");
            return;
        }
        // The serialized flag may already be true. Clearing it first stops PlayTravelling from
        // returning early.
        travellingPlaying = false;
        PlayTravelling();
    }

    void Update()
    {
        if (travellingPlaying)
            Travelling();
    }

    //Moves object on path
    public void MoveObjectOnPath(float percentage)
    {
        if (objectOnDolly == null)
            return; //we don't have a nothing to move
        if (spline == null)
            spline = gameObject.GetComponent<Spline>(); //if there's no spline, get it from the gameObject
        if (splineIndex < 0 || splineIndex >= spline.splines.Count)
            return;// Return if no sufficient spline index
        SplinePath path = spline.splines[splineIndex].path; //We reference the current path

        // At the end the object snaps to the last point, or to point 0 on a closed path.
        if(percentage >= 1)
        {
            if(path.IsClosed)
            {
                objectOnDolly.transform.position = path[0] + transform.position;
                if (usePointsRotations)
                {
                    objectOnDolly.rotation = spline.splines[splineIndex].pointsRotation[0];
                }
            }
            else if(!path.IsClosed)
            {
                objectOnDolly.transform.position = path[path.NumPoints - 1] + transform.position;
                if (usePointsRotations)
                {
                    objectOnDolly.rotation = spline.splines[splineIndex].pointsRotation[spline.splines[splineIndex].pointsRotation.Count - 1];
                }
            }
            return;
        }
        
        // Maps overall progress to segment and local t. For example, 3 segments at 0.5 gives 1.5,
        // which is segment 1 at t 0.5.
        float percent = percentage * path.NumSegments; //We precisely look up where on the spline it's located
        float firstPoint = Mathf.Floor(percent); //get floored index of the position
        Vector3 newPos = path.GetPointInPath((int)firstPoint, percent - firstPoint) + transform.position; //we find the point position

        objectOnDolly.transform.position = newPos; //Lastly, we set the object's position 

        //Rotation Procedure
        if (usePointsRotations)  //In case we use the rotations on the points
        {
            Quaternion newRotation = Quaternion.identity; //we prepare the new rotation

            // On the last segment of a closed path, the rotation blends back toward point 0's
            // rotation.
            if (firstPoint == path.NumSegments - 1 && path.IsClosed)
                newRotation = Quaternion.Slerp(spline.splines[splineIndex].pointsRotation[(int)firstPoint],
                                                         spline.splines[splineIndex].pointsRotation[0],
                                                         percent - firstPoint); //We slerp between first and last point
            else
                newRotation = Quaternion.Slerp(spline.splines[splineIndex].pointsRotation[(int)firstPoint],
                                                         spline.splines[splineIndex].pointsRotation[(int)firstPoint + 1],
                                                         percent - firstPoint); //or in between any other

            objectOnDolly.rotation = newRotation;
        }
    }

    //Method used to instantly play the travelling
    public void PlayTravelling()
    {
        if (travellingPlaying) //if it's already playing
            return; // just return

        travellingPlaying = true; //We playt the travelling
        innerTime = 0; //We Zero the Timer

        Debug.Log("Travelling Playing.");
    }

    //Method for smooth travelling
    void Travelling()
    {
        // For example, a duration of 5 gives a step of 0.2 per second.
        float step = 1f / travellingDuration; //we determine how much time we step per second
        innerTime +=      Time.deltaTime * step; //We add the time multiplied by the step, which equalizes with the total time of the travel
        // The offset shifts the start point. With 0.3, a non-looping travel ends after 70% of
        // travellingDuration.
        travellingTime = innerTime + initialOffset; //we take into account initial offset
        if (travellingTime >= 1 && !loopingTravelling) //If it's finished
        {
            travellingPlaying = false;  //We stop travelling
            MoveObjectOnPath(1); //clamp object position to the end
            innerTime = 0; //Zero the Timer
            return;
        }
        // The modulo wraps progress back to the start when looping.
        MoveObjectOnPath(travellingTime % 1); //repeat the procedure if it's allowed to loop

    }

    public void CheckEvent()
    {
        Debug.Log("Travelling Ended.");
    }
}
