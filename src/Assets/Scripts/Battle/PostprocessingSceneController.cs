/*
 * Assigns sceneProfile to the main camera's PostProcessingBehaviour once at Start, giving each
 * scene its own profile.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class PostprocessingSceneController : MonoBehaviour {

    public PostProcessingProfile sceneProfile;

    // Use this for initialization
    void Start () {
        Camera.main.GetComponent<PostProcessingBehaviour>().profile = sceneProfile;
    }
}
