/*
 * Routes the side and enemies cameras into their render textures on Start, and exposes Viñetear
 * and EndViñetear to fire the matching triggers on ViñetasAnim.
 */
using UnityEngine;

public class StalosUltimate : MonoBehaviour

{
    public Animator ViñetasAnim;

    public Camera sideCamera;
    public RenderTexture sideCameraTex;

    public Camera enemiesCamera;
    public RenderTexture enemiesCameraTex;

    void Start()
    {
        sideCamera.targetTexture = sideCameraTex;
        enemiesCamera.targetTexture = enemiesCameraTex;
    }

    void Update ()
    {
    }

    public void Viñetear()
    {
        ViñetasAnim.SetTrigger("Viñetear");
    }

    public void EndViñetear()
    {
        ViñetasAnim.SetTrigger("EndViñetear");
    }
}
