using UnityEngine;

public class DanioNums : MonoBehaviour 
{
    public float tiempo;
    
    void Start()
    {
        // tiempo is in seconds from Start. After that the number removes itself.
        Destroy(gameObject, tiempo);      //Tiempo que mostramos los números por pantalla
    }


}
