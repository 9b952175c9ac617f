/*
 * Animates an object every frame: an optional spin about an axis, either in place or around its
 * mesh bounds centre, and an optional vertical bob around the height it had at Start.
 */
using UnityEngine;

public class MovingObj : MonoBehaviour {
	[Header("Rotation")]
	[Space(10)]
	public bool rotate;
	public bool rotateAroundCenter;
	public Vector3 axis;
	public float rotationSpeed;

	Vector3 centerOfMass;
	MeshRenderer mr;





	[Header("Position")]
	[Space(10)]
	public bool move;
	float startPosY;
	public bool isSin;
	public float amplitude;
	public float movementSpeed;
	public float ownTime;
	// Use this for initialization
	void Start () 
	{
		startPosY = transform.position.y;
		mr = GetComponent<MeshRenderer>();
		// With no MeshRenderer there are no bounds to rotate around, so the object falls back to
		// rotating in place.
		if (mr == null)
		{
			rotateAroundCenter = false;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		ownTime += Time.deltaTime;
		Rot();
		Pos();
	}


	void Rot () 
	{
		if (!rotate) return;
		if (rotateAroundCenter)
		{
			// The bounds centre is read again each frame because the bounds move as the object
			// turns.
			centerOfMass = mr.bounds.center;
			transform.RotateAround(centerOfMass,axis,rotationSpeed*Time.deltaTime);
		}
		else
		{
			transform.Rotate(axis*rotationSpeed*Time.deltaTime);
		}
	}


	void Pos () 
	{
		if (!move) return;
		Vector3 vect = transform.position;
		if (isSin)
		{
			// Only y is replaced, so x and z keep whatever other code set. ownTime is public, so a
			// preset value shifts the phase of each object.
			vect.y = startPosY + amplitude*Mathf.Sin(ownTime*movementSpeed + 90f);
		}
		else
		{
			vect.y = startPosY + amplitude*Mathf.Cos(ownTime*movementSpeed + 90f);
		}
		transform.position = vect;
	}
}
