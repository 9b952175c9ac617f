/*
 * Each frame moves a projectile toward its target at speed units per second, re-aiming it every
 * frame. It destroys the projectile once it is within distanceToDestroy of the target.
 */
using UnityEngine;

public class Ardalia_SyncroniaProjectile_Effect : MonoBehaviour
{
	public float distanceToDestroy;
	public Transform target;
	bool endEffect;
	public float speed;

	void Update ()
	{
		if (endEffect)
			return;

		if (Vector3.Distance (target.transform.position, this.transform.position) <= distanceToDestroy) {
			endEffect = true;
			Destroy (this.gameObject);
		}

		Vector3 forwardDirection = (target.transform.position - this.transform.position).normalized;
		transform.rotation = Quaternion.LookRotation (forwardDirection, Vector3.up);

		this.transform.position += this.transform.forward * speed * Time.deltaTime;

	}
}
