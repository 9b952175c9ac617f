/*
 * Starts this object's particle system after a random delay of between one and eight seconds.
 */
using UnityEngine;

public class RandomDrops : MonoBehaviour
{
	
	void Start ()
	{
		Invoke ("StartSystem", Random.Range (1f, 8f));
	}

	void StartSystem()
	{
		GetComponent<ParticleSystem> ().Play ();
	}
}
