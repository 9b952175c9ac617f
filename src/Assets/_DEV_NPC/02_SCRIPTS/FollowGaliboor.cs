// Efecto de desdoblamiento que sigue al Galiboor mientras dura la habilidad de Galina (prototipo 2D).
using UnityEngine;

public class FollowGaliboor : MonoBehaviour
{
    public Transform galiboor;
    public GalinaWorldSkills skill;

    void Update()
    {
        if (galiboor != null)
        {
            transform.position = galiboor.position;
        }
    }
}
