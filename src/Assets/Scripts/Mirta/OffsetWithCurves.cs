/*
 * Loops a material's main texture offset along two animation curves, one per axis, each running on
 * its own coroutine at its own speed and scaled by Amplitude.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OffsetWithCurves : MonoBehaviour {
	public AnimationCurve Y_AnimationCurve;
	public AnimationCurve X_AnimationCurve;
	MeshRenderer mr;
	public Vector2 OffsetSpeed;
	public Vector2 Amplitude; 
	bool isPlayingX;
	bool isPlayingY;
	Vector2 newOffset;
	// Use this for initialization
	void Start () {
		mr = GetComponentInChildren<MeshRenderer>();
		// Starts from the material's current offset. Each axis is overwritten once its curve
		// begins.
		newOffset = mr.material.GetTextureOffset("_MainTex");
	}
	
	// Update is called once per frame
	void Update () {
		// StartCoroutine runs the coroutine up to its first yield right away, so the flag is
		// already true on return and only one loop per axis runs at a time.
		if(!isPlayingY) StartCoroutine(_ChangeYOffset());
		if(!isPlayingX) StartCoroutine(_ChangeXOffset());
	}


	IEnumerator _ChangeYOffset() {
		isPlayingY = true;
		float curveTime = 0f;
		float curveValue = Y_AnimationCurve.Evaluate(curveTime);
		while(curveTime<1f) {
			// Each pass covers curve time 0 to at least 1. For example, OffsetSpeed.y = 0.5 gives
			// a 2-second cycle.
			curveTime += Time.deltaTime*OffsetSpeed.y;
			curveValue = Y_AnimationCurve.Evaluate(curveTime);
			newOffset.y = curveValue * Amplitude.y;
			mr.material.SetTextureOffset("_MainTex",newOffset);
			yield return null;
		}
		isPlayingY = false;
	}
	IEnumerator _ChangeXOffset() {
		isPlayingX = true;
		float curveTime = 0f;
		float curveValue = X_AnimationCurve.Evaluate(curveTime);
		while(curveTime<1f) {
			curveTime += Time.deltaTime*OffsetSpeed.x;
			curveValue = X_AnimationCurve.Evaluate(curveTime);
			newOffset.x = curveValue * Amplitude.x;
			mr.material.SetTextureOffset("_MainTex",newOffset);
			yield return null;
		}
		isPlayingX = false;
	}
}
