using UnityEngine;

/// <summary>
/// Renderiza la textura en la cámara con el material seleccionado
/// </summary>
[ExecuteInEditMode]
public class RenderWithMaterial : MonoBehaviour {

    public Material mat;

    // Use this for initialization
    void OnRenderImage(RenderTexture source, RenderTexture destination) {
        // Runs in edit mode too. When mat is null, destination is not written.
        if(mat != null) {
            Graphics.Blit(source, destination, mat);
        }
    }
}
