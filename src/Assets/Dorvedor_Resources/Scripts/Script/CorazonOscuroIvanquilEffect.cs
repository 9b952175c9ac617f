/*
 * Animates a heart held by chains using shader properties and transform scales. Start gives each
 * chain and dissolving renderer its own material, seeds the shader parameters, then plays the
 * appearing sequence. Hits pulse emission on all chains, or on the heart's first material once
 * three chains are broken. CheckNumChains dissolves chains and shrinks their portals in the order
 * they break, and KillHeart only runs once no chains remain. MoveDarkHeart plays a portal-out,
 * relocate, portal-in sequence, and heartMoving blocks hits and new moves until it ends. Inspector
 * test flags polled in Update call the same public methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CorazonOscuroIvanquilEffect : MonoBehaviour {

	[Header("Testing")]
	public Transform newHeartPosition;
	public bool moveStoneTest = false;
	public bool hit = false;
	public bool removeChains = false;
	public bool removeHeart = false;


	public Transform[] portals;
	public MeshRenderer[] meshes;
	/// <summary>
	/// Per-renderer material copies, indexed in step with meshes and portals; brokenChainsCount
	/// picks which entry dissolves next.
	/// </summary>
	Material[] chainsMat;


	/// <summary>
	/// Set by MoveDarkHeart and cleared at the end of MoveStone or AppearHeart; HitChains and
	/// MoveDarkHeart do nothing while it is true.
	/// </summary>
	public bool heartMoving = false; //READ-ONLY
	public bool heartDead = false; //READ-ONLY

	public MeshRenderer[] dissapearingMeshes;
	/// <summary>
	/// Entry 0 is treated as the heart by DissapearHeart and HitHeartEffect, so the heart renderer
	/// must be first in dissapearingMeshes.
	/// </summary>
	Material[] dissapearingMeshesMaterials;
	public Material smokesMat;

	[Header("Dissapearing Effect")]
	public Transform suckerPortal;
	public float portalScale;
	public float portalGrowingDuration;
	public ParticleSystem dissapearParticles;
	public ParticleSystem appearingParticles;
	public Transform minYPos;
	public Transform maxYPos;
	public float dissapearingDuration;
	public float appearingDuration;
	public float edgeLength = 2f;
	public float edgeHardness = 5f;
	public Texture2D heartDissolveColorTexture;
	public Color dissapearingColor;

	[Header("Hit Effect")]
	public Color hitColor;
	public float hitDuration;
	public float hitPower;
	public AnimationCurve hitCurve;
	Coroutine hitChainsCoroutine;
	Coroutine hitHeartCoroutine;
	public Transform chainsMaskCenter;
	public float hitDisplaceAmount;
	public AnimationCurve chainsHitCurve;


	public float heartDissapearDuration;
	public float chainDissapearDuration;
	public float singlePortalDissapearDuration;

	int currentHitCount = 0;
	/// <summary>
	/// Count of chains dissolved so far and the index of the next one; HitChains switches to the
	/// heart pulse when it reaches 3.
	/// </summary>
	int brokenChainsCount = 0;

	/// <summary>
	/// Chains still intact; CheckNumChains only lowers it, and KillHeart requires it to be zero.
	/// </summary>
	int numberOfChains = 3;
	public int remainingChains = 3; //FOR EDITOR USE

	// Use this for initialization
	void Start () {
		// Renderer.material returns an instance for that renderer, so dissolving one chain leaves
		// the others untouched. portals needs at least as many entries as meshes, because the same
		// index is used for both.
		chainsMat = new Material[meshes.Length];
		for (int i = 0; i < meshes.Length; i++) {
			chainsMat[i] = meshes[i].material;
			chainsMat[i].SetColor("_EmissionColor", hitColor);
			chainsMat[i].SetVector("_PortalPosition", portals[i].position);
			chainsMat[i].SetVector("_PortalForwardVector", -portals[i].forward);
			chainsMat[i].SetVector("_DisplaceDirection1", chainsMaskCenter.up);
			chainsMat[i].SetVector("_DisplaceDirection2", chainsMaskCenter.right);
			chainsMat[i].SetVector("_MaskCenter", chainsMaskCenter.position);
			meshes[i].transform.gameObject.SetActive(true);
		}

		dissapearingMeshesMaterials = new Material[dissapearingMeshes.Length];
		for (int i = 0; i < dissapearingMeshesMaterials.Length; i++) {
			dissapearingMeshesMaterials[i] = dissapearingMeshes [i].material;
			dissapearingMeshesMaterials[i].SetColor("_DissolveColor", dissapearingColor);
			// Starts the cutoff at maxYPos because the appear sweep in AppearHeart runs from max
			// down to min.
			dissapearingMeshesMaterials[i].SetFloat("_YPos", maxYPos.position.y);
			dissapearingMeshesMaterials[i].SetFloat("_EdgeLenght", edgeLength);
			dissapearingMeshesMaterials[i].SetFloat("_EdgeHardness", edgeHardness);
		}
		// smokesMat is written as the asset itself rather than a per-renderer copy, so every
		// renderer using it sees these values.
		smokesMat.SetColor("_DissolveColor", dissapearingColor);
		smokesMat.SetFloat("_YPos", maxYPos.position.y);
		smokesMat.SetFloat("_EdgeLenght", edgeLength);
		smokesMat.SetFloat("_EdgeHardness", edgeHardness);

		StartCoroutine(AppearHeart());
	}
	
	// Update is called once per frame
	void Update () {
		// Edge settings are pushed every frame so inspector edits show while playing.
		for (int i = 0; i < dissapearingMeshesMaterials.Length; i++) {
			dissapearingMeshesMaterials[i].SetFloat("_EdgeLenght", edgeLength);
			dissapearingMeshesMaterials[i].SetFloat("_EdgeHardness", edgeHardness);
		}
		smokesMat.SetFloat("_EdgeLenght", edgeLength);
		smokesMat.SetFloat("_EdgeHardness", edgeHardness);

		// Each test flag is cleared after one call, so ticking it in the inspector fires the
		// action once.
		if (hit) {
			HitChains();
			hit = false;
		}
		if (moveStoneTest) {
			TestingMoveStone ();
			moveStoneTest = false;
		}
		if (removeChains) {
			CheckNumChains (remainingChains);
			removeChains = false;
		}
		if (removeHeart) {
			KillHeart ();
			removeHeart = false;
		}
	}

	/// <summary>
	/// Dissolves the chains between the current count and numChains. Example: numberOfChains 3,
	/// numChains 1 gives p = 2, so chains 0 and 1 dissolve, brokenChainsCount becomes 2 and
	/// numberOfChains becomes 1. A higher count returns early, because chains cannot be restored.
	/// An equal count does nothing.
	/// </summary>
	public void CheckNumChains(int numChains){
		if (numberOfChains == 0 || numChains > numberOfChains) return;

		int p = numberOfChains - numChains;
		numberOfChains = numChains;
		for (int i = 0; i < p; i++) {
			StartCoroutine (DissapearChain (brokenChainsCount));
			StartCoroutine (DissapearSinglePortal (brokenChainsCount));
			brokenChainsCount++;
		}
	}
	/// <summary>
	/// Refused while any chain remains; heartDead then blocks later hits and moves.
	/// </summary>
	public void KillHeart(){
		if (numberOfChains > 0) return;
		heartDead = true;
		StartCoroutine (DissapearHeart ());
		currentHitCount = 0;
	}

	/// <summary>
	/// Stopping the running pulse before starting a new one keeps two coroutines from writing the
	/// same emission property, and it restarts the curve from t = 0.
	/// </summary>
	public void HitChains(){
		if (heartMoving || heartDead) return;
		if (brokenChainsCount == 3) {
			if (hitHeartCoroutine != null) StopCoroutine (hitHeartCoroutine);
			hitHeartCoroutine = StartCoroutine (HitHeartEffect ());
		} else {
			if (hitChainsCoroutine != null) StopCoroutine (hitChainsCoroutine);
			hitChainsCoroutine = StartCoroutine (HitChainsEffect ());
		}
	}

	/// <summary>
	/// Dissolves the heart's material over heartDissapearDuration. With a duration of 2 s at 60
	/// fps, t grows by about 0.0083 per frame, so the loop takes about 120 frames. The last step
	/// can overshoot 1, so the value is pinned to 1 after the loop.
	/// </summary>
	IEnumerator DissapearHeart(){
		dissapearParticles.Play ();
		dissapearingMeshesMaterials[0].SetColor("_DissolveColor", Color.white);
		dissapearingMeshesMaterials[0].SetTexture ("_GradientTexture", heartDissolveColorTexture);

		float t = 0;
		float tMult = 1 / heartDissapearDuration;
		while (t < 1) {
			t += Time.deltaTime * tMult;
			dissapearingMeshesMaterials[0].SetFloat ("_DissolveAmount", t);
			yield return null;
		}
		dissapearingMeshesMaterials[0].SetFloat ("_DissolveAmount", 1);
	

	}


	IEnumerator DissapearChain(int i){
		float t = 0;
		float tMult = 1 / chainDissapearDuration;
		while (t < 1) {
			t += Time.deltaTime * tMult;
			chainsMat[i].SetFloat ("_DissolveAmount", t);
			yield return null;
		}
		chainsMat[i].SetFloat ("_DissolveAmount", t);		
	}

	/// <summary>
	/// Scales the portal from its current scale down to zero as t runs from 1 to 0. The final
	/// assignment pins it to exactly zero.
	/// </summary>
	IEnumerator DissapearSinglePortal(int i){
		float t = 1;
		float tMult = 1 / singlePortalDissapearDuration;
		Vector3 defaultScale = portals [i].localScale;
		while (t > 0) {
			t -= Time.deltaTime * tMult;
			portals[i].localScale = defaultScale * t;
			yield return null;
		}
		portals [i].localScale = Vector3.zero;
	}
	/// <summary>
	/// The emission follows hitCurve scaled by hitPower over hitDuration, then resets to 0 so no
	/// glow is left after the pulse.
	/// </summary>
	IEnumerator HitHeartEffect(){
		float t = 0;
		float tMult = 1 / hitDuration;
		while (t < 1) {
			t += Time.deltaTime * tMult;
			dissapearingMeshesMaterials[0].SetFloat("_EmissionPower", hitCurve.Evaluate(t) * hitPower);
			yield return null;
		}
		dissapearingMeshesMaterials[0].SetFloat("_EmissionPower", 0);
	}
	/// <summary>
	/// Pulses emission and vertex displacement on every chain material together, including ones
	/// already dissolved, and zeroes both afterwards.
	/// </summary>
	IEnumerator HitChainsEffect(){
		float t = 0;
		float tMult = 1 / hitDuration;
		while (t < 1) {
			t += Time.deltaTime * tMult;
			for (int i = 0; i < chainsMat.Length; i++) {
				chainsMat [i].SetFloat ("_EmissionPower", hitCurve.Evaluate (t) * hitPower);
				chainsMat [i].SetFloat ("_DisplaceAmount", chainsHitCurve.Evaluate (t) * hitDisplaceAmount);
			}
			yield return null;
		}
		for (int i = 0; i < chainsMat.Length; i++) {
			chainsMat [i].SetFloat ("_EmissionPower", 0);
			chainsMat [i].SetFloat ("_DisplaceAmount", 0);
		}
	}

	void TestingMoveStone(){
		MoveDarkHeart (newHeartPosition.position);
	}

	/// <summary>
	/// heartMoving is set before the coroutine starts, so a second call in the same frame is
	/// rejected.
	/// </summary>
	public void MoveDarkHeart(Vector3 newPosition){
		if (heartMoving || heartDead) return;
		heartMoving = true;
		StartCoroutine (MoveStone (newPosition));
	}

	/// <summary>
	/// Order: grow the portal, sweep the cutoff from min to max, shrink the portal, wait, relocate,
	/// then repeat the AppearHeart steps at the new spot.
	/// </summary>
	IEnumerator MoveStone(Vector3 newPosition){
		dissapearParticles.Play ();
		ArbolONSFX();

		float t = 0;
		float tMult = 1 / portalGrowingDuration;
		while (t < 1) {
			t += Time.deltaTime * tMult;
			suckerPortal.localScale = new Vector3 (portalScale, portalScale, portalScale) * t;
			yield return null;
		}
		suckerPortal.localScale = new Vector3 (portalScale, portalScale, portalScale);

		// Reverses the AppearHeart sweep, moving _YPos from minYPos to maxYPos over
		// dissapearingDuration.
		t = 0;
		tMult = 1 / dissapearingDuration;
		while (t < 1) {
			t += Time.deltaTime * tMult;
			for (int i = 0; i < dissapearingMeshesMaterials.Length; i++) {
				dissapearingMeshesMaterials [i].SetFloat ("_YPos", Mathf.Lerp (minYPos.position.y, maxYPos.position.y, t));
			}
			smokesMat.SetFloat ("_YPos", Mathf.Lerp (minYPos.position.y, maxYPos.position.y, t));
			yield return null;
		}
		for (int i = 0; i < dissapearingMeshesMaterials.Length; i++) {
			dissapearingMeshesMaterials [i].SetFloat ("_YPos", maxYPos.position.y);
		}
		smokesMat.SetFloat ("_YPos", maxYPos.position.y);
		t = 1;
		tMult = 1 / portalGrowingDuration;
		while (t > 0) {
			t -= Time.deltaTime * tMult;
			suckerPortal.localScale = new Vector3 (portalScale, portalScale, portalScale) * t;
			yield return null;
		}
		suckerPortal.localScale = Vector3.zero;

		yield return new WaitForSeconds (1f);

		// The shader holds world-space portal and mask vectors set at Start, so they are re-sent
		// after the object moves.
		transform.position = newPosition;
		for (int i = 0; i < meshes.Length; i++) {
			chainsMat[i].SetVector("_PortalPosition", portals[i].position);
			chainsMat[i].SetVector("_PortalForwardVector", -portals[i].forward);
			chainsMat[i].SetVector("_DisplaceDirection1", chainsMaskCenter.up);
			chainsMat[i].SetVector("_DisplaceDirection2", chainsMaskCenter.right);
			chainsMat[i].SetVector("_MaskCenter", chainsMaskCenter.position);
		}
		appearingParticles.Play ();
		ArbolOFFSFX();

		t = 0;
		tMult = 1 / portalGrowingDuration;
		while (t < 1) {
			t += Time.deltaTime * tMult;
			suckerPortal.localScale = new Vector3 (portalScale, portalScale, portalScale) * t;
			yield return null;
		}
		suckerPortal.localScale = new Vector3 (portalScale, portalScale, portalScale);

		t = 0;
		tMult = 1 / appearingDuration;
		while (t < 1) {
			t += Time.deltaTime * tMult;
			for (int i = 0; i < dissapearingMeshesMaterials.Length; i++) {
				dissapearingMeshesMaterials [i].SetFloat ("_YPos", Mathf.Lerp (maxYPos.position.y, minYPos.position.y, t));
			}
			smokesMat.SetFloat ("_YPos", Mathf.Lerp (maxYPos.position.y, minYPos.position.y, t));
			yield return null;
		}
		for (int i = 0; i < dissapearingMeshesMaterials.Length; i++) {
			dissapearingMeshesMaterials [i].SetFloat ("_YPos", minYPos.position.y);
		}
		smokesMat.SetFloat ("_YPos", minYPos.position.y);
		t = 1;
		tMult = 1 / portalGrowingDuration;
		while (t > 0) {
			t -= Time.deltaTime * tMult;
			suckerPortal.localScale = new Vector3 (portalScale, portalScale, portalScale) * t;
			yield return null;
		}
		suckerPortal.localScale = Vector3.zero;
		// Cleared only after the final shrink, so hits and new moves are ignored for the whole
		// sequence.
		heartMoving = false;
	}

	/// <summary>
	/// Same as the second half of MoveStone without relocating; it is started from Start.
	/// </summary>
	IEnumerator AppearHeart(){
		appearingParticles.Play ();

		float t = 0;
		float tMult = 1 / portalGrowingDuration;
		while (t < 1) {
			t += Time.deltaTime * tMult;
			suckerPortal.localScale = new Vector3 (portalScale, portalScale, portalScale) * t;
			yield return null;
		}
		suckerPortal.localScale = new Vector3 (portalScale, portalScale, portalScale);

		t = 0;
		tMult = 1 / appearingDuration;
		while (t < 1) {
			t += Time.deltaTime * tMult;
			for (int i = 0; i < dissapearingMeshesMaterials.Length; i++) {
				dissapearingMeshesMaterials [i].SetFloat ("_YPos", Mathf.Lerp (maxYPos.position.y, minYPos.position.y, t));
			}
			smokesMat.SetFloat ("_YPos", Mathf.Lerp (maxYPos.position.y, minYPos.position.y, t));
			yield return null;
		}
		for (int i = 0; i < dissapearingMeshesMaterials.Length; i++) {
			dissapearingMeshesMaterials [i].SetFloat ("_YPos", minYPos.position.y);
		}
		smokesMat.SetFloat ("_YPos", minYPos.position.y);
		t = 1;
		tMult = 1 / portalGrowingDuration;
		while (t > 0) {
			t -= Time.deltaTime * tMult;
			suckerPortal.localScale = new Vector3 (portalScale, portalScale, portalScale) * t;
			yield return null;
		}
		suckerPortal.localScale = Vector3.zero;
		heartMoving = false;
	}
	/// <summary>
	/// Plays the clip through AudioController only when the AudioBattle field tests true;
	/// ArbolOFFSFX does the same with its own clip.
	/// </summary>
	public void ArbolONSFX() {
		if (AudioBattle.baudio.i_genera_arbol )
			AudioController.current.audioPSW(AudioBattle.baudio.i_genera_arbol,true);
	}
	public void ArbolOFFSFX() {
		if (AudioBattle.baudio.i_desaparece_arbol )
			AudioController.current.audioPSW(AudioBattle.baudio.i_desaparece_arbol, true);
	}
}
