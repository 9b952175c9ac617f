/*
 * Runs in edit mode: ticking create destroys the sparkle objects made by the last rebuild, then
 * spawns one sparkle prefab per MeshRenderer on this object and its children. Each sparkle is
 * parented to its renderer and emits from that renderer's mesh.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CrystalSparkles : MonoBehaviour {

	public GameObject sparklesPrefab;

	public bool create = false;

	List<GameObject> sparksList;
	
	void Update () {
		if (create) {
			SearchCrystals ();
			create = false;
		}
	}

	void SearchCrystals(){
		if (sparksList != null) {
			foreach (var item in sparksList) {
				DestroyImmediate (item);
			}
		}
		sparksList = new List<GameObject> ();
	
		MeshRenderer mr = GetComponent<MeshRenderer> ();
		if (mr != null) {
			CreateSparks (mr);
		}

		// GetComponentsInChildren also returns this object's own renderer, so it is skipped here
		// to avoid a second spark.
		MeshRenderer[] mrs = GetComponentsInChildren<MeshRenderer> ();
		foreach (var item in mrs) {
			if (item != mr) {
				CreateSparks (item);
			}
		}

	}

	void CreateSparks(MeshRenderer mr){
		Transform t = mr.transform;
		GameObject spark = Instantiate (sparklesPrefab, t.position, Quaternion.identity, t);
		// Dividing by the parent's lossyScale keeps the prefab's world size. For example, a prefab
		// scale of 1 under a parent scaled 2 gives a local scale of 0.5.
		spark.transform.localScale = new Vector3(sparklesPrefab.transform.lossyScale.x / t.lossyScale.x,sparklesPrefab.transform.lossyScale.y / t.lossyScale.y,sparklesPrefab.transform.lossyScale.z / t.lossyScale.z);

		ParticleSystem ps = spark.GetComponent<ParticleSystem> ();

		var main = ps.main;
		var shape = ps.shape;

		// The integer overload excludes the upper bound, so the delay multiplier is 0 to 7, which
		// staggers the sparkles.
		main.startDelayMultiplier = UnityEngine.Random.Range (0, 8);
		shape.meshRenderer = mr;

		sparksList.Add (spark);
	}
}
