/*
 * Scales a 3D event icon in and out over time. Setting IsActive to a new value starts a show or
 * hide coroutine. That coroutine moves a shared scale factor, initCounter, toward 1 or 0 at tMult
 * per second and applies it as the object's uniform local scale. Start sets tMult, places the
 * first child iconHeight units above the object with no rotation, and marks the icon active.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class EventIcon3D : MonoBehaviour
{
    public float transitionDuration;
    float tMult;
    [HideInInspector]
    public Transform iconChild;
    public float iconHeight;
    /// <summary>
    /// Starts at 1, so the icon begins fully shown and a first hide shrinks it from full size.
    /// </summary>
    float initCounter = 1;

    bool isActive;
    public bool IsActive{
        get{
            return isActive;
        }
        set{
            // Only a real change of state starts a transition, so setting the same value twice
            // does not restart the animation.
            if(value != isActive){
                if(value){
                    ActivateIcon();
                }else{
                    if(!value){
                        DeactivateIcon();
                    }
                }
                isActive = value;
            }
        }
    }

    void Start(){
        // With transitionDuration 0.5, tMult is 2, so a full 0-to-1 change takes half a second.
        tMult = 1/transitionDuration;
        isActive = true;
        iconChild = transform.GetChild(0);
        iconChild.transform.localPosition = Vector3.up * iconHeight; 
        iconChild.transform.localRotation = Quaternion.identity;
    }

    void ActivateIcon(){
        // Stopping the running coroutine first lets a reversal mid-transition continue from the
        // current initCounter, with only one coroutine writing the scale.
        StopAllCoroutines();
        StartCoroutine(ShowIcon());
    }

    public void DeactivateIcon(){
        StopAllCoroutines();
        StartCoroutine(HideIcon());
    }

    IEnumerator ShowIcon(){
        while(initCounter < 1){
            initCounter += Time.deltaTime*tMult;
            transform.localScale = Vector3.one * initCounter;
            yield return null;
        }
        // Clamps the overshoot from the last frame's step to exactly 1.
        initCounter = 1;
        transform.localScale = Vector3.one;
    }
	
    IEnumerator HideIcon(){
        while(initCounter > 0){
            initCounter -= Time.deltaTime*tMult;
            transform.localScale = Vector3.one * initCounter;
            yield return null;
        }
        initCounter = 0;
        transform.localScale = Vector3.zero;
    }
}
