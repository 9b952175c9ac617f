/*
 * Spawns Odritum's skill effects from fixed slots in skillsVFX. It moves most of them under the
 * board so they stay where they were cast, and destroys them on timers or when the animator leaves
 * a state. It also pulses the body's emission colour. Two looping effects are tracked in fields
 * and stopped by coroutines that poll animator layer 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OdritumSkillsVFX : SkillsVFX {
	[Header("Auras")]
	[Space(3)]
	public Color offensiveAuraColor;
	public Color deffensiveAuraColor;

	[Space(3)]
	public Renderer odritumBody;
	public float emissionChangeDuration;
	public AnimationCurve emissionCurve;

	public Color weaponPusnishmentColor;
	public Color armorPusnishmentColor;

	[Space(3)]
	public Transform body;
	public GameObject[] skillsVFX;

	BaluarteEspinosoEffect baluarte;
	OdritumScapeEffect cabarEffect;
	Transform boardTransform;
	// Use this for initialization
	void Start () {
		// Effects reparented to this board transform stop following Odritum's own transform.
		boardTransform = gameObject.GetComponent<CharacterController>().board.transform;
	}

	public void BaluarteEspinosoEffectStart () {
		// Each method checks that the array is long enough for its fixed slot. If the slot is
		// missing, the method silently does nothing.
		if(skillsVFX == null || skillsVFX.Length <= 0) return;
		GameObject obj = InstantiateEffect(transform,skillsVFX[0],true,new Vector3());
		obj.transform.rotation = transform.rotation;
		baluarte = obj.GetComponent<BaluarteEspinosoEffect>();
		StartCoroutine(CheckBaluarteLoop());

	}
	IEnumerator CheckBaluarteLoop () {
		// The wait gives the animator time to enter the guard state. Without it, the poll below
		// could end at once.
		yield return new WaitForSeconds(0.5f);
		Animator odritumAnim = gameObject.GetComponent<CharacterController>().animador;
		while(odritumAnim.GetCurrentAnimatorStateInfo(0).IsName("BaluarteEspinoso_Guard_Start")) {
			yield return null;
		}
		BaluarteEspinosoEffectStop();
	}
	public void BaluarteEspinosoEffectStop () {
		if(baluarte==null) return;
		// The effect is detached from the character before it winds down.
		baluarte.transform.SetParent(boardTransform);
		baluarte.StopEffect();
		// Clearing the reference makes a second stop call do nothing.
		baluarte = null;
	}

	public void TemblorEffect () {
		if(skillsVFX == null || skillsVFX.Length <= 1) return;
		GameObject obj = InstantiateEffect(transform,skillsVFX[1],false,new Vector3());
		obj.transform.rotation = transform.rotation;
		obj.transform.SetParent(boardTransform);
		Destroy(obj,3f);
	}

	public void TemblorMovingEffect () {
		if(skillsVFX == null || skillsVFX.Length <= 2) return;
		// Unlike the others, this one is attached to body and stays attached until it is
		// destroyed.
		GameObject obj = InstantiateEffect(body,skillsVFX[2],true,new Vector3());
		obj.transform.rotation = transform.rotation;
		Destroy(obj,2f);
	}

	public void CabarEffect () {
		if(skillsVFX == null || skillsVFX.Length <= 3) return;
		GameObject obj = InstantiateEffect(transform,skillsVFX[3],false,new Vector3());
		obj.transform.rotation = transform.rotation;
		obj.transform.SetParent(boardTransform);
		cabarEffect = obj.GetComponent<OdritumScapeEffect>();
		StartCoroutine(CheckCabarLoop());
	}
	/// <summary>
	/// There is no initial wait here, so if layer 0 is not in "EscapeState" on the first check, the
	/// effect is interrupted straight away.
	/// </summary>
	IEnumerator CheckCabarLoop() {
		Animator odritumAnim = gameObject.GetComponent<CharacterController>().animador;
		while(odritumAnim.GetCurrentAnimatorStateInfo(0).IsName("EscapeState")) {
			yield return null;
		}
		InterruptCabarEffect();
	}
	public void InterruptCabarEffect () {
		if(cabarEffect==null) return;
		cabarEffect.InterruptEffect();
		cabarEffect = null;
	}

	public void BarridoFuriosoEffect () {
		if(skillsVFX == null || skillsVFX.Length <= 4) return;
		GameObject obj = InstantiateEffect(transform,skillsVFX[4],false,new Vector3());
		obj.transform.rotation = transform.rotation;
		obj.transform.SetParent(boardTransform);
		Destroy(obj,2f);
	}

	public void OffensiveAuraEffect () {
		if(skillsVFX == null || skillsVFX.Length <= 5) return;
		GameObject obj = InstantiateEffect(transform,skillsVFX[5],true,new Vector3());
		obj.GetComponent<ChargeAuraPS>().auraColor = offensiveAuraColor;
	}
	/// <summary>
	/// Uses the same slot 5 prefab as the offensive aura, differing only in colour.
	/// </summary>
	public void DeffensiveAuraEffect () {
		if(skillsVFX == null || skillsVFX.Length <= 5) return;
		GameObject obj = InstantiateEffect(transform,skillsVFX[5],true,new Vector3());
		obj.GetComponent<ChargeAuraPS>().auraColor = deffensiveAuraColor;
	}

	public void WeaponPunishmentEmission() {
		StartCoroutine(EmissionCoroutine(weaponPusnishmentColor));
	}
	public void WeaponPunishment () {
		if(skillsVFX == null || skillsVFX.Length <= 6) return;
		GameObject obj = InstantiateEffect(transform,skillsVFX[6],false,new Vector3());
		obj.transform.rotation = transform.rotation;
		obj.transform.SetParent(boardTransform);
		Destroy(obj,0.5f);
	}

	public void ArmorPunishmentEmission() {
		StartCoroutine(EmissionCoroutine(armorPusnishmentColor));
	}
	public void ArmorPunishment () {
		if(skillsVFX == null || skillsVFX.Length <= 7) return;
		GameObject obj = InstantiateEffect(transform,skillsVFX[7],false,new Vector3());
		obj.transform.rotation = transform.rotation;
		obj.transform.SetParent(boardTransform);
		Destroy(obj,0.5f);
	}

	IEnumerator EmissionCoroutine (Color col) {
		float t = 0f;
		// t runs from 0 to 1 over emissionChangeDuration. For example, 0.5 seconds gives a step of
		// 2 per second.
		float tMult = 1f/emissionChangeDuration;
		Material[] bodyMats = odritumBody.materials;
		while(t < 1f) {
			t += Time.deltaTime*tMult;
			for(int i=0;i<bodyMats.Length;i++) {
				bodyMats[i].SetColor("_EmissionColor",col);
				// The curve value is scaled by 3, so a curve peak of 1 gives an emission power of
				// 3.
				bodyMats[i].SetFloat("_EmissionPower",emissionCurve.Evaluate(t)*3f);
			}
			
			yield return null;
		}
		// After the loop, power is forced to 0 so the glow ends off even if the curve does not end
		// at 0.
		for(int i=0;i<bodyMats.Length;i++) {
			bodyMats[i].SetColor("_EmissionColor",col);
			bodyMats[i].SetFloat("_EmissionPower",0f);
		}
	}
}
