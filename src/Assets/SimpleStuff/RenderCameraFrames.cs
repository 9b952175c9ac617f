/*
 * Captures the attached camera's view as a screen-sized Texture2D on demand, reached through the
 * static current that is set in Start.
 */
using UnityEngine;

public class RenderCameraFrames : MonoBehaviour {

    public static RenderCameraFrames current;
    private Camera cam;
    

	// Use this for initialization
	void Start () {
        cam = GetComponent<Camera>();
        current = this;
    }

    public Texture2D GetNewFrame() {
        Rect rec = new Rect(0, 0, Screen.width, Screen.height);
        // The camera renders into this temporary texture, which is read back into the screenshot
        // while active. Both the camera target and the active texture are then reset so normal
        // rendering resumes.
        RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 24);
        cam.targetTexture = renderTexture;
        Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        cam.Render();
        RenderTexture.active = renderTexture;
        screenShot.ReadPixels(rec, 0, 0);
        cam.targetTexture = null;
        RenderTexture.active = null; // added to avoid errors
        Destroy(renderTexture);
        screenShot.Apply();
        return screenShot;
    }
}
