/*
 * Animates the vignette intensity of the battle camera's post-processing profile between its
 * starting value and 1. The starting intensity is read once, in Start or on the first Update in
 * which the camera is found. StartVignetting and StopVignetting each replace any running coroutine
 * with a grow or a shrink. Both coroutines share elapsedTime, so a shrink begun halfway through a
 * grow starts from the current level. When the battle camera changes, LateUpdate writes the stored
 * intensity back to the previous camera.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.PostProcessing;

public class ArdaliaVignetteUltimate : MonoBehaviour
{
	Camera cam;
	Camera lastCam;
	Coroutine activeCor;

	float initialVigneteValue;
	bool initializedVigneteValue;
	/// <summary>
	/// 0 is the starting intensity and 1 is full vignette; a grow from 0 takes about one second and
	/// a shrink from 1 about a third of a second.
	/// </summary>
	float elapsedTime = 0;

	void Start ()
	{
		initializedVigneteValue = false;

		cam = MainCameraController.mainCam.cam_Battle.GetComponent<Camera> ();
		if(cam != null) {
			initialVigneteValue = cam.GetComponent<PostProcessingBehaviour> ().profile.vignette.settings.intensity;
			initializedVigneteValue = true;
		}
	}

	public void StartVignetting ()
	{
		if(activeCor != null)
			StopCoroutine (activeCor);

		activeCor = StartCoroutine (GrowVignette ());
	}

	public void StopVignetting ()
	{
		if(activeCor != null)
			StopCoroutine (activeCor);

		activeCor = StartCoroutine (ShrinkVignette ());
	}

	void Update ()
	{
		cam = MainCameraController.mainCam.cam_Battle.GetComponent<Camera> ();
		if (cam != null && !initializedVigneteValue) {
			initialVigneteValue = cam.GetComponent<PostProcessingBehaviour> ().profile.vignette.settings.intensity;
			initializedVigneteValue = true;
		}
	}

	void LateUpdate ()
	{
		if (cam != lastCam) {
			if (lastCam != null)
				ChangeVignette (initialVigneteValue, lastCam);

			lastCam = cam; 
		} 
	}

	void ChangeVignette (float value, Camera cam)
	{
		if (cam == null)
			return;

		VignetteModel.Settings Vig = cam.GetComponent<PostProcessingBehaviour> ().profile.vignette.settings;
		Vig.intensity = value;
		cam.GetComponent<PostProcessingBehaviour> ().profile.vignette.settings = Vig;
	}

	IEnumerator GrowVignette ()
	{
		while (elapsedTime < 1) {
			elapsedTime += Time.deltaTime * 1;
			// e.g. with a starting intensity of 0.3 and elapsedTime 0.5, the intensity is 0.65.
			ChangeVignette (Mathf.Lerp (initialVigneteValue, 1f, elapsedTime), cam);
			yield return null;
		}

		elapsedTime = 1f;
	}

	IEnumerator ShrinkVignette ()
	{
		while (elapsedTime > 0) {
			// Shrinks three times faster than it grows; Mathf.Lerp clamps t, so an overshoot below
			// 0 on the last frame still yields the starting value.
			elapsedTime -= Time.deltaTime * 3;
			ChangeVignette (Mathf.Lerp (initialVigneteValue, 1f, elapsedTime), cam);
			yield return null;
		}

		elapsedTime = 0;
	}
}
