/*
 * Passes each rendered camera image through mat with Graphics.Blit, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TronoBrillanteCameraEffect : MonoBehaviour
{
    public Material mat;
    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, mat);
    }
}
