// Stand-in for Spline (the vendored Splines asset, whose file is missing): the component holding the splines that a
// DollyPath follows; `path` is the first spline's path (null while there is none).
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour
{
    public List<SplineProperties> splines = new List<SplineProperties>();

    public SplinePath path { get { return splines != null && splines.Count > 0 ? splines[0].path : null; } }
}
