/*
 * Adds an overlay material to four character renderers and counts counter-attack charges. Each
 * counter-attack fires an effect toward the target. Spending the last charge restores the original
 * material arrays and destroys this component's GameObject. AddCharge raises the count to at most
 * 4.
 */
using UnityEngine;

public class OjoAvizorPS : MonoBehaviour {
	Renderer body;
	Material[] bodyMats;
	Renderer hombreras;
	Material[] hombrerasMats;
	Renderer manos;
	Material[] manosMats;
	Renderer cabeza;
	Material[] cabezaMats;
	public Material bodyMat;
	public Material hombrerasMat;

	public GameObject counterAttackEffect;
	public ParticleSystem chargeEffect;

	int numcharges;
	/// <summary>
	/// Must run before Start, since PutMaterials reads these renderers. The array order is 0 body,
	/// 1 hands, 2 head, 3 shoulders.
	/// </summary>
	public void InitializeRenderers(Renderer[] rends) {
		body = rends[0];
		hombreras = rends[3];
		manos = rends[1];
		cabeza = rends[2];
	}
	// Use this for initialization
	void Start () {
		PutMaterials();
		// Starts with a single charge.
		numcharges = 1;
	}
	
	public void CounterAttack (Transform target) {
		if(numcharges<=0) return;
		Vector3 dir = (target.transform.position - transform.position).normalized;
		Quaternion rot = Quaternion.LookRotation(dir,Vector3.up);
		GameObject obj = Instantiate(counterAttackEffect,transform.position,rot);
		Destroy(obj,2f);
		// When this is the last charge, the originals are restored before the object is destroyed.
		if(numcharges <= 1) { 
			RemoveMaterials();
			Destroy(gameObject);
		}
		numcharges--;
	}

	void RemoveMaterials () {
		body.materials = bodyMats;
		hombreras.materials = hombrerasMats;
		manos.materials = manosMats;
		cabeza.materials = cabezaMats;
	}

	void PutMaterials () {
		bodyMats = CheckMaterial(body,bodyMat);
		hombrerasMats = CheckMaterial(hombreras,hombrerasMat);
		// The hands get the shoulder material and the head gets the body material.
		manosMats = CheckMaterial(manos,hombrerasMat);
		cabezaMats = CheckMaterial(cabeza,bodyMat);
	}

	public void AddCharge () {
		if(numcharges < 4) {
			numcharges++;
			chargeEffect.Play();
		}
	}

	/// <summary>
	/// Appends a copy of mat to the renderer unless one of its materials already uses the same
	/// shader. Either way, it returns the array as it was before any change, which RemoveMaterials
	/// later reassigns.
	/// </summary>
	Material[] CheckMaterial (Renderer mr, Material mat) {
		Material[] tempMats = mr.materials;
		Material[] newMats = new Material[tempMats.Length + 1];
		for(int i=0;i<tempMats.Length;i++) {
			newMats[i] = tempMats[i];
			if(tempMats[i].shader == mat.shader) {
				return tempMats;
			}
		}
		newMats[newMats.Length-1] = new Material(mat);
		mr.materials = newMats;
		return tempMats;
	}
}
