/*
 * When InitCam is called, enables itself and resets its camera to orthographic, unrotated, at the
 * origin pulled back to z -10.
 */
using UnityEngine;

public class MainMenuCamera : MonoBehaviour {

    private Camera thisCam;

    public void InitCam() {

        this.enabled = true;

        //catch the camera of the script
        thisCam = this.GetComponent<Camera>();
        thisCam.orthographic = true;
        
        //forcing placement
        this.transform.position = new Vector3(0f, 0f, -10f);
        this.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
    }
}
