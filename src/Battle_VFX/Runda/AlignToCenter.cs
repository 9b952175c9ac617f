/*
 * Moves this object to the centre of the target's mesh bounds every frame.
 */
using UnityEngine;

public class AlignToCenter : MonoBehaviour
{
	public GameObject ItemToAlignTo;
	
	void Update ()
	{
		transform.position = ItemToAlignTo.GetComponent<MeshRenderer> ().bounds.center;
	}
}
