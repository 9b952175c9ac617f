using UnityEngine;
using UnityEngine.PostProcessing;

/// <summary>
/// Script para añadir a una escena, con este script
/// podremos configurar el Post Procesado de la misma
/// </summary>
public class ScenePostProcessing : MonoBehaviour {

    // perfil de postprocesado de la escena
	public PostProcessingProfile sceneProfile;

    // cuando empieza, añade el prefil a la escena
    void Start () {
        // si existe la camara de mundo
        Transform worldCam = MainCameraController.mainCam.cam_World;
        // With no world camera, or no behaviour on it, the scene profile is not applied.
        if (worldCam != null && worldCam.GetComponent<PostProcessingBehaviour>() != null)
        {
            worldCam.GetComponent<PostProcessingBehaviour>().profile = sceneProfile;
        }
    }

    /// <summary>
    /// Añade el perfil a la cámara de combate
    /// </summary>
    private void ApplyToBattleCams() {
        Transform cams = MainCameraController.mainCam.transform.Find("BattleCamTransform");

        // Only direct children of BattleCamTransform are updated; cameras nested deeper keep their
        // profile.
        for (int i = 0; i < cams.childCount;i++) {

            if (cams.GetChild(i).GetComponent<PostProcessingBehaviour>()!=null) {
                cams.GetChild(i).GetComponent<PostProcessingBehaviour>().profile = sceneProfile;
            }
        }
    }
}
