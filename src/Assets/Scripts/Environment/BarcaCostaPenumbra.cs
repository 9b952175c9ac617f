/*
 * Bobs and rolls the object around its starting pose on a sine wave: height shifts by up to
 * verticalAmplitude and z-rotation by up to rotationAmplitude degrees.
 */
using UnityEngine;


public class BarcaCostaPenumbra : MonoBehaviour
{
	public float frequency, verticalAmplitude, rotationAmplitude;

	private float ownTime;
	private Vector3 startPos;
	private Vector3 startRotation;

	void Start ()
	{
		startPos = transform.position;
		startRotation = transform.rotation.eulerAngles;
	}

	void Update ()
	{
		float value = Mathf.Sin(ownTime * frequency);
		transform.position = startPos + (Vector3.up * value * verticalAmplitude);
		transform.rotation = Quaternion.Euler(startRotation + (Vector3.forward * value * rotationAmplitude));
		ownTime += Time.deltaTime;
	}
}
