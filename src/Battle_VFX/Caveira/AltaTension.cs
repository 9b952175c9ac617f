/*
 * Runs an electrified look on a skinned mesh. Awake hides the lightning, zeroes both materials and
 * starts the particle system. Start schedules the lightning and a stop at a fixed time, and binds
 * the particle shape to stalosMesh. StartLightning shows the lightning and ramps _DiffuseAmount,
 * _RaysPower and the particle tint alpha from 0 to 1 over timeToGetElectrified. StopEffect ramps
 * them back to 0 over timeToStopElectrified, stops the particles and destroys the object. The
 * Material fields are written directly, so OnDestroy zeroes them again to keep values from
 * carrying over once the object is gone.
 */
using System.Collections;
using UnityEngine;

public class AltaTension : MonoBehaviour
{
	public Material electrifiedMat;
	public Material electrifiedPSMat;
	public GameObject lightnings;
	public ParticleSystem electrifiedPS;
	public float timeToGetElectrified;
	public float timeToStopElectrified;
    public float timeToStartLightning;
    public SkinnedMeshRenderer stalosMesh;

    void Awake ()
	{
		lightnings.SetActive (false);
		electrifiedPS.Play ();
		electrifiedMat.SetFloat ("_DiffuseAmount", 0);
		electrifiedMat.SetFloat ("_RaysPower", 0);
		electrifiedPSMat.SetColor ("_TintColor", new Color (1, 1, 1, 0));
	}

	void Start ()
	{
		// The stop is scheduled at a fixed 22.41 seconds, independent of the other timing fields.
		Invoke ("StopEffect", 22.41f);
		Invoke ("StartLightning", timeToStartLightning);

        ParticleSystem.ShapeModule particleShape = electrifiedPS.shape;
        // Particles emit from the surface of stalosMesh.
        particleShape.skinnedMeshRenderer = stalosMesh;
    }

	public void StopEffect()
	{
		StartCoroutine (StopElectrified (timeToStopElectrified));
	}

	public void StartLightning()
	{
		lightnings.SetActive (true);
		StartCoroutine (GetElectrified (timeToGetElectrified));
	}

	IEnumerator GetElectrified (float duration)
	{
		float currentTime = 0f;
		// e.g. duration 0.5 gives a multiplier of 2, so the ramp finishes in about half a second.
		float timeMultiplier = 1 / duration;

		while (currentTime < 1) {
			currentTime += Time.deltaTime * timeMultiplier;

			electrifiedMat.SetFloat ("_DiffuseAmount", currentTime);

			electrifiedMat.SetFloat ("_RaysPower", currentTime);

			electrifiedPSMat.SetColor ("_TintColor", new Color (1, 1, 1, currentTime));

			yield return null;
		}

		// The loop can end slightly above 1, so the final values are set exactly.
		electrifiedMat.SetFloat ("_DiffuseAmount", 1);

		electrifiedMat.SetFloat ("_RaysPower", 1);

		electrifiedPSMat.SetColor ("_TintColor", new Color (1, 1, 1, 1));
	}

	IEnumerator StopElectrified (float duration)
	{
		float currentTime = 1f;
		float timeMultiplier = 1 / duration;

		while (currentTime > 0) {
			currentTime -= Time.deltaTime * timeMultiplier;

			electrifiedMat.SetFloat ("_DiffuseAmount", currentTime);

			electrifiedMat.SetFloat ("_RaysPower", currentTime);

			electrifiedPSMat.SetColor ("_TintColor", new Color (1, 1, 1, currentTime));

			yield return null;
		}

		electrifiedMat.SetFloat ("_DiffuseAmount", 0);

		electrifiedMat.SetFloat ("_RaysPower", 0);

		electrifiedPSMat.SetColor ("_TintColor", new Color (1, 1, 1, 0));
		electrifiedPS.Stop ();
		Destroy (gameObject);
	}

	/// <summary>
	/// Also runs when the object is destroyed before the stop ramp finishes.
	/// </summary>
	private void OnDestroy ()
	{
		electrifiedMat.SetFloat ("_DiffuseAmount", 0);

		electrifiedMat.SetFloat ("_RaysPower", 0);

		electrifiedPSMat.SetColor ("_TintColor", new Color (1, 1, 1, 0));
	}
}
