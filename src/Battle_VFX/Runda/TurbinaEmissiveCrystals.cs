/*
 * Each frame sends the emission centre's world position to the crystal's own material instance as
 * _CenterPosition.
 */
using UnityEngine;

public class TurbinaEmissiveCrystals : MonoBehaviour
{
	public Transform emissionCenter;
	public MeshRenderer cristalRenderer;
	
	void Update ()
	{
		if (emissionCenter == null || cristalRenderer == null)
			return;

		cristalRenderer.material.SetVector("_CenterPosition", emissionCenter.position);
	}
}
