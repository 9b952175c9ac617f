/*
 * Defines a helix whose radius moves linearly from bottomRadius to topRadius as t goes from 0 to
 * 1, and evaluates points on it. GetWorldPointInHelix follows the object's rotated, scaled axes;
 * GetLocalPointInHelix follows world axes from the object's position. CreateHelix samples the
 * curve into points. Preview mode saves the pose of an assigned transform, moves it to the point
 * at completedPathAmount, and restores the saved pose when turned off.
 */
using System.Collections.Generic;
using UnityEngine;

public class Helix : MonoBehaviour
{
    public List<Vector3> points;

    // Represent the shape of the helix
    public float bottomRadius = 1;
    public float topRadius = 1;
    public float height = 3;
    public float numTwists = 3;
    public int numPointsPerTwist = 6;
    public Color helixCol = new Color(1,1,0,1);

    // Position, Scale and Rotation of the last setup
    public Vector3 lastPosition;
    public Vector3 lastScale;
    public Quaternion lastRotation;

    [SerializeField] private bool previewObjectOnPath = false;
    /// <summary>
    /// Acts only on a real change. The backing field is set before MoveObjectAlongThePath runs,
    /// because that method returns early while the flag is false.
    /// </summary>
    public bool PreviewObjectOnPath
    {
        get { return previewObjectOnPath; }
        set 
        {
            if (value != previewObjectOnPath)
            {
                previewObjectOnPath = value;
                if (value)
                {
                    ActivateObjectPreviewOption();
                    MoveObjectAlongThePath(completedPathAmount);
                }
                else
                {
                    DeactivateObjectPreviewOption();
                }
            }
        }
    }

    // Show Helix on the Scene View
    public bool displaySpline = false;

    // Object on Path
    public Transform transformOnPath;
    public Vector3 lastObjectOnPathPosition;
    public Quaternion lastObjectOnPathRotation;

    // Particles
    public float simulationSpeed = 1;
    public float simulationTimeScale = 1;

    public float completedPathAmount;
    public float simulationTime;
    public bool loopingSimulation;
    public bool pausedSimulation;

    void Update()
    {
    }

    public void CreateHelix()
    {
        // For example, 3 twists at 6 points each gives 18 points. Twist counts below 1 are treated
        // as 1, so 0.5 twists still gives 6 points. Because t is i/(count-1), the samples run from
        // exactly 0 to exactly 1.
        int pointCount = Mathf.CeilToInt(Mathf.Max(1, numTwists) * numPointsPerTwist);
        points = new List<Vector3>();

        for(int i = 0; i < pointCount; i++)
        {
            float t = (float)i / (pointCount - 1);
            points.Add(GetWorldPointInHelix(t));
        }
    }

    /// <summary>
    /// The angle is t·2π·numTwists plus angleOffset converted from degrees. For example, t=0.5 with
    /// 3 twists gives 3π, at the radius halfway between bottom and top and at half the height.
    /// Scale is applied separately on x and z, so uneven scale turns the circle into an ellipse.
    /// </summary>
    public Vector3 GetWorldPointInHelix(float t, float angleOffset = 0)
    {
        float radian = Mathf.PI * 2;
        float angleOffsetted = (angleOffset / 360) * radian;
        float helixTimeAngle = t * radian;

        float twistedAngle = (helixTimeAngle * numTwists);
        float helixCurrentRadius = Mathf.Lerp(bottomRadius, topRadius, t); // This will make the helix growing in size

        return transform.position + transform.right * transform.lossyScale.x * Mathf.Cos(twistedAngle + angleOffsetted) * helixCurrentRadius + // X Axis
                                    transform.up * transform.lossyScale.y * height * t +                                                     // Y Axis
                                    transform.forward * transform.lossyScale.z * Mathf.Sin(twistedAngle + angleOffsetted) * helixCurrentRadius; // Z Axis
    }

    /// <summary>
    /// The same formula, but on world axes and without rotation or scale. The result is still
    /// offset by transform.position.
    /// </summary>
    public Vector3 GetLocalPointInHelix(float t, float angleOffset = 0)
    {
        float radian = Mathf.PI * 2;
        float angleOffsetted = (angleOffset / 360) * radian;
        float helixTimeAngle = t * radian;

        float twistedAngle = (helixTimeAngle * numTwists);
        float helixCurrentRadius = Mathf.Lerp(bottomRadius, topRadius, t); // This will make the helix growing in size

        return transform.position + Vector3.right * Mathf.Cos(twistedAngle + angleOffsetted) * helixCurrentRadius + // X Axis
                                    Vector3.up * height * t +                                  // Y Axis
                                    Vector3.forward * Mathf.Sin(twistedAngle + angleOffsetted) * helixCurrentRadius; // Z Axis
    }

    /// <summary>
    /// The pose is saved before any move, so DeactivateObjectPreviewOption can put the object back.
    /// </summary>
    public void ActivateObjectPreviewOption()
    {
        if (transformOnPath == null)
            return;

        lastObjectOnPathPosition = transformOnPath.position;
        lastObjectOnPathRotation = transformOnPath.rotation;
    }

    public void DeactivateObjectPreviewOption()
    {
        if (transformOnPath == null)
            return;

        transformOnPath.position = lastObjectOnPathPosition;
        transformOnPath.rotation = lastObjectOnPathRotation;
    }

    /// <summary>
    /// Only the position follows the path; rotation is left unchanged.
    /// </summary>
    public void MoveObjectAlongThePath(float t)
    {
        if (transformOnPath == null || !previewObjectOnPath)
            return;

        transformOnPath.position = GetWorldPointInHelix(t);
    }
}
