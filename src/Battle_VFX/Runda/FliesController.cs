/*
 * Each frame passes the actor's position, raised half a unit, to the flies material as
 * _ActorPosition. It skips the update when either reference is missing.
 */
using UnityEngine;

public class FliesController : MonoBehaviour
{
	public Material fliesMat;
	public Transform actor;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		if (actor == null || fliesMat == null)
			return;

		fliesMat.SetVector ("_ActorPosition", actor.position + (Vector3.up * 0.5f));
		
	}
}
