using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SplineProperties //Main class that stores all data regarding the path
{
    [HideInInspector]
    public SplinePath path; //Our path
    [SerializeField, HideInInspector]
    public List<Quaternion> pointsRotation; //data needed to store the points' rotations
    [SerializeField, HideInInspector]
    public float overallRadius; //Overall radius of circle, where the length is determined
    [SerializeField, HideInInspector]
    public List<float> pointsScale;
    [SerializeField, HideInInspector]
    public List<bool> showPointDetails;
    public Transform splineParent; //Gameobject with the Spline Component binded to it

    //Constructor
    public SplineProperties(Transform parent)
    {
        splineParent = parent;
        overallRadius = 1f;
        CreatePath(); //We call to construct the path
    }

    public SplineProperties(Transform parent, Vector3 p1, Vector3 p2)
    {
        splineParent = parent;
        overallRadius = 1f;
        CreatePath(p1, p2);
    }

    //Create the path and it's attributes
    public void CreatePath()
    {
        path = new SplinePath(splineParent.position); //we create our path with transform's position
        CreateVertexProperties();
    }

    public void CreatePath(Vector3 p1, Vector3 p2)
    {
        path = new SplinePath(p1, p2);
        CreateVertexProperties();
    }

    void CreateVertexProperties()
    {
        // Each list starts with two entries, in step with one another.
        pointsRotation = new List<Quaternion>(); //We Create points' rotations list
        pointsRotation.Add(Quaternion.identity);
        pointsRotation.Add(Quaternion.identity);

        pointsScale = new List<float>();
        pointsScale.Add(0f);
        pointsScale.Add(0f);

        showPointDetails = new List<bool>();
        showPointDetails.Add(false);
        showPointDetails.Add(false);
    }

    //Zero all the rotations
    public void ResetRotations()
    {
        if (pointsRotation == null || pointsRotation.Count <= 0)
            return;
        for (int i = 0; i < pointsRotation.Count; i++)
        {
            pointsRotation[i] = Quaternion.identity;
        }
    }

    //Zero all the scales
    public void ResetScales()
    {
        if (pointsScale == null || pointsScale.Count <= 0)
            return;
        for (int i = 0; i < pointsScale.Count; i++)
        {
            pointsScale[i] = 0;
        }
    }

    public void AddPoint()
    {
        if (pointsRotation.Count > 0)
        {
            // A new point copies the last point's rotation.
            pointsRotation.Add(pointsRotation[pointsRotation.Count - 1]);
            showPointDetails.Add(false);
            pointsScale.Add(0);
        }
        else
        {
            pointsRotation.Add(Quaternion.identity);
            pointsScale.Add(0);
            showPointDetails.Add(false);
        }
    }

    public void RemovePoint(int index)
    {
        Debug.Log("Removing Point At Index: " + index);
        // index must be valid in all three lists.
        pointsRotation.RemoveAt(index);
        showPointDetails.RemoveAt(index);
        pointsScale.RemoveAt(index);
    }

    public void InsertPointAt(int index)
    {
        // Inserts after index, copying that point's rotation, so index must be in range.
        pointsRotation.Insert(index+1, pointsRotation[index]);
        showPointDetails.Insert(index+1, false);
        pointsScale.Insert(index+1, 0);
    }
}
