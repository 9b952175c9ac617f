/*
 * Every frame, also in edit mode, copies the bend settings, the world position of curveOrigin and
 * the forward direction of referenceDirection into the assigned material's shader properties, so
 * changes made in the scene show up at once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FlowerBendController : MonoBehaviour
{
    public Transform curveOrigin;
    public Transform referenceDirection;
    public float curvature;
    public Vector3 scale;
    public float flatMargin;
    public float horizonWaveFrequency;
    public Material mat;

    private void Update()
    {
        if (mat == null)
            return;

        mat.SetFloat("_Curvature", curvature);
        mat.SetFloat("_FlatMargin", flatMargin);
        mat.SetFloat("_HorizonWaveFrequency", horizonWaveFrequency);
        mat.SetVector("_CurveOrigin", curveOrigin.position);
        mat.SetVector("_ReferenceDirection", referenceDirection.forward);
        mat.SetVector("_Scale", scale);
    }
}
