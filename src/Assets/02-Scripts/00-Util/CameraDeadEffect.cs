/*
 * Passes each rendered frame through greyScaleMat. When changeToGrey is set, also in the editor,
 * it ramps the material's _GreyScaleAmount from 0 to 1 at changeSpeed per second; nothing here
 * sets it back to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CameraDeadEffect : MonoBehaviour {

    public Material greyScaleMat;
    public float changeSpeed;
    public bool changeToGrey;
    public void StartEffect() {
        StartCoroutine(ChangeToGreyScale());
    }

    void Update() {
        // The flag is cleared at once, so only one ramp starts each time it is set.
        if (changeToGrey) {
            StartEffect();
            changeToGrey = false;
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination) {
        Graphics.Blit(source, destination, greyScaleMat);
    }

    private IEnumerator ChangeToGreyScale() {
        float starter = 0.0f;
        while (starter < 1.0f) {
            starter += Time.deltaTime * changeSpeed;

            if (starter > 1.0f) { 
                starter = 1.0f;
            }

            greyScaleMat.SetFloat("_GreyScaleAmount", starter);
            yield return null;
        }
    }
}
