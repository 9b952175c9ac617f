/*
 * Static geometry helpers for the spline code: a ray–sphere test based on the quadratic
 * discriminant, and cubic Bézier evaluation in Bernstein form for a single point, its tangent, or
 * an evenly spaced set of points.
 */
using UnityEngine;

public static class GeometryMath
{
    /// <summary>
    /// Treats the ray as origin plus s times (GetPoint(maxDist) minus origin) and solves |point −
    /// centre|² = r² for s. quadA, quadB and quadC are that equation's coefficients, with quadC
    /// being |origin − centre|² − r² written out. Example: origin 0, direction +x, maxDist 10 and
    /// centre (5,1,0). Radius 2 gives 10000 − 4·100·22 = 1200, so true; radius 0.5 gives −300, so
    /// false.
    /// </summary>
    public static bool IntersectionCheck(Ray ray, Vector3 spherePoint, float radius, float maxDist)
    {
        float x, y, z, i, j, k, x1, y1, z1;
        float a, b, c, d, e, f;
        float xr, yq, zw;
        float ix, jy, kz, i2, j2, k2, r2, x2, y2, z2;
        float quadA, quadB, quadC;
        float satisfyEcuation;

        Vector3 sphere = spherePoint;

        x = ray.origin.x;
        x1 = ray.GetPoint(maxDist).x;

        i = sphere.x;

        y = ray.origin.y;
        y1 = ray.GetPoint(maxDist).y;

        j = sphere.y;

        z = ray.origin.z;
        z1 = ray.GetPoint(maxDist).z;

        k = sphere.z;

        a = x1 - x;
        b = y1 - y;
        c = z1 - z;

        d = Mathf.Pow(x1 - x, 2);
        e = Mathf.Pow(y1 - y, 2);
        f = Mathf.Pow(z1 - z, 2);

        xr = x - i;
        yq = y - j;
        zw = z - k;

        ix = i * x;
        jy = j * y;
        kz = k * z;

        r2 = Mathf.Pow(radius, 2);
        i2 = Mathf.Pow(i, 2);
        j2 = Mathf.Pow(j, 2);
        k2 = Mathf.Pow(k, 2);
        x2 = Mathf.Pow(x, 2);
        y2 = Mathf.Pow(y, 2);
        z2 = Mathf.Pow(z, 2);

        quadA = d + e + f;

        quadB = 2 * ((a * xr) + (b * yq) + (c * zw));

        quadC = i2 + j2 + k2 + x2 + y2 + z2 - 2 * (ix + jy + kz) - r2;

        satisfyEcuation = Mathf.Pow(quadB, 2) - 4 * quadA * quadC;

        // Only the sign of the discriminant is used; a NaN discriminant fails both tests and
        // reaches the final false.
        if(satisfyEcuation >= 0)
        {
            return true;
        } else if (satisfyEcuation < 0)
        {
            return false;
        } else
        {
            return false;
        }
    }

    public static Vector3 CalculateCubicBezierCurvePoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        float omt, omt2, t2;

        omt = 1f - t;
        omt2 = omt * omt;
        t2 = t * t;
        Vector3 p = omt2 * omt * p0;
        p += 3f * omt2  * t * p1;
        p += 3f * omt * t2 * p2;
        p += t2 * t * p3;
        return p;
    }

    /// <summary>
    /// Derivative of the cubic Bézier with respect to t, returned without normalizing.
    /// </summary>
    public static Vector3 CalculateCubicBezierCurvePointTangent(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        float omt = 1f - t;
        float omt2 = omt * omt;
        float t2 = t * t;
        Vector3 tangent = 3 * omt2 * (p1 - p0);
        tangent += 6f * omt * t * (p2 - p1);
        tangent += 3f * t2 * (p3 - p2);
        return tangent;
    }

    /// <summary>
    /// Returns complexity + 1 samples at t = i / complexity, so both endpoints are included;
    /// complexity 4 gives t = 0, 0.25, 0.5, 0.75 and 1. complexity must be positive for t to be
    /// defined.
    /// </summary>
    public static Vector3[] GetBezierCurvePoints(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, int complexity)
    {
        Vector3[] returnArray = new Vector3[complexity + 1];
        for (int i = 0; i <= complexity; i++)
        {
            float t = i / (float)complexity; //We determine index
            float omt = 1f - t;
            float t2 = t * t;
            float omt2 = omt * omt;
            float omt3 = omt2 * omt;
            float t3 = t2 * t;
            Vector3 temporary = omt3 * p0;
            temporary += 3f * omt2 * t * p1;
            temporary += 3f * omt * t2 * p2;
            temporary += t3 * p3;
            returnArray[i] = temporary;
        }
        return returnArray;
    }
}
