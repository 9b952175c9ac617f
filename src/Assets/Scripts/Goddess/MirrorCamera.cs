/*
 * Renders the assigned camera once into an off-screen texture and hands the captured image to
 * every broken mirror piece. Start caches one material per piece, and GetFrame may be called again
 * to refresh the image.
 */
using UnityEngine;

public class MirrorCamera : MonoBehaviour 
{
    public GameObject[] brokenMirrorPieces;
    Material[] brokenMirrorPiecesMat;

    public int screenshotWidth;
    public int screenshotHeight;

    public Camera cam;

    void Start () 
    {
        brokenMirrorPiecesMat = new Material[brokenMirrorPieces.Length];
        // Each piece must have a MeshRenderer. The .material property gives each renderer its own
        // material instance.
        for(int i=0; i< brokenMirrorPieces.Length; i++) { brokenMirrorPiecesMat[i] = brokenMirrorPieces[i].GetComponent<MeshRenderer>().material; }
    }
    
    public void GetFrame () 
    {
        Rect camRect = new Rect(0f, 0f, screenshotWidth, screenshotHeight);
        RenderTexture rt = new RenderTexture(screenshotWidth, screenshotHeight, 24);
        cam.targetTexture = rt;
        Texture2D camImg = new Texture2D(screenshotWidth, screenshotHeight, TextureFormat.RGB24, false);
        // Renders into the temporary RenderTexture. ReadPixels copies from whichever RenderTexture
        // is active, so rt is activated next.
        cam.Render();
        RenderTexture.active = rt;
        camImg.ReadPixels(camRect, 0, 0);
        cam.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        // Apply uploads the read pixels to the GPU. Without it, the shader would sample an empty
        // texture.
        camImg.Apply();

        foreach(Material mat in brokenMirrorPiecesMat) { mat.SetTexture("_RenderText", camImg); }
    }
}
