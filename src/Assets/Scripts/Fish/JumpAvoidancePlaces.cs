// Lugar (relativo a la zona de peces) donde los peces no pueden saltar.
using UnityEngine;

[System.Serializable]
public class JumpAvoidancePlaces
{
    public Vector3 position;
    public float radius;
}
