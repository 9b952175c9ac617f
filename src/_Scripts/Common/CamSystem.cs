using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for the camera modes. The mode's owner calls CameraStart, CameraUpdate and CameraEnds, and
/// target is the transform the modes share.
/// </summary>
public abstract class CamSystem : MonoBehaviour
{
    [HideInInspector]
    public Transform target;    
    public Vector3 camRotation;
    public Vector3 camPosition;
    public Camera thisCam;

    public AnimationCurve zoomInCurve;
    public AnimationCurve zoomOutCurve;
        
    public bool onTransition;
	void Start () {
		
	}

    /// <summary>
    /// Each call starts a new coroutine, so overlapping zooms run at the same time and write the
    /// same FOV.
    /// </summary>
    public void ZoomTo(float finalValue, float speed = 1)
    {
        StartCoroutine(_ZoomCamera(finalValue, speed));
    }

    /// <summary>
    /// Eases the active camera's FOV from its current value to newSize along zoomInCurve over
    /// 1/zoomSpeed seconds. Example: 60 to 40 with a curve value of 0.5 gives 50.
    /// </summary>
    IEnumerator _ZoomCamera(float newSize, float zoomSpeed)
    {
        float distanceCamTravelling = 0;
        float oldSize = MainCameraController.mainCam.activeCam.fieldOfView; // tamaño actual

        // Calculamos la distancia que tiene que recorrer
        if (oldSize < newSize)
        {
            distanceCamTravelling = Mathf.Abs(newSize - oldSize);
        }
        else if (oldSize > newSize)
        {
            distanceCamTravelling = Mathf.Abs(oldSize - newSize);
        }

        onTransition = true;
        float oldCamFOV = MainCameraController.mainCam.activeCam.fieldOfView;
        float curveTime = 0;    // tiempo de la curva de animación
        float curveAmount = zoomInCurve.Evaluate(curveTime);    // valor de la curva

        // Direction is decided each frame against newSize. Once the FOV equals newSize, nothing is
        // written.
        while (curveTime < 1)
        {   // mientras aun estoy en la transición
            curveTime += Time.deltaTime * zoomSpeed;
            curveAmount = zoomInCurve.Evaluate(curveTime);  // evalúo la curva en el tiempo pertinente
            
            // Aplico el valor a la cámara para que pueda modificarse el zoom
            if (MainCameraController.mainCam.activeCam.fieldOfView < newSize)
            {
                MainCameraController.mainCam.activeCam.fieldOfView = oldCamFOV + (curveAmount * distanceCamTravelling);
            }
            else if (MainCameraController.mainCam.activeCam.fieldOfView > newSize)
            {
                MainCameraController.mainCam.activeCam.fieldOfView = oldCamFOV + (curveAmount * distanceCamTravelling) * -1;
            }

            yield return null;
        }

        onTransition = false;
    }

    public abstract void CameraStart();
    public abstract void CameraUpdate();
    public abstract void CameraEnds();

}
