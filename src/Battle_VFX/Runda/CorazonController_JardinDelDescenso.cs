/*
 * Controls a heart object that can be killed and then dissolved. Start flags the heart for killing
 * when GameInfo.current.deadHearts records its heartIndex, and caches per-renderer material
 * instances for the heart and its roots. Update turns the killHeart flag into a single KillHeart
 * call, which sets the Death animator parameter and stops the mist. DissolveMeshes fades the heart
 * through _DissolveAmount and pulls the roots back through _Shifter.
 */
using UnityEngine;
using System.Collections;

public class CorazonController_JardinDelDescenso : MonoBehaviour {

	public int heartIndex;

	public ParticleSystem mistSystem;
	public ParticleSystem dissolveSystem;
	public MeshRenderer[] heartRenderers;
	public MeshRenderer[] rootsRends;
	Material[] rootsMats;
	Material[] heartMats;

	Animator anim;

    public float dissapearDuration;
	public float maxRootsDissapearDuration;
	public float minRootsDissapearDuration;
	/// <summary>
	/// Public, so it can be set from outside; Update acts on it in the next frame.
	/// </summary>
	public bool killHeart;

	bool killedAlready;

	void Start ()
	{
		if (GameInfo.current.deadHearts [heartIndex])
			killHeart = true;

		heartMats = new Material[heartRenderers.Length];
		for (int i = 0; i < heartMats.Length; i++) {
			// A null renderer leaves a null slot, and the coroutines skip such slots.
			if (heartRenderers [i] != null)
				heartMats [i] = heartRenderers [i].material;
		}

		rootsMats = new Material[rootsRends.Length];
		for (int i = 0; i < rootsMats.Length; i++) {
			if (rootsRends [i] != null)
				rootsMats [i] = rootsRends [i].material;
		}

		anim = GetComponent<Animator> ();
	}

	void Update ()
	{
		if (killHeart) {
			KillHeart ();
			killHeart = false;
		}
	}

	public void KillHeart()
	{
		// The death animation and mist stop happen only once, even if the flag is set again.
		if (killedAlready)
			return;

		killedAlready = true;

		anim.SetBool ("Death", true);

		if (mistSystem != null)
			mistSystem.Stop ();
	}
		
	public void DissolveMeshes()
	{
		if (heartMats != null && heartMats.Length > 0)
			StartCoroutine (DissolveHeart ());

		if (rootsMats != null && rootsMats.Length > 0)
			StartCoroutine (RetractRoots ());

		if (dissolveSystem != null)
			dissolveSystem.Play ();
	}

	IEnumerator DissolveHeart()
	{
		float t = 0;
		float tMult = 1f / dissapearDuration;

		while (t < 1) {
			t += Time.deltaTime * tMult;

			for (int i = 0; i < heartMats.Length; i++) {
				if (heartMats [i] != null)
					heartMats [i].SetFloat ("_DissolveAmount", t);
			}

			yield return null;
		}

		for (int i = 0; i < heartMats.Length; i++) {
			if (heartMats [i] != null)
				heartMats [i].SetFloat ("_DissolveAmount", 1f);
		}
	}

	IEnumerator RetractRoots()
	{
		float t = 0;
		// The roots retract over maxRootsDissapearDuration; e.g. 2 seconds moves _Shifter from 0
		// toward -10 at -5 per second.
		float tMult = 1f / maxRootsDissapearDuration;

		while (t < 1) {
			t += Time.deltaTime * tMult;

			for (int i = 0; i < rootsMats.Length; i++) {
				if (rootsMats [i] != null)
					rootsMats [i].SetFloat ("_Shifter", t * -10f);
			}

			yield return null;
		}

		for (int i = 0; i < rootsMats.Length; i++) {
			if (rootsMats [i] != null)
				rootsMats [i].SetFloat ("_Shifter", -10);
		}
	}

}
