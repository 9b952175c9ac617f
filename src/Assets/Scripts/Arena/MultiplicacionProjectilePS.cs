/*
 * Flies a projectile in a straight line to targetPosition, then opens a portal there. Either the
 * real Lorunc is moved to the spot and shown, or a shadow is spawned, set up from shadowInfo and
 * registered in loruncSkills.activeShadows. The portal and the projectile are destroyed a few
 * seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiplicacionProjectilePS : MonoBehaviour {
	public Vector3 targetPosition;
	public LoruncSkillsVFX loruncSkills;
	public float speed;
	public GameObject loruncShadowPrefab;
	public GameObject shadowPortalPrebab;
	public Transform loruncTr;
	public bool hasRealLorunc;
	public LoruncSkillsVFX.LoruncShadowInfo shadowInfo;

	// Use this for initialization
	void Start () {
		StartCoroutine(TravelToDestination(speed,targetPosition));
	}
	
	IEnumerator TravelToDestination (float speed, Vector3 targetPos) {
		Vector3 direction = (targetPos - transform.position).normalized;
		float distance = Vector3.Distance(transform.position,targetPos);
		// Progress is normalised to reach 1 after timeToTarget. For example, a distance of 10 at
		// speed 5 gives 2 seconds and a multiplier of 0.5 per second.
		float timeToTarget = distance/speed;
		float currentTime = 0f;
		float timeMultiplier = 1f/timeToTarget;
		while(currentTime < 1f) {
			transform.position += direction*speed*Time.deltaTime;
			currentTime += Time.deltaTime*timeMultiplier;
			yield return null;
		}
		// Snaps to the exact target to remove the overshoot from the last frame step.
		transform.position = targetPos;
		GameObject portal = Instantiate(shadowPortalPrebab,transform.position,Quaternion.identity);
		if(hasRealLorunc) {
			loruncTr.transform.position = transform.position;
			loruncTr.GetComponent<LoruncSkillsVFX>().LoruncAppears();
		} else {
			GameObject shadow = Instantiate(loruncShadowPrefab,transform.position,Quaternion.identity);
			// The shadow's LoruncShadowController gets its owner, board and grid position from
			// shadowInfo before the shadow enters the active list.
			shadow.GetComponent<LoruncShadowController>().lorunc = shadowInfo.loruncController;
			shadow.GetComponent<LoruncShadowController>().positionX = shadowInfo.positionX;
			shadow.GetComponent<LoruncShadowController>().positionY = shadowInfo.positionY;
			shadow.GetComponent<LoruncShadowController>().board = shadowInfo.board;
			loruncSkills.activeShadows.Add(shadow.GetComponent<DissapearingShadow>());
		}
		Destroy(portal,2.5f);
		// The projectile outlives the portal by half a second.
		Destroy(gameObject,3f);
	}
}
