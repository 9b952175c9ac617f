using UnityEngine;

public class OffsetVariation : MonoBehaviour {
	MeshRenderer mr;
	public Vector2 OffsetSpeed;
	Vector2 newOffset;
	// Use this for initialization
	void Start () {
		mr = GetComponentInChildren<MeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		// The offset accumulates without bound, so the texture scrolls continuously at OffsetSpeed
		// units per second.
		newOffset.x += Time.deltaTime*OffsetSpeed.x;
		newOffset.y += Time.deltaTime*OffsetSpeed.y;
		mr.material.mainTextureOffset = newOffset;
	}
}
