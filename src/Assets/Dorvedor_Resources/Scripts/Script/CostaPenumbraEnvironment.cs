using UnityEngine;
using UnityEngine.PostProcessing;

public class CostaPenumbraEnvironment : MonoBehaviour {

	[Header("Light Info")]
	[Space(10)]
	public Light sun;

	[Header("Day Light")]
	[Space(10)]
	public Color daySunColor;
	public Color dayAmbientColor;
	public float daySunIntensity;
	public Vector3 daySunRotation;

	[Header("Night Light")]
	[Space(10)]
	public Color nightMoonColor;
	public Color nightAmbientColor;
	public float nightMoonIntensity;
	public Vector3 nightMoonRotation;

	[Header("Night Effects")]
	[Space(10)]
	public ParticleSystem[] nightLiritas;
	public Color emmisiveColor;
	public GameObject[] emmisivePlants;
	public GameObject water;

	[Header("Special Effects")]
	[Space(10)]
	public GameObject[] VentorrimasSoundVFX;
	public bool playSoundVFX = false;
	public bool stopSoundVFX = false;

	[Header("Posprocessing Settings")]
	[Space(10)]
	public PostProcessingProfile m_Profile;

	[Header("Common Variables")]
	[Space(10)]
	public bool isDay = true;

	void Start () {

		// Without a light assigned, Start and Update both return early, so the key handling is
		// skipped as well.
		if (sun == null)
			return;

		if (isDay) {
			DayStatus ();
		}
		else if (!isDay) {
			NightStatus ();
		}
	}

	void Update () {

		if (sun == null)
			return;

		if (playSoundVFX || Input.GetKeyDown (KeyCode.I)) {
			PlayVentorrimaSoundVFX();
			playSoundVFX = false;
		}
		if (stopSoundVFX || Input.GetKeyDown (KeyCode.O)) {
			StopVentorrimaSoundFX();
			stopSoundVFX = false;
		}
	}

	void DayStatus(){

		// m_Profile is a profile asset, so this change reaches every camera that uses it.
		m_Profile.bloom.enabled = false;

		sun.color = daySunColor;
		sun.intensity = daySunIntensity;
		sun.shadows = LightShadows.Soft;
		sun.gameObject.transform.rotation = Quaternion.Euler (daySunRotation);

		RenderSettings.ambientLight = dayAmbientColor;

		if(water != null)
			water.GetComponent<MeshRenderer> ().material.SetFloat ("_EmmisionPower", 0f);

		// With no night particles assigned, this return also leaves the plants' emission
		// unchanged.
		if (nightLiritas == null || nightLiritas.Length == 0)
			return;

		foreach (var liriota in nightLiritas) {
			liriota.Stop ();
			// Clear removes particles already alive, so none linger into the day.
			liriota.Clear ();
		}

		foreach (GameObject plant in emmisivePlants) {
			MeshRenderer mR = plant.GetComponentInChildren<MeshRenderer>();
			if (mR != null) {
				mR.material.SetColor("_EmissionColor", Color.black);
			}
			else {
				// Logs the name of a plant that has no MeshRenderer in its hierarchy.
				Debug.Log(plant.transform.name);
			}
		}


	}

	void NightStatus(){

		m_Profile.bloom.enabled = true;

		sun.color = nightMoonColor;
		sun.intensity = nightMoonIntensity;
		sun.shadows = LightShadows.None;
		sun.gameObject.transform.rotation = Quaternion.Euler (nightMoonRotation);

		RenderSettings.ambientLight = nightAmbientColor;

		if(water != null)
			water.GetComponent<MeshRenderer> ().material.SetFloat ("_EmmisionPower", 1f);

		if (nightLiritas == null || nightLiritas.Length == 0)
			return;

		foreach (var liriota in nightLiritas) {
			liriota.Play ();
		}

		foreach (GameObject plant in emmisivePlants) {
			MeshRenderer mR = plant.GetComponentInChildren<MeshRenderer>();
			if (mR != null) {
				mR.material.SetColor("_EmissionColor", emmisiveColor);
			}
			else {
				Debug.Log(plant.transform.name);
			}
		}

	}

	public void PlayVentorrimaSoundVFX(){
		foreach (var vfx in VentorrimasSoundVFX) {
			// Uses the first ParticleSystem found under each entry, and only plays it when it is
			// not already playing; StopVentorrimaSoundFX mirrors this.
			ParticleSystem ps = vfx.GetComponentInChildren<ParticleSystem>();
			if(!ps.isPlaying)
				ps.Play();
		}
	}
	public void StopVentorrimaSoundFX(){
		foreach (var vfx in VentorrimasSoundVFX) {
			ParticleSystem ps = vfx.GetComponentInChildren<ParticleSystem>();
			if(ps.isPlaying)
				ps.Stop();
		}
	}
				
}
