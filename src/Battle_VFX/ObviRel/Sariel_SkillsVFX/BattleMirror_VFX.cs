/*
 * Charges and discharges a mirror's glow depending on whether it is receiving light. Changing
 * IsRecievingLight plays or stops the mirror particles. Update moves innerChargingAmount toward 1
 * or 0 over chargingDuration and writes it to the back mirrors' emission, the light ray's emission
 * and the mirror's emission colour. Start gives each renderer its own material instance and
 * captures the mirror's original emission colour, which is scaled later. SetHitPoint places the
 * ray's end point at the height of its start.
 */
using UnityEngine;

public class BattleMirror_VFX : MonoBehaviour
{
	public LineRenderer lightRay;
	Material lightRayMat;

	public MeshRenderer[] BKmirror;
	Material[] BKmirrorMats;

	public MeshRenderer mirrorRend;
	Color mirrorEmissionColor;
	Material mirrorMat;
	public ParticleSystem mirrorEfects;

	/// <summary>
	/// Kept within 0 to 1, where 0 is dark and 1 is fully charged.
	/// </summary>
	float innerChargingAmount;
	float tMult;
	public float chargingDuration;

	bool isRecievingLight = false;

	[Header ("Testing")]
	public bool recievesLight;
	public Transform hitPoint;

	public bool IsRecievingLight {
		get {
			return isRecievingLight;
		}
		set {
			if (isRecievingLight != value) {
				if (value == false) {
					mirrorEfects.Stop ();
				} else if (value == true) {
					mirrorEfects.Play ();
				}
				isRecievingLight = value;
			}
		}
	}

	void Start ()
	{
		isRecievingLight = false;
		innerChargingAmount = 0;
		lightRay.SetPosition (0, lightRay.transform.position);
		lightRayMat = lightRay.material;
		lightRayMat.SetFloat ("_EmissionPower", 0);

		BKmirrorMats = new Material[BKmirror.Length];
		for (int i = 0; i < BKmirrorMats.Length; i++) {
			BKmirrorMats [i] = BKmirror [i].material;
			BKmirrorMats [i].SetFloat ("_EmissionPower", 0);
		}

		mirrorEfects.Stop ();
		mirrorMat = mirrorRend.material;
		mirrorEmissionColor = mirrorMat.GetColor ("_EmissionColor");
		mirrorMat.SetColor ("_EmissionColor", Color.black);
	}
	
	void Update ()
	{
		// With no light and no charge there is nothing to update.
		if (!IsRecievingLight && innerChargingAmount == 0)
			return;

		// When fully charged, only the ray's start point needs to follow the moving transform.
		if (IsRecievingLight && innerChargingAmount == 1) {
			lightRay.SetPosition (0, lightRay.transform.position);
			return;
		}

		lightRay.SetPosition (0, lightRay.transform.position);

		// e.g. chargingDuration 2 gives 0.5 per second, so a full charge takes two seconds.
		tMult = 1f /chargingDuration;
	
		if (!IsRecievingLight)
			innerChargingAmount -= Time.deltaTime * tMult;
		else
			innerChargingAmount += Time.deltaTime * tMult;

		innerChargingAmount = Mathf.Clamp01 (innerChargingAmount);

		for (int i = 0; i < BKmirrorMats.Length; i++) 
			BKmirrorMats [i].SetFloat ("_EmissionPower", innerChargingAmount);

		lightRayMat.SetFloat ("_EmissionPower", innerChargingAmount);
		// Scales the captured colour, so at 0.5 the emission is half its original strength.
		mirrorMat.SetColor ("_EmissionColor", mirrorEmissionColor * innerChargingAmount);
	}

	public void SetHitPoint (Vector3 targetPos)
	{
		// Keeps the ray level with its start point.
		targetPos.y = lightRay.GetPosition (0).y;

		lightRay.SetPosition (1, targetPos);
	}
}
