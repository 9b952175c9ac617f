/*
 * Spawns the visual effect for each aria skill from the ariasVFX prefab array, indexed by skill
 * number, and forwards aria changes to the floor pentagram. SincronySkill maps skills 0 to 5 to
 * one helper each, then adds the extra effect at index 6 on this object when the array holds it.
 * Each helper returns early if the array is too short for its index. Skill 0 launches a homing
 * projectile reparented under the Board object found in Start. The other skills spawn their effect
 * with the target transform, copy this object's rotation and are destroyed after five seconds.
 */
using UnityEngine;

public class ArdaliaSkillsVFX : SkillsVFX
{
	[Header ("Arias")]
	public GameObject[] ariasVFX;
	public ArdaliaFloorPentagram floorPentagram;

	Transform boardTransform;

	void Start ()
	{
		// Looked up by name once; AriaSincronia reparents its projectile under this transform.
		boardTransform = GameObject.Find ("Board").transform;
	}

	public void SincronySkill (int skill, Transform target)
	{
		switch (skill) {
			case 0:
				AriaSincronia (target);
				break;
			case 1:
				AriaDolor (target);
				break;
			case 2:
				AriaNana (target);
				break;
			case 3:
				AriaPacificacion (target);
				break;
			case 4:
				AriaSeduccion (target);
				break;
			case 5:
				AriaAngustia (target);
				break;
		}

		// Index 6 is spawned for every skill number, including values outside 0 to 5 that match no
		// case.
		if (ariasVFX == null || ariasVFX.Length <= 6)
			return;

		GameObject Dot = InstantiateEffect (transform, ariasVFX [6]);
		// Removed after three seconds.
		Destroy (Dot, 3);
	}

	public void ChangeAria (int aria, float duration)
	{
		// The duration is stored before the index changes because the ActiveAria setter starts the
		// fade that reads ariaDuration; if aria is already active, the duration is stored but no
		// fade starts.
		floorPentagram.arias [aria].ariaDuration = duration;
		floorPentagram.ActiveAria = aria;
	}

	void AriaSincronia (Transform target)
	{
		if (ariasVFX == null || ariasVFX.Length <= 0)
			return;

		GameObject proj = InstantiateEffect (this.transform, ariasVFX [0], false, Vector3.zero);

		//forward direction of the projectile
		Vector3 forwardDirection = (this.transform.position - target.transform.position).normalized;
		// The initial facing points away from the target, and the projectile's own Update turns it
		// toward the target every frame.
		proj.transform.rotation = Quaternion.LookRotation (forwardDirection, Vector3.up);

		proj.transform.SetParent (boardTransform);
		// The prefab at index 0 must carry Ardalia_SyncroniaProjectile_Effect, which homes on this
		// target.
		proj.GetComponent<Ardalia_SyncroniaProjectile_Effect> ().target = target;
	}

	void AriaDolor (Transform target)
	{
		if (ariasVFX == null || ariasVFX.Length <= 1)
			return;

		GameObject Snd = InstantiateEffect (target, ariasVFX [1]);
		// The effect takes the caster's rotation, not the target's.
		Snd.transform.rotation = transform.rotation;
		Destroy (Snd, 5);
	}

	void AriaNana (Transform target)
	{
		if (ariasVFX == null || ariasVFX.Length <= 2)
			return;

		GameObject Guv = InstantiateEffect (target, ariasVFX [2]);
		Guv.transform.rotation = transform.rotation;
		Destroy (Guv, 5);
	}

	void AriaPacificacion (Transform target)
	{
		if (ariasVFX == null || ariasVFX.Length <= 3)
			return;

		GameObject Pac = InstantiateEffect (target, ariasVFX [3]);
		Pac.transform.rotation = transform.rotation;
		Destroy (Pac, 5);
	}

	void AriaSeduccion (Transform target)
	{
		if (ariasVFX == null || ariasVFX.Length <= 4)
			return;

		GameObject Seduc = InstantiateEffect (target, ariasVFX [4]);
		Seduc.transform.rotation = transform.rotation;
		Destroy (Seduc, 5);
	}

	void AriaAngustia (Transform target)
	{
		if (ariasVFX == null || ariasVFX.Length <= 5)
			return;

		GameObject Ang = InstantiateEffect (target, ariasVFX [5]);
		Ang.transform.rotation = transform.rotation;
		Destroy (Ang, 5);
	}
}
