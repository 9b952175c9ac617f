// Luz nocturna de la escena que EnvironmentLightingController enciende y apaga con el ciclo de día.
using UnityEngine;

[System.Serializable]
public class ShinnLight
{
    public Light light;
    public float maxIntensity;
    public ParticleSystem particleSystem;
    public MeshRenderer LightRenderer;
}
