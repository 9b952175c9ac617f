// Stand-in for SplinePath (the vendored Splines asset, whose file is missing): a chain of cubic Bezier segments,
// stored as anchor, control, control, anchor, ... (3 points per segment, plus the last anchor when open).
// Points are offsets from the Spline's transform (DollyPath adds transform.position).
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SplinePath
{
    [SerializeField] List<Vector3> points;
    [SerializeField] bool isClosed;

    // One segment from centre-1 to centre+1 along x, its controls bent towards +z and -z.
    public SplinePath(Vector3 centre)
    {
        points = new List<Vector3>
        {
            centre + new Vector3(-1f, 0f, 0f),
            centre + new Vector3(-0.5f, 0f, 0.5f),
            centre + new Vector3(0.5f, 0f, -0.5f),
            centre + new Vector3(1f, 0f, 0f)
        };
    }

    // One straight segment from start to end (controls at a third and two thirds of the way).
    public SplinePath(Vector3 start, Vector3 end)
    {
        Vector3 d = end - start;
        points = new List<Vector3> { start, start + d * (1f / 3f), start + d * (2f / 3f), end };
    }

    public Vector3 this[int i] { get { return points[i]; } }

    public int NumPoints { get { return points.Count; } }

    public int NumSegments { get { return points.Count / 3; } }

    // A closed path also holds the two controls of the segment from the last anchor back to the first.
    public bool IsClosed { get { return isClosed; } }

    // Point at t (0..1) of the cubic Bezier of segment `segment` (clamped to the existing segments).
    public Vector3 GetPointInPath(int segment, float t)
    {
        int s = Math.Max(0, Math.Min(segment, NumSegments - 1));
        int i = s * 3;
        Vector3 p0 = points[i], p1 = points[i + 1], p2 = points[i + 2], p3 = points[(i + 3) % points.Count];
        float u = 1f - t;
        return p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
    }
}
